using System.Collections.Generic;

/// <summary>
/// The game data (items, entities, effects, dialogs, shop) sent after authentication: data is
/// [config]. `initial` tells configCompleted listeners whether this is the first load since the
/// main menu.
/// </summary>
public class ConfigurationCommand : Command
{
    public static bool initial = true;

    public ConfigurationCommand(object[] data) : base(data) {}

    public override void Run()
    {
        GameManager.main.Configure((Dictionary<string, object>)data[0]);
        Messenger.Broadcast<bool>("configCompleted", initial);
        initial = false;
    }

    /// <summary>
    /// Comes before the zone is entered; an aborted game takes no more set-up.
    /// </summary>
    public override bool CanRun(GameManager.GameState state)
    {
        return state != GameManager.GameState.Aborted;
    }

    public override Bucket GetBucket()
    {
        return Bucket.Networking;
    }
}
