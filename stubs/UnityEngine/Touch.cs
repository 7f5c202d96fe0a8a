// Stands in for the Unity engine's Touch: one finger on the screen, as Input.GetTouch gives it.
namespace UnityEngine
{
	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}
}
