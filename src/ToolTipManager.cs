/*
 * Shows one tooltip at a time and reuses one instance per type, loaded from a Resources prefab on
 * first use. Show force-hides the current tooltip and configures the cached instance. It then
 * places the tooltip a frame later, once its size is known. toolTipOwners records which element
 * owns the shown type, so a non-forced Hide from any other element is ignored. When a panel is
 * hidden, tooltips whose owners sit inside it are hidden too.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ToolTipManager : ReplaceableSingleton<ToolTipManager> {

	private const int PixelOverlap = 3;

	public enum Direction {Up, Down, Left, Right};

	private ToolTip activeToolTip;
	/// <summary>
	/// Caches one tooltip per type name. A type with no prefab is never cached, so its load is
	/// retried on each Show.
	/// </summary>
	private Dictionary<string, ToolTip> toolTips = new Dictionary<string, ToolTip>();
	private Dictionary<string, RectTransform> toolTipOwners = new Dictionary<string, RectTransform>();

	protected void Start () {
		Messenger.AddListener<RectTransform, bool>("panelDidShow", OnPanelDidShow);
	}

	public void Show (RectTransform element, string type, object content) {
		// The forced hide removes whatever tooltip is showing, whoever owns it. An owner is
		// recorded only when a prefab was found.
		Hide(element, type, true);

		activeToolTip = ToolTip(type);
		if (activeToolTip != null) {
			activeToolTip.Configure(content);
			StartCoroutine(ShowToolTipAsync(element, activeToolTip));
			toolTipOwners[type] = element;
		}
	}

	private IEnumerator ShowToolTipAsync (RectTransform element, ToolTip tip) {
		// The tooltip is parked off-screen and activated for a frame so layout can size it. Its
		// sizeDelta is then correct when LocationForElement reads it.
		tip.cTransform.position = new Vector2(-1000, -1000);
		tip.gameObject.SetActive(true);
		yield return null;
		// A Hide or another Show in the meantime leaves this tooltip hidden.
		if (tip != activeToolTip) {
			yield break;
		}

		Vector2 position = LocationForElement(element, tip.cTransform.sizeDelta);
		tip.Show(position);

		if (GameManager.IsMobile()) {
		}
		yield return null;
	}

	public void Hide (RectTransform element, string type, bool force = false) {
		// Without force, the hide goes ahead only when this element owns the type; any other
		// element leaves the tooltip up.
		if (force || toolTipOwners.Get(type) == element) {
			StopCoroutine("DelayAndHide");
			if (activeToolTip != null) {
				activeToolTip.Hide();
				activeToolTip = null;
			}

			// Only one tooltip shows at a time, so once it is hidden no element owns any type.
			toolTipOwners.Clear();
		}
	}

	private ToolTip ToolTip (string type) {
		if (toolTips.ContainsKey(type)) {
			return toolTips[type];
		} else {
			// New instances are parented to the manager with worldPositionStays false, which keeps
			// their prefab layout. They start inactive until ShowToolTipAsync activates them.
			GameObject prefab = (GameObject)Resources.Load("Prefabs/Tooltips/" + type);
			if (prefab != null) {
				GameObject instance = GameObject.Instantiate(prefab);
				instance.transform.SetParent(transform, false);
				ToolTip toolTip = instance.GetComponent<ToolTip>();
				toolTips[type] = toolTip;
				toolTip.gameObject.SetActive(false);
				return toolTip;
			} else {
				return null;
			}
		}
	}

	/// <summary>
	/// Picks a direction from the element's center, with the horizontal checks taking precedence.
	/// Within 200 of the right edge it goes Left, and within 200 of the left edge it goes Right.
	/// Otherwise a center y below 200 goes Up, and anything else goes Down. For example, center
	/// (1000, 100) on a 1200-wide GUI is not beyond 1000, so the low y makes it Up.
	/// </summary>
	private Vector2 LocationForElement (RectTransform element, Vector2 size) {
		Rect elementRect = element.ScreenRect();
		float margin = 200;
		Direction direction = Direction.Down;

		if (elementRect.center.x > GameGui.width - margin) {
			direction = Direction.Left;
		} else if (elementRect.center.x < margin) {
			direction = Direction.Right;
		} else if (elementRect.center.y < margin) {
			direction = Direction.Up;
		}

		return TooltipRect(elementRect, size, direction);
	}

	/// <summary>
	/// Returns the tooltip's center, offset by half its size so it sits flush against that side.
	/// For example, element yMin 300 and height 80 going Down gives y 260.
	/// </summary>
	private Vector2 TooltipRect (Rect elementRect, Vector2 size, Direction direction) {
		switch (direction) {
		case Direction.Up:
			return new Vector2(elementRect.center.x, elementRect.yMax + size.y * 0.5f);
		case Direction.Down:
			return new Vector2(elementRect.center.x, elementRect.yMin - size.y * 0.5f);
		case Direction.Left:
			return new Vector2(elementRect.xMin - size.x * 0.5f, elementRect.center.y);
		case Direction.Right:
			return new Vector2(elementRect.xMax + size.x * 0.5f, elementRect.center.y);
		default:
			return new Vector2();
		}
	}

	/// <summary>
	/// Only a hide event acts. It hides matching tooltips directly and leaves activeToolTip and the
	/// owner map unchanged. Null owners are skipped.
	/// </summary>
	private void OnPanelDidShow (RectTransform panel, bool isVisible) {
		if (!isVisible) {
			foreach (KeyValuePair<string, RectTransform> pair in toolTipOwners) {
				if (pair.Value != null && pair.Value.IsChildOf(panel)) {
					toolTips[pair.Key].Hide();
				}
			}
		}
	}

}
