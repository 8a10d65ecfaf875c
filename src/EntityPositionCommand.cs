using System;
using UnityEngine;

// Updates position of an entity for an instant.
public class EntityPositionCommand : Command
{
    public EntityPositionCommand(object[] data) : base(data) {}

    public override void Run()
    {
        // Each entry is read as laid out below. Entries for the local player change nothing here.
        foreach (object[] entry in data)
        {
            // [entity id, x, y, vx, vy, direction, targetX, targetY, animation]

            int entityId = Convert.ToInt32(entry[0]);


            // Note: We still want to receive positions regarding ourself due to clock sync. Position itself will be ignored later on.
            if (entityId != Player.main.entityId)
            {
                Entity entity = Ecosystem.main.GetEntity(entityId);

                if (entity != null)
                {
                    int x = Convert.ToInt32(entry[1]);
                    int y = Convert.ToInt32(entry[2]);
                    int vx = Convert.ToInt32(entry[3]);
                    int vy = Convert.ToInt32(entry[4]);
                    // The server's y grows downward, so negating flips it to Unity's upward axis:
                    // y = 500 becomes -500 / PositionModifier.
                    Vector2 position  = new Vector2(x / Entity.PositionModifier, -y / Entity.PositionModifier);
                    Vector2 velocity = new Vector2(vx / Entity.PositionModifier, -vy / Entity.PositionModifier);
                    // The target stays zero unless both entry[6] and entry[7] are present.
                    Vector2 target = Vector2.zero;

                    entity.position = position;
                    entity.velocity = velocity;

                    // Current and previous targets might be equal, but we get new positions at varying distances
                    // from the actual target. Thus a smooth update to caused oscillation at a stationary target.
                    if (entry[6] != null && entry[7] != null)
                    {
                        int targetX = Convert.ToInt32(entry[6]);
                        int targetY = Convert.ToInt32(entry[7]);

                        // Update target - let the entity update each frame according to its behaviors
                        target = new Vector2(targetX / Entity.PositionModifier, -targetY / Entity.PositionModifier);
                    }

                    // If position marker includes an animation, start playing it right away
                    if (entry.Length >= 9)
                    {
                        // entry[8] is optional. Shorter entries keep the current animation, and
                        // unknown animation ids are ignored.
                        EntityAnimation animation = entity.config.Animation(Convert.ToInt32(entry[8]));

                        if (animation != null)
                        {
                            entity.Animate(animation);
                        }
                    }

                    // Direction
                    if (!entity.isBlock && entry[5] != null)
                    {
                        // Every value other than -1 faces right, 0 included. When entry[5] is null
                        // or the entity is a block, direction is untouched and humans get no new
                        // target point.
                        int direction = Convert.ToInt32(entry[5]);

                        entity.lookDirection = (direction == -1) ? Entity.LookDirection.Left : Entity.LookDirection.Right;

                        if (entity.isHuman)
                        {
                            ((EntityHuman)entity).SetTargetPoint(target);
                        }
                    }
                }
                else
                {
                    // For an unknown entity the position is dropped and its status is requested
                    // from the server instead.
                    Ecosystem.main.RequestEntityStatus(entityId);
                }
            }
        }
    }

    // Assign commands to the entity bucket for parallel processing
    public override Command.Bucket GetBucket()
    {
        // Sharing the Entity bucket with change and status commands keeps them in arrival order
        // when one of them has to wait.
        return Command.Bucket.Entity;
    }
}
