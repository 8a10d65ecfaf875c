/*
 * Gives an entity a Spine skeleton and keeps it in step with game state. When config names a Spine
 * asset, Begin builds a child skeleton object, scales and places it from its rendered bounds, fits
 * the collider to it and hooks animation events. Each frame, Step eases the tint back to
 * baseColor, StepPosition smooths rotation, and StepLate places a pooled name label, either above
 * the collider or on the screen edge. Change reads detail dictionaries to set highlighting, the
 * label icon and slot attachments by index into config lists. Most members use skeleton fields
 * that only AddSkeleton assigns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Daldenix;
using Spine;

#pragma warning disable 0618

public class EntityAnimated : Entity {

	protected EntitySkeleton skeleton;

	protected Transform skeletonTransform;
	protected Renderer skeletonRenderer;

	/// <summary>
	/// Created on first GetSlot call; only slots that were found are stored, so a missing slot is
	/// searched again on every call.
	/// </summary>
	protected Dictionary<string, Spine.Slot> cachedSlots;

	protected EntityNameLabel nameLabel;
	protected string nameIcon;
	protected bool nameHighlighted;
	protected float nameArrowAngle;

	public float rotationSpeed = 10.0f;

	protected Color baseColor;

	protected string _currentAnimationName;
	public string currentAnimationName {
		get {
			return _currentAnimationName;
		}
	}

	#region Set Color

	protected override void SetOpacity(float value) {
		base.SetOpacity(value);
		// The name label shows only at full opacity, so any fade below 1 hides it.
		skeleton.skeleton.A = opacity;
		SetNameLabelActive(opacity >= 1);
	}

	/// <summary>
	/// Declared with new, so it hides the base color; code holding an Entity reference does not
	/// reach this setter. Only RGB goes to the skeleton, and alpha stays with SetOpacity.
	/// </summary>
	public new Color color {
		get {
			return _color;
		}
		set {
			_color = value;
			skeleton.skeleton.R = value.r;
			skeleton.skeleton.G = value.g;
			skeleton.skeleton.B = value.b;
		}
	}

	#endregion

	protected override void Awake() {
		base.Awake();
		// Step eases color toward this value every frame, so a hurt flash fades back to it.
		baseColor = Color.black;
	}

	protected override void UpdateDirection() {
		skeleton.skeleton.FlipX = _lookDirection == LookDirection.Left;
	}
	public override Vector2 Center() {
		return skeletonRenderer.bounds.center;
	}
	public override Vector2 Size() {
		return skeletonRenderer.bounds.size;
	}

	public Bounds Bounds() {
		return skeletonRenderer.bounds;
	}
	protected override void AddCollider() {
		base.AddCollider();
		_collider2D.isTrigger = false;
	}

	public override bool IsVisible() {
		return 
			skeletonRenderer != null &&
			skeletonRenderer.isVisible;
	}

	public override bool IsVisibleOffscreen() {
		return locateOffscreen;
	}

	public override void Begin(Dictionary<string, object> initialDetails) {
		base.Begin(initialDetails);
		if(config.spine != null) {
			// Any exception is caught so Begin completes. Outside the editor nothing is logged,
			// and the skeleton fields stay as far as AddSkeleton got.
			try {
				AddSkeleton(config.spine);
			}
			catch(System.Exception e) {
				if(Application.isEditor) {
					Debug.Log("[EntityAnimated] Spine exception for " + config.name);
					Debug.Log(e);
				}
			}
		}
	}

	public override void Step() {
		base.Step();
		// With t = deltaTime * 3, a 60 fps frame gives t ≈ 0.05, so about 5% of the remaining gap
		// to baseColor closes each frame.
		color = Color.Lerp(_color, baseColor, Time.deltaTime * 3);
	}

	public override void StepLate(Rect screenRect) {
		base.StepLate(screenRect);
		StepNameLabel(screenRect);
	}

	private void SetNameLabelActive(bool active) {
		if(nameLabel != null) {
			nameLabel.SetActive(active);
		}
	}

	protected override void StepPosition() {
		StepRotation();
		base.StepPosition();
	}

	protected virtual void StepRotation() {
		// LerpAngle follows the shortest arc toward the negated rotation. Example: current 0,
		// rotation 90, speed 10, deltaTime 0.016 gives t 0.16 and a new angle of -14.4.
		float oldAngle = skeletonTransform.localRotation.eulerAngles.z;
		skeletonTransform.localRotation = 
			Quaternion.Euler(0, 0, Mathf.LerpAngle(oldAngle, rotation * -1, Time.deltaTime * rotationSpeed));
	}

	public override void Change(Dictionary<string, object> changedDetails) {
		base.Change(changedDetails);
		nameHighlighted = changedDetails.GetString("job") == "quester";
		// Turned on here but never turned off, so an entity that was once a quester keeps
		// offscreen tracking.
		locateOffscreen = locateOffscreen || nameHighlighted;
		nameIcon = changedDetails.GetString("ni");
		UpdateNameLabel();
		var slots = changedDetails.Get("sl") as Dictionary<string, object>;
		if(slots != null) {
			foreach(var pair in slots) {
				// Keys are parsed from strings, but values are cast straight to int, so a value of
				// any other boxed type throws. A null value clears the slot, and an unknown slot
				// index is skipped.
				var slot = GetConfigSlot(System.Convert.ToInt32(pair.Key));
				if(slot != null) {
					var attachment = pair.Value != null ? GetConfigAttachment((int)pair.Value) : null;
					SetSlotAttachment(slot, attachment);
				}
			}
		}
	}

	public override void Animate (EntityAnimation animation) {
		Animate(animation.sequenceName, true, animation.after);
		rotation = animation.rotation;
	}

	public override void Animate (string animationName, bool loop = true, string nextAnimation = null) {
		// Unknown animations are ignored, and asking for the current one does not restart it.
		if(AnimationDetails(animationName) != null) {
			if(animationName != _currentAnimationName) {
				if(nextAnimation != null) {
					// When a follow-up is given, both the new animation and the queued one play
					// once without looping.
					loop = false;
				}
				_currentAnimationName = animationName;
				skeleton.loop = loop;
				skeleton.animationName = animationName;
				if(nextAnimation != null) {
					// Queued after the new animation is set, since setting it clears the track.
					skeleton.state.AddAnimation(0, nextAnimation, loop, 0);
				}
			}
		}
	}

	public override void AnimateHurt(Item.Damage damageType) {
		if(shieldType == damageType) {
			return;
		}
		// Example: Defense 0.25 gives shade 0.75 and a dimmed FlashColor. Defense of 1 or more
		// gives black. A matching shield type skips the flash.
		float shade = Mathf.Clamp(1 - Defense(damageType), 0, 1);
		color = FlashColor * shade;
	}

	#region Skeleton 

	public Spine.Animation AnimationDetails(string animationName) {
		return skeleton.skeleton.Data.FindAnimation(animationName);
	}

	public virtual Transform AddSkeleton(string skeletonName) {
		var go = new GameObject("Skeleton");
		skeletonTransform = go.transform;
		skeletonTransform.parent = _transform;
		// Components added to an inactive object get their Awake and OnEnable only at
		// SetActive(true), which comes after the asset and skin are assigned.
		go.SetActive(false);
		go.AddComponent<MeshFilter>();
		skeletonRenderer = go.AddComponent<MeshRenderer>();
		skeleton = go.AddComponent<EntitySkeleton>();
		skeleton.entity = this;
		skeleton.skeletonDataAsset = SpineManager.main.Skeleton(skeletonName);
		skeleton.loop = true;
		if(config != null) {
			skeleton.initialSkinName = (string)ConfigValue(EntityConfig.Field.SpineSkin);
		}
		skeleton.Initialize();

		go.SetActive(true);
		// Without a state, no Spine events reach OnAnimationEvent.
		if(skeleton.state != null) {
			skeleton.state.Event += OnAnimationEvent;
		}
		else {
			Debug.Log("[EntityAnimated] No state for skeleton " + skeletonName);
		}
		SetupSkeleton();
		return skeletonTransform;
	}

	public void OnAnimationEvent(Spine.AnimationState state, int index, Spine.Event e) {
		// Events are passed on as strings for subclasses to override.
		OnAnimationEvent(e.ToString());
	}

	protected virtual void OnAnimationEvent(string eventName) {

	}

	protected virtual void SetupSkeleton() {
		if(config != null) {
			// The random scale goes on the root bone before skeleton.Update, so the bounds read
			// below include it.
			_originalScale = config.RandomScale();
			skeleton.skeleton.RootBone.ScaleX = skeleton.skeleton.RootBone.ScaleY = _originalScale;
		}
		skeleton.Update();

		var bounds = skeletonRenderer.bounds;
		// For blocks wider than 1, x is half the rounded width: a bounds width of 2.6 rounds to 3,
		// giving 1.5. Otherwise x is 0.5. The y value is the entity's y minus the bottom of the
		// bounds, minus 1.
		skeletonTransform.localPosition =
			new Vector3(
				config != null &&  config.blockSize.width > 1 ? Mathf.Round(bounds.size.x) * 0.5f : 0.5f, 
				transform.position.y - bounds.min.y - 1f);

		// StepNameLabel later reads this collider's offset and size to place the label.
		if(_collider2D != null) {
			((BoxCollider2D)_collider2D).offset = skeletonRenderer.bounds.center;
			((BoxCollider2D)_collider2D).size = new Vector2(skeletonRenderer.bounds.size.x, skeletonRenderer.bounds.size.y);
		}

		color = baseColor;
	}

	public virtual void UpdateSkeleton() {

	}

	#endregion

	public string GetConfigSlot(int slotIndex) {
		// A missing list or an index past the end returns null, which Change treats as skip.
		return config.slots != null && slotIndex < config.slots.Count ? config.slots[slotIndex] : null;
	}

	public string GetConfigAttachment(int attachmentIndex) {
		return config.attachments != null && attachmentIndex < config.attachments.Count ? config.attachments[attachmentIndex] : null;
	}

	protected Slot GetSlot(string slotName) {
		Slot slot = null;
		// The first call only creates the dictionary and then falls through to FindSlot.
		if(cachedSlots == null) {
			cachedSlots = new Dictionary<string, Slot>();
		}
		else if(cachedSlots.ContainsKey(slotName)) {
			slot = cachedSlots[slotName];
		}
		if(slot == null) {
			slot = skeleton.skeleton.FindSlot(slotName);
			if(slot != null) {
				cachedSlots[slotName] = slot;
			}
		}
		return slot;
	}

	protected void SetSlotColor(string slotName, Color color) {
		var slot = GetSlot(slotName);
		if(slot != null) {
			slot.R = color.r;
			slot.G = color.g;
			slot.B = color.b;
		}
	}

	protected void SetSlotOpacity(string slotName, float opacity) {
		var slot = GetSlot(slotName);
		if(slot != null) {
			slot.A = opacity;
		}
	}

	protected void SetSlotAttachment(string slotName, string attachmentName) {
		var slot = GetSlot(slotName);
		if(slot != null) {
			// A null attachment name empties the slot.
			var attachment = attachmentName != null ? skeleton.skeleton.GetAttachment(slotName, attachmentName) : null;
			slot.Attachment = attachment;
		}
	}

	protected Color SlotColor(string slotName) {
		var slot = GetSlot(slotName);
		if(slot != null) {
			return new Color(slot.R, slot.G, slot.B, slot.A);
		}
		else {
			// A missing slot reads as white.
			return Color.white;
		}
	}

	protected float[] GetSlotVertices(string slotName) {
		// Skips the cache. Returns all zeros if the slot or its attachment is missing, and the
		// cast throws if the attachment is not a RegionAttachment.
		var slot = skeleton.skeleton.FindSlot(slotName);
		var vertices = new float[8];
		if(slot != null) {
			var attachment = (RegionAttachment)slot.Attachment;
			if(attachment != null) {
				attachment.ComputeWorldVertices(
					skeletonRenderer.bounds.center.x, 
					skeletonRenderer.bounds.min.y, 
					slot.bone, 
					vertices);
			}
		}
		return vertices;
	}

	// Assumes a quadralateral interpolated slot, i.e., eyes or mouth
	public Vector2 GetPointOnSlot(string slotName) {
		// Takes the midpoint of the first and fourth vertex pairs; a missing slot yields the
		// origin.
		var vertices = GetSlotVertices(slotName);
		return Vector2.Lerp(
			new Vector2(vertices[0], vertices[1]),
			new Vector2(vertices[6], vertices[7]),
			0.5f);
	}

	#region Name Label 

	protected void UpdateNameLabel() {
		// Players and unnamed configs never get a label.
		if(isPlayer || !config.named) {
			return;
		}
		if(nameLabel == null) {
			nameLabel = EntityNameLabelPool.main.Spawn();
			// One distance coroutine for the label's life, not one more on every Change.
			StartCoroutine(UpdateDistance());
		}
		// The leading spaces leave room for the icon in front of the name.
		nameLabel.name = nameIcon != null ? "   " + name : name;
		nameLabel.iconName = nameIcon != null ? nameIcon.Replace("orders/", "order-") : null;
		nameLabel.nameLabel.color = nameHighlighted ? GraphicsHelper.HexColor(GameGui.TitleColorHex) : Color.white;
	}

	private void StepNameLabel(Rect screenRect) {
		if(nameLabel != null) {
			if(IsVisible()) {
				var collider = ((BoxCollider2D)_collider2D);
				// Sits 0.1 above the top of the collider.
				nameLabel.position = new Vector3(collider.offset.x + cTransform.position.x, collider.offset.y + collider.size.y / 2f + 0.1f + cTransform.position.y);
				nameLabel.offscreen = false;
				nameLabel.SetActive(true);
			}
			else if(IsVisibleOffscreen()) {
				var screenPosition = Zone.main.WorldToScreenPosition(_transform.position);
				// Places the label where the line from screen center to the entity crosses the
				// screen rectangle.
				var intersection = screenRect.SegmentIntersection(new Segment(screenRect.center, screenPosition));
				nameLabel.position = Zone.main.ScreenToWorldPosition(intersection.point);
				// distance is written only in this branch, and UpdateDistance shows whatever value
				// it last held.
				distance = new Vector2(Zone.main.cameraRect.center.x, -Zone.main.cameraRect.center.y) - (Vector2)_transform.position;
				// Easing 20% per frame keeps the arrow from snapping.
				nameArrowAngle = Mathf.LerpAngle(nameArrowAngle, Mathf.Atan2(distance.y, distance.x) * Mathf.Rad2Deg, 0.2f);
				nameLabel.arrowRotation = nameArrowAngle;
				nameLabel.offscreen = true;
				nameLabel.SetActive(true);
			}
			else {
				nameLabel.SetActive(false);
			} 
		}
	}

	protected virtual IEnumerator UpdateDistance() {
		// Runs for the object's lifetime, refreshing the distance text every 0.3 seconds.
		while(true) {
			if(nameLabel != null) {
				nameLabel.distanceLabel.text = Mathf.Round(distance.magnitude).ToString() + " m";
				nameLabel.distanceLabel.alignment = TextAlignmentOptions.Center;
			}
			yield return new WaitForSeconds(0.3f);
		}
	}

	#endregion

	public override void AddShield(bool collides = false) {
		base.AddShield(collides);
		if(skeletonRenderer != null) {
			// Centers the shield on the skeleton and sizes it to the larger bounds dimension.
			_shield.gameObject.transform.position = skeletonRenderer.bounds.center;
			_shield.size = Mathf.Max(skeletonRenderer.bounds.size.x, skeletonRenderer.bounds.size.y);
		}
	}

	#region Behaviors 

	[ContextMenu("Log Positioning")]
	public override void LogPositioning() {
		Debug.Log("[Entity] " + name + " pos " + _position + ", angle " + _angle + ", bounds " + skeletonRenderer.bounds);
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		// Returns the label to the pool so it can be reused.
		if(nameLabel != null) {
			EntityNameLabelPool.main.Despawn(nameLabel);
		}
	}

	#endregion
}
