/*
 * Draws a text label at the screen position of a world Transform. The label is hidden behind the
 * camera or at 150 units and beyond, and fades out from 50 units onwards. The camera is taken
 * lazily from Camera.main during Draw.
 */
using UnityEngine;

public class GUIMy3DText : GUIMyElementBase
{
    public const float FADEOUT_START_DIST = 50.0f;
    public const float FADEOUT_DIST = 100.0f;
    public const float FADEOUT_END_DIST = 150.0f;

    private Camera mCam;
    private Rect mRect;
    private string mText;
    private string mStyle;
    private Transform mTarget;

    public GUIMy3DText(string pText, string pStyle, Transform pTarget)
    {
        mText = pText;
        mStyle = pStyle;
        mTarget = pTarget;
        // Only x and y of this rect are updated in Draw; width and height stay 1.
        mRect = new Rect(0, 0, 1, 1);
    }

    public override void Draw(GUIMyISoundHandler pSound)
    {
        if (GUI.enabled && mTarget != null)
        {
            if (mCam != null)
            {
                // set position
                Vector3 pos = mCam.WorldToScreenPoint(mTarget.position);
                // z is the depth in front of the camera, so points behind it, or at 150 units or
                // more, are not drawn.
                if (pos.z > 0 && pos.z < FADEOUT_END_DIST)
                {
                    // Converts screen pixels to MyConst.SCREEN_WIDTH × SCREEN_HEIGHT space,
                    // flipping y because screen coordinates start at the bottom and GUI
                    // coordinates at the top, then shifts the label 10 units down.
                    mRect.x = pos.x / Screen.width * MyConst.SCREEN_WIDTH;
                    mRect.y = (Screen.height - pos.y) / Screen.height * MyConst.SCREEN_HEIGHT + 10;


                    // fadeout?
                    if (pos.z > FADEOUT_START_DIST)
                    {
                        Color oldColor = GUI.color;
                        // Scales every colour channel, alpha included: z=100 gives 1-(50/100)=0.5,
                        // approaching 0 at the 150 cutoff.
                        GUI.color *=  1 - Mathf.Clamp01(((pos.z - FADEOUT_START_DIST) / FADEOUT_DIST));
                        GUI.Label(mRect, mText, mStyle);
                        GUI.color = oldColor;
                    }
                    else
                    {
                        // normal display
                        GUI.Label(mRect, mText, mStyle);
                    }
                }
            }
            else
            {
                // A Draw call that only fetches the camera draws nothing; the label appears from
                // the next call, and the fetch repeats while Camera.main is null.
                mCam = Camera.main;
            }
        }
    }

}
