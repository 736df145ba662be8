// A stand-in for Unity's engine: UnityEngine.Vector3, only what the gf library, its example and tests call.

namespace UnityEngine
{
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero
		{
			get { return new Vector3(0f, 0f, 0f); }
		}

		public static Vector3 one
		{
			get { return new Vector3(1f, 1f, 1f); }
		}

		public static Vector3 up
		{
			get { return new Vector3(0f, 1f, 0f); }
		}

		public static Vector3 operator *(Vector3 vector, float scale)
		{
			return new Vector3(vector.x * scale, vector.y * scale, vector.z * scale);
		}
	}
}
