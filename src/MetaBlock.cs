/*
 * Describes one block carrying metadata at fixed integer coordinates, with its owner read from "p"
 * and its access rule from "t"; Protects uses them to decide whether a field block shields a cell
 * from the local player.
 */
using System.Collections.Generic;
using UnityEngine;

public class MetaBlock
{
    public FixedPosition fixedPosition;
    public Item item;
    public Dictionary<string, object> metaData;
    public string playerId;

    public MetaBlock(int x, int y, Item item, Dictionary<string, object> metaData)
    {
        // Since Meta shouldn't be the only thing using MetaBlock, 
        // the caller will need to convert these to the correct coordinate system by themselves.
        this.fixedPosition = new FixedPosition { x = x, y = y };
        this.item = item;
        SetMetaData(metaData);
    }

    public int x { get { return fixedPosition.x; } }
    public int y { get { return fixedPosition.y; } }

    public object Get(string key)
    {
        return metaData.Get(key);
    }

    public int GetInt(string key, int defaultVal = 0)
    {
        return metaData.GetInt(key, defaultVal);
    }

    private void SetMetaData(Dictionary<string, object> metaData)
    {
        this.metaData = metaData;
        // playerId is read once here, so later edits to "p" in the dictionary do not change
        // ownership.
        this.playerId = metaData.GetString("p");
    }

    public override string ToString()
    {
        return "x: " + x + ", y: " + y + "\nItem code: " + item + "\nMetadata: " + metaData.Inspect();
    }

    public bool OwnedByPlayer()
    {
        return playerId == Player.main.documentId;
    }

    public bool OwnedByPlayerOrFollower()
    {
        return OwnedByPlayer() || Player.main.HasFollower(playerId);
    }

    public bool AllowsFollowees() {
        // A "t" value of 1 extends access from the owner to the owner's followers.
        return metaData.GetInt("t", 0) == 1;
    }

    public bool AllowsPlayer() {
        if (AllowsFollowees()) {
            return OwnedByPlayerOrFollower();
        } else {
            return OwnedByPlayer();
        }
    }

    /// <summary>
    /// Owners, and followers when allowed, are never shielded against. A field above 1 covers every
    /// cell within that distance, so field 3 covers cells up to 3 away; otherwise only the block's
    /// own cell is covered.
    /// </summary>
    public bool Protects(int x, int y) {
        if (AllowsPlayer()) return false;

        if (item.field > 1) {
            return fixedPosition.DistanceTo(x, y) <= item.field;
        } else {
            return this.x == x && this.y == y;
        }
    }
}
