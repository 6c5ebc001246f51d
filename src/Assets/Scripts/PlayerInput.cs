using UnityEngine;

// The player's steering. Without a device to tilt, the tilt is set with two on-screen buttons; the calibration is the neutral tilt.
public static class PlayerInput
{
	private const float TILT_STEP = 0.5f;

	private static bool s_isCreated = false;
	private static float s_tilt = 0f;
	private static float s_calibration = 0f;

	// -1 (full left) to 1 (full right), 0 if not created
	public static float Steering
	{
		get
		{
			if (!s_isCreated)
			{
				return 0f;
			}
			// The factor runs from 0.5 to 1.5 for a sensitivity of 0 to 1, e.g. tilt 0.5,
			// calibration 0, sensitivity 1 gives 0.75.
			return Mathf.Clamp((s_tilt - s_calibration) * (0.5f + GUIMySettings.TiltSensitivity), -1f, 1f);
		}
	}

	public static void Create()
	{
		if (!s_isCreated)
		{
			// Repeated calls keep the current tilt; only a new creation restarts it at the
			// calibration.
			s_isCreated = true;
			s_tilt = s_calibration;
		}
	}

	public static void Destroy()
	{
		// Tilt and calibration are kept; only Steering drops to 0.
		s_isCreated = false;
	}

	public static void Draw()
	{
		if (!s_isCreated)
		{
			return;
		}

		float size = MyConst.BTN_SIZE_CIRCLE;
		if (GUI.Button(new Rect(10f, MyConst.SCREEN_HEIGHT - size - 10f, size, size), "<"))
		{
			// Steps of 0.5 give the tilt values -1, -0.5, 0, 0.5 and 1, starting from 0.
			s_tilt = Mathf.Clamp(s_tilt - TILT_STEP, -1f, 1f);
		}
		if (GUI.Button(new Rect(MyConst.SCREEN_WIDTH - size - 10f, MyConst.SCREEN_HEIGHT - size - 10f, size, size), ">"))
		{
			s_tilt = Mathf.Clamp(s_tilt + TILT_STEP, -1f, 1f);
		}
	}

	public static void SaveCurrentAsCalibration()
	{
		s_calibration = s_tilt;
	}
}
