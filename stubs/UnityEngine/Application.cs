// Stand-in for the engine's Application (UnityEngine): scene loading through Player's scene list, URLs, quit, device facts.
namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, WindowsWebPlayer, WindowsEditor, IPhonePlayer, LinuxPlayer, WebGLPlayer }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { English, Russian }

	public static class Application
	{
		public static void LoadLevel(int index) { Player.RequestLoad(index); }
		public static void LoadLevel(string name) { Player.RequestLoad(name); }
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }
		public static void OpenURL(string url) { Player.OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }
		public static void Quit() { Player.QuitCalled = true; Debug.Log("Quit"); }
		/// <summary>
		/// Fixed here, unlike the engine, which reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static NetworkReachability internetReachability { get { return Player.InternetReachability; } }
		public static SystemLanguage systemLanguage { get { return Player.SystemLanguage; } }
		public static string persistentDataPath { get { return Player.dataPath; } }
		/// <summary>
		/// Fixed too; the engine gives the build's own identifier.
		/// </summary>
		public static string bundleIdentifier { get { return "com.Company.ProductName"; } }
	}
}
