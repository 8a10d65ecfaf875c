using System;
using UnityEngine;

/// <summary>
/// Moves the local player to the x and y given as the first two arguments.
/// </summary>
public class PosConsoleCommand : ConsoleCommand
{
    public override void Run()
    {
        // Turn on God Mode to avoid falling infinitely
        bool isAwesome = Player.main.awesomeMode;
        if (!isAwesome) {
            Command.Send(Command.Identity.Admin, "god", 1);
        }

        // Perform the operation
        if (Player.main.admin && arguments != null && arguments.Length > 1) {
            Player.main.BeginTeleportation();
            // Arguments are x then y; extra arguments are ignored, and a non-numeric value throws
            // from Convert.
            Player.main.position = new Vector2(Convert.ToSingle(arguments[0]), Convert.ToSingle(arguments[1]));
        }

        // Turn God Mode off
        if (!isAwesome) {
            // Only turns God Mode off if this command turned it on, so God Mode that was already
            // on stays on.
            Command.Send(Command.Identity.Admin, "god", 0);
        }
    }
}
