// Stand-in for Unity's audio, rigidbody, joint and animator components (the engine is not available here: no sound device, no physics, no animation clips).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		private float m_volume = 1f;

		public AudioClip clip { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }

		// no sound device: a clip counts as playing from Play until Stop
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = clip != null; System.Console.WriteLine("AudioSource.Play " + (clip != null ? clip.name : "null") + " volume " + volume.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture)); }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	public sealed class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;

		public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
	}

	public class Joint : Component
	{
		public float breakForce { get; set; } = float.PositiveInfinity;
		public float breakTorque { get; set; } = float.PositiveInfinity;
	}

	public sealed class CharacterJoint : Joint
	{
	}

	public struct AnimatorStateInfo
	{
		internal AnimatorStateInfo(float p_normalizedTime) { normalizedTime = p_normalizedTime; }

		public float normalizedTime { get; }
	}

	public sealed class Animator : Behaviour
	{
		// no animation clips here: every state lasts one second
		private const float STATE_LENGTH = 1f;

		private readonly Dictionary<int, float> m_layerStateStartTimes = new Dictionary<int, float>();
		private readonly Dictionary<string, int> m_integers = new Dictionary<string, int>();

		public bool applyRootMotion { get; set; } = true;

		public void Play(string stateName, int layer, float normalizedTime) { m_layerStateStartTimes[layer] = Time.time - normalizedTime * STATE_LENGTH; }

		// a changed parameter makes the base layer enter another state
		public void SetInteger(string name, int value)
		{
			if (m_integers.TryGetValue(name, out int old) && old == value) { return; }
			m_integers[name] = value;
			m_layerStateStartTimes[0] = Time.time;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (!m_layerStateStartTimes.TryGetValue(layerIndex, out float start)) { m_layerStateStartTimes[layerIndex] = start = Time.time; }
			return new AnimatorStateInfo((Time.time - start) / STATE_LENGTH);
		}
	}
}
