using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Xunit;

/// Issue 8: the community levels window (GUIWindowCommunityLevels, GUIMyCommunityTab, GUIMyLevelDownloadListing) over the server stand-in.
public class CommunityLevelsTests
{
	// the Play window opens once level_1 is finished; the community levels are the level selection's last entry, four to the right of the first unfinished level (level_2)
	private static readonly Lazy<string> s_open = new Lazy<string>(() => PlayerRun.SelectLevelEntry(NewPlayer, 4));

	/// <summary>
	/// Built on first use and then shared by every test in the class, so the walk to the window is
	/// worked out only once.
	/// </summary>
	private static string OPEN => s_open.Value;

	/// <summary>
	/// Prefs lines are "key\ttype\tvalue". The finished level_1 is what lets Play reach the level
	/// selection. Each call gives a new player with its own data folder.
	/// </summary>
	private static PlayerRun NewPlayer() => PlayerRun.WithPrefs("g0\ti\t1\nlevel_1F\ti\t1");

	private static string LevelFile(PlayerRun p_player, string p_name) => Path.Combine(p_player.DataPath, "Levels", p_name);

	/// <summary>
	/// Lower-case hex SHA-1 of the UTF-8 text, the form in which the "H" and "HM" prefs hold level
	/// hashes.
	/// </summary>
	private static string Sha1(string p_text) => Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(p_text))).ToLowerInvariant();

	// the level names a `show` lists, in order (the part of the output after the given command)
	private static string[] Names(string p_output, string p_afterCommand)
	{
		// Substring throws if the command never ran. Parsing starts at the first show after that
		// command and stops at the next prompt, or at the end of the output.
		string part = p_output.Substring(p_output.IndexOf("> " + p_afterCommand + "\n", StringComparison.Ordinal));
		part = part.Substring(part.IndexOf("> show", StringComparison.Ordinal));
		int next = part.IndexOf("\n> ", 1, StringComparison.Ordinal);
		// Name labels carry no size markup, which drops the downloads/size labels of the same
		// style. The name is the text between the first and last quote.
		return (next < 0 ? part : part.Substring(0, next)).Split('\n').Where(l => l.Contains("style=v3_label_middle_left") && !l.Contains("<size"))
			.Select(l => l.Substring(l.IndexOf('"') + 1, l.LastIndexOf('"') - l.IndexOf('"') - 1)).ToArray();
	}

	[Fact]
	public void ListsServerLevelsInEachSortOrderAndPagesThrough()
	{
		// Twenty copies of one level, enough for more than a page. All share one old timestamp
		// except Extra_07, dated a day ahead so that it sorts first by date.
		string extra = Directory.CreateTempSubdirectory("msvr-levels").FullName;
		for (int i = 0; i < 20; i++)
		{
			string name = Path.Combine(extra, "Extra_" + i.ToString("00"));
			File.Copy(Path.Combine(AppContext.BaseDirectory, "Levels", "Powder_Run.lvl1.txt"), name + ".lvl1.txt");
			File.Copy(Path.Combine(AppContext.BaseDirectory, "Levels", "Powder_Run.lvl2.txt"), name + ".lvl2.txt");
			File.SetLastWriteTimeUtc(name + ".lvl1.txt", i == 7 ? DateTime.UtcNow.AddDays(1) : new DateTime(2020, 1, 1));
		}
		using ServerRun server = new ServerRun("--levels \"" + extra + "\"");
		// The wheel scrolls the "more levels" button into reach before it is clicked. The second
		// wheel shows the end of the longer list.
		string output = NewPlayer().Run(OPEN + "show\nclick longest\nshow\nclick date\nshow\nwheel 640 400 200\nclick more levels\nwheel 640 400 200\nshow", server.Url);
		Assert.Contains("\"Community Levels\"", output);
		Assert.Contains("\"<size=25>0</size><size=19>  (0.00Mb)</size>\"", output); // downloads and size
		Assert.Equal(new[] { "Extra_00", "Extra_01", "Extra_02" }, Names(output, "click none")); // plays, then name
		Assert.Equal(new[] { "Long_Valley", "Steep_Gully", "Extra_00" }, Names(output, "click longest"));
		Assert.Equal("Extra_07", Names(output, "click date")[0]);
		Assert.Equal(new[] { "Extra_17", "Extra_18", "Extra_19" }, Names(output, "click more levels").TakeLast(3)); // page 2 by date
	}

	[Fact]
	public void DownloadStoresFilesAndHashesAndReportsIt()
	{
		using ServerRun server = new ServerRun();
		PlayerRun player = NewPlayer();
		// The 30 frames let the download finish before the list is sorted by downloads.
		string output = player.Run(OPEN + "click v3_btn_download\nframes 30\nclick downloads\nshow", server.Url);
		string data = File.ReadAllText(LevelFile(player, "Long_Valley.lvl1")), meta = File.ReadAllText(LevelFile(player, "Long_Valley.lvl2"));
		Assert.Equal(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Levels", "Long_Valley.lvl1.txt")), data);
		// The data file's hash is stored under name + "H" and the meta (.lvl2) file's hash under
		// name + "HM".
		Assert.Contains("Long_ValleyH\ts\t" + Sha1(data) + "\n", player.PlayerPrefs);
		Assert.Contains("Long_ValleyHM\ts\t" + Sha1(meta) + "\n", player.PlayerPrefs);
		string sorted = output.Substring(output.IndexOf("> click downloads", StringComparison.Ordinal));
		Assert.Contains("\"<size=25>1</size><size=19>  (0.00Mb)</size>\"", sorted); // the reported download, counted by the server
		Assert.Contains("style=v3_btn_delete", sorted); // shown as downloaded
		Assert.DoesNotContain("v3_btn_help_red", sorted); // its hashes verify
	}

	[Fact]
	public void DownloadedLevelStartsInRaceAndTrick()
	{
		using ServerRun server = new ServerRun();
		PlayerRun player = NewPlayer();
		string race = player.Run(OPEN + "click v3_btn_download\nframes 30\nclick v3_btn_play\nshow\nclick v3_btn_play\nframes 100\nshow\npress StartButton\nframes 50\ntrigger Player FinishLine\nframes 100\nshow", server.Url);
		Assert.Contains("\"Race\"", race);
		Assert.Contains("\"Trick\"", race);
		Assert.Contains("scene loaded: Game", race);
		Assert.DoesNotContain("No level found", race);
		Assert.DoesNotContain("not found at", race);
		string end = race.Substring(race.IndexOf("> trigger Player FinishLine", StringComparison.Ordinal)); // its hash verifies: the normal level end popup, the local score saved
		Assert.Contains("\"Completed\" style=v3_box_head", end);
		Assert.DoesNotContain("Preview", end);
		Assert.Contains("Long_ValleyRaceS0S\t", player.PlayerPrefs);
		// A second run with the same player finds the level already downloaded, so Play lists it
		// at once.
		string trick = player.Run(OPEN + "click v3_btn_play\nclick #8\nframes 100\nshow", server.Url);
		Assert.Contains("scene loaded: Game", trick);
		Assert.DoesNotContain("No level found", trick);
	}

	[Fact]
	public void DeleteAsksAndRemovesOnlyWhenAccepted()
	{
		using ServerRun server = new ServerRun();
		PlayerRun player = NewPlayer();
		string closed = player.Run(OPEN + "click v3_btn_download\nframes 30\nclick v3_btn_delete\nshow\nclick v3_btn_close", server.Url);
		Assert.Contains("\"Delete?\"", closed);
		Assert.True(File.Exists(LevelFile(player, "Long_Valley.lvl1")));
		// The level is still downloaded from the first run, so its delete button is shown straight
		// away.
		string accepted = player.Run(OPEN + "click v3_btn_delete\nclick v3_btn_accept\nshow", server.Url);
		Assert.False(File.Exists(LevelFile(player, "Long_Valley.lvl1")));
		string list = accepted.Substring(accepted.LastIndexOf("> show", StringComparison.Ordinal));
		Assert.DoesNotContain("v3_btn_delete", list);
		// After the delete, all three listings offer a download button again.
		Assert.Equal(3, list.Split('\n').Count(l => l.StartsWith("#") && l.Contains("Button \"\" style=v3_btn_download")));
	}

	[Fact]
	public void OfflineSaysLevelsCouldNotBeLoaded()
	{
		// No server URL is given, so the list request cannot succeed.
		string output = NewPlayer().Run(OPEN + "show");
		Assert.Contains("Could not load community levels!\\nPlease check your internet connection!", output);
	}

	[Fact]
	public void ServerListIsParsedIntoListings()
	{
		// Port 0 lets the OS pick a free port. The listener is stopped only to borrow that number
		// for the HttpListener.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
		free.Stop();
		using HttpListener listener = new HttpListener();
		listener.Prefixes.Add(url);
		listener.Start();
		// The loop ends once the listener is disposed, because GetContext then throws. Fields
		// after "OK#" are split by ';'. 1234 downloads show as "1.234" and 56789 plays as
		// "56.789".
		Task.Run(() =>
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); } catch (HttpListenerException) { return; }
				string form = new StreamReader(context.Request.InputStream).ReadToEnd();
				byte[] answer = Encoding.UTF8.GetBytes(form.Contains("action=GetLevelList") ? "OK#Big Air;1.5;90;500;800;1234;56789" : "ERROR: LEVEL NOT FOUND!");
				context.Response.OutputStream.Write(answer, 0, answer.Length);
				context.Response.Close();
			}
		});
		string output = NewPlayer().Run(OPEN + "show", url);
		Assert.Contains("\"Big Air\"", output);
		Assert.Contains("\"<size=25>1.234</size><size=19>  (1.50Mb)</size>\"", output); // downloads, size in MB
		Assert.Contains("\"<size=25>56.789</size><size=19></size>\"", output); // plays
		// A single listing fills less than a page, so no paging button appears.
		Assert.DoesNotContain("more levels", output); // less than a page
		// the server's sizes have a decimal point whatever the device's locale
		Assert.Contains("(1,50Mb)", NewPlayer().Run(OPEN + "show", url, "de_DE.UTF-8"));
	}

	[Fact]
	public void LevelWhoseHashDiffersAfterDownloadIsNotVerified()
	{
		using ServerRun server = new ServerRun();
		PlayerRun player = NewPlayer();
		player.Run(OPEN + "click v3_btn_download\nframes 30", server.Url);
		// Overwrites the downloaded data with another level's file, so it no longer matches its
		// stored hash.
		File.Copy(Path.Combine(AppContext.BaseDirectory, "Levels", "Steep_Gully.lvl1.txt"), LevelFile(player, "Long_Valley.lvl1"), true);
		string output = player.Run(OPEN + "click v3_btn_help_red\nshow", server.Url);
		Assert.Contains("Modified Level?</color>", output);
		Assert.Contains("No score submitted", output);
	}
}
