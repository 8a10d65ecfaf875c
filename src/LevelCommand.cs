/*
 * Passes the new level, taken from the first data value, to the player's LevelUp.
 */
using System;

// Levels up the player.
public class LevelCommand : Command
{
    public LevelCommand(object[] data) : base(data) {}

    public override void Run()
    {
        int newLevel = Convert.ToInt32(data[0]);
        Player.main.LevelUp(newLevel);
    }
}
