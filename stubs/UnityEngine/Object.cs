// Stand-in for the engine's Object (UnityEngine): destroyed objects compare equal to null, Destroy at the end of the frame, Instantiate deep copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Destroy only queues objects on the host Player, and Instantiate clones a whole GameObject
	/// tree while it is inactive, maps each original object and component to its copy, and copies
	/// fields by reflection, with references into the tree redirected to the copies, before
	/// activating the result.
	/// </summary>
	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		internal bool destroyed;
		string objName = "";
		public virtual string name { get { return objName; } set { objName = value; } }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object u ? this == u : o == null && destroyed; }
		public override int GetHashCode() { return id; }

		public static void Destroy(Object obj)
		{
			if (obj == null) return;
			// The object is only queued, and Player.Leave flushes the queue once the call depth
			// falls to zero outside a frame. So a Destroy made from host code between frames takes
			// effect before it returns, while one made during Player.Frame waits until the frame
			// ends.
			Player.Enter(); if (!Player.pendingDestroys.Contains(obj)) Player.pendingDestroys.Add(obj); Player.Leave();
		}
		internal virtual void DestroyNow() { destroyed = true; }

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject g = obj as GameObject ?? (obj as Component)?.gameObject;
			if (g != null && g.transform.parent != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
			else if (g != null) g.keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type t) { return FindObjectsOfType(t).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type t)
		{
			var r = new List<Object>();
			foreach (GameObject g in Player.objects.ToArray())
				if (g.activeInHierarchy) { if (t.IsInstanceOfType(g)) r.Add(g); r.AddRange(g.comps.Where(t.IsInstanceOfType)); }
			return r.ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate(original, position, rotation, true); }
		public static Object Instantiate(Object original) { return Instantiate(original, Vector3.zero, Quaternion.identity, false); }

		static Object Instantiate(Object original, Vector3 position, Quaternion rotation, bool place)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject og = original as GameObject ?? (original as Component)?.gameObject;
			if (og == null)
			{
				var map1 = new Dictionary<Object, Object>();
				Object o = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, o, map1);
				o.name = original.name + "(Clone)";
				return o;
			}
			Player.Enter();
			try
			{
				var map = new Dictionary<Object, Object>();
				GameObject copy = CloneTree(og, null, map);
				copy.name = og.name + "(Clone)";
				copy.transform.localPosition = place ? position : og.transform.position;
				copy.transform.localRotation = place ? rotation : og.transform.rotation;
				foreach (var p in map) if (p.Key is Component) CopyFields(p.Key, p.Value, map);
				if (copy.activeSelf) GameObject.Activate(copy);
				return map[original];
			}
			finally { Player.Leave(); }
		}

		static GameObject CloneTree(GameObject g, Transform parent, Dictionary<Object, Object> map)
		{
			var c = new GameObject(g.name);
			c.activeSelf = false;
			c.tag = g.tag;
			map[g] = c;
			foreach (Component k in g.comps)
			{
				Component n = k is Transform ? (k is RectTransform ? c.AddComponent<RectTransform>() : c.transform) : c.AddComponent(k.GetType());
				map[k] = n;
			}
			Transform t = c.transform, o = g.transform;
			t.lp = o.lp; t.le = o.le; t.ls = o.ls;
			if (parent != null) { t.p = parent; parent.kids.Add(t); }
			foreach (Transform k in o.kids.ToArray()) CloneTree(k.gameObject, t, map);
			c.activeSelf = g.activeSelf;
			return c;
		}

		// Serialized state: public or [SerializeField] fields of the scripts; every field of the engine's own types but C# events.
		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform) && t != typeof(ScriptableObject); t = t.BaseType)
				foreach (FieldInfo f in Fields(t))
					if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
			if (from is Behaviour b) ((Behaviour)to).en = b.en;
		}

		// As the editor's serializer leaves them: serialized arrays, lists and strings of a script are never null.
		internal static void InitSerialized(Object o)
		{
			for (Type t = o.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in Fields(t))
					if (f.GetValue(o) == null)
					{
						if (f.FieldType.IsArray) f.SetValue(o, Array.CreateInstance(f.FieldType.GetElementType(), 0));
						else if (f.FieldType == typeof(string)) f.SetValue(o, "");
						else if (f.FieldType.IsGenericType) f.SetValue(o, Activator.CreateInstance(f.FieldType));
					}
		}

		static IEnumerable<FieldInfo> Fields(Type t)
		{
			bool own = t.Assembly == typeof(Object).Assembly;
			return t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
				.Where(f => own || !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && SerializableType(f.FieldType));
		}

		static bool SerializableType(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == typeof(Object).Assembly || DeepCopied(t);
		}

		static bool DeepCopied(Type t)
		{
			return t.Assembly == typeof(Object).Assembly && !typeof(Object).IsAssignableFrom(t)
				|| t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType || v is Delegate) return v;
			if (v is Object u) return map.TryGetValue(u, out Object m) ? m : v;
			Type t = v.GetType();
			if (depth > 7) return v;
			if (v is Array a)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			if (t.IsGenericType && (v is IList || v is IDictionary))
			{
				object n = Activator.CreateInstance(t);
				if (v is IList l) foreach (object e in l) ((IList)n).Add(CopyValue(e, map, depth + 1));
				else foreach (DictionaryEntry e in (IDictionary)v) ((IDictionary)n)[CopyValue(e.Key, map, depth + 1)] = CopyValue(e.Value, map, depth + 1);
				return n;
			}
			if (!DeepCopied(t)) return v;
			// The copy takes the value's runtime type, so a subclass survives the clone; the
			// engine's serializer, without SerializeReference, builds the field's declared type
			// instead.
			object c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			for (; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in Fields(t)) f.SetValue(c, CopyValue(f.GetValue(v), map, depth + 1));
			return c;
		}
	}
}
