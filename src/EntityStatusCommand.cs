/*
 * Handles entities leaving, entering, dying and reviving, from entries of [entity id, config id,
 * name, status, extras]. For other entities, the status picks the matching ecosystem or entity
 * call. For the local player, only the extras are applied to the avatar. The entity bucket makes
 * the manager hold this command back behind an earlier entity command that cannot run yet.
 */
using System;
using System.Collections.Generic;

// Removes or spawns an entity.
public class EntityStatusCommand : Command
{
    /// <summary>
    /// These are the status codes read from entry[3]. Any other value matches no case and is
    /// ignored.
    /// </summary>
    public const int Exit    = 0;
    public const int Enter   = 1;
    public const int Death   = 2;
    public const int Revive  = 3;

    public EntityStatusCommand(object[] data) : base(data) {}

    public override void Run()
    {
        foreach (object[] entry in data)
        {
            int entityId = Convert.ToInt32(entry[0]);
            Dictionary<string, object> additional = (Dictionary<string, object>)(entry[4]); // e.g. animation, message

            // A null extras value is replaced with an empty dictionary, so none of the calls below
            // receives null.
            if (additional == null)
            {
                additional = new Dictionary<string, object>();
            }

            if (entityId != Player.main.entityId)
            {
                int configId = Convert.ToInt32(entry[1]);
                string name  = (string)entry[2];

                switch (Convert.ToInt32(entry[3]))
                {
                    case Exit:
                        Ecosystem.main.RemoveEntity(entityId, additional);
                        break;

                    case Enter:
                        Ecosystem.main.AddEntity(entityId, name, configId, additional, true);
                        break;

                    // Death and Revive only act on entities already known. An unknown id is
                    // skipped without error.
                    case Death:
                    {
                        Entity entity = Ecosystem.main.GetEntity(entityId);

                        if (entity != null)
                        {
                            entity.Die(additional);
                        }
                    }
                    break;

                    case Revive:
                    {
                        Entity entity = Ecosystem.main.GetEntity(entityId);

                        if (entity != null)
                        {
                            entity.Revive(additional);
                        }
                    }
                    break;
                }
            }

            // Self
            else
            {
                // For the local player, the config id, name and status are never read.
                Player.main.avatar.Change(additional);
            }
        }
    }

    // Assign commands to the entity bucket for parallel processing
    public override Command.Bucket GetBucket()
    {
        return Command.Bucket.Entity;
    }
}
