// Stands in for the Unity engine's AndroidJavaClass: a Java class by name, whose static methods
// AndroidJavaObject.CallStatic records.
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
			m_className = className;
		}
	}
}
