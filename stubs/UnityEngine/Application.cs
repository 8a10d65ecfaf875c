// Stand-in for the Unity engine's Application and Screen: level loading through the host's scene hook; settable platform and screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application {
		internal static readonly List<string> levels = new List<string>();   // level numbers in the order first loaded
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel => Math.Max(0, levels.IndexOf(loadedLevelName));
		public static bool isEditor;
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static int targetFrameRate = -1;
		public static string version = "1.0";
		public static string identifier = "com.example.game";
		public static string persistentDataPath {
			get { string p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game"); Directory.CreateDirectory(p); return p; }
		}

		public static void LoadLevel(string name) => EngineHost.LoadLevel(name);
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
		public static void Quit() {
			foreach (Component c in EngineHost.Live().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList()) EngineHost.Call(c, "OnApplicationQuit");
			EngineHost.quitRequested = true;
		}
		internal static void Reset() { loadedLevelName = ""; levels.Clear(); isEditor = false; platform = RuntimePlatform.LinuxPlayer; targetFrameRate = -1; }
	}

	public struct Resolution {
		public int width, height, refreshRate;
		public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
	}

	public static class Screen {
		public static int width, height;
		public static float dpi;
		public static bool fullScreen;
		public static Resolution[] resolutions;
		public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
		public static void SetResolution(int w, int h, bool full, int preferredRefreshRate = 0) { width = w; height = h; fullScreen = full; }
		internal static void Reset() {
			width = 1024; height = 768; dpi = 96; fullScreen = false;
			resolutions = new[] { new Resolution { width = 1024, height = 768, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
		}
		static Screen() => Reset();
	}
}
