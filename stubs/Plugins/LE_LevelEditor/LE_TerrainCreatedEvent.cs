// Stand-in for the Multiplatform Runtime Level Editor asset's LE_TerrainCreatedEvent (the asset is not available here).
using System;
using UnityEngine;

public class LE_TerrainCreatedEvent : EventArgs
{
	private GameObject m_terrainGameObject;
	public GameObject TerrainGameObject { get { return m_terrainGameObject; } }

	public LE_TerrainCreatedEvent(GameObject p_terrainGameObject)
	{
		m_terrainGameObject = p_terrainGameObject;
	}
}
