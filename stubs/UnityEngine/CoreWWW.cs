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
	public sealed class WWW
	{
		private static readonly HttpClient s_client = new HttpClient();
		private static int s_openRequests;

		private volatile bool m_isDone;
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

		private async Task Request(WWWForm p_form)
		{
			try
			{
				using (HttpResponseMessage response = p_form == null ? await s_client.GetAsync(url) : await s_client.PostAsync(url, new FormUrlEncodedContent(p_form.m_fields)))
				{
					m_bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode) { m_error = (int)response.StatusCode + " " + response.ReasonPhrase; }
				}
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
