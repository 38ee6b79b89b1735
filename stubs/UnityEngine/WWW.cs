// Stand-in for the Unity engine: WWW, doing real HTTP in the background. With Host.ServerUrl set,
// scheme, host and port of every http(s) URL are replaced by it (path and query kept).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's WWW by sending each request on a background task through one shared
	/// HttpClient. The constructor counts the request in Host's pending and started totals. The
	/// properties read what that task stored once done is set.
	/// </summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		volatile bool done;
		string err;
		byte[] data;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData, Hashtable headers)
		{
			var hs = new List<KeyValuePair<string, string>>();
			if (headers != null) foreach (DictionaryEntry e in headers) hs.Add(new KeyValuePair<string, string>(e.Key.ToString(), e.Value?.ToString() ?? ""));
			bool online = Application.internetReachability != NetworkReachability.NotReachable;
			string target = Redirect(url);
			Interlocked.Increment(ref Host.pendingRequests);
			Interlocked.Increment(ref Host.startedRequests);
			Task.Run(() => Fetch(target, postData, hs, online));
		}

		internal static string Redirect(string url)
		{
			string server = Host.ServerUrl;
			if (string.IsNullOrEmpty(server) || url == null) return url;
			int scheme = url.IndexOf("://", StringComparison.Ordinal);
			if (scheme < 0) return url;
			string s = url.Substring(0, scheme).ToLowerInvariant();
			if (s != "http" && s != "https") return url;
			int end = url.IndexOfAny(new[] { '/', '?', '#' }, scheme + 3);
			return server.TrimEnd('/') + (end < 0 ? "/" : url[end] == '/' ? url.Substring(end) : "/" + url.Substring(end));
		}

		async Task Fetch(string target, byte[] postData, List<KeyValuePair<string, string>> headers, bool online)
		{
			try
			{
				if (!online) { err = "Cannot resolve destination host"; return; }
				var req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, target);
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				foreach (var h in headers)
				{
					if (req.Content != null && h.Key.StartsWith("content-", StringComparison.OrdinalIgnoreCase))
					{
						req.Content.Headers.Remove(h.Key);
						req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
					else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
				using (var resp = await client.SendAsync(req))
				{
					data = await resp.Content.ReadAsByteArrayAsync();
					if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			}
			catch (HttpRequestException e) when (e.InnerException is SocketException se)
			{
				err = se.SocketErrorCode == SocketError.HostNotFound || se.SocketErrorCode == SocketError.TryAgain ? "Cannot resolve destination host" : "Cannot connect to destination host";
			}
			catch (TaskCanceledException) { err = "Request timeout"; }
			catch (Exception e) { err = e.Message; }
			finally { done = true; Interlocked.Decrement(ref Host.pendingRequests); }
		}

		public bool isDone { get { return done; } }
		public string error { get { return done ? err : null; } }
		public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }
		public string text
		{
			get
			{
				if (!done || data == null) return "";
				int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, skip, data.Length - skip);
			}
		}
		/// <summary>
		/// Only the image's size is taken from the bytes, so the pixels stay blank, unlike Unity,
		/// which decodes them.
		/// </summary>
		public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
	}
}
