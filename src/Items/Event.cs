/*
 * Broadcasts a message named by the item's event setting, passing along the block and the use
 * data.
 */
using UnityEngine;

namespace Items {
	public class Event : Usable {
		public Event(Item item) : base(item, Item.Use.Event) {
		}
		
		public override void UseBlock(ZoneBlock block, object useData) {
			string eventName = (string)item.Usability(Item.Use.Event);
			Messenger.Broadcast(eventName, block, useData);
		}
	}
}
