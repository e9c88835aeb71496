/*
 * Keeps a player's owned items in one list per mechanic category, plus a fixed array of slots, one
 * per slot category, into which owned items can be equipped. Items enter through AddNewItem, which
 * gives each one an inventory id one above the largest id in use. Slots are filled through the two
 * SetItemInSlot overloads. These require the item to already be in a category list, and they can
 * raise OnSlotItemsChanged. Saving goes through GetSerializableData into InventoryData, which
 * stores items per category and stores slots only as item ids. Loading therefore restores items
 * first and then resolves each slot's id against the items of its matching category.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace zenvelin.sbr2
{
    /// <summary>
    /// Owns both the item lists and the slot objects; callers change slot contents only through
    /// this class's methods so the change event fires.
    /// </summary>
    public class Inventory
    {
        /// <summary>
        /// Handlers receive the inventory itself and must query it for the new slot contents.
        /// </summary>
        public delegate void OnSlotItemsChangedDelegate(Inventory inventory);
        /// <summary>
        /// Invoked by SetItemInSlot(SlotCategory, Item) after a slot assignment, and after clearing
        /// only if the slot held an item; Clear does not invoke it.
        /// </summary>
        public OnSlotItemsChangedDelegate OnSlotItemsChanged;

        /// <summary>
        /// Indexed by (int)MechanicCategory and sized to the enum's largest value plus one. Any
        /// index without a matching enum value stays null, which is why the loops below check each
        /// list for null.
        /// </summary>
        protected List<Item>[] itemCategories;
        /// <summary>
        /// Indexed by (int)SlotCategory; each defined category gets exactly one slot object,
        /// created empty by the private constructor.
        /// </summary>
        protected InventorySlot[] itemSlots;

        /// <summary>
        /// Builds empty category lists and empty slots so that every method can index both arrays
        /// by enum value. It is private so every instance is built through the data constructor.
        /// </summary>
        private Inventory()
        {
            // item categories
            itemCategories = new List<Item>[Utils.EnumMaxValue(typeof(MechanicCategory)) + 1];
            foreach (MechanicCategory cat in Enum.GetValues(typeof(MechanicCategory)))
                itemCategories[(int)cat] = new();

            // item slots
            itemSlots = new InventorySlot[Utils.EnumMaxValue(typeof(SlotCategory)) + 1];
            foreach (SlotCategory slotCat in Enum.GetValues(typeof(SlotCategory)))
                itemSlots[(int)slotCat] = new InventorySlot(slotCat, null);
        }

        /// <summary>
        /// Runs the private constructor first because SetDeserializedData adds to existing lists
        /// and replaces slots by index; slots missing from the data stay empty.
        /// </summary>
        public Inventory(InventoryData inventoryData) : this()
        {
            SetDeserializedData(inventoryData);
        }

        /// <summary>
        /// Fills the inventory with default items and assigns them to the default slots.
        /// </summary>
        public void Reset(ItemFactory itemFactory)
        {
            // Clear empties the lists and slots but keeps the slot objects, so their Unlocked
            // flags survive a reset; with no items left, the next ids start again at 0.
            Clear();

            // Four Control items are created and then added in order, so after Clear they receive
            // inventory ids 0, 1, 2 and 3.
            var moveRight = itemFactory.CreateItem(Mechanic.SpeedRight, ItemQuality.Common, 1, 0, 1);
            var moveLeft = itemFactory.CreateItem(Mechanic.SpeedLeft, ItemQuality.Common, 1, 0, 1);
            var tiltForward = itemFactory.CreateItem(Mechanic.TiltForward, ItemQuality.Common, 1, 0, 1);
            var tiltBackward = itemFactory.CreateItem(Mechanic.TiltBackward, ItemQuality.Common, 1, 0, 1);
            // Adding must happen before slotting, because SetItemInSlot refuses items that are not
            // in a category list.
            AddNewItem(moveRight);
            AddNewItem(moveLeft);
            AddNewItem(tiltForward);
            AddNewItem(tiltBackward);

            SetItemInSlot(SlotCategory.Control0, moveLeft);
            SetItemInSlot(SlotCategory.Control1, moveRight);
            SetItemInSlot(SlotCategory.Control2, tiltForward);
            SetItemInSlot(SlotCategory.Control3, tiltBackward);

            // Every configured drop with difficulty 0 becomes a starting item that is added and
            // then equipped.
            var dropConfigs = Config.ItemDrops.Where((i) => i.Difficulty == 0);
            foreach (var dropConfig in dropConfigs)
            {
                var item = ItemFactory.Instance.CreateItem(dropConfig, 0,0);
                AddNewItem(item);

                // This goes through the MechanicCategory overload, which puts the item into the
                // first free slot of its category.
                SetItemInSlot(Config.MechanicToMechanicCategory(dropConfig.Mechanic), item);
            }
        }

        /// <summary>
        /// Sets the object status. Used during deserialization.
        /// </summary>
        /// <param name="data"></param>
        public void SetDeserializedData(InventoryData data)
        {
            // do items
            foreach (var categoryWithItems in data.Items)
            {
                foreach (var itemData in categoryWithItems.Items)
                {
                    // Each Item(ItemData) keeps the id stored in the data instead of drawing a new
                    // one. Items are appended, so data loaded into a non-empty inventory adds to
                    // what is there.
                    itemCategories[(int)categoryWithItems.MechanicCategory].Add(new Item(itemData));
                }
            }

            // do slots
            // Note: The slots have no items assigned, they simply contain the inventory ids of the items.
            foreach (var categoryWithSlot in data.Slots)
            {
                // A slot's saved item id is looked up only among items of the mechanic category
                // that the slot category maps to.
                var mechanicCategory = InventorySlot.SlotCategoryToMechanicCategory(categoryWithSlot.SlotCategory);

                // The new slot takes its category and Unlocked flag from the saved slot data. An
                // id with no match leaves the slot empty.
                itemSlots[(int)categoryWithSlot.SlotCategory] = new InventorySlot(categoryWithSlot.InventorySlots, itemCategories[(int)mechanicCategory]);
            }
        }

        /// <summary>
        /// Items are written before slots only for readability; slot data holds ids, not item
        /// references, so the two lists are independent.
        /// </summary>
        public InventoryData GetSerializableData()
        {
            var data = new InventoryData();
            data.SetItems(itemCategories);
            data.SetSlots(itemSlots);

            return data;
        }

        /// <summary>
        /// Returns one more than the largest id held: with no items the result is 0, and ids {0, 3,
        /// 7} give 8. Gaps left by removed items are never reused.
        /// </summary>
        protected int getNextInventoryId()
        {
            int nextId = -1;

            var count = itemCategories.Length;
            for (int i = 0; i < count; i++)
            {
                var items = itemCategories[i];
                if (items != null)
                {
                    foreach (var item in items)
                    {
                        if (item.InventoryId > nextId)
                            nextId = item.InventoryId;
                    }
                }
            }

            return nextId + 1;
        }

        /// <summary>
        /// True as soon as any non-null category list has at least one item.
        /// </summary>
        public bool HasItems()
        {
            int count = 0;
            var itemListCount = itemCategories.Length;
            for (int i = 0; i < itemListCount; i++)
            {
                var itemList = itemCategories[i];
                if (itemList != null)
                    count += itemList.Count;
            }
            return count > 0;
        }

        /// <summary>
        /// Returns true if the item with the correct mechanic.
        /// </summary>
        /// <param name="mechanic"></param>
        /// <returns></returns>
        public bool HasMechanic(Mechanic mechanic)
        {
            // Stops at the first item whose main mechanic matches; bonus mechanics are not
            // considered.
            var itemCategoriesCount = itemCategories.Length;
            for (int i = 0; i < itemCategoriesCount; i++)
            {
                var itemCategory = itemCategories[i];
                if (itemCategory != null)
                {
                    var itemCategoryCount = itemCategory.Count;
                    for (int j = 0; j < itemCategoryCount; j++)
                    {
                        if (itemCategory[j].Mechanic == mechanic)
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true if the item has a mechanic of the requested quality.
        /// This is used to determine if the family has to be added to the selection or not.
        /// Example: Your inventory has item A (Mechanic speed, Quality Rare). If the user logs in 
        /// then he should only see item B (Mechanic speed) if it is Quality Common or above (never below).
        /// </summary>
        /// <param name="mechanic"></param>
        /// <param name="itemQuality"></param>
        /// <returns></returns>
        public bool HasItem(Mechanic mechanic, ItemQuality itemQuality, bool orQualityAbove = false)
        {
            // An exact quality match always counts. With orQualityAbove, an item also counts when
            // Config.GetItemQualityAsInt gives it a value at or above the requested one; for
            // example, stored values 2 and 1 with requested 1 pass, while 0 does not.
            var itemCategoriesCount = itemCategories.Length;
            for (int i = 0; i < itemCategoriesCount; i++)
            {
                var itemCategory = itemCategories[i];
                if (itemCategory != null)
                {
                    var itemCategoryCount = itemCategory.Count;
                    for (int j = 0; j < itemCategoryCount; j++)
                    {
                        if (itemCategory[j].Mechanic == mechanic)
                        {
                            if (itemCategory[j].ItemQuality == itemQuality)
                                return true;

                            if (orQualityAbove && Config.GetItemQualityAsInt(itemCategory[j].ItemQuality) >= Config.GetItemQualityAsInt(itemQuality))
                                return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same quality test as the overload above, applied to every item regardless of mechanic.
        /// </summary>
        public bool HasItem(ItemQuality itemQuality, bool orQualityAbove = false)
        {
            var itemCategoriesCount = itemCategories.Length;
            for (int i = 0; i < itemCategoriesCount; i++)
            {
                var itemCategory = itemCategories[i];
                if (itemCategory != null)
                {
                    var itemCategoryCount = itemCategory.Count;
                    for (int j = 0; j < itemCategoryCount; j++)
                    {
                        if (itemCategory[j].ItemQuality == itemQuality)
                            return true;

                        if (orQualityAbove && Config.GetItemQualityAsInt(itemCategory[j].ItemQuality) >= Config.GetItemQualityAsInt(itemQuality))
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The Mechanic test comes first in the &amp;&amp; so that Map is only read on map items;
        /// other items may have a null Map.
        /// </summary>
        public bool HasMapForLevel(int difficulty, int region, int level)
        {
            var itemCategoriesCount = itemCategories.Length;
            for (int i = 0; i < itemCategoriesCount; i++)
            {
                var itemCategory = itemCategories[i];
                if (itemCategory != null)
                {
                    var itemCategoryCount = itemCategory.Count;
                    for (int j = 0; j < itemCategoryCount; j++)
                    {
                        if (itemCategories[i][j].Mechanic == Mechanic.Map 
                            && itemCategory[j].Map.Matches(difficulty, region, level)
                            )
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gathers every map item matching the difficulty, region and level, then picks one.
        /// </summary>
        public Item GetMapForLevel(int difficulty, int region, int level)
        {
            List<Item> maps = new List<Item>();

            var itemCategoriesCount = itemCategories.Length;
            for (int i = 0; i < itemCategoriesCount; i++)
            {
                var itemCategory = itemCategories[i];
                if (itemCategory != null)
                {
                    var itemCategoryCount = itemCategory.Count;
                    for (int j = 0; j < itemCategoryCount; j++)
                    {
                        if (itemCategories[i][j].Mechanic == Mechanic.Map 
                            && itemCategory[j].Map.Matches(difficulty, region, level)
                            )
                        {
                            maps.Add(itemCategory[j]);
                        }
                    }
                }
            }

            // The result is the match with the highest (int)Map.ItemQuality; among equals the
            // first one found wins, because OrderByDescending is stable. With no matches the
            // result is null.
            return maps.OrderByDescending((i) => (int)i.Map.ItemQuality).FirstOrDefault();
        }

        /// <summary>
        /// Clears slots through InventorySlot.SetItem directly, so OnSlotItemsChanged is not raised
        /// here.
        /// </summary>
        public void Clear()
        {
            var itemCategoriesCount = itemCategories.Length;
            for (int i = 0; i < itemCategoriesCount; i++)
            {
                var itemCategory = itemCategories[i];
                if (itemCategory != null)
                    itemCategory.Clear();
            }

            var itemSlotsCount = itemSlots.Length;
            for (int i = 0; i < itemSlotsCount; i++)
            {
                var slot = itemSlots[i];
                if (slot != null)
                    slot.SetItem(null);
            }
        }

        /// <summary>
        /// The duplicate check looks only in the item's own category list. An item already present
        /// keeps its id; a new one gets the next free id, overwriting any id it carried.
        /// </summary>
        public void AddNewItem(Item item)
        {
            if (itemCategories[(int)item.Category].Contains(item) == false)
            {
                item.InventoryId = getNextInventoryId();
                itemCategories[(int)item.Category].Add(item);
            }
        }

        /// <summary>
        /// The item's slot is emptied first, through SetItemInSlot so listeners are told, and only
        /// then is the item removed from the lists.
        /// </summary>
        public void RemoveItem(Item item)
        {
            var slot = GetSlotOfItem(item);
            if (slot != null)
                SetItemInSlot(slot.Category, null);

            var count = itemCategories.Length;
            for (int i = 0; i < count; i++)
            {
                var category = itemCategories[i];
                if (category != null)
                {
                    if (category.Contains(item))
                        category.Remove(item);
                }
            }

            // The item is reset to -1, the same marker a freshly built Item has; adding it again
            // gives it a new id.
            item.InventoryId = -1;
        }

        /// <summary>
        /// Searches every category list; AddNewItem's own check covers only one list.
        /// </summary>
        public bool IsItemInInvetory(Item item)
        {
            var count = itemCategories.Length;
            for (int i = 0; i < count; i++)
            {
                var category = itemCategories[i];
                if (category != null)
                {
                    if (category.Contains(item))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Will try to assign the first available item with the given mechanic to the given category.
        /// If none could be found then the slot will be set to empty/null.
        /// </summary>
        /// <param name="category"></param>
        /// <param name="mechanic"></param>
        /// <returns>True if an item was assigned, false if not (or if none was found).</returns>
        public bool AssignMechanicToSlot(SlotCategory category, Mechanic mechanic)
        {
            // The lookup scans categories in index order and each list in insertion order. A null
            // result is passed on to SetItemInSlot as a clearing request.
            return SetItemInSlot(category, GetFirstItemWithMechanic(mechanic));
        }

        /// <summary>
        /// Clears the given slot (sets it to null).
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public bool ClearSlot(SlotCategory category)
        {
            return SetItemInSlot(category, null);
        }

        /// <summary>
        /// If item is not null then it assigns the item to the first free slot of the fitting mechanic category.
        /// If item is null then nothing changes (see ClearSlot).
        /// </summary>
        /// <param name="mechanicCategory"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool SetItemInSlot(MechanicCategory mechanicCategory, Item item)
        {
            // A null item returns false without touching any slot; ClearSlot is the way to empty
            // one.
            if (item != null)
            {
                // Fills the first empty Action slot, or replaces Action0 if all are full.
                if (mechanicCategory == MechanicCategory.Active)
                {
                    // Picks the first empty slot in index order. For example, with Action0 filled
                    // and Action1 empty the item goes to Action1, and with all three filled it
                    // replaces Action0.
                    if (IsSlotEmpty(SlotCategory.Action0))
                        return SetItemInSlot(SlotCategory.Action0, item);
                    else
                    if (IsSlotEmpty(SlotCategory.Action1))
                        return SetItemInSlot(SlotCategory.Action1, item);
                    else
                    if (IsSlotEmpty(SlotCategory.Action2))
                        return SetItemInSlot(SlotCategory.Action2, item);
                    else
                        return SetItemInSlot(SlotCategory.Action0, item);
                }
                else
                if (mechanicCategory == MechanicCategory.Bike)
                {
                    if (IsSlotEmpty(SlotCategory.Bike0))
                        return SetItemInSlot(SlotCategory.Bike0, item);
                    else
                    if (IsSlotEmpty(SlotCategory.Bike1))
                        return SetItemInSlot(SlotCategory.Bike1, item);
                    else
                    if (IsSlotEmpty(SlotCategory.Bike2))
                        return SetItemInSlot(SlotCategory.Bike2, item);
                    else
                        return SetItemInSlot(SlotCategory.Bike0, item);
                }
                else
                    return SetItemInSlot(InventorySlot.MechanicCategoryToSlotCategory(mechanicCategory), item);
            }

            return false;
        }

        public bool IsSlotEmpty(SlotCategory category)
        {
            // Checks only the slot contents, not whether the slot is unlocked.
            return itemSlots[(int)category].Item == null;
        }

        /// <summary>
        /// Both overloads end here, so this is the only place where slot contents change outside
        /// Clear and deserialization.
        /// </summary>
        public bool SetItemInSlot(SlotCategory category, Item item)
        {
            // When clearing, handlers run before the slot is emptied, so during the callback the
            // slot still holds the old item.
            if (item == null)
            {
                // Was it empty before?
                if (itemSlots[(int)category].Item != null)
                {
                    // Trigger only if there was an item.
                    if (OnSlotItemsChanged != null)
                        OnSlotItemsChanged(this);
                }

                itemSlots[(int)category].SetItem(null);
                return true;
            }
            else
            {
                // Only owned items can be equipped. The slot then applies its own unlock and
                // category checks, and its result is returned.
                if (IsItemInInvetory(item))
                {
                    var success = itemSlots[(int)category].SetItem(item);

                    if (OnSlotItemsChanged != null)
                        OnSlotItemsChanged(this);

                    return success;
                }
                else
                {
                    // An unowned item is rejected with an error log and the slot stays unchanged.
                    Debug.LogError("Inventory: The item assigned to slot is not found in the inventory (item category: " + item.Category + ", item mechanik: " + item.Mechanic + ").");
                }

                return false;
            }
        }

        public List<Item> GetItemsInCategory(MechanicCategory category)
        {
            // Returns the inventory's own list, so edits by the caller change the inventory
            // without updating ids or slots.
            return itemCategories[(int)category];
        }

        public List<Item> GetItemList()
        {
            // Builds a new flat list in category index order, then insertion order; changing it
            // leaves the inventory untouched.
            return itemCategories
                .Where(c => c != null)
                .SelectMany(c => c)
                .ToList();
        }

        /// <summary>
        /// Returns the first item with the id, or null when there is none.
        /// </summary>
        public Item GetItemByInventoryId(int inventoryId)
        {
            var itemCategoriesCount = itemCategories.Length;
            for (int i = 0; i < itemCategoriesCount; i++)
            {
                var category = itemCategories[i];
                if (category != null)
                {
                    var categoryCount = category.Count;
                    for (int j = 0; j < categoryCount; j++)
                    {
                        if (category[j].InventoryId == inventoryId)
                            return category[j];
                    }
                }
            }

            return null;
        }

        public Item GetFirstItemWithMechanic(Mechanic mechanic)
        {
            var itemCategoriesCount = itemCategories.Length;
            for (int i = 0; i < itemCategoriesCount; i++)
            {
                var category = itemCategories[i];
                if (category != null)
                {
                    var categoryCount = category.Count;
                    for (int j = 0; j < categoryCount; j++)
                    {
                        if (category[j].Mechanic == mechanic)
                            return category[j];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns 0 when the two values differ by less than 0.001, 1 when a's value is larger, and
        /// -1 otherwise; for example 2.0005 against 2.0 gives 0, and 3.0 against 2.0 gives 1.
        /// </summary>
        protected static Func<Item, Item, int> funcCompareItemMechanicValuesDesc = (Item a, Item b) =>
        {
            return Mathf.Abs(a.MechanicValue - b.MechanicValue) < 0.001f ? 0 : (a.MechanicValue > b.MechanicValue ? 1 : -1);
        };

        /// <summary>
        /// Returns the items sorted descending by mechnaic value score.
        /// </summary>
        /// <param name="mechanic"></param>
        /// <returns></returns>
        public List<Item> GetItemsWithMechanicOrderedByValueDesc(Mechanic mechanic)
        {
            var items = new List<Item>();
            // Wraps the non-allocating version with a fresh list, so the result holds only the
            // matching items.
            GetItemsWithMechanicOrderedByValueDescNonAlloc(mechanic, ref items);

            return items;
        }

        /// <summary>
        /// Appends to the caller's list without clearing it. Each match is placed by
        /// InsertOrderedNonAlloc using the comparer above, so any entries already in the list take
        /// part in the ordering.
        /// </summary>
        public void GetItemsWithMechanicOrderedByValueDescNonAlloc(Mechanic mechanic, ref List<Item> items)
        {
            var itemCategoriesCount = itemCategories.Length;
            for (int i = 0; i < itemCategoriesCount; i++)
            {
                var category = itemCategories[i];
                if (category != null)
                {
                    var count = category.Count;
                    for (int j = 0; j < count; j++)
                    {
                        if (category[j].Mechanic == mechanic)
                            items.InsertOrderedNonAlloc(category[j], funcCompareItemMechanicValuesDesc);
                    }
                }
            }
        }

        public Item GetItemInSlot(SlotCategory category)
        {
            return itemSlots[(int)category].Item;
        }

        public Mechanic? GetMechanicInSlot(SlotCategory category)
        {
            // Returns null for an empty slot, which the nullable return type makes distinct from
            // any mechanic.
            var item = itemSlots[(int)category].Item;
            if (item != null)
                return item.Mechanic;

            return null;
        }

        /// <summary>
        /// Appends to the caller's list without clearing it, in slot index order. With
        /// excludeControls, items whose mechanic Config classes as Controls are skipped.
        /// </summary>
        public void GetMechanicsInSlotsNonAlloc(List<Mechanic> mechanics, bool excludeControls = false)
        {
            var count = itemSlots.Length;
            for (int i = 0; i < count; i++)
            {
                if (itemSlots[i] != null && itemSlots[i].Item != null)
                {
                    if (!excludeControls || !Config.IsMechanicCategory(itemSlots[i].Item.Mechanic, MechanicCategory.Controls))
                    {
                        mechanics.Add(itemSlots[i].Item.Mechanic);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first slot in index order holding an item with this main mechanic; bonus
        /// mechanics do not count.
        /// </summary>
        public InventorySlot GetSlotOfMechanic(Mechanic mechanic)
        {
            foreach (InventorySlot slot in itemSlots)
            {
                if (slot.Item != null && slot.Item.Mechanic == mechanic)
                    return slot;
            }

            return null;
        }

        /// <summary>
        /// Maps Action0 to 0, Action1 to 1 and Action2 to 2. A match in a non-Action slot does not
        /// end the loop, and -1 means no Action slot holds the mechanic.
        /// </summary>
        public int GetSlotActionIndexOfMechanic(Mechanic mechanic)
        {
            foreach (InventorySlot slot in itemSlots)
            {
                if (slot.Item != null && slot.Item.Mechanic == mechanic)
                {
                    if (slot.Category == SlotCategory.Action0)
                        return 0;
                    else
                    if (slot.Category == SlotCategory.Action1)
                        return 1;
                    else
                    if (slot.Category == SlotCategory.Action2)
                        return 2;
                }
            }

            return -1;
        }

        /// <summary>
        /// Maps Bike0 to 0, Bike1 to 1 and Bike2 to 2, with the same search rule and the same -1
        /// result as the Action version.
        /// </summary>
        public int GetSlotBikeIndexOfMechanic(Mechanic mechanic)
        {
            foreach (InventorySlot slot in itemSlots)
            {
                if (slot.Item != null && slot.Item.Mechanic == mechanic)
                {
                    if (slot.Category == SlotCategory.Bike0)
                        return 0;
                    else
                    if (slot.Category == SlotCategory.Bike1)
                        return 1;
                    else
                    if (slot.Category == SlotCategory.Bike2)
                        return 2;
                }
            }

            return -1;
        }

        /// <summary>
        /// Checks if mechanic is part of any item or its bonuses that are in the slots.
        /// </summary>
        /// <param name="mechanic"></param>
        /// <returns></returns>
        public bool IsMechanicInSlots(Mechanic mechanic)
        {
            // Unlike GetSlotOfMechanic, this also counts a mechanic that appears only among an
            // equipped item's bonuses.
            var itemSlotsCount = itemSlots.Length;
            for (int i = 0; i < itemSlotsCount; i++)
            {
                var slot = itemSlots[i];
                if (slot != null && slot.Item != null)
                {
                    if (slot.Item.Mechanic == mechanic)
                        return true;

                    if (slot.Item.Bonuses != null)
                    {
                        var bonusCount = slot.Item.Bonuses.Length;
                        for (int j = 0; j < bonusCount; j++)
                        {
                            if (slot.Item.Bonuses[j].Mechanic == mechanic)
                                return true;
                        }
                    }
                }
            }

            return false;
        }

        public bool IsItemInSlots(Item item)
        {
            return GetSlotOfItem(item) != null;
        }

        /// <summary>
        /// Compares by reference, since Item has no equality override; an equal-looking copy is not
        /// found.
        /// </summary>
        public InventorySlot GetSlotOfItem(Item item)
        {
            var itemSlotsCount = itemSlots.Length;
            for (int i = 0; i < itemSlotsCount; i++)
            {
                var slot = itemSlots[i];
                if (slot != null && slot.Item != null && slot.Item == item)
                {
                    return slot;
                }
            }

            return null;
        }

        public List<Item> GetItemsInSlots()
        {
            var itemsInSlots = new List<Item>();
            GetItemsInSlotsNonAlloc(ref itemsInSlots);
            return itemsInSlots;
        }

        /// <summary>
        /// Appends equipped items in slot index order without clearing the caller's list.
        /// </summary>
        public void GetItemsInSlotsNonAlloc(ref List<Item> items)
        {
            var itemSlotsCount = itemSlots.Length;
            for (int i = 0; i < itemSlotsCount; i++)
            {
                var slot = itemSlots[i];
                if (slot != null && slot.Item != null)
                {
                    items.Add(slot.Item);
                }
            }
        }

        public int CountItems()
        {
            // Totals the size of every category list.
            return itemCategories.Select(c => c.Count).Sum();
        }
        /// <summary>
        /// Counts the items across all categories for which the predicate returns true.
        /// </summary>
        public int CountItems(Func<Item, bool> compareFunc)
        {
            return itemCategories
                .SelectMany(c => c)
                .Where(i => compareFunc.Invoke(i))
                .Count();
        }

        public int CountItemsOfQuality(ItemQuality itemQuality)
        {
            // Counts, per category, the items of exactly this quality and sums the counts; higher
            // qualities are not included.
            return itemCategories.Select(c => c.Where(i => i.ItemQuality == itemQuality).Count()).Sum();
        }

        public int CountItemUpgrades()
        {
            // Sums the Upgrades counters of all items, so an item upgraded three times adds 3.
            return itemCategories.Select(c => c.Sum(i => i.Upgrades)).Sum();
        }

        /// <summary>
        /// Sells the item and adds the resources to the save game.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="saveGame"></param>
        /// <param name="inventory"></param>
        /// <returns>The costs of the item. Null if item has no price (costs nothing to sell).</returns>
        public static ResourceBundle SellItem(Item item, SaveGame saveGame, Inventory inventory)
        {
            // Every resource in the selling price is credited to the save game before the item is
            // removed. Removing it also empties any slot that held it.
            var price = ItemFactory.GetItemSellingPrice(item);

            foreach (var resource in price.Resources)
            {
                saveGame.AddResource(resource.Key, resource.Value);
            }

            inventory.RemoveItem(item);

            return price;
        }

        /// <summary>
        /// Tries to upgrade the item if the player has enough resources.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="saveGame"></param>
        /// <returns>True if item could be upgraded.</returns>
        public static bool UpgradeItem(Item item, SaveGame saveGame)
        {
            // The price depends on the save game's furthest difficulty, region and level reached.
            var price = ItemFactory.GetItemUpgradePrice(item, saveGame.MaxDifficulty, saveGame.MaxRegion, saveGame.MaxLevel);

            // Nothing is spent or changed unless the whole price is affordable; in that case each
            // resource is deducted before the item is upgraded in place.
            if (saveGame.HasResources(price))
            {
                foreach (var resource in price.Resources)
                {
                    saveGame.SpendResource(resource.Key, resource.Value);
                }

                ItemFactory.UpgradeItem(item);
                return true;
            }

            return false;
        }
    }

    // Serializable Helpers for saving/restoring the entire inventory.

    [Serializable]
    public class InventoryData
    {
        /// <summary>
        /// One category's items in saved form; the category is stored with them so that loading can
        /// return them to the right list.
        /// </summary>
        [Serializable]
        public class ItemCategoryWithItemsData
        {
            public MechanicCategory MechanicCategory;
            public List<ItemData> Items;

            public ItemCategoryWithItemsData(MechanicCategory mechanicCategory)
            {
                MechanicCategory = mechanicCategory;
                Items = new List<ItemData>();
            }
        }

        /// <summary>
        /// One slot's saved state, paired with the slot category that serves as its array index
        /// when loading.
        /// </summary>
        [Serializable]
        public class SlotCategoryWithSlotData
        {
            public SlotCategory SlotCategory;
            public InventorySlotData InventorySlots;

            public SlotCategoryWithSlotData(SlotCategory slotCategory, InventorySlotData inventorySlots)
            {
                SlotCategory = slotCategory;
                InventorySlots = inventorySlots;
            }
        }

        /// <summary>
        /// Holds one entry per non-null category list, including empty ones.
        /// </summary>
        public List<ItemCategoryWithItemsData> Items;
        /// <summary>
        /// Holds one entry per non-null slot.
        /// </summary>
        public List<SlotCategoryWithSlotData> Slots;

        public InventoryData()
        {
            Items = new List<ItemCategoryWithItemsData>();
            Slots = new List<SlotCategoryWithSlotData>();
        }

        /// <summary>
        /// Rebuilds Items from scratch, so calling it twice does not duplicate entries.
        /// </summary>
        public void SetItems(List<Item>[] itemCategories)
        {
            Items = new List<ItemCategoryWithItemsData>();
            if (itemCategories != null && itemCategories.Length > 0)
            {
                var count = itemCategories.Length;
                for (int i = 0; i < count; i++)
                {
                    if (itemCategories[i] != null)
                    {
                        // The category is recovered by casting the array index back to
                        // MechanicCategory, which holds because the inventory indexes its lists
                        // that way.
                        var itemsData = new ItemCategoryWithItemsData((MechanicCategory)i);
                        foreach (var item in itemCategories[i])
                        {
                            itemsData.Items.Add(item.GetSerializableData());
                        }

                        Items.Add(itemsData);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds Slots from scratch; each slot's category is taken from its array index, while
        /// the slot data also carries its own category.
        /// </summary>
        public void SetSlots(InventorySlot[] slots)
        {
            Slots = new List<SlotCategoryWithSlotData>();
            if (slots != null && slots.Length > 0)
            {
                var count = slots.Length;
                for (int i = 0; i < count; i++)
                {
                    if (slots[i] != null)
                    {
                        var slotData = new SlotCategoryWithSlotData((SlotCategory)i, slots[i].GetSerializableData());
                        Slots.Add(slotData);
                    }
                }
            }
        }

        /// <summary>
        /// Builds new Item objects that keep their saved ids but are not added to any Inventory.
        /// Null entries are skipped.
        /// </summary>
        public List<Item> GetAllItemDatasAsItems()
        {
            List<Item> items = new List<Item>();
            if (Items != null && Items.Count > 0)
            {
                var itemDatasCount = Items.Count;
                for (int i = 0; i < itemDatasCount; i++)
                {
                    if (Items[i] != null)
                    {
                        foreach (var data in Items[i].Items)
                        {
                            items.Add(new Item(data));
                        }
                    }
                }
            }
            return items;
        }
    }
}
