/*
 * Console test command: a few single-argument cases run locally, and other input is sent on as an
 * admin "test" command with all arguments.
 */
using Steamworks;

public class TestConsoleCommand : ConsoleCommand
{
    public override void Run()
    {
        if (arguments.Length == 1) {
            switch (arguments[0]) {
                case "steam":
                    string steamName = SteamFriends.GetPersonaName();
                    CSteamID steamID = SteamUser.GetSteamID();
                    Notification.Create("Steam username: " + steamName + ", id: " + steamID);
                    return;
                case "steamiap":
                    SteamIAP.InitializeTransaction("crowns_tier_0");
                    return;
                case "logout_dialog":
                    GameManager.main.Reconnect();
                    ConfigurableDialog.Create("Testing successful!", "This was a successful test, don't you think?").Persist();
                    // Unlike the Steam cases, this breaks instead of returning, so the admin test
                    // command is still sent afterwards.
                    break;
            }
        }

        Command.Send(Command.Identity.Admin, "test", arguments);
    }
}
