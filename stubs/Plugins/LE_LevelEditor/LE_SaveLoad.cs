// Stand-in for the Multiplatform Runtime Level Editor asset's LE_SaveLoad (the asset is not available here).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/**
 * Turns a level into bytes and back.
 * Level data (BinaryWriter): version (byte), has terrain (bool) [terrain position, terrain size (3 floats each)],
 * object count (int), per object: resource path (string), position (3 floats), rotation (4 floats x,y,z,w), scale (3 floats).
 * Level meta: version (byte), icon width and height (int, 0 = no icon) [RGBA bytes row by row], pair count (int), per pair: key, value (strings).
 */
public static class LE_SaveLoad
{
	public const byte SERIALIZATION_VERSION = 1;

	public class LoadedLevel
	{
		private GameObject m_terrainObject;
		public GameObject TerrainObject { get { return m_terrainObject; } }

		private LE_Object[] m_levelObjects;
		public LE_Object[] LevelObjects { get { return m_levelObjects; } }

		public LoadedLevel(GameObject p_terrainObject, LE_Object[] p_levelObjects)
		{
			m_terrainObject = p_terrainObject;
			m_levelObjects = p_levelObjects;
		}
	}

	public class LevelMetaData
	{
		private byte m_version;
		public byte Version { get { return m_version; } }

		private Texture2D m_icon;
		public Texture2D Icon { get { return m_icon; } }

		private Dictionary<string, string> m_metaData = new Dictionary<string, string>();
		public Dictionary<string, string> MetaData { get { return m_metaData; } }

		public LevelMetaData(byte p_version, Texture2D p_levelIcon, KeyValuePair<string, string>[] p_metaData)
		{
			m_version = p_version;
			m_icon = p_levelIcon;
			for (int i = 0; i < p_metaData.Length; i++)
			{
				m_metaData[p_metaData[i].Key] = p_metaData[i].Value;
			}
		}

		public KeyValuePair<string, string>[] GetMetaDataArray()
		{
			return new List<KeyValuePair<string, string>>(m_metaData).ToArray();
		}
	}

	public static bool IsSerializationVersionSupported(byte p_serializationVersion)
	{
		return p_serializationVersion >= 1 && p_serializationVersion <= SERIALIZATION_VERSION;
	}

	/**
	 * Writes the terrain and the level objects of the current scene. Duplicates (same object, position, rotation and scale)
	 * are destroyed and not written.
	 */
	public static byte[] SaveCurrentLevelDataToByteArray(out int o_removedDuplicatesCount)
	{
		o_removedDuplicatesCount = 0;
		using (MemoryStream stream = new MemoryStream())
		using (BinaryWriter writer = new BinaryWriter(stream))
		{
			writer.Write(SERIALIZATION_VERSION);
			Terrain terrain = Terrain.activeTerrain;
			writer.Write(terrain != null && terrain.terrainData != null);
			if (terrain != null && terrain.terrainData != null)
			{
				WriteVector3(writer, terrain.transform.position);
				WriteVector3(writer, terrain.terrainData.size);
			}

			List<LE_Object> objects = new List<LE_Object>();
			UnityEngine.Object[] sceneObjects = UnityEngine.Object.FindObjectsOfType(typeof(LE_Object));
			for (int i = 0; i < sceneObjects.Length; i++)
			{
				LE_Object obj = (LE_Object)sceneObjects[i];
				if (objects.Exists(o => IsDuplicate(o, obj)))
				{
					o_removedDuplicatesCount++;
					UnityEngine.Object.Destroy(obj.gameObject);
				}
				else
				{
					objects.Add(obj);
				}
			}
			writer.Write(objects.Count);
			for (int i = 0; i < objects.Count; i++)
			{
				Transform transform = objects[i].transform;
				writer.Write(objects[i].ResourcePath);
				WriteVector3(writer, transform.position);
				writer.Write(transform.rotation.x);
				writer.Write(transform.rotation.y);
				writer.Write(transform.rotation.z);
				writer.Write(transform.rotation.w);
				WriteVector3(writer, transform.localScale);
			}
			writer.Flush();
			return stream.ToArray();
		}
	}

	public static byte[] SaveCurrentLevelMetaToByteArray(Texture2D p_levelIcon, Dictionary<string, string> p_levelMetaData)
	{
		using (MemoryStream stream = new MemoryStream())
		using (BinaryWriter writer = new BinaryWriter(stream))
		{
			writer.Write(SERIALIZATION_VERSION);
			if (p_levelIcon != null)
			{
				writer.Write(p_levelIcon.width);
				writer.Write(p_levelIcon.height);
				Color[] pixels = p_levelIcon.GetPixels();
				for (int i = 0; i < pixels.Length; i++)
				{
					writer.Write(ToByte(pixels[i].r));
					writer.Write(ToByte(pixels[i].g));
					writer.Write(ToByte(pixels[i].b));
					writer.Write(ToByte(pixels[i].a));
				}
			}
			else
			{
				writer.Write(0);
				writer.Write(0);
			}
			writer.Write(p_levelMetaData.Count);
			foreach (KeyValuePair<string, string> pair in p_levelMetaData)
			{
				writer.Write(pair.Key);
				writer.Write(pair.Value);
			}
			writer.Flush();
			return stream.ToArray();
		}
	}

