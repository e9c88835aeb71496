using System.Collections.Generic;
using System.Linq;

namespace zenvelin.sbr2
{
    /// <summary>
    /// Creates items and prices them. Values and prices grow with the item's quality and with the
    /// progress it was made for.
    /// </summary>
    public class ItemFactory
    {
        public static ItemFactory Instance { get; } = new ItemFactory();

        protected static readonly List<Mechanic> bonusMechanics = System.Enum.GetValues(typeof(Mechanic)).Cast<Mechanic>()
            .Where(m => Config.IsMechanicCategory(m, MechanicCategory.Bonus)).ToList();

        /// <summary>
        /// Value: 1 at Common and the first level, +50% per quality step and +5% per level of
        /// progress. With bonuses, an item gets one bonus per quality step above Common.
        /// </summary>
        public Item CreateItem(Mechanic mechanic, ItemQuality itemQuality, int difficultyLevel, int region, int itemLevel, bool withBonuses = false, MapDropConfig mapDropConfig = null)
        {
            int progress = Config.GetProgressIndex(difficultyLevel, region, itemLevel);
            int quality = Config.GetItemQualityAsInt(itemQuality);
            float value = (1f + 0.5f * quality) * (1f + 0.05f * (progress - 1));

            MechanicInfo[] bonuses = null;
            if (withBonuses && quality > 0)
            {
                bonuses = bonusMechanics.OrderBy(b => UnityEngine.Random.value).Take(quality)
                    .Select(b => new MechanicInfo(b, 5f * quality)).ToArray();
            }

            ItemMap map = null;
            if (mechanic == Mechanic.Map)
            {
                map = new ItemMap(mapDropConfig ?? new MapDropConfig(difficultyLevel, 0, region, 0, itemLevel, 0, itemQuality));
            }

            return new Item(mechanic.ToString(), itemLevel, itemQuality, Config.MechanicToMechanicCategory(mechanic), mechanic, value, bonuses, map);
        }

        public Item CreateItem(ItemDropConfig dropConfig, int region, int level)
        {
            return CreateItem(dropConfig.Mechanic, dropConfig.ItemQuality, dropConfig.Difficulty, region, level);
        }

        /// <summary>
        /// The mechanic comes from the drops unlocked up to the given difficulty whose items fit
        /// a slot (active, ability and gear; bonus mechanics only come as an item's bonuses).
        /// </summary>
        public Item CreateRandomItemAndForceQuality(ItemQuality itemQuality, int difficultyLevel, int region, int itemLevel, bool withBonuses)
        {
            var mechanic = Utils.PickRandomFrom(Config.ItemDrops
                .Where(d => d.Difficulty <= difficultyLevel && Config.MechanicToMechanicCategory(d.Mechanic) is MechanicCategory.Active or MechanicCategory.Ability or MechanicCategory.Suit or MechanicCategory.Bike)
                .Select(d => d.Mechanic).Distinct().ToList());
            return CreateItem(mechanic, itemQuality, difficultyLevel, region, itemLevel, withBonuses);
        }

        /// <summary>
        /// Coins: 100 times the square of (quality + 1), plus 10 per level of progress.
        /// </summary>
        public static ResourceAmount GetItemBuyingPrice(ItemQuality itemQuality, int difficultyLevel, int region, int itemLevel)
        {
            int quality = Config.GetItemQualityAsInt(itemQuality) + 1;
            return new ResourceAmount(Resource.Coin, 100 * quality * quality + 10 * Config.GetProgressIndex(difficultyLevel, region, itemLevel));
        }

        /// <summary>
        /// Coins: 25 per quality step (from 1), 2 per item level and 10 per upgrade.
        /// </summary>
        public static ResourceBundle GetItemSellingPrice(Item item)
        {
            int quality = Config.GetItemQualityAsInt(item.ItemQuality) + 1;
            return new ResourceBundle(new ResourceAmount(Resource.Coin, 25 * quality + 2 * item.ItemLevel + 10 * item.Upgrades));
        }

        /// <summary>
        /// Coins: 50 per quality step (from 1) for each upgrade the item will have, plus 5 per
        /// level of progress.
        /// </summary>
        public static ResourceBundle GetItemUpgradePrice(Item item, int difficultyLevel, int region, int itemLevel)
        {
            int quality = Config.GetItemQualityAsInt(item.ItemQuality) + 1;
            return new ResourceBundle(new ResourceAmount(Resource.Coin, 50 * quality * (item.Upgrades + 1) + 5 * Config.GetProgressIndex(difficultyLevel, region, itemLevel)));
        }

        /// <summary>
        /// Each upgrade raises the mechanic's value by 10%.
        /// </summary>
        public static void UpgradeItem(Item item)
        {
            item.Upgrade(item.Upgrades + 1, new MechanicInfo(item.Mechanic, item.MechanicValue * 1.1f));
        }
    }
}
