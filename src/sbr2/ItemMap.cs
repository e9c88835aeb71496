/*
 * Copies a map drop's target level, its three ranges and its quality into a serializable item, and
 * tests whether a level lies within them.
 */
using System;

namespace zenvelin.sbr2
{
    /// <summary>
    /// The level a map item opens; the ranges widen it to neighbouring difficulties, regions and
    /// levels.
    /// </summary>
    [Serializable]
    public class ItemMap
    {
        public int Difficulty;
        public int DifficultyRange;
        public int Region;
        public int RegionRange;
        public int Level;
        public int LevelRange;
        public ItemQuality ItemQuality;

        public ItemMap(MapDropConfig config)
        {
            Difficulty = config.Difficulty;
            DifficultyRange = config.DifficultyRange;
            Region = config.Region;
            RegionRange = config.RegionRange;
            Level = config.Level;
            LevelRange = config.LevelRange;
            ItemQuality = config.ItemQuality;
        }

        /// <summary>
        /// Each part must lie within its range on both sides, inclusive: Level 5 with LevelRange 1
        /// matches levels 4, 5 and 6, and a range of 0 matches only the exact value.
        /// </summary>
        public bool Matches(int difficulty, int region, int level)
        {
            return Math.Abs(difficulty - Difficulty) <= DifficultyRange
                && Math.Abs(region - Region) <= RegionRange
                && Math.Abs(level - Level) <= LevelRange;
        }

        /// <summary>
        /// Ranges are left out: difficulty-region-level, then the quality in parentheses.
        /// </summary>
        public override string ToString()
        {
            return Difficulty + "-" + Region + "-" + Level + " (" + ItemQuality + ")";
        }
    }
}
