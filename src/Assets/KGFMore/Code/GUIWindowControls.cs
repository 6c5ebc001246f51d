/*
 * Builds the controls screen: a controls graphic moved by a translation matrix, a mobile control
 * settings panel to its right, and a home button that returns to the main menu. Rebuild clears the
 * existing elements first, so calling it again (the constructor calls it once) does not stack
 * duplicates.
 */
using UnityEngine;

public class GUIWindowControls : GUIMyWindowBase
{
    public GUIWindowControls(GUIBase parent) : base(parent)
    {
        Rebuild();
    }

    public override void Rebuild()
    {
        base.Rebuild();
        ClearElements();

        //------------------------------------------------------------------------------------------------------------------
        //move mouse images so the screen is optically centered
        Rect backBtnRect = new Rect(77.5f, MyConst.SCREEN_HEIGHT - MyConst.BTN_SIZE_CIRCLE - 10, MyConst.BTN_SIZE_CIRCLE, MyConst.BTN_SIZE_CIRCLE);
        GUIMyControls element = new GUIMyControls();
        // moveX shifts the graphic left so its left edge lands at x = 57.5 (10 + 47.5), and moveY
        // brings its bottom edge to the back button's vertical centre; for example, an xMin of 100
        // gives moveX 42.5 and a translation of -42.5.
        float moveX = element.rect.xMin - 10f - 47.5f;
        float moveY = backBtnRect.center.y - element.rect.yMax;
        Matrix4x4 moveMatrix = Matrix4x4.TRS(new Vector3(-moveX, moveY, 0), Quaternion.identity, Vector3.one);
        element.mGUIMatrix = moveMatrix;
        AddElement(element);
        // The panel starts half a circle button plus 10 right of the moved graphic's right edge.
        // Its width is chosen so it ends 10 from the right screen edge, and it runs from 10 below
        // the top to 10 above the bottom.
        AddElement(new GUIMyControlSettingsMobile(new Rect(element.rect.xMax - moveX + MyConst.BTN_SIZE_CIRCLE * 0.5f + 10f, 10f, MyConst.SCREEN_WIDTH - 20f - (element.rect.xMax - moveX + MyConst.BTN_SIZE_CIRCLE * 0.5f), MyConst.SCREEN_HEIGHT - 20f), true));
        //------------------------------------------------------------------------------------------------------------------

        //back button
        AddElement(new GUIMyButton(backBtnRect, string.Empty, () => GUIMainMenu.Instance.SetNextWindow(GUIWindowType.MAIN), true, "v3_btn_home"));
    }
}
