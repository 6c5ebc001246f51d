// Stand-in for the game's "LevelEditor" scene file: creates what the level editor's code expects there.
using UnityEngine;

public static partial class Scenes
{
	private static void BuildLevelEditor()
	{
		MainCamera();
	}
}
