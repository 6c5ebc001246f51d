using UnityEngine;

public class GUIWindowLevel : GUIMyWindowBase
{
    public GUIWindowLevel(GUILevelBase parent, bool pIsSetGhostHidden) : base(parent)
    {
        PlayerInput.Create();
    }

    public override void Draw()
    {
        base.Draw();
        if (!IsPopupDrawn)
        {
            PlayerInput.Draw();
        }
    }
}
