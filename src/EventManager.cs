/*
 * Keeps one multicast delegate per event name, combining and removing listeners with delegate +
 * and -. Triggering an unknown or emptied name does nothing.
 */
using System;
using System.Collections.Generic;

public static class EventManager
{
	private static Dictionary<string, Action> events = new Dictionary<string, Action>();

	public static void StartListening(string eventName, Action listener)
	{
		Action action;
		events.TryGetValue(eventName, out action);
		events[eventName] = action + listener;
	}

	public static void StopListening(string eventName, Action listener)
	{
		Action action;
		if (events.TryGetValue(eventName, out action))
			events[eventName] = action - listener;
	}

	public static void TriggerEvent(string eventName)
	{
		Action action;
		if (events.TryGetValue(eventName, out action) && action != null)
			action();
	}
}
