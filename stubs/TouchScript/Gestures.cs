// Stand-in for the TouchScript SDK: tap, pan and touch-start gestures recognised from the engine's pointer over the object's enabled Collider2D.
using System;
using System.Collections.Generic;
using UnityEngine;
using TouchScript.Layers;

namespace TouchScript
{
	public static class TouchManager
	{
		// Pixels the pointer may move and still tap; beyond it a pan begins.
		public const float MovementThreshold = 10;

		// The pointer in world space through the main camera (1:1 without one), on the plane at depth z.
		public static Vector3 WorldPointer(float z)
		{
			Camera c = Camera.main;
			Vector3 p = c != null ? c.ScreenToWorldPoint(Input.mousePosition) : Input.mousePosition;
			p.z = z;
			return p;
		}
	}
}

namespace TouchScript.Layers
{
	public static class TouchLayer
	{
		// The object a touch at the pointer lands on, as the engine's mouse messages find it.
		public static Transform Hit()
		{
			Collider2D k = Collider2D.Topmost(TouchManager.WorldPointer(0));
			return k != null ? k.transform : null;
		}
	}
}

namespace TouchScript.Behaviors
{
	// Only named by the scripts' usings; the stand-in has no behaviours.
	public static class Namespace { }
}

namespace TouchScript.Gestures
{
	public abstract class Gesture : MonoBehaviour
	{
		readonly List<Gesture> friendly = new List<Gesture>();

		// Recorded both ways; the stand-in's gestures never block each other anyway.
		public void AddFriendlyGesture(Gesture gesture)
		{
			if (gesture == null || friendly.Contains(gesture)) return;
			friendly.Add(gesture);
			gesture.AddFriendlyGesture(this);
		}

		// A press began this frame on this object's collider or a child's.
		protected bool PressedHere()
		{
			if (!Input.GetMouseButtonDown(0)) return false;
			for (Transform t = TouchLayer.Hit(); t != null; t = t.parent) if (t == transform) return true;
			return false;
		}
	}

	public class TapGesture : Gesture
	{
		public event EventHandler<System.EventArgs> Tapped;
		Vector3 start;
		bool down;

		void Update()
		{
			if (PressedHere()) { down = true; start = Input.mousePosition; }
			else if (!down) return;
			if (Vector2.Distance(Input.mousePosition, start) > TouchManager.MovementThreshold) down = false;
			else if (!Input.GetMouseButton(0))
			{
				down = false;
				if (Tapped != null) Tapped(this, System.EventArgs.Empty);
			}
		}

		void OnDisable() { down = false; }
	}

	public class MetaGesture : Gesture
	{
		public event EventHandler<System.EventArgs> TouchBegan;

		void Update()
		{
			if (PressedHere() && TouchBegan != null) TouchBegan(this, System.EventArgs.Empty);
		}
	}
}

namespace TouchScript.Gestures.Simple
{
	public class SimplePanGesture : Gesture
	{
		public event EventHandler<System.EventArgs> PanStarted, Panned, PanCompleted;
		public Vector3 WorldTransformCenter { get; private set; }
		public Vector3 PreviousWorldTransformCenter { get; private set; }
		Vector3 start, last;
		bool down, panning;

		void Update()
		{
			if (PressedHere())
			{
				down = true;
				start = last = Input.mousePosition;
				WorldTransformCenter = PreviousWorldTransformCenter = TouchManager.WorldPointer(transform.position.z);
			}
			if (!down) return;
			Vector3 p = Input.mousePosition;
			if (p != last)
			{
				last = p;
				PreviousWorldTransformCenter = WorldTransformCenter;
				WorldTransformCenter = TouchManager.WorldPointer(transform.position.z);
				if (panning) Raise(Panned);
				else if (Vector2.Distance(p, start) > TouchManager.MovementThreshold) { panning = true; Raise(PanStarted); }
			}
			if (!Input.GetMouseButton(0)) End();
		}

		// A disabled gesture drops its touch without events.
		void OnDisable() { down = panning = false; }

		void End()
		{
			bool was = panning;
			down = panning = false;
			if (was) Raise(PanCompleted);
		}

		void Raise(EventHandler<System.EventArgs> e) { if (e != null) e(this, System.EventArgs.Empty); }
	}
}
