// Stand-in for Unity's small value types Bounds, Ray, RaycastHit, Resolution, LayerMask and CombineInstance (the engine is not available here).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Bounds
	{
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

		public Vector3 center { get; set; }
		public Vector3 extents { get; set; }
		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
		/// <summary>
		/// Read-only here, unlike Unity, where min and max can also be set.
		/// </summary>
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;

		public bool Contains(Vector3 point)
		{
			Vector3 lo = min, hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}
	}

	public struct Ray
	{
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }

		public Vector3 origin { get; set; }
		/// <summary>
		/// Stored as set, unlike Unity, whose setter normalizes it as this constructor does.
		/// </summary>
		public Vector3 direction { get; set; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public struct LayerMask
	{
		// Unity's built-in layers and the layers this project adds (from layer 8 on)
		private static readonly Dictionary<string, int> s_layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }, { "Terrain", 8 }
		};

		public static int NameToLayer(string layerName) => s_layers.TryGetValue(layerName, out int layer) ? layer : -1;

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer != -1) { mask |= 1 << layer; }
			}
			return mask;
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
	}
}
