/*
 * Represents one owned item: a mechanic and its numeric value held in MechanicInfo, a mechanic
 * category that decides which slots accept it, and its quality, level, upgrade count, optional
 * bonus mechanics and optional map data. InventoryId stays -1 until an Inventory assigns one.
 * ItemData is a flat copy used for saving, and Item(ItemData) and GetSerializableData convert
 * between the two, carrying the id, upgrade count and stored MechanicInfo across.
 */
using System;
using System.Linq;
using UnityEngine;

namespace zenvelin.sbr2
{
    /// <summary>
    /// The item is one of the things that can be placed in slots.
    /// </summary>
    [Serializable]
    public class Item
    {
        public string Name;
        /// <summary>
        /// Set by Inventory.AddNewItem and reset to -1 by RemoveItem; slot save data refers to
        /// items by this value.
        /// </summary>
        public int InventoryId;
        public int ItemLevel;
        public ItemQuality ItemQuality;

        public MechanicCategory Category { get { return category; } }
        protected MechanicCategory category;

        public MechanicInfo MechanicInfo { get { return mechanicInfo; } }
        protected MechanicInfo mechanicInfo;

        public int Upgrades;
        public MechanicInfo[] Bonuses;

        /// <summary>
        /// If set map is not null then it's a map item (see category).
        /// </summary>
        public ItemMap Map;

        /// <summary>
        /// Both Mechanic and MechanicValue read from mechanicInfo, so Upgrade replacing it changes
        /// both.
        /// </summary>
        public Mechanic Mechanic { get { return MechanicInfo.Mechanic; } }

        public float MechanicValue { get { return MechanicInfo.Value; } }

        public Item(string name, int itemLevel, ItemQuality itemQuality, MechanicCategory category, Mechanic mechanic, float mechanicValue, MechanicInfo[] bonuses, ItemMap map = null)
        {
            // -1 marks an item that belongs to no inventory.
            this.InventoryId = -1;
            this.Name = name;
            this.ItemLevel = itemLevel;
            this.ItemQuality = itemQuality;
            this.category = category;
            this.mechanicInfo = new MechanicInfo(mechanic, mechanicValue);
            this.Bonuses = bonuses;
            this.Upgrades = 0;
            this.Map = map;
        }

        /// <summary>
        /// The chained constructor builds a fresh MechanicInfo, and SetDeserializedData then
        /// replaces it with the stored one, along with the id and upgrade count.
        /// </summary>
        public Item(ItemData data) : this(data.Name, data.ItemLevel, data.ItemQuality, data.Category, data.MechanicInfo.Mechanic, data.MechanicInfo.Value, data.Bonuses, data.Map)
        {
            SetDeserializedData(data);
        }

        /// <summary>
        /// Sets the upgrade count to the given total rather than adding to it.
        /// </summary>
        public void Upgrade(int upgrade, MechanicInfo upgradedMechanicInfo)
        {
            this.Upgrades = upgrade;
            this.mechanicInfo = upgradedMechanicInfo;
        }

        public void SetDeserializedData(ItemData data)
        {
            // Name is not reassigned here; the constructor chain already took it from the same
            // data.
            this.InventoryId = data.InventoryId;
            this.ItemLevel = data.ItemLevel;
            this.ItemQuality = data.ItemQuality;
            this.category = data.Category;
            this.mechanicInfo = data.MechanicInfo;
            this.Bonuses = data.Bonuses;
            this.Upgrades = data.Upgrades;
            this.Map = data.Map;
        }

        public ItemData GetSerializableData()
        {
            return new ItemData(Name, InventoryId, ItemLevel, ItemQuality, category, mechanicInfo, Bonuses, Upgrades, Map);
        }

        public string GetName()
        {
            // A name "Foo" at item level 3 gives "Foo (" plus the mechanic name plus ",3)".
            return Name + " (" + Mechanic.ToString() + "," + ItemLevel.ToString() + ")";
        }
        public string GetNameDebug()
        {
            return Mechanic.ToString() + " (" + ItemLevel.ToString() + ")";
        }

        public override string ToString()
        {
            // Map items print their Map in place of the mechanic value, upgrades and bonuses.
            if (Mechanic == Mechanic.Map)
                return string.Format("Item (ItemLevel: {0}, ItemQuality: {1}, Mechanic: {2}, Map: {3}, )", 
                    ItemLevel,
                    ItemQuality,
                    Mechanic,
                    Map
                    );
            else
            {
                string bonuses = "";
                if (Bonuses != null && Bonuses.Length > 0)
                {
                    for (int i = 0; i < Bonuses.Length; i++) { bonuses += Bonuses[i] + ","; }
                    // Drops the trailing comma, so two bonuses a and b give "a,b".
                    bonuses = bonuses.Substring(0, bonuses.Length - 1);
                }
                else
                    bonuses = "none";
                return string.Format("Item (ItemLevel: {0}, ItemQuality: {1}, Mechanic: {2} [{3}], Upgrades: {4}, Bonuses : {5})",
                    ItemLevel,
                    ItemQuality,
                    Mechanic,
                    MechanicValue,
                    Upgrades,
                    bonuses
                    );
            }
        }
    }

    /// <summary>
    /// Serializable data for the item. It's a flat representation of an Item class.
    /// Separate from Item to simplify storage and retrieval from disk.
    /// </summary>
    [Serializable]
    public class ItemData
    {
        /// <summary>
        /// Fields mirror Item one to one, with the protected category and mechanicInfo stored as
        /// plain fields.
        /// </summary>
        public string Name;
        public int InventoryId;
        public int ItemLevel;
        public ItemQuality ItemQuality;
        public MechanicCategory Category;
        public MechanicInfo MechanicInfo;
        public MechanicInfo[] Bonuses;
        public int Upgrades;

        public ItemMap Map;

        public ItemData(string name, int inventoryId, int itemLevel, ItemQuality itemQuality, MechanicCategory category, MechanicInfo mechanicInfo, 
            MechanicInfo[] bonuses, int upgrades, ItemMap map)
        {
            this.Name = name;
            this.InventoryId = inventoryId;
            this.ItemLevel = itemLevel;
            this.ItemQuality = itemQuality;
            this.Category = category;
            this.MechanicInfo = mechanicInfo;
            this.Bonuses = bonuses;
            this.Upgrades = upgrades;
            this.Map = map;
        }
    }
}
