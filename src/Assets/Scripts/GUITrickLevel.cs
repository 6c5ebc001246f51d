/*
 * Runs a timed trick level. Tricks report a running total through the static ReportScore, and each
 * Update copies it into the instance score, drives the countdown timer and the score display, and
 * shows the end popup once the level is finished. OnLevelEnd freezes the finish time, fills in the
 * achievements and grants XP once. The final score adds a bonus that falls linearly from five
 * times the base score at time zero to nothing at the time limit.
 */
using UnityEngine;

public class GUITrickLevel : GUILevelBase
{
	private const float MAX_TIME_MULTIPLIER = 5f;

	private static int s_lastScore;

	private static int s_score;

	private static string s_latestTrick;

	private bool m_lastScoreReportFramePassed;

	private static int s_latestTrickScore;

	private static int s_bestTrickScore;

	private bool m_isTimeOut;

	private float m_finishTime = -1f;

	private GUIMyTimer m_timer;

	private GUIMyTrickScore m_scoreGUI;

	private int m_score;

	private int m_levelXP = -1;

	private bool m_isLevelEndDialogsShown;

	private GameObject m_player;

	private static float s_lastScoreReportTime = -100f;

	private static string s_bestTrick = string.Empty;

	protected override bool isTrickLevel
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// pScore is the running total, so the latest trick's worth is the difference from the previous
	/// report: a report of 500 after 200 credits 300. The best trick is replaced only by a strictly
	/// higher single-trick value.
	/// </summary>
	public static void ReportScore(int pScore, string pLatestTrick)
	{
		s_latestTrickScore = pScore - s_lastScore;
		if (s_latestTrickScore > s_bestTrickScore)
		{
			s_bestTrickScore = s_latestTrickScore;
			s_bestTrick = pLatestTrick;
		}
		s_lastScore = pScore;
		s_score = pScore;
		s_latestTrick = pLatestTrick;
		s_lastScoreReportTime = Time.realtimeSinceStartup;
	}

	protected override void OnLevelEnd()
	{
		m_forcePause = true;
		m_finishTime = Time.timeSinceLevelLoad;
		updateScore();
		if (s_levelAchievements != null)
		{
			s_levelAchievements.Time = m_finishTime;
			s_levelAchievements.ScoreWithoutTimeBonus = m_score;
			s_levelAchievements.Score = getScoreWithTimeBonus();
			A_Analytics.Instance.LogEvent("map", "name", s_levelAchievements.LevelName, "char", DB.GetInt(DBVars.CharacterID), "milli", Mathf.RoundToInt(s_levelAchievements.Time * 1000f), "score", s_levelAchievements.Score);
		}
		// m_levelXP starts at -1, so XP is computed and rewarded only on the first call; later
		// calls leave it unchanged.
		if (m_levelXP != -1)
		{
			return;
		}
		if (IsLevelFileHashValid)
		{
			int scoreWithTimeBonus = getScoreWithTimeBonus();
			m_levelXP = 50 + UtilityRPG.ScoreToXP(scoreWithTimeBonus);
			PlayerLevel.RewardXP(m_levelXP);
		}
		else
		{
			m_levelXP = 0;
		}
	}

	protected override void Start()
	{
		base.Start();
		m_timer = new GUIMyTimer(MyConst.Rects.TIMER, LevelTime);
		m_scoreGUI = new GUIMyTrickScore(gameObject.GetComponentInChildren<Light>().GetComponent<AudioSource>(), GetComponent<AudioSource>());
	}

