// The server requests a reconnect.
public class KickCommand : Command
{
    public KickCommand(object[] data) : base(data) {}

    public override void Run()
    {
		// data is [reason, shouldReconnect], and data[1] must be a bool.
		UnityEngine.Debug.Log("Kicked with '" + data[0] + "', should reconnect? " + data[1]);

        // Check the data for a reconnect request
        bool shouldReconnect = (bool)data[1];

        if (shouldReconnect)
        {
            GameManager.main.Reconnect();
        }
        else
        {
            // Finished, really bad news, and server wants to stop client
            GameManager.main.AbortGame((string)data[0]);
        }
    }

    public override bool CanRun(GameManager.GameState state)
    {
        // Runs in every state except Aborted. In that state the kick stays queued and holds the
        // Networking bucket.
        return (state != GameManager.GameState.Aborted);
    }

    // Runs in the networking bucket.
    public override Command.Bucket GetBucket()
    {
        return Command.Bucket.Networking;
    }
}
