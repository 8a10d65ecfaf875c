/*
 * Stores a metadata dictionary in the main zone's meta store for each block position given as [x,
 * y, dictionary].
 */
using System;
using System.Collections.Generic;

// Set meta data of a block.
public class MetaBlockCommand : Command
{
    public MetaBlockCommand(object[] data) : base(data) {}

    public override void Run()
    {
        foreach (object[] entry in data)
        {
            int x = Convert.ToInt32(entry[0]);
            int y = Convert.ToInt32(entry[1]);
            Dictionary<string, object> meta = (Dictionary<string, object>)entry[2];

            Zone.main.meta.SetBlock(x, y, meta);
        }
    }
}
