/*
 * For type "u", broadcasts the integer in data[1] as the new missive count. Other types are
 * ignored.
 */
using System;

public class MissiveInfoCommand : Command
{
    public MissiveInfoCommand(object[] data) : base(data) {}

    public override void Run()
    {
        switch (data[0].ToString())
        {
            case "u":
            {
                Messenger.Broadcast<int>("missiveCountChanged", Convert.ToInt32(data[1]));
            }
            break;
        }
    }
}
