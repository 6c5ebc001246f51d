/*
 * Overlays a full-screen vignette texture whose opacity equals a clamped intensity, which defaults
 * to one half.
 */
using UnityEngine;


/// <summary>
/// Screen vigentte FX.
/// Emulates the dizzy FX know from skyrim for CAMs.
/// </summary>
public class GUIMyVignetteFX : GUIMyElementBase
{
#region Constants
    public const float DEFAULT_INTENSITY = 0.5f;
#endregion

#region My Vars
    private float m_intensity;
    private Rect m_rect;
    private Texture2D m_texture;
    private Matrix4x4 m_GUImatrix;
	private Color m_guiColor = Color.white;
#endregion

    public GUIMyVignetteFX()
    {
        // Sized from the screen at construction, so later resolution changes are not followed.
        this.m_rect = new Rect(0.0f, 0.0f, Screen.width, Screen.height);
        this.m_texture = (Texture2D)Resources.Load("Textures/GUIv3/Vignette");
        this.m_GUImatrix = Matrix4x4.identity;
        Intensity = DEFAULT_INTENSITY;
    }

#region Public Methods
    public float Intensity
    {
        get { return m_intensity; }
        set
        {
            m_intensity = Mathf.Clamp01(value);
			// Intensity goes straight into the tint alpha, so at 0 the texture is invisible but is
			// still drawn.
			m_guiColor.a = m_intensity;
        }
    }
#endregion

#region Lifecycle Methods
    public override void Draw(GUIMyISoundHandler pSound)
    {
		Matrix4x4 guiMatrixBackup = GUI.matrix;
		Color guiColorBackup = GUI.color;
		
		GUI.color = m_guiColor;
		// The identity matrix replaces the current one so the texture covers the screen in pixel
		// units, and both matrix and colour are restored afterwards.
		GUI.matrix = m_GUImatrix;
		GUI.DrawTexture(m_rect, m_texture);
		
		GUI.matrix = guiMatrixBackup;
		GUI.color = guiColorBackup;
    }
#endregion
}
