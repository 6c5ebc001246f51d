// Stand-in for the game's web server (the real one is not available here): accounts, saved games, highscores, replays,
// friends and community levels, answered in the formats that the game's callers of WebDatabase parse.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

public class GameServer
{
	public class Account { public string Pass; public string Email; public string SavedGame = string.Empty; public List<string> Friends = new List<string>(); }
	public class Score { public string Table; public string Name; public int Value; public DateTime Time; }
	public class Replay { public string Table; public string Name; public int Score; public int Platform; public string Data; public DateTime Time; }
	public class Level { public string Name; public string Data; public string Meta; public DateTime Added; public int Downloads; }

	public class State
	{
		public Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
		public List<Score> Scores = new List<Score>();
		public List<Replay> Replays = new List<Replay>();
		public List<Level> Levels = new List<Level>();
		public Dictionary<string, int> Plays = new Dictionary<string, int>(); // per highscores table: submitted scores and offline plays
	}

	private const string GLOBAL_RANK_TABLE = "GlobalRank"; // WebDatabase.GlobalRankTableName: the experience (XPSum) of the saved games
	private const int LEVELS_PER_PAGE = 20;
	private const int GHOSTS_PER_CATEGORY = 5;
	private static readonly JsonSerializerOptions s_json = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
	// the highscores tabs after "friends": 24h, 7d, 30d, all time
	private static readonly TimeSpan[] s_periods = { TimeSpan.FromDays(1), TimeSpan.FromDays(7), TimeSpan.FromDays(30), TimeSpan.MaxValue };

	private readonly string m_salt;
	private readonly string m_dataFile;
	private readonly State m_state;

	public GameServer(string p_salt, string p_dataFile)
	{
		m_salt = p_salt;
		m_dataFile = p_dataFile;
		m_state = p_dataFile != null && File.Exists(p_dataFile) ? JsonSerializer.Deserialize<State>(File.ReadAllText(p_dataFile), s_json) : new State();
	}

	/// adds the levels of a folder: name.lvl1.txt (data) and name.lvl2.txt (meta), or name.lvl1 and name.lvl2
	public void LoadLevels(string p_folder)
	{
		foreach (string dataPath in Directory.GetFiles(p_folder, "*.lvl1*"))
		{
			string metaPath = dataPath.Replace(".lvl1", ".lvl2");
			string name = Path.GetFileName(dataPath);
			name = name.Substring(0, name.IndexOf(".lvl1"));
			if (File.Exists(metaPath) && !m_state.Levels.Exists(l => l.Name == name))
			{
				m_state.Levels.Add(new Level { Name = name, Data = File.ReadAllText(dataPath), Meta = File.ReadAllText(metaPath), Added = File.GetLastWriteTimeUtc(dataPath) });
				Console.WriteLine("level '" + name + "' added");
			}
		}
		Save();
	}

