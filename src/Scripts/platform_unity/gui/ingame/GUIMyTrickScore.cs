/*
 * Draws an in-game trick score that counts up toward the real score, pulses in size when a score
 * is reported, and pops up a praise word when one score change is large. Setting Score records the
 * jump and may pick a comment. DrawActive calls UpdateScore on each GUI pass, then scales the
 * score and comment labels with animation curves around fixed anchor points. UpdateScore runs at
 * most once per frame and measures its own real-time delta. It also drives a ticking sound and a
 * louder looping sound whose volume fades once the counter catches up.
 */
using UnityEngine;

public class GUIMyTrickScore : GUIMyElement
{
    private const float BLINK_TIME = 0.4f;
    /// <summary>
    /// Points per real second that the displayed counter climbs; at 60 fps one frame adds
    /// (int)(2500 * 0.0167) = 41 points.
    /// </summary>
    private const float SCORE_COUNTER_SPEED = 2500f;
    private const float COMMENT_TIME = 2f;

    public string m_latestTrick;
    public float m_lastScoreReportTime;

    private int m_oldScore; // So the comments don't show when score decreases.
    private int m_score;
    /// <summary>
    /// -1 means no comment is showing; otherwise it indexes m_comments.
    /// </summary>
    private int m_commentIndex = -1;
    private float m_lastCommentTime;

    private AudioSource m_soundSourceScoreHard;
    private AudioSource m_soundSource;
    private float m_lastScoreCountSoundTime;
    /// <summary>
    /// Eight entries, indexed 0 to 7 to match the values getScoreCommentIndex returns.
    /// </summary>
    private string[] m_comments = new string[] {"Good", "Great", "Impressive", "Awesome", "Outstanding", "Incredible", "Masterful", "Better than Chuck Norris"};
    private int m_showScore;
    private float m_lastRealTime;
    private float m_realDeltaTime;
    private bool m_isFirstFrame = true;

    private int m_updateOnceFrameCount;

    private AnimationCurve m_scoreScaleCurve;
    private AnimationCurve m_commentScaleCurve;

    public GUIMyTrickScore(AudioSource pSoundSourceScoreHard, AudioSource pSoundSource) : base(MyConst.Rects.SCORE, string.Empty, true)
    {
        m_soundSourceScoreHard = pSoundSourceScoreHard;
        m_soundSource = pSoundSource;

        m_scoreScaleCurve = new AnimationCurve();
        m_scoreScaleCurve.AddKey(0f, 1f);
        // Score pulse rises to 3.5x at 0.08 s, dips to 0.85x at 0.32 s and settles at 1x at 0.4 s.
        m_scoreScaleCurve.AddKey(BLINK_TIME * 0.2f, 3.5f);
        m_scoreScaleCurve.AddKey(BLINK_TIME * 0.8f, 0.85f);
        m_scoreScaleCurve.AddKey(BLINK_TIME * 1f, 1f);

        m_commentScaleCurve = new AnimationCurve();
        // Comment pops from zero size, overshoots to 2x at 0.25 s, then eases to 1x by
        // COMMENT_TIME.
        m_commentScaleCurve.AddKey(0f, 0f);
        m_commentScaleCurve.AddKey(0.25f, 2f);
        m_commentScaleCurve.AddKey(0.6f, 1.1f);
        m_commentScaleCurve.AddKey(COMMENT_TIME, 1f);
    }

    public int Score
    {
        get
        {
            return m_score;
        }
        set
        {
            m_oldScore = m_score;
            m_score = value;

            if (m_oldScore != m_score)
            {
                // Update comment?
                int commentIndex = getScoreCommentIndex();
                // Only a higher tier replaces a showing comment. A smaller jump leaves the current
                // comment and its timer untouched until DrawActive resets the index to -1.
                if (commentIndex != -1 && m_commentIndex < commentIndex)
                {
                    m_commentIndex = commentIndex;
                    m_lastCommentTime = Time.realtimeSinceStartup;
                }
            }
        }
    }

    public int ShowScore
    {
        get
        {
            return m_showScore;
        }
    }

    public override void DrawActive(GUIMyISoundHandler pSound)
    {
        UpdateScore();

        if (m_isFirstFrame)
        {
            m_isFirstFrame = false;
            // On the first pass only, blank labels are drawn once in each style before any real
            // text.
            GUI.Label(MyConst.Rects.TRICK_NAME, " ", "v3_trick_name");
            GUI.Label(MyConst.Rects.SCORE, " ", "v3_trick_score_highlighted");
            GUI.Label(MyConst.Rects.SCORE, " ", "v3_trick_score");
            GUI.Label(MyConst.MF_POPUP_SMALL_RECT, " ", "v3_trick_comment");
        }

        if (m_latestTrick != null)
        {
            GUI.Label(MyConst.Rects.TRICK_NAME, m_latestTrick, "v3_trick_name");
        }

        Matrix4x4 savedMatrix = GUI.matrix;

        // m_lastScoreReportTime is a public field set by callers; the pulse lasts BLINK_TIME after
        // it.
        if (m_lastScoreReportTime + BLINK_TIME > Time.realtimeSinceStartup)
        {
            float scaleInc = m_scoreScaleCurve.Evaluate(Time.realtimeSinceStartup - m_lastScoreReportTime);
            // The pivot is the bottom centre of the score rect, so translate, scale and translate
            // back make the label grow from that point.
            Matrix4x4 translateMatrix = Matrix4x4.TRS(new Vector3(MyConst.Rects.SCORE.center.x, MyConst.Rects.SCORE.yMax, 0), Quaternion.identity, Vector3.one);

            Matrix4x4 scaleMatrix = translateMatrix * Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one * scaleInc) * translateMatrix.inverse;
            // Multiplied into the caller's matrix; savedMatrix restores it at the end.
            GUI.matrix *= scaleMatrix;
        }

