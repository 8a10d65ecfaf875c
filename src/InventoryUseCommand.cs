/*
 * Mirrors other avatars' tool and shield use from entries of [entity id, area, item id, action].
 * Entries for the local player are skipped. So are entities that are not avatars, including
 * unknown ids, since the is-check rejects null. Area 0 means the tool and any other area means the
 * shield.
 */
using System;

// Updates the tool and shield use of another avatar.
public class InventoryUseCommand : Command
{
    public InventoryUseCommand(object[] data) : base(data) {}

    public override void Run()
    {
        foreach (object[] entry in data)
        {
            int entityId = Convert.ToInt32(entry[0]);

            if (entityId != Player.main.entityId)
            {
                Entity entity = Ecosystem.main.GetEntity(entityId);

                if (entity is EntityAvatar)
                {
                    EntityAvatar avatar = (EntityAvatar)entity;

                    int area   = Convert.ToInt32(entry[1]);
                    int itemId = Convert.ToInt32(entry[2]);
                    int action = Convert.ToInt32(entry[3]);

                    // Tool
                    if (area == 0)
                    {
                        // Action 0 sets the tool without using it. Action 1 sets the tool and
                        // starts using it. Action 2 stops use but keeps the item. Other values
                        // change nothing.
                        switch (action)
                        {
                            case 0:
                            {
                                avatar.toolItem = Item.Get(itemId);
                            }
                            break;

                            case 1:
                            {
                                avatar.usingTool = true;
                                avatar.toolItem  = Item.Get(itemId);
                            }
                            break;

                            case 2:
                            {
                                avatar.usingTool = false;
                            }
                            break;
                        }
                    }

                    // Shield
                    else
                    {
                        Item itemShield = Item.Get(itemId);
                        // The shield is cleared unless the item exists and its action is Shield,
                        // so any other item id unequips it.
                        avatar.shieldItem = (itemShield != null && itemShield.action == Item.Action.Shield) ? itemShield : null;
                    }
                }
            }
        }
    }
}
