using UnityEngine;

/// <summary>
/// Common base so containers can hold and draw any element.
/// </summary>
public abstract class GUIMyElementBase {
	public abstract void Draw(GUIMyISoundHandler pSound);
}
