/*
 * Draws two tilted black bands across the top and bottom of the screen, whose height and tilt
 * follow an intensity between 0 and 1. UpdateRectsAndMatrices computes the bands and their GUI
 * matrices from the constructor and whenever Intensity changes, and Draw only replays them. Screen
 * size is read at that point, so the layout follows a resolution change only after the next
 * intensity change.
 */
using UnityEngine;


/// <summary>
/// Screen frame FX.
/// Emulates the dizzy FX know from some games when you get hit.
/// Black borders are displayed on the screen frame.
/// </summary>
public class GUIMyScreenFrameFX : GUIMyElementBase
{
	#region Constants

	public const float DEFAULT_INTENSITY = 0.34f;
	private const float TOP_TO_BOT_SIZE_RATIO = 0.55f;
	private const float ANGLE_TOP = -2.5f;
	private const float ANGLE_BOT = -4.25f;

	#endregion

	#region My Vars

	private Texture2D m_texture;
	private Matrix4x4 m_GUImatrixTop;
	private Matrix4x4 m_GUImatrixBot;
	private Rect m_rectTop;
	private Rect m_rectBot;

	#endregion

	#region Member Vars

	private float m_intensity = DEFAULT_INTENSITY;

	#endregion

	public GUIMyScreenFrameFX()
	{
		m_texture = MyConst.FBGUISkin.GetStyle("v3_black_screen").normal.background;
        UpdateRectsAndMatrices();
	}

	#region Public Methods

	public float Intensity
	{
		get { return m_intensity; }
		set
		{
			// The value is clamped to 0..1, and recomputation is skipped when the clamped value is
			// unchanged.
			float fixedIntensity = Mathf.Clamp01(value);
			if (m_intensity != fixedIntensity)
			{
				m_intensity = fixedIntensity;
				UpdateRectsAndMatrices();
			}
		}
	}

	#endregion

	#region Lifecycle Methods

	public override void Draw(GUIMyISoundHandler pSound)
	{		
		// At zero nothing is drawn. Otherwise each band's matrix replaces the GUI matrix outright,
		// so outer GUI scaling does not apply, and the previous matrix is restored afterwards.
		if (m_intensity > 0.0)
		{
			// backup matrix
			Matrix4x4 guiMatrixBackup = GUI.matrix;

			// set top matrix
			GUI.matrix = m_GUImatrixTop;

			// draw top part
			GUI.DrawTexture(m_rectTop, m_texture);

			// draw bottom part
			GUI.matrix = m_GUImatrixBot;
			GUI.DrawTexture(m_rectBot, m_texture);
			
			// reset GUI
			GUI.matrix = guiMatrixBackup;
		}
	}

	#endregion

    private void UpdateRectsAndMatrices()
    {
		// define GUI matrices
		this.m_GUImatrixTop = Matrix4x4.identity;
		this.m_GUImatrixTop *= Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(Vector3.forward * ANGLE_TOP), Vector3.one);
		// The top band is 55 percent of the screen height at full intensity; e.g. a 1000-high
		// screen at 0.34 gives a band 187 high, shifted 74.8 left and 5 up so the rotated edge
		// leaves no gap.
		float height = Screen.height * TOP_TO_BOT_SIZE_RATIO * m_intensity;
		float offset = height * 0.4f;
		m_rectTop = new Rect(-offset, -5, Screen.width + offset, height);

		// define GUI matrices
		this.m_GUImatrixBot = Matrix4x4.identity;
		// Translating to the bottom-right corner, rotating and translating back turns the bottom
		// band about that corner, from -4.25 degrees at intensity 0 to -2.5 at 1.
		this.m_GUImatrixBot *= Matrix4x4.TRS(new Vector3(Screen.width, Screen.height, 0.0f), Quaternion.identity, Vector3.one);
		this.m_GUImatrixBot *= Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(Vector3.forward * Mathf.Lerp(ANGLE_BOT, ANGLE_TOP, m_intensity)), Vector3.one);
		this.m_GUImatrixBot *= Matrix4x4.TRS(new Vector3(-Screen.width, -Screen.height, 0.0f), Quaternion.identity, Vector3.one);
		height = Screen.height * 0.45f * m_intensity;
		offset = height * 0.4f;
		// The bottom band is 45 percent of the screen height at full intensity, extended 5 below
		// the bottom edge and to the right by 40 percent of its height.
		m_rectBot = new Rect(0, Screen.height - height, Screen.width + offset, height + 5);
    }
}
