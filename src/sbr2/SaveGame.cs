using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace zenvelin.sbr2
{
    /// <summary>
    /// The player's game: resources, purchases, ability points, progress, inventory and settings.
    /// Stored with JsonUtility as a file under persistentDataPath and uploaded to the server. The
    /// live inventory is not serializable, so its InventoryData is what gets saved, and a new live
    /// inventory is built from it after loading.
    /// </summary>
    [CreateAssetMenu(fileName = "SaveGame", menuName = "ScriptableObjects/SaveGame", order = 1)]
    public class SaveGame : ScriptableObject, ISerializationCallbackReceiver
    {
        /// <summary>
        /// Indexed by (int)Resource.
        /// </summary>
        public int[] Resources = new int[Utils.EnumMaxValue(typeof(Resource)) + 1];
        public List<InAppPurchase> Purchases = new List<InAppPurchase>();
        public List<AbilityAmount> AbilityPoints = new List<AbilityAmount>();

        public int MaxDifficulty = 1;
        public int MaxRegion = 0;
        public int MaxLevel = 1;

        /// <summary>
        /// Counts the syncs with the server; the upload sends it.
        /// </summary>
        public int Increment;

        public InventoryData InventoryData = new InventoryData();

        public bool UseGravityInvertedControls;
        public bool ShowBuildInfo = true;

        public bool AlphaFeedbackGiven;
        public int AlphaDemoBestTimeInMilliSec = int.MaxValue;
        public int AlphaDemoBallsBeaten;

        /// <summary>
        /// Saved touch button rects: x and y the anchored position, z and w the size.
        /// </summary>
        public Vector4 TouchSpeedLeft;
        public Vector4 TouchSpeedRight;
        public Vector4 TouchTiltLeft;
        public Vector4 TouchTiltRight;
        public Vector4 TouchAction0;
        public Vector4 TouchAction1;
        public Vector4 TouchAction2;

        [NonSerialized]
        protected Inventory inventory;
        /// <summary>
        /// Shared by every instance, so a game made new (CreateInstance, as the provider's
        /// CreateNew does) saves under the file name the game was last loaded from.
        /// </summary>
        protected static string loadedFileName;
        [NonSerialized]
        protected bool initialized;

        public bool Initialized { get { return initialized; } }

        public Inventory Inventory
        {
            get
            {
                if (inventory == null)
                    inventory = new Inventory(InventoryData ?? new InventoryData());
                return inventory;
            }
        }

        public void LinkInventory(Inventory inventory)
        {
            this.inventory = inventory;
        }

        public void Init()
        {
            Reset(setStartingDefaults: true);
            initialized = true;
        }

        /// <summary>
        /// Clears resources, purchases, ability points, progress, inventory and settings. With
        /// starting defaults the starting resources and the starter kit are added.
        /// </summary>
        public void Reset(bool setStartingDefaults = false)
        {
            Resources = new int[Utils.EnumMaxValue(typeof(Resource)) + 1];
            Purchases = new List<InAppPurchase>();
            AbilityPoints = new List<AbilityAmount>();
            MaxDifficulty = 1;
            MaxRegion = 0;
            MaxLevel = 1;
            UseGravityInvertedControls = false;
            ShowBuildInfo = true;
            AlphaFeedbackGiven = false;
            AlphaDemoBestTimeInMilliSec = int.MaxValue;
            AlphaDemoBallsBeaten = 0;
            TouchSpeedLeft = TouchSpeedRight = TouchTiltLeft = TouchTiltRight = TouchAction0 = TouchAction1 = TouchAction2 = new Vector4();

            inventory = new Inventory(new InventoryData());
            if (setStartingDefaults)
            {
                foreach (var resource in Config.StartingResources)
                    AddResource(resource.Resource, resource.Amount);
                inventory.Reset(ItemFactory.Instance);
            }
            InventoryData = inventory.GetSerializableData();
        }

        public void AddToIncrement(int amount)
        {
            Increment += amount;
        }

        protected static string getPath(string fileName)
        {
            return Path.Combine(Application.persistentDataPath, fileName);
        }

        /// <summary>
        /// Loads the file; without one the game gets its starting defaults.
        /// </summary>
        public void Load(string fileName)
        {
            loadedFileName = fileName;
            Reset(setStartingDefaults: true);
            var path = getPath(fileName);
            if (File.Exists(path))
            {
                JsonUtility.FromJsonOverwrite(File.ReadAllText(path), this);
            }
            initialized = true;
        }

        /// <summary>
        /// A null fileName saves under the name the game was last loaded from. Nothing is written unless toDisk.
        /// </summary>
        public bool Save(string fileName, bool prettyPrint, bool toDisk)
        {
            if (!toDisk)
                return true;

            try
            {
                File.WriteAllText(getPath(fileName ?? loadedFileName), JsonUtility.ToJson(this, prettyPrint));
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError("SaveGame.Save() failed: " + e.Message);
            }
            return false;
        }

        public bool DeleteFromDisk(string fileName)
        {
            try
            {
                var path = getPath(fileName);
                if (File.Exists(path))
                    File.Delete(path);
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError("SaveGame.DeleteFromDisk() failed: " + e.Message);
            }
            return false;
        }

        public void OnBeforeSerialize()
        {
            if (inventory != null)
                InventoryData = inventory.GetSerializableData();
        }

        public void OnAfterDeserialize()
        {
            inventory = new Inventory(InventoryData ?? new InventoryData());
        }

        // Resources

        public bool HasResource(Resource resource, int amount)
        {
            return Resources[(int)resource] >= amount;
        }

        public bool HasResource(ResourceAmount amount)
        {
            return HasResource(amount.Resource, amount.Amount);
        }

        public bool HasResources(ResourceBundle bundle)
        {
            return bundle.Resources.All(r => HasResource(r.Key, r.Value));
        }

        public void SpendResource(Resource resource, int amount)
        {
            Resources[(int)resource] -= amount;
        }

        public void SpendResource(ResourceAmount amount)
        {
            SpendResource(amount.Resource, amount.Amount);
        }

        public void AddResource(Resource resource, int amount)
        {
            Resources[(int)resource] += amount;
        }

        public void AddResources(ResourceBundle bundle)
        {
            foreach (var resource in bundle.Resources)
                AddResource(resource.Key, resource.Value);
        }

        // Abilities

        public void AddAbilityPoints(Mechanic mechanic, int amount)
        {
            var points = AbilityPoints.FirstOrDefault(a => a.Mechanic == mechanic);
            if (points == null)
                AbilityPoints.Add(new AbilityAmount(mechanic, amount));
            else
                points.Amount += amount;
        }

        public int GetAbilityPoints(Mechanic mechanic)
        {
            var points = AbilityPoints.FirstOrDefault(a => a.Mechanic == mechanic);
            return points == null ? 0 : points.Amount;
        }
    }
}
