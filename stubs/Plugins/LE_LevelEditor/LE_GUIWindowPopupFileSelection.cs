// Stand-in for the Multiplatform Runtime Level Editor asset's LE_GUIWindowPopupFileSelection (the asset is not available here).
using System;
using System.IO;
using UnityEngine;

/**
 * Lists the files with the given ending in the given folder, each as a button that selects it (e.g. "Load level1").
 * In save mode a new file name can be typed in.
 */
public class LE_GUIWindowPopupFileSelection : GUIMyWindowPopupBase
{
	private const float PADDING = 10f;
	private const float BUTTON_WIDTH = 100f;

	private Action<string> m_onFileSelected;
	private GUIMyInputBox m_fileNameInput;

	public LE_GUIWindowPopupFileSelection(LE_GUILevelEditor p_editor, LE_Config p_conf, GUISkin p_skin, string p_fileExtension, string p_buttonText, string p_folderPath, bool p_isSaveMode, Action<string> p_onFileSelected)
		: base(p_editor)
	{
		m_onFileSelected = p_onFileSelected;
		Rect rect = p_conf.PopupRectNormal;
		float step = p_conf.ButtonHeight + PADDING;
		AddElement(new GUIMyBox(rect, p_isSaveMode ? "Save Level" : "Load Level", "box"));

		Rect rowRect = new Rect(rect.x + PADDING, rect.y + PADDING + step, rect.width - 3f * PADDING - BUTTON_WIDTH, p_conf.ButtonHeight);
		Rect buttonRect = new Rect(rowRect.xMax + PADDING, rowRect.y, BUTTON_WIDTH, p_conf.ButtonHeight);
		if (p_isSaveMode)
		{
			m_fileNameInput = new GUIMyInputBox(rowRect, "Name", p_conf.PopupTextStyle);
			AddElement(m_fileNameInput);
			AddElement(new GUIMyButton(buttonRect, "Save", delegate
			{
				if (!string.IsNullOrEmpty(m_fileNameInput.mInputText))
				{
					Select(m_fileNameInput.mInputText);
				}
			}));
			rowRect.y += step;
		}

		string[] files = Directory.Exists(p_folderPath) ? Directory.GetFiles(p_folderPath, "*" + p_fileExtension) : new string[0];
		Array.Sort(files);
		Rect listRect = new Rect(rowRect.x, rowRect.y, rect.width - 2f * PADDING, rect.yMax - 2f * PADDING - p_conf.ButtonHeight - rowRect.y);
		GUIMyScrollView list = new GUIMyScrollView(listRect, new Rect(0f, 0f, listRect.width - 20f, files.Length * step));
		for (int i = 0; i < files.Length; i++)
		{
			string fileName = Path.GetFileNameWithoutExtension(files[i]);
			list.Add(new GUIMyButton(new Rect(0f, i * step, listRect.width - 20f, p_conf.ButtonHeight), p_buttonText + " " + fileName, delegate
			{
				Select(fileName);
			}));
		}
		AddElement(list);

		AddElement(new GUIMyButton(new Rect(rect.center.x - BUTTON_WIDTH * 0.5f, rect.yMax - PADDING - p_conf.ButtonHeight, BUTTON_WIDTH, p_conf.ButtonHeight), "Cancel", Close));
	}

	// closed first: the callback may open the next popup
	private void Select(string p_fileNameWithoutExtension)
	{
		Close();
		m_onFileSelected(p_fileNameWithoutExtension);
	}
}
