// Stand-in for Unity's Mathf, Random and AnimationCurve (the engine is not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = MathF.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float f) => Math.Abs(f);
		public static float Sqrt(float f) => MathF.Sqrt(f);
		public static float Pow(float f, float p) => MathF.Pow(f, p);
		public static float Floor(float f) => MathF.Floor(f);
		public static int RoundToInt(float f) => (int)Math.Round(f);
		public static int FloorToInt(float f) => (int)MathF.Floor(f);
		public static float Sign(float f) => f >= 0f ? 1f : -1f;
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
		public static float Clamp01(float value) => Clamp(value, 0f, 1f);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

		// 2D gradient noise (Perlin) in about [0, 1]: a pseudo-random unit gradient at each integer lattice point
		public static float PerlinNoise(float x, float y)
		{
			int x0 = (int)MathF.Floor(x), y0 = (int)MathF.Floor(y);
			float fx = x - x0, fy = y - y0;
			float u = Fade(fx), v = Fade(fy);
			float n0 = Lerp(Grad(x0, y0, fx, fy), Grad(x0 + 1, y0, fx - 1f, fy), u);
			float n1 = Lerp(Grad(x0, y0 + 1, fx, fy - 1f), Grad(x0 + 1, y0 + 1, fx - 1f, fy - 1f), u);
			return Clamp01(0.5f + Lerp(n0, n1, v) * 0.7071f);
		}

		private static float Fade(float t) => t * t * t * (t * (t * 6f - 15f) + 10f);

		private static float Grad(int ix, int iy, float dx, float dy)
		{
			uint h = unchecked((uint)ix * 374761393u + (uint)iy * 668265263u);
			h = unchecked((h ^ (h >> 13)) * 1274126177u);
			float angle = (h >> 16) / 65536f * 2f * PI;
			return MathF.Cos(angle) * dx + MathF.Sin(angle) * dy;
		}
	}

	public static class Random
	{
		private static int s_seed = Environment.TickCount;
		private static System.Random s_random = new System.Random(s_seed);

		public static int seed
		{
			get { return s_seed; }
			// A seed gives a different sequence here than in Unity, repeatable only within this
			// stub.
			set { s_seed = value; s_random = new System.Random(value); }
		}

		// [0, 1], both ends included as in Unity
		public static float value => (float)(s_random.Next(0, 16777217) / 16777216.0);

		public static float Range(float min, float max) => min + (max - min) * value;

		// max is exclusive
		public static int Range(int min, int max) => max > min ? s_random.Next(min, max) : min;
	}

	public class AnimationCurve
	{
		private readonly List<KeyValuePair<float, float>> m_keys = new List<KeyValuePair<float, float>>();

		// returns the index of the new key, -1 if a key already exists at that time
		public int AddKey(float time, float value)
		{
			int i = 0;
			while (i < m_keys.Count && m_keys[i].Key < time) { i++; }
			if (i < m_keys.Count && m_keys[i].Key == time) { return -1; }
			m_keys.Insert(i, new KeyValuePair<float, float>(time, value));
			return i;
		}

		// linear between keys, clamped to the first and last key outside them
		public float Evaluate(float time)
		{
			if (m_keys.Count == 0) { return 0f; }
			if (time <= m_keys[0].Key) { return m_keys[0].Value; }
			for (int i = 1; i < m_keys.Count; i++)
			{
				if (time <= m_keys[i].Key)
				{
					KeyValuePair<float, float> a = m_keys[i - 1], b = m_keys[i];
					// Straight lines between keys in this stub; Unity's curve is smooth through
					// them, so in-between values differ.
					return a.Value + (b.Value - a.Value) * (time - a.Key) / (b.Key - a.Key);
				}
			}
			return m_keys[m_keys.Count - 1].Value;
		}
	}
}