	public string Answer(Dictionary<string, string> p_form)
	{
		string action = Field(p_form, "action");
		string answer;
		switch (action)
		{
			case "CheckIfAccountExists": answer = CheckIfAccountExists(Field(p_form, "name")); break;
			case "CreateAccount": answer = CreateAccount(Field(p_form, "name"), Field(p_form, "pass"), Field(p_form, "email")); break;
			case "LoadAccountData": answer = LoadAccountData(Field(p_form, "name"), Field(p_form, "pass")); break;
			case "SaveAccountData": answer = WithAccount(p_form, (name, account) => SaveAccountData(name, account, Field(p_form, "data"))); break;
			case "GetScore": answer = GetScore(p_form, Field(p_form, "table")); break;
			case "SubmitScore": answer = WithAccount(p_form, (name, account) => SubmitScore(name, Field(p_form, "table"), int.Parse(Field(p_form, "score")))); break;
			case "ReportPlayOffline": CountPlay(Field(p_form, "table")); answer = "OK"; break;
			case "SubmitReplay": answer = WithAccount(p_form, (name, account) => SubmitReplay(name, Field(p_form, "table"), Field(p_form, "replay"), int.Parse(Field(p_form, "score")), int.Parse(Field(p_form, "platform")))); break;
			case "GetReplaysList": answer = GetReplaysList(p_form, Field(p_form, "table")); break;
			case "GetReplay": answer = GetReplay(Field(p_form, "table"), Field(p_form, "player"), int.Parse(Field(p_form, "score"))); break;
			case "GetFriends": answer = WithAccount(p_form, (name, account) => string.Join("#", account.Friends)); break;
			case "AddFriend": answer = WithAccount(p_form, (name, account) => AddFriend(name, account, Field(p_form, "friend"))); break;
			case "RemoveFriend": answer = WithAccount(p_form, (name, account) => { account.Friends.Remove(Field(p_form, "friend")); return "OK"; }); break;
			case "GetLevelList": answer = GetLevelList(int.Parse(Field(p_form, "sort")), int.Parse(Field(p_form, "offset"))); break;
			case "GetLevelMeta": answer = WithLevel(Field(p_form, "level"), level => "OK#" + level.Meta); break;
			case "GetLevelData": answer = WithLevel(Field(p_form, "level"), level => "OK#" + level.Data); break;
			case "ReportLevelDownload": answer = WithLevel(Field(p_form, "level"), level => { level.Downloads++; return "OK"; }); break;
			case "UploadLevel": answer = UploadLevel(Field(p_form, "level"), Field(p_form, "data"), Field(p_form, "meta")); break;
			default: answer = "ERROR: UNKNOWN ACTION!"; break;
		}
		Save();
		Console.WriteLine(action + " -> " + (answer.Length > 60 ? answer.Substring(0, 60) + "..." : answer).Replace("\n", "\\n"));
		return answer;
	}

	#region accounts

	private string CheckIfAccountExists(string p_name)
	{
		if (!IsValidName(p_name))
		{
			return "ERROR: INVALID NAME!";
		}
		return m_state.Accounts.ContainsKey(p_name) ? "EXISTS" : "OK";
	}

	private string CreateAccount(string p_name, string p_pass, string p_email)
	{
		if (!IsValidName(p_name) || string.IsNullOrEmpty(p_pass))
		{
			return "ERROR: INVALID NAME OR SECRET!";
		}
		if (m_state.Accounts.ContainsKey(p_name))
		{
			return "ERROR: NAME ALREADY EXISTS!";
		}
		m_state.Accounts[p_name] = new Account { Pass = p_pass, Email = p_email };
		return "OK";
	}

	/// "signature;saved game", signed as GUIWindowLogin checks it
	private string LoadAccountData(string p_name, string p_pass)
	{
		return WithAccount(p_name, p_pass, (name, account) => Sha1(account.SavedGame + m_salt) + ";" + account.SavedGame);
	}

	/// the saved game is "version|revision|character|level|xp|xpSum|..." (DatabaseHelper.GetSynchronizedVarsSavedToString)
	private string SaveAccountData(string p_name, Account p_account, string p_savedGame)
	{
		p_account.SavedGame = p_savedGame;
		string[] vars = p_savedGame.Split('|');
		int xpSum;
		if (vars.Length > 5 && int.TryParse(vars[5], out xpSum) && (BestScore(GLOBAL_RANK_TABLE, p_name, TimeSpan.MaxValue) ?? -1) < xpSum)
		{
			m_state.Scores.Add(new Score { Table = GLOBAL_RANK_TABLE, Name = p_name, Value = xpSum, Time = DateTime.UtcNow });
		}
		return "OK";
	}

	private string AddFriend(string p_name, Account p_account, string p_friend)
	{
		if (p_friend == p_name)
		{
			return "ERROR: YOU ARE ALWAYS YOUR FRIEND\nNEVER FORGET THIS!";
		}
		if (!m_state.Accounts.ContainsKey(p_friend))
		{
			return "ERROR: USER NOT FOUND!";
		}
		if (!p_account.Friends.Contains(p_friend))
		{
			p_account.Friends.Add(p_friend);
		}
		return "OK";
	}

	private string WithAccount(Dictionary<string, string> p_form, Func<string, Account, string> p_action)
	{
		return WithAccount(Field(p_form, "name"), Field(p_form, "pass"), p_action);
	}

