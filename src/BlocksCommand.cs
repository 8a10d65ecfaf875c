/*
 * Unpacks server block data into the main zone, one chunk per data entry. Each chunk gives an
 * origin, a width, a height and a flat list holding three packed integers per block. For each
 * block, the code fetches the zone block, splits the three integers into its layer values, sets
 * them, and passes the block to the renderer. Once the last block of a chunk is done, the zone is
 * told that chunk has loaded.
 */
using System;
using UnityEngine;

// Sets the blocks in a chunk
public class BlocksCommand : Command
{
    public BlocksCommand(object[] data) : base(data) { }

    public override void Run()
    {
        foreach (object[] chunk in data)
        {
            ProcessChunk(chunk);
        }
    }

    private void ProcessChunk(object[] chunk)
    {
        Zone zone = Zone.main;
        int x = Convert.ToInt32(chunk[0]);
        int y = Convert.ToInt32(chunk[1]);

        // width of the chunk in blocks
        int w = Convert.ToInt32(chunk[2]);

        // height of the chunk in blocks
        int l = Convert.ToInt32(chunk[3]);

        object[] blockLayers = (object[])chunk[4];

        int i = 0;
        int imax = w * l; // total number of blocks
        while (i < imax)
        {
            int block = i * 3; // we process 3 integers at a time
            // Blocks are stored row by row. With w = 4, index i = 6 gives column 6 % 4 = 2 and row
            // 6 / 4 = 1, so the block lands at (x + 2, y + 1). The layer list must therefore hold
            // 3 * w * l values.
            int cx = x + i % w;
            int cy = y + i / w;
            ZoneBlock zoneBlock = zone.Block(cx, cy, true);

            // Get attributes
            int a0 = Convert.ToInt32(blockLayers[block]);
            int a1 = Convert.ToInt32(blockLayers[block + 1]);
            int a2 = Convert.ToInt32(blockLayers[block + 2]);

            // Set attributes
            zoneBlock.SetLayers(
                bg: a0 & 0xf,
                mg: (a0 >> 8) & 0xff,
                fg: (a0 >> 16) & 0x1f,
                mineKey: a1 & 0xffff,
                mineHealth: (a1 >> 16) & 0x1f,
                decorationKey: a2 & 0xffff,
                decorationHealth: (a2 >> 16) & 0x1f,
                air: (a2 >> 20) == 0
            );

            ZoneRenderer.main.PlaceBlockIfVisible(zoneBlock);

            i++;

            // OnChunkLoaded is called only after the final block. If w or l is zero, the loop
            // never runs and the chunk is never reported as loaded.
            if (i >= imax)
            {
                zone.OnChunkLoaded(x, y);
            }
        }
    }
}
