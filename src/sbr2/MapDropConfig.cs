namespace zenvelin.sbr2
{
    /// <summary>
    /// Which level a dropped or bought map opens, each part with the range it also covers.
    /// </summary>
    public class MapDropConfig
    {
        public int Difficulty;
        public int DifficultyRange;
        public int Region;
        public int RegionRange;
        public int Level;
        public int LevelRange;
        public ItemQuality ItemQuality;

        public MapDropConfig(int difficulty, int difficultyRange, int region, int regionRange, int level, int levelRange, ItemQuality itemQuality)
        {
            Difficulty = difficulty;
            DifficultyRange = difficultyRange;
            Region = region;
            RegionRange = regionRange;
            Level = level;
            LevelRange = levelRange;
            ItemQuality = itemQuality;
        }
    }
}
