/*
 * Holds the metadata blocks of one zone keyed by the zone's block index, with subset indexes for
 * global, minigame, field and effect blocks. SetBlock replaces whatever a cell held: RemoveBlock
 * clears every index, a MetaBlock is built from the "i" item code and filed by StoreBlock
 * according to the item's properties, the zone block is re-placed when the zone is ready or
 * active, and "metaBlockDidChange" is broadcast with the new block or null. ProtectedByField and
 * ClosestBlockInRange then scan these indexes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Meta {
    private Zone zone;

    /// <summary>
    /// Every stored block is in this map; each of the other maps holds a subset of it.
    /// </summary>
    private IDictionary<int, MetaBlock> metaBlocks;
    private IDictionary<int, MetaBlock> minigameMetaBlocks;
    public IDictionary<int, MetaBlock> fieldMetaBlocks;
    public IDictionary<int, MetaBlock> effectMetaBlocks;

    // Holds any globally defined blocks, on top of the zone-specific ones from `meta`.
    private IDictionary<int, MetaBlock> _globalMetaBlocks;

    public Meta(Zone zone)
    {
        this.zone = zone;

        metaBlocks = new Dictionary<int, MetaBlock>();
        minigameMetaBlocks = new Dictionary<int, MetaBlock>();
        fieldMetaBlocks = new Dictionary<int, MetaBlock>();
        effectMetaBlocks = new Dictionary<int, MetaBlock>();
        _globalMetaBlocks = new Dictionary<int, MetaBlock>();
    }

    public IDictionary<int, MetaBlock> globalMetaBlocks { get { return _globalMetaBlocks; } }

    public void SetBlock(int x, int y, Dictionary<string, object> metaData)
    {
        MetaBlock block = null;
        RemoveBlock(x, y);

        Item item = null;

        // First, we need to get the Item. This is always present.
        if (metaData.Get("i") != null)
        {
            // "i" is removed from the caller's dictionary, so the MetaBlock's metadata no longer
            // carries the item code.
            int itemCode = Convert.ToInt32(metaData.Get("i"));
            metaData.Remove("i");
            item = Item.Get(itemCode);
        }

        // With no item or an item code of 0 or less the cell is left empty and listeners receive
        // null.
        if (item != null && item.code > 0)
        {
            block = new MetaBlock(x, y, item, metaData);
            StoreBlock(x, y, block);
        }

        // Replace the block with a new one placed by the player.
        if (zone.state == Zone.State.Ready || zone.state == Zone.State.Active) {
            ZoneBlock zoneBlock = zone.Block(x, y, false);

            if (zoneBlock != null)
                ZoneRenderer.main.PlaceBlockIfVisible(zoneBlock);
        }

        Messenger.Broadcast("metaBlockDidChange", x, y, block);
    }

    private void RemoveBlock(int x, int y)
    {
        int blockIndex = zone.BlockIndex(x, y);
        // The subset maps are only touched when the primary map held the cell, since they never
        // hold a block it lacks.
        if (metaBlocks.Remove(blockIndex)) {
            minigameMetaBlocks.Remove(blockIndex);
            fieldMetaBlocks.Remove(blockIndex);
            effectMetaBlocks.Remove(blockIndex);
            _globalMetaBlocks.Remove(blockIndex);
        }
    }

    public MetaBlock GetBlock(int x, int y)
    {
        int blockIndex = zone.BlockIndex(x, y);
        return metaBlocks.Get(blockIndex);
    }

    private void StoreBlock(int x, int y, MetaBlock block)
    {
        int blockIndex = zone.BlockIndex(x, y);
        metaBlocks[blockIndex] = block; 

        // Minigame blocks are only indexed when the item is also global.
        if (block.item.meta == Item.MetaType.Global)
        {
            _globalMetaBlocks[blockIndex] = block;

            // Indexing allows us to perform faster searches on these blocks.
            // e.g., if there's a minigame leaderboard block within range, an
            // alert appears in the UI on the Game screen.
            if (block.item.IsUsableType(Item.Use.Minigame)) {
                minigameMetaBlocks[blockIndex] = block;
            }
        }

        // Any positive field value puts the block in the field index scanned by ProtectedByField.
        if (block.item.field > 0) {
            fieldMetaBlocks[blockIndex] = block;
        }

        if (block.item.IsUsableType(Item.Use.Suppress)) {
            effectMetaBlocks[blockIndex] = block;
        }
    }

    public bool ProtectedByField(int x, int y) {
        // One protecting block is enough; the scan stops at the first match.
        foreach (MetaBlock block in fieldMetaBlocks.Values) {
            if (block.Protects(x, y)) return true;
        }

        return false;
    }

    public MetaBlock ClosestBlockInRange(Vector2 pos, float range, Item item, string indexName = null)
    {
        Func<MetaBlock, bool> check = (b) => b.item == item;
        return ClosestBlockInRange(pos, range, check, indexName);
    }

    public MetaBlock ClosestBlockInRange(Vector2 pos, float range, Item.Use itemUse, string indexName = null)
    {
        Func<MetaBlock, bool> check = (b) => b.item.IsUsableType(itemUse);
        return ClosestBlockInRange(pos, range, check, indexName);
    }

    /// <summary>
    /// Squared distances are compared to skip square roots; with range 3 (9 squared), a block at
    /// (2, 2) from (0, 0) scores 8 and qualifies. On ties the first block found is kept.
    /// </summary>
    public MetaBlock ClosestBlockInRange(Vector2 pos, float range, Func<MetaBlock, bool> check, string indexName = null)
    {
        range *= range;
        IDictionary<int, MetaBlock> index = GetIndex(indexName);
        MetaBlock closestBlock = null;
        float closestSqrDist = 9999999f;
        Vector3 partialDiff = Vector3.zero;

        foreach(MetaBlock block in index.Values)
        {
            if (check(block))
            {
                partialDiff.x = block.x - pos.x;
                partialDiff.y = block.y - pos.y;
                float sqrDist = partialDiff.sqrMagnitude;
                if (sqrDist <= range && sqrDist < closestSqrDist)
                {
                    closestBlock = block;
                    closestSqrDist = sqrDist;
                }
            }
        }

        return closestBlock;
    }

    /// <summary>
    /// A null or unrecognised name falls back to the full metaBlocks map.
    /// </summary>
    private IDictionary<int, MetaBlock> GetIndex(string name)
    {
        switch (name) {
            case "field": return fieldMetaBlocks;
            case "minigame": return minigameMetaBlocks;
            case "effect": return effectMetaBlocks;
            case "global": return _globalMetaBlocks;
            default: return metaBlocks;
        }
    }
}
