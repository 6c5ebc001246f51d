using UnityEngine;

// blood trail of a dead body part sliding over the ground (nothing is rendered here)
public class BloodSkidEffect : MonoBehaviour
{
}
