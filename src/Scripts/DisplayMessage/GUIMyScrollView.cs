public class GUIMyScrollView : GUIMyElementBase {
	public UnityEngine.Rect m_rect;
	public UnityEngine.Rect m_viewRect;
	public UnityEngine.Vector2 m_scrollPos;

	private GUIMyContainer m_elements = new GUIMyContainer();
	
	public GUIMyScrollView(UnityEngine.Rect pRect, UnityEngine.Rect pViewRect) {
		m_rect = pRect;
		m_viewRect = pViewRect;
		m_scrollPos = UnityEngine.Vector2.zero;
	}
	
	public GUIMyContainer Elements {
		get {
			return m_elements;
		}
	}

	public void Add(GUIMyElementBase element) {
		m_elements.Add(element);
	}

	public override void Draw(GUIMyISoundHandler pSound) {
		// The returned position must be stored back or scrolling resets every frame; Begin and End
		// stay paired.
		m_scrollPos = UnityEngine.GUI.BeginScrollView(m_rect, m_scrollPos, m_viewRect);
		m_elements.Draw(pSound);
		UnityEngine.GUI.EndScrollView();
	}
}
