using UnityEngine;

// The TV in the main menu: its screen shows the level preview while GUIWindowLevelPreviewPopup is open, the video of PictureVideoPlayer otherwise.
public class TV : MonoBehaviour
{
	[SerializeField] private Renderer m_screen = null;

	private string m_levelName = null;

	public void ShowLevelPreview(string p_levelName, bool p_isBuiltIn)
	{
		m_levelName = p_levelName;
		GUIMyLevelPreviewTextures.Get(p_levelName, p_isBuiltIn, delegate(Texture2D p_levelPreviewTex)
		{
			if (m_levelName == p_levelName)
			{
				m_screen.material.mainTexture = p_levelPreviewTex;
			}
		});
	}

	public void HideLevelPreview()
	{
		m_levelName = null;
	}

	private void Update()
	{
		if (m_levelName != null)
		{
			PictureVideoPlayer.Instance.Pause(); // the video goes on where it stopped
		}
		else
		{
			m_screen.material.mainTexture = PictureVideoPlayer.Instance.GetCurrentPicture();
		}
	}
}
