using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Anything in the zone that is not a block: a creature, an avatar, a bullet. The server gives its
/// position and velocity; each frame Step carries the position on by the velocity and moves the
/// transform toward it. Its details (Change) may hold "x", "y" (server units, y down), "dir" (-1:
/// left) and "o" (opacity).
/// </summary>
public class Entity : MonoBehaviour {
	public enum LookDirection { Left, Right }

	// Server positions and velocities are integers, this many to a block.
	public const float PositionModifier = 100f;

	// The tint of a hurt flash.
	protected static readonly Color FlashColor = Color.red;

	// The bubble around a shielded entity; with collides it has a collider that stops bullets.
	public class Shield : MonoBehaviour {
		public float size = 1f;
	}

	public int entityId;
	public EntityConfig config;
	// Spawned by this client: the ecosystem does not track it.
	public bool local;
	public bool alive = true;
	public bool locateOffscreen;
	public SoundSource soundSource;

	protected Transform _transform;
	protected GameObject _gameObject;
	protected Collider2D _collider2D;
	protected Shield _shield;
	protected Dictionary<string, object> _details;
	protected Vector2 _position, _velocity, distance;
	protected float _angle, _opacity = 1f, _originalScale = 1f;
	protected Color _color = Color.white;
	protected LookDirection _lookDirection = LookDirection.Right;
	bool placed;

	public Transform cTransform { get { return _transform; } }
	public GameObject cGameObject { get { return _gameObject; } }
	public Collider2D collider2D { get { return _collider2D; } }
	// The first position places the entity at once; later ones it moves toward.
	public Vector2 position {
		get { return _position; }
		set {
			_position = value;
			if (!placed) {
				placed = true;
				UpdateTransformPosition(value);
			}
		}
	}
	public Vector2 velocity { get { return _velocity; } set { _velocity = value; } }
	// Degrees; animations set it.
	public float rotation { get { return _angle; } set { _angle = value; } }
	public float opacity { get { return _opacity; } }
	public Color color { get { return _color; } set { _color = value; } }

	public LookDirection lookDirection {
		get { return _lookDirection; }
		set {
			_lookDirection = value;
			UpdateDirection();
		}
	}

	// The local player's own avatar.
	public bool isPlayer { get { return Player.main != null && Player.main.avatar == this; } }
	// Blocks keep their facing.
	public virtual bool isBlock { get { return false; } }
	public bool isHuman { get { return this is EntityHuman; } }
	public virtual Item.Damage? shieldType { get { return null; } }

	protected virtual void Awake() {
		_transform = transform;
		_gameObject = gameObject;
		soundSource = _gameObject.AddComponent<SoundSource>();
	}

	// Called once, when the entity enters.
	public virtual void Begin(Dictionary<string, object> initialDetails) {
		alive = true;
		placed = false;
		_details = initialDetails;
		_gameObject.layer = Ecosystem.entityLayer;
		AddCollider();
	}

	public virtual void Change(Dictionary<string, object> changedDetails) {
		ReadPosition(changedDetails);
		if (changedDetails.ContainsKey("dir")) {
			lookDirection = changedDetails.GetInt("dir") == -1 ? LookDirection.Left : LookDirection.Right;
		}
		if (changedDetails.ContainsKey("o")) {
			SetOpacity(System.Convert.ToSingle(changedDetails["o"]));
		}
	}

	void ReadPosition(Dictionary<string, object> details) {
		if (details.ContainsKey("x") && details.ContainsKey("y")) {
			position = new Vector2(details.GetInt("x") / PositionModifier, -details.GetInt("y") / PositionModifier);
		}
	}

	public virtual void Step() {
		StepPosition();
	}

	public virtual void StepLate(Rect screenRect) {
	}

	protected virtual void StepPosition() {
		// Between the server's updates the entity carries on at its last velocity.
		Vector2 adj = _velocity * Time.deltaTime;
		_position += adj;
		StepPositionLerped(adj);
	}

