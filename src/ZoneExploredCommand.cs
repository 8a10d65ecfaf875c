/*
 * Marks chunks as explored. Each entry is a list of chunk indexes, and each index is passed to the
 * main zone.
 */
using System;

// Mark chunk as explored.
public class ZoneExploredCommand : Command
{
    public ZoneExploredCommand(object[] data) : base(data) {}

    public override void Run()
    {
        foreach (object[] entry in data)
        {
            foreach (object chunk in entry)
            {
                Zone.main.ExploreChunk(Convert.ToInt32(chunk));
            }
        }
    }
}
