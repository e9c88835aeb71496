/*
 * Builds the three starter packs sold as in-app purchases. Each pack is built from its config and
 * the current save game. For each, a random item is rolled with forced quality at the player's max
 * difficulty, region and level. The configured resources become a bundle plus an optional random
 * ability grant. InitStarterPacks rebuilds the static Packs list on every call, which rerolls
 * items and abilities. GetStarterPack looks up a pack by its purchase id.
 */
using System.Collections.Generic;
using System.Linq;

namespace zenvelin.sbr2
{
    public class StarterPacks
    {
        public static List<StarterPack> Packs;

        public static void InitStarterPacks(SaveGame saveGame)
        {
            // Replaces the list instead of appending, so repeated calls never leave duplicate
            // packs for one purchase id.
            Packs = new List<StarterPack>();

            var config = Config.GetStarterPackConfig(InAppPurchase.Start1);
            var item   = ItemFactory.Instance.CreateRandomItemAndForceQuality(config.ItemQuality, saveGame.MaxDifficulty, saveGame.MaxRegion, saveGame.MaxLevel, true);
            Packs.Add( new StarterPack(config, item, saveGame));

            config = Config.GetStarterPackConfig(InAppPurchase.Start2);
            item   = ItemFactory.Instance.CreateRandomItemAndForceQuality(config.ItemQuality, saveGame.MaxDifficulty, saveGame.MaxRegion, saveGame.MaxLevel, true);
            Packs.Add( new StarterPack(config, item, saveGame));

            config = Config.GetStarterPackConfig(InAppPurchase.Start3);
            item   = ItemFactory.Instance.CreateRandomItemAndForceQuality(config.ItemQuality, saveGame.MaxDifficulty, saveGame.MaxRegion, saveGame.MaxLevel, true);
            Packs.Add( new StarterPack(config, item, saveGame));
        }

        public static StarterPack GetStarterPack(InAppPurchase iap)
        {
            // LINQ First throws InvalidOperationException when no pack matches, for example for a
            // gem purchase id, and throws ArgumentNullException if Packs was never initialised.
            return Packs.First(p => p.PackConfig.InAppPurchase == iap);
        }
    }

    /// <summary>
    /// One starter pack as offered to a player: its config, a pre-rolled item, a bundle of ordinary
    /// resources and an ability grant chosen when the pack is built.
    /// </summary>
    public class StarterPack
    {
        public Config.StarterPackConfig PackConfig;
        public Item                     Item;
        public ResourceBundle           Resources;
        public AbilityAmount            AbilityPoints;

        public StarterPack(Config.StarterPackConfig config, Item item, SaveGame saveGame)
        {
            PackConfig  = config;
            Item = item;

            Resources   = new ResourceBundle();
            // Each config entry is sorted three ways. Valid resources go into the bundle, a
            // CapabilityPoint entry becomes the ability grant, and anything else throws, so a
            // config with an unknown resource fails construction.
            for (int r = 0; r < PackConfig.Resources.Length; r++)
            {
                if (ResourceBundle.IsValidResource(PackConfig.Resources[r].Resource))
                {
                    Resources.AddResource(PackConfig.Resources[r].Resource, PackConfig.Resources[r].Amount);
                }
                else if (PackConfig.Resources[r].Resource == Resource.CapabilityPoint)
                {
                    // Candidates are the ability mechanics that are not yet at max level for this
                    // save game's current ability points. Random.Range with int bounds excludes
                    // the upper bound, so with 3 candidates the index is 0, 1 or 2.
                    var abilities = Config.GetMechanicConfigsForAbilities()
                                          .Where(a => !Config.IsAbilityAtMaxLevel(a.Mechanic, saveGame.GetAbilityPoints(a.Mechanic))).ToList();
                    var randomMechanic = abilities[UnityEngine.Random.Range(0, abilities.Count)].Mechanic;
                    // If the config holds several CapabilityPoint entries, each overwrites
                    // AbilityPoints, so only the last one is kept.
                    AbilityPoints = new AbilityAmount(randomMechanic, PackConfig.Resources[r].Amount);
                }
                else {
                    throw new System.Exception($"StarterPack: unknown resource in pack: {PackConfig.Resources[r].Resource}");
                }
            }
        }

        /// <summary>
        /// Lists the entries in config order as amount and resource, with the ability grant as
        /// mechanic then amount. Entries of other kinds are skipped here instead of throwing, and
        /// the item text is appended last.
        /// </summary>
        public override string ToString()
        {
            string text = $"StarterPack({PackConfig.InAppPurchase}): ";

            for (int r = 0; r < PackConfig.Resources.Length; r++)
            {
                if (ResourceBundle.IsValidResource(PackConfig.Resources[r].Resource))
                {
                    text += $"{PackConfig.Resources[r].Amount} {PackConfig.Resources[r].Resource}, "; 
                }
                else if (PackConfig.Resources[r].Resource == Resource.CapabilityPoint)
                {
                    text += $"{AbilityPoints.Mechanic} {AbilityPoints.Amount}, "; 
                }
            }

            text += Item;

            return text;
        }
    }
}
