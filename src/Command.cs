using System;

/// <summary>
/// A message from the game server, or (through Send) to it. A message `[X, data]` arrives as an
/// XCommand built with its data; CommandManager runs it once CanRun allows, in order within its
/// bucket.
/// </summary>
public class Command
{
    public enum Identity
    {
        Admin, Authenticate, BlockUse, Blocks, Chat, Configuration, Craft, Day, Dialog, Effect,
        EntitiesRequest, EntityChange, EntityPosition, EntityStatus, Event, Follow, Give, Health,
        Inventory, InventoryMove, InventoryUse, Kick, Level, Light, MetaBlock, Missive, MissiveInfo,
        Notification, Player, PlayerOnline, PlayerPosition, Quest, Rain, Respawn, Setting, Skill, Spawn,
        Stat, SystemDetails, Teleport, TransactionRefresh, Wardrobe, Xp, Zone, ZoneChange, ZoneExplored,
        ZoneSearch, ZoneStatus
    }

    /// <summary>
    /// Commands of one bucket run in arrival order; Shared is the bucket of all that name none.
    /// </summary>
    public enum Bucket
    {
        Shared, Entity, Networking
    }

    public object[] data;
    public Identity identity;

    public Command(object[] data)
    {
        this.data = data;
        // XCommand has the identity X.
        var name = GetType().Name;
        if (name.EndsWith("Command"))
        {
            Enum.TryParse<Identity>(name.Substring(0, name.Length - "Command".Length), out identity);
        }
    }

    public virtual void Run()
    {
    }

    /// <summary>
    /// Most commands act on the zone, the player or its entities, so they wait until the zone is entered.
    /// </summary>
    public virtual bool CanRun(GameManager.GameState state)
    {
        return state == GameManager.GameState.Active;
    }

    public virtual Bucket GetBucket()
    {
        return Bucket.Shared;
    }

    /// <summary>
    /// Writes one message [identity, args] to the game server.
    /// </summary>
    public static void Send(Identity identity, params object[] args)
    {
        ServerManager.main.Send(identity, args);
    }
}
