// Stand-in for the Multiplatform Runtime Level Editor asset's LE_GUILevelEditor (the asset is not available here).
using System;
using UnityEngine;

/**
 * The level editor: a menu window on the left (Save, Load and the game's buttons) and a window on the right
 * (tabs Level, Terrain, Objects). Keeps the level icon and raises the events of LE_EventInterface.
 */
public class LE_GUILevelEditor : MonoBehaviour, GUIMyISoundHandler
{
	public static readonly string[] GAME_LOGIC_OBJECTS = { "Objects/GameLogic/PlayerStartPosition", "Objects/GameLogic/FinishLine" };

	private const int ICON_SIZE = 64;
	private const float OBJECT_SPACING = 10f;
	private static readonly Vector3 TERRAIN_SIZE = new Vector3(500f, 200f, 500f);

	[SerializeField]
	private GUISkin m_skin = null;
	public GUISkin Skin
	{
		get { return m_skin; }
	}

	private LE_GUIWindowMenu m_menuWindow;
	public LE_GUIWindowMenu MenuWindow
	{
		get { return m_menuWindow; }
	}

	private LE_GUIWindowRight m_rightWindow;
	public LE_GUIWindowRight RightWindow
	{
		get { return m_rightWindow; }
	}

	private int m_lastChangeFrame = -1;
	public int LastChangeFrame
	{
		get { return m_lastChangeFrame; }
	}

	private Texture2D m_levelIcon = null;

	private void Start()
	{
		LE_Config conf = (LE_Config)FindObjectOfType(typeof(LE_Config));
		m_menuWindow = new LE_GUIWindowMenu(this, conf);
		m_rightWindow = new LE_GUIWindowRight(this, conf);
	}

	private void Update()
	{
		m_menuWindow.Update();
		m_rightWindow.Update();
	}

	private void OnGUI()
	{
		GUI.skin = m_skin;
		GUI.matrix = Matrix4x4.identity;
		// the menu window last: the game adds its exit dialog to it
		m_rightWindow.Draw();
		m_menuWindow.Draw();
	}

	public void Save()
	{
		LE_CollectMetaDataEvent collectEvent = new LE_CollectMetaDataEvent();
		if (LE_EventInterface.OnCollectMetaDataBeforeSave != null)
		{
			LE_EventInterface.OnCollectMetaDataBeforeSave(this, collectEvent);
		}
		int removedDuplicatesCount;
		byte[] data = LE_SaveLoad.SaveCurrentLevelDataToByteArray(out removedDuplicatesCount);
		byte[] meta = LE_SaveLoad.SaveCurrentLevelMetaToByteArray(m_levelIcon, collectEvent.LevelMetaData);
		if (LE_EventInterface.OnSave != null)
		{
			LE_EventInterface.OnSave(this, new LE_SaveEvent(data, meta, removedDuplicatesCount));
		}
	}

	public void Load()
	{
		if (LE_EventInterface.OnLoad != null)
		{
			LE_EventInterface.OnLoad(this, m_rightWindow.GetLoadEvent());
		}
	}

	public void CreateTerrain()
	{
		DestroyAll(typeof(Terrain));
		GameObject terrainObject = LE_SaveLoad.CreateTerrain(new Vector3(-TERRAIN_SIZE.x * 0.5f, 0f, -TERRAIN_SIZE.z * 0.5f), TERRAIN_SIZE);
		OnChanged(terrainObject);
		if (LE_EventInterface.OnTerrainCreated != null)
		{
			LE_EventInterface.OnTerrainCreated(this, new LE_TerrainCreatedEvent(terrainObject));
		}
	}

	/**
	 * Places the object at the resource path ahead of the last level object (the first one in the middle of the level).
	 */
	public void PlaceObject(string p_resourcePath)
	{
		UnityEngine.Object[] objects = FindObjectsOfType(typeof(LE_Object));
		Vector3 position = objects.Length > 0 ? ((LE_Object)objects[objects.Length - 1]).transform.position + Vector3.forward * OBJECT_SPACING : Vector3.zero;
		LE_Object levelObject = LE_SaveLoad.InstantiateLevelObject(p_resourcePath);
		levelObject.transform.position = position;
		OnChanged(levelObject.gameObject);
	}

