// Stand-in for the engine's Input (UnityEngine): the pointer and keys that Player feeds in.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { A = 97, S = 115 }

	public static class Input
	{
		internal static bool down, up;
		internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get { return Player.PointerPosition; } }
		public static bool GetMouseButton(int button) { return button == 0 && Player.PointerPressed; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
	}
}
