using UnityEngine;

public class GUIWindowLevel : GUIMyWindowBase
{
    public GUIWindowLevel(GUILevelBase parent, bool pIsSetGhostHidden) : base(parent)
    {
        PlayerInput.Create();
        if (!pIsSetGhostHidden && parent.IsReplayable())
        {
            AddElement(new GUIMyButton(new Rect(10f, 10f, 95f, 95f), "Ghost", delegate() { new GUIWindowSetGhostPopup(parent, this); }));
        }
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
