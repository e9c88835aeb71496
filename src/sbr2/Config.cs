/*
 * Holds fixed game data as static tables and answers lookups over them. The lookups cover a
 * mechanic's category from its place in the Mechanic enum, a level's place in the progression and
 * the levels before or after it, paint prices, starter packs and the ability cap. The tables are
 * built once, when the class is first used, and are read either directly or through these helpers.
 * All the level helpers go through GetProgressIndex, so changing the level counts shifts every
 * index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace zenvelin.sbr2
{
    /// <summary>
    /// The game's data tables: levels, drops, shop offers, purchases and starter packs.
    /// </summary>
    public static class Config
    {
        /// <summary>
        /// A mutable static field rather than a const, so its value can be changed at run time.
        /// </summary>
        public static bool OFFLINE_MODE = false;

        /// <summary>
        /// The base of the string that GetVersionHash builds.
        /// </summary>
        public const string VERSION = "0.1.0";

        /// <summary>
        /// These three counts fix the shape of DefaultLevelConfigs (3 × 3 × 6 = 54 levels) and the
        /// arithmetic in GetProgressIndex.
        /// </summary>
        public const int DIFFICULTIES = 3;
        public const int REGIONS = 3;
        public const int LEVELS_PER_REGION = 6;

        /// <summary>
        /// IsAbilityAtMaxLevel compares point counts against this cap.
        /// </summary>
        public const int ABILITY_MAX_POINTS = 10;

        /// <summary>
        /// The version, then the revision the build was made from, which the SDK writes into the
        /// assembly's informational version (1.0.0+revision).
        /// </summary>
        public static string GetVersionHash()
        {
            // A missing attribute or version gives an empty string, which has no '+' and so yields
            // VERSION alone.
            var informational = typeof(Config).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion ?? "";
            int plus = informational.IndexOf('+');
            // Everything after the first '+' is appended: an informational version of 1.0.0+abc12
            // gives 0.1.0-abc12.
            return plus < 0 ? VERSION : VERSION + "-" + informational.Substring(plus + 1);
        }

        // Items

        /// <summary>
        /// A mechanic is unlocked from the difficulty of its drop on; random items come from the
        /// unlocked ones.
        /// </summary>
        public static readonly List<ItemDropConfig> ItemDrops = new List<ItemDropConfig>()
        {
            new ItemDropConfig(0, Mechanic.Rocket, ItemQuality.Common),
            new ItemDropConfig(0, Mechanic.Magnet, ItemQuality.Common),
            new ItemDropConfig(1, Mechanic.Jump, ItemQuality.Common),
            new ItemDropConfig(1, Mechanic.Boost, ItemQuality.Common),
            new ItemDropConfig(2, Mechanic.Glider, ItemQuality.Rare),
            new ItemDropConfig(3, Mechanic.TimeMachine, ItemQuality.Epic),
            new ItemDropConfig(1, Mechanic.ForceField, ItemQuality.Common),
            new ItemDropConfig(1, Mechanic.Size, ItemQuality.Common),
            new ItemDropConfig(1, Mechanic.Eject, ItemQuality.Common),
            new ItemDropConfig(1, Mechanic.NoCrashHelmet, ItemQuality.Common),
            new ItemDropConfig(1, Mechanic.JumpForcePlus, ItemQuality.Common),
            new ItemDropConfig(1, Mechanic.BoosterFullAtStart, ItemQuality.Common),
            new ItemDropConfig(1, Mechanic.RocketsFullAtStart, ItemQuality.Common),
            new ItemDropConfig(1, Mechanic.MagnetRadiusPlus, ItemQuality.Common),
            new ItemDropConfig(1, Mechanic.BikeMaxVelocity, ItemQuality.Common),
            new ItemDropConfig(1, Mechanic.BikeMaxMotorTorque, ItemQuality.Common),
            new ItemDropConfig(2, Mechanic.Dash, ItemQuality.Rare),
            new ItemDropConfig(2, Mechanic.Teleport, ItemQuality.Rare),
            new ItemDropConfig(2, Mechanic.Jetpack, ItemQuality.Rare),
            new ItemDropConfig(2, Mechanic.Freeze, ItemQuality.Rare),
            new ItemDropConfig(2, Mechanic.JumpInAir, ItemQuality.Rare),
            new ItemDropConfig(2, Mechanic.BoosterRewardForStuntsPlus, ItemQuality.Rare),
            new ItemDropConfig(2, Mechanic.BoosterRewardPlusPercentage, ItemQuality.Rare),
            new ItemDropConfig(2, Mechanic.BoosterDuration, ItemQuality.Rare),
            new ItemDropConfig(2, Mechanic.GliderForceX, ItemQuality.Rare),
            new ItemDropConfig(2, Mechanic.GliderForceY, ItemQuality.Rare),
            new ItemDropConfig(2, Mechanic.RocketSlowMotion, ItemQuality.Rare),
            new ItemDropConfig(2, Mechanic.JetpackDuration, ItemQuality.Rare),
            new ItemDropConfig(2, Mechanic.JetpackFullAtStart, ItemQuality.Rare),
            new ItemDropConfig(2, Mechanic.MagnetRadiusPlusExtra, ItemQuality.Rare),
            new ItemDropConfig(2, Mechanic.BikeMoveRotation, ItemQuality.Rare),
            new ItemDropConfig(2, Mechanic.BikeTorqueForce, ItemQuality.Rare),
            new ItemDropConfig(2, Mechanic.ForceFieldDurationExtra, ItemQuality.Rare),
            new ItemDropConfig(3, Mechanic.Stop, ItemQuality.Epic),
            new ItemDropConfig(3, Mechanic.Gravity, ItemQuality.Epic),
            new ItemDropConfig(3, Mechanic.BoosterDurationPlus, ItemQuality.Epic),
            new ItemDropConfig(3, Mechanic.BoosterExtraImpulseForce, ItemQuality.Epic),
            new ItemDropConfig(3, Mechanic.GravityImmunity, ItemQuality.Epic),
            new ItemDropConfig(3, Mechanic.GliderExtraForceX, ItemQuality.Epic),
            new ItemDropConfig(3, Mechanic.GliderExtraForceY, ItemQuality.Epic),
            new ItemDropConfig(3, Mechanic.GliderSpeedIncrease, ItemQuality.Epic),
            new ItemDropConfig(3, Mechanic.JetpackDurationPlus, ItemQuality.Epic),
            new ItemDropConfig(3, Mechanic.JetpackRewardPlusPercentage, ItemQuality.Epic),
            new ItemDropConfig(3, Mechanic.TeleportDistance, ItemQuality.Epic),
            new ItemDropConfig(3, Mechanic.TeleportDistancePlus, ItemQuality.Epic),
            new ItemDropConfig(3, Mechanic.TeleportSlowMotion, ItemQuality.Epic),
            new ItemDropConfig(3, Mechanic.TeleportFullAtStart, ItemQuality.Epic),
            new ItemDropConfig(3, Mechanic.FreezeImmunity, ItemQuality.Epic),
            new ItemDropConfig(3, Mechanic.BikeMoveRotationPlus, ItemQuality.Epic),
            new ItemDropConfig(3, Mechanic.CloudWheels, ItemQuality.Epic),
        };

        /// <summary>
        /// Follows the groups of Mechanic.cs: controls, active, ability, bonus, gear for the suit,
        /// gear for the bike, maps, decorations and paints.
        /// </summary>
        public static MechanicCategory MechanicToMechanicCategory(Mechanic mechanic)
        {
            // The tests compare underlying enum values in order, and the first bound the value
            // doesn't exceed wins. Each group is therefore the span of values after the previous
            // bound, so moving a member in the enum can change its category.
            if (mechanic <= Mechanic.Brake) return MechanicCategory.Controls;
            if (mechanic <= Mechanic.Jetpack) return MechanicCategory.Active;
            if (mechanic <= Mechanic.TimeMachine) return MechanicCategory.Ability;
            if (mechanic <= Mechanic.TournamentChipsPlusPercentage) return MechanicCategory.Bonus;
            if (mechanic <= Mechanic.FreezeImmunity) return MechanicCategory.Suit;
            if (mechanic <= Mechanic.BikeTorqueForce) return MechanicCategory.Bike;
            // Map and MagnetRadiusPlusExtra are tested by equality, which only matters for values
            // past BikeTorqueForce; a value already caught above keeps its earlier category.
            if (mechanic == Mechanic.Map) return MechanicCategory.Map;
            if (mechanic == Mechanic.MagnetRadiusPlusExtra) return MechanicCategory.Suit;
            // Any other value up to CloudWheels counts as Bike and any up to DecoShop3 as
            // Decoration. Every value beyond those falls through to Paint, so a member added at
            // the end of the enum becomes a paint.
            if (mechanic <= Mechanic.CloudWheels) return MechanicCategory.Bike;
            if (mechanic <= Mechanic.DecoShop3) return MechanicCategory.Decoration;
            return MechanicCategory.Paint;
        }

        public static bool IsMechanicCategory(Mechanic mechanic, MechanicCategory category)
        {
            // Every category test goes through the ordered checks above, so it shares their
            // dependence on the enum's order.
            return MechanicToMechanicCategory(mechanic) == category;
        }

        public static int GetItemQualityAsInt(ItemQuality itemQuality)
        {
            // The number is the enum's underlying value, so it follows the order and any explicit
            // values of ItemQuality.
            return (int)itemQuality;
        }

        /// <summary>
        /// The place of a level in the progression, from 1 (difficulty 1, region 0, level 1) on.
        /// </summary>
        public static int GetProgressIndex(int difficulty, int region, int level)
        {
            // Difficulty counts from 1 and region from 0; each difficulty spans 18 levels and each
            // region 6. Difficulty 2, region 1, level 3 gives 18 + 6 + 3 = 27, and the last
            // default level (3, 2, 6) gives 54. Results below 1 are raised to 1, so difficulty 0,
            // region 0, level 1 (−17) shares index 1 with the first level.
            return Math.Max(1, (difficulty - 1) * REGIONS * LEVELS_PER_REGION + region * LEVELS_PER_REGION + level);
        }

        // Levels

        public static readonly List<LevelConfig> DefaultLevelConfigs =
            Enumerable.Range(1, DIFFICULTIES).SelectMany(d =>
            Enumerable.Range(0, REGIONS).SelectMany(r =>
            Enumerable.Range(1, LEVELS_PER_REGION).Select(l => new LevelConfig(d, r, l)))).ToList();

        /// <summary>
        /// The levels below the given one in ascending order, with the given one when includeCurrent.
        /// </summary>
        public static List<LevelConfig> GetDefaultLevelConfigsBelow(int difficulty, int region, int level, bool includeCurrent)
        {
            // The lambda receives the other level's index minus this one's; a negative delta means
            // that level comes earlier.
            return levelsByDistance(difficulty, region, level, delta => delta < 0 || (includeCurrent && delta == 0));
        }

        /// <summary>
        /// The levels above the given one in ascending order, with the given one when includeCurrent.
        /// </summary>
        public static List<LevelConfig> GetDefaultLevelConfigsAbove(int difficulty, int region, int level, bool includeCurrent)
        {
            // A positive delta means the level comes later; an input that clamps to index 1 counts
            // the first default level as the current one.
            return levelsByDistance(difficulty, region, level, delta => delta > 0 || (includeCurrent && delta == 0));
        }

        /// <summary>
        /// The levels, in ascending order, whose distance in the progression from the given one is kept.
        /// </summary>
        static List<LevelConfig> levelsByDistance(int difficulty, int region, int level, Func<int, bool> keep)
        {
            // DefaultLevelConfigs is generated difficulty by difficulty, region by region and
            // level by level, so its progress indices already rise from 1 to 54. Where keeps that
            // order without a sort.
            int current = GetProgressIndex(difficulty, region, level);
            // A new list is built on each call, so callers may change it without touching
            // DefaultLevelConfigs.
            return DefaultLevelConfigs.Where(c => keep(GetProgressIndex(c.Difficulty, c.Region, c.Level) - current)).ToList();
        }

        // Refreshing shop

        public static readonly List<RefreshingShopItemConfig> RefreshingShopItemConfigs = new List<RefreshingShopItemConfig>()
        {
            new RefreshingShopItemConfig(1, null, ItemQuality.Common, 0.7f),
            new RefreshingShopItemConfig(1, null, ItemQuality.Rare, 0.3f),
            new RefreshingShopItemConfig(2, null, ItemQuality.Rare, 0.6f),
            new RefreshingShopItemConfig(2, null, ItemQuality.Epic, 0.4f),
            new RefreshingShopItemConfig(3, null, ItemQuality.Epic, 0.9f),
            new RefreshingShopItemConfig(3, null, ItemQuality.Legendary, 0.1f),
        };

        /// <summary>
        /// Unlike the general table, these entries name a fixed mechanic instead of null. Within
        /// each leading number the float values sum to 1 (0.5 + 0.5 for 2), as they do above (0.7 +
        /// 0.3, 0.6 + 0.4, 0.9 + 0.1).
        /// </summary>
        public static readonly List<RefreshingShopItemConfig> RefreshingShopExclusiveItemConfigs = new List<RefreshingShopItemConfig>()
        {
            new RefreshingShopItemConfig(1, Mechanic.Boost, ItemQuality.Epic, 1f),
            new RefreshingShopItemConfig(2, Mechanic.Glider, ItemQuality.Rare, 0.5f),
            new RefreshingShopItemConfig(2, Mechanic.Teleport, ItemQuality.Rare, 0.5f),
        };

        /// <summary>
        /// Same layout as the exclusive item table, with decoration mechanics, and again 0.5 + 0.5
        /// for the leading number 2.
        /// </summary>
        public static readonly List<RefreshingShopItemConfig> RefreshingShopExclusiveDecoConfigs = new List<RefreshingShopItemConfig>()
        {
            new RefreshingShopItemConfig(1, Mechanic.DecoShop1, ItemQuality.Common, 1f),
            new RefreshingShopItemConfig(2, Mechanic.DecoShop2, ItemQuality.Rare, 0.5f),
            new RefreshingShopItemConfig(2, Mechanic.DecoShop3, ItemQuality.Rare, 0.5f),
        };

        /// <summary>
        /// Map packs take a leading number, a quality and a float like the tables above, plus two
        /// more integers; for the leading number 2 the floats again sum to 1 (0.8 + 0.2).
        /// </summary>
        public static readonly List<RefreshingShopMapPackConfig> RefreshingShopMapPackConfigs = new List<RefreshingShopMapPackConfig>()
        {
            new RefreshingShopMapPackConfig(1, ItemQuality.Common, 1f, 2, 1),
            new RefreshingShopMapPackConfig(2, ItemQuality.Rare, 0.8f, 1, 2),
            new RefreshingShopMapPackConfig(2, ItemQuality.Epic, 0.2f, 2, 2),
        };

        /// <summary>
        /// Only coins have a refresh price, 100; any other resource gets 0.
        /// </summary>
        public static int GetRefreshingShopPrice(Resource resource)
        {
            switch (resource)
            {
                case Resource.Coin: return 100;
                default: return 0;
            }
        }

        // Shop

        public class InAppPurchaseConfig
        {
            /// <summary>
            /// The gem value of one purchase, looked up through InAppPurchases.
            /// </summary>
            public int ValueInGems;

            public InAppPurchaseConfig(int valueInGems)
            {
                ValueInGems = valueInGems;
            }
        }

        /// <summary>
        /// Only Gems1 to Gems5 have entries; indexing with any other InAppPurchase, such as a Start
        /// pack, throws KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<InAppPurchase, InAppPurchaseConfig> InAppPurchases = new Dictionary<InAppPurchase, InAppPurchaseConfig>()
        {
            { InAppPurchase.Gems1, new InAppPurchaseConfig(100) },
            { InAppPurchase.Gems2, new InAppPurchaseConfig(550) },
            { InAppPurchase.Gems3, new InAppPurchaseConfig(1200) },
            { InAppPurchase.Gems4, new InAppPurchaseConfig(2500) },
            { InAppPurchase.Gems5, new InAppPurchaseConfig(6500) },
        };

        public class ShopPaintConfig
        {
            public Mechanic Mechanic;
            public ResourceAmount Price;

            public ShopPaintConfig(Mechanic mechanic, ResourceAmount price)
            {
                Mechanic = mechanic;
                Price = price;
            }
        }

        /// <summary>
        /// Paint1 costs 300 coins and each later paint 50 more.
        /// </summary>
        public static ShopPaintConfig GetShopPaintConfig(Mechanic mechanic)
        {
            if (!IsMechanicCategory(mechanic, MechanicCategory.Paint))
                throw new ArgumentException("Config.GetShopPaintConfig(): " + mechanic + " is no paint.");

            // The price is computed from the enum difference to Paint1 and grows by 50 per step:
            // Paint1 gives 250 + 50 × 1 = 300, and Paint3 gives 250 + 50 × 3 = 400.
            return new ShopPaintConfig(mechanic, new ResourceAmount(Resource.Coin, 250 + 50 * (mechanic - Mechanic.Paint1 + 1)));
        }

        public class StarterPackConfig
        {
            public InAppPurchase InAppPurchase;
            public ItemQuality ItemQuality;
            public ResourceAmount[] Resources;

            /// <summary>
            /// params lets each pack list any number of resource amounts; the array is stored as
            /// passed.
            /// </summary>
            public StarterPackConfig(InAppPurchase inAppPurchase, ItemQuality itemQuality, params ResourceAmount[] resources)
            {
                InAppPurchase = inAppPurchase;
                ItemQuality = itemQuality;
                Resources = resources;
            }
        }

        /// <summary>
        /// One pack per Start purchase, rising in item quality from Rare to Epic to Legendary, with
        /// larger amounts of coins, gems and points.
        /// </summary>
        public static readonly List<StarterPackConfig> StarterPackConfigs = new List<StarterPackConfig>()
        {
            new StarterPackConfig(InAppPurchase.Start1, ItemQuality.Rare, new ResourceAmount(Resource.Coin, 1000), new ResourceAmount(Resource.Gem, 50), new ResourceAmount(Resource.CapabilityPoint, 1)),
            new StarterPackConfig(InAppPurchase.Start2, ItemQuality.Epic, new ResourceAmount(Resource.Coin, 3000), new ResourceAmount(Resource.Gem, 150), new ResourceAmount(Resource.CapabilityPoint, 3)),
            new StarterPackConfig(InAppPurchase.Start3, ItemQuality.Legendary, new ResourceAmount(Resource.Coin, 8000), new ResourceAmount(Resource.Gem, 400), new ResourceAmount(Resource.CapabilityPoint, 5)),
        };

        public static StarterPackConfig GetStarterPackConfig(InAppPurchase inAppPurchase)
        {
            // First throws InvalidOperationException when no pack matches, for example for a Gems
            // purchase.
            return StarterPackConfigs.First(c => c.InAppPurchase == inAppPurchase);
        }

        // Abilities

        public class MechanicConfig
        {
            public Mechanic Mechanic;

            public MechanicConfig(Mechanic mechanic)
            {
                Mechanic = mechanic;
            }
        }

        public static List<MechanicConfig> GetMechanicConfigsForAbilities()
        {
            // Enum.GetValues returns the values in ascending order, so the configs come out in
            // enum order, one per ability mechanic; a new list is built on each call.
            return Enum.GetValues(typeof(Mechanic)).Cast<Mechanic>()
                .Where(m => IsMechanicCategory(m, MechanicCategory.Ability))
                .Select(m => new MechanicConfig(m)).ToList();
        }

        public static bool IsAbilityAtMaxLevel(Mechanic mechanic, int points)
        {
            // The cap is the same for every mechanic, because the mechanic argument doesn't enter
            // the result; any count of 10 or more is at max.
            return points >= ABILITY_MAX_POINTS;
        }

        // Save game

        public static readonly ResourceAmount[] StartingResources = new ResourceAmount[]
        {
            new ResourceAmount(Resource.Coin, 500),
            new ResourceAmount(Resource.Gem, 20),
        };
    }
}
