/*
 * Models one equip slot, which holds at most one item, its slot category and an Unlocked flag.
 * SetItem accepts a non-null item only when the slot is unlocked and the item's mechanic category
 * equals the one mapped from the slot's category; otherwise it logs an error and refuses. Static
 * helpers translate between slot and mechanic categories. Saving stores the item only as its
 * inventory id, with -1 for an empty slot, so loading needs a list of already restored items to
 * look the id up in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace zenvelin.sbr2
{
    public class InventorySlot
    {
        public SlotCategory Category { get { return category; } }
        protected SlotCategory category;

        public Item Item { get { return item; } }
        protected Item item;

        /// <summary>
        /// Starts unlocked; while false the slot refuses new items but can still be cleared.
        /// </summary>
        public bool Unlocked = true;

        public InventorySlot(SlotCategory category, Item item)
        {
            this.category = category;
            this.item = item;
        }

        /// <summary>
        /// Everything, including the category, comes from the data and the item list passed in.
        /// </summary>
        public InventorySlot(InventorySlotData data, List<Item> itemsWithValidInventoryIds)
        {
            SetDeserializedData(data, itemsWithValidInventoryIds);
        }

        public bool SetItem(Item item)
        {
            // Clearing always succeeds, even on a locked slot.
            if (item == null)
            {
                this.item = null;
                return true;
            }
            else
            {
                // For example, a Control0 slot maps to Controls, so only a Controls item fits; any
                // other category is rejected.
                if (Unlocked && item.Category == SlotCategoryToMechanicCategory(Category))
                {
                    this.item = item;
                    return true;
                }
                else
                {
                    Debug.LogError("ItemSlot: The item could not be assigend to the slot (item category: " + item.Category + ", slot category: " + Category + ", item mechanik: " + item.Mechanic + ", slot unlocked: " + Unlocked + ").");
                }

                return false;
            }
        }

        /// <summary>
        /// Several slot categories share one mechanic category, such as all three Action slots
        /// mapping to Active. Unlisted values map to Undefined, which no item category equal to it
        /// would be expected to match here.
        /// </summary>
        public static MechanicCategory SlotCategoryToMechanicCategory(SlotCategory slotCategory)
        {
            switch (slotCategory)
            {
                case SlotCategory.Action0:
                    return MechanicCategory.Active;
                case SlotCategory.Action1:
                    return MechanicCategory.Active;
                case SlotCategory.Action2:
                    return MechanicCategory.Active;
                case SlotCategory.Bike0:
                    return MechanicCategory.Bike;
                case SlotCategory.Bike1:
                    return MechanicCategory.Helmet;
                case SlotCategory.Bike2:
                    return MechanicCategory.Suit;
                case SlotCategory.Control0:
                    return MechanicCategory.Controls;
                case SlotCategory.Control1:
                    return MechanicCategory.Controls;
                case SlotCategory.Control2:
                    return MechanicCategory.Controls;
                case SlotCategory.Control3:
                    return MechanicCategory.Controls;
                case SlotCategory.Ability:
                    return MechanicCategory.Ability;
                case SlotCategory.Consumeable:
                    return MechanicCategory.Consumeable;
                case SlotCategory.Map:
                    return MechanicCategory.Map;
                case SlotCategory.Decoration:
                    return MechanicCategory.Decoration;
                case SlotCategory.Paint:
                    return MechanicCategory.Paint;
                default:
                    return MechanicCategory.Undefined;
            }
        }

        /// <summary>
        /// Only categories with a single slot can be mapped back; every other category throws.
        /// Inventory.SetItemInSlot handles Active and Bike itself before calling this.
        /// </summary>
        public static SlotCategory MechanicCategoryToSlotCategory(MechanicCategory mechanicCategory)
        {
            switch (mechanicCategory)
            {
                case MechanicCategory.Ability:
                    return SlotCategory.Ability;
                case MechanicCategory.Consumeable:
                    return SlotCategory.Consumeable;
                case MechanicCategory.Paint:
                    return SlotCategory.Paint;
                default:
                    throw new Exception("InventorySlot: MechanicCategoryToSlotCategory() " + mechanicCategory + " is ambiguous.");
            }
        }

        public void SetDeserializedData(InventorySlotData data, List<Item> itemsWithValidInventoryIds)
        {
            Unlocked = data.Unlocked;
            category = data.Category;
            if (data.HasItem())
            {
                // If no item carries the saved id, the slot ends up empty rather than failing.
                item = itemsWithValidInventoryIds.FirstOrDefault(i => i.InventoryId == data.ItemInventoryId);
            }
            else
                item = null;
        }

        public InventorySlotData GetSerializableData()
        {
            // The item is reduced to its inventory id here, so an item with id -1 saves as an
            // empty slot.
            return new InventorySlotData(Unlocked, category, item);
        }
    }

    [Serializable]
    public class InventorySlotData
    {
        public bool Unlocked;
        public SlotCategory Category;
        public int ItemInventoryId;

        public InventorySlotData(bool unlocked, SlotCategory category, Item item)
        {
            Unlocked = unlocked;
            Category = category;

            if (item == null)
                this.ItemInventoryId = -1;
            else
                this.ItemInventoryId = item.InventoryId;
        }

        /// <summary>
        /// Any non-negative id counts as an item, so id 0 is a real item and -1 means empty.
        /// </summary>
        public bool HasItem()
        {
            return ItemInventoryId >= 0;
        }
    }

}
