using System;

/// <summary>
/// The zone the player enters, after the configuration: data is [name, width, height, chunkWidth,
/// chunkHeight] (in blocks). The zone is ready for blocks; the player set-up that follows enters it.
/// </summary>
public class ZoneCommand : Command
{
    public ZoneCommand(object[] data) : base(data) {}

    public override void Run()
    {
        // A new zone while in one is a zone change.
        if (Zone.IsActive())
        {
            Messenger.Broadcast<object>("playerWillChangeZone", data[0]);
        }
        Zone.main.Setup((string)data[0], Convert.ToInt32(data[1]), Convert.ToInt32(data[2]),
                Convert.ToInt32(data[3]), Convert.ToInt32(data[4]));
    }

    /// <summary>
    /// Once configured, when changing zone, or in a zone, which it then leaves.
    /// </summary>
    public override bool CanRun(GameManager.GameState state)
    {
        return state == GameManager.GameState.Configuring || state == GameManager.GameState.Transitioning
                || state == GameManager.GameState.Active;
    }

    public override Bucket GetBucket()
    {
        return Bucket.Networking;
    }
}
