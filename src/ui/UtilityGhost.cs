/*
 * Tracks which ghosts are available for the current level and which one is selected.
 * OnReplayableLevelLoaded resets the list to the player's own ghost when a different level loads.
 * RequestGhostData fetches the server list once per level and replaces the array, and
 * OnMainMenuLoaded clears the forced ghost and the level markers. A ghost set through ForceGhost
 * takes precedence over the selected index in every Selected getter.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * Utility for accessing and manipulating the replay data of the currently loaded level and the ghosts.
 */

public static class UtilityGhost
{
	public delegate void OnGhostDataReceived();

	/// <summary>
	/// Level whose ghost list was last reset; it is compared with Application.loadedLevelName.
	/// </summary>
	private static string s_loadedLevel = null;
	/// <summary>
	/// Level whose server list has been answered. While it matches the loaded level,
	/// RequestGhostData skips the download and only runs the callback.
	/// </summary>
	private static string s_requestedLevel = null;
	private static int s_selectedGhostIndex = 0;

	private static string s_requestGhostDataError = null;
	private static GhostData[] s_availableGhosts = new GhostData[0];

	private static GhostData s_forcedGhost = null;

	private static GUILevelBase s_currLevelBase;

	
	public static string GetGhostText(string p_name, int p_score, bool p_isTrickLevel)
	{
		string ghostText = p_name;
		if (p_score > 0)
		{
			if (p_isTrickLevel)
			{
				ghostText += "\n" + UtilityGUI.FormatBigNumber(p_score);
			}
			else
			{
				// On time levels the score is treated as milliseconds, so 83000 shows as "01:23".
				ghostText += "\n" + UtilityGUI.FormatTimeString(p_score * 0.001f);
			}
		}
		return ghostText;
	}


	/**
	 * The name of the currently selected ghost, null if no ghost is selected.
	 */
	public static string SelectedGhostName
	{
		get
		{
			if (s_forcedGhost != null)
			{
				return s_forcedGhost.Name;
			}

			if (s_selectedGhostIndex >= 0 && s_selectedGhostIndex < s_availableGhosts.Length)
			{
				return s_availableGhosts[s_selectedGhostIndex].Name;
			}
			return null;
		}
	}


	/**
	 * The score of the currently selected ghost, 0 if no ghost is selected.
	 */
	public static int SelectedGhostScore
	{
		get
		{
			if (s_forcedGhost != null)
			{
				return s_forcedGhost.Score;
			}

			if (s_selectedGhostIndex >= 0 && s_selectedGhostIndex < s_availableGhosts.Length)
			{
				return s_availableGhosts[s_selectedGhostIndex].Score;
			}
			return 0;
		}
	}


	/**
	 * The replay data for the currently selected ghost, null if no ghost is selected
	 */
	public static string SelectedGhostData
	{
		get
		{
			if (s_forcedGhost != null)
			{
				return s_forcedGhost.ReplayData;
			}

			if (s_selectedGhostIndex >= 0 && s_selectedGhostIndex < s_availableGhosts.Length)
			{
				return s_availableGhosts[s_selectedGhostIndex].ReplayData;
			}
			return null;
		}
	}


	/*
	 * The error while requesting ghost data, null if none.
	 */
	public static string RequestGhostDataError { get { return s_requestGhostDataError; } }


	public static GhostData[] AvailableGhosts { get { return s_availableGhosts; } }


	/**
	 * Select ghost by index. Does nothing if passed index is out of range.
	 */
	public static int SelectedGhostIndex
	{
		get
		{
			return s_selectedGhostIndex;
		}
		set
		{
			if (value >= 0 && value < s_availableGhosts.Length)
			{
				s_selectedGhostIndex = value;
			}
		}
	}

	public static bool IsForcedGhost { get { return s_forcedGhost != null; } }


	/**
	 * Returns a ghost by name and score. 
	 */
	public static GhostData GetGhost(string pName, int pScore)
	{
		for (int i = 0; i < s_availableGhosts.Length; i++)
		{
			// The first match wins when several entries share a name and score; the result is null
			// when none match.
			if (s_availableGhosts[i].Name == pName && s_availableGhosts[i].Score == pScore)
			{
				return s_availableGhosts[i];
			}
		}
		return null;
	}

	
	public static void ForceGhost(GhostData pGhost)
	{
		s_forcedGhost = pGhost;
	}

	
	public static void OnReplayableLevelLoaded()
	{
		if (s_loadedLevel != Application.loadedLevelName)
		{
			s_loadedLevel = Application.loadedLevelName;
			s_selectedGhostIndex = 0;

			s_requestGhostDataError = null;
			// Runs only when the level has changed, so reloading the same level keeps the list and
			// the selection.
			s_availableGhosts = new GhostData[1];
			s_availableGhosts[0] = new PlayerGhostData(GetHighscoresTableName());
		}
	}
	

