using UnityEngine;

// per character model settings, on the model prefab
public class PlayerModelData : MonoBehaviour
{
	public float BlobShadowScale = 1f;
	public float BlobShadowYOffset = 0f;
}
