/*
 * Shows a browsable list of community levels fetched from a web server, with a sort box, a paged
 * "more levels" button and per-level download, play and delete actions. Server replies come back
 * through callbacks on a temporary worker object, which each request destroys once its callback
 * has run. A list reply is parsed into level names, their metadata is loaded, and then one listing
 * per level is added to a shared scroll view whose content height grows with every page. Sort
 * changes and "more levels" clicks only raise flags, and DrawActive acts on them at the start of
 * the next draw. The sort mode and page offset are kept in fields so that later pages reuse the
 * mode of the current list.
 */
using UnityEngine;

public class GUIMyCommunityTab : GUIMyElement
{
	/// <summary>
	/// Top-level elements drawn in order: the heading box, the inner box, and, once the first reply
	/// arrives, the sort box, the radio group, the scroll view and any error text.
	/// </summary>
	private GUIMyContainer m_elements = new GUIMyContainer();
	
	private System.Action<GUILevelAchievements, bool, byte> m_onLevelButtonClick = null;
	private System.Action<GUIMyLevelDownloadListing> m_onLevelDeleteButtonClick = null;
	private System.Action m_onLevelDataDownloaded = null;
	private GUIMyISoundHandler m_parent = null;
	private GUIMyWindowBase m_parentWindow = null;
	/// <summary>
	/// Rectangle of the first listing in a page; each following listing is placed 5 pixels below
	/// the previous one's height.
	/// </summary>
	private Rect m_previewListingRectTemplate;
	private GUIMyText m_errorMessage = null;
	private GUIMyScrollView m_scrollView = null;
	
	private GUIMyCheckButton m_playsCheckBtn = null;
	private GUIMyCheckButton m_downloadsCheckBtn = null;
	private GUIMyCheckButton m_newestCheckBtn = null;
	private GUIMyCheckButton m_timeCheckBtn = null;
	/// <summary>
	/// Set by a sort click and used by the next DrawActive, so the listings are rebuilt outside the
	/// draw pass that raised the click.
	/// </summary>
	private bool m_isReload = false;
	
	private enum SortMode {
		PLAYS,
		DOWNLOADS,
		NEWEST,
		LONGEST,
	}
	
	private GUIMyButton m_showMoreBtn = null;
	private bool m_isShowMoreBtn = false;
	private SortMode m_currentLoadedSortMode;
	/// <summary>
	/// Page index sent to the server; 0 is the first page and each "more levels" click asks for the
	/// next one.
	/// </summary>
	private int m_nextOffset = 0;
	
	public GUIMyCommunityTab(GUIMyISoundHandler p_parent, GUIMyWindowBase p_parentWindow, Rect p_rect,
		System.Action<GUILevelAchievements, bool, byte> p_onLevelButtonClick,
		System.Action<GUIMyLevelDownloadListing> p_onLevelDeleteButtonClick,
		System.Action p_onLevelDataDownloaded)
		: base(p_rect, string.Empty, true)
	{
		m_parent = p_parent;
		m_parentWindow = p_parentWindow;
		m_onLevelButtonClick = p_onLevelButtonClick;
		m_onLevelDeleteButtonClick = p_onLevelDeleteButtonClick;
		m_onLevelDataDownloaded = p_onLevelDataDownloaded;

		
		// Room kept for the vertical scrollbar: the thumb's fixed width, its left overflow and 10
		// pixels of spacing.
		float scrollbarWidth = MyConst.FBGUISkin.verticalScrollbarThumb.fixedWidth + MyConst.FBGUISkin.verticalScrollbarThumb.overflow.left + 10;
		
		m_elements.Add(new GUIMyBoxWithHeading(rect, "Community Levels", GUIMyBoxWithHeading.Size.BIG));
		Rect leftListRect = new Rect(rect);
		leftListRect.yMin += 49;
		leftListRect.yMax -= 57.5f;
		leftListRect.xMin += 20;
		leftListRect.xMax -= scrollbarWidth;
		m_elements.Add(new GUIMyBox(leftListRect, string.Empty, "v3_box_inner"));
		
		m_previewListingRectTemplate = new Rect(leftListRect);
		m_previewListingRectTemplate.xMin += 10;
		m_previewListingRectTemplate.xMax -= 10;
		m_previewListingRectTemplate.yMin += 10;
		m_previewListingRectTemplate.height = MyConst.LEVEL_DOWNLOAD_LISTING_HEIGHT;
		
		Rect scrollViewRect = new Rect(leftListRect);
		scrollViewRect.xMin += 10;
		scrollViewRect.xMax += scrollbarWidth - 10;
		scrollViewRect.yMin += 3;
		scrollViewRect.yMax -= 3;
		Rect scrollContentRect = new Rect(scrollViewRect);
		scrollContentRect.xMax -= scrollbarWidth;
		scrollContentRect.height = 0;
		m_scrollView = new GUIMyScrollView(scrollViewRect, scrollContentRect);
		
		GUIMyWindowPopupBase loadingPopup = UtilityGUI.ShowLoadingPopup(m_parent, m_parentWindow);
		UtilityWorkerBehaviour worker = UtilityWorkerBehaviour.GetWorker();
		// m_currentLoadedSortMode is still its default here, PLAYS (0), so the first list is
		// always sorted by plays at offset 0.
		WebDatabase.GetLevelList(worker, (int) m_currentLoadedSortMode, m_nextOffset, delegate(string p_serverGetList) {
			loadingPopup.Close();
			
			// The sort box and scroll view are only added once a reply exists, so the tab shows
			// just its boxes while the popup is open.
			AddSortBox();
			
			m_elements.Add(m_scrollView);
			FillLevelListingsFromServerAnswer(p_serverGetList);
			
			Object.Destroy(worker.gameObject);
		});
	}
	
