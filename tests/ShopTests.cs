/*
 * Tests the shop code: the refreshing shop's offer lists, buying items and map packs, paying for
 * refreshes, how progress unlocks mechanics in random offers, its JSON round trip, buying paint,
 * an in-app purchase that does not complete here, and starter pack contents. Purchases go through
 * a SaveGameProvider writing shop.json, which supplies coins and inventory and lets a second
 * provider check what was persisted. A RefreshingShop is built from RefreshingShopData with all
 * four lists null and is then Reset, which fills them according to Config.
 */
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityStandIn;
using Xunit;
using zenvelin.sbr2;

namespace Tests
{
    public class ShopTests : StandInTest
    {
        readonly SaveGameProvider provider;

        public ShopTests()
        {
            provider = ScriptableObject.CreateInstance<SaveGameProvider>();
            provider.FileName = "shop.json";
        }

        static RefreshingShop NewShop()
        {
            // All four lists are passed as null, so the shop holds nothing until Reset.
            var shop = new RefreshingShop(new RefreshingShopData(null, null, null, null));
            shop.Reset();
            return shop;
        }

        [Fact]
        public void ResetOffersOneItemPerSlotAndTheMapPacks()
        {
            var shop = NewShop();

            // Each list holds one offer per slot, so its length equals the highest Slot in its
            // config; if the slots run 1 to 6, there are six offers.
            Assert.Equal(Config.RefreshingShopItemConfigs.Max(c => c.Slot), shop.Items.Count);
            Assert.Equal(Config.RefreshingShopExclusiveItemConfigs.Max(c => c.Slot), shop.ExclusiveItems.Count);
            Assert.Equal(Config.RefreshingShopExclusiveDecoConfigs.Max(c => c.Slot), shop.ExclusiveDecoItems.Count);
            Assert.Equal(Config.RefreshingShopMapPackConfigs.Max(c => c.Slot), shop.MapPacks.Count);
            // The first exclusive offer is expected to be Boost, and every regular offer must cost
            // more than nothing.
            Assert.Equal(Mechanic.Boost, shop.ExclusiveItems[0].Item.Mechanic);
            Assert.All(shop.Items, offer => Assert.True(offer.Price.Amount > 0));
        }

        [Fact]
        public void BuyItemMovesItIntoTheInventoryRefillsTheSlotAndPersists()
        {
            var shop = NewShop();
            var offer = shop.ExclusiveItems[0];
            var saveGame = provider.SaveGame;
            // Brings coins to exactly one below the price from any starting balance; for example,
            // 500 coins and a price of 800 add 299, leaving 799.
            saveGame.AddResource(Resource.Coin, offer.Price.Amount - saveGame.Resources[(int)Resource.Coin] - 1);

            // A refused purchase changes nothing: the same offer stays in its slot and the item is
            // not owned.
            Assert.False(shop.BuyItem(offer, provider));
            Assert.Same(offer, shop.ExclusiveItems[0]);
            Assert.False(saveGame.Inventory.IsItemInInvetory(offer.Item));

            saveGame.AddResource(Resource.Coin, 1);
            // With the exact price the purchase spends the balance to 0, moves the item into the
            // inventory and refills the slot with a new offer of the same mechanic and quality.
            Assert.True(shop.BuyItem(offer, provider));
            Assert.Equal(0, saveGame.Resources[(int)Resource.Coin]);
            Assert.True(saveGame.Inventory.IsItemInInvetory(offer.Item));
            Assert.NotSame(offer, shop.ExclusiveItems[0]);
            Assert.Equal((offer.Item.Mechanic, offer.Item.ItemQuality), (shop.ExclusiveItems[0].Item.Mechanic, shop.ExclusiveItems[0].Item.ItemQuality));

            // Reading shop.json with a fresh provider shows that BuyItem persisted the save.
            var reloaded = ScriptableObject.CreateInstance<SaveGameProvider>();
            reloaded.FileName = provider.FileName;
            Assert.True(reloaded.SaveGame.Inventory.HasMechanic(offer.Item.Mechanic));
        }

