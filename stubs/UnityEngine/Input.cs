// Stands in for the Unity engine's Input. The host sets each frame's state (Set* methods) and calls
// NextFrame when a frame ends, which clears the keys pressed during it.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Input
	{
		private static Vector3 s_mousePosition;
		private static bool[] s_mouseButtons = new bool[3];
		// Keys go by the engine's key names ("escape", "space", "p"), as GetKey(string) takes them.
		private static HashSet<string> s_heldKeys = new HashSet<string>();
		private static HashSet<string> s_pressedKeys = new HashSet<string>();
		private static Touch[] s_touches = new Touch[0];

		// Pixels from the bottom-left corner of the screen.
		public static Vector3 mousePosition
		{
			get { return s_mousePosition; }
		}

		public static int touchCount
		{
			get { return s_touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return s_touches[index];
		}

		// 0 left, 1 right, 2 middle.
		public static bool GetMouseButton(int button)
		{
			return s_mouseButtons[button];
		}

		public static bool GetKey(KeyCode key)
		{
			return s_heldKeys.Contains(KeyName(key));
		}

		public static bool GetKey(string name)
		{
			return s_heldKeys.Contains(name);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_pressedKeys.Contains(KeyName(key));
		}

		public static void SetMouse(float x, float y)
		{
			s_mousePosition = new Vector3(x, y, 0f);
		}

		public static void SetMouseButton(int button, bool held)
		{
			s_mouseButtons[button] = held;
		}

		// A key that goes from up to held is also pressed (GetKeyDown) until NextFrame.
		public static void SetKey(string name, bool held)
		{
			if( held )
			{
				if( s_heldKeys.Add(name) )
					s_pressedKeys.Add(name);
			}
			else
			{
				s_heldKeys.Remove(name);
			}
		}

		public static void SetTouches(params Touch[] touches)
		{
			s_touches = touches;
		}

		public static void NextFrame()
		{
			s_pressedKeys.Clear();
		}

		private static string KeyName(KeyCode key)
		{
			return key.ToString().ToLowerInvariant();
		}
	}
}