	public override void DrawActive(GUIMyISoundHandler pSound)
	{
		// Deferred reload and paging run before drawing, so the scroll view's elements change
		// between draw passes instead of during one.
		if (m_isReload) {
			m_isReload = false;
			OnReloadButtonClick();
		}
		
		if (m_isShowMoreBtn) {
			m_isShowMoreBtn = false;
			OnShowMoreButtonClick();
		}
		
		m_elements.Draw(pSound);
	}
	
	/// <summary>
	/// Fetches a level's metadata file and, on success, stores it and sets the listing's preview
	/// icon; it does not disable the listing.
	/// </summary>
	public static void DownloadMeta(GUIMyLevelDownloadListing p_downloadLevel, string p_levelName)
	{
		UtilityWorkerBehaviour worker = UtilityWorkerBehaviour.GetWorker();
		WebDatabase.GetLevelMeta(worker, p_levelName, delegate(string p_serverGetMeta) {
			OnFileDownloaded(p_downloadLevel, p_serverGetMeta, p_levelName, true);
			Object.Destroy(worker.gameObject);
		});
	}
	
	/// <summary>
	/// The listing is disabled and marked as downloading before the request;
	/// m_onLevelDataDownloaded is called after the reply, whether or not it succeeded.
	/// </summary>
	private void DownloadData(GUIMyLevelDownloadListing p_downloadLevel, string p_levelName)
	{
		p_downloadLevel.isActive = false;
		p_downloadLevel.m_isDownloading = true;
		UtilityWorkerBehaviour worker = UtilityWorkerBehaviour.GetWorker();
		WebDatabase.GetLevelData(worker, p_levelName, delegate(string p_serverGetMeta) {
			OnFileDownloaded(p_downloadLevel, p_serverGetMeta, p_levelName, false);
			m_onLevelDataDownloaded();
			Object.Destroy(worker.gameObject);
		});
	}
	
	private static void OnFileDownloaded(GUIMyLevelDownloadListing p_downloadLevel, string p_serverAnswer, string p_levelName, bool p_isMeta)
	{
		// Only a reply starting with "OK" and a level name that is a single file name, with no
		// directory part and not "." or "..", is written to disk.
		if (p_serverAnswer != null && p_serverAnswer.StartsWith("OK") && IsPlainFileName(p_levelName)) {
			// save file
			string path;
			if (p_isMeta) {
				path = UtilityLevelSerialization.GetFilePathMeta(p_levelName);
			} else {
				path = UtilityLevelSerialization.GetFilePathData(p_levelName);
			}
			// Skips the first three characters, the "OK" marker and the character after it, so
			// only the file body is hashed and saved.
			string fileContent = p_serverAnswer.Substring(3);
			
			// save hash
			string hash = WebDatabase.GetSHA1Hash(fileContent);
			// The SHA-1 of the saved body is stored under a key for this level and for its meta or
			// data part.
			DB.SetString(DBVars.LevelHash(p_levelName, p_isMeta), hash);
			
			// save file to filesystem
			UtilityPlatformIO.SaveToFile(path, fileContent);
			
			// set image
			if (p_isMeta) {
				// The cached preview is dropped first, so Get builds it again from the new
				// metadata file.
				GUIMyLevelPreviewTextures.RemoveFromCache(p_levelName);
				GUIMyLevelPreviewTextures.Get(p_levelName, false, false, delegate(Texture2D p_levelPreviewTexture) {
					p_downloadLevel.Icon = p_levelPreviewTexture;
				});
			} else {
				// report download		
				UtilityWorkerBehaviour worker = UtilityWorkerBehaviour.GetWorker();
				WebDatabase.ReportLevelDownload(worker, p_levelName, delegate(string p_serverAnswerReportDownload) {
					// Any reply other than exactly "OK" is only logged; the level file has already
					// been saved.
					if (p_serverAnswerReportDownload != "OK") {
						Debug.LogError("Failed to report level download!\n" + p_serverAnswerReportDownload);
					}
					Object.Destroy(worker.gameObject);
				});
			}
		} else {
			if (!p_isMeta) {
				// On a failed data download the icon is cleared, so the replacement text is shown;
				// a failed metadata download keeps the current icon.
				p_downloadLevel.Icon = null;
			}
			p_downloadLevel.m_previewImageReplacementString = "loading failed\n" + p_serverAnswer;
		}
	}
	
