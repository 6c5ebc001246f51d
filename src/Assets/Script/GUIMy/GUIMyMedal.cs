/*
 * Shows one medal slot rotated about the slot's centre. It draws a grey star or clock icon, and
 * when a medal was earned, a gold copy waits, flies in along a BezierRects path, takes over from
 * the grey icon, then settles with either a shake or a grow-and-shrink "tada". Each Draw call
 * advances a state machine timed with Time.realtimeSinceStartup, so the timings ignore
 * Time.timeScale. Every phase resets m_startTime when it hands over to the next.
 */
using UnityEngine;

public class GUIMyMedal : GUIMyElementBase {

    private enum AnimState { WAIT, MOVE_IN, FALL_DOWN, BLINK, TADA, FINISHED }

    //---Constants
    private const float WAIT_DURATION = 0.5f;
    private const float MOVE_DURATION = 0.15f;
    private const float FALL_DURATION = 0.4f;
    private const float BLINK_DURATION = 0.5f;
    private const float TADA_DURATION = 1.25f;

    //---Members
    private Texture2D m_goldTex;
    private Texture2D m_greyTex;
    private BezierRects m_animatedRect;
    private GUIMyIcon m_medalIconAnimated;
    private GUIMyIcon m_medalIcon;
    private Matrix4x4 m_guiMatrix;

    private AnimState m_state;
    private float m_startTime;
    private bool m_isTaDa;


    public GUIMyMedal(Rect p_endRect, float p_rotation, LevelLoader.GUIType p_levelType, bool p_isMedal, float p_timeOffset, bool p_isTaDa) {

        m_isTaDa = p_isTaDa;

        //---Build GUI matrix
        m_guiMatrix = Matrix4x4.TRS(new Vector3(p_endRect.center.x, p_endRect.center.y), Quaternion.identity, Vector3.one);
        // With the lines on either side, this builds T(centre) * R * T(-centre): a rotation of
        // p_rotation degrees about the z axis through the end rect's centre.
        m_guiMatrix *= Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(Vector3.forward * p_rotation), Vector3.one);
        m_guiMatrix *= Matrix4x4.TRS(-new Vector3(p_endRect.center.x, p_endRect.center.y), Quaternion.identity, Vector3.one);

        SetMedalTextures(p_levelType);

        //---Create icons
        m_medalIcon = new GUIMyIcon(p_endRect, m_greyTex);

