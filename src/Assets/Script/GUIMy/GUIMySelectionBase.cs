/*
 * Base for a selector that moves an index between 0 and MaxIndex with two arrow buttons and
 * horizontal one-finger swipes. Subclasses provide the index limit and rects, and must call
 * InitSelectedButtons before Draw uses the buttons. UpdateSelectedButtons keeps the arrows'
 * enabled state in line with m_selectedIndex. Swipes move the selection only if Draw ran within
 * the last frame. A fractional remainder is carried between gesture events and decays once swiping
 * stops.
 */
using UnityEngine;

public abstract class GUIMySelectionBase : GUIMyElementBase {
    
    protected GUIMyButton m_leftBtn;
    protected GUIMyButton m_rightBtn;
    /// <summary>
    /// Starts at 1 and is kept within 0..MaxIndex by every change below.
    /// </summary>
    protected int m_selectedIndex = 1;

    /// <summary>
    /// Holds the fractional swipe not yet applied as an index step; the counter tracks frames since
    /// the last swipe event.
    /// </summary>
    protected float m_bufferedSwipeDelta = 0;
    protected int m_bufferedSwipeDeltaFrameCounter = 0;
    /// <summary>
    /// Starts at -5 so that gestures arriving before the first Draw are ignored.
    /// </summary>
    private int m_lastDrawFrame = -5;


    protected abstract int MaxIndex { get; }
    protected abstract Rect SelectionRect { get; }
    protected abstract Rect SwipeRect { get; }
    protected abstract float SwipeSpeed { get; }


    public GUIMySelectionBase() {
        
        TG_TouchGestures.Instance.EnableGesture(TG_ETouchGestureType.PRESS_1_FINGER);
        // The handler stays subscribed until a gesture arrives outside the Menu scene.
        TG_TouchGestures.Instance.OnGestureDetected += OnTouchGestureDetected;
    }


    #region GUIElement implementation

    override public void Draw(GUIMyISoundHandler pSound) {

        m_bufferedSwipeDeltaFrameCounter++;

        // After 15 frames without a swipe, the buffer shrinks by a factor of 1 - 10*dt, with dt
        // clamped to 0.1. At dt = 0.0167 it loses about 17% per frame; at dt of 0.1 or more it
        // becomes zero.
        if (m_bufferedSwipeDeltaFrameCounter > 15) {
            m_bufferedSwipeDelta *= 1 - 10 * Mathf.Clamp(Time.deltaTime, 0, 0.1f);
        }


        m_lastDrawFrame = Time.frameCount;

        m_leftBtn.Draw(pSound);
        m_rightBtn.Draw(pSound);
    }

    #endregion


    #region Protected methods

    virtual protected void UpdateSelectedButtons() {

        if (m_leftBtn != null) {
            m_leftBtn.isActive = (m_selectedIndex > 0);
            m_leftBtn.color = m_leftBtn.isActive ? Color.white : MyConst.DISABLED_COLOR;
        }

        if (m_rightBtn != null) {
            m_rightBtn.isActive = (m_selectedIndex < MaxIndex);
            m_rightBtn.color = m_rightBtn.isActive ? Color.white : MyConst.DISABLED_COLOR;
        }
    }


    protected void InitSelectedButtons() {

        var selectionRect = SelectionRect;
        // The left arrow sits 47.5 left of the selection's left edge and 47.5 above its vertical
        // center. The right arrow copies it with x moved to xMax - 47.5.
        var leftBtnRect = new Rect(selectionRect.xMin - 47.5f, selectionRect.center.y - 47.5f, MyConst.BTN_SIZE_CIRCLE, MyConst.BTN_SIZE_CIRCLE);
        var rightBtnRect = new Rect(leftBtnRect);
        rightBtnRect.x = selectionRect.xMax - 47.5f;

        m_leftBtn = new GUIMyButton(leftBtnRect, string.Empty, delegate {
            m_selectedIndex = Mathf.Max(0, m_selectedIndex - 1);
            UpdateSelectedButtons();
        }, true, "v3_btn_left");

        m_rightBtn = new GUIMyButton(rightBtnRect, string.Empty, delegate {
            m_selectedIndex = Mathf.Min(MaxIndex, m_selectedIndex + 1);
            UpdateSelectedButtons();
        }, true, "v3_btn_right");
    }

    #endregion


    #region Private methods

    private void OnTouchGestureDetected(object p_object, TG_TouchGestureEventArgs p_args) {

        //---Destroy if wrong scene
        if (Application.loadedLevelName != "Menu") {
            TG_TouchGestures.Instance.OnGestureDetected -= OnTouchGestureDetected;
            return;
        }


        // Both the current and the starting touch positions must lie inside SwipeRect.
        if (p_args.Type == TG_ETouchGestureType.PRESS_1_FINGER && GUIMySound.IsTouchOverRect(SwipeRect, p_args.Position) && GUIMySound.IsTouchOverRect(SwipeRect, p_args.InitialPosition)) {

            //---Reset buffer if still swiping
            m_bufferedSwipeDeltaFrameCounter = 0;

            // Ignores swipes unless the selector was drawn this frame or the previous one.
            if (Time.frameCount - m_lastDrawFrame < 2) {

                //---Add buffered fraction
                float change = (p_args.Delta.x / Screen.width * SwipeSpeed) + m_bufferedSwipeDelta;

                //---Reset buffer
                m_bufferedSwipeDelta = 0;

                //---Round so far
                int intChange = Mathf.RoundToInt(change);

                //---Move away fraction after the floating point and store it
                m_bufferedSwipeDelta = change - intChange;

                //---Limit change
                intChange = Mathf.Clamp(intChange, -3, 3);


                // The change is subtracted, so a rightward swipe (positive delta) lowers the
                // index.
                m_selectedIndex = Mathf.Max(0, Mathf.Min(MaxIndex, m_selectedIndex - intChange));
                UpdateSelectedButtons();
            }
        }
    }

    #endregion
}
