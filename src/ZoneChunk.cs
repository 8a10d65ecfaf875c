/*
 * Represents one pooled chunk of a zone grid as a flat array of blocks sized by
 * Zone.main.chunkDimensions. OnSpawned creates the blocks only when the array is still null, so
 * pooled reuse keeps them. Prepare must run after that to place the chunk at a block origin and
 * reposition every block. Block maps absolute coordinates back into the array, and OnDespawned
 * clears each block before the chunk returns to the pool.
 */
using UnityEngine;

public class ZoneChunk : Spawnable, Despawnable, Poolable
{
    public ZoneChunk()
    {
        // Ids come from a static counter shared by all instances, so they keep rising across the
        // process.
        id = nextId++;
    }

    public static int nextId = 0;
    public int id { get; private set; }

    private ZoneBlock[] blocks;

    private FixedPosition _origin;
    public FixedPosition origin { get { return _origin; } }

    private FixedPosition _center;
    public FixedPosition center { get { return _center; } }

    private int _index;
    public int index { get { return _index; } }

    private float _beganAt;
    public float beganAt { get { return _beganAt; } }

    public void OnSpawned()
    {
        if (blocks == null)
        {
            blocks = new ZoneBlock[Zone.main.chunkDimensions.width * Zone.main.chunkDimensions.height];
            for (int i = 0; i < blocks.Length; i++)
            {
                blocks[i] = new ZoneBlock(this);
            }
        }
    }

    public string poolKey { get; set; }

    public void Prepare(int blockX, int blockY, int idx)
    {
        _origin.x = blockX;
        _origin.y = blockY;
        // Integer division floors the offset, so a width of 5 puts the center 2 blocks from the
        // origin.
        _center.x = _origin.x + Zone.main.chunkDimensions.width / 2;
        _center.y = _origin.y + Zone.main.chunkDimensions.height / 2;
        _index = idx;
        _beganAt = Time.realtimeSinceStartup;

        for (int i = 0; i < blocks.Length; i++)
        {
            // Blocks are laid out row by row: with width 4, i = 6 becomes (origin.x + 2, origin.y
            // + 1).
            blocks[i].Prepare(_origin.x + i % Zone.main.chunkDimensions.width, _origin.y + i / Zone.main.chunkDimensions.width);
        }
    }

    public ZoneBlock Block(int x, int y)
    {
        // This reverses the layout in Prepare: origin (8,4), width 4, block (10,5) gives 1*4 + 2 =
        // 6; only the flat index is range-checked.
        int i = (y - _origin.y) * Zone.main.chunkDimensions.width + (x - _origin.x);
        if (i >= 0 && i < blocks.Length)
        {
            return blocks[i];
        }

        return null;
    }

    public void Clear()
    {
        foreach (ZoneBlock block in blocks)
        {
            block.Clear();
        }
    }

    public void OnDespawned()
    {
        Clear();
    }
}
