using UnityEngine;

// guts flying from a dead body part (nothing is rendered here)
public class PlayerDeadGutsFX : MonoBehaviour
{
}
