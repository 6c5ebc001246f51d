/*
 * Shows the player's friend list from a '#'-separated string, with a remove button for each name.
 * A plus button opens an add-friend input popup, and an accept button moves on to the highscores
 * popup. The highscore table arguments are kept in fields only so they can be passed on to the
 * highscores popup, or into a fresh friends popup after each add attempt. Removals and additions
 * go to the web database asynchronously, and failures are reported through error messages.
 */
using System;
using System.Linq;

public class GUIWindowFriendsPopup : GUIWindowNameListPopupBase
{
	private GUIBase m_parent;

	private string m_friendNamesString;

	private string m_highscoresTableName;

	private bool m_isHighscoresNewRecord;

	private int m_highscoresSubmitScore;

	protected override string ButtonStyle
	{
		get
		{
			return "v3_btn_close";
		}
	}

	public GUIWindowFriendsPopup(GUIBase p_parent, GUIMyWindowBase p_parentWindow, string p_friendNamesString, string p_highscoresTableName, bool p_isHighscoresNewRecord, int p_highscoresSubmitScore)
		: base(p_parent, p_parentWindow, "Friends", new GUIWindowPopupCircleButtons.ButtonType[]
		{
			GUIWindowPopupCircleButtons.ButtonType.PLUS,
			GUIWindowPopupCircleButtons.ButtonType.ACCEPT
		})
	{
		m_parent = p_parent;
		m_friendNamesString = p_friendNamesString;
		m_highscoresTableName = p_highscoresTableName;
		m_isHighscoresNewRecord = p_isHighscoresNewRecord;
		m_highscoresSubmitScore = p_highscoresSubmitScore;
		StartLoading();
	}

	private void StartLoading()
	{
		// If the string is an error code, the list shows a failure text and adding is disabled,
		// but the accept button is still wired below.
		if (WebDatabase.ResultCodes.IsAnyError(m_friendNamesString))
		{
			OnFailedToLoad("Could not load friend list!\nPlease check your internet connection!");
			GetButton(GUIWindowPopupCircleButtons.ButtonType.PLUS).isActive = false;
			GetButton(GUIWindowPopupCircleButtons.ButtonType.PLUS).color = MyConst.DISABLED_COLOR;
		}
		else
		{
			string[] friends;
			GUIMyButton.ButtonFunction[] removeFunctions;
			// An empty string is handled separately because Split on it would yield one empty
			// name.
			if (m_friendNamesString.Length > 0)
			{
				friends = m_friendNamesString.Split('#');
				removeFunctions = new GUIMyButton.ButtonFunction[friends.Length];
				for (int i = 0; i < friends.Length; i++)
				{
					// Copies the index so each delegate keeps its own row rather than the shared
					// loop variable.
					int localI = i;
					removeFunctions[i] = delegate
					{
						GUIMyButton button = m_listButtons[localI];
						// The row is greyed and its button disabled before the server answers. On
						// failure only an error message is shown, and the row stays greyed.
						m_listTextLines[localI].color = button.color = UnityEngine.Color.gray;
						button.isActive = false;
						WebDatabase.RemoveFriend(m_parent, friends[localI], delegate(string serverAnswer)
						{
							if (WebDatabase.ResultCodes.IsAnyError(serverAnswer))
							{
								UtilityGUI.ShowErrorMessage("Could not remove friend please try later!");
							}
						});
					};
				}
			}
			else
			{
				friends = new string[0];
				removeFunctions = new GUIMyButton.ButtonFunction[0];
			}
			OnLoaded(friends, removeFunctions);
			AddOnButtonFunction(GUIWindowPopupCircleButtons.ButtonType.PLUS, delegate
			{
				Close();
				GUIMyInputBox friendInputBox;
				GUIWindowPopupCircleButtons inputPopup = UtilityGUI.ShowInputPopup(m_parent, m_parentWindow, "friend's name", "Add A Friend", "Add friends and fight with\nthem for the best highscores!", new GUIWindowPopupCircleButtons.ButtonType[]
				{
					GUIWindowPopupCircleButtons.ButtonType.CLOSE,
					GUIWindowPopupCircleButtons.ButtonType.ACCEPT
				}, out friendInputBox);
				friendInputBox.mMaxLength = MyConst.MAX_NAME_LENGTH;
				inputPopup.AddOnButtonFunction(GUIWindowPopupCircleButtons.ButtonType.ACCEPT, delegate
				{
					string friendName = friendInputBox.mInputText;
					// Each rejected name reopens the friends popup, since this popup was closed
					// when the plus button was pressed. The duplicate check uses the names loaded
					// for this popup.
					if (friendName.Length == 0)
					{
						UtilityGUI.ShowErrorMessage("Please enter a valid name!");
						backToFriendsPopup();
					}
					else if (friends.Contains(friendName))
					{
						UtilityGUI.ShowErrorMessage("Friend is already in the list!");
						backToFriendsPopup();
					}
					else if (friendName == WebDatabase.CachedName)
					{
						UtilityGUI.ShowErrorMessage("You are always your friend,\nNEVER FORGET THIS!");
						backToFriendsPopup();
					}
					else
					{
						GUIMyWindowPopupBase waitPopup = UtilityGUI.ShowLoadingPopup(m_parent, m_parentWindow);
						// Whatever the answer, the friends popup is reopened after the loading
						// popup closes. Only an exact OK counts as success, and a null answer
						// falls through to the connection error.
						WebDatabase.AddFriend(m_parent, friendName, delegate(string serverAnswer)
						{
							waitPopup.Close();
							if (serverAnswer != null && serverAnswer.Contains("NOT FOUND"))
							{
								UtilityGUI.ShowErrorMessage("User '" + friendName + "' not found!");
							}
							else if (serverAnswer == "ERROR: YOU ARE ALWAYS YOUR FRIEND\nNEVER FORGET THIS!")
							{
								UtilityGUI.ShowErrorMessage("You are always your friend,\nNEVER FORGET THIS!");
							}
							else if (serverAnswer != "OK")
							{
								UtilityGUI.ShowErrorMessage("Could not add friend!\nPlease check your internet connection!");
							}
							backToFriendsPopup();
						});
					}
				});
				inputPopup.AddOnButtonFunction(GUIWindowPopupCircleButtons.ButtonType.CLOSE, delegate
				{
					backToFriendsPopup();
				});
			});
		}
		// Registered in both branches, so the popup can always move on to the highscores view with
		// the stored table settings.
		AddOnButtonFunction(GUIWindowPopupCircleButtons.ButtonType.ACCEPT, delegate
		{
			m_parentWindow.SetPopup(new GUIWindowHighscoresPopup(m_parent, m_parentWindow, m_highscoresTableName, m_isHighscoresNewRecord, m_highscoresSubmitScore));
		});
	}

	private void backToFriendsPopup()
	{
		UtilityGUI.ShowFriendsPopup(m_parent, m_parentWindow, m_highscoresTableName, m_isHighscoresNewRecord, m_highscoresSubmitScore);
	}
}
