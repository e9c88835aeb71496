namespace zenvelin.sbr2
{
    /// <summary>
    /// An item that drops from the levels of a difficulty; difficulty 0 drops belong to the starter
    /// kit.
    /// </summary>
    public class ItemDropConfig
    {
        public int Difficulty;
        public Mechanic Mechanic;
        public ItemQuality ItemQuality;

        public ItemDropConfig(int difficulty, Mechanic mechanic, ItemQuality itemQuality)
        {
            Difficulty = difficulty;
            Mechanic = mechanic;
            ItemQuality = itemQuality;
        }
    }
}
