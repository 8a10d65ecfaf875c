using UnityEngine;

// The collider of a solid block: the item it is made of decides the damage it deals on contact.
public class BlockCollider : MonoBehaviour {
	public Item item;
}
