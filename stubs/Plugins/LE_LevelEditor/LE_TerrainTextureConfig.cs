// Stand-in for the Multiplatform Runtime Level Editor asset's LE_TerrainTextureConfig (the asset is not available here).
using UnityEngine;

public class LE_TerrainTextureConfig : ScriptableObject
{
	public Texture2D[] TERRAIN_TEXTURES = new Texture2D[0];
	public Vector2[] TERRAIN_TEXTURE_SIZES = new Vector2[0];
	public Vector2[] TERRAIN_TEXTURE_OFFSETS = new Vector2[0];
}
