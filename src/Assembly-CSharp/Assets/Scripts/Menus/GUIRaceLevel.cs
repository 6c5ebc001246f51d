using UnityEngine;

/// <summary>
/// GUI class for a race level.
/// </summary>
public class GUIRaceLevel : GUILevelBase
{
	private float m_finishTime = -1;
	private bool m_isLevelEndDialogsShown;
	private GUIMyTimer m_timer;
	
	private int m_levelXP = -1;
	
	public GUIRaceLevel() : base(){ }

	protected override bool isTrickLevel
	{ get { return false; }}

	#region MONO

	protected override void OnLevelEnd()
	{
		m_forcePause=true;
		this.m_finishTime = Time.timeSinceLevelLoad;
		
		if(s_levelAchievements != null) {s_levelAchievements.Time=m_finishTime;A_Analytics.Instance.LogEvent("map", "name", LevelAchievements.LevelName, "char", DB.GetInt(DBVars.CharacterID), "milli", Mathf.RoundToInt(LevelAchievements.Time*1000f));}
		
		if(m_levelXP==-1)
		{
			if(IsLevelFileHashValid)
			{
				float timeBonus = Mathf.Max (0f, this.LevelTime-m_finishTime);
				m_levelXP=100+(int)(timeBonus*5);
				PlayerLevel.RewardXP(m_levelXP);
			}
			else
				m_levelXP=0;
		}
	}

	/// <summary>
	/// Start is called on the frame when a script is enabled just before any of the Update methods is called the first time.
	/// </summary>
	protected override void Start()
	{
		//Start() has to run before restarting a level:
		base.Start();

		//Race level stuff as GUI timer:
		this.m_timer = new GUIMyTimer(MyConst.Rects.TIMER, 0f);
	}

	/// <summary>
	/// This function is called every fixed framerate frame, if the script is enabled.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		
		//TIMER:
		float t = Time.timeSinceLevelLoad;
		if(GUILevelBase.s_isLevelFinished)
		{
			this.m_timer.TimerState = GUIMyTimer.State.FINISHED;
			t = this.m_finishTime;
		}

		this.m_timer.SetTime(t);

		vrUI.Instance.SetTimeString(m_timer.text);
		
		if(!this.m_isLevelEndDialogsShown && GUILevelBase.s_isLevelFinished)
		{
			this.m_isLevelEndDialogsShown = true;
			this.ShowLevelEndPopup(this.m_levelXP, 
				UtilityGUI.FormatTimeString(this.m_finishTime),
           		"time:",
                string.Empty,
                (int)(m_finishTime*1000f));
		}
	}
	
	#endregion
}
