// Stand-in for Unity's uGUI components (UnityEngine.UI; the engine is not available here: they keep their values and draw nothing).
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color { get; set; } = Color.white;
	}

	public class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
	}

	public class Image : MaskableGraphic
	{
	}

	public class Selectable : Behaviour
	{
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent
		{
			private readonly List<Action> m_listeners = new List<Action>();

			public void AddListener(Action call) { m_listeners.Add(call); }
			public void RemoveAllListeners() { m_listeners.Clear(); }
			public void Invoke()
			{
				foreach (Action call in m_listeners.ToArray()) { call(); }
			}
		}

		public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
	}

	public class Slider : Selectable
	{
		public float value { get; set; }
	}
}
