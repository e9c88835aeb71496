namespace zenvelin.sbr2
{
    /// <summary>
    /// One possible offer for a slot of the refreshing shop; a null mechanic means any item.
    /// </summary>
    public class RefreshingShopItemConfig
    {
        public int Slot;
        public Mechanic? Mechanic;
        public ItemQuality ItemQuality;
        public float LikelyhoodOfAppearance;

        public RefreshingShopItemConfig(int slot, Mechanic? mechanic, ItemQuality itemQuality, float likelyhoodOfAppearance)
        {
            Slot = slot;
            Mechanic = mechanic;
            ItemQuality = itemQuality;
            LikelyhoodOfAppearance = likelyhoodOfAppearance;
        }
    }
}
