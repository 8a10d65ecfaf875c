/*
 * Sets sunlight for runs of adjacent columns. Each entry gives a starting column and, in its
 * fourth element, one value per column, applied from that column onward.
 */
using System;

// Update sunlight level for one or more columns.
public class LightCommand : Command
{
    public LightCommand(object[] data) : base(data) {}

    public override void Run()
    {
        foreach (object[] entry in data)
        {
            int columnIndex = Convert.ToInt32(entry[0]);
            object[] values = (object[])entry[3];

            for (int i = 0; i < values.Length; i++)
            {
                Zone.main.SetSunlight(columnIndex + i, Convert.ToInt32(values[i]));
            }
        }
    }
}
