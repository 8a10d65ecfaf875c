// Stand-in for TextMesh Pro (TMPro): text components that hold their text and settings; nothing is drawn.
using UnityEngine.UI;

namespace TMPro {
	public enum TextAlignmentOptions { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public class TMP_Text : MaskableGraphic {
		public string text = "";
		public bool enableWordWrapping = true;
		public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;
	}

	// Text in the world (beside a MeshRenderer).
	public class TextMeshPro : TMP_Text { }

	// Text on a UI canvas.
	public class TextMeshProUGUI : TMP_Text { }
}
