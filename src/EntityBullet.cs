/*
 * A pooled projectile. Begin picks a collision layer by owner, sets up the rigidbody from config
 * with a tiny mass and random spin, ignores the parent's collider and plays a launch sound. The
 * first collision reports player bullets to the hit entity, kills light bullets and disables the
 * collider. Local bullets die on a timer, Clear returns them to EntityBulletPool, and OnDespawned
 * resets owner and physics state for reuse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EntityBullet : EntitySprite {
	public Dictionary<string, object> details;
	public bool isElectric;
	public Item item;
	public Entity parentEntity;
	public bool isPlayerBullet;
	public bool canHurtPlayer;

	protected override void Awake () {

		base.Awake ();

		if (_rigidbody2D != null) {
			// Kept asleep until Begin configures it and wakes it.
			_rigidbody2D.Sleep ();
		}
	}

	// Called once on creation.
	public override void Begin (Dictionary<string, object> initialDetails)
	{
		base.Begin (initialDetails);
		tweener.config = config;

		// Custom layer
		if (isPlayerBullet) {
			// Player bullets are checked first, then bullets from peer avatars; all others use the
			// entity projectile layer.
			_gameObject.layer = Ecosystem.playerProjectileLayer;
		} else if (parentEntity is EntityAvatar) {
			_gameObject.layer = Ecosystem.peerProjectileLayer;
		} else {
			_gameObject.layer = Ecosystem.entityProjectileLayer;
		}

		_rigidbody2D.gravityScale = config.gravity;
		_rigidbody2D.mass = 0.001f;
		// The spin is random between -1800 and 1800 degrees per second.
		_rigidbody2D.angularVelocity = UnityEngine.Random.Range (-1f, 1f) * 360f * 5f;
		_rigidbody2D.isKinematic = false;
		_rigidbody2D.WakeUp ();
		_collider2D.enabled = true;
		// Energy and dessication damage both count as electric.
		isElectric = config.damageType == Item.Damage.Energy || config.damageType == Item.Damage.Dessication;

		_originalScale = config.RandomScale ();
		sprite.scale = new Vector2(_originalScale, _originalScale);

		if (parentEntity != null && parentEntity.collider2D != null) {
			Physics2D.IgnoreCollision (_collider2D, parentEntity.collider2D, true);
		}

		// Play a sound
		string selectedSound = config.sounds.RandomObject();
		if (selectedSound != null) {
			soundSource.Play(selectedSound, 1f);
		}

		// The server's exit removes the bullets it tracks.
		if (local) {
			StartCoroutine(DeathClock());
		}
	}

	public void Ricochet() {
		// Reverses the velocity and cuts it to 20%; for example, (10, -5) becomes (-2, 1).
		_rigidbody2D.velocity = new Vector2 (-_rigidbody2D.velocity.x * 0.2f, -_rigidbody2D.velocity.y * 0.2f);
	}

	protected override void AddCollider ()
	{
		if (_collider2D == null) {
			_collider2D = cGameObject.AddComponent<CircleCollider2D> ();
		}
	}

	void OnCollisionEnter2D(Collision2D collision) {

		// Report to player projectiles
		if (isPlayerBullet) {
			Entity entity = collision.gameObject.GetComponent<Entity>();
			if (entity != null) {
				entity.OnCollideWithPlayerBullet(this);
			}
		}

		// Light things should only be airborne
		if (config.density < 0.5f) {
			// Bullets with a density below 0.5 die on their first contact.
			Die ();
		}
	
		// Disabling the collider means each bullet registers only one contact.
		_collider2D.enabled = false;
	}

	IEnumerator DeathClock() {
		// Lifetime is 0.8 s for player bullets and 1.25 s otherwise.
		yield return new WaitForSeconds (isPlayerBullet ? 0.8f : 1.25f);
		Die ();
	}

	override protected void Clear ()
	{
		EntityBulletPool.main.Despawn(this);
	}

	void OnDespawned() {
		// Clears references so a pooled bullet holds nothing from its previous shot.
		parentEntity = null;
		item = null;
		isPlayerBullet = false;
		details = null;

		_collider2D.enabled = false;
		_rigidbody2D.isKinematic = true;
		_renderer.enabled = false;
	}
}
