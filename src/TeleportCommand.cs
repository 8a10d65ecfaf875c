/*
 * Teleports the player to integer coordinates, but only while a zone is active.
 */
using System;

public class TeleportCommand : Command
{
    public TeleportCommand(object[] data) : base(data) {}

    public override void Run()
    {
        if (Zone.IsActive())
        {
            Player.main.TeleportTo(Convert.ToInt32(data[0]), Convert.ToInt32(data[1]));
        }
    }
}