	/**
	 * Creates the terrain and the level objects of the saved level in the scene.
	 * The stand-in terrain has no texture layers: the terrain textures are not used.
	 */
	public static LoadedLevel LoadLevelDataFromByteArray(byte[] p_byteArray, Texture2D[] p_terrainTextures, Vector2[] p_terrainTextureSizes, Vector2[] p_terrainTextureOffsets)
	{
		using (BinaryReader reader = new BinaryReader(new MemoryStream(p_byteArray)))
		{
			byte version = reader.ReadByte();
			if (!IsSerializationVersionSupported(version))
			{
				throw new Exception("LE_SaveLoad: level data version '" + version + "' is not supported!");
			}
			GameObject terrainObject = null;
			if (reader.ReadBoolean())
			{
				Vector3 position = ReadVector3(reader);
				terrainObject = CreateTerrain(position, ReadVector3(reader));
			}
			LE_Object[] levelObjects = new LE_Object[reader.ReadInt32()];
			for (int i = 0; i < levelObjects.Length; i++)
			{
				levelObjects[i] = InstantiateLevelObject(reader.ReadString());
				Transform transform = levelObjects[i].transform;
				transform.position = ReadVector3(reader);
				transform.rotation = new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
				transform.localScale = ReadVector3(reader);
			}
			return new LoadedLevel(terrainObject, levelObjects);
		}
	}

	public static LevelMetaData LoadLevelMetaFromByteArray(byte[] p_byteArray, bool p_isLevelIconLoaded)
	{
		using (BinaryReader reader = new BinaryReader(new MemoryStream(p_byteArray)))
		{
			byte version = reader.ReadByte();
			int width = reader.ReadInt32();
			int height = reader.ReadInt32();
			Texture2D icon = null;
			if (p_isLevelIconLoaded && width > 0 && height > 0)
			{
				Color[] pixels = new Color[width * height];
				for (int i = 0; i < pixels.Length; i++)
				{
					pixels[i] = new Color(reader.ReadByte() / 255f, reader.ReadByte() / 255f, reader.ReadByte() / 255f, reader.ReadByte() / 255f);
				}
				icon = new Texture2D(width, height);
				icon.SetPixels(pixels);
			}
			else
			{
				reader.BaseStream.Seek(width * height * 4, SeekOrigin.Current);
			}
			KeyValuePair<string, string>[] metaData = new KeyValuePair<string, string>[reader.ReadInt32()];
			for (int i = 0; i < metaData.Length; i++)
			{
				string key = reader.ReadString();
				metaData[i] = new KeyValuePair<string, string>(key, reader.ReadString());
			}
			return new LevelMetaData(version, icon, metaData);
		}
	}

	public static GameObject CreateTerrain(Vector3 p_position, Vector3 p_size)
	{
		TerrainData terrainData = new TerrainData();
		terrainData.size = p_size;
		GameObject terrainObject = new GameObject("Terrain");
		terrainObject.transform.position = p_position;
		terrainObject.AddComponent<Terrain>().terrainData = terrainData;
		terrainObject.AddComponent<Collider>(); // the terrain's collider, as a Unity terrain has
		return terrainObject;
	}

	/**
	 * Instantiates the object at the resource path (an empty object if the resource is missing) and puts it into the scene
	 * at that path, which is how the game finds it (e.g. GameObject.Find("Objects/GameLogic/PlayerStartPosition")).
	 */
	public static LE_Object InstantiateLevelObject(string p_resourcePath)
	{
		string name = p_resourcePath.Substring(p_resourcePath.LastIndexOf('/') + 1);
		GameObject resource = Resources.Load(p_resourcePath) as GameObject;
		GameObject instance = resource != null ? (GameObject)UnityEngine.Object.Instantiate(resource) : new GameObject(name);
		instance.name = name;
		instance.transform.parent = GetGroup(p_resourcePath.Substring(0, Mathf.Max(0, p_resourcePath.LastIndexOf('/'))));
		LE_Object levelObject = instance.GetComponent<LE_Object>();
		if (levelObject == null)
		{
			levelObject = instance.AddComponent<LE_Object>();
		}
		levelObject.ResourcePath = p_resourcePath;
		return levelObject;
	}

	// the object at the path (e.g. "Objects/GameLogic"), created if missing; null for an empty path
	private static Transform GetGroup(string p_path)
	{
		if (p_path.Length == 0)
		{
			return null;
		}
		GameObject group = GameObject.Find(p_path);
		if (group == null)
		{
			group = new GameObject(p_path.Substring(p_path.LastIndexOf('/') + 1));
			group.transform.parent = GetGroup(p_path.Substring(0, Mathf.Max(0, p_path.LastIndexOf('/'))));
		}
		return group.transform;
	}

	private static bool IsDuplicate(LE_Object p_a, LE_Object p_b)
	{
		Transform a = p_a.transform;
		Transform b = p_b.transform;
		return p_a.ResourcePath == p_b.ResourcePath && a.position == b.position && a.forward == b.forward && a.up == b.up && a.localScale == b.localScale;
	}

	private static byte ToByte(float p_value)
	{
		return (byte)Mathf.RoundToInt(Mathf.Clamp01(p_value) * 255f);
	}

	private static void WriteVector3(BinaryWriter p_writer, Vector3 p_vector)
	{
		p_writer.Write(p_vector.x);
		p_writer.Write(p_vector.y);
		p_writer.Write(p_vector.z);
	}

	private static Vector3 ReadVector3(BinaryReader p_reader)
	{
		return new Vector3(p_reader.ReadSingle(), p_reader.ReadSingle(), p_reader.ReadSingle());
	}
}
