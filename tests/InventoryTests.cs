/*
 * Exercises the Inventory model: the starter contents after Reset, equipping and clearing slots,
 * automatic slot choice by mechanic category, lookup queries, selling and upgrading against a
 * SaveGame, and a JSON round trip of its serializable data. Items are created through
 * ItemFactory.Instance and must be added with AddNewItem before a slot accepts them. Each test
 * starts from a new Inventory or SaveGame, so no inventory state carries over between tests.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using zenvelin.sbr2;

namespace Tests
{
    public class InventoryTests : StandInTest
    {
        /// <summary>
        /// Reset with the factory fills a blank inventory with the starter set that the first test
        /// checks; tests that need an empty inventory skip this helper.
        /// </summary>
        static Inventory NewInventory()
        {
            var inventory = new Inventory(new InventoryData());
            inventory.Reset(ItemFactory.Instance);
            return inventory;
        }

        [Fact]
        public void ResetGivesTheFourControlsAndEquipsTheStarterDrops()
        {
            var inventory = NewInventory();

            Assert.Equal(Mechanic.SpeedLeft, inventory.GetMechanicInSlot(SlotCategory.Control0));
            Assert.Equal(Mechanic.SpeedRight, inventory.GetMechanicInSlot(SlotCategory.Control1));
            Assert.Equal(Mechanic.TiltForward, inventory.GetMechanicInSlot(SlotCategory.Control2));
            Assert.Equal(Mechanic.TiltBackward, inventory.GetMechanicInSlot(SlotCategory.Control3));
            // Every drop of difficulty 0 counts as a starter item and must be both owned and
            // equipped.
            foreach (var drop in Config.ItemDrops.Where(d => d.Difficulty == 0))
                Assert.True(inventory.IsItemInSlots(inventory.GetFirstItemWithMechanic(drop.Mechanic)), drop.Mechanic + " is not equipped");
            // The total is the four control items plus one per difficulty-0 drop; for example,
            // three such drops give 7.
            Assert.Equal(4 + Config.ItemDrops.Count(d => d.Difficulty == 0), inventory.CountItems());
        }

        [Fact]
        public void EquippingChecksInventoryLockAndCategoryAndRemovingFreesTheSlot()
        {
            var inventory = NewInventory();
            var jump = ItemFactory.Instance.CreateItem(Mechanic.Jump, ItemQuality.Rare, 1, 0, 1);

            Assert.False(inventory.SetItemInSlot(SlotCategory.Action1, jump)); // not in the inventory
            inventory.AddNewItem(jump);
            // The new item's InventoryId equals the item count minus one; with six items already
            // present, the added item gets id 6.
            Assert.Equal(inventory.CountItems() - 1, jump.InventoryId);
            Assert.False(inventory.SetItemInSlot(SlotCategory.Bike0, jump)); // wrong category
            Assert.True(inventory.SetItemInSlot(SlotCategory.Action1, jump));
            // Action1 reports action index 1.
            Assert.Equal(1, inventory.GetSlotActionIndexOfMechanic(Mechanic.Jump));

            Assert.True(inventory.ClearSlot(SlotCategory.Action1));
            Assert.Null(inventory.GetItemInSlot(SlotCategory.Action1));
            // Clearing only empties the slot and leaves the item owned, which lets
            // AssignMechanicToSlot put it back by its mechanic.
            Assert.True(inventory.AssignMechanicToSlot(SlotCategory.Action1, Mechanic.Jump));

            // Removing an owned and equipped item also empties its slot, drops the mechanic and
            // resets InventoryId to -1.
            inventory.RemoveItem(jump);
            Assert.Null(inventory.GetItemInSlot(SlotCategory.Action1));
            Assert.False(inventory.HasMechanic(Mechanic.Jump));
            Assert.Equal(-1, jump.InventoryId);

            // The test treats a slot built from InventorySlotData with false as its first argument
            // as locked: Action2 then refuses even an owned item of a fitting category.
            var slotData = new InventoryData();
            slotData.Slots.Add(new InventoryData.SlotCategoryWithSlotData(SlotCategory.Action2, new InventorySlotData(false, SlotCategory.Action2, null)));
            var locked = new Inventory(slotData);
            var boost = ItemFactory.Instance.CreateItem(Mechanic.Boost, ItemQuality.Common, 1, 0, 1);
            locked.AddNewItem(boost);
            Assert.False(locked.SetItemInSlot(SlotCategory.Action2, boost));
        }

        [Fact]
        public void SetItemInSlotByCategoryFillsTheFirstFreeActionSlotThenReplacesTheFirst()
        {
            // No Reset here, so all action slots start empty.
            var inventory = new Inventory(new InventoryData());
            var items = new[] { Mechanic.Jump, Mechanic.Boost, Mechanic.Rocket, Mechanic.Glider }
                .Select(m => ItemFactory.Instance.CreateItem(m, ItemQuality.Common, 1, 0, 1)).ToList();
            // Placement by category: Jump, Boost and Rocket fill Action0, Action1 and Action2 in
            // turn; with none free, Glider replaces Action0, the first slot.
            foreach (var item in items)
            {
                inventory.AddNewItem(item);
                Assert.True(inventory.SetItemInSlot(MechanicCategory.Active, item));
            }

            Assert.Equal(Mechanic.Glider, inventory.GetMechanicInSlot(SlotCategory.Action0));
            Assert.Equal(Mechanic.Boost, inventory.GetMechanicInSlot(SlotCategory.Action1));
            Assert.Equal(Mechanic.Rocket, inventory.GetMechanicInSlot(SlotCategory.Action2));
        }

        [Fact]
        public void QueriesFindQualitiesValuesAndMaps()
        {
            // The jumps are added as Common, Epic, Rare, so the descending result reflects item
            // value rather than insertion order.
            var inventory = new Inventory(new InventoryData());
            var weak = ItemFactory.Instance.CreateItem(Mechanic.Jump, ItemQuality.Common, 1, 0, 1);
            var strong = ItemFactory.Instance.CreateItem(Mechanic.Jump, ItemQuality.Epic, 1, 0, 1);
            var middle = ItemFactory.Instance.CreateItem(Mechanic.Jump, ItemQuality.Rare, 1, 0, 1);
            // Both maps use identical MapDropConfig values apart from quality, so they cover the
            // same level and only quality tells them apart.
            var commonMap = ItemFactory.Instance.CreateItem(Mechanic.Map, ItemQuality.Common, 1, 0, 1, false, new MapDropConfig(2, 0, 1, 0, 3, 0, ItemQuality.Common));
            var epicMap = ItemFactory.Instance.CreateItem(Mechanic.Map, ItemQuality.Epic, 1, 0, 1, false, new MapDropConfig(2, 0, 1, 0, 3, 0, ItemQuality.Epic));
            foreach (var item in new[] { weak, strong, middle, commonMap, epicMap })
                inventory.AddNewItem(item);

            Assert.Equal(new[] { strong, middle, weak }, inventory.GetItemsWithMechanicOrderedByValueDesc(Mechanic.Jump));
            Assert.True(inventory.HasItem(Mechanic.Jump, ItemQuality.Rare));
            Assert.False(inventory.HasItem(Mechanic.Jump, ItemQuality.Legendary, orQualityAbove: true));
            // Boost was never added, while the Epic items satisfy a Rare-or-above check that names
            // no mechanic.
            Assert.True(inventory.HasItem(Mechanic.Boost, ItemQuality.Common) == false && inventory.HasItem(ItemQuality.Rare, orQualityAbove: true));
            Assert.True(inventory.HasMapForLevel(2, 1, 3));
            Assert.False(inventory.HasMapForLevel(2, 1, 4));
            // When two maps match, the Epic one is returned, not the Common one added first.
            Assert.Same(epicMap, inventory.GetMapForLevel(2, 1, 3));
            // The Epic jump and the Epic map make two.
            Assert.Equal(2, inventory.CountItemsOfQuality(ItemQuality.Epic));
            Assert.Same(strong, inventory.GetItemByInventoryId(strong.InventoryId));
        }

        [Fact]
        public void SellAddsThePriceAndUpgradeSpendsItOnlyWhenAffordable()
        {
            // A SaveGame supplies both the inventory and the coin balance that the static upgrade
            // and sell calls use.
            var saveGame = ScriptableObject.CreateInstance<SaveGame>();
            var inventory = saveGame.Inventory;
            var jump = ItemFactory.Instance.CreateItem(Mechanic.Jump, ItemQuality.Rare, 1, 0, 1);
            inventory.AddNewItem(jump);
            inventory.SetItemInSlot(SlotCategory.Action0, jump);

            // The price of the next upgrade depends on the save's highest difficulty, region and
            // level; only its coin entry is used.
            var price = ItemFactory.GetItemUpgradePrice(jump, saveGame.MaxDifficulty, saveGame.MaxRegion, saveGame.MaxLevel).Resources[Resource.Coin];
            // The balance starts at 0, so this leaves it one coin short; the upgrade is refused,
            // and neither coins nor Upgrades change.
            saveGame.AddResource(Resource.Coin, price - 1);
            Assert.False(Inventory.UpgradeItem(jump, saveGame));
            Assert.Equal(price - 1, saveGame.Resources[(int)Resource.Coin]);
            Assert.Equal(0, jump.Upgrades);

            saveGame.AddResource(Resource.Coin, 1);
            var value = jump.MechanicValue;
            // With exactly the price, the upgrade spends all of it (balance 0), raises Upgrades to
            // 1 and increases MechanicValue.
            Assert.True(Inventory.UpgradeItem(jump, saveGame));
            Assert.Equal(0, saveGame.Resources[(int)Resource.Coin]);
            Assert.Equal(1, jump.Upgrades);
            Assert.True(jump.MechanicValue > value);

            // Selling from a balance of 0 leaves exactly the returned price, and removes the item
            // from the list and from its Action0 slot.
            var sold = Inventory.SellItem(jump, saveGame, inventory);
            Assert.Equal(sold.Resources[Resource.Coin], saveGame.Resources[(int)Resource.Coin]);
            Assert.True(sold.Resources[Resource.Coin] > 0);
            Assert.False(inventory.IsItemInInvetory(jump));
            Assert.True(inventory.IsSlotEmpty(SlotCategory.Action0));
        }

        [Fact]
        public void InventoryDataRestoresTheSameItemsAndSlots()
        {
            var inventory = NewInventory();
            // The test expects this item's two bonuses to survive the restore.
            var jump = ItemFactory.Instance.CreateItem(Mechanic.Jump, ItemQuality.Epic, 2, 1, 3, withBonuses: true);
            inventory.AddNewItem(jump);
            inventory.SetItemInSlot(SlotCategory.Action1, jump);

            // Round trip through Unity's JsonUtility; items are compared by their ToString, and
            // every SlotCategory value is compared by InventoryId, with empty slots as null.
            var json = JsonUtility.ToJson(inventory.GetSerializableData());
            var restored = new Inventory(JsonUtility.FromJson<InventoryData>(json));

            Assert.Equal(inventory.GetItemList().Select(i => i.ToString()), restored.GetItemList().Select(i => i.ToString()));
            foreach (SlotCategory slot in System.Enum.GetValues(typeof(SlotCategory)))
                Assert.Equal(inventory.GetItemInSlot(slot)?.InventoryId, restored.GetItemInSlot(slot)?.InventoryId);
            Assert.Equal(2, restored.GetItemInSlot(SlotCategory.Action1).Bonuses.Length);
        }
    }
}
