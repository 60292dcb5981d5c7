// Stand-in for the engine's immediate-mode GUI, WWW.EscapeURL and Cursor (UnityEngine): labels and cursor looks are recorded, nothing is drawn.
using System.Collections.Generic;
using System.Net;

namespace UnityEngine
{
	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle();
	}

	public static class GUI
	{
		public static GUISkin skin = new GUISkin();
		// Texts drawn by Label, one entry each time the text differs from the last one (stand-in record).
		public static readonly List<string> Labels = new List<string>();
		static GUI() { Player.OnReset += () => { Labels.Clear(); skin = new GUISkin(); }; }

		public static void Label(Rect position, string text)
		{
			if (Labels.Count == 0 || Labels[Labels.Count - 1] != text) Labels.Add(text);
		}
	}

	public class WWW
	{
		// Form encoding, as the engine's: a space becomes "+", other reserved characters %XX.
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}

	public enum CursorMode { Auto }

	public static class Cursor
	{
		// The texture last set (stand-in record; null is the system arrow).
		public static Texture2D Current { get; private set; }
		static Cursor() { Player.OnReset += () => Current = null; }

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
			if (texture == Current) return;
			Current = texture;
			Debug.Log("Cursor: " + (texture == null ? "system arrow" : texture.name));
		}
	}
}
