/*
 * Base class for item uses on blocks: Get builds the subclass that ClassForUse maps a use to,
 * while the base does nothing and sends no command.
 */
using System;
using UnityEngine;

namespace Items {
	public class Usable {
		protected Item item;
		protected Item.Use use;
		
		protected Usable(Item item, Item.Use use) {
			this.item = item;
			this.use = use;
		}
		
		public static Usable Get(Item item, Item.Use use) {
			Type type = ClassForUse(use);
			
			if (type != null) {
				// Reflection calls a public constructor that takes just the Item, so each mapped
				// subclass needs one.
				return (Usable)Activator.CreateInstance(type, new object[] { item });
			}
			
			// A use with no mapped class yields null.
			return null;
		}
		
		public static Type ClassForUse(Item.Use use) {
			switch (use) {
				case Item.Use.Change:
					return typeof(Items.Change);
				case Item.Use.Event:
					return typeof(Items.Event);
				case Item.Use.Dialog:
					return typeof(Items.Dialog);
				case Item.Use.Sound:
					return typeof(Items.Sound);
				default:
					return null;
			}
		}
		
		public virtual void UseBlock(ZoneBlock block, object useData) {
		}
		
		public virtual bool ShouldSendCommand() => false;
	}
}
