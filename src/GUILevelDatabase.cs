using System;


/// <summary>
/// The built-in levels in their order of play, the custom (downloaded or edited) levels on demand and what the player has achieved in them.
/// </summary>
public class GUILevelDatabase
{
	//-------------------------------------------------------------------------------------------------------------------
	#region members

	static GUILevelDatabase		s_instance;

	readonly string[]			m_levelNames	= { "level_1", "level_2", "level_3", "level_4" };

	#endregion
	//-------------------------------------------------------------------------------------------------------------------
	#region methods

	public static GUILevelDatabase Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new GUILevelDatabase();
			}
			return s_instance;
		}
	}


	public int LevelCount
	{
		get { return m_levelNames.Length; }
	}


	public string GetLevelName(int p_index)
	{
		return m_levelNames[p_index];
	}


	/// <summary>
	/// index of the built-in level, -1 if it is no built-in level
	/// </summary>
	public int GetLevelIndex(string p_levelName)
	{
		return Array.IndexOf(m_levelNames, p_levelName);
	}


	public bool IsBuiltInLevel(string p_levelName)
	{
		return GetLevelIndex(p_levelName) != -1;
	}


	public GUILevelAchievements[] GetLevels()
	{
		GUILevelAchievements[] levels = new GUILevelAchievements[m_levelNames.Length];
		for (int i = 0; i < levels.Length; i++)
		{
			levels[i] = GetCustomLevel(m_levelNames[i]);
		}
		return levels;
	}


	public bool[] GetLevelIsFinishedStates()
	{
		bool[] states = new bool[m_levelNames.Length];
		for (int i = 0; i < states.Length; i++)
		{
			states[i] = GetCustomLevelIsFinishedState(m_levelNames[i]);
		}
		return states;
	}


	public GUILevelAchievements GetCustomLevel(string p_levelName)
	{
		return new GUILevelAchievements(p_levelName, OnLevelFinished);
	}


	public bool GetCustomLevelIsFinishedState(string p_levelName)
	{
		return DB.GetBool(DBVars.IsLevelFinished(p_levelName));
	}


	/// <summary>
	/// remember that the level was finished, reward the new medals' XP and remember the best medal won in the highscores table of its mode
	/// </summary>
	void OnLevelFinished(GUILevelAchievements p_achievements)
	{
		DB.SetBool(DBVars.IsLevelFinished(p_achievements.LevelName), true);

		// the XP of each new medal, as the level end popup shows it; a level whose file hash is invalid gives no XP
		GUILevelBase level = UnityEngine.Object.FindObjectOfType<GUILevelBase>();
		if (level != null && level.IsLevelFileHashValid)
		{
			PlayerLevel.RewardXP((p_achievements.IsNewBronzeMedal ? UtilityRPG.XPforBronze : 0) + (p_achievements.IsNewSilverMedal ? UtilityRPG.XPforSilver : 0) + (p_achievements.IsNewGoldMedal ? UtilityRPG.XPforGold : 0));
		}

		DBVar<int> medalsVar = DBVars.Medals(DatabaseHelper.GetHighscoreTableName(p_achievements.LevelName, p_achievements.GuiType));
		int medals = p_achievements.IsGoldMedal ? 3 : (p_achievements.IsSilverMedal ? 2 : (p_achievements.IsBronzeMedal ? 1 : 0));
		if (medals > DB.GetInt(medalsVar))
		{
			DB.SetInt(medalsVar, medals);
		}
	}

	#endregion
	//-------------------------------------------------------------------------------------------------------------------
}