        [Fact]
        public void BuyMapPackAddsMapsOfRealLevelsAndBuyRefreshSpendsItsPrice()
        {
            var shop = NewShop();
            var pack = shop.MapPacks[0];
            var saveGame = provider.SaveGame;
            // The balance is the pack price plus exactly one coin refresh, so after both purchases
            // nothing is left and the second refresh is refused.
            saveGame.Resources[(int)Resource.Coin] = pack.Price.Amount + Config.GetRefreshingShopPrice(Resource.Coin);
            int before = saveGame.Inventory.GetItemsInCategory(MechanicCategory.Map).Count;

            Assert.True(shop.BuyMapPack(pack, provider));
            var maps = saveGame.Inventory.GetItemsInCategory(MechanicCategory.Map);
            // A pack adds MapsBefore plus MapsAfter maps, so 2 and 3 would add five, and each map
            // must match a level in DefaultLevelConfigs.
            Assert.Equal(before + pack.MapPackConfig.MapsBefore + pack.MapPackConfig.MapsAfter, maps.Count);
            Assert.All(maps, m => Assert.Contains(Config.DefaultLevelConfigs, l => m.Map.Matches(l.Difficulty, l.Region, l.Level)));

            var coins = saveGame.Resources[(int)Resource.Coin];
            // BuyRefresh takes the coin refresh price from the balance.
            Assert.True(shop.BuyRefresh(provider));
            Assert.Equal(coins - Config.GetRefreshingShopPrice(Resource.Coin), saveGame.Resources[(int)Resource.Coin]);
            Assert.False(shop.BuyRefresh(provider));
        }

        [Fact]
        public void RandomItemsFitASlotAndAreUnlockedByProgress()
        {
            var shop = NewShop();
            var offered = new System.Collections.Generic.HashSet<Mechanic>();
            // Offers are random, so many refreshes are sampled; at Refresh(1, 0, 1), Bounce,
            // TimeMachine and Bonus-category mechanics never appear.
            for (int i = 0; i < 400; i++)
            {
                shop.Refresh(1, 0, 1);
                offered.UnionWith(shop.Items.Select(o => o.Item.Mechanic));
            }
            Assert.DoesNotContain(Mechanic.Bounce, offered);
            Assert.DoesNotContain(Mechanic.TimeMachine, offered);
            Assert.DoesNotContain(offered, m => Config.IsMechanicCategory(m, MechanicCategory.Bonus));

            // At Refresh(3, 2, 6) TimeMachine shows up, while Bounce still never does; offered
            // keeps the earlier set, which had no TimeMachine.
            for (int i = 0; i < 400; i++)
            {
                shop.Refresh(3, 2, 6);
                offered.UnionWith(shop.Items.Select(o => o.Item.Mechanic));
            }
            Assert.Contains(Mechanic.TimeMachine, offered);
            Assert.DoesNotContain(Mechanic.Bounce, offered);
        }

        [Fact]
        public void SerializableDataRestoresEveryList()
        {
            var shop = NewShop();
            // After a JsonUtility round trip, items are compared by ToString and price, and map
            // packs by slot and price.
            var json = JsonUtility.ToJson(shop.GetSerializableData());
            var restored = new RefreshingShop(JsonUtility.FromJson<RefreshingShopData>(json));

            Assert.Equal(shop.Items.Select(i => (i.Item.ToString(), i.Price.Resource, i.Price.Amount)), restored.Items.Select(i => (i.Item.ToString(), i.Price.Resource, i.Price.Amount)));
            Assert.Equal(shop.ExclusiveItems.Select(i => i.Item.ToString()), restored.ExclusiveItems.Select(i => i.Item.ToString()));
            Assert.Equal(shop.ExclusiveDecoItems.Select(i => i.Item.ToString()), restored.ExclusiveDecoItems.Select(i => i.Item.ToString()));
            Assert.Equal(shop.MapPacks.Select(p => (p.MapPackConfig.Slot, p.Price.Amount)), restored.MapPacks.Select(p => (p.MapPackConfig.Slot, p.Price.Amount)));
        }

