/*
 * Holds one level's play result and decides medals. BeforeLoadLevel sets the mode and StartLevel
 * sets the gold targets and forces a chosen ghost. The caller then fills Score, Time and
 * IsLevelFinished. EndLevel derives the bronze and silver targets from gold, flags earned medals
 * and, by comparing with the stored medal count, new ones, then calls the callback.
 */
using UnityEngine;


public class GUILevelAchievements
{
	//-------------------------------------------------------------------------------------------------------------------
	#region delegates

	public delegate void LevelFinishedCallback(GUILevelAchievements p_achievements);

	#endregion
	//-------------------------------------------------------------------------------------------------------------------
	#region members

	float						m_goldTime;
	/// <summary>
	/// Gold target from StartLevel; the bronze and silver scores are derived from it.
	/// </summary>
	int							m_goldScore;

	/// <summary>
	/// -1 means no specific ghost score is set.
	/// </summary>
	int							m_ghostScore	= -1;

	LevelFinishedCallback		m_onLevelFinished;

	#endregion
	//-------------------------------------------------------------------------------------------------------------------
	#region constructor

	public GUILevelAchievements(string p_levelName, LevelFinishedCallback p_onLevelFinished)
	{
		m_levelName = p_levelName;
		// A null callback leaves the delegate null, and EndLevel then logs an error.
		m_onLevelFinished += p_onLevelFinished;
	}

	#endregion
	//-------------------------------------------------------------------------------------------------------------------
	#region methods

	public static int GetBronzeScore(int p_goldScore)
	{
		// Truncates to an int: gold 1000 gives 150, and gold 10 gives 1.
		return (int)(p_goldScore * 0.15f);
	}


	public static int GetSilverScore(int p_goldScore)
	{
		// Gold 1000 gives 500.
		return (int)(p_goldScore * 0.5f);
	}


	public static float GetBronzeTime(float p_goldTime)
	{
		// Times are better when lower, so bronze allows three times gold: 60 s gives 180 s.
		return (p_goldTime * 3.0f);
	}


	public static float GetSilverTime(float p_goldTime)
	{
		// Gold 60 s gives 90 s.
		return (p_goldTime * 1.5f);
	}


	public LevelLoader.GUIType GuiType
	{
		get { return m_guiType; }
	}
	
	
	public bool IsNewBronzeMedal
	{
		get { return m_isNewBronzeMedal; }
	}
	
	
	public bool IsNewSilverMedal
	{
		get { return m_isNewSilverMedal; }
	}
	
	
	public bool IsNewGoldMedal
	{
		get { return m_isNewGoldMedal; }
	}
	
	
	public bool IsBronzeMedal
	{
		get { return m_isBronzeMedal; }
	}
	
	
	public bool IsSilverMedal
	{
		get { return m_isSilverMedal; }
	}
	
	
	public bool IsGoldMedal
	{
		get { return m_isGoldMedal; }
	}
	
	
	public bool IsComplete
	{
		get { return m_isComplete; }
	}


	public string LevelName
	{
		get { return m_levelName; }
	}


	public int BronzeScore
	{
		get { return GetBronzeScore(m_goldScore); }
	}
	
	
	public int SilverScore
	{
		get { return GetSilverScore(m_goldScore); }
	}
	
	
	public int GoldScore
	{
		get { return m_goldScore; }
	}
	
	
	public float BronzeTime
	{
		get { return GetBronzeTime(m_goldTime); }
	}
	
	
	public float SilverTime
	{
		get { return GetSilverTime(m_goldTime); }
	}
	
	
	public float GoldTime
	{
		get { return m_goldTime; }
	}


	public bool IsSpecificGhostSet
	{
		// Any one of the three ghost values marks a specific ghost.
		get { return m_ghostScore != -1 || m_ghost != null || m_ghostText != null; }
	}


	public GUIMyControlsAnim ControlsToShow
	{
		get { return m_controlsToShow; }
		set { m_controlsToShow = value; }
	}


	public bool IsRestarted
	{
		get { return m_isRestarted; }
	}


	public bool IsLevelFinished
	{
		get { return m_isLevelFinished; }
		set { m_isLevelFinished = value; }
	}


	public int ScoreWithoutTimeBonus
	{
		get { return m_scoreWithoutTimeBonus; }
		set { m_scoreWithoutTimeBonus = value; }
	}


	public int Score
	{
		get { return m_score; }
		set { m_score = value; }
	}


	public float Time
	{
		get { return m_time; }
		set { m_time = value; }
	}


	public string Tag
	{
		get { return m_tag; }
		set { m_tag = value; }
	}


