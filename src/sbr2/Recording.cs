using System;

namespace zenvelin.sbr2
{
    /// <summary>
    /// A recorded race on one level: a time race counts its time, a score race its score.
    /// </summary>
    [Serializable]
    public class Recording
    {
        public enum RecordingType { Time, Score }

        public string Label;
        public RecordingType Type;
        public int Difficulty;
        public int Region;
        public int Level;
        public int TimeInMilliSec;
        public int Score;

        public int GetTimeInMilliSec()
        {
            return TimeInMilliSec;
        }

        /// <summary>
        /// What the recording is ranked by: the time of a time race, else the score.
        /// </summary>
        public int GetValue()
        {
            return Type == RecordingType.Time ? TimeInMilliSec : Score;
        }
    }
}
