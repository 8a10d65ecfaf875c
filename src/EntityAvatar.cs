/*
 * Drives an avatar entity, either the local player or a peer. Each frame it emits jetpack steam
 * and loops the jetpack sound while the "fly" animation plays, and it eases its transform toward
 * the networked position. Animation clip events trigger footstep, swim and emote effects. Network
 * changes update its document id, visibility and affiliation, which decide whether it stays shown
 * offscreen. Zone and follow listeners are added in Awake and removed in OnDestroy, keeping follow
 * status and the name-label arrow colour in step with the player's followers. Tool swings pick hit
 * sounds and hit animations, and death posts a notice naming a known killer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EntityAvatar : EntityHuman
{
	public string documentId;
	Item walkOnItem;

	/// <summary>
	/// Written only through steampackItem, so that emitter always matches the current item.
	/// </summary>
	Item _steampackItem;

	/// <summary>
	/// Taken from the steampack item; while it is null, no steam is spawned.
	/// </summary>
	private Effect emitter;
	private Effect swimEmitter;
	/// <summary>
	/// Time.time of the last steam spawn, used to throttle spawns to steamRate.
	/// </summary>
	private float lastSteamParticleAt;
	private GameObject aura;

	string _affiliation;

	/// <summary>
	/// Set from the "v" detail; IsVisibleOffscreen only treats the values 0 and 1 as showable.
	/// </summary>
	int visibility;

	/// <summary>
	/// Maximum steam particles per second; at 20, a spawn needs more than 0.05 s since the previous
	/// one.
	/// </summary>
	public float steamRate = 20f;

	/*
	 * Setting an item takes over its emitter for steam particles
	 */
	public Item steampackItem {
		get { return _steampackItem; }
		set {
			_steampackItem = value;
			if (_steampackItem != null) {
				emitter = _steampackItem.emitter;
			} else {
				emitter = null;
			}
		}
	}

	public string affiliation {
		get {
			return _affiliation;
		}
	}

	protected override void Awake ()
	{
		base.Awake ();

		// Without this flag IsVisibleOffscreen returns false and skips its distance and follow
		// checks.
		locateOffscreen = true;

		Messenger.AddListener<object>("zoneEntered", OnZoneEntered);
		Messenger.AddListener<string>("playerDidFollow", OnPlayerDidFollow);
		Messenger.AddListener<string>("playerDidUnfollow", OnPlayerDidUnfollow);
	}

	// Called once on creation.
	public override void Begin(Dictionary<string,object> initialDetails)
	{
		base.Begin (initialDetails);

		_gameObject.layer = Ecosystem.peerLayer;
	}

	// Called once per frame.
	public override void Step()
	{
		base.Step ();

		// The jetpack counts as in use only while the current animation is named "fly"; this gates
		// both the steam and the loop volume.
		bool useJetpack = currentAnimationName == "fly";

		// Generate steam particles
		if (alive && useJetpack) {
			EmitSteampackParticles();
		}

		StepRotation();

		// Play loop of jetpack sound
		soundSource.Loop("jetpack", "jetpack", useJetpack ? 0.5f : 0f, Time.deltaTime * (useJetpack ? 1.5f : 3f));
	}

	protected override void StepPositionLerped (Vector2 adj)
	{
		// Ignores adj and closes a Time.deltaTime * 5 fraction of the gap each frame; at 60 fps
		// that is about 8% of the remaining distance.
		UpdateTransformPosition(Vector3.Lerp(_transform.position, _position, Time.deltaTime * 5f));
	}

	void OnZoneEntered(object notification)
	{
		// After a zone change, the follow status is rebuilt by looking this avatar's name up among
		// the player's followers.
		SetFollowStatus(Player.main.IsFollowerNamed(name));
	}

	// Called when a network event asks to change details in real time.
	public override void Change(Dictionary<string,object> changedDetails) {
		base.Change (changedDetails);

		if (changedDetails.ContainsKey("id")) {
			documentId = changedDetails.GetString("id");
		}

		// A change that omits them keeps the current visibility and affiliation.
		if (changedDetails.ContainsKey("v")) {
			visibility = changedDetails.GetInt("v", 0);
		}
		if (changedDetails.ContainsKey("gn")) {
			_affiliation = changedDetails.GetString("gn");
		}

		// Send updates to the player from the server
		if (isPlayer) {
			Messenger.Broadcast("playerAppearanceChanged", changedDetails);
		}
	}

	/*
	 * Returns true if the entity should not be hidden offscreen.
	 */
	public override bool IsVisibleOffscreen()
	{
		if (locateOffscreen) {
			float distance = Player.main.WorldDistance(_position);

			// Within visibility distance of the player, always show player arrow
			if (distance <= Player.main.PlayerVisibilityDistance()) {
				return true;
			}

			if (Player.main.IsFollower(documentId)) {
				// && binds tighter than ||, so visibility 0 shows any follower, visibility 1 shows
				// only when HasFollower also holds, and other values hide.
				if (visibility == 0 || visibility == 1 && Player.main.HasFollower(documentId)) {
					return true;
				}
			}
		}

		return false;
	}

	// Called when the avatar steps onto a block
	public void WalkOn(ZoneBlock block, bool wasAirborne = false) {
		// Stores the block's front item so later "footfall" events use its material; only a
		// landing from the air plays a step at once.
		walkOnItem = block.frontItem;
		if (wasAirborne) {
			Footstep (walkOnItem);
		}
	}

	// Footstep sound for current block
	void Footstep(Item item) {
		// Falls back to "default" when the item, its material, or a "footsteps/<material>" group
		// is missing.
		string groupName = "default";
		if (item != null) {
			if (item.material != null) {
				if (SoundSource.GroupExists("footsteps/" + item.material)) {
					groupName = item.material;
				}
			}
		}
		soundSource.PlayGroup ("env", "footsteps/" + groupName, 1f);
	}

	/*
	 * Called when an animation reports a clip event
	 */
	override protected void OnAnimationEvent(string eventName) {
		// Clip events are handled only for the local player's avatar; peers ignore them.
		if (isPlayer) {

			switch (eventName) {
			case "idle":
				Player.main.EmoteIdle (currentAnimationName + "-idle");
				break;
			case "noloop":
				skeleton.UpdateLoop (false);
				break;
			case "stop":
				Player.main.Emote (null);
				break;
			case "footfall":
				Footstep (walkOnItem);
				break;
			case "swim-stroke":
				if (isPlayer) {
					soundSource.PlayGroup ("env", "liquid/splash/under", .333f);
					SwimParticles ();
				}
				break;

			}

		}
	}

	void EmitSteampackParticles() {
		// A suppressed player emits no steam.
		if (isPlayer && Player.main.suppressed.value) {
			return;
		}
		// A peer without a steampack gets "accessories/jetpack", whose setter also supplies the
		// emitter; the local player without one emits nothing.
		if (steampackItem == null) {
			if (isPlayer) {
				return;
			} else {
				steampackItem = Item.Get ("accessories/jetpack");
			}
		}
		if (emitter != null) {
			if (Time.time - lastSteamParticleAt > 1f / steamRate) {
				Vector2 spawnPoint = GetPointOnSlot("suit");
				emitter.Spawn(spawnPoint.x, spawnPoint.y);

				lastSteamParticleAt = Time.time;
			}
		}
	}

	void SwimParticles() {
		// The effect is looked up lazily and cached; if the config has none, nothing spawns and
		// the lookup is retried on the next stroke.
		if (swimEmitter == null) {
			swimEmitter = Config.main.EffectByName ("swim bubbles");
			if (swimEmitter == null) {
				return;
			}
		}
		Vector2 spawnPoint = GetPointOnSlot ("character-hand");
		// The integer Random.Range excludes its maximum, so each stroke spawns 3, 4 or 5 bubbles.
		swimEmitter.Spawn (spawnPoint.x, spawnPoint.y, UnityEngine.Random.Range(3, 6));
	}

	// When the avatar has swung a tool.
	override protected void OnSwungTool ()
	{
		if (isPlayer) {
			// A non-null interactionItem means the swing hit a block item; otherwise it is handled
			// as an entity hit or a miss.
			if (interactionItem != null) {

				soundSource.PlayGroup ("hit", HitSound(toolItem, interactionItem), 1f);

				// Animate item mining or damaged
				if (isPlayer) {
					// Starts as Allowed, becomes Unskilled when the player lacks the skill, and
					// becomes Protected only when skilled but the block resists mining.
					Item.Mineability mineability = Item.Mineability.Allowed;
					if (!Player.main.IsSkilledToMineItem(interactionItem)) {
						mineability = Item.Mineability.Unskilled;

					// Protect - artificial only
					} else {
						// The interaction position is truncated to integer block coordinates.
						ZoneBlock affectedBlock = Zone.main.Block ((int)interactionPosition.x, (int)interactionPosition.y, false);
						if (affectedBlock != null) {
							if (affectedBlock.IsProtectedAgainstPlayer (Player.Action.Mine)) {
								mineability = Item.Mineability.Protected;
							}
						}
					}

					ZoneRenderer.main.ShowHit (interactionPosition, toolItem, interactionItem, mineability);
				}

			// Entity hit
			} else {

				// Animate item mining or damaged
				Entity entity = Player.main.AnyTarget();
				// The hurt animation needs both a primary item and a target; otherwise about a
				// third of swings play the air-miss sound.
				if (Player.main.primaryItem != null && entity != null) {
					entity.AnimateHurt (Player.main.primaryItem.damageType);

					if (entity.config.material != null) {
						soundSource.PlayGroup ("melee", "mining/" + entity.config.material, 1f);
					}

				} else {

					// Catch misses
					if (UnityEngine.Random.Range(0f, 1f) < .33f) {
						soundSource.PlayGroup ("hit", "mining/air", 1f);
					}
				}
			}
		}
	}

	protected string HitSound(Item tool, Item target) {
		// Returns "mining/<material>" when that sound group exists, else "mining/default"; for
		// example, a material with no group yields "mining/default".
		string materialName = target.material == null ? "default" : target.material;
		if (!SoundSource.GroupExists ("mining/" + materialName)) {
			materialName = "default";
		}
		return "mining/" + materialName;
	}

	override public void Die(Dictionary<string, object> details=null)
	{
		// The base receives null; details are read here only to word the death message.
		base.Die (null);

		// Animate death
		var r = new System.Random();
		// Falls back or forward with even odds.
		string direction = r.NextDouble() > 0.5 ? "back" : "forward";
		Animate ("death-fall-" + direction, false);

		string message = null;

		// Killed by a creature
		if (details != null) {

			// Killed by player
			int idKilledBy = details.GetInt("<", 0);
			// The "<" key holds the killer's id, and 0 or a missing key means no killer. A message
			// is built only for the player or an avatar killer; anything else falls through to
			// "died".
			if (idKilledBy > 0) {
				if (idKilledBy == Player.main.entityId) {
					message = "You killed " + this.name + "!";

				// Get an avatar killer
				} else {
					Entity entityKilledBy = Ecosystem.main.GetEntity(idKilledBy);
					if (entityKilledBy is EntityAvatar) {
						message = entityKilledBy.name + " killed " + this.name + ".";
					}
				}
			}
		}

		// Otherwise
		if (message == null) {
			message = (isPlayer ? "You" : this.name) + " died";
		}

		// Post notification
		Notification.Create (message, Notification.LifeTime.Long);
	}

	void OnPlayerDidFollow(string name) {
		if (this.name == name) {
			SetFollowStatus(true);
		}
	}

	void OnPlayerDidUnfollow(string name)
	{
		if (this.name == name) {
			SetFollowStatus(false);
		}
	}

	/*
	 * If this entity is followed by the player.
	 */
	virtual protected void SetFollowStatus(bool isFollowee) {
		// The player's own avatar is never marked as followed; other avatars show a yellow arrow
		// while followed and a white one otherwise.
		if (!isPlayer) {
			this.isFollowee = isFollowee;
			nameLabel.arrowColor = isFollowee ? Color.yellow : Color.white;
		}
	}

	public void SetAura(bool on) {
		// The aura is created once from the "Particles/godlight" resource and centred on the
		// entity; later calls only toggle it.
		if (aura == null) {
			aura = (GameObject)Instantiate (Resources.Load ("Particles/godlight"));
			aura.transform.parent = cTransform;
			aura.transform.localPosition = Vector2.zero;
		}
		aura.SetActive (on);
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();

		// Removes the same three listeners added in Awake, so a destroyed avatar stops receiving
		// broadcasts.
		Messenger.RemoveListener<object>("zoneEntered", OnZoneEntered);
		Messenger.RemoveListener<string>("playerDidFollow", OnPlayerDidFollow);
		Messenger.RemoveListener<string>("playerDidUnfollow", OnPlayerDidUnfollow);
	}
}
