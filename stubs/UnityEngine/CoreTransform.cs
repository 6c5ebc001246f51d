// Stand-in for Unity's Transform (the engine is not available here): the hierarchy, local values and world values through the parent chain.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Vector3 m_localPosition = Vector3.zero;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
		public Transform root => m_parent == null ? this : m_parent.root;
		public int childCount => m_children.Count;

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(m_localPosition, m_localRotation, m_localScale);
				return m_parent == null ? local : m_parent.localToWorldMatrix * local;
			}
		}

		private Vector3 lossyScale => m_parent == null ? m_localScale : Multiply(m_parent.lossyScale, m_localScale);

		private Vector3 TransformPoint(Vector3 p_point)
		{
			Vector3 point = m_localRotation * Multiply(m_localScale, p_point) + m_localPosition;
			return m_parent == null ? point : m_parent.TransformPoint(point);
		}

		private Vector3 InverseTransformPoint(Vector3 p_point)
		{
			Vector3 point = m_parent == null ? p_point : m_parent.InverseTransformPoint(p_point);
			return Divide(Quaternion.Inverse(m_localRotation) * (point - m_localPosition), m_localScale);
		}

		private static Vector3 Multiply(Vector3 p_a, Vector3 p_b) => new Vector3(p_a.x * p_b.x, p_a.y * p_b.y, p_a.z * p_b.z);

		private static Vector3 Divide(Vector3 p_a, Vector3 p_b) => new Vector3(p_a.x / p_b.x, p_a.y / p_b.y, p_a.z / p_b.z);

		public void SetParent(Transform p_parent, bool p_worldPositionStays)
		{
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			if (m_parent != null) { m_parent.m_children.Remove(this); }
			m_parent = p_parent;
			if (p_parent != null) { p_parent.m_children.Add(this); }
			if (p_worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				m_localScale = p_parent == null ? worldScale : Divide(worldScale, p_parent.lossyScale);
			}
			PlayerLoop.AwakeAll(gameObject);
		}

		public Transform GetChild(int p_index) => m_children[p_index];

		// a child by name or by path ("a/b"), inactive ones included
		public Transform FindChild(string p_name)
		{
			Transform t = this;
			foreach (string part in p_name.Split('/'))
			{
				t = t.m_children.Find(child => child.name == part);
				if (t == null) { return null; }
			}
			return t;
		}

		public void LookAt(Vector3 p_worldPosition) => LookAt(p_worldPosition, Vector3.up);

		public void LookAt(Vector3 p_worldPosition, Vector3 p_worldUp)
		{
			Vector3 direction = p_worldPosition - position;
			if (direction != Vector3.zero) { rotation = Quaternion.LookRotation(direction, p_worldUp); }
		}

		public void Rotate(Vector3 p_eulerAngles) => m_localRotation = m_localRotation * Quaternion.Euler(p_eulerAngles);

		public void Rotate(Vector3 p_axis, float p_angle) => m_localRotation = m_localRotation * Quaternion.AngleAxis(p_angle, p_axis);
	}
}
