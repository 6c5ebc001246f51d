using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;

/// Runs the game server stand-in (stubs/GameServer) on a free loopback port, as the README starts it.
public sealed class ServerRun : IDisposable
{
	private readonly Process m_process;

	public string Url { get; }

	public ServerRun(string p_extraArgs = "")
	{
		// Port 0 makes the system pick a free port; the listener is stopped at once so the server
		// can bind that port.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		Url = "http://127.0.0.1:" + port + "/";
		m_process = Process.Start(new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "GameServer.dll")}\" --port {port} {p_extraArgs}")
		{
			RedirectStandardOutput = true, UseShellExecute = false
		});
		string line;
		// Blocks until the server prints "listening", or its output ends because it exited.
		while ((line = m_process.StandardOutput.ReadLine()) != null && !line.Contains("listening")) { }
	}

	private static readonly HttpClient s_http = new HttpClient();

	/// posts a form to the server as WebDatabase does: field names and values in turn
	public static string Post(string p_url, params string[] p_fields)
	{
		var form = new List<KeyValuePair<string, string>>();
		// Fields must come in name/value pairs; an odd count throws on the last name.
		for (int i = 0; i < p_fields.Length; i += 2) { form.Add(new KeyValuePair<string, string>(p_fields[i], p_fields[i + 1])); }
		return s_http.PostAsync(p_url, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
	}

	public void Dispose()
	{
		// Kills the whole process tree, not just the dotnet host.
		m_process.Kill(true);
		m_process.Dispose();
	}
}
