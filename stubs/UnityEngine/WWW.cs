// Stand-in for UnityEngine's WWW and WWWForm: real HTTP through HttpClient, always sent to SERVER_URL keeping the path and query.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		readonly Task _task;
		byte[] _bytes = new byte[0];
		string _error;
		Dictionary<string, string> _headers = new Dictionary<string, string>();
		public string url { get; private set; }

		public WWW(string url) : this(url, null, (IDictionary<string, string>)null) { }
		public WWW(string url, byte[] postData) : this(url, postData, (IDictionary<string, string>)null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData, ToDict(headers)) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, (IDictionary<string, string>)headers) { }
		WWW(string url, byte[] postData, IDictionary<string, string> headers)
		{
			this.url = url;
			var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, Target(url));
			if (postData != null)
			{
				req.Content = new ByteArrayContent(postData);
				req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			if (headers != null)
				foreach (var kv in headers)
				{
					if (req.Content != null && kv.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
					{ req.Content.Headers.Remove(kv.Key); req.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value); }
					else req.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
				}
			_task = Run(req);
			Engine._web.Add(_task);
		}
		static Dictionary<string, string> ToDict(Hashtable h)
		{
			var d = new Dictionary<string, string>();
			if (h != null) foreach (DictionaryEntry e in h) d[e.Key.ToString()] = e.Value == null ? "" : e.Value.ToString();
			return d;
		}
		static string Target(string url)
		{
			string server = Environment.GetEnvironmentVariable("SERVER_URL");
			if (string.IsNullOrEmpty(server)) server = "http://127.0.0.1:8080";
			Uri u;
			string path = Uri.TryCreate(url, UriKind.Absolute, out u) ? u.PathAndQuery : "/" + (url ?? "").TrimStart('/');
			return server.TrimEnd('/') + path;
		}
		async Task Run(HttpRequestMessage req)
		{
			try
			{
				using (HttpResponseMessage res = await _client.SendAsync(req).ConfigureAwait(false))
				{
					var h = new Dictionary<string, string>();
					h["STATUS"] = "HTTP/" + res.Version + " " + (int)res.StatusCode + " " + res.ReasonPhrase;
					foreach (var kv in res.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
					foreach (var kv in res.Content.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
					_bytes = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					_headers = h;
					if (!res.IsSuccessStatusCode) _error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e) { _error = e.InnerException != null ? e.InnerException.Message : e.Message; }
		}

		public bool isDone { get { return _task.IsCompleted; } }
		/// <summary>
		/// Only ever 0 or 1, while Unity reports partial download progress.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public float uploadProgress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? _error : null; } }
		public byte[] bytes { get { return isDone ? _bytes : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Dictionary<string, string> responseHeaders { get { return isDone ? _headers : new Dictionary<string, string>(); } }
		/// <summary>
		/// Always a fresh 2x2 texture and the downloaded bytes are never decoded, unlike Unity,
		/// which loads the response image into it.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(2, 2); } }
		/// <summary>
		/// Does nothing, so the request keeps running, whereas disposing a WWW in Unity aborts a
		/// pending download.
		/// </summary>
		public void Dispose() { }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s ?? ""); }
	}

	public sealed class WWWForm
	{
		readonly StringBuilder _body = new StringBuilder();
		public void AddField(string fieldName, string value)
		{
			if (_body.Length > 0) _body.Append('&');
			_body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
		}
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddField(fieldName, Convert.ToBase64String(contents ?? new byte[0])); }
		/// <summary>
		/// Ignores fileName and mimeType and sends the bytes Base64-encoded in the urlencoded body,
		/// whereas Unity's WWWForm switches to multipart/form-data for binary data.
		/// </summary>
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { AddBinaryData(fieldName, contents); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(_body.ToString()); } }
		public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
	}
}
