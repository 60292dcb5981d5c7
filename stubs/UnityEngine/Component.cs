// Stand-in for the engine's Component, Behaviour and MonoBehaviour (UnityEngine): messages, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return go.GetComponentsInParent<T>(includeInactive); }
		public void SendMessage(string methodName) { go.SendMessage(methodName); }

		internal override void DestroyNow()
		{
			if (destroyed) return;
			if (this is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
			if (this is Behaviour b)
			{
				b.Sleep();
				if (b is MonoBehaviour m) { m.StopAllCoroutines(); Player.invokes.RemoveAll(i => i.b == m); if (m.awoken) Player.Call(m, "OnDestroy"); }
			}
			go.comps.Remove(this);
			destroyed = true;
		}
	}

	public class Behaviour : Component
	{
		internal bool en = true, awoken, on, started;
		public bool enabled
		{
			get { return en; }
			set
			{
				if (en == value) return;
				en = value;
				if (!awoken || destroyed || !go.activeInHierarchy) return;
				Player.Enter();
				try { if (value) Wake(); else Sleep(); }
				finally { Player.Leave(); }
			}
		}
		public bool isActiveAndEnabled { get { return en && !destroyed && go.activeInHierarchy; } }

		internal void Wake()
		{
			if (!awoken) { awoken = true; if (this is MonoBehaviour) Player.Call(this, "Awake"); }
			if (!on && en && !destroyed && go.activeInHierarchy) { on = true; if (this is MonoBehaviour) Player.Call(this, "OnEnable"); }
		}

		internal void Sleep()
		{
			if (!on) return;
			on = false;
			if (this is MonoBehaviour) Player.Call(this, "OnDisable");
		}
	}

	public class MonoBehaviour : Behaviour
	{

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			if (!go.activeInHierarchy)
			{
				Debug.LogError("Coroutine not started: game object '" + name + "' is inactive");
				return null;
			}
			var c = new Coroutine { owner = this };
			c.stack.Push(routine);
			Player.coroutines.Add(c);
			Player.Enter();
			try { c.Step(); } finally { Player.Leave(); }
			return c;
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopAllCoroutines() { foreach (Coroutine c in Player.coroutines) if (c.owner == this) c.done = true; }

		public void Invoke(string methodName, float time) { Player.invokes.Add(new Player.Invocation { b = this, name = methodName, at = Time.time + time }); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal object wait;
		internal float until;
		internal int frame;

		internal bool Ready
		{
			get
			{
				if (done || frame >= Time.frameCount) return false;
				if (wait is WaitForSeconds) return Time.time >= until;
				if (wait is Coroutine c) return c.done;
				// Any other yielded value resumes on the next frame here, while the engine resumes
				// WaitForEndOfFrame at the end of the same frame and an AsyncOperation only when
				// it finishes.
				return true;
			}
		}

		// Runs up to the next yield; a nested IEnumerator runs at once and its caller goes on when it ends.
		internal void Step()
		{
			frame = Time.frameCount;
			while (!done)
			{
				IEnumerator e = stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception x) { done = true; Debug.LogException(x); return; }
				if (done) return;
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator n) { stack.Push(n); continue; }
				wait = y;
				if (y is WaitForSeconds w) until = Time.time + w.seconds;
				return;
			}
		}
	}
}
