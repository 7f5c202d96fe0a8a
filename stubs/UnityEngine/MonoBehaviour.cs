// Stands in for the Unity engine's MonoBehaviour: the base of a script component. The engine's
// messages (Start, Update, OnApplicationPause...) are plain methods of the subclass that the host
// calls as the engine does.
namespace UnityEngine
{
	public class MonoBehaviour : Object
	{
	}
}
