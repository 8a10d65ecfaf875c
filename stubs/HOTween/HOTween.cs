// Stand-in for HOTween (Holoville.HOTween): Init keeps its settings; the game starts no tweens.
namespace Holoville.HOTween {
	public static class HOTween {
		public static bool isPermanent;
		public static bool renameInstToCountTw;
		public static bool overwriteManagerActive;

		public static void Init(bool permanentInstance, bool renameInstanceToCountTweens, bool allowOverwriteManager) {
			isPermanent = permanentInstance;
			renameInstToCountTw = renameInstanceToCountTweens;
			overwriteManagerActive = allowOverwriteManager;
		}
	}
}