	private string WithAccount(string p_name, string p_pass, Func<string, Account, string> p_action)
	{
		Account account;
		if (p_name == null)
		{
			return "ERROR: NOT LOGGED IN!";
		}
		if (!m_state.Accounts.TryGetValue(p_name, out account))
		{
			return "ERROR: USER NOT FOUND!";
		}
		if (account.Pass != p_pass)
		{
			return "ERROR: WRONG PASSWORD!";
		}
		return p_action(p_name, account);
	}

	private static bool IsValidName(string p_name)
	{
		return !string.IsNullOrEmpty(p_name) && p_name.IndexOfAny(new[] { '#', ';', '|', '?' }) < 0;
	}

	#endregion

	#region highscores and replays

	/// logged-in: "name#best all#best 24h#best 7d#best 30d#rank friends#rank 24h#rank 7d#rank 30d#rank all" then ';' and the top 10
	/// of friends, 24h, 7d, 30d and all time, each "name#score#name#score..." (ranks count from 0); not logged-in: only the 4 top 10
	private string GetScore(Dictionary<string, string> p_form, string p_table)
	{
		string name = Field(p_form, "name");
		List<string> tops = s_periods.Select(period => Top(Ranking(p_table, period, null), 10)).ToList();
		if (name == null)
		{
			return string.Join(";", tops);
		}
		return WithAccount(p_form, (p_name, account) =>
		{
			List<string> friendsAndMe = account.Friends.Count > 0 ? new List<string>(account.Friends) { p_name } : null;
			List<KeyValuePair<string, int>> friendsRanking = Ranking(p_table, TimeSpan.MaxValue, friendsAndMe ?? new List<string>());
			List<string> details = new List<string> { p_name };
			details.AddRange(new[] { 3, 0, 1, 2 }.Select(i => (BestScore(p_table, p_name, s_periods[i]) ?? 0).ToString(CultureInfo.InvariantCulture)));
			details.Add(Rank(friendsRanking, p_name));
			details.AddRange(s_periods.Select(period => Rank(Ranking(p_table, period, null), p_name)));
			return string.Join("#", details) + ";" + (friendsAndMe != null ? Top(friendsRanking, 10) : string.Empty) + ";" + string.Join(";", tops);
		});
	}

	private string SubmitScore(string p_name, string p_table, int p_score)
	{
		int? best = BestScore(p_table, p_name, TimeSpan.MaxValue);
		m_state.Scores.Add(new Score { Table = p_table, Name = p_name, Value = p_score, Time = DateTime.UtcNow });
		CountPlay(p_table);
		return best == null || IsBetter(p_table, p_score, best.Value) ? "NEW RECORD" : "OK";
	}

	private void CountPlay(string p_table)
	{
		int plays;
		m_state.Plays.TryGetValue(p_table, out plays);
		m_state.Plays[p_table] = plays + 1;
	}

	private string SubmitReplay(string p_name, string p_table, string p_data, int p_score, int p_platform)
	{
		m_state.Replays.RemoveAll(r => r.Table == p_table && r.Name == p_name && r.Score == p_score);
		m_state.Replays.Add(new Replay { Table = p_table, Name = p_name, Score = p_score, Platform = p_platform, Data = p_data, Time = DateTime.UtcNow });
		return "OK";
	}

	/// "OK" then '#' and the ghosts "name;score;platform" of the friends, then "#ALL_TIME", "#MONTH", "#WEEK", "#DAY" each followed by
	/// the best ghosts of that period (UtilityGhost.RequestGhostData)
	private string GetReplaysList(Dictionary<string, string> p_form, string p_table)
	{
		if (!m_state.Replays.Exists(r => r.Table == p_table))
		{
			return "ERROR: TABLE NOT FOUND!";
		}
		Account account;
		string name = Field(p_form, "name");
		List<string> friends = name != null && m_state.Accounts.TryGetValue(name, out account) && account.Pass == Field(p_form, "pass") ? account.Friends : new List<string>();
		StringBuilder answer = new StringBuilder("OK");
		AppendGhosts(answer, p_table, TimeSpan.MaxValue, friends);
		string[] categories = { "ALL_TIME", "MONTH", "WEEK", "DAY" };
		for (int i = 0; i < categories.Length; i++)
		{
			answer.Append("#" + categories[i]);
			AppendGhosts(answer, p_table, s_periods[3 - i], null);
		}
		return answer.ToString();
	}

