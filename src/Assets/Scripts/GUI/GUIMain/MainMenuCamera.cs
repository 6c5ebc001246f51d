using UnityEngine;

// On the main menu's camera: moves it to the view of its state (the menu or the TV showing a level preview).
public class MainMenuCamera : MonoBehaviour
{
	public enum State
	{
		STATE_DEFAULT,
		STATE_TV
	}

	private const float SPEED = 3f;

	private static MainMenuCamera s_instance = null;

	[SerializeField] private Transform m_defaultView = null;
	[SerializeField] private Transform m_tvView = null;

	private State m_state = State.STATE_DEFAULT;

	public static MainMenuCamera Instance
	{
		get { return s_instance; }
	}

	public void SetState(State p_state)
	{
		m_state = p_state;
	}

	private void Awake()
	{
		// The last camera to awake is the instance.
		s_instance = this;
	}

	private void OnDestroy()
	{
		s_instance = null;
	}

	private void Update()
	{
		Transform view = m_state == State.STATE_TV ? m_tvView : m_defaultView;
		// Moves deltaTime * 3 of the remaining way per frame, e.g. 5% at 60 fps; clamped so a long
		// frame never overshoots.
		float t = Mathf.Clamp01(Time.deltaTime * SPEED);
		transform.position += (view.position - transform.position) * t;
		transform.rotation = Quaternion.Slerp(transform.rotation, view.rotation, t);
	}
}
