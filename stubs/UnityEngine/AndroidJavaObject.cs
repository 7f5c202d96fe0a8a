// Stands in for the Unity engine's AndroidJavaObject: there is no Java side, so each static call
// is kept in calls ("class.method(arg,arg)") for the host to read, and answers with what the host
// put in answers under the method's name (the type's default otherwise).
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public static List<string> calls = new List<string>();
		public static Dictionary<string, object> answers = new Dictionary<string, object>();

		protected string m_className;

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			calls.Add(m_className + "." + methodName + "(" + string.Join(",", args) + ")");
			object answer;
			if( answers.TryGetValue(methodName, out answer) )
				return (ReturnType)answer;
			return default(ReturnType);
		}
	}
}
