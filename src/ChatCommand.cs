/*
 * Shows chat from entries of [source entity id, text, mode]. Modes "e", "s" and "t" show a quip at
 * that entity: plain, as speech or as a thought. Any other mode shows a notification with duration
 * 20, with the sender's name in grey in front when it can be found.
 */
using System;
using UnityEngine;

// Display a quip.
public class ChatCommand : Command
{
    public ChatCommand(object[] data) : base(data) {}

    public override void Run()
    {
        foreach (object[] entry in data)
        {
            int entityId = Convert.ToInt32(entry[0]); // Source of the message
            string text = (string)entry[1]; // The message
            string mode = (string)entry[2]; // Direct, speech, or thought
            string name = null;

            if (mode == "e")
            {
                Quip.Create(entityId, text);
            }
            else if (mode == "s")
            {
                Quip.Create(entityId, text, "speech");
            }
            else if (mode == "t")
            {
                Quip.Create(entityId, text, "thought");
            }
            else
            {
                // The local player's name comes from Player.main, other names from the ecosystem.
                // If the entity is unknown, the text is shown without a name.
                if (entityId == Player.main.entityId)
                {
                    name = Player.main.name;
                }
                else
                {
                    Entity entity = Ecosystem.main.GetEntity(entityId);
                    if (entity != null)
                    {
                        name = entity.name;
                    }
                }

                if (name != null)
                {
                    text = "<color=#aaa>" + name + ":</color> " + text;
                }

                Notification.Create(text, 20);
            }
        }
    }
}
