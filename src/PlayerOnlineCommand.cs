using System.Collections.Generic;

// Sets the online status for all favorite players and refreshes the bar.
public class PlayerOnlineCommand : Command
{
    public PlayerOnlineCommand(object[] data) : base(data) {}

    public override void Run()
    {
        // The received map replaces the previous one rather than merging, and only then are
        // listeners told.
        Player.main.onlinePlayers = (Dictionary<string, object>)data[0];
        Messenger.Broadcast("onlinePlayersChanged");
    }
}
