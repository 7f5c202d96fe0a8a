// Stands in for the Unity engine's GameObject: a named object that the components are added to.
namespace UnityEngine
{
	public class GameObject : Object
	{
		public GameObject(string name)
		{
			this.name = name;
		}

		public T AddComponent<T>() where T : Object, new()
		{
			return new T();
		}
	}
}
