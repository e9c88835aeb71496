/*
 * Covers saving and loading the SaveGame through SaveGameProvider files under DataPath, resetting
 * a SaveGame with and without starting defaults, and storing the UserAnchor identity both on disk
 * and in prefs. A second provider with the same FileName reads back what the first one persisted,
 * and each round trip is checked that way.
 */
using System.IO;
using UnityEngine;
using Xunit;
using zenvelin.sbr2;

namespace Tests
{
    public class SaveGameTests : StandInTest
    {
        /// <summary>
        /// FileName is assigned before anything reads SaveGame, so loading and persisting use this
        /// name.
        /// </summary>
        static SaveGameProvider NewProvider(string fileName = "save.json")
        {
            var provider = ScriptableObject.CreateInstance<SaveGameProvider>();
            provider.FileName = fileName;
            return provider;
        }

        [Fact]
        public void PersistedSaveGameIsReadBackByANewProvider()
        {
            var provider = NewProvider();
            var saveGame = provider.SaveGame;
            // Values of several kinds are changed, so the round trip covers a resource, a flag, a
            // Vector4 and an equipped item.
            saveGame.AddResource(Resource.Shard, 7);
            saveGame.UseGravityInvertedControls = true;
            saveGame.TouchAction1 = new Vector4(1, 2, 3, 4);
            var jump = ItemFactory.Instance.CreateItem(Mechanic.Jump, ItemQuality.Rare, 1, 0, 1);
            saveGame.Inventory.AddNewItem(jump);
            saveGame.Inventory.SetItemInSlot(SlotCategory.Action2, jump);
            Assert.True(provider.Persist());

            var loaded = NewProvider().SaveGame;
            Assert.Equal(7, loaded.Resources[(int)Resource.Shard]);
            // Coins were not touched, so the loaded count only has to match the original.
            Assert.Equal(saveGame.Resources[(int)Resource.Coin], loaded.Resources[(int)Resource.Coin]);
            Assert.True(loaded.UseGravityInvertedControls);
            Assert.Equal(4f, loaded.TouchAction1.w);
            Assert.Equal(Mechanic.Jump, loaded.Inventory.GetMechanicInSlot(SlotCategory.Action2));
            Assert.Equal(saveGame.Inventory.CountItems(), loaded.Inventory.CountItems());
        }

        [Fact]
        public void WithoutAFileTheGameStartsWithDefaultsAndCreateNewAndDeleteLeaveTheFileAsTheySay()
        {
            var provider = NewProvider();
            // With no file, SaveGame starts from defaults: 500 coins and the starter controls.
            Assert.Equal(500, provider.SaveGame.Resources[(int)Resource.Coin]);
            Assert.Equal(Mechanic.SpeedLeft, provider.SaveGame.Inventory.GetMechanicInSlot(SlotCategory.Control0));
            provider.SaveGame.AddResource(Resource.Coin, 1);
            provider.Persist();
            var path = Path.Combine(DataPath, "save.json");
            var written = File.ReadAllText(path);

            // CreateNew replaces the game in memory with a blank one (0 coins, no items) but
            // leaves the written file exactly as it was.
            provider.CreateNew();
            Assert.Equal(0, provider.SaveGame.Resources[(int)Resource.Coin]);
            Assert.False(provider.SaveGame.Inventory.HasItems());
            Assert.Equal(written, File.ReadAllText(path));

            // Delete removes the file, and the provider then shows the defaults again, with 500
            // coins.
            Assert.True(provider.Delete());
            Assert.False(File.Exists(path));
            Assert.Equal(500, provider.SaveGame.Resources[(int)Resource.Coin]);
        }

        [Fact]
        public void PersistAfterCreateNewWritesTheNewGameUnderTheFileName()
        {
            // CreateNew starts at 0 coins, so reading 42 back shows that the second Persist wrote
            // the new game under the same a.json.
            var provider = NewProvider("a.json");
            Assert.True(provider.Persist());
            provider.CreateNew();
            provider.SaveGame.AddResource(Resource.Coin, 42);

            Assert.True(provider.Persist());
            Assert.Equal(42, NewProvider("a.json").SaveGame.Resources[(int)Resource.Coin]);
        }

        [Fact]
        public void ResetClearsTheGameAndResetWithDefaultsAlsoGivesTheStart()
        {
            var saveGame = NewProvider().SaveGame;
            saveGame.AddResource(Resource.Gem, 99);
            saveGame.Purchases.Add(InAppPurchase.Gems2);
            saveGame.MaxLevel = 4;

            // Reset without arguments clears everything: all resources 0, no purchases, MaxLevel
            // back to 1 and an empty inventory.
            saveGame.Reset();
            Assert.All(saveGame.Resources, amount => Assert.Equal(0, amount));
            Assert.Empty(saveGame.Purchases);
            Assert.Equal(1, saveGame.MaxLevel);
            Assert.False(saveGame.Inventory.HasItems());

            // Reset(true) also grants the starting kit: 500 coins, 20 gems and the control items.
            saveGame.Reset(true);
            Assert.Equal(500, saveGame.Resources[(int)Resource.Coin]);
            Assert.Equal(20, saveGame.Resources[(int)Resource.Gem]);
            Assert.True(saveGame.Inventory.HasMechanic(Mechanic.SpeedRight));
        }

        [Fact]
        public void AnchorIsSavedToDiskAndPrefsAndResetDeletesBoth()
        {
            // A new provider starts with an invalid anchor; setting UniqueId and PlayerKey and
            // saving makes it valid.
            var provider = ScriptableObject.CreateInstance<UserAnchorProvider>();
            Assert.False(provider.UserAnchor.IsValid());
            provider.UserAnchor.UniqueId = "id-1";
            provider.UserAnchor.PlayerKey = "key-1";
            Assert.True(provider.DoSave());

            var fromDisk = ScriptableObject.CreateInstance<UserAnchorProvider>().UserAnchor;
            // ToString joins the two fields with a comma.
            Assert.Equal("id-1,key-1", fromDisk.ToString());

            // With the file gone, a new provider still recovers the anchor from prefs; the debug
            // string shows an empty disk copy next to the prefs copy.
            File.Delete(UserAnchor.GetPersistentFilePath());
            var fromPrefs = ScriptableObject.CreateInstance<UserAnchorProvider>().UserAnchor;
            Assert.True(fromPrefs.IsValid());
            Assert.Equal("disk: ,\nprefs: id-1,key-1", ScriptableObject.CreateInstance<UserAnchor>().ToStringDebug());

            provider.DoSave();
            // DoReset(true) invalidates the anchor in memory and removes both the file and the
            // prefs copy, so a new provider finds nothing.
            provider.DoReset(true);
            Assert.False(provider.UserAnchor.IsValid());
            Assert.False(File.Exists(UserAnchor.GetPersistentFilePath()));
            Assert.False(ScriptableObject.CreateInstance<UserAnchorProvider>().UserAnchor.IsValid());
        }
    }
}
