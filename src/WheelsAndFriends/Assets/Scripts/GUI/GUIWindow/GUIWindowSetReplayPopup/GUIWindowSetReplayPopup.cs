using System.Collections.Generic;

/// <summary>
/// GUI Popup to view and select the TOP 10 Replays
/// </summary>
public class GUIWindowSetReplayPopup : GUIWindowNameListPopupBase
{
	private GUIWindowHighscoresPopup m_highscoresPopup;
	private string[] m_scoresDataSplit;
	protected override string ButtonStyle
	{
		get { return "v3_btn_replay"; }
	}

	private GUILevelBase m_parentLevel;

	public GUIWindowSetReplayPopup(GUILevelBase p_parent, GUIWindowHighscoresPopup p_parentWindow, string[] p_scoresDataSplit)
		: base(p_parent, p_parentWindow, "TOP 10 Replays", new GUIWindowPopupCircleButtons.ButtonType[] { GUIWindowPopupCircleButtons.ButtonType.CLOSE })
	{
		m_highscoresPopup = p_parentWindow;
		m_parentLevel = p_parent;
		m_scoresDataSplit = p_scoresDataSplit;

		CreateUI();
	}

	/// <summary>
	/// Creates the GUI entries for each of TOP 10 Replay
	/// </summary>
	private void CreateUI()
	{
		// m_scoresDataSplit contains the Name AND THEREAFTER the score in ONE array
		// e.g. 0: "Tom" 1: "984365"  2: "Jim" 3: "774049897" ....

		List<string> names = new List<string>();
		List<GUIMyButton.ButtonFunction> functions = new List<GUIMyButton.ButtonFunction>();

		// The rank advances for every pair, even skipped ones, so each shown rank matches the
		// entry's position in the table.
		int rank = 0;
		// The array must have even length, or reading i + 1 goes past the end.
		for (int i = 0; i < m_scoresDataSplit.Length; i += 2)      // +=2 per step so Name / Score / Name / Score / ....
		{
			string rankString = UtilityGUI.FormatRank(rank.ToString()); //"1. " or "3. " etc
			string name = m_scoresDataSplit[i];            // playername (TOM)
			string data = m_scoresDataSplit[i + 1];        // score "score value" e.g. Score or time. (666)

			int value;
			if (int.TryParse(data, out value))
			{
				// Values on non-trick levels are divided by 1000 with a decimal comma, e.g. 16376
				// becomes "16,376".
				if (!GUILevelBase.IsTrickDetectedLevel)
				{
					data = (value / 1000f).ToString("0.000").Replace(".", ","); //replace returns 16,376 instead of 16.376 whatever
				}
				else
				{
					data = UtilityGUI.FormatBigNumber(value);
				}

				GhostData copyOfGhost = UtilityGhost.GetGhost(name, value);
				// Entries with no matching ghost are left out of the list.
				if (copyOfGhost != null)
				{
					names.Add(name + "\n" + rankString + "   " + data);
					functions.Add(
						delegate()
						{
							copyOfGhost.Download(m_parentLevel);
							m_highscoresPopup.SetGhostToRun(copyOfGhost);
							Close();
						});
				}
			}
			rank++; //next rank aka replay
		}

		OnLoaded(names.ToArray(), functions.ToArray());
	}
}
