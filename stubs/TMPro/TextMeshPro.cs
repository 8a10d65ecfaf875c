// Stand-in for TextMesh Pro (TMPro): world text (beside a MeshRenderer) that holds its text and settings; nothing is drawn.
using UnityEngine.UI;

namespace TMPro {
	public enum TextAlignmentOptions { Center }

	public class TextMeshPro : MaskableGraphic {
		public string text = "";
		public bool enableWordWrapping;
		public TextAlignmentOptions alignment;
	}
}
