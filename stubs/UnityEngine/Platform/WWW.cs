// Stand-in for Unity 4's WWW and WWWForm: real HTTP through HttpClient; GAME_SERVER_URL sends every request to that server instead of the code's hosts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(60) };
		// Requests under way, each with the real time until which frames still wait for it.
		static readonly List<KeyValuePair<Task, DateTime>> pending = new List<KeyValuePair<Task, DateTime>>();

		volatile bool done;
		string _error;
		byte[] _bytes = new byte[0];


		public WWW(string url, WWWForm form) : this(url, form.data, ToDictionary(form.headers)) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) {
				Fail("<url> malformed");
				return;
			}
			// Without GAME_SERVER_URL every request fails at once with a host error and nothing is
			// sent, unlike Unity, which contacts the URL's own host.
			if (string.IsNullOrEmpty(server)) {
				Fail("Couldn't resolve host '" + uri.Host + "'");
				return;
			}
			var baseUri = new Uri(server);
			uri = new UriBuilder(uri) { Scheme = baseUri.Scheme, Host = baseUri.Host, Port = baseUri.Port }.Uri;

			var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
			if (postData != null)
				request.Content = new ByteArrayContent(postData);
			if (headers != null) {
				foreach (var h in headers) {
					if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
						request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			}
			Task task = Task.Run(() => Send(request));
			lock (pending)
				pending.Add(new KeyValuePair<Task, DateTime>(task, DateTime.UtcNow.AddSeconds(3)));
		}

		async Task Send(HttpRequestMessage request)
		{
			try {
				using (HttpResponseMessage response = await client.SendAsync(request)) {
					_bytes = await response.Content.ReadAsByteArrayAsync();
					if ((int)response.StatusCode >= 400)
						_error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (TaskCanceledException) {
				_error = "Request timeout";
			}
			catch (Exception e) {
				_error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			done = true;
		}

		void Fail(string message)
		{
			_error = message;
			done = true;
		}

		static Dictionary<string, string> ToDictionary(Hashtable headers)
		{
			var d = new Dictionary<string, string>();
			foreach (DictionaryEntry e in headers)
				d[(string)e.Key] = (string)e.Value;
			return d;
		}

		public bool isDone { get { return done; } }
		public string error { get { return _error; } }
		public string text { get { return done ? Encoding.UTF8.GetString(_bytes) : ""; } }

		/// <summary>
		/// Does nothing, so a request under way keeps running, unlike Unity, where Dispose aborts a
		/// download in progress.
		/// </summary>
		public void Dispose() { }

		public static string EscapeURL(string s)
		{
			return HttpUtility.UrlEncode(s, Encoding.UTF8);
		}

		// Frames wait for a request under way, 3 s of real time at most in all; after that game
		// time goes on without it, so the game's own timeout can run out. Host.Frame calls it.
		public static void WaitPending()
		{
			KeyValuePair<Task, DateTime>[] tasks;
			lock (pending) {
				pending.RemoveAll(p => p.Key.IsCompleted || p.Value <= DateTime.UtcNow);
				tasks = pending.ToArray();
			}
			foreach (var p in tasks) {
				TimeSpan left = p.Value - DateTime.UtcNow;
				if (left > TimeSpan.Zero)
					p.Key.Wait(left);
			}
		}
	}

	public class WWWForm
	{
		readonly List<string> names = new List<string>();
		readonly List<byte[]> values = new List<byte[]>();
		readonly List<string> fileNames = new List<string>();
		bool multipart;
		/// <summary>
		/// Every multipart form uses this one fixed boundary, unlike Unity, which makes a random
		/// one.
		/// </summary>
		const string boundary = "----UnityWWWFormBoundary";

		public void AddField(string fieldName, string value)
		{
			names.Add(fieldName);
			values.Add(Encoding.UTF8.GetBytes(value ?? ""));
			fileNames.Add(null);
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName = "file.dat")
		{
			multipart = true;
			names.Add(fieldName);
			values.Add(contents);
			fileNames.Add(fileName);
		}

		public Hashtable headers
		{
			get {
				var h = new Hashtable();
				h["Content-Type"] = multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data
		{
			get {
				if (!multipart) {
					var sb = new StringBuilder();
					for (int i = 0; i < names.Count; i++) {
						if (i > 0) sb.Append('&');
						sb.Append(HttpUtility.UrlEncode(names[i], Encoding.UTF8)).Append('=').Append(HttpUtility.UrlEncode(values[i]));
					}
					return Encoding.UTF8.GetBytes(sb.ToString());
				}
				var body = new MemoryStream();
				for (int i = 0; i < names.Count; i++) {
					string head = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + names[i] + "\""
						+ (fileNames[i] != null ? "; filename=\"" + fileNames[i] + "\"\r\nContent-Type: application/octet-stream" : "\r\nContent-Type: text/plain; charset=\"utf-8\"")
						+ "\r\n\r\n";
					Write(body, head);
					body.Write(values[i], 0, values[i].Length);
					Write(body, "\r\n");
				}
				Write(body, "--" + boundary + "--\r\n");
				return body.ToArray();
			}
		}

		static void Write(Stream s, string text)
		{
			byte[] b = Encoding.UTF8.GetBytes(text);
			s.Write(b, 0, b.Length);
		}
	}
}
