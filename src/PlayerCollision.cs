/*
 * Applies block damage when a player collider touches a damaging item, passing the player's
 * velocity and whether it was the feet.
 */
using UnityEngine;

public class PlayerCollision {
	private BlockCollider blockCollider;
	private Player player;
	private bool isFeet;

	public PlayerCollision(BlockCollider blockCollider, bool isFeet) {
		this.blockCollider = blockCollider;
		// Player.main is captured once, at construction.
		player = Player.main;
		this.isFeet = isFeet;
	}

	public void CheckDamage() {
		if (blockCollider == null) {
			return;
		}

		Item item = blockCollider.item;
		
		if (item != null && item.damageAmount > 0) {
			player.BlockDamage(item, player.velocity, isFeet);
		}
	}
}
