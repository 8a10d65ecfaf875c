using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// The local player (a game scene object): who it is, its avatar, health, skills, stats, inventory,
/// hotbar and social ties. Position is in world units (y up); velocity follows its changes.
/// </summary>
public class Player : ReplaceableSingleton<Player> {
	public enum Action { Mine }

	/// <summary>
	/// Whether a suppressing block (Item.Use.Suppress, its usability the reach in blocks) reaches the player.
	/// </summary>
	public class Suppression {
		public bool value {
			get {
				Zone zone = Zone.main;
				if (zone == null || Player.main == null) return false;
				Vector2 p = Player.main.position;
				Vector2 at = new Vector2(p.x - 0.5f, -p.y - 0.5f);
				Func<MetaBlock, bool> reaches = b => (new Vector2(b.x, b.y) - at).magnitude <= Convert.ToSingle(b.item.Usability(Item.Use.Suppress));
				return zone.meta.ClosestBlockInRange(at, Mathf.Infinity, reaches, "effect") != null;
			}
		}
	}

	public int entityId;
	public new string name;
	public string documentId;
	public bool admin;
	public EntityAvatar avatar;
	public Inventory inventory = new Inventory();
	public Hotbar hotbar;

	public ObscuredBool awesomeMode;
	public int xp, level, crowns, skillPoints, directingState;
	public bool premium, socialInfoProcessed;
	public float freeze, breath, thirst;
	public Dictionary<string, int> skills = new Dictionary<string, int>();
	// Document id to name: those the player follows, and those following the player.
	public Dictionary<string, string> followees = new Dictionary<string, string>();
	public Dictionary<string, string> followers = new Dictionary<string, string>();
	public Dictionary<string, object> onlinePlayers = new Dictionary<string, object>();
	public Suppression suppressed = new Suppression();
	public string emote;

	public Vector2 velocity;
	public float visibilityDistance = 30f;
	public float reach = 2f;
	// Block contact: a circle around the body and a smaller one at the feet.
	public float bodyRadius = 0.5f, feetRadius = 0.25f, feetOffset = 0.75f;
	// Touching a damaging block hurts at most once per interval (seconds).
	public float damageInterval = 1f;

	ObscuredFloat _health = 1f;
	Vector2 _position, lastPosition;
	bool teleporting = true;
	float nextDamageAt;

	protected override void Awake() {
		base.Awake();
		hotbar = gameObject.AddComponent<Hotbar>();
	}

	/// <summary>
	/// Sets the player up as the server's Player message names it, at a position in world units, and
	/// makes its avatar (config entity "avatar").
	/// </summary>
	public void Setup(int entityId, string name, string documentId, bool admin, Vector2 position) {
		this.entityId = entityId;
		this.name = name;
		this.documentId = documentId;
		this.admin = admin;

		if (avatar != null) {
			Destroy(avatar.gameObject);
			avatar = null;
		}
		EntityConfig config = Config.main.EntityByName("avatar");
		if (config == null) {
			Debug.Log("[Player] No avatar entity in the config");
		} else {
			avatar = new GameObject(name).AddComponent<EntityAvatar>();
			avatar.entityId = entityId;
			avatar.config = config;
			avatar.documentId = documentId;
			avatar.Begin(new Dictionary<string, object>());
			avatar.gameObject.layer = Ecosystem.playerLayer;
		}

		BeginTeleportation();
		this.position = position;
	}

	void Update() {
		velocity = teleporting ? Vector2.zero : (_position - lastPosition) / Time.deltaTime;
		teleporting = false;
		lastPosition = _position;
		// The ecosystem steps the others; the player steps its own avatar.
		if (avatar == null) return;
		avatar.Step();

		TouchBlocks(_position, bodyRadius, false);
		TouchBlocks(_position + Vector2.down * feetOffset, feetRadius, true);
	}

	void TouchBlocks(Vector2 point, float radius, bool isFeet) {
		foreach (Collider2D collider in Physics2D.OverlapCircleAll(point, radius)) {
			BlockCollider block = collider.GetComponent<BlockCollider>();
			if (block != null) {
				new PlayerCollision(block, isFeet).CheckDamage();
			}
		}
	}

	/// <summary>
	/// A damaging block hurts unless in god mode, at most once per damageInterval.
	/// </summary>
	public void BlockDamage(Item item, Vector2 velocity, bool isFeet) {
		if (awesomeMode || Time.time < nextDamageAt) return;
		nextDamageAt = Time.time + damageInterval;
		avatar.AnimateHurt(item.damageType);
		health -= item.damageAmount;
	}

