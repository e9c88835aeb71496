using System;

namespace zenvelin.sbr2
{
    /// <summary>
    /// Identifies a level by difficulty, region and level number.
    /// </summary>
    [Serializable]
    public class LevelConfig
    {
        public int Difficulty;
        public int Region;
        public int Level;

        public LevelConfig(int difficulty, int region, int level)
        {
            Difficulty = difficulty;
            Region = region;
            Level = level;
        }
    }
}