	protected virtual void StepPositionLerped(Vector2 adj) {
		// Moves along with the position and closes a third of the remaining gap each frame (at 30 fps).
		UpdateTransformPosition(Vector2.Lerp((Vector2)_transform.position + adj, _position, Time.deltaTime * 10f));
	}

	// The depth stays as it is.
	protected void UpdateTransformPosition(Vector3 point) {
		_transform.position = new Vector3(point.x, point.y, _transform.position.z);
	}

	protected virtual void UpdateDirection() {
		Vector3 scale = _transform.localScale;
		_transform.localScale = new Vector3(Mathf.Abs(scale.x) * (_lookDirection == LookDirection.Left ? -1 : 1), scale.y, scale.z);
	}

	protected virtual void SetOpacity(float value) {
		_opacity = Mathf.Clamp01(value);
	}

	public virtual void Die(Dictionary<string, object> details = null) {
		alive = false;
		Clear();
	}

	public virtual void Revive(Dictionary<string, object> details) {
		alive = true;
		Change(details);
	}

	// Takes the entity out of the world. One the ecosystem holds lies dead until it revives or exits.
	protected virtual void Clear() {
		if (Ecosystem.main == null || Ecosystem.main.GetEntity(entityId) != this) {
			Destroy(_gameObject);
		}
	}

	public virtual void Animate(EntityAnimation animation) {
		Animate(animation.sequenceName, true, animation.after);
		rotation = animation.rotation;
	}

	// Without a skeleton there is nothing to play.
	public virtual void Animate(string animationName, bool loop = true, string nextAnimation = null) {
	}

	public virtual void AnimateHurt(Item.Damage damageType) {
		if (shieldType != damageType) {
			color = Color.Lerp(FlashColor, Color.black, Defense(damageType));
		}
	}

	public float Defense(Item.Damage damageType) {
		return config.Defense(damageType);
	}

	public virtual Vector2 Center() {
		return (Vector2)_transform.position + Size() * 0.5f;
	}

	public virtual Vector2 Size() {
		return config.blockSize.size;
	}

	public virtual bool IsVisible() {
		Vector3 p = _transform.position;
		return Zone.main != null && Zone.main.cameraRect.Contains(new Vector2(p.x, -p.y));
	}

	public virtual bool IsVisibleOffscreen() {
		return locateOffscreen;
	}

	// A trigger on the entity's layer, so that what looks for entities near a point finds it.
	protected virtual void AddCollider() {
		if (_collider2D == null) {
			var box = _gameObject.AddComponent<BoxCollider2D>();
			box.size = config.blockSize.size;
			box.offset = config.blockSize.center;
			_collider2D = box;
		}
		_collider2D.isTrigger = true;
	}

	public virtual void AddShield(bool collides = false) {
		if (_shield == null) {
			var go = new GameObject("Shield");
			go.layer = _gameObject.layer;
			go.transform.parent = _transform;
			go.transform.localPosition = Vector3.zero;
			_shield = go.AddComponent<Shield>();
			if (collides) {
				go.AddComponent<CircleCollider2D>();
			}
		}
	}

	protected void RemoveShield() {
		if (_shield != null) {
			Destroy(_shield.gameObject);
			_shield = null;
		}
	}

	// A bullet the local player fired hit this entity.
	public virtual void OnCollideWithPlayerBullet(EntityBullet bullet) {
		AnimateHurt(bullet.config.damageType);
	}

	// A swing of the held tool ended.
	protected virtual void OnSwungTool() {
	}

	// The entity's own value where its details give one, else its config's.
	public object ConfigValue(EntityConfig.Field field) {
		string key = EntityConfig.Key(field);
		return _details != null && _details.ContainsKey(key) ? _details[key] : config.data.Get(key);
	}

	public virtual void LogPositioning() {
		Debug.Log("[Entity] " + name + " pos " + _position + ", angle " + _angle);
	}

	protected virtual void OnDestroy() {
	}
}
