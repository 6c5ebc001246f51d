/*
 * Shows a timed popup box and then destroys its object, queuing messages so that each one starts
 * only after the previous one's display time ends. The static mTimeLastMessage holds the end time
 * of the latest queued message. Show turns mTime from a duration into an absolute deadline, and
 * Update and OnGUI then use that deadline and the box.
 */
using UnityEngine;
using System.Collections;

public class GUIMessage : GUIBase
{
    public string mText = string.Empty;
    public float mTime = 3.0f;
    public GUIMyElementBase mFurtherGUI = null;
    public string mStyle = null;

    GUIMyBox mMessageBox = null;

    private static float mTimeLastMessage = 0;

    override protected void BeforeSceneLoad()
    {
        mMessageBox = null;
        mStyle = null;
        mFurtherGUI = null;
    }

    override protected void Awake() {}

    override protected void Start()
    {
        StartCoroutine(Show());
    }

    protected IEnumerator Show()
    {
        // If the last message ends at 10 s and this one starts at 8 s with mTime 3, it waits 2 s
        // and its deadline becomes 13 s.
        if (mTimeLastMessage > Time.realtimeSinceStartup)
        {
            float waitTime = mTimeLastMessage - Time.realtimeSinceStartup;
            mTime += Time.realtimeSinceStartup + waitTime;
            mTimeLastMessage = mTime;
            yield return new WaitForSeconds(waitTime);
        }
        else
        {
            mTime += Time.realtimeSinceStartup;
            mTimeLastMessage = mTime;
        }

        // Creating the box only after the wait keeps OnGUI from drawing anything while the message
        // is queued.
        if (mStyle == null)
        {
            mMessageBox = new GUIMyBox(MyConst.MF_POPUP_SMALL_RECT, mText);
        }
        else
        {
            mMessageBox = new GUIMyBox(MyConst.MF_POPUP_SMALL_RECT, mText, mStyle);
        }
    }

    override protected void Update()
    {
        if (mTime <= Time.realtimeSinceStartup)
        {
            Destroy(gameObject);
        }
    }

    override protected void OnGUI()
    {
        if (mMessageBox != null)
        {
            base.OnGUI();

            // A very low depth draws this box in front of other GUI.
            GUI.depth = -999;
            mMessageBox.Draw(this);
            if (mFurtherGUI != null)
            {
                mFurtherGUI.Draw(this);
            }
        }
    }
}
