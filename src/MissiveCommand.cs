/*
 * Forwards personal messages as "missiveReceived" events. Only entries typed "pm" are handled, and
 * the type at index 1 is left out of the list that is sent on.
 */
using System.Collections;

// Send/receive personal messages.
public class MissiveCommand : Command
{
    public MissiveCommand(object[] data) : base(data) {}

    public override void Run()
    {
        foreach (object[] entry in data)
        {
            switch (entry[1].ToString())
            {
                // PMs
                case "pm":
                {
                    // userId, subject, content, time, options
                    ArrayList pm = new ArrayList {entry[0], entry[2], entry[3], entry[4], entry[5]};
                    Messenger.Broadcast<ArrayList>("missiveReceived", pm);
                }
                break;
            }
        }
    }
}
