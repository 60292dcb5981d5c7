// Stand-in for the engine's ScriptableObject (UnityEngine): a data object outside the scene.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type)
		{
			var o = (ScriptableObject)Activator.CreateInstance(type, true);
			InitSerialized(o);
			Player.Call(o, "Awake");
			Player.Call(o, "OnEnable");
			return o;
		}
	}
}
