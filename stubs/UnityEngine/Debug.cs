// Stands in for the Unity engine's Debug: Log prints to the console and keeps each message in
// messages for the host to read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Debug
	{
		public static List<string> messages = new List<string>();

		public static void Log(object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.Out.WriteLine(text);
			messages.Add(text);
		}
	}
}