        [Fact]
        public void BuyPaintSpendsItsPriceAndRefusesWithoutIt()
        {
            var saveGame = provider.SaveGame;
            // With zero coins the paint purchase is refused.
            saveGame.Resources[(int)Resource.Coin] = 0;
            Assert.False(Shop.BuyPaint(Mechanic.Paint3, provider));

            var price = Config.GetShopPaintConfig(Mechanic.Paint3).Price.Amount;
            // With exactly the configured price, the balance returns to 0 and a single Paint3 item
            // of level 1 becomes the only paint owned.
            saveGame.AddResource(Resource.Coin, price);
            Assert.True(Shop.BuyPaint(Mechanic.Paint3, provider));
            Assert.Equal(0, saveGame.Resources[(int)Resource.Coin]);
            var paint = saveGame.Inventory.GetItemsInCategory(MechanicCategory.Paint).Single();
            Assert.Equal((Mechanic.Paint3, 1), (paint.Mechanic, paint.ItemLevel));
        }

        [Fact]
        public void BuyIAPStaysUnpaidAndHidesTheLoadingScreenAgain()
        {
            // A minimal loading screen with the two text fields that BuyIAP writes to, hidden at
            // the start.
            var loading = new GameObject("Loading").AddComponent<CanvasLoadingScreen>();
            loading.TitleTf = new GameObject("Title").AddComponent<TMPro.TextMeshProUGUI>();
            loading.TextTf = new GameObject("Text").AddComponent<TMPro.TextMeshProUGUI>();
            loading.gameObject.SetActive(false);
            int gems = provider.SaveGame.Resources[(int)Resource.Gem];

            // BuyIAP shows the screen at once, with Purchasing.. as the title, before the task
            // completes.
            var task = Shop.BuyIAP(InAppPurchase.Gems1, loading, provider, CancellationToken.None);
            Assert.True(loading.gameObject.activeSelf);
            Assert.Equal("Purchasing..", loading.TitleTf.text);
            // The purchase does not succeed in this environment: the task ends with Success false,
            // hides the screen again and grants no gems and no purchase record.
            Assert.True(Host.RunUntil(() => task.IsCompleted, 10));

            Assert.False(task.Result.Success);
            Assert.False(loading.gameObject.activeSelf);
            Assert.Equal(gems, provider.SaveGame.Resources[(int)Resource.Gem]);
            Assert.Empty(provider.SaveGame.Purchases);
        }

        [Fact]
        public void StarterPacksAreBuiltFromProgressAndDescribed()
        {
            var saveGame = provider.SaveGame;
            // The packs are derived from this progress and from the ability points set below, so
            // both are set before InitStarterPacks.
            saveGame.MaxDifficulty = 2;
            saveGame.MaxRegion = 1;
            // Every ability except the first is maxed, and the Start2 pack's ability points go to
            // that first one.
            foreach (var ability in Config.GetMechanicConfigsForAbilities().Skip(1))
                saveGame.AddAbilityPoints(ability.Mechanic, Config.ABILITY_MAX_POINTS);

            StarterPacks.InitStarterPacks(saveGame);
            var pack = StarterPacks.GetStarterPack(InAppPurchase.Start2);

            // Start2 is expected to hold an Epic item at the save's MaxLevel, 3 ability points,
            // 3000 coins and 150 gems, in the order its ToString lists them.
            Assert.Equal(3, StarterPacks.Packs.Count);
            Assert.Equal(InAppPurchase.Start2, pack.PackConfig.InAppPurchase);
            Assert.Equal(ItemQuality.Epic, pack.Item.ItemQuality);
            Assert.Equal(saveGame.MaxLevel, pack.Item.ItemLevel);
            Assert.Equal(Config.GetMechanicConfigsForAbilities()[0].Mechanic, pack.AbilityPoints.Mechanic);
            Assert.Equal(3, pack.AbilityPoints.Amount);
            Assert.Equal(3000, pack.Resources.Resources[Resource.Coin]);
            Assert.Equal($"StarterPack(Start2): 3000 Coin, 150 Gem, {pack.AbilityPoints.Mechanic} 3, {pack.Item}", pack.ToString());
        }
    }
}
