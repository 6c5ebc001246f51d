/*
 * Overlays replay controls: a close button that stops playback and a pause/continue toggle. Update
 * keeps the toggle icon in step with PlayerReplay while a replay is playing, and Draw rebuilds the
 * ghost info text only when the ghost name changes.
 */
using UnityEngine;

public class GUIWindowReplay : GUIMyWindowBase
{
	private GUIMyButton m_pauseContinueBtn;
	private string m_replayName;
	private GUIMyText m_replayData;

	public GUIWindowReplay(GUILevelBase parent)
		: base(parent)
	{
		Rebuild();
	}

	public override void Update()
	{
		base.Update();

		if (m_pauseContinueBtn != null
			&& PlayerReplay.IsPlaying)
		{
			m_pauseContinueBtn.style = PlayerReplay.IsPaused
				? "v3_btn_play"
				: "v3_btn_pause";
		}
	}

	public override void Rebuild()
	{
		ClearElements();

		// Close button.
		Rect closeButtonRect = new Rect(10f, 10f, MyConst.BTN_SIZE_CIRCLE, MyConst.BTN_SIZE_CIRCLE);
		// This button stops the replay through PlayerReplay rather than closing the window itself.
		AddElement(new GUIMyButton(closeButtonRect, string.Empty, delegate() { PlayerReplay.Stop(); }, true, "v3_btn_close"));

		// The pause toggle is placed 10 units to the right of the close button.
		closeButtonRect.x += closeButtonRect.width + 10f;

		m_pauseContinueBtn = new GUIMyButton(closeButtonRect, string.Empty,
			delegate() 
			{
				if (PlayerReplay.IsPaused)
				{
					PlayerReplay.Continue();
				}
				else
				{
					PlayerReplay.Pause();
				}
			},	true, "v3_btn_pause");
		AddElement(m_pauseContinueBtn);

		// A 380 by 60 label at the bottom-left of the screen holds the ghost info.
		m_replayData = new GUIMyText(new Rect(0f, MyConst.SCREEN_HEIGHT - 60, 380, 60f), string.Empty, "v3_label_middle_left");
		AddElement(m_replayData);
	}

	public override void Draw()
	{
		base.Draw();

		// Caching the name means GetGhostText runs only when a different ghost is playing.
		if (m_replayName != PlayerReplay.GetGhostName)
		{
			m_replayName = PlayerReplay.GetGhostName;

			m_replayData.text = UtilityGhost.GetGhostText(PlayerReplay.GetGhostName, PlayerReplay.GetGhostScore, GUILevelBase.IsTrickDetectedLevel);
		}
	}
}
