using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using UnityEngine;
using Xunit;

public class HighscoresTests
{
	private static readonly HttpClient s_http = new HttpClient();

	/// posts a form to the server as WebDatabase does
	private static string Post(string p_url, params string[] p_fields)
	{
		var form = new List<KeyValuePair<string, string>>();
		for (int i = 0; i < p_fields.Length; i += 2) { form.Add(new KeyValuePair<string, string>(p_fields[i], p_fields[i + 1])); }
		return s_http.PostAsync(p_url, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
	}

	/// an account on the server with a saved game of that experience (the server's global rank table)
	private static void Account(string p_url, string p_name, int p_xpSum)
	{
		Post(p_url, "action", "CreateAccount", "name", p_name, "pass", "pw");
		Post(p_url, "action", "SaveAccountData", "name", p_name, "pass", "pw", "data", "1|1|1|7|300|" + p_xpSum + "|||||");
	}

	private static PlayerRun PlayerWithPrefs(string p_prefs)
	{
		PlayerRun player = new PlayerRun();
		File.WriteAllText(Path.Combine(player.DataPath, "PlayerPrefs.txt"), p_prefs.Replace(' ', '\t'));
		return player;
	}

	[Fact]
	public void GlobalRankingButtonShowsServerRankAndOpensGlobalRankTable()
	{
		using ServerRun server = new ServerRun();
		Account(server.Url, "bob", 9000);
		Account(server.Url, "alice", 6000);
		string output = PlayerWithPrefs("lg3 s alice\nlg4 s pw\ng4 i 5500\n").Run("frames 100\nclick v3_btn_accept\nclick v3_btn_ranking\nshow", server.Url);
		Assert.Contains("\"Global Ranking:\\n<size=26>2nd with 6000XP</size>\" style=v3_btn_ranking", output);
		Assert.Contains("\"Top 10 (24 hours)\"", output);
		Assert.Contains("\"bob\\n<color=#d03c01ff>alice</color>\\n\" style=v3_score_left", output);
		Assert.Contains("\"9.000\\n<color=#d03c01ff>6.000</color>\\n\" style=v3_score_right", output);
	}

	[Fact]
	public void FriendIsAddedListedInFriendsTabAndRemoved()
	{
		using ServerRun server = new ServerRun();
		Account(server.Url, "bob", 9000);
		Account(server.Url, "alice", 6000);
		PlayerRun player = PlayerWithPrefs("lg3 s alice\nlg4 s pw\ng4 i 6000\n");
		// global ranking popup, friends tab, friends popup: + bob
		string output = player.Run("frames 100\nclick v3_btn_accept\nclick v3_btn_ranking\nclick v3_btn_community\nclick v3_btn_community\nclick v3_btn_plus\n"
			+ "click textfield\ntype bob\nclick v3_btn_accept\nshow\nclick v3_btn_accept\nshow", server.Url);
		Assert.Contains("\"<size=21>bob</size>\" style=v3_label_middle_left", output);
		Assert.Equal("bob", Post(server.Url, "action", "GetFriends", "name", "alice", "pass", "pw"));
		Assert.Contains("\"Top 10 (friends)\"", output);
		Assert.Contains("\"bob\\n<color=#d03c01ff>alice</color>\\n\" style=v3_score_left", output);
		// the friends tab is selected now: friends popup, remove bob
		player.Run("frames 100\nclick v3_btn_ranking\nclick v3_btn_community\nclick v3_btn_close", server.Url);
		Assert.Equal(string.Empty, Post(server.Url, "action", "GetFriends", "name", "alice", "pass", "pw"));
	}

	[Fact]
	public void ReplayRoundTripKeepsModelAndSamples()
	{
		if (Application.persistentDataPath == "") { Application.SetPersistentDataPathForPlayer(Directory.CreateTempSubdirectory("msvr").FullName); }
		Transform rider = new GameObject("Rider").transform;
		rider.position = new Vector3(1.5f, 2f, -3.25f);
		rider.rotation = Quaternion.Euler(0f, 90f, 0f);
		PlayerReplay.Reset();
		PlayerReplay.Record(rider);
		string replay = PlayerReplay.SaveToString();
		Assert.Matches("^" + DB.GetInt(DBVars.CharacterID) + @";[\d.]+,1\.5,2,-3\.25,0,0\.7071,0,0\.7071$", replay);

		PlayerReplayWorker worker = new GameObject("Replay").AddComponent<PlayerReplayWorker>();
		worker.Init("3;0,1.5,2,-3.25,0,0.7071,0,0.7071;1,3.5,2,-3.25,0,0.7071,0,0.7071");
		Assert.Equal(3, worker.ModelID);
		worker.SetTime(0.5f);
		Assert.True((worker.transform.position - new Vector3(2.5f, 2f, -3.25f)).magnitude < 1e-4f);
		worker.Init(replay);
		worker.SetTime(0f);
		Assert.Equal(DB.GetInt(DBVars.CharacterID), worker.ModelID);
		Assert.True((worker.transform.position - rider.position).magnitude < 1e-4f);
	}
}
