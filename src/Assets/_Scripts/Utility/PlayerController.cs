using UnityEngine;

// Rides the player (tagged "Player") down the level: forward at a plain speed, turned by PlayerInput (there is no physics here).
// Deadly surfaces send it OnPlayerOffRoad, SuppressDeathMessage and OnPlayerCollisionDeadlySurface.
public class PlayerController : MonoBehaviour
{
	private const float SPEED = 15f;
	private const float OFF_ROAD_SPEED_FACTOR = 0.5f;
	private const float TURN_SPEED = 60f; // degrees per second at full steering
	private const string DEATH_MESSAGE = "You crashed!";

	private static string s_gameOverMessage = null;

	private PlayerState m_state = PlayerState.Ride;
	private bool m_isOffRoad = false;
	private bool m_isDeathMessageSuppressed = false;

	// message of the player's last death, null if none
	public static string GameOverMessage
	{
		get { return s_gameOverMessage; }
		set { s_gameOverMessage = value; }
	}

	public Vector3 BordUpVector
	{
		get { return transform.up; }
	}

	public void SetState(PlayerState p_state)
	{
		m_state = p_state;
	}

	private void Update()
	{
		if (m_state != PlayerState.Ride || PlayerReplay.IsPlaying || GUILevelBase.IsLevelFinished || GUILevelBase.IsLevelFailed)
		{
			return;
		}

		transform.Rotate(Vector3.up * (PlayerInput.Steering * TURN_SPEED * Time.deltaTime));
		transform.position += transform.forward * (SPEED * (m_isOffRoad ? OFF_ROAD_SPEED_FACTOR : 1f) * Time.deltaTime);
		m_isOffRoad = false;

		PlayerReplay.Record(transform);
	}

	public void OnPlayerOffRoad()
	{
		m_isOffRoad = true;
	}

	public void SuppressDeathMessage()
	{
		m_isDeathMessageSuppressed = true;
	}

	public void OnPlayerCollisionDeadlySurface()
	{
		if (m_state == PlayerState.Ride)
		{
			m_state = PlayerState.Dead;
			s_gameOverMessage = m_isDeathMessageSuppressed ? null : DEATH_MESSAGE;
			GUILevelBase.SetLevelFailed(s_gameOverMessage);
		}
	}
}
