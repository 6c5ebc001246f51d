using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// In-process tests share static state such as DB, the login cache and the persistent data path, so
/// they never run in parallel.
/// </summary>
[CollectionDefinition("OnlineInProcess", DisableParallelization = true)]
public class OnlineInProcessCollection { }

public class OnlineTests
{
	/// the server's saved game of the account: the text after "signature;"
	private static string ServerSave(string p_url, string p_name, string p_pass)
	{
		string answer = ServerRun.Post(p_url, "action", "LoadAccountData", "name", p_name, "pass", p_pass);
		// Without a ';' the whole answer is returned, because IndexOf gives -1.
		return answer.Substring(answer.IndexOf(';') + 1);
	}

	[Fact]
	public void AutoLoginLoadsServerSaveKeepingGreaterValuesAndWrongSecretStaysOffline()
	{
		using ServerRun server = new ServerRun();
		Assert.Equal("OK", ServerRun.Post(server.Url, "action", "CreateAccount", "name", "alice", "pass", "s3cret"));
		// Fields 2 to 5 of the saved game end up in g1 to g4, as the assertions below show.
		Assert.Equal("OK", ServerRun.Post(server.Url, "action", "SaveAccountData", "name", "alice", "pass", "s3cret", "data", "1|100|2|7|300|4000|||||"));

		// With a wrong password the local g2 of 3 stays, instead of the server's 7.
		PlayerRun wrong = PlayerRun.WithSpacedPrefs("lg3 s alice\nlg4 s wrong\ng2 i 3\n");
		Assert.Contains("ServerError: ERROR: WRONG PASSWORD!", wrong.Run("frames 100", server.Url));
		Assert.Matches("(?m)^g2\ti\t3$", wrong.PlayerPrefs);

		PlayerRun player = PlayerRun.WithSpacedPrefs("lg3 s alice\nlg4 s s3cret\ng2 i 3\ng3 i 900\n");
		player.Run("frames 100", server.Url);
		string prefs = player.PlayerPrefs;
		Assert.Matches("(?m)^g1\ti\t2$", prefs); // character of the newer revision
		Assert.Matches("(?m)^g2\ti\t7$", prefs); // greater level from the server
		Assert.Matches("(?m)^g3\ti\t900$", prefs); // greater local XP kept
		Assert.Matches("(?m)^g4\ti\t4000$", prefs);
		// logged in: the merged save (local XP greater) was pushed back to the server
		Assert.Matches(@"^1\|\d+\|2\|7\|900\|4000\|", ServerSave(server.Url, "alice", "s3cret"));
	}

	[Fact]
	public void SynchronizedChangeWhileLoggedInIsSavedToServer()
	{
		using ServerRun server = new ServerRun();
		ServerRun.Post(server.Url, "action", "CreateAccount", "name", "bob", "pass", "pw1");
		PlayerRun player = PlayerRun.WithSpacedPrefs("lg3 s bob\nlg4 s pw1\nlevel_1F i 1\ng1 i 1\n");
		// Play window, pick the character left of the Golem (the capsule, id 0)
		player.Run("frames 100\nclick Play\nclick v3_btn_accept\nclick v3_btn_left", server.Url);
		Assert.Matches("(?m)^g1\ti\t0$", player.PlayerPrefs);
		Assert.Matches(@"^1\|\d+\|0\|", ServerSave(server.Url, "bob", "pw1"));
	}

	[Fact]
	public void UnreachableServerRetriesShowsRedButtonAndOutOfSyncPopup()
	{
		// The data file outlives the first server, so the restarted server still has the account.
		string serverData = Path.Combine(Directory.CreateTempSubdirectory("msvr").FullName, "server.json");
		// Not a using declaration: the server is disposed by hand to cut it off mid-session.
		ServerRun server = new ServerRun("--data " + serverData);
		string url = server.Url;
		ServerRun.Post(url, "action", "CreateAccount", "name", "carl", "pass", "pw2");
		PlayerRun data = PlayerRun.WithSpacedPrefs("lg3 s carl\nlg4 s pw2\nlevel_1F i 1\ng1 i 1\n");
		using LivePlayer player = new LivePlayer(data.DataPath, url);
		player.Send("frames 100\nclick Play\nclick v3_btn_accept");
		server.Dispose();

		string output = player.Send("click v3_btn_left\nwait 6\nshow\nclick v3_btn_help_red\nshow");
		Assert.Contains("request to '" + url + "?SaveAccountData' failed", output);
		Assert.Contains("style=v3_btn_help_red", output);
		Assert.Contains("Out Of Sync", output);
		Assert.Contains("3 failed attempts\\n1 packets to send", output); // the first send, the immediate retry, the one 5 s later

		// the server is back on the same port: the next retry (10 s later) delivers the saved game
		using ServerRun back = new ServerRun("--port " + new Uri(url).Port + " --data " + serverData);
		// Twelve seconds covers the retry due ten seconds after the last one.
		Assert.Contains("0 packets to send", player.Send("wait 12\nshow"));
		Assert.Matches(@"^1\|\d+\|0\|", ServerSave(url, "carl", "pw2"));
		Assert.DoesNotContain("style=v3_btn_help_red", player.Send("click v3_btn_close\nshow"));
	}

