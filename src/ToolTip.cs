using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tooltip panel of the interface: configured with its content, placed by ToolTipManager at a screen
/// position (its centre) and shown; content items are the lines of icon and coloured text it lists.
/// </summary>
public class ToolTip : MonoBehaviour {
	public struct ContentItem {
		public string spriteName;
		public string text;
		public string colorHex;
	}

	public List<ContentItem> contentItems = new List<ContentItem>();

	public RectTransform cTransform {
		get { return (RectTransform)transform; }
	}

	public virtual void Configure (object content) {
		contentItems.Clear();
	}

	public void AddContentItem (string spriteName, string text, string colorHex) {
		contentItems.Add(new ContentItem { spriteName = spriteName, text = text, colorHex = colorHex });
	}

	public void Show (Vector2 position) {
		cTransform.position = position;
		gameObject.SetActive(true);
	}

	public void Hide () {
		gameObject.SetActive(false);
	}
}
