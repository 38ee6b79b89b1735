// Stand-in for the game's backend (accounts, offers, points, leaderboard, events) and for Google's
// directions, geocoding and static-map web services: an HTTP server on 127.0.0.1 that answers every
// request from its data file and the requests it has received, keeping its state in memory.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace Server
{
	public class StandInServer : IDisposable
	{
		// As in the game's AppProperties.
		const int Points4ItemCollected = 5, Points4VendorItemCollected = 3, Points4ItemRedeemed = 3, Points4CollectedItemShare = 3;
		const int MissingItemDistance = 15000;

		class Offer { public int Id; public string SiteName, Description, Location, Image, OfferCode; public double Latitude, Longitude; public int ItemType, OfferType, Vendor; }
		class Event { public int Id; public string Title, Description, ImageUrl, Link, Location, StartDate, EndDate; }
		class User
		{
			public string Email, Password, Username; public int Score;
			[JsonIgnore] public string Token, Provider, ProviderUserId;
			[JsonIgnore] public HashSet<int> Claimed = new HashSet<int>(), Redeemed = new HashSet<int>();
			[JsonIgnore] public HashSet<string> Shared = new HashSet<string>();
			public string Name => !string.IsNullOrEmpty( Username ) ? Username : !string.IsNullOrEmpty( Email ) ? Email : Provider + " user " + ProviderUserId;
		}
		class Data { public List<Offer> Offers = new List<Offer>(); public List<Event> Events = new List<Event>(); public List<User> Users = new List<User>(); }
		class Fail : Exception { public int Status; public Fail ( int status, string message ) : base( message ) { Status = status; } }

		static readonly JsonSerializerOptions json = new JsonSerializerOptions {
			PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower, IncludeFields = true, AllowTrailingCommas = true,
			ReadCommentHandling = JsonCommentHandling.Skip, DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
		};

		readonly object gate = new object();
		readonly Data data;
		readonly Dictionary<string, User> tokens = new Dictionary<string, User>();
		readonly HashSet<string> imagePaths;
		HttpListener listener;

		public int Port { get; private set; }
		public string Url => "http://127.0.0.1:" + Port;
		/// <summary>Gets one line per request ("POST /api/claim -> 200") when set; null is silent.</summary>
		public TextWriter Log;

		public StandInServer ( string dataFile = null, int port = 0 ) {
			string local = Path.Combine( AppContext.BaseDirectory, "data.json" );
			dataFile ??= File.Exists( local ) ? local : Path.Combine( "stubs", "Server", "data.json" );
			data = JsonSerializer.Deserialize<Data>( File.ReadAllText( dataFile ), json );
			imagePaths = data.Offers.Select( o => o.Image ).Concat( data.Events.Select( e => e.ImageUrl ) )
				.Where( u => Uri.IsWellFormedUriString( u, UriKind.Absolute ) ).Select( u => new Uri( u ).AbsolutePath ).ToHashSet();
			Port = port;
		}

		public void Start () {
			if ( Port == 0 ) {
				TcpListener probe = new TcpListener( IPAddress.Loopback, 0 );
				probe.Start();
				Port = ( ( IPEndPoint ) probe.LocalEndpoint ).Port;
				probe.Stop();
			}
			listener = new HttpListener();
			listener.Prefixes.Add( Url + "/" );
			listener.Start();
			Task.Run( Loop );
		}

		public void Dispose () {
			if ( listener != null && listener.IsListening ) listener.Close();
		}

		async Task Loop () {
			while ( listener.IsListening ) {
				HttpListenerContext context;
				try { context = await listener.GetContextAsync(); } catch ( Exception ) { return; }
				_ = Task.Run( () => Serve( context ) );
			}
		}

		void Serve ( HttpListenerContext context ) {
			HttpListenerRequest request = context.Request;
			int status = 200;
			string type = "application/json";
			byte[] bytes;
			try {
				string body = new StreamReader( request.InputStream, Encoding.UTF8 ).ReadToEnd();
				object result;
				lock ( gate ) result = Handle( request.Url.AbsolutePath, request.QueryString, request.Headers[ "ACCESS_TOKEN" ], body );
				if ( result is byte[] png ) { bytes = png; type = "image/png"; }
				else bytes = Encoding.UTF8.GetBytes( ( ( JsonNode ) result ).ToJsonString( json ) );
			} catch ( Exception e ) {
				status = e is Fail fail ? fail.Status : 500;
				bytes = Encoding.UTF8.GetBytes( new JsonObject { [ "error" ] = e.Message }.ToJsonString( json ) );
			}
			Log?.WriteLine( request.HttpMethod + " " + request.RawUrl + " -> " + status );
			try {
				context.Response.StatusCode = status;
				context.Response.ContentType = type;
				context.Response.ContentLength64 = bytes.Length;
				context.Response.KeepAlive = false;
				context.Response.OutputStream.Write( bytes );
				context.Response.Close();
			} catch ( Exception ) { }
		}

		object Handle ( string path, NameValueCollection query, string token, string body ) {
			Dictionary<string, string> f = Fields( body );
			User user = token != null && tokens.TryGetValue( token, out User known ) ? known : null;
			if ( imagePaths.Contains( path ) ) return Png( 64, 64 );
			switch ( path ) {
			case "/api/register": return Register( Need( f, "email" ), Need( f, "password" ) );
			case "/api/connect": return Connect( f );
			case "/api/resetpassword":
				string email = Need( f, "email" );
				if ( FindUser( email ) == null ) throw new Fail( 404, "no account for " + email );
				return new JsonObject { [ "message" ] = "password reset mail sent to " + email };
			case "/api/events":
				return new JsonArray( data.Events.Take( Int( query[ "limit" ], 50 ) ).Select( e => JsonSerializer.SerializeToNode( e, json ) ).ToArray() );
			// Google's web services refuse a request that lacks a valid key parameter, but this
			// stub never reads key on the directions, geocode or static-map routes, so a request
			// with any key or with none still succeeds.
			case "/maps/api/directions/json": return Directions( query[ "origin" ], query[ "destination" ] );
			case "/maps/api/geocode/json": return Geocode( query[ "address" ] );
			// Google's static map draws what center, zoom, markers and path describe, but this
			// stub ignores all of them and always answers with a blank grey PNG of the requested
			// size, using 640x640 when size is absent.
			case "/maps/api/staticmap":
				string[] size = ( query[ "size" ] ?? "640x640" ).Split( 'x' );
				if ( size.Length != 2 ) throw new Fail( 400, "size must be WIDTHxHEIGHT" );
				return Png( Math.Clamp( Int( size[ 0 ], 0 ), 1, 2048 ), Math.Clamp( Int( size[ 1 ], 0 ), 1, 2048 ) );
			}
			if ( path.StartsWith( "/api/offer/" ) ) return OfferJson( FindOffer( path.Substring( "/api/offer/".Length ) ), user );
			if ( !new[] { "/api/addname", "/api/points", "/api/claim", "/api/shared", "/api/redeem", "/api/offers", "/api/leaderboard" }.Contains( path ) )
				throw new Fail( 404, "no route " + path );
			if ( user == null ) throw new Fail( 401, "unknown access token" );
			switch ( path ) {
			case "/api/addname":
				user.Username = Need( f, "username" );
				return new JsonObject { [ "username" ] = user.Username };
			case "/api/points":
				user.Score += Int( Need( f, "points" ), 0 );
				return new JsonObject { [ "score" ] = user.Score };
			case "/api/claim":
				Offer claimed = FindOffer( Need( f, "offer_id" ) );
				if ( user.Claimed.Add( claimed.Id ) ) user.Score += claimed.Vendor == 1 ? Points4VendorItemCollected : Points4ItemCollected;
				return new JsonObject { [ "claimed_offer_id" ] = claimed.Id.ToString() };
			case "/api/shared":
				Offer shared = FindOffer( Need( f, "offer_id" ) );
				if ( user.Shared.Add( shared.Id + "/" + Need( f, "provider" ) ) ) user.Score += Points4CollectedItemShare;
				return new JsonObject { [ "offer_id" ] = shared.Id.ToString(), [ "provider" ] = f[ "provider" ] };
			case "/api/redeem": return Redeem( user, f );
			case "/api/offers": return Offers( user, query[ "state" ], f );
			default: return Leaderboard( user, Int( f.GetValueOrDefault( "player_count" ), 50 ) );
			}
		}

		JsonNode Register ( string email, string password ) {
			User user = FindUser( email );
			if ( user == null ) data.Users.Add( user = new User { Email = email, Password = password } );
			else if ( user.Password != password ) throw new Fail( 403, "wrong password" );
			user.Token ??= Guid.NewGuid().ToString( "N" );
			tokens[ user.Token ] = user;
			return new JsonObject { [ "access_token" ] = user.Token };
		}

		JsonNode Connect ( Dictionary<string, string> f ) {
			string provider = Need( f, "provider" ), id = Need( f, "provider_userid" ), token = Need( f, "access_token" );
			string email = f.GetValueOrDefault( "email" );
			User user = data.Users.FirstOrDefault( u => u.Provider == provider && u.ProviderUserId == id ) ?? FindUser( email );
			if ( user == null ) data.Users.Add( user = new User { Email = string.IsNullOrEmpty( email ) ? null : email } );
			user.Provider = provider;
			user.ProviderUserId = id;
			tokens[ token ] = user;
			return new JsonObject { [ "access_token" ] = token };
		}

		JsonNode Redeem ( User user, Dictionary<string, string> f ) {
			Offer offer = data.Offers.FirstOrDefault( o => o.Id.ToString() == f.GetValueOrDefault( "offer_id" ) );
			if ( offer == null ) return new JsonObject { [ "error" ] = "invalid offer" };
			if ( !user.Claimed.Contains( offer.Id ) || user.Redeemed.Contains( offer.Id ) ) return new JsonObject { [ "error" ] = "offer not collected or already redeemed" };
			if ( f.GetValueOrDefault( "offer_code" ) != offer.OfferCode ) return new JsonObject { [ "error" ] = "invalid code" };
			user.Redeemed.Add( offer.Id );
			user.Score += Points4ItemRedeemed;
			return new JsonObject { [ "redeemed_offer_id" ] = offer.Id.ToString() };
		}

		JsonNode Offers ( User user, string state, Dictionary<string, string> f ) {
			double? lat = Coord( f.GetValueOrDefault( "lat" ) ), lon = Coord( f.GetValueOrDefault( "lon" ) );
			bool here = lat != null && lon != null;
			IEnumerable<Offer> list = state switch {
				"captured" => data.Offers.Where( o => user.Claimed.Contains( o.Id ) && !user.Redeemed.Contains( o.Id ) ),
				"missing" => data.Offers.Where( o => !user.Claimed.Contains( o.Id ) ),
				"redeemed" => data.Offers.Where( o => user.Redeemed.Contains( o.Id ) ),
				null or "" => here ? data.Offers.Where( o => !user.Claimed.Contains( o.Id ) && Distance( lat.Value, lon.Value, o.Latitude, o.Longitude ) <= MissingItemDistance )
					: throw new Fail( 400, "lat and lon are needed" ),
				_ => throw new Fail( 400, "unknown state " + state )
			};
			if ( here ) list = list.OrderBy( o => Distance( lat.Value, lon.Value, o.Latitude, o.Longitude ) );
			return new JsonArray( list.Take( Int( f.GetValueOrDefault( "limit" ), 50 ) ).Select( o => OfferJson( o, user ) ).ToArray() );
		}

		JsonNode OfferJson ( Offer o, User user ) => new JsonObject { [ o.Id.ToString() ] = new JsonObject {
			[ "description" ] = o.Description, [ "site_name" ] = o.SiteName, [ "latitude" ] = o.Latitude, [ "longitude" ] = o.Longitude,
			[ "location" ] = o.Location, [ "item_type" ] = o.ItemType, [ "offer_type" ] = o.OfferType, [ "vendor" ] = o.Vendor, [ "image" ] = o.Image,
			[ "sharedfb" ] = user != null && user.Shared.Contains( o.Id + "/facebook" ) ? 1 : 0,
			[ "sharedtw" ] = user != null && user.Shared.Contains( o.Id + "/twitter" ) ? 1 : 0 } };

		JsonNode Leaderboard ( User user, int count ) {
			List<User> ranked = data.Users.OrderByDescending( u => u.Score ).ToList();
			JsonArray list = new JsonArray { new JsonObject { [ "my_score" ] = user.Score.ToString() }, new JsonObject { [ "my_rank" ] = ( ranked.IndexOf( user ) + 1 ).ToString() } };
			foreach ( User u in ranked.Take( count ) ) list.Add( new JsonObject { [ u.Name ] = new JsonObject { [ "score" ] = u.Score } } );
			return list;
		}

		// Google's directions: walk north or south to the destination's latitude, then east or west to it.
		JsonNode Directions ( string origin, string destination ) {
			// Google geocodes place names and addresses given as origin or destination, but here
			// only "lat,lon" text within range gives a route, and anything else answers NOT_FOUND.
			if ( !Place( origin, out double lat1, out double lon1 ) || !Place( destination, out double lat2, out double lon2 ) )
				return new JsonObject { [ "routes" ] = new JsonArray(), [ "status" ] = "NOT_FOUND" };
			JsonArray steps = new JsonArray();
			int total = 0;
			void Step ( double fromLat, double fromLon, double toLat, double toLon, string text ) {
				int metres = ( int ) Math.Round( Distance( fromLat, fromLon, toLat, toLon ) );
				total += metres;
				steps.Add( new JsonObject { [ "distance" ] = DistanceJson( metres ), [ "end_location" ] = LatLng( toLat, toLon ), [ "html_instructions" ] = text } );
			}
			string northSouth = lat2 > lat1 ? "north" : "south", eastWest = lon2 > lon1 ? "east" : "west";
			if ( lat2 != lat1 ) Step( lat1, lon1, lat2, lon1, "Head <b>" + northSouth + "</b>" );
			if ( lon2 != lon1 ) Step( lat2, lon1, lat2, lon2, lat2 == lat1 ? "Head <b>" + eastWest + "</b>"
				: "Turn <b>" + ( ( northSouth == "north" ) == ( eastWest == "east" ) ? "right" : "left" ) + "</b> and walk <b>" + eastWest + "</b> to the destination" );
			if ( steps.Count == 0 ) Step( lat1, lon1, lat2, lon2, "You are at the destination" );
			// Google's legs follow roads, and its legs and steps also carry duration,
			// start_location and a text form of each distance. This leg holds only the summed
			// metres and the steps.
			JsonObject leg = new JsonObject { [ "distance" ] = DistanceJson( total ), [ "steps" ] = steps };
			return new JsonObject { [ "routes" ] = new JsonArray( new JsonObject { [ "legs" ] = new JsonArray( leg ) } ), [ "status" ] = "OK" };
		}

		JsonNode Geocode ( string address ) {
			// Google geocodes any address, and each of its results also carries formatted_address,
			// address_components and place_id. This stub only takes the first offer whose site
			// name or location contains the trimmed text, ignoring case, and returns just that
			// offer's coordinates.
			Offer o = Match( address );
			if ( o == null ) return new JsonObject { [ "results" ] = new JsonArray(), [ "status" ] = "ZERO_RESULTS" };
			return new JsonObject { [ "results" ] = new JsonArray( new JsonObject {
				[ "geometry" ] = new JsonObject { [ "location" ] = LatLng( o.Latitude, o.Longitude ) } } ), [ "status" ] = "OK" };
		}

		Offer Match ( string text ) => string.IsNullOrWhiteSpace( text ) ? null : data.Offers.FirstOrDefault( o =>
			( o.SiteName ?? "" ).Contains( text.Trim(), StringComparison.OrdinalIgnoreCase ) || ( o.Location ?? "" ).Contains( text.Trim(), StringComparison.OrdinalIgnoreCase ) );

		// "lat,lon", as the game sends its places.
		static bool Place ( string text, out double lat, out double lon ) {
			string[] parts = ( text ?? "" ).Split( ',' );
			lat = lon = 0;
			if ( parts.Length != 2 || !( Coord( parts[ 0 ] ) is double a && Coord( parts[ 1 ] ) is double b && Math.Abs( a ) <= 90 && Math.Abs( b ) <= 180 ) ) return false;
			lat = a; lon = b;
			return true;
		}

		static JsonObject LatLng ( double lat, double lng ) => new JsonObject { [ "lat" ] = lat, [ "lng" ] = lng };
		/// <summary>
		/// Google's distance objects pair value with a readable text, but this stub sends value
		/// alone, in metres.
		/// </summary>
		static JsonObject DistanceJson ( int metres ) => new JsonObject { [ "value" ] = metres };
		static double Distance ( double lat1, double lon1, double lat2, double lon2 ) {
			double rad = Math.PI / 180, dLat = ( lat2 - lat1 ) * rad, dLon = ( lon2 - lon1 ) * rad;
			double h = Math.Sin( dLat / 2 ) * Math.Sin( dLat / 2 ) + Math.Cos( lat1 * rad ) * Math.Cos( lat2 * rad ) * Math.Sin( dLon / 2 ) * Math.Sin( dLon / 2 );
			return 2 * 6371000 * Math.Asin( Math.Min( 1, Math.Sqrt( h ) ) );
		}

		// A blank, map-grey RGBA image.
		static byte[] Png ( int width, int height ) {
			int stride = width * 4 + 1;
			byte[] raw = new byte[ stride * height ];
			for ( int y = 0; y < height; y++ )
				for ( int x = 0; x < width; x++ ) new byte[] { 229, 227, 223, 255 }.CopyTo( raw, y * stride + 1 + x * 4 );
			MemoryStream compressed = new MemoryStream();
			using ( ZLibStream z = new ZLibStream( compressed, CompressionLevel.Fastest, true ) ) z.Write( raw );
			byte[] header = new byte[ 13 ];
			BinaryPrimitives.WriteInt32BigEndian( header, width );
			BinaryPrimitives.WriteInt32BigEndian( header.AsSpan( 4 ), height );
			header[ 8 ] = 8;
			header[ 9 ] = 6;
			MemoryStream png = new MemoryStream();
			png.Write( new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 } );
			Chunk( png, "IHDR", header );
			Chunk( png, "IDAT", compressed.ToArray() );
			Chunk( png, "IEND", new byte[ 0 ] );
			return png.ToArray();
		}

		static void Chunk ( Stream png, string type, byte[] content ) {
			byte[] chunk = new byte[ content.Length + 12 ];
			BinaryPrimitives.WriteInt32BigEndian( chunk, content.Length );
			Encoding.ASCII.GetBytes( type ).CopyTo( chunk, 4 );
			content.CopyTo( chunk, 8 );
			uint crc = 0xFFFFFFFF;
			for ( int i = 4; i < chunk.Length - 4; i++ ) {
				crc ^= chunk[ i ];
				for ( int k = 0; k < 8; k++ ) crc = ( crc >> 1 ) ^ ( 0xEDB88320 & ( 0 - ( crc & 1 ) ) );
			}
			BinaryPrimitives.WriteUInt32BigEndian( chunk.AsSpan( chunk.Length - 4 ), ~crc );
			png.Write( chunk );
		}

		User FindUser ( string email ) => string.IsNullOrEmpty( email ) ? null : data.Users.FirstOrDefault( u => string.Equals( u.Email, email, StringComparison.OrdinalIgnoreCase ) );

		Offer FindOffer ( string id ) => data.Offers.FirstOrDefault( o => o.Id.ToString() == id ) ?? throw new Fail( 404, "no offer " + id );

		static Dictionary<string, string> Fields ( string body ) {
			Dictionary<string, string> fields = new Dictionary<string, string>();
			if ( string.IsNullOrWhiteSpace( body ) ) return fields;
			try {
				foreach ( JsonProperty p in JsonDocument.Parse( body ).RootElement.EnumerateObject() )
					fields[ p.Name ] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
			} catch ( Exception e ) when ( e is JsonException || e is InvalidOperationException ) {
				throw new Fail( 400, "body is not a flat JSON object" );
			}
			return fields;
		}

		static string Need ( Dictionary<string, string> fields, string name ) =>
			fields.TryGetValue( name, out string value ) && !string.IsNullOrEmpty( value ) ? value : throw new Fail( 400, "missing " + name );

		static int Int ( string text, int fallback ) =>
			string.IsNullOrEmpty( text ) ? fallback : int.TryParse( text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n ) ? n : throw new Fail( 400, "not a number: " + text );

		// A number with a decimal point; one with a decimal comma is no number.
		static double? Coord ( string text ) =>
			double.TryParse( ( text ?? "" ).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double d ) ? d : null;
	}
}
