/*
 * Shows a formatted time in a box whose style follows the timer state. RED, YELLOW, FINISHED and
 * TIME_OUT each have their own style, while NORMAL falls back to v3_timer.
 */
using UnityEngine;

public class GUIMyTimer : GUIMyBox {
    
    public enum State { RED, YELLOW, NORMAL, FINISHED, TIME_OUT }
    private State m_state = State.NORMAL;

    public GUIMyTimer(Rect rect, float currTime) : base(rect, UtilityGUI.FormatTimeString(currTime)) {
        style = getStyle();
    }

    public State TimerState {
        get { return m_state; }
        set {
            m_state = value;
            // The style is reassigned on every set, even when the state is unchanged.
            style = getStyle();
        }
    }

    public void SetTime(float currTime) {
        // Only the text changes here; the look changes only through TimerState.
        text = UtilityGUI.FormatTimeString(currTime);
    }

    private string getStyle() {
        switch (m_state) {
            case State.RED:
                return "v3_timer_red";
            case State.YELLOW:
                return "v3_timer_yellow";
            case State.FINISHED:
                return "v3_timer_finished";
            case State.TIME_OUT:
                return "v3_timer_timeout";
        }

        return "v3_timer";
    }
}
