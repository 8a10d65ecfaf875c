/*
 * An item use that opens a configurable dialog for the used block and its item.
 */
using UnityEngine;

namespace Items {
	public class Dialog : Usable {
		public Dialog(Item item) : base(item, Item.Use.Dialog) {
		}
		
		public override void UseBlock(ZoneBlock block, object useData) {
			ConfigurableDialog.Create(block, item);
		}
	}
}
