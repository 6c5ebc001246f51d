using System.Collections.Generic;

public class GUIMyContainer : GUIMyElementBase
{
	/// <summary>
	/// Elements are drawn in list order, so later elements appear on top.
	/// </summary>
	protected List<GUIMyElementBase> m_elements = new List<GUIMyElementBase>();

	/// <summary>
	/// This is virtual so a subclass can link elements as they are added.
	/// </summary>
	public virtual void Add(GUIMyElementBase p_element)
	{
		m_elements.Add(p_element);
	}

	public void Remove(GUIMyElementBase p_element)
	{
		m_elements.Remove(p_element);
	}

	public void Clear()
	{
		m_elements.Clear();
	}

	public override void Draw(GUIMyISoundHandler pSound)
	{
		// elements may be added or removed by a click while drawing
		for (int i = 0; i < m_elements.Count; i++)
		{
			m_elements[i].Draw(pSound);
		}
	}
}
