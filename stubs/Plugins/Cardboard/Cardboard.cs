// Stand-in for the Google Cardboard SDK's Cardboard (the SDK is not available here).
using UnityEngine;

public class Cardboard : MonoBehaviour
{
	private static Cardboard s_sdk = null;

	public static Cardboard SDK
	{
		get
		{
			if (s_sdk == null)
			{
				s_sdk = FindObjectOfType<Cardboard>();
			}
			if (s_sdk == null)
			{
				s_sdk = new GameObject("Cardboard").AddComponent<Cardboard>();
			}
			return s_sdk;
		}
	}

	private bool m_enableSettingsButton = true;
	public bool EnableSettingsButton
	{
		get { return m_enableSettingsButton; }
		set { m_enableSettingsButton = value; }
	}
}