	private static bool IsPlainFileName(string p_name)
	{
		return !string.IsNullOrEmpty(p_name)
			&& p_name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0
			&& p_name != "." && p_name != ".."
			&& System.IO.Path.GetFileName(p_name) == p_name;
	}

	private void AddSortBox()
	{
		float boxHeight = 155;
		// The box sits at x 20, just above the tab (its bottom edge is the tab's top), and is half
		// the tab width minus 230 wide.
		Rect sortBoxRect = new Rect(20, rect.yMin - boxHeight, rect.width * 0.5f - 250 + 20, boxHeight);
		m_elements.Add(new GUIMyBoxWithHeading(sortBoxRect, "sort by", GUIMyBoxWithHeading.Size.SMALL));
		
		Rect btnRect = new Rect(sortBoxRect);
		btnRect.xMin += 10;
		btnRect.xMax -= 10;
		// The left column takes 41.75% of the inner width minus 5; e.g. a 400-wide box has 380
		// inside, giving 380 * 0.4175 - 5 ≈ 153.7.
		btnRect.width = btnRect.width * 0.4175f - 5;
		btnRect.yMin += MyConst.BOX_HEADING_OFFSET_SMALL;
		btnRect.height = MyConst.CHECK_SIZE;
		GUIMyRadioButtonContainer radioBtnContainer = new GUIMyRadioButtonContainer();
		m_elements.Add(radioBtnContainer);
		// "plays" starts checked, which matches the PLAYS mode the constructor requested.
		m_playsCheckBtn = new GUIMyCheckButton(btnRect, "plays", OnSortCheckClick, true);
		radioBtnContainer.Add(m_playsCheckBtn);
		btnRect.y += btnRect.height + 10;
		m_newestCheckBtn = new GUIMyCheckButton(btnRect, "date", OnSortCheckClick);
		radioBtnContainer.Add(m_newestCheckBtn);
		
		// Returns to the first row and moves one column to the right; the right column runs to 10
		// pixels short of the box's right edge.
		btnRect.y -= btnRect.height + 10;
		btnRect.x += btnRect.width + 10;
		btnRect.xMax = sortBoxRect.xMax - 10;
		m_downloadsCheckBtn = new GUIMyCheckButton(btnRect, "downloads", OnSortCheckClick);
		radioBtnContainer.Add(m_downloadsCheckBtn);
		btnRect.y += btnRect.height + 10;
		m_timeCheckBtn = new GUIMyCheckButton(btnRect, "longest", OnSortCheckClick);
		radioBtnContainer.Add(m_timeCheckBtn);
		
		UpdateSortCheckStates();
	}
	
	private void OnSortCheckClick()
	{
		UpdateSortCheckStates();
		m_isReload = true;
	}
	
	private void UpdateSortCheckStates()
	{
		// The checked button is made inactive so it can't be clicked again, and is drawn at double
		// white brightness to mark it as selected.
		m_playsCheckBtn.isActive = !m_playsCheckBtn.IsChecked;
		m_playsCheckBtn.color = m_playsCheckBtn.isActive ? Color.white : Color.white * 2f;
		m_downloadsCheckBtn.isActive = !m_downloadsCheckBtn.IsChecked;
		m_downloadsCheckBtn.color = m_downloadsCheckBtn.isActive ? Color.white : Color.white * 2f;
		m_newestCheckBtn.isActive = !m_newestCheckBtn.IsChecked;
		m_newestCheckBtn.color = m_newestCheckBtn.isActive ? Color.white : Color.white * 2f;
		m_timeCheckBtn.isActive = !m_timeCheckBtn.IsChecked;
		m_timeCheckBtn.color = m_timeCheckBtn.isActive ? Color.white : Color.white * 2f;
	}
	
