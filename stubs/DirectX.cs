// Stand-in for Managed DirectX's Microsoft.DirectX math types: only the members that the library
// calls. Matrix products are real 4x4 products in Direct3D's row-vector convention.
namespace Microsoft.DirectX
{
	public struct Vector3
	{
		public float X, Y, Z;

		public Vector3(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}
	}

	public struct Vector4
	{
		public float X, Y, Z, W;

		public Vector4(float x, float y, float z, float w)
		{
			X = x;
			Y = y;
			Z = z;
			W = w;
		}
	}

	public struct Matrix
	{
		public float M11, M12, M13, M14;
		public float M21, M22, M23, M24;
		public float M31, M32, M33, M34;
		public float M41, M42, M43, M44;

		public static Matrix Identity
		{
			get
			{
				Matrix m = new Matrix();
				m.M11 = m.M22 = m.M33 = m.M44 = 1f;
				return m;
			}
		}

		public static Matrix Translation(float x, float y, float z)
		{
			Matrix m = Identity;
			m.M41 = x;
			m.M42 = y;
			m.M43 = z;
			return m;
		}

		public static Matrix Translation(Vector3 v)
		{
			return Translation(v.X, v.Y, v.Z);
		}

		public static Matrix Scaling(float x, float y, float z)
		{
			Matrix m = Identity;
			m.M11 = x;
			m.M22 = y;
			m.M33 = z;
			return m;
		}

		public static Matrix RotationZ(float angle)
		{
			Matrix m = Identity;
			m.M11 = m.M22 = (float)System.Math.Cos(angle);
			m.M12 = (float)System.Math.Sin(angle);
			m.M21 = -m.M12;
			return m;
		}

		public static Matrix operator *(Matrix a, Matrix b)
		{
			float[] x = a.to_array(), y = b.to_array(), r = new float[16];
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					for (int k = 0; k < 4; k++)
						r[i * 4 + j] += x[i * 4 + k] * y[k * 4 + j];
			Matrix m = new Matrix();
			m.M11 = r[0]; m.M12 = r[1]; m.M13 = r[2]; m.M14 = r[3];
			m.M21 = r[4]; m.M22 = r[5]; m.M23 = r[6]; m.M24 = r[7];
			m.M31 = r[8]; m.M32 = r[9]; m.M33 = r[10]; m.M34 = r[11];
			m.M41 = r[12]; m.M42 = r[13]; m.M43 = r[14]; m.M44 = r[15];
			return m;
		}

		private float[] to_array()
		{
			return new float[] { M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44 };
		}
	}
}
