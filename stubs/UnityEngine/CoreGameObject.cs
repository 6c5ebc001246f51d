// Stand-in for Unity's GameObject (the engine is not available here).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		// every GameObject of the scene (not the assets loaded by Resources), in creation order
		internal static readonly List<GameObject> s_sceneObjects = new List<GameObject>();

		internal readonly List<Component> m_components = new List<Component>();
		internal readonly bool m_isAsset;
		internal bool m_isDontDestroyOnLoad;
		internal bool m_activeSelf = true;
		private readonly Transform m_transform;

		public GameObject(string p_name) : this(p_name, false)
		{
		}

		internal GameObject(string p_name, bool p_isAsset)
		{
			name = p_name;
			m_isAsset = p_isAsset;
			if (!p_isAsset) { s_sceneObjects.Add(this); }
			m_transform = (Transform)AddComponent(typeof(Transform));
		}

		/// <summary>
		/// Any string is accepted as a tag here, while Unity throws when the tag is not defined in
		/// its tag manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is kept as the layer here, while Unity rejects a value outside 0 to 31 with an
		/// error.
		/// </summary>
		public int layer { get; set; }
		public bool isStatic { get; set; }
		public Transform transform => m_transform;
		public bool activeSelf => m_activeSelf;
		public bool activeInHierarchy => m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy);

		public void SetActive(bool p_value)
		{
			m_activeSelf = p_value;
			PlayerLoop.AwakeAll(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		// adds the required components first; a script gets Awake at once when the GameObject is active
		internal Component AddComponent(Type p_type)
		{
			foreach (RequireComponent required in p_type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(required.m_type) == null) { AddComponent(required.m_type); }
			}
			Component component = (Component)Activator.CreateInstance(p_type, true);
			component.m_gameObject = this;
			m_components.Add(component);
			if (component is MonoBehaviour script && !m_isAsset) { PlayerLoop.Register(script); }
			return component;
		}

		internal Component GetComponent(Type p_type) => m_components.FirstOrDefault(p_type.IsInstanceOfType);

		public T GetComponent<T>()
		{
			foreach (Component c in m_components)
			{
				if (c is T t) { return t; }
			}
			return default(T);
		}

		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

		public T[] GetComponentsInChildren<T>(bool p_includeInactive)
		{
			List<T> found = new List<T>();
			CollectInChildren(found, p_includeInactive);
			return found.ToArray();
		}

		private void CollectInChildren<T>(List<T> p_found, bool p_includeInactive)
		{
			if (!p_includeInactive && !activeInHierarchy) { return; }
			p_found.AddRange(m_components.OfType<T>());
			foreach (Transform child in m_transform.m_children) { child.gameObject.CollectInChildren(p_found, p_includeInactive); }
		}

		public void SendMessage(string p_methodName)
		{
			if (!PlayerLoop.SendToScripts(this, p_methodName, null, null)) { Debug.LogError("SendMessage " + p_methodName + " has no receiver!"); }
		}

		// an active GameObject by name, or by path ("a/b", "/root/child")
		public static GameObject Find(string p_name)
		{
			string[] path = p_name.Split('/');
			return s_sceneObjects.FirstOrDefault(go => go.activeInHierarchy && go.IsAtPath(path));
		}

		private bool IsAtPath(string[] p_path)
		{
			Transform t = m_transform;
			for (int i = p_path.Length - 1; i >= 0; i--)
			{
				if (i == 0 && p_path[0].Length == 0) { return t == null; }
				if (t == null || t.gameObject.name != p_path[i]) { return false; }
				t = t.m_parent;
			}
			return true;
		}

		public static GameObject FindWithTag(string p_tag) => FindGameObjectsWithTag(p_tag).FirstOrDefault();

		public static GameObject FindGameObjectWithTag(string p_tag) => FindWithTag(p_tag);

		/// <summary>
		/// A tag that is not defined finds nothing here (null from FindWithTag, an empty array from
		/// this method), while Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string p_tag) => s_sceneObjects.Where(go => go.tag == p_tag && go.activeInHierarchy).ToArray();

		// copies the hierarchy with its components; references between the copied objects point to the copies
		internal static GameObject Clone(GameObject p_original, bool p_isPlaced, Vector3 p_position, Quaternion p_rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> created = new List<KeyValuePair<Component, Component>>();
			GameObject clone = CloneTree(p_original, null, map, created);
			clone.name = p_original.name + "(Clone)";
			if (p_isPlaced)
			{
				clone.transform.position = p_position;
				clone.transform.rotation = p_rotation;
			}
			foreach (KeyValuePair<Component, Component> pair in created) { CopyFields(pair.Key, pair.Value, map); }
			foreach (MonoBehaviour script in created.Select(pair => pair.Value).OfType<MonoBehaviour>()) { PlayerLoop.Register(script); }
			return clone;
		}

		private static GameObject CloneTree(GameObject p_source, Transform p_parent, Dictionary<Object, Object> p_map, List<KeyValuePair<Component, Component>> p_created)
		{
			GameObject go = new GameObject(p_source.name) { tag = p_source.tag, layer = p_source.layer, isStatic = p_source.isStatic, m_activeSelf = p_source.m_activeSelf };
			Transform source = p_source.transform, t = go.transform;
			p_map[p_source] = go;
			p_map[source] = t;
			t.m_localPosition = source.m_localPosition;
			t.m_localRotation = source.m_localRotation;
			t.m_localScale = source.m_localScale;
			if (p_parent != null)
			{
				t.m_parent = p_parent;
				p_parent.m_children.Add(t);
			}
			foreach (Component c in p_source.m_components.Where(c => !(c is Transform)))
			{
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_gameObject = go;
				go.m_components.Add(copy);
				p_map[c] = copy;
				p_created.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in source.m_children) { CloneTree(child.gameObject, t, p_map, p_created); }
			return go;
		}

		// what Unity serializes: all state of the engine's own components, the public and [SerializeField] fields of scripts
		private static void CopyFields(Component p_source, Component p_copy, Dictionary<Object, Object> p_map)
		{
			for (Type type = p_source.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool isSerialized = type.Assembly == typeof(Object).Assembly || (field.IsPublic && !field.IsDefined(typeof(NonSerializedAttribute), false)) || field.IsDefined(typeof(SerializeField), true);
					// Other reference values, such as a List or an instance of a serializable
					// class, are shared with the original here, and fields of types Unity does not
					// serialize, such as Dictionary, are copied too. Unity's Instantiate gives the
					// copy its own deserialized values and also remaps Object references inside
					// lists.
					if (isSerialized && !field.IsInitOnly) { field.SetValue(p_copy, Remap(field.GetValue(p_source), p_map)); }
				}
			}
			if (p_source is Behaviour behaviour) { ((Behaviour)p_copy).enabled = behaviour.enabled; }
		}

		private static object Remap(object p_value, Dictionary<Object, Object> p_map)
		{
			if (p_value is Object obj) { return p_map.TryGetValue(obj, out Object mapped) ? mapped : obj; }
			if (p_value is Object[] array)
			{
				Object[] copy = (Object[])array.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					if (copy[i] is Object element && p_map.TryGetValue(element, out Object mapped)) { copy[i] = mapped; }
				}
				return copy;
			}
			return p_value;
		}
	}
}
