// Stands in for the Unity engine's Vector2: a 2D vector or point.
namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public void Set(float newX, float newY)
		{
			x = newX;
			y = newY;
		}

		// As in the engine, t is clamped to 0..1.
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
		{
			if( t < 0f )
				t = 0f;
			else if( t > 1f )
				t = 1f;
			return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
		}
	}
}
