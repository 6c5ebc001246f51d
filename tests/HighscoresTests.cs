using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using UnityEngine;
using Xunit;

public class HighscoresTests
{
	/// an account on the server with a saved game of that experience (the server's global rank table)
	private static void Account(string p_url, string p_name, int p_xpSum)
	{
		// The sixth '|' field of the saved game carries the XP sum that the global rank table
		// reads.
		ServerRun.Post(p_url, "action", "CreateAccount", "name", p_name, "pass", "pw");
		ServerRun.Post(p_url, "action", "SaveAccountData", "name", p_name, "pass", "pw", "data", "1|1|1|7|300|" + p_xpSum + "|||||");
	}

	// level_2 (race, table level_2Race) from the Play window, then a run to its finish line
	private const string LEVEL_2 = "frames 100\nclick Play\nclick v3_btn_accept\nframes 30\nclick none\nclick v3_btn_play\nframes 50\n";
	/// <summary>
	/// The trailing 50 frames let the level end popup appear.
	/// </summary>
	private const string FINISH = "press StartButton\nwait 3\ntrigger Player FinishLine\nframes 50\n";
	/// <summary>
	/// Model id 1, then samples "time,x,y,z,qx,qy,qz,qw": the rider moves from x 0 at t 0 to x 50
	/// at t 5.
	/// </summary>
	private const string BOB_REPLAY = "1;0,0,0,0,0,0,0,1;5,0,0,50,0,0,0,1";

	/// a server whose saved state (--data) holds these accounts (password "pw"), scores and replays, each "table name value daysAgo"
	private static ServerRun ServerWith(string[] p_accounts, string[] p_scores, string[] p_replays)
	{
		// Each line is "table name value daysAgo". For example, "level_2Race bob 3500 10" becomes
		// a 3500 entry dated ten days back, in round-trip "o" format. Doubled braces are literal
		// braces in the format.
		string Entries(string[] p_lines, string p_format) => string.Join(",", Array.ConvertAll(p_lines, line =>
		{
			string[] v = line.Split(' ');
			return string.Format(p_format, v[0], v[1], v[2], DateTime.UtcNow.AddDays(-double.Parse(v[3])).ToString("o"));
		}));
		string file = Path.Combine(Directory.CreateTempSubdirectory("msvr").FullName, "server.json");
		// Hand-built JSON: names are inserted unescaped, so they must contain no quotes. Every
		// account gets password "pw", an empty saved game and no friends.
		File.WriteAllText(file, "{\"Accounts\":{" + string.Join(",", Array.ConvertAll(p_accounts, n => "\"" + n + "\":{\"Pass\":\"pw\",\"SavedGame\":\"\",\"Friends\":[]}"))
			+ "},\"Scores\":[" + Entries(p_scores, "{{\"Table\":\"{0}\",\"Name\":\"{1}\",\"Value\":{2},\"Time\":\"{3}\"}}")
			+ "],\"Replays\":[" + Entries(p_replays, "{{\"Table\":\"{0}\",\"Name\":\"{1}\",\"Score\":{2},\"Platform\":1,\"Data\":\"" + BOB_REPLAY + "\",\"Time\":\"{3}\"}}")
			+ "],\"Levels\":[],\"Plays\":{}}");
		return new ServerRun("--data " + file);
	}

	[Fact]
	public void LevelEndOpensHighscoresWithLocalAndServerTabsOrOfflineMessage()
	{
		using ServerRun server = ServerWith(new[] { "bob", "erin" }, new[] { "level_2Race bob 3500 0" }, new string[0]);
		string output = PlayerRun.WithSpacedPrefs("level_1F i 1\nlg3 s erin\nlg4 s pw\n").Run(LEVEL_2 + FINISH + "click v3_btn_play\nshow\nclick v3_btn_account\nshow", server.Url);
		Assert.Contains("\"Top 10 (24 hours)\"", output);
		Assert.Contains("\"2nd\" style=v3_btn_toggle_empty", output);
		Assert.Contains("\"bob\\n<color=#d03c01ff>erin</color>\\n\" style=v3_score_left", output);
		Assert.Matches("\"3,500\\\\n<color=#d03c01ff>4,0\\d\\d</color>\\\\n\" style=v3_score_right", output);
		Assert.Contains("\"Best local scores\" style=v3_score_left", output);
		Assert.Matches("\"4,0\\d\\d\" style=v3_score_right", output);

		// No server URL is given, so the 24h tab shows the offline message.
		string offline = PlayerRun.WithSpacedPrefs("level_1F i 1\n").Run(LEVEL_2 + FINISH + "click v3_btn_play\nclick 24h\nshow");
		Assert.Contains("\"<color=#f9e484ff>Could not load highscores!\\nPlease check your internet connection!</color>\" style=box", offline);
	}