	/// <summary>
	/// At 0 or less the avatar dies; rising above 0 brings it back.
	/// </summary>
	public float health {
		get { return _health; }
		set {
			_health = value;
			if (avatar == null) return;
			if (value <= 0f && avatar.alive) {
				avatar.Die();
			} else if (value > 0f && !avatar.alive) {
				avatar.Revive(new Dictionary<string, object>());
			}
		}
	}

	public Vector2 position {
		get { return _position; }
		set {
			_position = value;
			if (avatar != null) {
				avatar.position = value;
				// A jump puts the avatar there at once; movement eases it there.
				if (teleporting) {
					avatar.cTransform.position = new Vector3(value.x, value.y, avatar.cTransform.position.z);
				}
			}
		}
	}

	/// <summary>
	/// The next position change is a jump, not movement.
	/// </summary>
	public void BeginTeleportation() {
		teleporting = true;
	}

	/// <summary>
	/// To the centre of block (x, y) in zone coordinates.
	/// </summary>
	public void TeleportTo(int x, int y) {
		BeginTeleportation();
		position = new Vector2(x + 0.5f, -y - 0.5f);
	}

	public float WorldDistance(Vector2 point) {
		return Vector2.Distance(_position, point);
	}

	public float PlayerVisibilityDistance() {
		return visibilityDistance;
	}

	public void ToggleAwesome() {
		awesomeMode = !awesomeMode;
	}

	public int Skill(string skillName) {
		return skills.Get(skillName);
	}

	public void SetSkill(string skillName, int level) {
		skills[skillName] = level;
	}

	public int AdjustedSkill(string skillName) {
		return Skill(skillName) + inventory.SkillBonus(skillName);
	}

	public bool IsSkilledToMineItem(Item item) {
		return item.miningSkill == null || AdjustedSkill(item.miningSkill) >= item.miningSkillLevel;
	}

	public void SetXp(int delta, int xp, string identity) {
		this.xp = xp;
		if (delta > 0) {
			Notification.Create("+" + delta + " XP" + (identity != null ? " (" + identity + ")" : ""));
		}
	}

	public void LevelUp(int newLevel) {
		level = newLevel;
		Notification.Create("You reached level " + newLevel + "!", Notification.LifeTime.Long);
	}

	/// <summary>
	/// The item in the hotbar's active slot.
	/// </summary>
	public Item primaryItem {
		get { return hotbar.ActiveItem(inventory); }
	}

	/// <summary>
	/// Any live entity other than the avatar within reach.
	/// </summary>
	public Entity AnyTarget() {
		foreach (Collider2D collider in Physics2D.OverlapCircleAll(_position, reach)) {
			Entity entity = collider.GetComponent<Entity>();
			if (entity != null && entity != avatar && entity.alive) {
				return entity;
			}
		}
		return null;
	}

	/// <summary>
	/// Plays an emote once on the avatar; null ends it and the avatar idles.
	/// </summary>
	public void Emote(string animationName) {
		emote = animationName;
		if (avatar != null) {
			avatar.Animate(animationName ?? "idle", animationName == null);
		}
	}

	/// <summary>
	/// While an emote plays, its idle form loops.
	/// </summary>
	public void EmoteIdle(string animationName) {
		if (emote != null && avatar != null) {
			avatar.Animate(animationName);
		}
	}

	// The first ties come in one list at login; once any has arrived, later lists only repeat them.
	public void AddFollowee(string id, string name) {
		followees[id] = name;
		socialInfoProcessed = true;
		Messenger.Broadcast("playerDidFollow", name);
	}

	public void RemoveFollowee(string id) {
		string name;
		if (followees.TryGetValue(id, out name)) {
			followees.Remove(id);
			Messenger.Broadcast("playerDidUnfollow", name);
		}
	}

	public void AddFollower(string id, string name) {
		followers[id] = name;
		socialInfoProcessed = true;
	}

	public void RemoveFollower(string id) {
		followers.Remove(id);
	}

	// The player follows the one with this document id.
	public bool IsFollower(string id) {
		return id != null && followees.ContainsKey(id);
	}

	public bool IsFollowerNamed(string name) {
		return followees.ContainsValue(name);
	}

	public bool HasFollower(string id) {
		return id != null && followers.ContainsKey(id);
	}

	public string DebugInfo() {
		return "Player " + name + " #" + entityId + (admin ? " (admin)" : "") + " at " + _position + ", health " + health
			+ ", xp " + xp + ", level " + level + ", crowns " + crowns + ", points " + skillPoints
			+ "\nSkills: " + string.Join(", ", skills.Select(kv => kv.Key + " " + kv.Value))
			+ "\nInventory: " + string.Join(", ", inventory.quantities.Where(kv => kv.Value > 0).Select(kv => kv.Key.title + " x " + kv.Value));
	}
}
