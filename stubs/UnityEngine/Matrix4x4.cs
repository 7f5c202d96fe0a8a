// Stands in for the Unity engine's Matrix4x4: a transform matrix, mRowColumn as in the engine.
namespace UnityEngine
{
	public struct Matrix4x4
	{
		public float m00;
		public float m01;
		public float m02;
		public float m03;
		public float m10;
		public float m11;
		public float m12;
		public float m13;
		public float m20;
		public float m21;
		public float m22;
		public float m23;
		public float m30;
		public float m31;
		public float m32;
		public float m33;

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				m.m00 = 1f;
				m.m11 = 1f;
				m.m22 = 1f;
				m.m33 = 1f;
				return m;
			}
		}

		// Sets this matrix to translate by pos, rotate by q and scale by s (scale first).
		public void SetTRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			float xx = q.x * q.x;
			float yy = q.y * q.y;
			float zz = q.z * q.z;
			float xy = q.x * q.y;
			float xz = q.x * q.z;
			float yz = q.y * q.z;
			float wx = q.w * q.x;
			float wy = q.w * q.y;
			float wz = q.w * q.z;
			m00 = (1f - 2f * (yy + zz)) * s.x;
			m01 = 2f * (xy - wz) * s.y;
			m02 = 2f * (xz + wy) * s.z;
			m03 = pos.x;
			m10 = 2f * (xy + wz) * s.x;
			m11 = (1f - 2f * (xx + zz)) * s.y;
			m12 = 2f * (yz - wx) * s.z;
			m13 = pos.y;
			m20 = 2f * (xz - wy) * s.x;
			m21 = 2f * (yz + wx) * s.y;
			m22 = (1f - 2f * (xx + yy)) * s.z;
			m23 = pos.z;
			m30 = 0f;
			m31 = 0f;
			m32 = 0f;
			m33 = 1f;
		}
	}
}
