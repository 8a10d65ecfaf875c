// Stand-in for the usual Unity event-messenger script (Messenger, Callback): named events with 0 to 3 typed arguments.
using System;
using System.Collections.Generic;
using System.Reflection;

public delegate void Callback();

// Listeners with arguments are Action<...>: a global Callback<T> would hide Steamworks' Callback<T>
// from files that name it through `using Steamworks;`.
public static class Messenger {
	static readonly Dictionary<string, List<Delegate>> eventTable = new Dictionary<string, List<Delegate>>();

	public static void AddListener(string eventType, Callback handler) { Add(eventType, handler); }
	public static void AddListener<T>(string eventType, Action<T> handler) { Add(eventType, handler); }
	public static void AddListener<T, U>(string eventType, Action<T, U> handler) { Add(eventType, handler); }
	public static void AddListener<T, U, V>(string eventType, Action<T, U, V> handler) { Add(eventType, handler); }

	public static void RemoveListener<T>(string eventType, Action<T> handler) { Remove(eventType, handler); }
	public static void RemoveListener<T, U>(string eventType, Action<T, U> handler) { Remove(eventType, handler); }

	public static void Broadcast(string eventType) { Send(eventType, new Type[0], new object[0]); }
	public static void Broadcast<T>(string eventType, T arg1) { Send(eventType, new[] { typeof(T) }, new object[] { arg1 }); }
	public static void Broadcast<T, U>(string eventType, T arg1, U arg2) { Send(eventType, new[] { typeof(T), typeof(U) }, new object[] { arg1, arg2 }); }
	public static void Broadcast<T, U, V>(string eventType, T arg1, U arg2, V arg3) { Send(eventType, new[] { typeof(T), typeof(U), typeof(V) }, new object[] { arg1, arg2, arg3 }); }

	// Drops every listener (the game calls it before a scene change).
	public static void Cleanup() {
		eventTable.Clear();
	}

	static void Add(string eventType, Delegate handler) {
		List<Delegate> list;
		if (!eventTable.TryGetValue(eventType, out list)) {
			eventTable[eventType] = list = new List<Delegate>();
		}
		list.Add(handler);
	}

	static void Remove(string eventType, Delegate handler) {
		List<Delegate> list;
		if (eventTable.TryGetValue(eventType, out list)) {
			list.Remove(handler);
			if (list.Count == 0) {
				eventTable.Remove(eventType);
			}
		}
	}

	// Each listener whose parameters accept the arguments (by their declared or actual types) is called;
	// an event without listeners is no error.
	static void Send(string eventType, Type[] types, object[] args) {
		List<Delegate> list;
		if (!eventTable.TryGetValue(eventType, out list)) {
			return;
		}
		foreach (var handler in list.ToArray()) {
			var parameters = handler.GetType().GetMethod("Invoke").GetParameters();
			if (parameters.Length != args.Length) {
				continue;
			}
			bool accepts = true;
			for (int i = 0; i < args.Length && accepts; i++) {
				var p = parameters[i].ParameterType;
				accepts = p.IsAssignableFrom(types[i]) || (args[i] == null ? !p.IsValueType : p.IsInstanceOfType(args[i]));
			}
			if (accepts) {
				try {
					handler.DynamicInvoke(args);
				} catch (TargetInvocationException e) {
					System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
			}
		}
	}
}
