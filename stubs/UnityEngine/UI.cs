// Stand-in for the engine's UI components, UnityEvent and pointer-event interfaces (UnityEngine.UI, .Events, .EventSystems): state the scripts set and read, events the host invokes.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		// A listener that is a method of an engine object keeps object and method apart, so Instantiate points a copy at the copied object.
		class Call { public Object target; public MethodInfo method; public System.Delegate action; }
		readonly List<Call> calls = new List<Call>();

		protected void Add(System.Delegate d)
		{
			Object o = d.Target as Object;
			calls.Add(o != null ? new Call { target = o, method = d.Method } : new Call { action = d });
		}
		protected void Fire(object[] args)
		{
			foreach (Call c in calls.ToArray())
				if (c.target is null) c.action.DynamicInvoke(args);
				else if (c.target != null) c.method.Invoke(c.target, args);
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void Invoke(T0 arg0) { Fire(new object[] { arg0 }); }
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

	public class PointerEventData { }
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	[RequireComponent(typeof(RectTransform))]
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		string shown = "";
		public string text
		{
			get { return shown; }
			set { if (shown != value && !string.IsNullOrEmpty(value)) Debug.Log("Text '" + name + "' shows: " + value); shown = value; }
		}
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		const float min = 0;
		float max = 1, val;

		public float maxValue { get { return max; } set { max = value; Set(val); } }
		// Kept between 0 (the engine's default minValue) and maxValue; a change is sent to onValueChanged, as the engine does.
		public float value { get { return val; } set { Set(value); } }

		void Set(float v)
		{
			v = Mathf.Clamp(v, min, max);
			if (v == val) return;
			val = v;
			onValueChanged.Invoke(v);
		}
	}
}
