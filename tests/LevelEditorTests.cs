using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test drives the level editor in a separate player process that starts from a fresh save
/// with level_1 to level_3 finished.
/// </summary>
public class LevelEditorTests
{
	// level_1 to level_3 finished: the main menu's Play opens the Play window with level_4 selected, the level editor button is next
	private static PlayerRun NewPlayer() => PlayerRun.WithPrefs("level_1F\ti\t1\nlevel_2F\ti\t1\nlevel_3F\ti\t1");

	/// <summary>
	/// Building this prefix starts a player run for every selection step, so it is built once and
	/// shared by all tests. One step to the right moves from level_4 to the editor button.
	/// </summary>
	private static readonly Lazy<string> s_openEditor = new Lazy<string>(() => PlayerRun.SelectLevelEntry(NewPlayer, 1) + "frames 30\n");

	private static string RunEditor(string p_commands, PlayerRun p_player = null, string p_serverUrl = null)
	{
		// A new player is made for each call unless one is passed, so tests never share a save
		// folder.
		return (p_player ?? NewPlayer()).Run(s_openEditor.Value + p_commands, p_serverUrl);
	}

	// a player with a level of its own in its Levels folder: level_2's files under another name
	private static PlayerRun PlayerWithLevel(string p_name)
	{
		PlayerRun player = NewPlayer();
		// CreateDirectory returns the folder even when it already exists.
		string levels = Directory.CreateDirectory(Path.Combine(player.DataPath, "Levels")).FullName;
		string resources = Path.Combine(AppContext.BaseDirectory, "Resources");
		// File.Copy throws if the target exists, so each name can be added only once per player.
		File.Copy(Path.Combine(resources, "level_2.lvl1.txt"), Path.Combine(levels, p_name + ".lvl1"));
		File.Copy(Path.Combine(resources, "level_2.lvl2.txt"), Path.Combine(levels, p_name + ".lvl2"));
		return player;
	}

	private static string After(string p_output, string p_command)
	{
		// Returns the output from the first echo of the command onward. It throws if the command
		// was never echoed, because IndexOf gives -1.
		return p_output.Substring(p_output.IndexOf("> " + p_command + "\n", StringComparison.Ordinal));
	}

	/// <summary>
	/// Save opens the name dialog and the second Save confirms it. OK then closes the "Level Saved"
	/// message.
	/// </summary>
	private const string SAVE_AS_MYLEVEL = "click Save\nclick textfield\ntype mylevel\nclick Save\nclick OK\n";

	[Fact]
	public void PlayWindowLevelEditorButtonOpensTheEditor()
	{
		string output = RunEditor("show");
		Assert.Contains("scene loaded: LevelEditor", output);
		foreach (string button in new[] { "Save", "Load", "Exit Game", "Back To Menu", "Play", "Upload", "Render Level Icon", "Terrain", "Objects" })
		{
			Assert.Contains("Button \"" + button + "\"", After(output, "show"));
		}
	}

	[Fact]
	public void SaveNeedsTerrainRefusesBuiltInNamesAndShowsTheSaveMessage()
	{
		string output = RunEditor("click Save\nshow\nclick OK\nclick Terrain\nclick Create Terrain\nclick Save\nclick textfield\ntype Level_1\nclick Save\nshow\nclick OK\nclick textfield\ntype mylevel\nclick Save\nshow");
		// Element 0 is the output before the first show, so shows[n] holds the nth show and
		// everything after it.
		string[] shows = output.Split("> show");
		Assert.Contains("\"Terrain missing!\"", shows[1]);
		Assert.Contains("\"File Already Exists!\"", shows[2]);
		Assert.Contains("\"Level Saved\"", shows[3]);
		// The expected message is whatever LevelLogicLoadSave.Save returns for this name, so the
		// test follows its wording.
		Assert.Contains("\"" + LevelLogicLoadSave.Save(new byte[0], new byte[0], "mylevel") + "\"", shows[3]);
	}

