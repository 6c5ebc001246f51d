/*
 * Builds the in-level window. The constructor creates the player input, and Draw renders that
 * input only while no popup is open. A replayable level also gets a Ghost button that opens the
 * ghost popup, unless ghost setting is hidden.
 */
using UnityEngine;

public class GUIWindowLevel : GUIMyWindowBase
{
    public GUIWindowLevel(GUILevelBase parent, bool pIsSetGhostHidden) : base(parent)
    {
        PlayerInput.Create();
        if (!pIsSetGhostHidden && parent.IsReplayable())
        {
            AddElement(new GUIMyButton(new Rect(10f, 10f, MyConst.BTN_SIZE_CIRCLE, MyConst.BTN_SIZE_CIRCLE), "Ghost", delegate() { new GUIWindowSetGhostPopup(parent, this); }));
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
