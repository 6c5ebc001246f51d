// Stand-in for Unity's Resources and assets: ScriptableObject, TextAsset, Texture, Texture2D, AudioClip (the engine is not available here: files under Application.dataPath/Resources).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class Resources
	{
		// resource path without ending (lower case) -> file
		private static Dictionary<string, string> s_files;
		private static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();
		private static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

		// dataPath/Resources/p_path.*, the type by the file's ending; null if missing
		public static Object Load(string p_path)
		{
			if (s_loaded.TryGetValue(p_path, out Object loaded) && loaded != null) { return loaded; }
			if (s_files == null) { s_files = IndexFiles(Path.Combine(Application.dataPath, "Resources")); }
			if (!s_files.TryGetValue(p_path.ToLowerInvariant(), out string file)) { return null; }
			loaded = LoadFile(file);
			if (loaded != null)
			{
				loaded.name = Path.GetFileNameWithoutExtension(file);
				s_loaded[p_path] = loaded;
			}
			return loaded;
		}

		private static Dictionary<string, string> IndexFiles(string p_root)
		{
			Dictionary<string, string> files = new Dictionary<string, string>();
			if (!Directory.Exists(p_root)) { return files; }
			foreach (string file in Directory.EnumerateFiles(p_root, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
			{
				string relative = Path.GetRelativePath(p_root, file).Replace('\\', '/');
				files.TryAdd(relative.Substring(0, relative.Length - Path.GetExtension(relative).Length).ToLowerInvariant(), file);
			}
			return files;
		}

		private static Object LoadFile(string p_file)
		{
			switch (Path.GetExtension(p_file).ToLowerInvariant())
			{
				case ".png":
				case ".jpg":
					return new Texture2D(File.ReadAllBytes(p_file));
				case ".wav":
				case ".ogg":
					// Gives a clip without sound data here, whereas Unity decodes the audio file.
					return new AudioClip();
				case ".txt":
				case ".bytes":
					return new TextAsset(File.ReadAllBytes(p_file));
				case ".prefab":
					return LoadPrefab(p_file);
				case ".guiskin":
					return GUISkin.FromText(File.ReadAllText(p_file));
				case ".asset":
					return LoadScriptableObject(p_file);
			}
			// Any other ending gives null in this stub, whereas Unity also loads other asset kinds
			// such as materials.
			return null;
		}

		// a GameObject asset (not in the scene): each non-empty line names a component class to add, or "child NAME" an empty child object
		private static GameObject LoadPrefab(string p_file)
		{
			GameObject prefab = new GameObject(Path.GetFileNameWithoutExtension(p_file), true);
			foreach (string line in File.ReadAllLines(p_file).Select(l => l.Trim()).Where(l => l.Length > 0))
			{
				if (line.StartsWith("child ")) { new GameObject(line.Substring(6), true).transform.SetParent(prefab.transform, false); continue; }
				Type type = FindType(line);
				if (type == null) { Debug.LogWarning("The referenced script (" + line + ") on prefab '" + prefab.name + "' is missing!"); }
				else { prefab.AddComponent(type); }
			}
			return prefab;
		}

		// JSON: {"class": "<class name>", "<public field>": <value>, ...}
		private static Object LoadScriptableObject(string p_file)
		{
			using (JsonDocument json = JsonDocument.Parse(File.ReadAllText(p_file)))
			{
				Type type = FindType(json.RootElement.GetProperty("class").GetString());
				Object asset = (Object)Activator.CreateInstance(type, true);
				foreach (JsonProperty property in json.RootElement.EnumerateObject())
				{
					FieldInfo field = type.GetField(property.Name, BindingFlags.Instance | BindingFlags.Public);
					// Only public instance fields are filled here, whereas Unity also fills
					// private fields marked SerializeField.
					if (field != null) { field.SetValue(asset, JsonSerializer.Deserialize(property.Value.GetRawText(), field.FieldType)); }
				}
				return asset;
			}
		}

		// an Object class of the loaded assemblies by full or short name
		private static Type FindType(string p_name)
		{
			if (!s_types.TryGetValue(p_name, out Type type))
			{
				type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(LoadableTypes).FirstOrDefault(t => (t.FullName == p_name || t.Name == p_name) && typeof(Object).IsAssignableFrom(t));
				s_types[p_name] = type;
			}
			return type;
		}

		private static IEnumerable<Type> LoadableTypes(Assembly p_assembly)
		{
			try
			{
				return p_assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				return e.Types.Where(t => t != null);
			}
		}
	}

	public class ScriptableObject : Object
	{
	}

	public class TextAsset : Object
	{
		internal TextAsset(byte[] p_bytes)
		{
			bytes = p_bytes;
			text = Encoding.UTF8.GetString(p_bytes).TrimStart('\uFEFF');
		}

		public string text { get; }
		public byte[] bytes { get; }
	}

	public sealed class AudioClip : Object
	{
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public sealed class Texture2D : Texture
	{
		private readonly byte[] m_fileData;
		private Color[] m_pixels;

		public Texture2D(int p_width, int p_height)
		{
			width = p_width;
			height = p_height;
		}

		// from an image file: the size from the PNG header, 1x1 for other formats
		internal Texture2D(byte[] p_fileData)
		{
			m_fileData = p_fileData;
			bool isPng = IsPng(p_fileData);
			width = isPng ? ReadInt(p_fileData, 16) : 1;
			height = isPng ? ReadInt(p_fileData, 20) : 1;
		}

		private static bool IsPng(byte[] p_data) => p_data != null && p_data.Length >= 24 && p_data[0] == 0x89 && p_data[1] == 'P' && p_data[2] == 'N' && p_data[3] == 'G';

		private static int ReadInt(byte[] p_data, int p_offset) => (p_data[p_offset] << 24) | (p_data[p_offset + 1] << 16) | (p_data[p_offset + 2] << 8) | p_data[p_offset + 3];

		public void SetPixels(Color[] p_colors)
		{
			m_pixels = (Color[])p_colors.Clone();
		}

		// rows from the bottom up, as in Unity: the pixels set, or decoded from an 8 bit non-interlaced PNG, else all zero
		public Color[] GetPixels()
		{
			if (m_pixels != null) { return (Color[])m_pixels.Clone(); }
			Color[] pixels = new Color[width * height];
			if (!IsPng(m_fileData) || m_fileData[24] != 8 || m_fileData[28] != 0) { return pixels; }
			int colorType = m_fileData[25];
			int channels = colorType == 2 ? 3 : colorType == 4 ? 2 : colorType == 6 ? 4 : 1;
			MemoryStream compressed = new MemoryStream();
			byte[] palette = null, paletteAlpha = null;
			for (int pos = 8; pos + 8 <= m_fileData.Length; pos += 12 + ReadInt(m_fileData, pos))
			{
				int length = ReadInt(m_fileData, pos);
				string chunk = Encoding.ASCII.GetString(m_fileData, pos + 4, 4);
				if (chunk == "IDAT") { compressed.Write(m_fileData, pos + 8, length); }
				else if (chunk == "PLTE") { palette = m_fileData.Skip(pos + 8).Take(length).ToArray(); }
				else if (chunk == "tRNS") { paletteAlpha = m_fileData.Skip(pos + 8).Take(length).ToArray(); }
			}
			compressed.Position = 0;
			MemoryStream raw = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(compressed, CompressionMode.Decompress)) { zlib.CopyTo(raw); }
			byte[] data = raw.ToArray();
			int stride = width * channels;
			byte[] previous = new byte[stride], row = new byte[stride];
			for (int y = 0; y < height; y++)
			{
				int start = y * (stride + 1);
				for (int i = 0; i < stride; i++)
				{
					int left = i >= channels ? row[i - channels] : 0, up = previous[i], upLeft = i >= channels ? previous[i - channels] : 0;
					int predictor = data[start] switch
					{
						1 => left,
						2 => up,
						3 => (left + up) / 2,
						4 => Paeth(left, up, upLeft),
						_ => 0
					};
					row[i] = (byte)(data[start + 1 + i] + predictor);
				}
				for (int x = 0; x < width; x++)
				{
					int p = x * channels;
					pixels[(height - 1 - y) * width + x] = colorType switch
					{
						0 => Rgba(row[p], row[p], row[p], 255),
						2 => Rgba(row[p], row[p + 1], row[p + 2], 255),
						3 => Rgba(palette[row[p] * 3], palette[row[p] * 3 + 1], palette[row[p] * 3 + 2], paletteAlpha != null && row[p] < paletteAlpha.Length ? paletteAlpha[row[p]] : 255),
						4 => Rgba(row[p], row[p], row[p], row[p + 1]),
						_ => Rgba(row[p], row[p + 1], row[p + 2], row[p + 3])
					};
				}
				byte[] swap = previous;
				previous = row;
				row = swap;
			}
			return pixels;
		}

		private static int Paeth(int p_left, int p_up, int p_upLeft)
		{
			int p = p_left + p_up - p_upLeft;
			int dLeft = Math.Abs(p - p_left), dUp = Math.Abs(p - p_up), dUpLeft = Math.Abs(p - p_upLeft);
			return dLeft <= dUp && dLeft <= dUpLeft ? p_left : dUp <= dUpLeft ? p_up : p_upLeft;
		}

		private static Color Rgba(int p_r, int p_g, int p_b, int p_a) => new Color(p_r / 255f, p_g / 255f, p_b / 255f, p_a / 255f);
	}
}