	[Fact]
	public void PlayNeedsSaveAndGameLogicObjectsThenLoadsTheGame()
	{
		// Each refused Play shows a message that is closed with OK. Objects are added one at a
		// time and the level is saved again each time, because unsaved changes block Play before
		// anything else is checked.
		string output = RunEditor("click Play\nshow\nclick OK\nclick Terrain\nclick Create Terrain\n" + SAVE_AS_MYLEVEL + "click Level\nclick Play\nshow\nclick OK\n"
			+ "click Objects\nclick PlayerStartPosition\n" + SAVE_AS_MYLEVEL + "click Level\nclick Play\nshow\nclick OK\n"
			+ "click Objects\nclick FinishLine\n" + SAVE_AS_MYLEVEL + "click Level\nclick Play\nframes 30");
		string[] shows = output.Split("> show");
		Assert.Contains("\"Unsaved Changes!\"", shows[1]);
		Assert.Contains("<b>player start position</b>", shows[2]);
		Assert.Contains("<b>one finish object</b>", shows[3]);
		Assert.Contains("scene loaded: Game", shows[3]);
	}

	[Fact]
	public void LoadListsTheLocalLevelsAndLoadsTheChosenOne()
	{
		PlayerRun player = PlayerWithLevel("my_level");
		string output = RunEditor("click Terrain\nshow\nclick Load\nshow\nclick Load my_level\nclick Level\nclick Terrain\nshow\nclick Level\nclick Play\nframes 30\n"
			+ "press StartButton\ntrigger Player FinishLine\npress HomeButton\nwait 5\nclick Terrain\nshow", player);
		string[] shows = output.Split("> show");
		// No "Terrain: " line before loading, so the line checked later comes from the loaded
		// level.
		Assert.DoesNotContain("\"Terrain: ", shows[1]);
		Assert.Contains("Button \"Load my_level\"", shows[2]);
		Assert.Contains("\"Terrain: ", shows[3]);
		Assert.Contains("scene loaded: Game", shows[3]);
		// the played level's Home comes back to the editor with the level loaded again (LevelEditorLogic.s_isComingBackFromGame)
		Assert.Contains("scene loaded: LevelEditor", After(output, "press HomeButton"));
		Assert.Contains("\"Terrain: ", After(output, "press HomeButton"));
	}

	[Fact]
	public void UploadWithoutRenderedLevelIconSaysItIsMissing()
	{
		// The level is complete and saved but Render Level Icon is never clicked.
		string output = RunEditor("click Terrain\nclick Create Terrain\nclick Objects\nclick PlayerStartPosition\nclick FinishLine\n" + SAVE_AS_MYLEVEL + "click Level\nclick Upload\nshow");
		Assert.Contains("\"Level icon missing!\"", After(output, "show"));
	}

	[Fact]
	public void UploadSendsTheLoadedLevelToTheCommunityLevels()
	{
		using ServerRun server = new ServerRun();
		PlayerRun player = PlayerWithLevel("my_level");
		// The first Upload opens the confirmation and the second confirms it. The ten frames give
		// the request time to finish.
		string output = RunEditor("click Load\nclick Load my_level\nclick Upload\nshow\nclick Upload\nframes 10\nshow", player, server.Url);
		string[] shows = output.Split("> show");
		Assert.Contains("Upload this level to the community levels?", shows[1]);
		Assert.Contains("\"Level Uploaded\"", shows[2]);
		Assert.StartsWith("OK#my_level;", ServerRun.Post(server.Url, "action", "GetLevelList", "sort", "2", "offset", "0")); // the newest
		string data = File.ReadAllText(Path.Combine(player.DataPath, "Levels", "my_level.lvl1"));
		Assert.Equal("OK#" + data, ServerRun.Post(server.Url, "action", "GetLevelData", "level", "my_level"));
		Assert.Contains("my_levelH\ts\t" + WebDatabase.GetSHA1Hash(data) + "\n", player.PlayerPrefs); // the uploaded level verifies: its scores count
	}

