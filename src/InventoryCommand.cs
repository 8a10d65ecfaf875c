/*
 * Applies inventory data keyed by item id strings. Each value is [quantity] or [quantity, type,
 * index]. The quantity is always set. A location is moved when a zone is active and set directly
 * otherwise, and at the menu two initialisation events are then broadcast. CanRun allows any state
 * except Aborted, so items that arrive at login are applied before a zone exists.
 */
using System;
using System.Collections.Generic;

// Items arriving after login
public class InventoryCommand : Command
{
    public InventoryCommand(object[] data) : base(data) {}

    public override void Run()
    {
        Dictionary<string, object> items = (Dictionary<string, object>)data[0];

        foreach (KeyValuePair<string, object> itemEntry in items)
        {
            // List: [quantity, type, index]
            object[] entryData  = (object[])itemEntry.Value;

            // Only a three-element value carries a location. For any other length the type stays
            // null, the index stays 0, and the location is left untouched.
            bool hasLocation     = (entryData.Length == 3);
            int itemId           = Convert.ToInt32(itemEntry.Key);
            int itemQuantity     = Convert.ToInt32(entryData[0]);
            string itemType      = hasLocation ? (string)entryData[1]        : null;
            int itemIndex        = hasLocation ? Convert.ToInt32(entryData[2]) : 0;

            Player.main.inventory.SetQuantity(itemId, itemQuantity);

            if (hasLocation)
            {
                if (Zone.IsActive())
                {
                    Player.main.inventory.MoveLocation(itemId, itemType, itemIndex);
                }
                else
                {
                    Player.main.inventory.SetLocation(itemId, itemType, itemIndex);
                }
            }
        }

        // Are we at the menu - pull up inventory
        if (!Zone.IsActive())
        {
            Messenger.Broadcast("accessoriesMayHaveChanged");
            Messenger.Broadcast("inventoryInitialized");
        }
    }

    // Items arrive at login, before the zone is entered, too.
    public override bool CanRun(GameManager.GameState state)
    {
        return (state != GameManager.GameState.Aborted);
    }
}
