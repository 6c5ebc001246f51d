// Stand-in for the Google Cardboard SDK's CardboardEye, with the game's patch field m_isRenderUI (the SDK is not available here).
using UnityEngine;

public class CardboardEye : MonoBehaviour
{
	public bool m_isRenderUI = false;
}
