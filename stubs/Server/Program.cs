// Stand-in for the game's backend and Google's web services: runs StandInServer as a program.
// Usage: dotnet run --project stubs/Server -- [data file] [port]   (port 0: a free one; default 5123)
// Runs until killed (Ctrl-C) or until standard input closes; input from /dev/null (a background job) is ignored.
using System;
using System.IO;
using System.Threading;

namespace Server
{
	static class Program
	{
		static void Main ( string[] args ) {
			string dataFile = null;
			int port = 5123;
			foreach ( string arg in args ) {
				if ( int.TryParse( arg, out int number ) ) port = number;
				else dataFile = arg;
			}
			using StandInServer server = new StandInServer( dataFile, port ) { Log = Console.Out };
			server.Start();
			Console.WriteLine( "Stand-in server listening on " + server.Url );
			if ( Console.IsInputRedirected && new FileInfo( "/proc/self/fd/0" ).LinkTarget == "/dev/null" ) Thread.Sleep( Timeout.Infinite );
			while ( Console.ReadLine() != null ) { }
		}
	}
}