	/// the best replay of each player (of p_names if given) in the period, best first
	private void AppendGhosts(StringBuilder p_answer, string p_table, TimeSpan p_period, List<string> p_names)
	{
		IEnumerable<Replay> best = m_state.Replays
			.Where(r => r.Table == p_table && IsInPeriod(r.Time, p_period) && (p_names == null || p_names.Contains(r.Name)))
			.GroupBy(r => r.Name)
			.Select(g => g.Aggregate((a, b) => IsBetter(p_table, b.Score, a.Score) ? b : a));
		foreach (Replay replay in best.OrderBy(r => r, Comparer<Replay>.Create((a, b) => Compare(p_table, a.Score, b.Score))).Take(GHOSTS_PER_CATEGORY))
		{
			p_answer.Append("#" + replay.Name + ";" + replay.Score + ";" + replay.Platform);
		}
	}

	private string GetReplay(string p_table, string p_name, int p_score)
	{
		Replay replay = m_state.Replays.Find(r => r.Table == p_table && r.Name == p_name && r.Score == p_score);
		return replay != null ? replay.Data : "ERROR: REPLAY NOT FOUND!";
	}

	/// race tables (name ends with "Race") count times: lower is better; the others count points: higher is better
	private static bool IsBetter(string p_table, int p_score, int p_than)
	{
		return p_table.EndsWith("Race") ? p_score < p_than : p_score > p_than;
	}

	private static int Compare(string p_table, int p_a, int p_b)
	{
		return IsBetter(p_table, p_a, p_b) ? -1 : (IsBetter(p_table, p_b, p_a) ? 1 : 0);
	}

	private static bool IsInPeriod(DateTime p_time, TimeSpan p_period)
	{
		return p_period == TimeSpan.MaxValue || DateTime.UtcNow - p_time <= p_period;
	}

	private int? BestScore(string p_table, string p_name, TimeSpan p_period)
	{
		List<KeyValuePair<string, int>> ranking = Ranking(p_table, p_period, new List<string> { p_name });
		return ranking.Count > 0 ? ranking[0].Value : (int?)null;
	}

	/// best score of each player (of p_names if given) in the period, best first
	private List<KeyValuePair<string, int>> Ranking(string p_table, TimeSpan p_period, List<string> p_names)
	{
		return m_state.Scores
			.Where(s => s.Table == p_table && IsInPeriod(s.Time, p_period) && (p_names == null || p_names.Contains(s.Name)))
			.GroupBy(s => s.Name)
			.Select(g => new KeyValuePair<string, int>(g.Key, g.Select(s => s.Value).Aggregate((a, b) => IsBetter(p_table, b, a) ? b : a)))
			.OrderBy(p => p.Value, Comparer<int>.Create((a, b) => Compare(p_table, a, b)))
			.ToList();
	}

	/// the number of players ahead of p_name (all players if p_name has no score)
	private static string Rank(List<KeyValuePair<string, int>> p_ranking, string p_name)
	{
		int index = p_ranking.FindIndex(p => p.Key == p_name);
		return (index < 0 ? p_ranking.Count : index).ToString(CultureInfo.InvariantCulture);
	}

	private static string Top(List<KeyValuePair<string, int>> p_ranking, int p_count)
	{
		return string.Join("#", p_ranking.Take(p_count).Select(p => p.Key + "#" + p.Value.ToString(CultureInfo.InvariantCulture)));
	}

	#endregion

	#region community levels