	public static void OnMainMenuLoaded()
	{
		s_forcedGhost = null;
		s_loadedLevel = null;
		s_requestedLevel = null;
		s_selectedGhostIndex = 0;
	}


	public static void ResetDownloadedList()
	{
		// Clearing the marker makes the next RequestGhostData download again, even for the same
		// level.
		s_requestedLevel = null;
	}


	/**
	 * Downloads replays for the currently loaded level.
	 */
	public static void RequestGhostData(MonoBehaviour pWorker, OnGhostDataReceived pCallback)
	{
		if (s_requestedLevel != Application.loadedLevelName)
		{
			List<GhostData> ghosts = new List<GhostData>();

			string tableName = GetHighscoresTableName();
			// The player's own ghost comes first in the new list, ahead of the server entries.
			ghosts.Add(new PlayerGhostData(tableName));

			WebDatabase.GetReplaysList(pWorker, tableName, (pServerAnswer) =>
			{
				// The level is marked as requested on any answer, errors included. A failed
				// request is not repeated until ResetDownloadedList, OnMainMenuLoaded or a level
				// change clears the match.
				s_requestedLevel = Application.loadedLevelName;

				if (WebDatabase.ResultCodes.IsAnyError(pServerAnswer))
				{
					// Only the generic server error is shown on screen; the missing-table and
					// no-connection cases just set the error text.
					if (pServerAnswer == "ERROR: TABLE NOT FOUND!")
					{
						s_requestGhostDataError = "No ghost have been uploaded\nfor this level yet!";
					}
					else if (pServerAnswer == null)
					{
						s_requestGhostDataError = "Could not load replays!\nPlease check your internet connection!";
					}
					else
					{
						s_requestGhostDataError = "Sorry!\nServer error!\n" + pServerAnswer;
						UtilityGUI.ShowErrorMessage(s_requestGhostDataError);
					}

					if (pCallback != null)
					{
						pCallback();
					}
				}
				else if (pServerAnswer.Length > 0)
				{
					s_requestGhostDataError = null;

					var ghostCategory = GhostData.Category.FRIEND;

					// Segment 0 is skipped. A segment without ';' advances the category from
					// FRIEND, and a "name;score;platform" segment adds a ghost. For example,
					// "#A;100;0#B#C;200;1" adds A as FRIEND and C as ALL_TIME.
					string[] strings = pServerAnswer.Split('#');

					for (int i = 1; i < strings.Length; i++)
					{
						string[] ghostData = strings[i].Split(';');
						if (ghostData.Length == 1)
						{
							ghostCategory++;
						}
						else if (ghostData.Length == 3)
						{
							MyConst.Platform platform = MyConst.Platform.PC;

							int platformInt = int.Parse(ghostData[2]);
							// Unknown platform numbers fall back to PC. A non-numeric score or
							// platform makes int.Parse throw.
							if (System.Enum.IsDefined(typeof(MyConst.Platform), platformInt))
							{
								platform = (MyConst.Platform)platformInt;
							}

							ghosts.Add(new GhostData(ghostCategory, tableName, ghostData[0], int.Parse(ghostData[1]), platform));
						}
						else
						{
							Debug.LogError("UtilityGhost: RequestGhostData: corrupted ghost data at index '" + i + "' ('" + strings[i] + "')!\n" + pServerAnswer);
						}
					}

					// The selected index is kept, so it now points at whatever ghost sits at that
					// position in the new array.
					s_availableGhosts = ghosts.ToArray();

					if (pCallback != null)
					{
						pCallback();
					}
				}
				else
				{
					// An empty answer clears the error but leaves the current ghost list
					// untouched.
					s_requestGhostDataError = null;

					if (pCallback != null)
					{
						pCallback();
					}
				}
			});
		}
		else
		{
			if (pCallback != null)
			{
				pCallback();
			}
		}
	}
	

	public static string GetHighscoresTableName()
	{
		if (s_currLevelBase == null)
		{
			// Unity's null check is also true for a destroyed object, so a new level's instance is
			// looked up again once the old one is gone.
			s_currLevelBase = Object.FindObjectOfType<GUILevelBase>();
		}

		if (s_currLevelBase == null)
		{
			Debug.LogError("UtilityGhost: getHighscoresTableName: Could not find an instance of the GUILevelBase class!");
			return string.Empty;
		}

		return s_currLevelBase.GetHighscoresTableName();
	}
}