        if (m_showScore != 0)
        {
            // Uses the highlighted style while the counter is still catching up to m_score.
            GUI.Label(MyConst.Rects.SCORE, m_showScore.ToString(), m_showScore != m_score ? "v3_trick_score_highlighted" : "v3_trick_score");
        }

        if (m_commentIndex != -1)
        {
            if (Time.realtimeSinceStartup - m_lastCommentTime < COMMENT_TIME)
            {
                // Pushing the start time back shortens lower tiers. Index 0 loses 0.7 * deltaTime
                // per frame, while index 7 loses nothing.
                m_lastCommentTime -= Time.deltaTime * (7 - m_commentIndex) * 0.1f;
                // Tier size factor (index + 10) / 17: index 0 gives about 0.59, index 7 gives 1.
                float scaleInc = m_commentScaleCurve.Evaluate(Time.realtimeSinceStartup - m_lastCommentTime) * (m_commentIndex + 10) / 17;
                Matrix4x4 translateMatrix = Matrix4x4.TRS(new Vector3(MyConst.MF_POPUP_SMALL_RECT.center.x, MyConst.MF_POPUP_SMALL_RECT.center.y, 0), Quaternion.identity, Vector3.one);

                Matrix4x4 scaleMatrix = translateMatrix * Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one * scaleInc) * translateMatrix.inverse;
                // Built from savedMatrix, so the comment ignores the score pulse scale.
                GUI.matrix = savedMatrix * scaleMatrix;

                GUI.Label(MyConst.MF_POPUP_SMALL_RECT, m_comments[m_commentIndex], "v3_trick_comment");
            }
            else
            {
                // Clearing the index lets later, smaller jumps show a comment again.
                m_commentIndex = -1;
            }
        }

        GUI.matrix = savedMatrix;
    }

    public void UpdateScore()
    {
        // Note:
        // This method can be called from multiple places and time.deltaTime isn't updated between them.
        // To avoid non stable dt used for interpolation, we save which frame dt is synced with, and skip
        // repeating this method with stale dt (real time elapsed for this frame) until next frame.

        if (m_updateOnceFrameCount == Time.frameCount)
        {
            return;
        }
        m_updateOnceFrameCount = Time.frameCount;

        m_realDeltaTime = Time.realtimeSinceStartup - m_lastRealTime;
        // On the first call m_lastRealTime is 0, so without this clamp the delta would be the
        // whole time since startup.
        m_realDeltaTime = Mathf.Min(m_realDeltaTime, Time.maximumDeltaTime); // Just in case.

        m_lastRealTime = Time.realtimeSinceStartup;

        // Also covers a lower score: the counter snaps straight down.
        if (m_showScore + (int)(SCORE_COUNTER_SPEED * m_realDeltaTime) >= m_score) // Counter done?
        {
            m_showScore = m_score; // Snap to actual score after due to bigger increment than difference.

            if (m_soundSourceScoreHard.isPlaying)
            {
                if (m_soundSourceScoreHard.volume == 0f)
                {
                    m_soundSourceScoreHard.Stop();
                }
                else
                {
                    // Volume is 0.4 minus 0.15 per second since the last tick. After about 2.7 s
                    // it reaches zero, and the next frame stops the source.
                    m_soundSourceScoreHard.volume = BLINK_TIME + (m_lastScoreCountSoundTime - Time.realtimeSinceStartup) * 0.15f;
                }
            }
        }
        else
        {
            m_showScore += (int)(SCORE_COUNTER_SPEED * m_realDeltaTime);

            // Ticks are limited to one every 0.04 s whatever the frame rate.
            if (m_lastScoreCountSoundTime + 0.04f < Time.realtimeSinceStartup)
            {
                m_soundSource.PlayOneShot(MyConst.Sounds.SCORE, 0.085f);
                m_lastScoreCountSoundTime = Time.realtimeSinceStartup;
            }

            // The loud loop starts only while more than 2500 points remain (about one second of
            // counting), and is not restarted while it plays.
            if (m_showScore + 2500 < m_score && !m_soundSourceScoreHard.isPlaying)
            {
                m_soundSourceScoreHard.clip = MyConst.Sounds.SCORE_HARD;
                m_soundSourceScoreHard.Play();
                m_soundSourceScoreHard.volume = 0.25f;
            }
        }
    }

    private int getScoreCommentIndex()
    {
        // Tiers by jump size: a jump of 4000 gives 2 ("Impressive"); below 1000, or a decrease,
        // gives -1.
        int scoreDif = m_score - m_oldScore;

        if (scoreDif < 1000)
        {
            return -1;
        }

        if (scoreDif < 2000)
        {
            return 0;
        }

        if (scoreDif < 3500)
        {
            return 1;
        }

        if (scoreDif < 5500)
        {
            return 2;
        }

        if (scoreDif < 8000)
        {
            return 3;
        }

        if (scoreDif < 11000)
        {
            return 4;
        }

        if (scoreDif < 14500)
        {
            return 5;
        }

        if (scoreDif < 18000)
        {
            return 6;
        }

        return 7;
    }
}
