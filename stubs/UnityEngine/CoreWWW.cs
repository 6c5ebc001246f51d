// Stand-in for Unity's WWW and WWWForm (the engine is not available here): file:// reads the file, http(s):// does a real request in the background.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		private static readonly HttpClient s_client = new HttpClient();
		private static int s_openRequests;
		// hosts whose lookup failed: not asked for again, as the device's resolver keeps a failed lookup
		private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> s_unknownHosts = new System.Collections.Concurrent.ConcurrentDictionary<string, string>();

		private volatile bool m_isDone;
		private volatile float m_progress;
		private byte[] m_bytes;
		private string m_error;
		private Texture2D m_texture;

		// GET
		public WWW(string p_url) : this(p_url, null)
		{
		}

		// POST of the form's fields (application/x-www-form-urlencoded)
		public WWW(string p_url, WWWForm p_form)
		{
			url = p_url;
			if (p_url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || p_url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				Interlocked.Increment(ref s_openRequests);
				Task.Run(() => Request(p_form));
				return;
			}
			string path = p_url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? p_url.Substring("file://".Length) : p_url;
			try
			{
				m_bytes = File.ReadAllBytes(path);
			}
			catch (Exception)
			{
				m_error = "Couldn't open file " + path;
			}
			m_isDone = true;
		}

		// the web requests still running (the player waits for them)
		public static int OpenRequests => s_openRequests;

		public string url { get; }
		public bool isDone => m_isDone;
		public float progress => m_isDone ? 1f : m_progress;
		public string error => m_isDone ? m_error : null;
		public string text => m_isDone && m_bytes != null ? Encoding.UTF8.GetString(m_bytes) : "";

		public Texture2D texture
		{
			get
			{
				if (!m_isDone) { return new Texture2D(new byte[0]); }
				return m_texture ?? (m_texture = new Texture2D(m_bytes ?? new byte[0]));
			}
		}

		// frees the downloaded data (the request goes on in the background if it is still running)
		public void Dispose()
		{
			m_bytes = null;
			m_texture = null;
		}

		private async Task Request(WWWForm p_form)
		{
			string host = new Uri(url).Host;
			try
			{
				if (s_unknownHosts.TryGetValue(host, out string unknown)) { throw new HttpRequestException(unknown); }
				using HttpRequestMessage request = new HttpRequestMessage(p_form == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (p_form != null) { request.Content = new FormUrlEncodedContent(p_form.m_fields); }
				using (HttpResponseMessage response = await s_client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead))
				{
					// read in parts, so that progress follows the download
					long? length = response.Content.Headers.ContentLength;
					MemoryStream bytes = new MemoryStream();
					using (Stream stream = await response.Content.ReadAsStreamAsync())
					{
						byte[] buffer = new byte[8192];
						int read;
						while ((read = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
						{
							bytes.Write(buffer, 0, read);
							if (length > 0) { m_progress = (float)bytes.Length / length.Value; }
						}
					}
					m_bytes = bytes.ToArray();
					if (!response.IsSuccessStatusCode) { m_error = (int)response.StatusCode + " " + response.ReasonPhrase; }
				}
			}
			catch (HttpRequestException e) when (e.InnerException is System.Net.Sockets.SocketException s && s.SocketErrorCode == System.Net.Sockets.SocketError.HostNotFound)
			{
				s_unknownHosts[host] = e.Message;
				m_error = e.Message;
			}
			catch (Exception e)
			{
				m_error = e.Message;
			}
			m_isDone = true;
			Interlocked.Decrement(ref s_openRequests);
		}
	}

	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

		public void AddField(string p_fieldName, string p_value)
		{
			m_fields.Add(new KeyValuePair<string, string>(p_fieldName, p_value));
		}

		public void AddField(string p_fieldName, int p_i)
		{
			AddField(p_fieldName, p_i.ToString(CultureInfo.InvariantCulture));
		}
	}
}
