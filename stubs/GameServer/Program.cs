// Stand-in for the game's web server (the real one is not available here): answers the forms that src/WebDatabase.cs posts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

public static class Program
{
	public static int Main(string[] p_args)
	{
		int port = 8090;
		string dataFile = null;
		string levelsFolder = null;
		for (int i = 0; i + 1 < p_args.Length; i += 2)
		{
			switch (p_args[i])
			{
				case "--port": port = int.Parse(p_args[i + 1]); break;
				case "--data": dataFile = p_args[i + 1]; break;
				case "--levels": levelsFolder = p_args[i + 1]; break;
				default: Console.Error.WriteLine("usage: GameServer [--port N] [--data FILE] [--levels DIR]"); return 1;
			}
		}

		GameServer server = new GameServer(ReadSalt(Path.Combine(AppContext.BaseDirectory, "MissionInfo.asset")), dataFile);
		server.LoadLevels(Path.Combine(AppContext.BaseDirectory, "Levels")); // the community levels it starts with (stubs/GameServer/Levels)
		if (levelsFolder != null)
		{
			server.LoadLevels(levelsFolder);
		}

		HttpListener listener = new HttpListener();
		string prefix = "http://127.0.0.1:" + port + "/";
		listener.Prefixes.Add(prefix);
		listener.Start();
		Console.WriteLine("GameServer listening on " + prefix);
		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			string answer;
			using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
			{
				try
				{
					answer = server.Answer(ParseForm(reader.ReadToEnd()));
				}
				catch (Exception e) when (e is FormatException || e is ArgumentNullException)
				{
					answer = "ERROR: BAD REQUEST!"; // a field is missing or not a number
				}
			}
			byte[] bytes = Encoding.UTF8.GetBytes(answer);
			context.Response.ContentType = "text/plain; charset=utf-8";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	/// the posted form (application/x-www-form-urlencoded, as WWWForm sends it)
	private static Dictionary<string, string> ParseForm(string p_body)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		foreach (string pair in p_body.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			int equals = pair.IndexOf('=');
			string key = equals < 0 ? pair : pair.Substring(0, equals);
			form[WebUtility.UrlDecode(key)] = equals < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(equals + 1));
		}
		return form;
	}

	/// the text the game appends to a signed answer: MissionInfo entries 2, [11] and [13]-[15], then "f" + "Main Camera"[8] + "e"
	private static string ReadSalt(string p_missionInfoPath)
	{
		string[] content = System.Text.Json.JsonDocument.Parse(File.ReadAllText(p_missionInfoPath)).RootElement
			.GetProperty("content").EnumerateArray().Select(e => e.GetString()).ToArray();
		return content[2] + content[int.Parse(content[11])] + content[int.Parse(content[13]) - int.Parse(content[15])] + "f" + "Main Camera"[8] + "e";
	}
}
