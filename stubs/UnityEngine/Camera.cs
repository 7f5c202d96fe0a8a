// Stands in for the Unity engine's Camera: an orthographic camera at the origin that fills the
// screen. The host sets main and calls Render each frame, which calls onPostRender as the engine
// does after it has drawn the camera.
namespace UnityEngine
{
	public class Camera : Object
	{
		public delegate void CameraCallback(Camera cam);

		public static CameraCallback onPostRender;

		public static Camera main { get; set; }

		// Half the height of the view in world units.
		public float orthographicSize { get; set; } = 1f;

		// Screen pixels (from the bottom-left) to world units; z is kept.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float aspect = (float)Screen.width / (float)Screen.height;
			float x = (position.x / (float)Screen.width * 2f - 1f) * orthographicSize * aspect;
			float y = (position.y / (float)Screen.height * 2f - 1f) * orthographicSize;
			return new Vector3(x, y, position.z);
		}

		public void Render()
		{
			if( onPostRender != null )
				onPostRender(this);
		}
	}
}