	protected override void Update()
	{
		base.Update();
		updateScore();
		// This flag is set after updateScore in the same frame, so the first Update after a finish
		// or time-out still copies the reported score, and later frames keep it frozen.
		if (m_isTimeOut || s_isLevelFinished)
		{
			m_lastScoreReportFramePassed = true;
		}
		if (!m_isLevelEndDialogsShown && s_isLevelFinished)
		{
			m_isLevelEndDialogsShown = true;
			int scoreWithTimeBonus = getScoreWithTimeBonus();
			// The multiplier is recovered as final score over base score. Finishing at 30 s of 120
			// with 1000 points gives 4750 in total and a 3750 bonus, which leaves 1000 as the base
			// and shows 4.75.
			float multiplier = scoreWithTimeBonus - getTimeBonus();
			if (multiplier != 0f)
			{
				multiplier = scoreWithTimeBonus / multiplier;
			}
			string text = "Rest time: " + UtilityGUI.FormatTimeString(LevelTime - m_finishTime) + " -> multiplier: " + ((multiplier != 0f) ? multiplier.ToString("n2") : "-") + "\n=> bonus: " + getTimeBonus() + " points";
			if (s_bestTrick != string.Empty)
			{
				text = text + "\n\nBest trick: " + s_bestTrick;
				text = text + "\nBy score: " + s_bestTrickScore;
			}
			ShowLevelEndPopup(m_levelXP, UtilityGUI.FormatBigNumber(scoreWithTimeBonus), "score:", text, scoreWithTimeBonus);
		}
		float elapsedTime = Time.timeSinceLevelLoad;
		if (s_isLevelFinished)
		{
			m_timer.TimerState = GUIMyTimer.State.FINISHED;
			elapsedTime = m_finishTime;
		}
		// Past the limit, the shown time is pinned just over it, so the timer reads a small
		// negative value. Otherwise the timer turns yellow after half and red after three quarters
		// of LevelTime.
		if (elapsedTime > LevelTime)
		{
			m_timer.TimerState = GUIMyTimer.State.TIME_OUT;
			elapsedTime = LevelTime + 0.015f;
			m_isTimeOut = true;
			GUILevelBase.SetLevelFailed("Time Out!");
			m_forcePause = true;
		}
		else if (elapsedTime > 0.75 * LevelTime)
		{
			m_timer.TimerState = GUIMyTimer.State.RED;
		}
		else if (elapsedTime > 0.5 * LevelTime)
		{
			m_timer.TimerState = GUIMyTimer.State.YELLOW;
		}
		if (LevelTime >= elapsedTime)
		{
			m_timer.SetTime(LevelTime - elapsedTime);
		}
		else
		{
			m_timer.SetTime(elapsedTime - LevelTime);
			m_timer.text = "-" + m_timer.text;
		}
		vrUI.Instance.SetTimeString(m_timer.text);
		if (m_scoreGUI != null)
		{
			m_scoreGUI.UpdateScore();
			vrUI.Instance.SetScoreString(m_scoreGUI.ShowScore.ToString());
		}
		// After a finish or time-out, the score element is removed from the window and nulled, so
		// both score blocks skip it from then on.
		if (m_scoreGUI != null)
		{
			if (!m_isTimeOut && !s_isLevelFinished)
			{
				m_scoreGUI.Score = getScoreWithTimeBonus();
				m_scoreGUI.m_lastScoreReportTime = s_lastScoreReportTime;
				m_scoreGUI.m_latestTrick = s_latestTrick;
			}
			else
			{
				m_levelWindow.RemoveElement(m_scoreGUI);
				m_scoreGUI = null;
			}
		}
	}

	public override void OnLevelWasLoaded(int level)
	{
		base.OnLevelWasLoaded(level);
		// The score fields are static and outlive the level object, so they are cleared on each
		// load.
		s_lastScoreReportTime = 0f;
		s_lastScore = 0;
		s_score = 0;
		s_latestTrick = null;
		s_bestTrickScore = 0;
		s_bestTrick = string.Empty;
	}

	private void updateScore()
	{
		if (!m_isTimeOut && !s_isLevelFinished)
		{
			m_score = s_score;
		}
		else if (!m_lastScoreReportFramePassed)
		{
			m_score = s_score;
		}
	}

	private int getTimeBonus()
	{
		return (int)((1f - m_finishTime / LevelTime) * MAX_TIME_MULTIPLIER * m_score);
	}

	private int getScoreWithTimeBonus()
	{
		if (s_isLevelFinished)
		{
			return GetScoreWithTimeBonus(m_finishTime, LevelTime, m_score);
		}
		return m_score;
	}

	/// <summary>
	/// Adds (1 − finish/level) × 5 × base to the base score: 1000 points at 30 s of 120 give 3750 +
	/// 1000 = 4750. Finishing exactly at the limit returns just the base score.
	/// </summary>
	public static int GetScoreWithTimeBonus(float p_finishTime, float p_levelTime, float p_scoreWithoutTimeBonus)
	{
		return (int)((1f - p_finishTime / p_levelTime) * MAX_TIME_MULTIPLIER * p_scoreWithoutTimeBonus + p_scoreWithoutTimeBonus);
	}
}
