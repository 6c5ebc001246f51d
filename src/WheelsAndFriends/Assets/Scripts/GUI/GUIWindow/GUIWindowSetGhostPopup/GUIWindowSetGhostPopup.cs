/*
 * A ghost picker built on the name-list popup. StartLoading requests the ghost list. Its callback
 * builds the entries, inserting a category heading whenever ScoreCategory differs from the
 * previous ghost's (starting from LOCAL), and adds one toggle per ghost. Picking a ghost stores
 * SelectedGhostIndex and marks its toggle. Ghosts already downloaded replace the level ghost at
 * once, and the rest start downloading and are tracked in two parallel lists. Update shows a
 * loading popup while any download is pending and finishes each download when its progress reaches
 * 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIWindowSetGhostPopup : GUIWindowNameListPopupBase
{
	private GUILevelBase m_parentLevel;
	private GUIMyButton m_selectedBtn;

	// While downloading a new ghost we need a progress bar, so we have these 2 indexed lists to track.
	private List<GUIMyButton> m_downloadBtns = new List<GUIMyButton>();
	private List<GhostData> m_downloadDatas = new List<GhostData>();
	private GUIMyWindowPopupBase m_loadingPopup;

	protected override string ButtonStyle
	{
		get { return "v3_btn_toggle_empty"; }
	}

	public GUIWindowSetGhostPopup(GUILevelBase p_parent, GUIMyWindowBase p_parentWindow)
		: base(p_parent, p_parentWindow, "Ghosts", new GUIWindowPopupCircleButtons.ButtonType[1])
	{
		m_parentLevel = p_parent;

		StartLoading();
	}

	public override void Update()
	{
		base.Update();

		// check if loading progress popup is needed.
		if (m_loadingPopup != null && m_downloadDatas.Count == 0)
		{
			m_loadingPopup.Close();
			m_loadingPopup = null;
		}
		else if (m_loadingPopup == null && m_downloadDatas.Count > 0)
		{
			m_loadingPopup = UtilityGUI.ShowLoadingPopup(m_parentLevel, this);
		}

		// check for downloads.
		for (int i = m_downloadDatas.Count - 1; i >= 0; i--)
		{
			// check if download finished
			if (m_downloadDatas[i].ReplayDataDownloadProgress == 1f)
			{
				// Set selected ghost and remove from downloads.
				if (m_selectedBtn == m_downloadBtns[i])
				{
					UpdateButton(m_downloadBtns[i], true);
				}

				// remove from downloads
				m_downloadBtns.RemoveAt(i);
				m_downloadDatas.RemoveAt(i);

				// Update level ghost
				m_parentLevel.ReplaceGhost();
			}
		}
	}

	private void StartLoading()
	{
		UtilityGhost.RequestGhostData(m_parentLevel, delegate()
		{
			if (!string.IsNullOrEmpty(UtilityGhost.RequestGhostDataError))
			{
				// If the request failed but more than one ghost is already known, an error is
				// shown and the existing list is still built. Otherwise the error replaces the
				// list and building stops.
				if (UtilityGhost.AvailableGhosts.Length > 1)
				{
					UtilityGUI.ShowErrorMessage("Could not update ghost list.\n" + UtilityGhost.RequestGhostDataError);
				}
				else
				{
					OnFailedToLoad(UtilityGhost.RequestGhostDataError);
					return;
				}
			}

			GhostData.Category category = GhostData.Category.LOCAL;
			GhostData[] ghostArray = UtilityGhost.AvailableGhosts;
			List<string> names = new List<string>();
			List<GUIMyButton.ButtonFunction> functions = new List<GUIMyButton.ButtonFunction>();

			for (int i = 0; i < ghostArray.Length; i++)
			{
				// A heading is added with a null function, which OnLoaded draws as a label.
				if (category != ghostArray[i].ScoreCategory)
				{
					names.Add(GhostData.CategoryToString(ghostArray[i].ScoreCategory));
					functions.Add(null);

					category = ghostArray[i].ScoreCategory;
				}

				string name = ghostArray[i].Name;

				if (ghostArray[i].Score != -1)
				{
					// Race tables store thousandths, so 16376 becomes "16,376" with a comma in
					// place of the point.
					if (ghostArray[i].TableName.EndsWith("Race"))
					{
						name += "\n" + (ghostArray[i].Score / 1000f).ToString("0.000").Replace(".", ",");
					}
					else
					{
						name += "\n" + ghostArray[i].Score;
					}
				}
				else
				{
					// A score of -1 means the ghost has no recorded score yet.
					name += "\nno ghost data yet";
				}

				names.Add(name);
				// This copy gives each delegate its own index instead of the shared loop variable.
				int copyOfGhostIndex = i;
				functions.Add(
					delegate()
					{
						UtilityGhost.SelectedGhostIndex = copyOfGhostIndex;

						// deselect current button selected.
						UpdateButton(m_selectedBtn, false);

						// set and show new.
						GUIMyButton b = m_listButtons[copyOfGhostIndex];
						UpdateButton(b, true);
						m_selectedBtn = b;

						GhostData data = UtilityGhost.AvailableGhosts[UtilityGhost.SelectedGhostIndex];

						// A ghost whose progress is not 1 is downloaded first, and Update replaces
						// the level ghost once the download completes.
						if (data.ReplayDataDownloadProgress != 1f)
						{
							// start download of ghost file.
							data.Download(m_parentLevel);

							// Add for progress bar monitoring
							m_downloadBtns.Add(m_selectedBtn);
							m_downloadDatas.Add(data);
						}
						else
						{
							// change ghost now.
							m_parentLevel.ReplaceGhost();
						}
					}
					);
			}

			OnLoaded(names.ToArray(), functions.ToArray());

			// Select mark right button.
			if (UtilityGhost.SelectedGhostIndex >= 0 && UtilityGhost.SelectedGhostIndex < m_listButtons.Count)
			{
				m_selectedBtn = m_listButtons[UtilityGhost.SelectedGhostIndex];
				UpdateButton(m_selectedBtn, true);
			}
		});
	}

	// Helper.
	private static void UpdateButton(GUIMyButton p_button, bool p_isSelected)
	{
		// Null is ignored because m_selectedBtn stays null until something is selected. A selected
		// button is brightened and made inactive, so it cannot be clicked again.
		if (p_button != null)
		{
			if (p_isSelected)
			{
				p_button.style = "v3_btn_toggle_checked";
				p_button.color = Color.white * 2f;
				p_button.isActive = false;
			}
			else
			{
				p_button.style = "v3_btn_toggle_empty";
				p_button.color = Color.white;
				p_button.isActive = true;
			}
		}
	}
}
