// Stand-in for Unity's rendering classes: Camera, Light, Projector, renderers, meshes, materials, shaders, terrain and render settings (the engine is not available here: they keep their values and draw nothing).
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		private const float FIELD_OF_VIEW = 60f;

		private Vector3 m_lastPosition;
		private float m_lastTime = -1f;
		private Vector3 m_velocity;

		public Color backgroundColor { get; set; } = new Color(0.192156866f, 0.3019608f, 0.4745098f, 0.0196078438f);
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public int cullingMask { get; set; } = -1;
		public float farClipPlane { get; set; } = 1000f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;

		// the first enabled Camera on an active GameObject tagged "MainCamera"
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled) { return cam; }
				}
				return null;
			}
		}

		// how fast the camera moved since the velocity was last read (in game time)
		public Vector3 velocity
		{
			get
			{
				float now = Time.time;
				if (now != m_lastTime)
				{
					Vector3 pos = transform.position;
					m_velocity = m_lastTime < 0f ? Vector3.zero : (pos - m_lastPosition) / (now - m_lastTime);
					m_lastPosition = pos;
					m_lastTime = now;
				}
				return m_velocity;
			}
		}

		// perspective projection into the camera's pixel rect; z is the distance in front of the camera
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float w = rect.width * Screen.width, h = rect.height * Screen.height;
			float focal = h * 0.5f / MathF.Tan(FIELD_OF_VIEW * 0.5f * Mathf.Deg2Rad);
			return new Vector3(rect.x * Screen.width + w * 0.5f + local.x * focal / local.z, rect.y * Screen.height + h * 0.5f + local.y * focal / local.z, local.z);
		}
	}

	public sealed class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public LightShadows shadows { get; set; } = LightShadows.None;
		public int cullingMask { get; set; } = -1;
	}

	public sealed class Projector : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
	}

	public sealed class Canvas : Behaviour
	{
	}

	public class Renderer : Component
	{
		private Material[] m_materials = { new Material(Shader.Find("Standard")) { name = "Default-Material" } };
		private bool m_isInstanced;

		// a renderer here has no geometry: its bounds are the point where it stands
		public Bounds bounds => new Bounds(transform.position, Vector3.zero);
		public bool receiveShadows { get; set; } = true;
		public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

		public Material sharedMaterial
		{
			get { return m_materials.Length > 0 ? m_materials[0] : null; }
			set { m_materials = new Material[] { value }; m_isInstanced = false; }
		}
		public Material[] sharedMaterials => (Material[])m_materials.Clone();

		// as in Unity, the first access gives this renderer its own copies of the shared materials
		public Material[] materials
		{
			get
			{
				if (!m_isInstanced)
				{
					m_materials = Array.ConvertAll(m_materials, m => m == null ? null : new Material(m) { name = m.name + " (Instance)" });
					m_isInstanced = true;
				}
				return (Material[])m_materials.Clone();
			}
		}
		public Material material => materials.Length > 0 ? materials[0] : null;
	}

	public sealed class MeshRenderer : Renderer
	{
	}

	public sealed class MeshFilter : Component
	{
		private Mesh m_mesh;

		public Mesh mesh { get { return m_mesh ?? (m_mesh = new Mesh()); } set { m_mesh = value; } }
		public Mesh sharedMesh => m_mesh;
	}

	public sealed class Mesh : Object
	{
		private CombineInstance[] m_combined = new CombineInstance[0];

		// no vertices exist here: the mesh keeps the parts it was combined from
		public void CombineMeshes(CombineInstance[] combine) { m_combined = (CombineInstance[])combine.Clone(); }
	}

	public class Material : Object
	{
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; name = source.name; }

		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Shader shader { get; set; }
	}

	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
		private static readonly Dictionary<string, float> s_globalFloats = new Dictionary<string, float>();

		public bool isSupported => true;

		public static Shader Find(string name)
		{
			if (!s_shaders.TryGetValue(name, out Shader shader))
			{
				s_shaders[name] = shader = new Shader { name = name };
			}
			return shader;
		}

		public static void SetGlobalFloat(string propertyName, float value) { s_globalFloats[propertyName] = value; }
	}

	public sealed class Terrain : Behaviour
	{
		public static Terrain activeTerrain => FindObjectOfType<Terrain>();

		public TerrainData terrainData { get; set; }
		public float basemapDistance { get; set; } = 1000f;
		public bool castShadows { get; set; } = true;
		public float detailObjectDensity { get; set; } = 1f;
		public float detailObjectDistance { get; set; } = 80f;
		public float heightmapPixelError { get; set; } = 5f;
		public float treeBillboardDistance { get; set; } = 50f;
		public float treeDistance { get; set; } = 5000f;
		public int treeMaximumFullLODCount { get; set; } = 50;
	}

	public sealed class TerrainData : Object
	{
		public Vector3 size { get; set; }
	}

	public static class QualitySettings
	{
		// the project has the quality levels 0 (low), 1 (medium) and 2 (high)
		private static int s_level = 2;

		public static int antiAliasing { get; set; }
		public static int GetQualityLevel() => s_level;
		public static void SetQualityLevel(int index) { s_level = index; System.Console.WriteLine("QualitySettings.SetQualityLevel " + index); }
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; } = Color.gray;
		public static float fogDensity { get; set; } = 0.01f;
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
	}

	public static class StaticBatchingUtility
	{
		// batching only saves draw calls: without a renderer there is nothing to combine
		public static void Combine(GameObject staticBatchRoot) { }
	}
}
