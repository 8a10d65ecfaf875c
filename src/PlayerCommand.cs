using System;
using UnityEngine;

/// <summary>
/// The player in the zone just set up: data is [entityId, name, documentId, admin, x, y] (the position
/// in world units, as PlayerPosition sends it). With the player placed, the zone is entered:
/// it becomes active and zoneEntered is broadcast.
/// </summary>
public class PlayerCommand : ZoneCommand
{
    public PlayerCommand(object[] data) : base(data) {}

    public override void Run()
    {
        Player.main.Setup(Convert.ToInt32(data[0]), (string)data[1], (string)data[2], (bool)data[3],
                new Vector2(Convert.ToSingle(data[4]), Convert.ToSingle(data[5])));
        Zone.main.Activate();
    }
}