	[Fact]
	public void UploadOfATakenNameOrOfflineShowsTheError()
	{
		using ServerRun server = new ServerRun();
		PlayerRun player = PlayerWithLevel("Long_Valley"); // a name that the server's community levels hold
		const string UPLOAD = "click Load\nclick Load Long_Valley\nclick Upload\nclick Upload\nframes 10\nshow";
		Assert.Contains("\"Could not upload level!\\nRejected by server...\\nERROR: LEVEL EXISTS!\"", After(RunEditor(UPLOAD, player, server.Url), "show"));
		// No server URL is passed, so the upload fails as if offline.
		Assert.Contains("\"Could not upload level!\\nPlease check your internet connection!\"", After(RunEditor(UPLOAD, player), "show"));
	}

	[Fact]
	public void ExitGameOpensTheExitDialogAndBackToMenuGoesToTheMenu()
	{
		string output = RunEditor("click Exit Game\nshow\nclick v3_btn_close\nframes 10\nshow\nclick Back To Menu\nframes 30");
		string[] shows = output.Split("> show");
		Assert.Contains("\"Exit Game?\"", shows[1]);
		Assert.DoesNotContain("\"Exit Game?\"", shows[2]);
		Assert.Contains("scene loaded: Menu", shows[2]);
	}

	[Fact]
	public void MetaDataCollectedBeforeSave()
	{
		List<GameObject> created = new List<GameObject>();
		foreach (GameObject left in UnityEngine.Object.FindObjectsOfType<GameObject>()) { UnityEngine.Object.DestroyImmediate(left); } // other in-process tests' objects
		try
		{
			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			created.Add(camera);
			LevelEditorLogic logic = new GameObject("LevelEditorLogicTest").AddComponent<LevelEditorLogic>();
			created.Add(logic.gameObject);

			// nothing in the level, nothing loaded
			Assert.Equal("0,0,0,-1,-1,-1", Collect(logic));

			created.Add(LE_SaveLoad.CreateTerrain(Vector3.zero, new Vector3(300f, 100f, 700f)));
			created.Add(LE_SaveLoad.InstantiateLevelObject("Objects/GameLogic/PlayerStartPosition").transform.root.gameObject);
			// The terrain's x and z sizes, 300 and 700, are collected. Its height of 100 is not.
			Assert.Equal("0,300,700,-1,-1,-1", Collect(logic)); // finish line missing
			LE_SaveLoad.InstantiateLevelObject("Objects/GameLogic/FinishLine");

			// a loaded level's trick mode values are kept for the next save; the playable flag and the terrain size are those of the scene
			byte[] meta = LE_SaveLoad.SaveCurrentLevelMetaToByteArray(null, new Dictionary<string, string> { { "0", "0" }, { "1", "9" }, { "2", "9" }, { "3", "120" }, { "4", "5000" }, { "5", "60" } });
			LevelLogicLoadSave.LoadedData data = new LevelLogicLoadSave.LoadedData { Data = new byte[0], Meta = meta };
			LE_GUIWindowPopupSimple popup = new LE_GUIWindowPopupSimple(null, null, new Rect(), "LOADING", new GUIMyBox(new Rect(), string.Empty));
			// LateLoad is a private coroutine, called by reflection.
			IEnumerator load = (IEnumerator)typeof(LevelEditorLogic).GetMethod("LateLoad", BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(logic, new object[] { new LE_LoadEvent(delegate { }, delegate { }), data, popup });
			// Runs the coroutine to the end without Unity's scheduler. Its yielded values are
			// ignored.
			while (load.MoveNext()) { }
			Assert.Equal("1,300,700,120,5000,60", Collect(logic));
		}
		finally
		{
			// Runs even after a failed assertion, so no objects are left behind for other
			// in-process tests.
			foreach (GameObject gameObject in created) { UnityEngine.Object.DestroyImmediate(gameObject); }
		}
	}

	/// <summary>
	/// Calls the private save handler with a null sender and joins meta keys "0" to "5". A missing
	/// key throws.
	/// </summary>
	private static string Collect(LevelEditorLogic p_logic)
	{
		LE_CollectMetaDataEvent args = new LE_CollectMetaDataEvent();
		typeof(LevelEditorLogic).GetMethod("OnCollectMetaDataBeforeSave", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(p_logic, new object[] { null, args });
		return string.Join(",", Enumerable.Range(0, 6).Select(i => args.LevelMetaData[i.ToString()]));
	}
}
