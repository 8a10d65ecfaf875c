/*
 * For each entry, broadcasts "questUpdated" with the quest dictionary and its progress dictionary.
 * The listeners do the rest.
 */
using System.Collections.Generic;

// Updates a player's quest status.
public class QuestCommand : Command
{
    public QuestCommand(object[] data) : base(data) {}

    public override void Run()
    {
        foreach (object[] entry in data)
        {
            Dictionary<string, object> quest    = (Dictionary<string, object>)entry[0];
            Dictionary<string, object> progress = (Dictionary<string, object>)entry[1];

            Messenger.Broadcast("questUpdated", quest, progress);
        }
    }
}
