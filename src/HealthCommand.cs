/*
 * Sets the player's health from the first data value, converted to a float.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

// Updates the player's health.
public class HealthCommand : Command
{
    public HealthCommand(object[] data) : base(data) {}

    public override void Run()
    {
        Player.main.health = Convert.ToSingle(data[0]);
    }
}
