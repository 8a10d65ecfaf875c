/*
 * Sets the player's position from two floats as they arrive, with no scaling and no y-axis
 * inversion.
 */
using System;
using UnityEngine;

// Updates the player's position.
public class PlayerPositionCommand : Command
{
    public PlayerPositionCommand(object[] data) : base(data) {}

    public override void Run()
    {
        float x = Convert.ToSingle(data[0]);
        float y = Convert.ToSingle(data[1]);

        Player.main.position = new Vector2(x, y);
    }
}
