/*
 * Helpers for GameObjects: a cached global shader field-of-view value, root lookup, recursive
 * Rigidbody flag changes, and reparenting that keeps local transform values.
 */
using UnityEngine;

/**
 * Contains GameObject related things.
 */

public class UtilityGameObject
{
	/// <summary>
	/// Starts at -1, so the first call with any other value sets the shader global. Later calls
	/// with an unchanged value skip the update.
	/// </summary>
	private static float s_OldCamFov = -1;

	public UtilityGameObject()
	{
	}


	public static void SetCameraFOVGlobalShader(float pCamFov)
	{
		if (s_OldCamFov != pCamFov)
		{
			s_OldCamFov = pCamFov;
			Shader.SetGlobalFloat("_CAMERA_FOV", pCamFov);
		}
	}


	public static GameObject FindRootParent(GameObject pChild)
	{
		return pChild.transform.root.gameObject;
	}
	
	
	public static void SetKinematicRecursive(GameObject pObject, bool pIsKinematic)
	{
		// Passing true includes inactive children, so disabled bodies change too.
		Rigidbody[] rigidBodies = pObject.GetComponentsInChildren<Rigidbody>(true);
		foreach (Rigidbody rigidBody in rigidBodies)
		{
			rigidBody.isKinematic = pIsKinematic;
		}
	}


	public static void SetUseGravityRecursive(GameObject pObject, bool pUseGravity)
	{
		Rigidbody[] rigidBodies = pObject.GetComponentsInChildren<Rigidbody>(true);
		foreach (Rigidbody rigidBody in rigidBodies)
		{
			rigidBody.useGravity = pUseGravity;
		}
	}
	
	
	public static void ChangeParent(Transform child, Transform newParent)
	{
		Vector3 wantedPosition = child.localPosition;
		Quaternion wantedRotation = child.localRotation;
		Vector3 wantedScale = child.localScale;
		// Assigning parent keeps the world pose. Restoring the saved local values gives the child
		// the same offset under the new parent.
		child.parent = newParent;
		child.localPosition = wantedPosition;
		child.localRotation = wantedRotation;
		child.localScale = wantedScale;
	}
}