	/// "OK" then per level "#name;size in MB;trick mode time;width;length;downloads;plays", page p_page of LEVELS_PER_PAGE levels,
	/// sorted by (GUIMyCommunityTab.SortMode) 0 plays, 1 downloads, 2 newest, 3 longest
	private string GetLevelList(int p_sortMode, int p_page)
	{
		List<(Level level, Dictionary<string, string> meta, int plays)> levels = m_state.Levels
			.Select(l => (l, ReadMeta(l.Meta), PlayCount(l.Name))).ToList();
		Func<(Level level, Dictionary<string, string> meta, int plays), IComparable> key;
		switch (p_sortMode)
		{
			case 1: key = l => l.level.Downloads; break;
			case 2: key = l => l.level.Added; break;
			case 3: key = l => MetaInt(l.meta, "3"); break;
			default: key = l => l.plays; break;
		}
		StringBuilder answer = new StringBuilder("OK");
		foreach (var l in levels.OrderByDescending(key).ThenBy(l => l.level.Name, StringComparer.Ordinal).Skip(p_page * LEVELS_PER_PAGE).Take(LEVELS_PER_PAGE))
		{
			float sizeInMB = (l.level.Data.Length + l.level.Meta.Length) / (1024f * 1024f);
			answer.Append("#" + l.level.Name + ";" + sizeInMB.ToString("0.00", CultureInfo.InvariantCulture) + ";" + MetaInt(l.meta, "3") + ";"
				+ MetaInt(l.meta, "1") + ";" + MetaInt(l.meta, "2") + ";" + l.level.Downloads + ";" + l.plays);
		}
		return answer.ToString();
	}

	private int PlayCount(string p_levelName)
	{
		int trick, race;
		m_state.Plays.TryGetValue(p_levelName + "Trick", out trick);
		m_state.Plays.TryGetValue(p_levelName + "Race", out race);
		return trick + race;
	}

	private string UploadLevel(string p_name, string p_data, string p_meta)
	{
		if (m_state.Levels.Exists(l => l.Name == p_name))
		{
			return "ERROR: LEVEL EXISTS!";
		}
		m_state.Levels.Add(new Level { Name = p_name, Data = p_data, Meta = p_meta, Added = DateTime.UtcNow });
		return "OK";
	}

	private string WithLevel(string p_name, Func<Level, string> p_action)
	{
		Level level = m_state.Levels.Find(l => l.Name == p_name);
		return level != null ? p_action(level) : "ERROR: LEVEL NOT FOUND!";
	}

	private static int MetaInt(Dictionary<string, string> p_meta, string p_key)
	{
		string value;
		int result;
		return p_meta.TryGetValue(p_key, out value) && int.TryParse(value, out result) ? result : 0;
	}

	/// the key/value pairs of a level meta file: base64 of a zip with one entry (UtilityCompression) holding the bytes that
	/// LE_SaveLoad writes: version (byte), icon width, height (int), RGBA icon bytes, pair count (int), pairs (strings)
	private static Dictionary<string, string> ReadMeta(string p_metaFile)
	{
		Dictionary<string, string> meta = new Dictionary<string, string>();
		try
		{
			using (ZipArchive zip = new ZipArchive(new MemoryStream(Convert.FromBase64String(p_metaFile.Trim()))))
			using (MemoryStream bytes = new MemoryStream())
			{
				zip.Entries[0].Open().CopyTo(bytes);
				bytes.Position = 0;
				BinaryReader reader = new BinaryReader(bytes);
				reader.ReadByte();
				int width = reader.ReadInt32();
				int height = reader.ReadInt32();
				bytes.Seek(width * height * 4, SeekOrigin.Current);
				for (int count = reader.ReadInt32(); count > 0; count--)
				{
					string key = reader.ReadString();
					meta[key] = reader.ReadString();
				}
			}
		}
		catch (Exception e) when (e is FormatException || e is InvalidDataException || e is IOException || e is ArgumentException)
		{
			Console.WriteLine("level meta not readable: " + e.Message);
		}
		return meta;
	}

	#endregion

	private static string Field(Dictionary<string, string> p_form, string p_key)
	{
		string value;
		return p_form.TryGetValue(p_key, out value) ? value : null;
	}

	private static string Sha1(string p_text)
	{
		return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(p_text))).ToLowerInvariant();
	}

	private void Save()
	{
		if (m_dataFile != null)
		{
			File.WriteAllText(m_dataFile, JsonSerializer.Serialize(m_state, s_json));
		}
	}
}
