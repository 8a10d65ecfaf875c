/*
 * Flips the block's front mod between 0 and 1 (any nonzero value becomes 0), re-places the block,
 * and has the use sent as a command.
 */
using Items;
using UnityEngine;

namespace Items {
	public class Change : Usable {
		public Change(Item item) : base(item, Item.Use.Change) {
		}
		
		public override void UseBlock(ZoneBlock block, object useData) {
			block.frontMod = (short)(block.frontMod == 0 ? 1 : 0);
			block.Place(false);
		}
		
		public override bool ShouldSendCommand() => true;
	}
}
