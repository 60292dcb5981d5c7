// Stand-in for the engine's GameObject (UnityEngine): components, activation with Awake/OnEnable/OnDisable, lookups, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool activeSelfField = true, keep;
		/// <summary>
		/// Any string is accepted here, unlike the engine, which throws when a tag not defined in
		/// the project is set.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			var t = new Transform();
			t.go = this;
			comps.Add(t);
			Player.objects.Add(this);
			foreach (Type c in components) AddComponent(c);
		}

		public Transform transform { get { return (Transform)comps[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfField; } internal set { activeSelfField = value; } }
		public bool activeInHierarchy { get { return !destroyed && activeSelfField && (transform.p == null || transform.p.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (activeSelfField == value || destroyed) return;
			bool was = activeInHierarchy;
			activeSelfField = value;
			if (was != activeInHierarchy) Changed(this, !was);
		}

		internal static void Changed(GameObject g, bool now)
		{
			Player.Enter();
			try { if (now) Activate(g); else Deactivate(g); }
			finally { Player.Leave(); }
		}

		static void Collect(GameObject g, List<GameObject> list)
		{
			list.Add(g);
			foreach (Transform k in g.transform.kids) if (k.gameObject.activeSelfField) Collect(k.gameObject, list);
		}

		internal static void Activate(GameObject root)
		{
			var list = new List<GameObject>();
			Collect(root, list);
			foreach (GameObject g in list)
				foreach (Component c in g.comps.ToArray())
					if (g.activeInHierarchy && c is Behaviour b && !b.destroyed) b.Wake();
		}

		internal static void Deactivate(GameObject root)
		{
			var list = new List<GameObject>();
			Collect(root, list);
			foreach (GameObject g in list)
				foreach (Component c in g.comps.ToArray())
					if (c is Behaviour b) { b.Sleep(); (b as MonoBehaviour)?.StopAllCoroutines(); }
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			var list = new List<GameObject>();
			Tree(this, list);
			if (activeInHierarchy) Deactivate(this);
			foreach (GameObject g in list)
				foreach (Component c in g.comps.ToArray())
				{
					if (c is MonoBehaviour m) { m.StopAllCoroutines(); Player.invokes.RemoveAll(i => i.b == m); if (m.awoken) Player.Call(m, "OnDestroy"); }
					c.destroyed = true;
				}
			transform.p?.kids.Remove(transform);
			transform.p = null;
			foreach (GameObject g in list) { g.destroyed = true; Player.objects.Remove(g); }
		}

		internal static void Tree(GameObject g, List<GameObject> list)
		{
			list.Add(g);
			foreach (Transform k in g.transform.kids) Tree(k.gameObject, list);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent q in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(q.m_Type0) == null) AddComponent(q.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			if (c is Transform && (!(c is RectTransform) || comps[0] is RectTransform)) return comps[0];
			if (c is RectTransform r)
			{
				Transform o = transform;
				r.lp = o.lp; r.le = o.le; r.ls = o.ls; r.p = o.p; r.kids.AddRange(o.kids);
				foreach (Transform k in r.kids) k.p = r;
				if (o.p != null) o.p.kids[o.p.kids.IndexOf(o)] = r;
				o.destroyed = true;
				comps[0] = r;
				return r;
			}
			comps.Add(c);
			InitSerialized(c);
			if (c is BoxCollider2D box) box.Fit();
			if (c is Behaviour b && activeInHierarchy)
			{
				Player.Enter();
				try { b.Wake(); } finally { Player.Leave(); }
			}
			return c;
		}

		public T GetComponent<T>() { return comps.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type t) { return comps.FirstOrDefault(t.IsInstanceOfType); }
		public T[] GetComponents<T>() { return comps.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<GameObject>();
			Tree(this, list);
			return list.Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.comps.OfType<T>()).ToArray();
		}
		public T GetComponentInParent<T>() { return GetComponentsInParent<T>().FirstOrDefault(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			for (Transform t = transform; t != null; t = t.p)
				if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.comps.OfType<T>());
			return list.ToArray();
		}

		static IEnumerable<GameObject> Active()
		{
			var list = new List<GameObject>();
			foreach (GameObject g in Player.objects.ToArray()) if (g.transform.p == null && g.activeSelfField) Collect(g, list);
			return list;
		}

		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			bool rooted = name.StartsWith("/");
			if (rooted) path = path.Skip(1).ToArray();
			foreach (GameObject g in Active())
			{
				Transform t = g.transform;
				int i = path.Length - 1;
				while (i >= 0 && t != null && t.gameObject.name == path[i]) { t = t.p; i--; }
				if (i < 0 && (!rooted || t == null)) return g;
			}
			return null;
		}
		/// <summary>
		/// An undefined tag gives null here (an empty array from FindGameObjectsWithTag), unlike
		/// the engine, which throws for a tag not set up in the project.
		/// </summary>
		public static GameObject FindWithTag(string tag) { return Active().FirstOrDefault(g => g.tag == tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Active().Where(g => g.tag == tag).ToArray(); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Player.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
