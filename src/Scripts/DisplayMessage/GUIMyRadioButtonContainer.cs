/**
 * Only one of the check buttons added to this container is checked at a time.
 */
public class GUIMyRadioButtonContainer : GUIMyContainer
{
	public override void Add(GUIMyElementBase p_element)
	{
		base.Add(p_element);

		// Linking makes a click on the button go through Check instead of flipping its own state.
		if (p_element is GUIMyCheckButton)
		{
			((GUIMyCheckButton)p_element).m_radioContainer = this;
		}
	}

	internal void Check(GUIMyCheckButton p_checkButton)
	{
		// Checks exactly the given button and unchecks all others. Non-check-button elements are
		// skipped.
		foreach (GUIMyElementBase element in m_elements)
		{
			if (element is GUIMyCheckButton)
			{
				((GUIMyCheckButton)element).IsChecked = element == p_checkButton;
			}
		}
	}
}
