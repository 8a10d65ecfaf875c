// Stand-in for the Unity engine's Debug and Time: log lines go to standard output; time moves by the host's frame step.
using System;

namespace UnityEngine {
	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
		public static void LogException(Exception e) { EngineHost.lastError = e; Console.WriteLine("Exception: " + e); }
	}

	public static class Time {
		internal static double timeAsDouble, realtime;
		public static float deltaTime { get; private set; }
		public static float time => (float)timeAsDouble;
		public static float realtimeSinceStartup => (float)realtime;

		internal static void Advance(float step) {
			deltaTime = step;
			timeAsDouble += step;
			realtime += step;
		}
		internal static void Reset() { timeAsDouble = realtime = 0; deltaTime = 0; }
	}
}
