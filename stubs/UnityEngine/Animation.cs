// Stand-in for the engine's Animator and Animation (UnityEngine): the state played is kept, nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		// The state last started with Play (stand-in record; the engine shows it in its state machine).
		public string stateName { get; private set; }

		public void Play(string stateName)
		{
			this.stateName = stateName;
			Debug.Log("Animator '" + name + "' plays " + stateName);
		}
	}

	public class AnimationState
	{
		public bool enabled;
		public float weight, speed = 1, time;
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState();
				return s;
			}
		}

		// Starts the clip from its beginning and stops the others, as PlayMode.StopSameLayer does.
		public bool Play(string animation)
		{
			foreach (AnimationState s in states.Values) s.enabled = false;
			AnimationState a = this[animation];
			a.enabled = true; a.weight = 1; a.time = 0;
			Debug.Log("Animation '" + name + "' plays " + animation);
			return true;
		}
	}
}
