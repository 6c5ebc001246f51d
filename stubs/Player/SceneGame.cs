// Stand-in for the game's "Game" scene file: creates what the level's code expects there.
using UnityEngine;

public static partial class Scenes
{
	private static void BuildGame()
	{
		MainCamera();
	}
}
