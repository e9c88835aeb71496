/*
 * Handles shop purchases by changing the SaveGame held by a SaveGameProvider. BuyIAP shows the
 * loading screen and awaits the next frame. Inside its success branch it credits gems or a starter
 * pack, records the purchase, persists locally and uploads unless the server is in offline mode.
 * It then hides the screen and returns what was granted. BuyPaint spends the configured paint
 * price and adds one new item for the mechanic. Starter-pack purchases read packs from
 * StarterPacks, so StarterPacks.InitStarterPacks must have filled its list before such a purchase
 * is handled.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace zenvelin.sbr2
{
    public class Shop
    {
        /// <summary>
        /// Carries the outcome of BuyIAP: whether the purchase was applied and saved, plus the
        /// resources and items granted so a caller can present them.
        /// </summary>
        public class InAppPurchaseResult
        {
            public bool                 Success;
            public ResourceBundle       Resources;
            public List<Item>           Items;

            public InAppPurchaseResult(bool success, ResourceBundle resources, List<Item> items)
            {
                Success     = success;
                // A null bundle is replaced by an empty one, so callers can read Resources without
                // checking for null; Items may stay null.
                Resources   = resources ?? new ResourceBundle();
                Items       = items;
            }
        }

        public static async Task<InAppPurchaseResult> BuyIAP(InAppPurchase iap, CanvasLoadingScreen loadingScreen, SaveGameProvider saveGameProvider, CancellationToken ct)
        {
            // The result starts as failed with an empty bundle and no items, and is returned in
            // that state unless the branch below replaces its fields.
            var result  = new InAppPurchaseResult(false, new ResourceBundle(), null);

            loadingScreen.Show();
            loadingScreen.SetText("Purchasing..", "");
            // Awaited after Show and SetText, so those calls are made before the rest of the
            // purchase work continues.
            await global::Awaiters.NextFrame;

            result.Success = false;

            if (result.Success)
            {
                switch (iap)
                {
                    case InAppPurchase.Gems1:
                    case InAppPurchase.Gems2:
                    case InAppPurchase.Gems3:
                    case InAppPurchase.Gems4:
                    case InAppPurchase.Gems5:
                        // The gem amount comes from the purchase's config entry. The purchase is
                        // recorded before Persist, so the saved state contains both the gems and
                        // the purchase record.
                        saveGameProvider.SaveGame.AddResource(Resource.Gem, Config.InAppPurchases[iap].ValueInGems);
                        saveGameProvider.SaveGame.Purchases.Add(iap);
                        // Success first takes the local Persist result. The upload is attempted
                        // only when that succeeded and the server is not offline, and its result
                        // then overwrites Success.
                        result.Success = saveGameProvider.Persist();
                        if (result.Success && !zenvelin.sbr2.server.ServerAPI.OfflineMode)
                        {
                            result.Success = await saveGameProvider.Upload(ct, reason: "Gems purchased");
                        }
                        // Reports the same configured gem amount that was credited above.
                        result.Resources = new ResourceBundle(
                            new ResourceAmount(Resource.Gem, Config.InAppPurchases[iap].ValueInGems)
                        );
                        result.Items = null;
                        break;

                    case InAppPurchase.Start1:
                    case InAppPurchase.Start2:
                    case InAppPurchase.Start3:
                        // Looks the pack up among the packs built by InitStarterPacks, so the
                        // resources, ability points and item granted match what was rolled for
                        // that pack.
                        var starterPack = StarterPacks.GetStarterPack(iap);
                        saveGameProvider.SaveGame.AddResources(starterPack.Resources);
                        saveGameProvider.SaveGame.AddAbilityPoints(starterPack.AbilityPoints.Mechanic, starterPack.AbilityPoints.Amount);
                        saveGameProvider.SaveGame.Inventory.AddNewItem(starterPack.Item);
                        saveGameProvider.SaveGame.Purchases.Add(iap);
                        result.Success = saveGameProvider.Persist();
                        if (result.Success && !zenvelin.sbr2.server.ServerAPI.OfflineMode)
                        {
                            result.Success = await saveGameProvider.Upload(ct, reason: "Starter pack purchased");
                        }
                        // The result reuses the pack's own bundle object rather than building a
                        // new one.
                        result.Resources = starterPack.Resources;
                        result.Items = new List<Item>() { starterPack.Item };
                        break;

                    // Any purchase id not listed above is marked failed and throws, so new
                    // purchase types must be added to this switch.
                    default:
                        result.Success = false;
                        throw new Exception($"IAP return value unhandled for item '{iap}'!");
                }

                // Reached when saving or uploading failed after the save game was already credited
                // in memory, so the error asks the player to contact support.
                if (!result.Success)
                {
                    string reference = "TODO: IAP reference";
                    throw new Exception($"Purchase billed but it could not be handled by the game.\n" +
                                        $"Please contact SUPPORT immediately, reference: '{reference}'!\n");
                }
            }

            loadingScreen.Hide();

            return result;
        }

        /// <summary>
        /// Returns true after spending the price and adding the item, or false with a warning when
        /// the save game cannot cover the price. The change is made on the in-memory save game and
        /// Persist is not called here. When upload is true, Upload is called, but its result does
        /// not affect the return value.
        /// </summary>
        public static bool BuyPaint(Mechanic mechanic, SaveGameProvider saveGameProvider, bool upload = false)
        {
            var saveGame        = saveGameProvider.SaveGame;
            var paintConfig     = Config.GetShopPaintConfig(mechanic);

            if (saveGame.HasResource(paintConfig.Price))
            {
                saveGame.SpendResource(paintConfig.Price);

                // The bought item always has Common quality and item level, region and difficulty
                // level 1, regardless of the player's progress.
                var paint       = ItemFactory.Instance.CreateItem(paintConfig.Mechanic, ItemQuality.Common, itemLevel: 1, region: 1, difficultyLevel: 1);
                saveGame.Inventory.AddNewItem(paint);

                if (upload)
                {
                    saveGameProvider.Upload("Paint purchased in the shop.");
                }

                return true;
            }
            else
            {
                Debug.LogWarning("TODO: BuyPaint() Purchase missing res dialog missing in RefreshingShop.BuyItem");
            }

            return false;
        }
    }
}
