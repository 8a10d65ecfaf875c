/*
 * Reads total xp, the change and a source identity, then passes them to SetXp with the change
 * first.
 */
using System;

public class XpCommand : Command
{
    public XpCommand(object[] data) : base(data) {}

    public override void Run()
    {
        int xp    = Convert.ToInt32(data[0]);
        int delta = Convert.ToInt32(data[1]);
        string identity = (string)data[2];

        Player.main.SetXp(delta, xp, identity);
    }
}