        if (p_isMedal) {

            //---Start animation
            m_state = AnimState.WAIT;

            //---Create icon
            var width = MyConst.SCREEN_HEIGHT * 0.5f;
            // The gold icon is half a screen height square and starts wholly left of the screen
            // edge, with its top at 75% of screen height.
            var animRect = new Rect(-width * 1.5f, MyConst.SCREEN_HEIGHT - width * 0.5f, width, width);
            m_medalIconAnimated = new GUIMyIcon(animRect, m_goldTex);

            //---Create rect
            var p1 = new Vector3(animRect.center.x, animRect.center.y, width / p_endRect.width);
            var p2 = new Vector3(p_endRect.center.x, p_endRect.center.y, p1.z * 1.5f);
            var p3 = new Vector3(p2.x + 47.5f, p2.y + 95, (p2.z + 1) * 0.5f);
            var p4 = new Vector3(p_endRect.center.x, p_endRect.center.y, 1);
            m_animatedRect = new BezierRects(p_endRect, p1, p2, p3, p4);

        } else {

            //---Start animation
            m_state = AnimState.FINISHED;
        }
        // The offset pushes the start time forward, so WAIT lasts p_timeOffset + 0.5 s in total.
        m_startTime = Time.realtimeSinceStartup + p_timeOffset;
    }


    #region GUIElement implementation

    override public void Draw(GUIMyISoundHandler pSound) {

        //---Set GUI matrix offset
        Matrix4x4 storedMatrix = GUI.matrix;
        // The rotation is multiplied onto the current matrix and restored after drawing, so it
        // affects only this medal's icons.
        GUI.matrix *= m_guiMatrix;

        m_medalIcon.Draw(pSound);
        HandleAnimState(pSound);

        // This is null for non-medal slots, and also after FALL_DOWN hands the gold icon over to
        // m_medalIcon.
        if (m_medalIconAnimated != null) {
            m_medalIconAnimated.Draw(pSound);
        }

        //---Reset GUI matrix
        GUI.matrix = storedMatrix;
    }

    #endregion


    #region Private methods

    private void SetMedalTextures(LevelLoader.GUIType p_levelType) {

        if (p_levelType == LevelLoader.GUIType.TRICK) {
            m_goldTex = MyConst.Textures.STAR_GOLD;
            m_greyTex = MyConst.Textures.STAR_GREY;
        } else {
            m_goldTex = MyConst.Textures.CLOCK_GOLD;
            m_greyTex = MyConst.Textures.CLOCK_GREY;
        }
    }


    private void HandleAnimState(GUIMyISoundHandler pSound) {
        if (m_state == AnimState.FINISHED) {
            return;
        }


        if (m_state == AnimState.WAIT) {

            if (Time.realtimeSinceStartup - m_startTime >= WAIT_DURATION) {
                pSound.PlayCustomSound(MyConst.Sounds.MEDAL_FALL);
                m_state = AnimState.MOVE_IN;
                m_startTime = Time.realtimeSinceStartup;
            }

        } else if (m_state == AnimState.MOVE_IN) {

            // MOVE_IN covers the first 34% of the curve in 0.15 s.
            var p = (Time.realtimeSinceStartup - m_startTime) / MOVE_DURATION;

            if (p >= 1.0f) {
                m_medalIconAnimated.rect = m_animatedRect.GetRectAtTime(0.34f);
                m_state = AnimState.FALL_DOWN;
                m_startTime = Time.realtimeSinceStartup;
            } else {
                m_medalIconAnimated.rect = m_animatedRect.GetRectAtTime(p * 0.34f);
            }

        } else if (m_state == AnimState.FALL_DOWN) {

            // FALL_DOWN covers the remaining 66% in 0.4 s. For example, 0.2 s in gives t = 0.34 +
            // 0.5 * 0.66 = 0.67.
            var p = (Time.realtimeSinceStartup - m_startTime) / FALL_DURATION;

            if (p >= 1.0f) {
                m_medalIconAnimated.rect = m_animatedRect.GetRectAtTime(1.0f);
                // The gold icon replaces the grey one for good, and from here on only m_medalIcon
                // is drawn.
                m_medalIcon = m_medalIconAnimated;
                m_medalIcon.isAnimated = true;
                m_medalIconAnimated = null;
                m_state = AnimState.BLINK;
                m_startTime = Time.realtimeSinceStartup;
            } else {
                m_medalIconAnimated.rect = m_animatedRect.GetRectAtTime(0.34f + p * 0.66f);
            }

        } else if (m_state == AnimState.BLINK) {

            // With tada enabled, the blink is skipped at once and TADA follows instead.
            if (m_isTaDa || Time.realtimeSinceStartup - m_startTime >= BLINK_DURATION) {
                if (m_isTaDa) {
                    pSound.PlayCustomSound(MyConst.Sounds.TADA);
                }

                // This snaps to the exact rest rect so no jitter offset is left over.
                m_medalIcon.rect = m_animatedRect.GetRectAtTime(1.0f);
                m_state = m_isTaDa ? AnimState.TADA : AnimState.FINISHED;
                m_startTime = Time.realtimeSinceStartup;
            } else {
                var p = (Time.realtimeSinceStartup - m_startTime) / BLINK_DURATION;

                var r = new Rect(m_animatedRect.GetRectAtTime(1));
                var noiseR = new Rect(r);
                // PerlinNoise returns roughly 0 to 1, so each axis shifts by about ±10 px. The
                // jittered rect and the rest rect are passed to UtilityGUI.LerpRect with p rising
                // from 0 to 1.
                noiseR.center += 20 * new Vector2(
                    Mathf.PerlinNoise(Time.realtimeSinceStartup * 16, 1) - 0.5f,
                    Mathf.PerlinNoise(1, Time.realtimeSinceStartup * 16) - 0.5f);

                m_medalIcon.rect = UtilityGUI.LerpRect(noiseR, r, p);
            }

        } else if (m_state == AnimState.TADA) {

            if (Time.realtimeSinceStartup - m_startTime >= TADA_DURATION) {
                m_medalIcon.rect = m_animatedRect.GetRectAtTime(1.0f);
                m_state = AnimState.FINISHED;
            } else {

                var p = (Time.realtimeSinceStartup - m_startTime) / TADA_DURATION;

                // Over the first 60%, p becomes sqrt(p / 0.6), a fast rise to 1. After that it
                // falls linearly back to 0. The size is 1.71x at 30% of the duration and 1.5x at
                // 80%.
                if (p > 0.6f) {
                    p = (1 - p) / 0.4f;
                } else {
                    p *= 1.6666666f;
                    p = Mathf.Sqrt(p);
                }

                var r = new Rect(m_animatedRect.GetRectAtTime(1));
                var scaledR = new Rect(r);
                scaledR.width *= (1 + p);
                scaledR.height *= (1 + p);
                // Re-centring after scaling makes the icon grow about its centre rather than its
                // top-left corner.
                scaledR.center = r.center;

                var noiseR = new Rect(scaledR);
                // The jitter grows with the scale, up to about ±5 px at the peak.
                noiseR.center += p * 10 * new Vector2(
                    Mathf.PerlinNoise(Time.realtimeSinceStartup * 20, 1) - 0.5f,
                    Mathf.PerlinNoise(1, Time.realtimeSinceStartup * 20) - 0.5f);

                m_medalIcon.rect = noiseR;
            }
        }
    }

    #endregion
}
