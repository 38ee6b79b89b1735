// Stand-in for the phone's signed-in social accounts (used by the Prime31 and UniShare stand-ins):
// the local account is env SOCIAL_ACCOUNT (default "player@example.com"); ids and tokens are
// stable hashes of it, so the same account always gets the same ones.
using System;

namespace Prime31
{
	internal static class SocialAccount
	{
		public static string Name {
			get {
				string account = Environment.GetEnvironmentVariable("SOCIAL_ACCOUNT");
				return string.IsNullOrEmpty(account) ? "player@example.com" : account;
			}
		}

		// FNV-1a, stable across runs (string.GetHashCode is not).
		static uint Hash(string text)
		{
			uint h = 2166136261;
			foreach (char c in text) { h ^= c; h *= 16777619; }
			return h;
		}

		/// <summary>Numeric user id of the account on one service, e.g. "482913377".</summary>
		public static string UserId(string service)
		{
			return (100000000 + Hash(service + ":" + Name) % 900000000).ToString();
		}

		/// <summary>Hex token of the account on one service, e.g. "1a2b3c4d".</summary>
		public static string Token(string service)
		{
			return Hash(service + "/" + Name).ToString("x8");
		}
	}
}
