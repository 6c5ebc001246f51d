// Stand-in for Unity's Component, Behaviour, MonoBehaviour and the script attributes (the engine is not available here).
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject => m_gameObject;
		public Transform transform => m_gameObject.transform;

		public T GetComponent<T>() => m_gameObject.GetComponent<T>();

		public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>();

		public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>();

		public void SendMessage(string p_methodName) => m_gameObject.SendMessage(p_methodName);
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	// the frame loop (PlayerLoop) calls the script's message methods (Awake, Start, Update, OnGUI, ...) by reflection
	public class MonoBehaviour : Behaviour
	{
		internal bool m_isAwake;
		internal bool m_isStarted;
		internal int m_guiDepth;

		public bool useGUILayout { get; set; } = true;

		// runs to the first yield at once, then as the yielded instruction says
		public Coroutine StartCoroutine(IEnumerator p_routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return PlayerLoop.StartCoroutine(this, p_routine);
		}

		public void StopAllCoroutines() => PlayerLoop.StopCoroutines(this);
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type m_type;

		public RequireComponent(Type p_requiredComponent)
		{
			m_type = p_requiredComponent;
		}
	}
}
