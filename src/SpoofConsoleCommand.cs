/// <summary>
/// Caches the given username and token and reconnects, or asks for both when there are not exactly
/// two arguments.
/// </summary>
public class SpoofConsoleCommand : ConsoleCommand
{
    public override void Run()
    {
        if (arguments.Length == 2) {
            GameManager.main.CacheUser(arguments[0], arguments[1]);
            GameManager.main.Reconnect();
        } else {
            Notification.Create("Please provide username and token.");
        }
    }
}
