// Stand-in for Unity's Matrix4x4 (the engine is not available here).
namespace UnityEngine
{
	public struct Matrix4x4
	{
		// m<row><column>, as in Unity
		public float m00, m01, m02, m03;
		public float m10, m11, m12, m13;
		public float m20, m21, m22, m23;
		public float m30, m31, m32, m33;

		private float[] ToArray() => new float[] { m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33 };

		private static Matrix4x4 FromArray(float[] a) => new Matrix4x4
		{
			m00 = a[0], m01 = a[1], m02 = a[2], m03 = a[3], m10 = a[4], m11 = a[5], m12 = a[6], m13 = a[7],
			m20 = a[8], m21 = a[9], m22 = a[10], m23 = a[11], m30 = a[12], m31 = a[13], m32 = a[14], m33 = a[15]
		};

		public static Matrix4x4 identity => new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f };

		public static Matrix4x4 Scale(Vector3 v) => new Matrix4x4 { m00 = v.x, m11 = v.y, m22 = v.z, m33 = 1f };

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			// columns: the rotated axes scaled, then the translation
			Vector3 cx = q * new Vector3(s.x, 0f, 0f), cy = q * new Vector3(0f, s.y, 0f), cz = q * new Vector3(0f, 0f, s.z);
			return new Matrix4x4
			{
				m00 = cx.x, m01 = cy.x, m02 = cz.x, m03 = pos.x,
				m10 = cx.y, m11 = cy.y, m12 = cz.y, m13 = pos.y,
				m20 = cx.z, m21 = cy.z, m22 = cz.z, m23 = pos.z,
				m33 = 1f
			};
		}

		public Matrix4x4 inverse
		{
			get
			{
				// Gauss-Jordan elimination with partial pivoting; a singular matrix gives the zero matrix as in Unity
				float[] m = ToArray();
				float[,] a = new float[4, 8];
				for (int r = 0; r < 4; r++)
				{
					for (int c = 0; c < 4; c++) { a[r, c] = m[r * 4 + c]; }
					a[r, 4 + r] = 1f;
				}
				for (int c = 0; c < 4; c++)
				{
					int pivot = c;
					for (int r = c + 1; r < 4; r++) { if (System.Math.Abs(a[r, c]) > System.Math.Abs(a[pivot, c])) { pivot = r; } }
					if (System.Math.Abs(a[pivot, c]) < 1E-12f) { return new Matrix4x4(); }
					for (int k = 0; k < 8; k++) { (a[c, k], a[pivot, k]) = (a[pivot, k], a[c, k]); }
					float div = a[c, c];
					for (int k = 0; k < 8; k++) { a[c, k] /= div; }
					for (int r = 0; r < 4; r++)
					{
						if (r == c) { continue; }
						float f = a[r, c];
						for (int k = 0; k < 8; k++) { a[r, k] -= f * a[c, k]; }
					}
				}
				float[] res = new float[16];
				for (int r = 0; r < 4; r++) { for (int c = 0; c < 4; c++) { res[r * 4 + c] = a[r, 4 + c]; } }
				return FromArray(res);
			}
		}

		public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
		{
			float[] a = lhs.ToArray(), b = rhs.ToArray(), res = new float[16];
			for (int r = 0; r < 4; r++)
			{
				for (int c = 0; c < 4; c++)
				{
					res[r * 4 + c] = a[r * 4] * b[c] + a[r * 4 + 1] * b[4 + c] + a[r * 4 + 2] * b[8 + c] + a[r * 4 + 3] * b[12 + c];
				}
			}
			return FromArray(res);
		}

		public static Vector4 operator *(Matrix4x4 lhs, Vector4 v) => new Vector4(
			lhs.m00 * v.x + lhs.m01 * v.y + lhs.m02 * v.z + lhs.m03 * v.w,
			lhs.m10 * v.x + lhs.m11 * v.y + lhs.m12 * v.z + lhs.m13 * v.w,
			lhs.m20 * v.x + lhs.m21 * v.y + lhs.m22 * v.z + lhs.m23 * v.w,
			lhs.m30 * v.x + lhs.m31 * v.y + lhs.m32 * v.z + lhs.m33 * v.w);

		public Vector3 MultiplyPoint(Vector3 p)
		{
			Vector4 v = this * new Vector4(p.x, p.y, p.z, 1f);
			return new Vector3(v.x, v.y, v.z) / v.w;
		}

		/// <summary>
		/// Every element is compared exactly in this stub, while Unity compares columns as Vector4
		/// within a small tolerance.
		/// </summary>
		public static bool operator ==(Matrix4x4 lhs, Matrix4x4 rhs) => System.Linq.Enumerable.SequenceEqual(lhs.ToArray(), rhs.ToArray());
		public static bool operator !=(Matrix4x4 lhs, Matrix4x4 rhs) => !(lhs == rhs);
	}
}
