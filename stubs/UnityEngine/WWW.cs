// Stand-in for UnityEngine.WWW and WWWForm (Unity engine, not rebuilt): real HTTP with HttpClient; env API_BASE replaces the game's API host.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		const string ApiHost = "https://api.gameservice.example";
		/// <summary>
		/// Requests here fail after 15 seconds, with the timeout's message ending up in error;
		/// Unity's WWW sets no such timeout.
		/// </summary>
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
		readonly Task task;
		string body, err;

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		// A null postData makes a GET, anything else a POST.
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			string apiBase = Environment.GetEnvironmentVariable("API_BASE");
			if (!string.IsNullOrEmpty(apiBase) && url.StartsWith(ApiHost)) url = apiBase.TrimEnd('/') + url.Substring(ApiHost.Length);
			task = Task.Run(() => Send(url, postData, headers));
		}

		async Task Send(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
				}
				if (headers != null)
					foreach (var h in headers)
					{
						if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && req.Content != null) req.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
						else req.Headers.TryAddWithoutValidation(h.Key, h.Value ?? "");
					}
				using (var resp = await client.SendAsync(req))
				{
					body = Encoding.UTF8.GetString(await resp.Content.ReadAsByteArrayAsync());
					if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			}
			catch (Exception e) { err = e.InnerException != null ? e.InnerException.Message : e.Message; }
		}

		public bool isDone { get { return task.IsCompleted; } }
		public string text { get { return isDone ? body ?? "" : ""; } }
		public string error { get { return isDone ? err : null; } }
		internal void Wait() { task.Wait(); }
	}

	public class WWWForm
	{
		readonly StringBuilder fields = new StringBuilder();
		internal readonly Dictionary<string, string> headers = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };

		public void AddField(string fieldName, string value)
		{
			if (fields.Length > 0) fields.Append('&');
			fields.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
		}
		public byte[] data { get { return Encoding.UTF8.GetBytes(fields.ToString()); } }
	}
}