	/// <summary>
	/// Checked buttons are tested in a fixed order; if none is checked, PLAYS is used.
	/// </summary>
	private SortMode GetCurrentSortMode()
	{
		if (m_playsCheckBtn.IsChecked) {
			return SortMode.PLAYS;
		} else if (m_downloadsCheckBtn.IsChecked) {
			return SortMode.DOWNLOADS;
		} else if (m_newestCheckBtn.IsChecked) {
			return SortMode.NEWEST;
		} else if (m_timeCheckBtn.IsChecked) {
			return SortMode.LONGEST;
		} else {
			return SortMode.PLAYS;
		}
	}
	
	private void FillLevelListingsFromServerAnswer(string p_serverGetList)
	{
		// An error text left from an earlier request is removed before the new reply is shown.
		if (m_errorMessage != null) {
			m_elements.Remove(m_errorMessage);
			m_errorMessage = null;
		}
		
		if (p_serverGetList != null && p_serverGetList.StartsWith("OK")) { // server answered with all levels so fill the scrollview						
			AddLevelListingsToScrollView(p_serverGetList, m_previewListingRectTemplate);
		} else { // server could not send levels
			// show error message
			Debug.LogError("Could not load community levels!\n" + p_serverGetList);
			string errorString = "Could not load community levels!\n";
			// A null reply is treated as no connection; any other reply text is shown as-is under
			// the heading.
			if (p_serverGetList == null) {
				errorString += "Please check your internet connection!";
			} else {
				errorString += p_serverGetList;
			}
			m_errorMessage = new GUIMyText(rect, "<color=#f9e484ff>" + errorString + "</color>",
				"label");
			m_elements.Add(m_errorMessage);
		}
	}
	
	/// <summary>
	/// Expects "OK" followed by one '#'-separated entry per level, each entry being
	/// "name;float;int;int;int;int;int"; e.g. "OK#a;1.5;2;3;4;5;6#b;..." splits into ["OK",
	/// "a;...", "b;..."], giving two names.
	/// </summary>
	private void AddLevelListingsToScrollView(string p_serverGetList, Rect p_previewListingRect)
	{
		string[] levelArray = p_serverGetList.Split(new char[] { '#' });
		// The first split part is the text before the first '#', so there is one name fewer than
		// there are parts.
		string[] levelNames = new string[levelArray.Length - 1];
		for (int i = 0; i < levelNames.Length; i++) {
			levelNames[i] = levelArray[i + 1].Substring(0, levelArray[i + 1].IndexOf(";"));
		}
		GUIMyWindowPopupBase loadingPopup = UtilityGUI.ShowLoadingPopup(m_parent, m_parentWindow);
		// The metadata array is read by the same index as levelNames, so entry i - 1 belongs to
		// part i.
		UtilityLevelSerialization.LoadAllMetaData(levelNames, true, true, delegate(LE_SaveLoad.LevelMetaData[] p_metaDataAllLevel) {
			loadingPopup.Close();
			
			// Grows the scroll content by one listing height plus 5 pixels of spacing per level in
			// this page.
			m_scrollView.m_viewRect.height += levelNames.Length * (m_previewListingRectTemplate.height + 5);
			for (int i = 1; i < levelArray.Length; i++) {
				string[] downloadLevelSplit = levelArray[i].Split(new char[] { ';' });
				string levelName = downloadLevelSplit[0];
				Texture2D levelPreviewTexture = GUIMyLevelPreviewTextures.GetCached(levelName);
				// Loop-local copy of i for the click callback below, so that callback reads this
				// level's metadata index.
				int indexCopy = i;
				GUIMyLevelDownloadListing downloadLevel = null;
				// Field 1 is parsed with the invariant culture, so a '.' decimal point is read the
				// same on every system locale.
				downloadLevel = new GUIMyLevelDownloadListing(p_previewListingRect, levelPreviewTexture,
					levelName, int.Parse(downloadLevelSplit[2]), float.Parse(downloadLevelSplit[1], System.Globalization.CultureInfo.InvariantCulture),
					int.Parse(downloadLevelSplit[3]), int.Parse(downloadLevelSplit[4]), int.Parse(downloadLevelSplit[5]),
					int.Parse(downloadLevelSplit[6]),
					delegate() {
						DownloadData(downloadLevel, levelName);
					},
					delegate() {
						GUILevelAchievements achievements = GUILevelDatabase.Instance.GetCustomLevel(levelName);
						bool isFinished = GUILevelDatabase.Instance.GetCustomLevelIsFinishedState(levelName);
						// A level without metadata passes 255 as its version byte.
						m_onLevelButtonClick(achievements, isFinished, p_metaDataAllLevel[indexCopy - 1] == null ? (byte) 255 : p_metaDataAllLevel[indexCopy - 1].Version);
					},
					delegate() {
						m_onLevelDeleteButtonClick(downloadLevel);
					},
					delegate(string p_errorHead, string p_errorText) {
						UtilityGUI.ShowErrorPopupBig(m_parentWindow, p_errorHead, p_errorText);
					});
				m_scrollView.Elements.Add(downloadLevel);
				
				// Only levels with no cached preview fetch their metadata; the listing is shown
				// with a null icon until it arrives.
				if (levelPreviewTexture == null) {
					DownloadMeta(downloadLevel, levelName);
				}
				
				p_previewListingRect.y += p_previewListingRect.height + 5;
			}
			
			// show more button
			if (levelArray.Length >= 20) {
				m_scrollView.m_viewRect.height += 70;
				Rect btnRect = new Rect(p_previewListingRect);
				// Centres a BTN_WIDTH-wide button inside the listing width.
				btnRect.xMin += (btnRect.width - MyConst.BTN_WIDTH) * 0.5f;
				btnRect.width = 246.99998f;
				btnRect.height = MyConst.BTN_HEIGHT;
				m_showMoreBtn = new GUIMyButton(btnRect, "more levels",
					delegate() {
						m_isShowMoreBtn = true;
					});
				m_scrollView.Elements.Add(m_showMoreBtn);
			}
		});
	}
	
