// Stand-in for the game's "Game" scene file: creates what the level's code expects there.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	private static void BuildGame()
	{
		GameObject player = new GameObject("Player");
		player.tag = "Player";
		player.AddComponent<PlayerController>();
		UtilityPlayer.InstantiatePlayerModel(DatabaseHelper.GetModelResourcePath(DB.GetInt(DBVars.CharacterID)), GUIMySettings.Quality).transform.SetParent(player.transform, false); // the chosen rider
		new GameObject("SnowParticleSystem").AddComponent<SnowParticleSystem>().Player = player.transform; // its code follows the player

		GameObject camera = MainCamera();
		camera.SetActive(false);
		camera.AddComponent<AudioSource>();
		camera.AddComponent<CardboardHead>();
		GameObject light = new GameObject("Light");
		light.transform.SetParent(camera.transform, false);
		light.AddComponent<Light>();
		light.AddComponent<AudioSource>();
		new GameObject("Main Camera Left").AddComponent<CardboardEye>().transform.SetParent(camera.transform, false);
		new GameObject("Main Camera Right").AddComponent<CardboardEye>().transform.SetParent(camera.transform, false);
		camera.AddComponent<CameraFollow>().target = player.transform;
		camera.SetActive(true);

		// LevelLoader destroys its own object once the level is loaded: not the main camera, which gets the level's GUI
		GameObject levelLoader = new GameObject("LevelLoader");
		// In Unity, Awake and OnEnable of a component added to an inactive object wait until it is
		// activated, so PLAYER and TERRAIN_TEXTURE_CONFIG are set before they run.
		levelLoader.SetActive(false);
		levelLoader.AddComponent<AudioSource>();
		LevelLoader loader = levelLoader.AddComponent<LevelLoader>();
		SetField(loader, "PLAYER", player);
		SetField(loader, "TERRAIN_TEXTURE_CONFIG", new LE_TerrainTextureConfig());
		levelLoader.SetActive(true);
		new GameObject("Cardboard").AddComponent<Cardboard>();

		GameObject ui = new GameObject("vrUI");
		ui.SetActive(false);
		vrUI vr = ui.AddComponent<vrUI>();
		Canvas level = UICanvas(ui, vr, "m_levelCanvas", true), start = UICanvas(ui, vr, "m_startCanvas", true);
		Canvas gameOver = UICanvas(ui, vr, "m_gameOverCanvas", false), finish = UICanvas(ui, vr, "m_finishCanvas", false);
		Canvas unlock = UICanvas(ui, vr, "m_unlockCanvas", false);
		UICanvas(ui, vr, "m_exitVRModeCanvas", false);
		UICanvas(ui, vr, "m_gazePointerCanvas", false);
		UIText(level, vr, "m_timerText");
		UIText(level, vr, "m_scoreText");
		UIText(finish, vr, "m_scoreTimeTextSmall");
		UIText(finish, vr, "m_scoreTimeTextBig");
		UIText(unlock, vr, "m_unlockText");
		SetField(vr, "m_timeIcon", UIElement<Image>(finish.gameObject, "TimeIcon"));
		SetField(vr, "m_scoreIcon", UIElement<Image>(finish.gameObject, "ScoreIcon"));
		UIButton(start, "StartButton", vr.OnStartBtn);
		UIButton(gameOver, "HomeButton", vr.OnHomeBtn);
		UIButton(gameOver, "RestartButton", vr.OnRestartBtn);
		UIButton(finish, "HomeButton", vr.OnHomeBtn);
		UIButton(finish, "RestartButton", vr.OnRestartBtn);
		UIButton(finish, "ContinueButton", vr.OnContinueBtn);
		SetField(vr, "m_unlockAll", UIButton(unlock, "BuyAllLevelsButton", vr.OnBuyAllLevelsBtn));
		UIButton(unlock, "BuyThisLevelButton", vr.OnBuyThisLevelBtn);
		UIButton(unlock, "ContinueGoToFirstButton", vr.OnContinueGoToFirstBtn);
		ui.SetActive(true);
	}

	private static T UIElement<T>(GameObject p_parent, string p_name) where T : Component
	{
		GameObject go = new GameObject(p_name);
		go.transform.SetParent(p_parent.transform, false);
		return go.AddComponent<T>();
	}

	private static Canvas UICanvas(GameObject p_ui, vrUI p_vr, string p_field, bool p_isActive)
	{
		Canvas canvas = UIElement<Canvas>(p_ui, p_field.Substring(2, 1).ToUpper() + p_field.Substring(3));
		canvas.gameObject.SetActive(p_isActive);
		SetField(p_vr, p_field, canvas);
		return canvas;
	}

	private static void UIText(Canvas p_canvas, vrUI p_vr, string p_field)
	{
		SetField(p_vr, p_field, UIElement<Text>(p_canvas.gameObject, p_field.Substring(2, 1).ToUpper() + p_field.Substring(3)));
	}

	private static Button UIButton(Canvas p_canvas, string p_name, System.Action p_onClick)
	{
		Button button = UIElement<Button>(p_canvas.gameObject, p_name);
		button.onClick.AddListener(p_onClick);
		return button;
	}
}
