using System;
using UnityEngine;

// Displays an effect.
public class EffectCommand : Command
{
    public EffectCommand(object[] data) : base(data) {}

    public override void Run()
    {
        // Server positions are integers scaled by Entity.PositionModifier, with y still pointing
        // down until it is flipped below.
        float x = Convert.ToInt32(data[0]) / Entity.PositionModifier;
        float y = Convert.ToInt32(data[1]) / Entity.PositionModifier;
        string name = data[2].ToString();

        // The camera rect is grown by 10 on every side, so effects that start just off screen
        // still play.
        Rect field = Zone.main.cameraRect.Outset(10f, 10f, 10f, 10f, false);

        // Only show if the start point is within the field
        if (field.Contains(new Vector2(x, y)))
        {
            // Invert y axis back to what is expected by Unity
            y *= -1f;

            // Special case if emote. Display as quip.
            if (name == "emote")
            {
                // For "emote", data[3] is the quip text. Otherwise it is the duration, and unknown
                // effect names are ignored.
                Quip.Create(new Vector2(x, y), data[3].ToString());
            }
            else
            {
                int duration = Convert.ToInt32(data[3]);
                Effect effect = Config.main.EffectByName(name);

                if (effect != null)
                {
                    effect.Spawn(x, y, duration);
                }
            }
        }
    }
}