	private void OnReloadButtonClick()
	{
		// A reload starts again from the first page, removing every listing and any "more levels"
		// button.
		m_nextOffset = 0;
		m_scrollView.Elements.Clear();
		m_scrollView.m_viewRect.height = 0;
		
		GUIMyWindowPopupBase loadingPopup = UtilityGUI.ShowLoadingPopup(m_parent, m_parentWindow);
		// The mode is taken from the checks now and kept for every later "more levels" page.
		m_currentLoadedSortMode = GetCurrentSortMode();
		UtilityWorkerBehaviour worker = UtilityWorkerBehaviour.GetWorker();
		WebDatabase.GetLevelList(worker, (int) m_currentLoadedSortMode, m_nextOffset, delegate(string p_serverGetList) {
			loadingPopup.Close();
			FillLevelListingsFromServerAnswer(p_serverGetList);
			Object.Destroy(worker.gameObject);
		});
	}
	
	private void OnShowMoreButtonClick()
	{
		// The offset is raised before the request and lowered again if it fails, so a failed page
		// can be asked for again.
		m_nextOffset++;
		
		m_showMoreBtn.isActive = false;
		m_showMoreBtn.text = "loading...";
		
		UtilityWorkerBehaviour worker = UtilityWorkerBehaviour.GetWorker();
		WebDatabase.GetLevelList(worker, (int) m_currentLoadedSortMode, m_nextOffset, delegate(string p_serverGetList) {
			if (p_serverGetList != null && p_serverGetList.StartsWith("OK")) {
				// The button and its 70 pixels of extra height are removed, and the new page
				// starts where the button was.
				m_scrollView.Elements.Remove(m_showMoreBtn);
				m_scrollView.m_viewRect.height -= 70;
				
				Rect newLevelListingRect = new Rect(m_previewListingRectTemplate);
				newLevelListingRect.y = m_showMoreBtn.rect.y;
				m_showMoreBtn = null;
				
				AddLevelListingsToScrollView(p_serverGetList, newLevelListingRect);
			} else {
				m_nextOffset--;
				
				m_showMoreBtn.isActive = true;
				m_showMoreBtn.text = "more levels";
				if (p_serverGetList != null) {
					UtilityGUI.ShowErrorMessage("Could not load more levels!\n" + p_serverGetList);
				} else {
					UtilityGUI.ShowErrorMessage("Could not load more levels!\nPlease check your internet connection!");
				}
			}
			
			Object.Destroy(worker.gameObject);
		});
	}
}
