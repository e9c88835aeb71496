/*
 * Keeps a shop of randomly generated items and map packs that is rebuilt from player progress and
 * can be saved and restored. RefreshingShop fills three item lists and one map-pack list slot by
 * slot from config lists. For each slot it picks one config by weighted chance and prices the
 * offer from its quality and the progress values. Buying spends resources from the save game, adds
 * the goods to its inventory and replaces only the bought offer with a fresh one at the same
 * index. It then persists and can upload through SaveGameProvider. GetSerializableData turns the
 * shop into RefreshingShopData holding plain ItemData, and the data constructor or
 * SetDeserializedData rebuilds Item objects from it.
 */
using static zenvelin.sbr2.Config;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace zenvelin.sbr2
{
    // Need to use this intermediate ItemData object because Item contains a Filter object.
    // And Filter can't be serialized well due to circular dependencies (a filter contains other sub-filters).
    [System.Serializable]
    public class RefreshingShopItemData
    {
        /// <summary>
        /// Serializable form of the offered item, produced by Item.GetSerializableData and turned
        /// back into an Item by the RefreshingShopItem(ItemData, ...) constructor.
        /// </summary>
        public ItemData Item;
        /// <summary>
        /// Price taken over unchanged from the live offer; it is not recomputed when the shop is
        /// restored.
        /// </summary>
        public ResourceAmount Price;

        public RefreshingShopItemData(ItemData item, ResourceAmount price)
        {
            Item = item;
            Price = price;
        }
    }

    [System.Serializable]
    public class RefreshingShopData
    {
        /// <summary>
        /// One entry per filled slot, in slot order, mirroring RefreshingShop.Items.
        /// </summary>
        public List<RefreshingShopItemData> Items;
        public List<RefreshingShopItemData> ExclusiveItems;
        public List<RefreshingShopItemData> ExclusiveDecoItems;
        public List<RefreshingShopMapPack> MapPacks;

        /// <summary>
        /// A null or empty source list yields an empty list rather than null, so a freshly built
        /// data object can always be enumerated by SetDeserializedData.
        /// </summary>
        public RefreshingShopData(List<RefreshingShopItem> items, List<RefreshingShopItem> exclusiveItems, List<RefreshingShopItem> exclusiveDecoItems, List<RefreshingShopMapPack> mapPacks)
        {
            Items = new List<RefreshingShopItemData>();
            if (items != null && items.Count > 0)
                foreach (var item in items)
                    Items.Add(item.GetSerializableData());

            ExclusiveItems = new List<RefreshingShopItemData>();
            if (exclusiveItems != null && exclusiveItems.Count > 0)
                foreach (var item in exclusiveItems)
                    ExclusiveItems.Add(item.GetSerializableData());

            ExclusiveDecoItems = new List<RefreshingShopItemData>();
            if (exclusiveDecoItems != null && exclusiveDecoItems.Count > 0)
                foreach (var item in exclusiveDecoItems)
                    ExclusiveDecoItems.Add(item.GetSerializableData());

            MapPacks = new List<RefreshingShopMapPack>();
            if (mapPacks != null && mapPacks.Count > 0)
                foreach (var mapPack in mapPacks)
                    MapPacks.Add(new RefreshingShopMapPack(mapPack.MapPackConfig, mapPack.Price));
        }

        /// <summary>
        /// Empties each list and then sets it to null, so after this call the object no longer has
        /// the lists that SetDeserializedData enumerates.
        /// </summary>
        public void Clear()
        {
            if(Items != null)
                Items.Clear();
            Items = null;

            if(ExclusiveItems != null)
                ExclusiveItems.Clear();
            ExclusiveItems = null;

            if (ExclusiveDecoItems != null)
                ExclusiveDecoItems.Clear();
            ExclusiveDecoItems = null;

            if (MapPacks != null)
                MapPacks.Clear();
            MapPacks = null;
        }
    }

    /// <summary>
    /// Live shop offer holding a full Item; converts to and from RefreshingShopItemData for saving.
    /// </summary>
    public class RefreshingShopItem
    {
        public Item Item;
        public ResourceAmount Price;

        public RefreshingShopItem(Item item, ResourceAmount price)
        {
            Item = item;
            Price = price;
        }

        /// <summary>
        /// Rebuilds the Item from serialized data through SetSerializableData, so restored offers
        /// get new Item instances.
        /// </summary>
        public RefreshingShopItem(ItemData itemData, ResourceAmount price)
        {
            SetSerializableData(itemData, price);
        }

        public RefreshingShopItemData GetSerializableData()
        {
            // Item must be set, because its own GetSerializableData is called here.
            return new RefreshingShopItemData(Item.GetSerializableData(), Price);
        }

        public void SetSerializableData(ItemData itemData, ResourceAmount price)
        {
            Item = new Item(itemData);
            Price = price;
        }
    }

    /// <summary>
    /// Serialized directly, without an intermediate data class, because it only holds a config
    /// reference and a price.
    /// </summary>
    [System.Serializable]
    public class RefreshingShopMapPack
    {
        public RefreshingShopMapPackConfig MapPackConfig;
        public ResourceAmount Price;

        public RefreshingShopMapPack(RefreshingShopMapPackConfig mapPackConfig, ResourceAmount price)
        {
            MapPackConfig = mapPackConfig;
            Price = price;
        }
    }

    /// <summary>
    /// Runtime shop state. Each list is filled in slot order, so index i holds the offer for config
    /// slot i + 1. The buy methods depend on this when they search and replace by index.
    /// </summary>
    public class RefreshingShop
    {
        public List<RefreshingShopItem> Items;
        public List<RefreshingShopItem> ExclusiveItems;
        public List<RefreshingShopItem> ExclusiveDecoItems;
        public List<RefreshingShopMapPack> MapPacks;

        /// <summary>
        /// Starts with empty lists so SetDeserializedData can clear and refill them; in this file
        /// it is reached only through the RefreshingShopData constructor.
        /// </summary>
        private RefreshingShop()
        {
            Items = new List<RefreshingShopItem>();
            ExclusiveItems = new List<RefreshingShopItem>();
            ExclusiveDecoItems = new List<RefreshingShopItem>();
            MapPacks = new List<RefreshingShopMapPack>();
        }

        /// <summary>
        /// Refreshes the items based on the current progress (max levels).
        /// If the player makes no progress he will keep seeing the basic Mechanics.
        /// Once progressed the player will unlock the more advanced mechanics.
        /// </summary>
        public void Refresh(int maxDifficulty, int maxRegion, int maxLevel)
        {
            // Each list is rebuilt from its own config list; map packs come from
            // RefreshingShopMapPackConfigs inside refreshMaps.
            refreshItems(maxDifficulty, maxRegion, maxLevel, RefreshingShopItemConfigs, Items);
            refreshItems(maxDifficulty, maxRegion, maxLevel, RefreshingShopExclusiveItemConfigs, ExclusiveItems);
            refreshItems(maxDifficulty, maxRegion, maxLevel, RefreshingShopExclusiveDecoConfigs, ExclusiveDecoItems);
            refreshMaps(maxDifficulty, maxRegion, maxLevel);
        }

        /// <summary>
        /// Clears listToFill and adds exactly one offer per slot number from 1 to the highest Slot
        /// in itemConfigs. Each slot number in that range needs at least one config, or an
        /// exception is thrown. An empty itemConfigs makes Max throw.
        /// </summary>
        protected void refreshItems(int maxDifficulty, int maxRegion, int maxLevel, List<RefreshingShopItemConfig> itemConfigs, List<RefreshingShopItem> listToFill)
        { 
            listToFill.Clear();
            // Slot numbers start at 1, so with slots 1, 2 and 3 the loop runs three times and
            // listToFill ends with three entries.
            int maxSlot = itemConfigs.Max(r => r.Slot);

            for (int slot = 1; slot <= maxSlot; slot++)
            {
                // collect mechanics for this slot
                List<RefreshingShopItemConfig> availableItemConfigs = itemConfigs.Where(r => r.Slot == slot)
                                                                     .ToList();

                // pick item config
                RefreshingShopItemConfig finalConfig = null;
                // A single config for a slot is used without rolling.
                if (availableItemConfigs.Count == 1)
                {
                    finalConfig = availableItemConfigs[0];
                }
                else if (availableItemConfigs.Count > 1)
                {
                    // Weighted pick: each config covers the range from the running total to that
                    // total plus its LikelyhoodOfAppearance. Example with weights 0.5, 0.3 and 0.2
                    // and a roll of 0.65: the first range 0 to 0.5 misses, the total becomes 0.5,
                    // and the second range 0.5 to 0.8 matches.
                    float randomPercent = UnityEngine.Random.Range(0f, 1f);
                    float lastpercent = 0f;
                    foreach (var itemConfig in availableItemConfigs)
                    {
                        // if legendary levels are not yet reached then pick the legendary config right away.
                        if (maxDifficulty <= 1 && maxRegion <= 1 && itemConfig.ItemQuality == ItemQuality.Legendary)
                        {
                            // The Legendary shortcut applies only while both maxDifficulty and
                            // maxRegion are at most 1, and only if the loop reaches that config
                            // before a range matches.
                            finalConfig = itemConfig;
                            break;
                        }

                        if (randomPercent >= lastpercent && randomPercent <= lastpercent + itemConfig.LikelyhoodOfAppearance)
                        {
                            finalConfig = itemConfig;
                            break;
                        }

                        // Adds the weight after the range test, so list order decides which config
                        // covers which part of the 0 to 1 roll.
                        lastpercent += itemConfig.LikelyhoodOfAppearance;
                    }
                }
                else
                {
                    // A gap in slot numbering, such as configs for slots 1 and 3 but none for 2,
                    // ends the refresh here. Offers added for earlier slots stay in the list.
                    throw new Exception("RefreshingShop.refreshItems(): no finalConfig found for slot " + slot);
                }

                // Mechanic may be null; createItem then makes a random item of the forced quality.
                RefreshingShopItem shopItem = createItem(finalConfig.Mechanic, finalConfig.ItemQuality, maxDifficulty, maxRegion, maxLevel);
                listToFill.Add(shopItem);
            }
        }

        protected void refreshMaps(int maxDifficulty, int maxRegion, int maxLevel)
        {
            MapPacks.Clear();
            // Same slot-by-slot and weighted selection as refreshItems, applied to map pack
            // configs and writing into MapPacks.
            int maxSlot = RefreshingShopMapPackConfigs.Max(r => r.Slot);

            for (int slot = 1; slot <= maxSlot; slot++)
            {
                // collect all configs possible for one slot
                var availableSlotConfigs = RefreshingShopMapPackConfigs.Where(r => r.Slot == slot)
                                                              .ToList();

                // pick map config
                RefreshingShopMapPackConfig finalConfig = null;
                if (availableSlotConfigs.Count == 1)
                {
                    finalConfig = availableSlotConfigs[0];
                }
                else if (availableSlotConfigs.Count > 1)
                {
                    // Ranges are built the same way as for items: cumulative
                    // LikelyhoodOfAppearance in list order.
                    float randomPercent = UnityEngine.Random.Range(0f, 1f);
                    float lastpercent = 0f;
                    foreach (var mapConfig in availableSlotConfigs)
                    {
                        // if legendary levels are not yet reached then pick the legendary config right away.
                        if (maxDifficulty <= 1 && maxRegion <= 1 && mapConfig.ItemQuality == ItemQuality.Legendary)
                        {
                            finalConfig = mapConfig;
                            break;
                        }

                        if (randomPercent >= lastpercent && randomPercent <= lastpercent + mapConfig.LikelyhoodOfAppearance)
                        {
                            finalConfig = mapConfig;
                            break;
                        }

                        lastpercent += mapConfig.LikelyhoodOfAppearance;
                    }
                }
                else
                {
                    throw new Exception("RefreshingShop.refreshMaps(): no finalConfig found for slot " + slot);
                }
                                
                // Map packs are priced by config quality through the same buying-price function
                // used for items.
                var price = ItemFactory.GetItemBuyingPrice(finalConfig.ItemQuality, maxDifficulty, maxRegion, maxLevel);
                var mapPack = new RefreshingShopMapPack(finalConfig, price);
                MapPacks.Add(mapPack);
            }
        }


        /// <summary>
        /// Builds one offer and prices it from the quality of the created item, not from the
        /// quality that was requested.
        /// </summary>
        protected RefreshingShopItem createItem(Mechanic? mechanic, ItemQuality itemQuality, int maxDifficulty, int maxRegion, int maxLevel)
        {
            Item newItem;

            // create item with items matching the filter
            if (mechanic != null)
            {
                // With a mechanic, the item is created for that mechanic at the given quality and
                // progress.
                newItem = ItemFactory.Instance.CreateItem(mechanic.Value, itemQuality, maxDifficulty, maxRegion, maxLevel, true, null);
            } 
            else 
            {
                // Without a mechanic, the item kind is left to CreateRandomItemAndForceQuality,
                // which still applies the requested quality.
                newItem = ItemFactory.Instance.CreateRandomItemAndForceQuality(itemQuality, maxDifficulty, maxRegion, maxLevel, true);
            }

            // Reads the quality back from the item, so the price matches whatever quality the
            // factory produced.
            ResourceAmount price = ItemFactory.GetItemBuyingPrice(newItem.ItemQuality, maxDifficulty, maxRegion, maxLevel);
            return new RefreshingShopItem(newItem, price);
        }

        /// <summary>
        /// Returns true only when the coin price could be paid. In that case all lists are
        /// regenerated from the save game's current progress, the save is persisted, and it is
        /// uploaded if requested.
        /// </summary>
        public bool BuyRefresh(SaveGameProvider saveGameProvider, bool upload = false)
        {
            SaveGame savegame = saveGameProvider.SaveGame;

            // Check if the player has enough resources to purchase the item.
            if(savegame.HasResource(Resource.Coin, GetRefreshingShopPrice(Resource.Coin)))
            {
                // Spend
                savegame.SpendResource(Resource.Coin, GetRefreshingShopPrice(Resource.Coin));

                // Fill savegame inventory with new item
                Refresh(savegame.MaxDifficulty, savegame.MaxRegion, savegame.MaxLevel);

                // save immediatly
                saveGameProvider.Persist();
                // Uses the callback overload with ignoreIncrement false and no callback, so the
                // upload runs without the caller waiting for it.
                if(upload)
                    saveGameProvider.Upload(false, null, "Refresh purchased in refreshing shop.");

                return true;
            }
            else
            {
                Debug.LogWarning("TODO: BuyRefresh() Purchase dialog missing in RefreshingShop.BuyItem");
            }

            return false;
        }

        /// <summary>
        /// Buys an item for the player (adds it to the saveGame inventory), updates the saveGame data and spends resources.
        /// </summary>
        /// <param name="item"></param>
        public bool BuyItem(RefreshingShopItem item, SaveGameProvider saveGameProvider, bool upload = false)
        {
            // Finds which of the three lists holds this exact instance, compared by reference, and
            // the config list belonging to it.
            var shopItems = getListWichHasItem(item);
            var itemConfigs = getConfigsListWichHasItem(item);
            SaveGame savegame = saveGameProvider.SaveGame;

            // find where "item" is in "Items" and replace it afterwards
            int itemIndex = -1;
            // The config list's highest slot equals the number of offers that refreshItems added,
            // so indexes 0 to maxSlot - 1 cover the whole list.
            int maxSlot = itemConfigs.Max(r => r.Slot);
            for (int i = 0; i < maxSlot; i++)
            {
                // On a reference match the price is checked and paid and the item is added to the
                // inventory. If the player cannot pay, the method returns false without changing
                // anything.
                if (shopItems[i] != null)
                {
                    if (shopItems[i] == item)
                    {
                        // Check if the player has enough resources to purchase the item.
                        if (savegame.HasResource(item.Price))
                        {
                            // Spend
                            savegame.SpendResource(item.Price);

                            // Fill savegame inventory with new item
                            savegame.Inventory.AddNewItem(item.Item);

                            // Remembers the index so only this offer is replaced after the loop.
                            itemIndex = i;
                        }
                        else
                        {
                            Debug.LogWarning("TODO: BuyItem() Purchase dialog missing in RefreshingShop.BuyItem");
                            return false;
                        }
                    }
                }
            }

            // Stays -1 when the instance was not found in its list, in which case nothing is
            // persisted and false is returned.
            if (itemIndex > -1)
            {
                // The replacement keeps the bought offer's mechanic and quality but is generated
                // and priced from the save game's current progress.
                RefreshingShopItem shopItem = createItem(shopItems[itemIndex].Item.Mechanic, shopItems[itemIndex].Item.ItemQuality, savegame.MaxDifficulty, savegame.MaxRegion, savegame.MaxLevel);
                shopItems[itemIndex] = shopItem;

                // save immediatly
                saveGameProvider.Persist();
                if (upload)
                    saveGameProvider.Upload(false, null, "Item purchased in refreshing shop.");

                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks Items, then ExclusiveItems, then ExclusiveDecoItems, in the same order as
        /// getConfigsListWichHasItem, so the two results always belong together.
        /// </summary>
        protected List<RefreshingShopItem> getListWichHasItem(RefreshingShopItem item)
        {
            if (Items.Contains(item))
                return Items;
            else if (ExclusiveItems.Contains(item))
                return ExclusiveItems;
            else if (ExclusiveDecoItems.Contains(item))
                return ExclusiveDecoItems;
            else
                return null;
        }

        /// <summary>
        /// Maps a shop list to the config list it was generated from; returns null when the item is
        /// in none of them.
        /// </summary>
        protected List<RefreshingShopItemConfig> getConfigsListWichHasItem(RefreshingShopItem item)
        {
            if (Items.Contains(item))
                return RefreshingShopItemConfigs;
            else if (ExclusiveItems.Contains(item))
                return RefreshingShopExclusiveItemConfigs;
            else if (ExclusiveDecoItems.Contains(item))
                return RefreshingShopExclusiveDecoConfigs;
            else
                return null;
        }



        /// <summary>
        /// Buys a map pack for the player and expands it into actual maps.
        /// </summary>
        /// <param name="mapPack"></param>
        public bool BuyMapPack(RefreshingShopMapPack mapPack, SaveGameProvider saveGameProvider, bool upload = false)
        {
            SaveGame savegame = saveGameProvider.SaveGame;
            // find where "mapPack" is in "MapPacks" and replace it afterwards
            int itemIndex = -1;
            // MapPacks holds one entry per map pack slot, so index i matches slot i + 1.
            int maxSlot = RefreshingShopMapPackConfigs.Max(r => r.Slot);
            for (int i = 0; i < maxSlot; i++)
            {
                // Matches by reference, so only the instance currently in MapPacks can be bought.
                if (MapPacks[i] != null && MapPacks[i] == mapPack)
                {
                    // Check if the player has enough resources to purchase the item.
                    if (savegame.HasResource(mapPack.Price))
                    {
                        // Without levels for the maps nothing is spent
                        var maps = expandMapPack(mapPack.MapPackConfig, savegame.MaxDifficulty, savegame.MaxRegion, savegame.MaxLevel);
                        // Expansion runs before spending; if no maps can be created, the player
                        // keeps their resources and the pack stays in the shop.
                        if (maps.Count == 0)
                            return false;

                        // Spend
                        savegame.SpendResource(mapPack.Price);

                        // Recorded after spending so the pack at this index is replaced below.
                        itemIndex = i;

                        // Fill savegame inventory with new items (i.e. maps)
                        foreach (var map in maps)
                        {
                            savegame.Inventory.AddNewItem(map);
                        }
                    }
                    else
                    {
                        Debug.LogWarning("TODO: BuyItem() Purchase dialog missing in RefreshingShop.BuyItem");
                        return false;
                    }
                }
            }

            // Replaces the bought pack with the same config at a price recomputed from current
            // progress, rather than rolling a new config.
            if (itemIndex > -1)
            {
                // recreate new item
                var newPrice = ItemFactory.GetItemBuyingPrice(MapPacks[itemIndex].MapPackConfig.ItemQuality, savegame.MaxDifficulty, savegame.MaxRegion, savegame.MaxLevel);
                // Reuses the config reference of the bought pack at this index.
                var newMapPack = new RefreshingShopMapPack(MapPacks[itemIndex].MapPackConfig, newPrice);
                MapPacks[itemIndex] = newMapPack;

                // save immediatly
                saveGameProvider.Persist();
                if (upload)
                    saveGameProvider.Upload(false, null, "Map purchased in refreshing shop.");

                return true;
            }

            return false;
        }

        /// <summary>
        /// Picks mapCount levels around the player's progress and creates one map item per chosen
        /// level. Returns an empty list when too few levels exist.
        /// </summary>
        protected List<Item> expandMapPack(RefreshingShopMapPackConfig config, int maxDifficulty, int maxRegion, int maxLevel)
        {
            List<Item> maps = new List<Item>();

            List<LevelConfig> levelConfigs = new List<LevelConfig>();
            // Pick levels to spawn in
            int mapCount = config.MapsBefore + config.MapsAfter;
            // These counts may shift below when either side has too few levels, but mapCount keeps
            // the configured total.
            int nbBefore = config.MapsBefore; // number of maps before the player's progress
            int nbAfter = config.MapsAfter; // number of maps after the player's progress 

            // Find out how many Levels are actually below/above the players progress
            var possibleConfigs = Config.GetDefaultLevelConfigsBelow(maxDifficulty, maxRegion, maxLevel, true);
            // Reversing makes Take() below draw from the end of the list returned for levels below
            // progress.
            possibleConfigs.Reverse();
            var possibleConfigsAbove = Config.GetDefaultLevelConfigsAbove(maxDifficulty, maxRegion, maxLevel, true);

            // Example: MapsBefore 2, MapsAfter 1 and only 1 level below progress gives nbAfter = 1
            // + (2 - 1) = 2.
            if (possibleConfigs.Count < nbBefore)
            {
                // Not enough maps below progress hence we must ADD the missing amount 
                // to the maps above the player's progress
                nbAfter += nbBefore - possibleConfigs.Count;
            }
            // Runs after the first adjustment, so a shortfall moved to the above side can move
            // back to the below side if the above side is also short.
            if (possibleConfigsAbove.Count < nbAfter)
            {
                // Not enough maps above progress hence we must ADD the missing amount 
                // to the maps below the player's progress
                nbBefore += nbAfter - possibleConfigsAbove.Count;
            }

            // Spawn maps
            levelConfigs.AddRange( possibleConfigs.Take(nbBefore * 3) );
            // Takes three times nbBefore from below and twice nbAfter from above, building a pool
            // that can be larger than mapCount. Continuing the example with 5 levels above: 1 + 4
            // = 5 candidates for 3 maps.
            levelConfigs.AddRange( possibleConfigsAbove.Take(nbAfter * 2) );
            levelConfigs.Shuffle(); // Shuffle defaults below progress maps because they are ordered ascending.

            // After shuffling, only the first mapCount entries are used, so the maps are a random
            // subset of the pool.
            if (levelConfigs.Count < mapCount)
            {
                Debug.LogError("expandMapPack: not enough levels found for maps");
                return maps;
            }

            // create map items for the selected levels
            for (int i = 0; i < mapCount; i++)
            {
                // Level coordinates of the chosen config become the map's fixed difficulty, region
                // and level.
                int d = levelConfigs[i].Difficulty;
                int r = levelConfigs[i].Region;
                int l = levelConfigs[i].Level;

                // The map quality comes from the pack config, and progress values are passed
                // alongside the explicit MapDropConfig.
                var item = ItemFactory.Instance.CreateItem(Mechanic.Map, config.ItemQuality, maxDifficulty, maxRegion, maxLevel, false, new MapDropConfig(d, 0, r, 0, l, 0, config.ItemQuality));

                maps.Add(item);
            }

            return maps;
        }

        /// <summary>
        /// Chains to the private constructor first so the lists exist before they are filled from
        /// data.
        /// </summary>
        public RefreshingShop(RefreshingShopData data) : this()
        {
            SetDeserializedData(data);
        }

        /// <summary>
        /// Regenerates every list for a start state of difficulty 1, region 0 and level 1. Both
        /// values are at most 1, so the Legendary shortcut in slot selection is active.
        /// </summary>
        public void Reset()
        {
            Items.Clear();
            Refresh(1, 0, 1);
        }

        /// <summary>
        /// Replaces the shop contents with the saved offers without rerolling. Prices come from the
        /// data as stored. All four lists in data must be non-null.
        /// </summary>
        public void SetDeserializedData(RefreshingShopData data)
        {
            // Each ItemData becomes a new Item through RefreshingShopItem's data constructor.
            Items.Clear();
            foreach (var itemData in data.Items)
            {
                Items.Add(new RefreshingShopItem(itemData.Item, itemData.Price));
            }

            ExclusiveItems.Clear();
            foreach (var itemData in data.ExclusiveItems)
            {
                ExclusiveItems.Add(new RefreshingShopItem(itemData.Item, itemData.Price));
            }

            ExclusiveDecoItems.Clear();
            foreach (var itemData in data.ExclusiveDecoItems)
            {
                ExclusiveDecoItems.Add(new RefreshingShopItem(itemData.Item, itemData.Price));
            }

            MapPacks.Clear();
            // Map packs are copied into new wrappers that share the stored config reference.
            foreach (var mapPack in data.MapPacks)
            {
                MapPacks.Add(new RefreshingShopMapPack(mapPack.MapPackConfig, mapPack.Price));
            }
        }
        
        /// <summary>
        /// Builds a snapshot in which items become ItemData; the map pack wrappers are copied but
        /// share their config references.
        /// </summary>
        public RefreshingShopData GetSerializableData()
        {
            return new RefreshingShopData(Items, ExclusiveItems, ExclusiveDecoItems, MapPacks);
        }
    }
}