	[Fact]
	public void SetPlayerNameCreatesAccountOrLogsInAndShowsInputErrors()
	{
		using ServerRun server = ServerWith(new[] { "bob" }, new string[0], new string[0]);
		PlayerRun player = PlayerRun.WithSpacedPrefs("level_1F i 1\n");
		// Accepting with empty fields gives an error, "bob" is already taken, and appending "by"
		// registers "bobby".
		string output = player.Run(LEVEL_2 + FINISH + "click v3_btn_play\nclick <size=29>Set Player Name</size>\nclick v3_btn_accept\nshow\nclick v3_btn_accept\n"
			+ "click textfield\ntype bob\nclick v3_btn_accept\nshow\nclick v3_btn_accept\nclick textfield\ntype by\nclick v3_btn_accept\nshow", server.Url);
		Assert.Contains("\"Empty name or secret\\n\\nPlease enter\\nname and secret!\"", output);
		Assert.Contains("\"Sorry,\\n'bob'\\nis already registered,\\nplease try another name...\"", output);
		// The secret is generated for a new name: eight letters or digits, stored as lg4.
		string secret = System.Text.RegularExpressions.Regex.Match(player.PlayerPrefs, "(?m)^lg4\ts\t([A-Za-z0-9]{8})$").Groups[1].Value;
		Assert.Matches("(?m)^lg3\ts\tbobby$", player.PlayerPrefs);
		Assert.StartsWith("bobby#0#", ServerRun.Post(server.Url, "action", "GetScore", "table", "level_2Race", "name", "bobby", "pass", secret));
		Assert.Contains("\"Top 10 (24 hours)\"", output.Substring(output.LastIndexOf("> show")));

		PlayerRun existing = PlayerRun.WithSpacedPrefs("level_1F i 1\n");
		// A wrong password "p" first, then "w" is appended to give the right one, "pw".
		output = existing.Run(LEVEL_2 + FINISH + "click v3_btn_play\nclick <size=29>Set Player Name</size>\nclick I have a player name\nshow\n"
			+ "click #3\ntype bob\nclick #5\ntype p\nclick v3_btn_accept\nshow\nclick v3_btn_accept\nclick #5\ntype w\nclick v3_btn_accept\nshow", server.Url);
		Assert.Contains("\"Given name and password\\ndo not match!\"", output);
		Assert.Matches("(?m)^lg3\ts\tbob$", existing.PlayerPrefs);
		Assert.Matches("(?m)^lg4\ts\tpw$", existing.PlayerPrefs);
	}

	[Fact]
	public void PlayerAccountWindowSetsNameAndShowsOnlineNameAndSecret()
	{
		using ServerRun server = ServerWith(new string[0], new string[0], new string[0]);
		PlayerRun player = PlayerRun.WithSpacedPrefs("level_1F i 1\n");
		string output = player.Run("frames 100\nclick Play\nclick v3_btn_accept\nclick Player Account\nclick textfield\ntype alice\nclick v3_btn_accept\nframes 60\nshow", server.Url);
		string secret = System.Text.RegularExpressions.Regex.Match(player.PlayerPrefs, "(?m)^lg4\ts\t([A-Za-z0-9]{8})$").Groups[1].Value;
		Assert.Contains("\"Online\" style=v3_box_head", output);
		Assert.Contains("\"Name: alice\"", output);
		Assert.Contains("\"Secret: " + secret + "\"", output);
	}

