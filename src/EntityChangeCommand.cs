using System;
using System.Collections.Generic;

// Changes an entity's attributes.
public class EntityChangeCommand : Command
{
    public EntityChangeCommand(object[] data) : base(data) {}

    public override void Run()
    {
        // Each entry is [entityId, attributes]. Changes to the local player go to its avatar.
        foreach (object[] entry in data)
        {
            int entityId = Convert.ToInt32(entry[0]);
            Dictionary<string, object> attributes = (Dictionary<string, object>)entry[1];
            Entity entity = null;

            if (entityId == Player.main.entityId)
            {
                entity = Player.main.avatar;

                // Set the new default direction if the change contains a direction attribute
                if (attributes.ContainsKey("dir"))
                {
                    Player.main.directingState = 1;
                }
            }
            else
            {
                entity = Ecosystem.main.GetEntity(entityId);
            }

            // Unknown ids are skipped. Unlike position updates, this does not request the entity's
            // status.
            if (entity != null)
            {
                entity.Change(attributes);
            }
        }
    }

    // To allow for parallel processing we limit to the command bucket of entity-bucket.
    // Commands from this class may run in parallel to commands from other buckets
    public override Command.Bucket GetBucket()
    {
        return Command.Bucket.Entity;
    }
}
