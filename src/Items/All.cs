/*
 * Applies an item to a zone block, running each use type's handler and sending a BlockUse command
 * when needed.
 */
using UnityEngine;

namespace Items
{
public class All {
	Item item;
	public All( Item item ){ this.item = item; }

	public void Use( ZoneBlock block, object useData )
	{
		// On a block the player doesn't own, a protected item runs no handlers and sends the
		// command only if it is also public.
		if ( item.IsUsableType( Item.Use.Protected ) && !block.IsOwnedByPlayer() )
		{
			if ( item.IsUsableType( Item.Use.Public ) ) {
				SendCommand( block, useData );
			}
			return;
		}
		bool sendCommand = item.IsUsableType( Item.Use.Command );
		foreach ( Item.Use use in item.useTypes )
		{
			Usable usable = Usable.Get( item, use );
			if ( usable != null ){
				usable.UseBlock( block, useData );
				// One handler asking is enough for the command to be sent once.
				sendCommand = sendCommand || usable.ShouldSendCommand();
			}
		}
		if ( sendCommand ) {
			SendCommand( block, useData );
		}
	}

	public void SendCommand( ZoneBlock block, object useData ) {
		object[] parameters = { block.position.x, block.position.y, (int)item.layer, useData };
		Command.Send( Command.Identity.BlockUse, parameters );
	}
}
}
