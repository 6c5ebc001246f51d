using UnityEngine;

// On the main camera of a level: follows its target from behind, or films it like a replay cinematic.
public class CameraFollow : MonoBehaviour
{
	public enum State
	{
		Follow,
		ReplayCinematic
	}

	private const float DISTANCE = 6f;
	private const float HEIGHT = 3f;
	private const float DAMPING = 5f;
	private const float CINEMATIC_MAX_DISTANCE = 30f;

	public Transform target;
	public State cameraState = State.Follow;

	public void SetPosition(Vector3 p_position)
	{
		transform.position = p_position;
	}

	private void LateUpdate()
	{
		if (target == null)
		{
			return;
		}

		if (cameraState == State.ReplayCinematic)
		{
			// the camera stands still, when the target gets too far it moves on to a spot ahead of it
			if ((target.position - transform.position).magnitude > CINEMATIC_MAX_DISTANCE)
			{
				transform.position = target.position + target.forward * (CINEMATIC_MAX_DISTANCE * 0.5f) + Vector3.up * HEIGHT;
			}
		}
		else
		{
			Vector3 wantedPosition = target.position - target.forward * DISTANCE + Vector3.up * HEIGHT;
			transform.position += (wantedPosition - transform.position) * Mathf.Clamp01(Time.deltaTime * DAMPING);
		}
		transform.LookAt(target.position);
	}
}
