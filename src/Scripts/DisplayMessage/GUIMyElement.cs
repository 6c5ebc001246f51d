using UnityEngine;

public abstract class GUIMyElement : GUIMyElementBase {
	public bool isActive;
	public Color color = Color.white;
	public Rect rect;
	public string text;
	public string tooltip;
	
	public GUIMyElement(Rect pRect, string pText, bool pIsActive) {
		rect = pRect;
		text = pText;
		isActive = pIsActive;
	}
	
	/// <summary>
	/// GUI enabled state and colour are restored afterwards so they don't leak into later GUI
	/// calls.
	/// </summary>
	public override void Draw(GUIMyISoundHandler pSound) {
		bool wasEnabled = GUI.enabled;
		GUI.enabled = wasEnabled && isActive;
		Color colorOld = GUI.color;
		// Multiplying keeps any tint set by enclosing code.
		GUI.color = color * colorOld;
		DrawActive(pSound);
		GUI.color = colorOld;
		
		if(tooltip != null && GUI.enabled) {
			GUI.Label(rect, new GUIContent(string.Empty, tooltip));
		}
		
		GUI.enabled = wasEnabled;
	}
	
	public void AddTooltip(string pTooltip) {
		tooltip = pTooltip;
	}
	
	public abstract void DrawActive(GUIMyISoundHandler pSound);
}
