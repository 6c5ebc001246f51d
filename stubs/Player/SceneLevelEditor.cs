// Stand-in for the game's "LevelEditor" scene file: creates what the level editor's code expects there.
using UnityEngine;

public static partial class Scenes
{
	private static void BuildLevelEditor()
	{
		MainCamera();
		GameObject editor = new GameObject("LevelEditor");
		editor.AddComponent<AudioSource>();
		editor.AddComponent<LE_Config>();
		SetField(editor.AddComponent<LE_GUILevelEditor>(), "m_skin", MyConst.FBGUISkin);
		editor.AddComponent<LevelEditorLogic>();
	}
}
