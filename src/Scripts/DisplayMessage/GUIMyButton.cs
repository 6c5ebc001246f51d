using UnityEngine;

public class GUIMyButton : GUIMyElement
{
	public delegate void ButtonFunction();

	public ButtonFunction function;
	public string style;

	public GUIMyButton(Rect p_rect, string p_text, ButtonFunction p_function)
		: this(p_rect, p_text, p_function, true, "button")
	{
	}

	public GUIMyButton(Rect p_rect, string p_text, ButtonFunction p_function, bool p_isActive, string p_style)
		: base(p_rect, p_text, p_isActive)
	{
		function = p_function;
		style = p_style;
	}

	public override void DrawActive(GUIMyISoundHandler pSound)
	{
		// The function runs only on a click in this GUI event. The click sound plays even when the
		// function is null.
		if (GUIMySound.GUISoundButton(rect, text, pSound, style) && function != null)
		{
			function();
		}
	}
}
