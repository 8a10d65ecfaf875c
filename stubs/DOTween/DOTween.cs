// Stand-in for DOTween (DG.Tweening): the game starts no tweens, so Init has no settings to apply.
namespace DG.Tweening {
	public enum LogBehaviour { ErrorsOnly }

	public static class DOTween {
		public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) {
		}
	}
}
