public class GUIMyContainerAdvanced : GUIMyContainer
{
	/// <summary>
	/// This is off by default, so nothing in the container is drawn until it is set to true.
	/// </summary>
	public bool isDrawn = false;

	public override void Draw(GUIMyISoundHandler pSound)
	{
		if (isDrawn)
		{
			base.Draw(pSound);
		}
	}
}
