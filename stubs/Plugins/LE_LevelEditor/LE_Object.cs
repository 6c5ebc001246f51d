// Stand-in for the Multiplatform Runtime Level Editor asset's LE_Object (the asset is not available here).
using UnityEngine;

/**
 * Marks a level object placed with the level editor and keeps the resource path it was loaded from.
 */
public class LE_Object : MonoBehaviour
{
	[SerializeField]
	private string m_resourcePath = "";
	public string ResourcePath
	{
		get { return m_resourcePath; }
		set { m_resourcePath = value; }
	}
}
