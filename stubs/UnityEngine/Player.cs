// Stand-in for the engine's player (UnityEngine host part, a stand-in-only class): reset, scene list, frames, pointer, keys, screen, device facts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Frame advances Time and turns the pointer state into down and up edges for one frame. It
	/// then sends mouse messages and runs pending Start calls, Update, ready coroutines, due
	/// Invokes, LateUpdate and OnGUI, and finally flushes queued destroys and scene loads. Enter
	/// and Leave count nested calls, so outside a frame the flush waits for the outermost call to
	/// end.
	/// </summary>
	public static class Player
	{
		internal class Invocation { internal MonoBehaviour b; internal string name; internal float at; internal int frame = Time.frameCount; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> pendingDestroys = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static int depth, screenWidth, screenHeight;
		internal static string dataPath;
		static bool inFrame, wasPressed, loadPending;
		static object load;
		static GameObject hover, pressed;

		public static Vector3 PointerPosition;
		public static bool PointerPressed;
		public static NetworkReachability InternetReachability;
		public static SystemLanguage SystemLanguage;
		public static bool SteamRunning;
		public static bool AdReady;
		public static Advertisements.ShowResult AdResult;
		public static readonly List<string> Log = new List<string>();
		public static readonly List<string> OpenedUrls = new List<string>();
		public static bool QuitCalled;
		public static event Action OnReset;

		static Player() { Reset(); }

		public static void Reset()
		{
			foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.comps) c.destroyed = true; }
			objects.Clear(); pendingDestroys.Clear(); coroutines.Clear(); invokes.Clear(); scenes.Clear(); nextKeys.Clear();
			depth = 0; inFrame = false; loadPending = false; load = null; hover = pressed = null;
			Time.time = Time.deltaTime = Time.unscaledTime = Time.unscaledDeltaTime = 0; Time.timeScale = 1; Time.frameCount = 0;
			PointerPosition = Vector3.zero; PointerPressed = wasPressed = Input.down = Input.up = false; Input.keysUp.Clear();
			screenWidth = 1024; screenHeight = 768;
			Log.Clear(); OpenedUrls.Clear(); QuitCalled = false;
			Application.loadedLevel = -1; Application.loadedLevelName = "";
			if (dataPath != null && Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
			dataPath = Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dataPath);
			PlayerPrefs.Load();
			InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; SystemLanguage = SystemLanguage.English; SteamRunning = false;
			AdReady = false; AdResult = Advertisements.ShowResult.Finished;
			// The generator is seeded with 0 at every reset, so runs repeat, whereas the engine
			// seeds it differently at each start.
			Random.InitState(0);
			OnReset?.Invoke();
		}

		public static void AddScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }
		public static void Load(string name) { Load((object)name); }
		static void Load(object which)
		{
			Enter();
			try
			{
				int index = which is int i ? i : scenes.FindIndex(s => s.Key == (string)which);
				foreach (GameObject g in objects.ToArray()) if (!g.destroyed && g.transform.p == null && !g.keep) g.DestroyNow();
				if (index < 0 || index >= scenes.Count)
				{
					Application.loadedLevel = -1; Application.loadedLevelName = which as string ?? "";
					Debug.LogError("Scene '" + which + "' couldn't be loaded because it is not in the scene list");
					return;
				}
				Application.loadedLevel = index; Application.loadedLevelName = scenes[index].Key;
				Debug.Log("Loading scene " + index + " '" + scenes[index].Key + "'");
				scenes[index].Value();
			}
			finally { Leave(); }
		}
		internal static void RequestLoad(object which)
		{
			if (inFrame || depth > 0) { load = which; loadPending = true; }
			else Load(which);
		}

		internal static void Enter() { depth++; }
		internal static void Leave() { if (--depth == 0 && !inFrame) Flush(); }
		static void Flush()
		{
			depth++;
			try
			{
				while (pendingDestroys.Count > 0 || loadPending)
				{
					while (pendingDestroys.Count > 0) { Object o = pendingDestroys[0]; pendingDestroys.RemoveAt(0); o.DestroyNow(); }
					if (loadPending) { loadPending = false; Load(load); }
				}
			}
			finally { depth--; }
		}

		public static void Frame(float deltaTime = 1f / 60f)
		{
			inFrame = true;
			depth++;
			try
			{
				Time.frameCount++;
				Time.unscaledDeltaTime = deltaTime; Time.deltaTime = deltaTime * Time.timeScale;
				Time.unscaledTime += deltaTime; Time.time += Time.deltaTime;
				Input.down = PointerPressed && !wasPressed; Input.up = !PointerPressed && wasPressed; wasPressed = PointerPressed;
				Input.keysUp.Clear(); Input.keysUp.UnionWith(nextKeys); nextKeys.Clear();
				Mouse();
				Starts();
				Each("Update");
				foreach (Coroutine c in coroutines.ToArray()) if (c.Ready) c.Step();
				coroutines.RemoveAll(c => c.done);
				foreach (Invocation v in invokes.ToArray())
				{
					if (!invokes.Contains(v) || v.frame >= Time.frameCount || Time.time < v.at) continue;
					invokes.Remove(v);
					if (Find(v.b.GetType(), v.name, 0) == null) Debug.LogError("Invoke: no method " + v.b.GetType().Name + "." + v.name);
					else Call(v.b, v.name);
				}
				Each("LateUpdate");
				// OnGUI is sent once per frame here, while the engine calls it at least twice per
				// frame, for layout and for repaint, and again for each input event.
				Each("OnGUI");
			}
			finally { depth--; inFrame = false; }
			Flush();
			Input.down = Input.up = false;
			Input.keysUp.Clear();
		}
		public static void Frames(int count, float deltaTime = 1f / 60f) { for (int i = 0; i < count; i++) Frame(deltaTime); }
		public static void Seconds(float seconds, float deltaTime = 1f / 60f)
		{
			float end = Time.unscaledTime + seconds - deltaTime / 1000;
			while (Time.unscaledTime < end) Frame(deltaTime);
		}

		static IEnumerable<MonoBehaviour> Behaviours() { return objects.ToArray().SelectMany(g => g.comps.ToArray()).OfType<MonoBehaviour>(); }

		static void Starts()
		{
			for (List<MonoBehaviour> list; (list = Behaviours().Where(b => b.on && !b.started).ToList()).Count > 0;)
				foreach (MonoBehaviour b in list)
					if (b.on && !b.started)
					{
						b.started = true;
						if (Call(b, "Start") is IEnumerator e) b.StartCoroutine(e);
					}
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.on && b.started && !b.destroyed && Find(b.GetType(), message, 0) != null) Call(b, message);
		}

		static void Mouse()
		{
			Camera cam = Camera.main;
			Vector3 w = cam != null ? cam.ScreenToWorldPoint(PointerPosition) : PointerPosition;
			Collider2D top = Collider2D.Topmost(w);
			GameObject over = top != null ? top.gameObject : null;
			if (hover != over)
			{
				if (hover != null) Send(hover, "OnMouseExit", null);
				hover = over;
				if (over != null) Send(over, "OnMouseEnter", null);
			}
			if (over != null) Send(over, "OnMouseOver", null);
			if (Input.down && over != null) { pressed = over; Send(over, "OnMouseDown", null); }
			else if (PointerPressed && pressed != null) Send(pressed, "OnMouseDrag", null);
			if (Input.up && pressed != null)
			{
				GameObject p = pressed;
				pressed = null;
				Send(p, "OnMouseUp", null);
				if (p == over) Send(p, "OnMouseUpAsButton", null);
			}
		}

		static Vector3 ToScreen(Vector3 world) { Camera c = Camera.main; return c != null ? c.WorldToScreenPoint(world) : world; }
		public static void PressAt(Vector3 world) { PointerPosition = ToScreen(world); PointerPressed = true; Frame(); }
		public static void MoveTo(Vector3 world) { PointerPosition = ToScreen(world); Frame(); }
		public static void Release() { PointerPressed = false; Frame(); }
		public static void KeyUp(KeyCode key) { nextKeys.Add(key); }
		public static void SetScreen(int width, int height) { screenWidth = width; screenHeight = height; }

		// The most derived declaration of a message, any access level; argc -1 takes no parameter or one.
		internal static MethodInfo Find(Type type, string name, int argc)
		{
			string key = type.FullName + "." + name + "/" + argc;
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && (argc < 0 ? m.GetParameters().Length <= 1 : m.GetParameters().Length == argc))
					.OrderBy(m => m.GetParameters().Length).FirstOrDefault();
			return methods[key] = found;
		}

		internal static object Call(Object target, string name, params object[] args)
		{
			MethodInfo m = Find(target.GetType(), name, args.Length);
			return m == null ? null : Invoke(target, m, args);
		}

		static object Invoke(Object target, MethodInfo m, object[] args)
		{
			Enter();
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException x) { Debug.LogException(x.InnerException); return null; }
			finally { Leave(); }
		}

		// SendMessage: every script of the object with a method of that name taking no parameter or the value.
		internal static bool Send(GameObject g, string name, object value)
		{
			bool any = false;
			foreach (MonoBehaviour b in g.comps.ToArray().OfType<MonoBehaviour>())
			{
				MethodInfo m = null;
				for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == name).ToList();
					m = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && value != null && x.GetParameters()[0].ParameterType.IsInstanceOfType(value))
						?? ms.FirstOrDefault(x => x.GetParameters().Length == 0)
						?? ms.FirstOrDefault(x => x.GetParameters().Length == 1 && value == null);
				}
				if (m == null || b.destroyed) continue;
				any = true;
				if (Invoke(b, m, m.GetParameters().Length == 0 ? new object[0] : new[] { value }) is IEnumerator e && b.gameObject.activeInHierarchy) b.StartCoroutine(e);
			}
			return any;
		}
	}
}
