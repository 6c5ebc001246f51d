// Stand-in for the touch-gesture asset's TG_TouchGestures (the asset is not available here).
using System;
using System.Collections.Generic;
using UnityEngine;

public class TG_TouchGestures : MonoBehaviour
{
	private static TG_TouchGestures s_instance = null;
	public static TG_TouchGestures Instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject go = new GameObject("TG_TouchGestures");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<TG_TouchGestures>();
			}
			return s_instance;
		}
	}

	public event EventHandler<TG_TouchGestureEventArgs> OnGestureDetected;

	private List<TG_ETouchGestureType> m_enabledGestures = new List<TG_ETouchGestureType>();
	private Vector2 m_initialPosition;
	private Vector2 m_lastPosition;

	public void EnableGesture(TG_ETouchGestureType p_gestureType)
	{
		if (!m_enabledGestures.Contains(p_gestureType))
		{
			m_enabledGestures.Add(p_gestureType);
		}
	}

	private void Update()
	{
		// one finger pressed: raised every frame from the touch's begin until it ends, with the move since the last frame
		Touch[] touches = Input.touches;
		if (touches.Length != 1 || touches[0].phase == TouchPhase.Ended || touches[0].phase == TouchPhase.Canceled)
		{
			return;
		}
		Vector2 position = touches[0].position;
		if (touches[0].phase == TouchPhase.Began)
		{
			m_initialPosition = position;
			m_lastPosition = position;
		}
		Vector2 delta = position - m_lastPosition;
		m_lastPosition = position;
		if (m_enabledGestures.Contains(TG_ETouchGestureType.PRESS_1_FINGER) && OnGestureDetected != null)
		{
			OnGestureDetected(this, new TG_TouchGestureEventArgs(TG_ETouchGestureType.PRESS_1_FINGER, position, m_initialPosition, delta));
		}
	}
}
