// Stand-in for the engine's Resources and TextAsset (UnityEngine): text data read from the Resources folder beside the program.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Only text files load, as TextAsset; other asset kinds give null here, unlike the engine.
	/// </summary>
	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset(byte[] data) { this.data = data; }
		public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			Object o = typeof(T).IsAssignableFrom(typeof(TextAsset)) ? Load(path) : null;
			if (!(o is T)) Debug.Log("Resources.Load: no " + typeof(T).Name + " at " + path);
			return o as T;
		}

		public static Object Load(string path)
		{
			string b = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string f = new[] { b + ".txt", b + ".bytes", b }.FirstOrDefault(File.Exists);
			return f == null ? null : new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(path) };
		}

		public static void UnloadUnusedAssets() { }
	}
}
