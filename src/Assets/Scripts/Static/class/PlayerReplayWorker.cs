using System;
using System.Globalization;
using UnityEngine;

/**
 * Replays a recorded run (see PlayerReplay) by moving its own transform, the model to replay on is a child of it.
 * Destroys itself at the end of the run unless DontDestroyAfterFinish is set.
 */

public class PlayerReplayWorker : MonoBehaviour
{
	public event Action OnFinish;

	private int m_modelID = 0;
	private float[] m_times = new float[0];
	private Vector3[] m_positions = new Vector3[0];
	private Quaternion[] m_rotations = new Quaternion[0];

	private GameObject m_model = null;
	private bool m_isPlaying = false;
	private float m_time = 0f;
	private int m_index = 0;


	public int ModelID { get { return m_modelID; } }

	public GameObject Model { get { return m_model; } }

	public bool DontDestroyAfterFinish { get; set; }

	/**
	 * Play in real time instead of game time (which stands still while the game is paused).
	 */
	public bool IsUnscaledTime { get; set; }


	public void Init(string p_replayData)
	{
		string[] samples = p_replayData.Split(';');
		m_modelID = int.Parse(samples[0]);
		int count = samples.Length - 1;
		m_times = new float[count];
		m_positions = new Vector3[count];
		m_rotations = new Quaternion[count];
		for (int i = 0; i < count; i++)
		{
			string[] v = samples[i + 1].Split(',');
			float[] f = Array.ConvertAll(v, s => float.Parse(s, CultureInfo.InvariantCulture));
			m_times[i] = f[0];
			m_positions[i] = new Vector3(f[1], f[2], f[3]);
			m_rotations[i] = new Quaternion(f[4], f[5], f[6], f[7]);
		}
	}


	public void Play(GameObject p_model)
	{
		m_model = p_model;
		m_isPlaying = true;
		SetTime(0f);
	}


	public void SetTime(float p_time)
	{
		m_time = p_time;
		if (m_times.Length == 0)
		{
			return;
		}

		if (m_index > 0 && m_times[m_index] > m_time)
		{
			m_index = 0;
		}
		while (m_index < m_times.Length - 1 && m_times[m_index + 1] <= m_time)
		{
			m_index++;
		}

		int next = Mathf.Min(m_index + 1, m_times.Length - 1);
		float span = m_times[next] - m_times[m_index];
		float t = span > 0f ? Mathf.Clamp01((m_time - m_times[m_index]) / span) : 0f;
		transform.position = m_positions[m_index] + (m_positions[next] - m_positions[m_index]) * t;
		transform.rotation = Quaternion.Slerp(m_rotations[m_index], m_rotations[next], t);
	}


	private void Update()
	{
		if (!m_isPlaying)
		{
			return;
		}

		SetTime(m_time + (IsUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime));

		if (m_times.Length == 0 || m_time >= m_times[m_times.Length - 1])
		{
			m_isPlaying = false;
			if (OnFinish != null)
			{
				OnFinish();
			}
			if (!DontDestroyAfterFinish)
			{
				Destroy(gameObject);
			}
		}
	}
}
