// Stand-in for the Unity engine's Application and Screen: level loading through the host's scene hook; settable platform and screen.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application {
		internal static readonly List<string> levels = new List<string>();   // level numbers in the order first loaded
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>
		/// Unlike Unity's build-settings index, this is the name's place in first-load order, or 0
		/// for a name never loaded.
		/// </summary>
		public static int loadedLevel => Math.Max(0, levels.IndexOf(loadedLevelName));
		public static bool isEditor;
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static int targetFrameRate = -1;
		public static string identifier = "com.example.game";

		public static void LoadLevel(string name) => EngineHost.LoadLevel(name);
		internal static void Reset() { loadedLevelName = ""; levels.Clear(); isEditor = false; platform = RuntimePlatform.LinuxPlayer; targetFrameRate = -1; }
	}

	public struct Resolution {
		public int width, height, refreshRate;
	}

	public static class Screen {
		public static int width, height;
		public static float dpi;
		public static bool fullScreen;
		public static Resolution[] resolutions;
		public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
		/// <summary>
		/// Ignores the refresh rate, which Unity applies in full screen.
		/// </summary>
		public static void SetResolution(int w, int h, bool full, int preferredRefreshRate = 0) { width = w; height = h; fullScreen = full; }
		internal static void Reset() {
			width = 1024; height = 768; dpi = 96; fullScreen = false;
			resolutions = new[] { new Resolution { width = 1024, height = 768, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
		}
		static Screen() => Reset();
	}
}
