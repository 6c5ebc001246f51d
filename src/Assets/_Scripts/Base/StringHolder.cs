using UnityEngine;

/**
 * A list of texts kept as an asset in the resources (e.g. "Missions/MissionInfo").
 */

public class StringHolder : ScriptableObject
{
	public string[] content;
}
