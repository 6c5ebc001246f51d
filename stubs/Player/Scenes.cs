// Stand-in for the game's Unity scene files: one small builder a scene creates the objects and components the game's code expects there.
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	public static void Register()
	{
		PlayerLoop.RegisterScene("_Start", BuildStart);
		PlayerLoop.RegisterScene("_LoadingScene", BuildLoadingScene);
		PlayerLoop.RegisterScene("Menu", BuildMenu);
		PlayerLoop.RegisterScene("Game", BuildGame);
		PlayerLoop.RegisterScene("LevelEditor", BuildLevelEditor);
	}

	/// sets a [SerializeField] as Unity's scene loading does
	private static void SetField(object p_target, string p_field, object p_value)
	{
		p_target.GetType().GetField(p_field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(p_target, p_value);
	}

	private static GameObject MainCamera()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioListener>();
		return camera;
	}

	private static void BuildStart()
	{
		new GameObject("AdsManager").AddComponent<AdsManager>();
		BuildLoadingScene();
	}

	private static void BuildLoadingScene()
	{
		MainCamera();
		GameObject gui = new GameObject("GUI");
		gui.AddComponent<AudioSource>();
		gui.AddComponent<GUIStart>();
	}

	private static void BuildMenu()
	{
		GameObject defaultView = new GameObject("CameraViewDefault");
		GameObject tvView = new GameObject("CameraViewTV");
		tvView.transform.position = new Vector3(0f, 1.5f, 4f);
		GameObject camera = MainCamera();
		camera.SetActive(false);
		MainMenuCamera menuCamera = camera.AddComponent<MainMenuCamera>();
		SetField(menuCamera, "m_defaultView", defaultView.transform);
		SetField(menuCamera, "m_tvView", tvView.transform);
		camera.SetActive(true);

		GameObject characterCamera = new GameObject("CharacterCamera");
		characterCamera.AddComponent<Camera>();
		characterCamera.AddComponent<GUIMainMenuPlayerCharacterRenderer>();

		GameObject tv = new GameObject("TV");
		tv.SetActive(false);
		SetField(tv.AddComponent<TV>(), "m_screen", tv.AddComponent<MeshRenderer>());
		tv.SetActive(true);

		GameObject gui = new GameObject("GUI");
		gui.SetActive(false);
		gui.AddComponent<AudioSource>();
		SetField(gui.AddComponent<GUIMainMenu>(), "TERRAIN_TEXTURE_CONFIG", new LE_TerrainTextureConfig());
		gui.SetActive(true);
	}
}
