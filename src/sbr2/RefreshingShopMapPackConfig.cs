using System;

namespace zenvelin.sbr2
{
    /// <summary>
    /// One possible map pack for a slot of the refreshing shop: how many maps it holds below and
    /// above the player's progress.
    /// </summary>
    [Serializable]
    public class RefreshingShopMapPackConfig
    {
        public int Slot;
        public ItemQuality ItemQuality;
        public float LikelyhoodOfAppearance;
        public int MapsBefore;
        public int MapsAfter;

        public RefreshingShopMapPackConfig(int slot, ItemQuality itemQuality, float likelyhoodOfAppearance, int mapsBefore, int mapsAfter)
        {
            Slot = slot;
            ItemQuality = itemQuality;
            LikelyhoodOfAppearance = likelyhoodOfAppearance;
            MapsBefore = mapsBefore;
            MapsAfter = mapsAfter;
        }
    }
}
