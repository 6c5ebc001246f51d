// Stand-in for the touch-gesture asset's TG_TouchGestureEventArgs (the asset is not available here).
using System;
using UnityEngine;

public class TG_TouchGestureEventArgs : EventArgs
{
	private TG_ETouchGestureType m_type;
	public TG_ETouchGestureType Type { get { return m_type; } }

	private Vector2 m_position;
	public Vector2 Position { get { return m_position; } }

	private Vector2 m_initialPosition;
	public Vector2 InitialPosition { get { return m_initialPosition; } }

	private Vector2 m_delta;
	public Vector2 Delta { get { return m_delta; } }

	public TG_TouchGestureEventArgs(TG_ETouchGestureType p_type, Vector2 p_position, Vector2 p_initialPosition, Vector2 p_delta)
	{
		m_type = p_type;
		m_position = p_position;
		m_initialPosition = p_initialPosition;
		m_delta = p_delta;
	}
}