	[Fact]
	public void ChosenGhostIsPlayedInTheNextRun()
	{
		using ServerRun server = ServerWith(new[] { "bob" }, new[] { "level_2Race bob 3500 0" }, new[] { "level_2Race bob 3500 0" });
		string output = PlayerRun.WithSpacedPrefs("level_1F i 1\n").Run(LEVEL_2 + "trigger GhostReplay FinishLine\nclick Ghost\nshow\nclick v3_btn_toggle_empty\nclick v3_btn_accept\n"
			+ FINISH + "click v3_btn_restart\nframes 50\npress StartButton\nframes 10\ntrigger GhostReplay FinishLine", server.Url);
		Assert.Contains("\"<size=21>bob\\n3,500</size>\"", output);
		// The single miss is the trigger before a ghost was chosen; after the choice the ghost
		// exists.
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(output, "no object GhostReplay")); // only before a ghost was chosen
	}

	[Fact]
	public void ReplayPopupPlaysReplayWithPauseAndExit()
	{
		using ServerRun server = ServerWith(new[] { "bob" }, new[] { "level_2Race bob 3500 0" }, new[] { "level_2Race bob 3500 0" });
		string output = PlayerRun.WithSpacedPrefs("level_1F i 1\n").Run(LEVEL_2 + FINISH + "click v3_btn_play\nclick v3_btn_replay\nshow\nclick v3_btn_replay\nshow\n"
			+ "click v3_btn_pause\nshow\nclick v3_btn_play\nshow\nclick v3_btn_close\nshow", server.Url);
		// shows[0] is the output before the first show.
		string[] shows = output.Split("> show");
		Assert.Contains("\"<size=21>bob\\n1st   3,500</size>\"", shows[1]);
		Assert.Contains("\"bob\\n00:03\" style=v3_label_middle_left", shows[2]);
		Assert.Contains("style=v3_btn_pause", shows[2]);
		// While paused, a play button takes the pause button's place.
		Assert.Contains("style=v3_btn_play rect=(115,10,95,95)", shows[3]);
		Assert.Contains("style=v3_btn_pause", shows[4]);
		Assert.Contains("\"Top 10 (24 hours)\"", shows[5]);
	}

	[Fact]
	public void GlobalRankingButtonShowsServerRankAndOpensGlobalRankTable()
	{
		using ServerRun server = new ServerRun();
		Account(server.Url, "bob", 9000);
		Account(server.Url, "alice", 6000);
		// The local XP is 5500, but the label shows the server's 6000 and rank.
		string output = PlayerRun.WithSpacedPrefs("lg3 s alice\nlg4 s pw\ng4 i 5500\n").Run("frames 100\nclick v3_btn_accept\nclick v3_btn_ranking\nshow", server.Url);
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
		PlayerRun player = PlayerRun.WithSpacedPrefs("lg3 s alice\nlg4 s pw\ng4 i 6000\n");
		// global ranking popup, friends tab, friends popup: + bob
		string output = player.Run("frames 100\nclick v3_btn_accept\nclick v3_btn_ranking\nclick v3_btn_community\nclick v3_btn_community\nclick v3_btn_plus\n"
			+ "click textfield\ntype bob\nclick v3_btn_accept\nshow\nclick v3_btn_accept\nshow", server.Url);
		Assert.Contains("\"<size=21>bob</size>\" style=v3_label_middle_left", output);
		Assert.Equal("bob", ServerRun.Post(server.Url, "action", "GetFriends", "name", "alice", "pass", "pw"));
		Assert.Contains("\"Top 10 (friends)\"", output);
		Assert.Contains("\"bob\\n<color=#d03c01ff>alice</color>\\n\" style=v3_score_left", output);
		// the friends tab is selected now: friends popup, remove bob
		player.Run("frames 100\nclick v3_btn_ranking\nclick v3_btn_community\nclick v3_btn_close", server.Url);
		Assert.Equal(string.Empty, ServerRun.Post(server.Url, "action", "GetFriends", "name", "alice", "pass", "pw"));
	}

	[Fact]
	public void LoggedInScoreTabsShowEachPeriodsTopTenAndRank()
	{
		using ServerRun server = ServerWith(new[] { "alice", "bob", "carl", "dan" },
			new[] { "GlobalRank bob 9000 40", "GlobalRank carl 8000 10", "GlobalRank dan 7000 3", "GlobalRank alice 6000 0" }, new string[0]);
		ServerRun.Post(server.Url, "action", "AddFriend", "name", "alice", "pass", "pw", "friend", "bob");
		string[] tabs = PlayerRun.WithSpacedPrefs("lg3 s alice\nlg4 s pw\ng4 i 6000\n").Run("frames 100\nclick v3_btn_accept\nclick v3_btn_ranking\nshow\n"
			+ "click 24h\nshow\nclick 7d\nshow\nclick 30d\nshow\nclick all\nshow", server.Url).Split("> show");
		string[] heads = { "friends", "24 hours", "7 days", "30 days", "all time" };
		string[] ranks = { "2nd", "1st", "2nd", "3rd", "4th" };
		string[] names = { "bob\\n", "", "dan\\n", "carl\\ndan\\n", "bob\\ncarl\\ndan\\n" };
		for (int i = 0; i < 5; i++)
		{
			Assert.Contains("\"Top 10 (" + heads[i] + ")\"", tabs[i + 1]);
			Assert.Contains("\"" + ranks[i] + "\" style=v3_btn_toggle_empty", tabs[i + 1]);
			Assert.Contains("\"6.000\" style=v3_score_level_end_box_blue", tabs[i + 1]);
			Assert.Contains("\"" + names[i] + "<color=#d03c01ff>alice</color>\\n\" style=v3_score_left", tabs[i + 1]);
		}
	}

	[Fact]
	public void NotLoggedInAnswerGivesFourPeriodTabsAndOfflineFriendsTab()
	{
		using ServerRun server = ServerWith(new[] { "bob", "carl" }, new[] { "level_2Race bob 3500 0", "level_2Race carl 3000 10" }, new string[0]);
		// Not logged in. The 30d tab includes carl's 10-day-old 3,000 ahead of bob's 3,500, since
		// the lower race time ranks first.
		string[] tabs = PlayerRun.WithSpacedPrefs("level_1F i 1\n").Run(LEVEL_2 + FINISH + "click v3_btn_play\nshow\nclick 30d\nshow\nclick v3_btn_community\nshow", server.Url).Split("> show");
		Assert.Contains("\"Top 10 (24 hours)\"", tabs[1]);
		Assert.Contains("\"bob\\n\" style=v3_score_left", tabs[1]);
		Assert.Contains("\"carl\\nbob\\n\" style=v3_score_left", tabs[2]);
		Assert.Contains("\"3,000\\n3,500\\n\" style=v3_score_right", tabs[2]);
		Assert.Contains("With a player name you can add friends!", tabs[3]);
		for (int i = 1; i < 4; i++) { Assert.Contains("\"<size=29>Set Player Name</size>\"", tabs[i]); }
	}

	[Fact]
	public void GhostListHasFriendsThenAllTimeMonthWeekAndDayGhosts()
	{
		using ServerRun server = ServerWith(new[] { "alice", "bob", "carl", "dan" }, new string[0],
			new[] { "level_2Race bob 3000 40", "level_2Race carl 3500 10", "level_2Race dan 4000 0" });
		ServerRun.Post(server.Url, "action", "AddFriend", "name", "alice", "pass", "pw", "friend", "carl");
		// Each wheel scrolls the ghost list further. Bob's 40-day-old ghost appears only under All
		// Time, carl's under Month too, and dan's under every period.
		string[] shows = PlayerRun.WithSpacedPrefs("level_1F i 1\nlg3 s alice\nlg4 s pw\n").Run(LEVEL_2 + "click Ghost\nshow\nwheel 250 400 20\nshow\nwheel 250 400 20\nshow", server.Url).Split("> show");
		Assert.Matches(@"(?s)you\\nno ghost data yet.*>Friends<.*carl\\n3,500.*>All Time<.*bob\\n3,000.*carl\\n3,500", shows[1]);
		Assert.Matches(@"(?s)dan\\n4,000.*>Month<.*carl\\n3,500.*dan\\n4,000", shows[2]);
		Assert.Matches(@"(?s)>Week<.*dan\\n4,000.*>24h<.*dan\\n4,000", shows[3]);
	}

	[Fact]
	public void ReplayRoundTripKeepsModelAndSamples()
	{
		// Sets a data path only when none is set, so one set elsewhere is kept.
		if (Application.persistentDataPath == "") { Application.SetPersistentDataPathForPlayer(Directory.CreateTempSubdirectory("msvr").FullName); }
		Transform rider = new GameObject("Rider").transform;
		rider.position = new Vector3(1.5f, 2f, -3.25f);
		rider.rotation = Quaternion.Euler(0f, 90f, 0f);
		PlayerReplay.Reset();
		PlayerReplay.Record(rider);
		string replay = PlayerReplay.SaveToString();
		// One sample: the model id, then time, position, and the rotation of 90° about y as (0,
		// 0.7071, 0, 0.7071).
		Assert.Matches("^" + DB.GetInt(DBVars.CharacterID) + @";[\d.]+,1\.5,2,-3\.25,0,0\.7071,0,0\.7071$", replay);

		PlayerReplayWorker worker = new GameObject("Replay").AddComponent<PlayerReplayWorker>();
		worker.Init("3;0,1.5,2,-3.25,0,0.7071,0,0.7071;1,3.5,2,-3.25,0,0.7071,0,0.7071");
		Assert.Equal(3, worker.ModelID);
		worker.SetTime(0.5f);
		// Halfway between samples at t 0 and t 1, x goes from 1.5 to 3.5, giving 2.5.
		Assert.True((worker.transform.position - new Vector3(2.5f, 2f, -3.25f)).magnitude < 1e-4f);
		worker.Init(replay);
		worker.SetTime(0f);
		Assert.Equal(DB.GetInt(DBVars.CharacterID), worker.ModelID);
		Assert.True((worker.transform.position - rider.position).magnitude < 1e-4f);
	}
}
