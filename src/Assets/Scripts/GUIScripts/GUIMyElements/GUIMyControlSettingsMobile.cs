/*
 * Shows two side-by-side buttons that choose between the arcade and realistic VR control modes,
 * optionally inside a headed background box. A click writes the mode to the settings, refreshes
 * both buttons and rebuilds the controls and play windows. For one second after each change,
 * including the one at construction, the player input preview is created and drawn every frame.
 */
using UnityEngine;

public class GUIMyControlSettingsMobile : GUIMyElement
{
	private const float CONTROL_PREVIEW_TIME = 1f;
	
	// bg stuff
	private GUIMyBoxWithHeading m_bgBox = null;
	private GUIMyButton m_arcadeCtrlModeBtn;
	private GUIMyButton m_realisticCtrlModeBtn;
	
	/// <summary>
	/// Starts ten seconds in the past; the constructor's UpdateSelectedStates call replaces it with
	/// the current time anyway.
	/// </summary>
	private float m_lastChangeTime = -10f;
	
	
	
	public GUIMyControlSettingsMobile(Rect p_rect, bool p_isWithBackground)
		:base(p_rect, "Control Mode", true)
	{
		if (p_isWithBackground) {
			m_bgBox = new GUIMyBoxWithHeading(rect, text, GUIMyBoxWithHeading.Size.BIG);
		}
		
		// Each button is half the width minus 30, starting 20 in from the left and 10 below the
		// heading; the second is placed 10 pixels to its right.
		Rect normalBtnContainerRect = new Rect(rect.xMin + 20, rect.yMin + MyConst.BOX_HEADING_OFFSET + 10, p_rect.width * 0.5f - 30, p_rect.height - MyConst.BOX_HEADING_OFFSET - 30);
		m_arcadeCtrlModeBtn = new GUIMyButton(normalBtnContainerRect, "<size=41>Arcade</size>\n\n"
			+ "<size=24>VR head is game independent.\nYour head is in 1-to-1 relation\nwith the VR head.\n\n\n\n"
			+ "<color=green>Stable and easy.</color></size>", ArcadeCtrlModeBtnClick);
		Rect realisticBtnContainerRect = new Rect(normalBtnContainerRect);
		realisticBtnContainerRect.x += realisticBtnContainerRect.width + 10;
		m_realisticCtrlModeBtn = new GUIMyButton(realisticBtnContainerRect, "<size=41>Realistic</size>\n\n"
			+ "<size=24>VR head is rotated with the\nplayer. If the player turns\nthen also the VR head turns.\nIf the player goes over a bump\nthen also the VR head shakes.\n\n"
			+ "<color=red>Can cause motion sickness!</color></size>", RealisticCtrlModeBtnClick);
		
		UpdateSelectedStates();
	}
	
	public override void DrawActive(GUIMyISoundHandler p_sound)
	{
		if (m_bgBox != null) {
			m_bgBox.Draw(p_sound);
		}
		
		m_arcadeCtrlModeBtn.Draw(p_sound);
		m_realisticCtrlModeBtn.Draw(p_sound);
		
		// player preview
		if (Time.realtimeSinceStartup - m_lastChangeTime < CONTROL_PREVIEW_TIME) {
			PlayerInput.Create();
			PlayerInput.Draw();
		}
	}
	
	private void UpdateSelectedStates()
	{
		ControlModeType currentType = GUIMySettings.ControlMode;
		// The button of the current mode is made inactive and tinted a doubled green to mark it as
		// selected.
		m_arcadeCtrlModeBtn.isActive = currentType != ControlModeType.VR_ARCADE;
		m_arcadeCtrlModeBtn.color = m_arcadeCtrlModeBtn.isActive ? Color.white : new Color(0.2f, 1, 0.2f) * 2;
		m_realisticCtrlModeBtn.isActive = currentType != ControlModeType.VR_REALISTIC;
		m_realisticCtrlModeBtn.color = m_realisticCtrlModeBtn.isActive ? Color.white : new Color(0.2f, 1, 0.2f) * 2;
		
		// The old preview is destroyed and the timer restarted, so DrawActive creates a fresh
		// preview for the next second.
		PlayerInput.Destroy();
		m_lastChangeTime = Time.realtimeSinceStartup;
	}
	
	private void ArcadeCtrlModeBtnClick()
	{
		GUIMySettings.ControlMode = ControlModeType.VR_ARCADE;
		UpdateSelectedStates();
		
		// update other tabs if acitive
		GUIMainMenu.Instance.RebuildWindow(GUIWindowType.CONTROLS);
		GUIMainMenu.Instance.RebuildWindow(GUIWindowType.PLAY);
	}
	
	private void RealisticCtrlModeBtnClick()
	{
		GUIMySettings.ControlMode = ControlModeType.VR_REALISTIC;
		UpdateSelectedStates();
		
		// update other tabs if acitive
		GUIMainMenu.Instance.RebuildWindow(GUIWindowType.CONTROLS);
		GUIMainMenu.Instance.RebuildWindow(GUIWindowType.PLAY);
	}
}
