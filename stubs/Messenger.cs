// Stand-in for the Messenger event system: named events with 0, 1 or 2 typed arguments; not the published package.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum MessengerMode
{
	DONT_REQUIRE_LISTENER,
	REQUIRE_LISTENER
}

// One table of listeners per argument types; broadcasts call a copy of the list, so a listener may unsubscribe during the call.
static class MessengerTable<TDelegate> where TDelegate : Delegate
{
	/// <summary>
	/// One table per delegate type lets a single event name hold listeners with different argument
	/// types, which the published messenger rejects with an exception.
	/// </summary>
	static readonly Dictionary<string, List<TDelegate>> table = new Dictionary<string, List<TDelegate>>();

	static MessengerTable()
	{
		EngineHost.Resetting += () => table.Clear();
	}

	public static void Add(string eventType, TDelegate handler)
	{
		if (!table.TryGetValue(eventType, out List<TDelegate> list))
			table[eventType] = list = new List<TDelegate>();
		list.Add(handler);
	}

	/// <summary>
	/// Removing from an unknown event does nothing here, whereas the published messenger throws.
	/// </summary>
	public static void Remove(string eventType, TDelegate handler)
	{
		if (table.TryGetValue(eventType, out List<TDelegate> list))
			list.Remove(handler);
	}

	public static TDelegate[] Listeners(string eventType, MessengerMode mode)
	{
		TDelegate[] listeners = table.TryGetValue(eventType, out List<TDelegate> list) ? list.ToArray() : Array.Empty<TDelegate>();
		if (listeners.Length == 0 && mode == MessengerMode.REQUIRE_LISTENER)
			throw new InvalidOperationException("Broadcasting message \"" + eventType + "\" but no listener found.");
		return listeners;
	}
}

public static class Messenger
{
	public static void AddListener(string eventType, Action handler) { MessengerTable<Action>.Add(eventType, handler); }
	public static void RemoveListener(string eventType, Action handler) { MessengerTable<Action>.Remove(eventType, handler); }

	public static void Broadcast(string eventType, MessengerMode mode = MessengerMode.REQUIRE_LISTENER)
	{
		foreach (Action listener in MessengerTable<Action>.Listeners(eventType, mode))
			listener();
	}
}

public static class Messenger<T>
{
	public static void AddListener(string eventType, Action<T> handler) { MessengerTable<Action<T>>.Add(eventType, handler); }
	public static void RemoveListener(string eventType, Action<T> handler) { MessengerTable<Action<T>>.Remove(eventType, handler); }

	public static void Broadcast(string eventType, T arg1, MessengerMode mode = MessengerMode.REQUIRE_LISTENER)
	{
		foreach (Action<T> listener in MessengerTable<Action<T>>.Listeners(eventType, mode))
			listener(arg1);
	}
}

public static class Messenger<T, U>
{
	public static void AddListener(string eventType, Action<T, U> handler) { MessengerTable<Action<T, U>>.Add(eventType, handler); }
	public static void RemoveListener(string eventType, Action<T, U> handler) { MessengerTable<Action<T, U>>.Remove(eventType, handler); }

	public static void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode = MessengerMode.REQUIRE_LISTENER)
	{
		foreach (Action<T, U> listener in MessengerTable<Action<T, U>>.Listeners(eventType, mode))
			listener(arg1, arg2);
	}
}
