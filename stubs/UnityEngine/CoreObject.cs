// Stand-in for Unity's Object (the engine is not available here): names, destroyed-is-null, Destroy, Find and Instantiate.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		private string m_name = "";
		internal bool m_isDestroyed;

		// a component shares the name of its GameObject
		public string name
		{
			get { return this is Component c ? c.gameObject.name : m_name; }
			set { if (this is Component c) { c.gameObject.name = value; } else { m_name = value; } }
		}

		// a destroyed object equals null, as in Unity
		public static bool operator ==(Object p_a, Object p_b)
		{
			bool isANull = p_a is null || p_a.m_isDestroyed;
			bool isBNull = p_b is null || p_b.m_isDestroyed;
			return isANull || isBNull ? isANull && isBNull : ReferenceEquals(p_a, p_b);
		}

		public static bool operator !=(Object p_a, Object p_b) => !(p_a == p_b);

		public static implicit operator bool(Object p_exists) => !(p_exists is null) && !p_exists.m_isDestroyed;

		public override bool Equals(object p_other) => p_other is Object other ? this == other : p_other is null && m_isDestroyed;

		public override int GetHashCode() => base.GetHashCode();

		public override string ToString() => name + " (" + GetType().FullName + ")";

		// destroyed at the end of the frame (or when the delay has passed)
		public static void Destroy(Object p_obj) => PlayerLoop.Destroy(p_obj, 0f);

		public static void Destroy(Object p_obj, float p_t) => PlayerLoop.Destroy(p_obj, p_t);

		public static void DestroyImmediate(Object p_obj) => PlayerLoop.DestroyNow(p_obj);

		public static void DontDestroyOnLoad(Object p_target)
		{
			GameObject go = p_target is Component c ? c.gameObject : p_target as GameObject;
			if (go != null) { go.transform.root.gameObject.m_isDontDestroyOnLoad = true; }
		}

		// objects of active GameObjects in the scene (no assets), in creation order
		public static Object[] FindObjectsOfType(Type p_type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in GameObject.s_sceneObjects)
			{
				if (!go.activeInHierarchy) { continue; }
				if (p_type.IsInstanceOfType(go)) { found.Add(go); }
				found.AddRange(go.m_components.Where(p_type.IsInstanceOfType));
			}
			return found.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

		public static Object FindObjectOfType(Type p_type) => FindObjectsOfType(p_type).FirstOrDefault();

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

		public static Object Instantiate(Object p_original) => Instantiate(p_original, false, Vector3.zero, Quaternion.identity);

		public static Object Instantiate(Object p_original, Vector3 p_position, Quaternion p_rotation) => Instantiate(p_original, true, p_position, p_rotation);

		private static Object Instantiate(Object p_original, bool p_isPlaced, Vector3 p_position, Quaternion p_rotation)
		{
			// A null original ends in a NullReferenceException from MemberwiseClone here, while
			// Unity throws an ArgumentException.
			if (p_original is GameObject go) { return GameObject.Clone(go, p_isPlaced, p_position, p_rotation); }
			if (p_original is Component c)
			{
				GameObject clone = GameObject.Clone(c.gameObject, p_isPlaced, p_position, p_rotation);
				return clone.m_components[c.gameObject.m_components.IndexOf(c)];
			}
			// Any other Object is copied field by field here, private fields included and
			// references shared, while Unity copies it through serialization.
			Object copy = (Object)p_original.MemberwiseClone();
			copy.m_isDestroyed = false;
			copy.m_name = p_original.m_name + "(Clone)";
			return copy;
		}
	}
}
