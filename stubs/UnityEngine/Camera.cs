// Stands in for the Unity engine's Camera: the game's camera, orthographic at the origin with a
// size of 1, filling the screen. The host sets main.
namespace UnityEngine
{
	public class Camera : Object
	{
		// Half the height of the view in world units.
		private const float OrthographicSize = 1f;

		public static Camera main { get; set; }

		// Screen pixels (from the bottom-left) to world units; z is kept.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float aspect = (float)Screen.width / Screen.height;
			float x = (position.x / Screen.width * 2f - 1f) * OrthographicSize * aspect;
			float y = (position.y / Screen.height * 2f - 1f) * OrthographicSize;
			return new Vector3(x, y, position.z);
		}
	}
}
