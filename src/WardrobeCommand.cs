using System;

// Items arriving after login
public class WardrobeCommand : Command
{
    public WardrobeCommand(object[] data) : base(data) {}

    public override void Run()
    {
        // Each entry is a list of item ids, all added in order.
        foreach (object[] entry in data)
        {
            foreach (object itemId in entry)
            {
                Item item = Item.Get(Convert.ToInt32(itemId));
                Player.main.inventory.AddWardrobe(item);
            }
        }

        // Are we at the menu - pull up wardrobe
        if (!Zone.IsActive())
        {
            // At the menu, listeners are told once, after every entry is added.
            Messenger.Broadcast("wardrobeInitialized");
        }
    }

    // Items arrive at login, before the zone is entered, too.
    public override bool CanRun(GameManager.GameState state)
    {
        return (state != GameManager.GameState.Aborted);
    }
}