	/**
	 * There is no renderer here: the icon is a map of the level seen from above (terrain white, level objects red, black elsewhere).
	 */
	public void RenderLevelIcon()
	{
		Rect area = new Rect(-TERRAIN_SIZE.x * 0.5f, -TERRAIN_SIZE.z * 0.5f, TERRAIN_SIZE.x, TERRAIN_SIZE.z);
		Terrain terrain = Terrain.activeTerrain;
		if (terrain != null)
		{
			area = new Rect(terrain.transform.position.x, terrain.transform.position.z, terrain.terrainData.size.x, terrain.terrainData.size.z);
		}
		Color[] pixels = new Color[ICON_SIZE * ICON_SIZE];
		for (int i = 0; i < pixels.Length; i++)
		{
			pixels[i] = terrain != null ? Color.white : Color.black;
		}
		UnityEngine.Object[] objects = FindObjectsOfType(typeof(LE_Object));
		for (int i = 0; i < objects.Length; i++)
		{
			Vector3 position = ((LE_Object)objects[i]).transform.position;
			int x = Mathf.FloorToInt((position.x - area.x) / area.width * ICON_SIZE);
			int y = Mathf.FloorToInt((position.z - area.y) / area.height * ICON_SIZE);
			if (x >= 0 && x < ICON_SIZE && y >= 0 && y < ICON_SIZE)
			{
				pixels[y * ICON_SIZE + x] = Color.red;
			}
		}
		m_levelIcon = new Texture2D(ICON_SIZE, ICON_SIZE);
		m_levelIcon.SetPixels(pixels);
		OnChanged(m_levelIcon);
	}

	public void LoadLevelData(byte[] p_savedLevelData)
	{
		DestroyAll(typeof(Terrain));
		DestroyAll(typeof(LE_Object));
		LE_SaveLoad.LoadedLevel level = LE_SaveLoad.LoadLevelDataFromByteArray(p_savedLevelData, null, null, null);
		if (level.TerrainObject != null && LE_EventInterface.OnTerrainCreated != null)
		{
			LE_EventInterface.OnTerrainCreated(this, new LE_TerrainCreatedEvent(level.TerrainObject));
		}
	}

	public void LoadLevelMeta(byte[] p_savedLevelMeta)
	{
		m_levelIcon = LE_SaveLoad.LoadLevelMetaFromByteArray(p_savedLevelMeta, true).Icon;
	}

	private void DestroyAll(Type p_componentType)
	{
		UnityEngine.Object[] components = FindObjectsOfType(p_componentType);
		for (int i = 0; i < components.Length; i++)
		{
			Destroy(((Component)components[i]).gameObject);
		}
	}

	private void OnChanged(object p_sender)
	{
		m_lastChangeFrame = Time.frameCount;
		if (LE_EventInterface.OnChangeLevelData != null)
		{
			LE_EventInterface.OnChangeLevelData(p_sender, EventArgs.Empty);
		}
	}

	void GUIMyISoundHandler.PlayButtonClickSound()
	{
		PlaySound(MyConst.Sounds.BTN_CLICK, 0.5f);
	}

	void GUIMyISoundHandler.PlayButtonOverSound()
	{
		PlaySound(MyConst.Sounds.BTN_OVER, 0.05f);
	}

	void GUIMyISoundHandler.PlayCustomSound(AudioClip p_clip)
	{
		PlaySound(p_clip, 0.5f);
	}

	private void PlaySound(AudioClip p_clip, float p_volume)
	{
		AudioSource audioSource = GetComponent<AudioSource>();
		if (audioSource != null && p_clip != null)
		{
			audioSource.PlayOneShot(p_clip, p_volume);
		}
	}
}