	/// the player with standard input kept open, so that a test can act between commands
	private sealed class LivePlayer : IDisposable
	{
		private readonly Process m_process;

		public LivePlayer(string p_dataPath, string p_serverUrl)
		{
			// Same launch as PlayerRun.Run, but standard input stays open between batches.
			ProcessStartInfo info = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Player.dll")}\" --data \"{p_dataPath}\"")
			{
				RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
			};
			info.Environment["GAME_SERVER_URL"] = p_serverUrl;
			m_process = Process.Start(info);
			// Standard error is read and dropped so its pipe cannot fill and stall the player.
			m_process.ErrorDataReceived += (p_sender, p_args) => { };
			m_process.BeginErrorReadLine();
		}

		/// runs the commands, returns what they printed
		public string Send(string p_commands)
		{
			// The player answers the sentinel with "unknown command end-of-commands", which marks
			// the end of this batch. A closed stream (null) also ends the read.
			m_process.StandardInput.Write(p_commands + "\nend-of-commands\n");
			m_process.StandardInput.Flush();
			var output = new System.Text.StringBuilder();
			string line;
			while ((line = m_process.StandardOutput.ReadLine()) != null && line != "unknown command end-of-commands") { output.AppendLine(line); }
			return output.ToString();
		}

		public void Dispose()
		{
			m_process.StandardInput.Write("quit\n");
			m_process.StandardInput.Close();
			// After ten seconds the whole process tree is killed.
			if (!m_process.WaitForExit(10000)) { m_process.Kill(true); }
			m_process.Dispose();
		}
	}
}

[Collection("OnlineInProcess")]
public class OnlineRuleTests
{
	private static readonly MethodInfo s_onAnswer = typeof(GUIWindowLogin).GetMethod("OnLogInServerAnswer", BindingFlags.Instance | BindingFlags.NonPublic);

	public OnlineRuleTests()
	{
		// xUnit makes an instance per test, so each test gets its own data folder.
		Application.SetPersistentDataPathForPlayer(Directory.CreateTempSubdirectory("msvr").FullName);
		if (Camera.main == null)
		{
			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
		}
	}

	/// GUIWindowLogin's check of a login answer; returns whether it logged in and the error it keeps
	private static (bool, string) Login(string p_answer)
	{
		GUIBase parent = new GameObject("GUI").AddComponent<GUIMessage>();
		GUIWindowLogin login = new GUIWindowLogin(parent, () => { }, () => { });
		// The arguments are matched by position; the answer is checked as the login of "dora" with
		// "pw3".
		bool isLoggedIn = (bool)s_onAnswer.Invoke(login, new object[] { UtilityGUI.ShowLoadingPopup(parent, login), p_answer, false, "dora", "pw3", true });
		return (isLoggedIn, (string)typeof(GUIWindowLogin).GetField("mLoginError", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(login));
	}

	private static string Salt()
	{
		string[] c = ((StringHolder)Resources.Load("Missions/MissionInfo")).content;
		// Rebuilds the suffix hashed together with the saved game in a login answer. The accepted
		// answer below shows it matches.
		return c[2] + c[int.Parse(c[11])] + c[int.Parse(c[13]) - int.Parse(c[15])] + "f" + "Main Camera"[8] + "e";
	}

	[Fact]
	public void SignedLoginAnswerIsAcceptedAndTamperedOneRefused()
	{
		string saved = "1|3|0|2|10|20|||||";
		// Clears the cached login so IsNamePassLogin starts false.
		WebDatabase.CacheAccountNamePass(null, null);
		DB.SetInt(DBVars.Level, 1); // the greater value is kept: other in-process tests may have raised it
		// Field 3 is changed from 2 to 9 after signing, so the hash no longer matches and the
		// login is refused.
		Assert.Equal((false, "Server message corrupted!"), Login(WebDatabase.GetSHA1Hash(saved + Salt()) + ";" + saved.Replace("|2|", "|9|")));
		Assert.False(WebDatabase.IsNamePassLogin);

		Assert.Equal((true, string.Empty), Login(WebDatabase.GetSHA1Hash(saved + Salt()) + ";" + saved));
		Assert.True(WebDatabase.IsNamePassLogin);
		Assert.Equal("dora", WebDatabase.CachedName);
		Assert.Equal(2, DB.GetInt(DBVars.Level));
		WebDatabase.CacheAccountNamePass(null, null);
	}

	[Fact]
	public void SavedGameOfNewerVersionIsRefused()
	{
		// OnSave is set so the test can see it cleared.
		DB.OnSave = DatabaseHelper.SaveDatabaseInWeb;
		int level = DB.GetInt(DBVars.Level);
		// The version is one above the supported one, so none of the values are applied.
		DatabaseHelper.LoadSynchronizedVarsFromString((DBVars.SavedGameDBVersion + 1) + "|999|1|99|99|99|||||");
		Assert.Equal(level, DB.GetInt(DBVars.Level));
		Assert.Null(DB.OnSave); // no more saves to the server
	}

	[Fact]
	public void AnyErrorIsNullOrErrorText()
	{
		Assert.True(WebDatabase.ResultCodes.IsAnyError(null));
		Assert.True(WebDatabase.ResultCodes.IsAnyError("ERROR: WRONG PASSWORD!"));
		Assert.False(WebDatabase.ResultCodes.IsAnyError("OK"));
	}
}
