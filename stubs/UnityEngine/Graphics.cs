// Stands in for the Unity engine's Graphics. Nothing is drawn: drawCalls counts the draws.
namespace UnityEngine
{
	public class Graphics
	{
		public static int drawCalls;

		public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix)
		{
			drawCalls ++;
		}
	}
}
