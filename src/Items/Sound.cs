/*
 * Plays the item's sound at the block's world position.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Items {
	public class Sound : Usable {
		public Sound(Item item) : base(item, Item.Use.Sound) {
		}
		
		public override void UseBlock(ZoneBlock block, object useData) {
			Vector2 position = block.WorldPosition();
			object sounds = item.Usability(Item.Use.Sound);
			// A list setting plays one random entry on each use, and any other value is played as
			// its string.
			string sound = sounds is List<object> ? ((List<object>)sounds).RandomObject().ToString() : sounds.ToString();
			AudioManager.Play(sound, position);
		}
	}
}
