using System.Collections;
using UnityEngine;

/**
 * The level editor's popup for uploading the loaded level to the community levels: its button sends the level's files
 * (as the editor loaded them from the levels folder) to the server and shows the server's answer.
 */
public class GUIWindowPopupUpload : GUIMyWindowPopupBtnActionBase
{
	private LE_GUILevelEditor m_editor;
	private LE_Config m_conf;
	private string m_levelName;

	public GUIWindowPopupUpload(LE_GUILevelEditor p_editor, LE_Config p_conf, string p_levelName)
		: base(p_editor.RightWindow.SoundHandler, p_conf.PopupRectNormal, new string[] { MyConst.ButtonNames.UPLOAD }, MyConst.PADDING, p_conf.ButtonHeight, MyConst.BTN_WIDTH_POPUP)
	{
		m_editor = p_editor;
		m_conf = p_conf;
		m_levelName = p_levelName;
		AddElement(new GUIMyText(p_conf.PopupRectNormal, "<b>" + MyConst.ButtonNames.UPLOAD + "</b>\n\n'" + p_levelName + "'\n\nUpload this level to the community levels?", p_conf.PopupTextStyle));
	}

	protected override void OnBtnAction(int p_btnIndex)
	{
		base.OnBtnAction(p_btnIndex);
		// The coroutine runs on its own worker object, which the server callback destroys.
		GUIMyWindowPopupBase loadingPopup = UtilityGUI.ShowLoadingPopup(m_sound, m_editor.RightWindow);
		UtilityWorkerBehaviour worker = UtilityWorkerBehaviour.GetWorker();
		worker.StartCoroutine(Upload(worker, loadingPopup));
	}

	// reads the level's files as LevelLogicLoadSave.Load does, then posts them
	private IEnumerator Upload(UtilityWorkerBehaviour p_worker, GUIMyWindowPopupBase p_loadingPopup)
	{
		WWW data = new WWW(Urls.LOCAL_LEVEL_ROOT_URL + m_levelName + ".lvl1");
		// Each yield waits until that file is read, so both texts are complete before the upload.
		yield return data;
		WWW meta = new WWW(Urls.LOCAL_LEVEL_ROOT_URL + m_levelName + ".lvl2");
		yield return meta;

		WebDatabase.UploadLevel(p_worker, m_levelName, data.text, meta.text, delegate(string p_serverAnswer)
		{
			p_loadingPopup.Close();
			// null means no answer from the server; any answer other than "OK" is shown as the
			// reason for rejection.
			if (p_serverAnswer == null)
			{
				UtilityGUI.ShowErrorMessage("Could not upload level!\nPlease check your internet connection!");
			}
			else if (p_serverAnswer != "OK")
			{
				UtilityGUI.ShowErrorMessage("Could not upload level!\nRejected by server...\n" + p_serverAnswer);
			}
			else
			{
				// the uploaded files are the community's level now: its scores and XP count (see GUIWindowLevelEndPopupInvalidHash)
				DB.SetString(DBVars.LevelHash(m_levelName, false), WebDatabase.GetSHA1Hash(data.text));
				// The meta file's hash goes under the key built with true.
				DB.SetString(DBVars.LevelHash(m_levelName, true), WebDatabase.GetSHA1Hash(meta.text));
				m_editor.RightWindow.SetPopup(new LE_GUIWindowPopupSimple(m_editor, m_conf, m_conf.PopupRectNormal, "Level Uploaded",
					new GUIMyText(m_conf.PopupRectNormal, "'" + m_levelName + "' is now in the community levels.", m_conf.PopupTextStyle), MyConst.ButtonNames.OK));
			}
			// Disposed only after their texts were hashed above.
			data.Dispose();
			meta.Dispose();
			Object.Destroy(p_worker.gameObject);
		});
	}
}