	public void RestartLevel()
	{
		// Clears the finished flag and the medal flags only; score, time, completion and ghost
		// settings stay as they are.
		m_isLevelFinished = false;
		m_isRestarted = true;
		
		m_isNewBronzeMedal = false;
		m_isNewSilverMedal = false;
		m_isNewGoldMedal = false;
		
		m_isBronzeMedal = false;
		m_isSilverMedal = false;
		m_isGoldMedal = false;
	}


	public void SetSpecificGhost(int p_ghostScore, string p_ghost, string p_ghostText)
	{
		m_ghostScore = p_ghostScore;
		m_ghost = p_ghost;
		m_ghostText = p_ghostText;
	}


	/// <summary>
	/// prepare level to start: init
	/// </summary>
	public void BeforeLoadLevel(LevelLoader.GUIType p_guiType)
	{
		// EndLevel branches on this mode and builds the highscore table name from it, so it must
		// be set first.
		m_guiType = p_guiType;
	}


	public void StartLevel(float p_goldTime, int p_goldScore)
	{
		m_goldTime = p_goldTime;
		m_goldScore = p_goldScore;

		// set ghost if one

		if (IsSpecificGhostSet)
		{
			// The forced ghost uses the local category, the PC platform, the current highscores
			// table and the stored ghost values.
			ForcedGhostData fgd = new ForcedGhostData(GhostData.Category.LOCAL, UtilityGhost.GetHighscoresTableName(), m_ghostText, m_ghostScore, MyConst.Platform.PC);
			fgd.Force(m_ghost);
			UtilityGhost.ForceGhost(fgd);
		}
	}


	/// <summary>
	/// level definitively finished
	/// </summary>
	public void EndLevel()
	{
		// Does nothing unless the caller has set IsLevelFinished.
		if (m_isLevelFinished)
		{
			// bronze, silver and gold medal

			string table = DatabaseHelper.GetHighscoreTableName(LevelName, m_guiType);
			// A medal counts as new when this stored value is below its rank: 1 bronze, 2 silver,
			// 3 gold.
			int medals = DB.GetInt(DBVars.Medals(table));

			if (m_guiType == LevelLoader.GUIType.TRICK)
			{
				// Higher scores are better, and each met threshold sets its own medal: with gold
				// 1000, a score of 600 earns bronze and silver.
				if (Score >= BronzeScore)
				{
					m_isBronzeMedal = true;
					
					if (medals < 1)
					{
						m_isNewBronzeMedal = true;
					}
				}
				
				if (Score >= SilverScore)
				{
					m_isSilverMedal = true;
					
					if (medals < 2)
					{
						m_isNewSilverMedal = true;
					}
				}
				
				if (Score >= GoldScore)
				{
					m_isGoldMedal = true;
					
					if (medals < 3)
					{
						m_isNewGoldMedal = true;
					}
				}
			}
			else if (m_guiType == LevelLoader.GUIType.RACE)
			{
				// Floored time is compared with the targets: with gold 60, a time of 90.9 floors
				// to 90 and earns silver and bronze.
				float time = Mathf.Floor(Time);
				
				if (time <= BronzeTime)
				{
					m_isBronzeMedal = true;
					
					if (medals < 1)
					{
						m_isNewBronzeMedal = true;
					}
				}
				
				if (time <= SilverTime)
				{
					m_isSilverMedal = true;
					
					if (medals < 2)
					{
						m_isNewSilverMedal = true;
					}
				}
				
				if (time <= GoldTime)
				{
					m_isGoldMedal = true;
					
					if (medals < 3)
					{
						m_isNewGoldMedal = true;
					}
				}
			}
			
			// info to requesting classes
			
			if (m_onLevelFinished != null)
			{
				// The callback runs before IsComplete is set, so it still reads false there.
				m_onLevelFinished(this);
			}
			else
			{
				Debug.LogError("GUILevelAchievements: m_onLevelFinished is null!");
			}
			
			m_isComplete = true;
		}
	}

	#endregion
	//-------------------------------------------------------------------------------------------------------------------
	#region properties

	bool						m_isNewBronzeMedal;

	bool						m_isNewSilverMedal;

	bool						m_isNewGoldMedal;

	bool						m_isBronzeMedal;

	bool						m_isSilverMedal;

	bool						m_isGoldMedal;

	bool						m_isComplete;

	string						m_levelName;

	string						m_ghost;

	string						m_ghostText;

	GUIMyControlsAnim			m_controlsToShow;

	bool						m_isRestarted;

	bool						m_isLevelFinished;

	int							m_scoreWithoutTimeBonus;

	int							m_score;

	float						m_time;

	string						m_tag;

	LevelLoader.GUIType			m_guiType;

	#endregion
	//-------------------------------------------------------------------------------------------------------------------
}
