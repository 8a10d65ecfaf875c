// Stand-in for DOTween (DG.Tweening): Init keeps its settings; the game starts no tweens.
namespace DG.Tweening {
	public enum LogBehaviour { Default, Verbose, ErrorsOnly }

	public static class DOTween {
		public static bool defaultRecyclable;
		public static bool useSafeMode = true;
		public static LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly;

		public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) {
			if (recycleAllByDefault != null) defaultRecyclable = (bool)recycleAllByDefault;
			if (useSafeMode != null) DOTween.useSafeMode = (bool)useSafeMode;
			if (logBehaviour != null) DOTween.logBehaviour = (LogBehaviour)logBehaviour;
		}
	}
}
