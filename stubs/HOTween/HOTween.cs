// Stand-in for HOTween (Holoville.HOTween): the game starts no tweens, so Init has no settings to apply.
namespace Holoville.HOTween {
	public static class HOTween {
		public static void Init(bool permanentInstance, bool renameInstanceToCountTweens, bool allowOverwriteManager) {
		}
	}
}
