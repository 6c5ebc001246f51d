// Stand-in for the Google Cardboard SDK's CardboardHead (the SDK is not available here).
using UnityEngine;

public class CardboardHead : MonoBehaviour
{
	public Ray Gaze
	{
		get { return new Ray(transform.position, transform.forward); }
	}
}
