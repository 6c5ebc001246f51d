using UnityEngine;

public static class PlayerAnimationHelper
{
	// the hips bone of a player model (the point the camera and effects follow), the model itself if it has no bones
	public static Transform GetHipsBone(GameObject p_player)
	{
		foreach (Transform bone in p_player.GetComponentsInChildren<Transform>())
		{
			if (bone.name.ToLower().Contains("hips"))
			{
				return bone;
			}
		}
		return p_player.transform;
	}
}
