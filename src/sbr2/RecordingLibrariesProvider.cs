using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace zenvelin.sbr2
{
    /// <summary>
    /// Holds the recording libraries; Presets are the recordings that ship with the game.
    /// </summary>
    [CreateAssetMenu(fileName = "RecordingLibrariesProvider", menuName = "ScriptableObjects/RecordingLibrariesProvider", order = 1)]
    public class RecordingLibrariesProvider : ScriptableObject
    {
        /// <summary>
        /// The presets: time races of the alpha's level, 1-0-5.
        /// </summary>
        public RecordingLibraries Libs = new RecordingLibraries { Presets = { Recordings = {
            new Recording { Label = "Bronze", Type = Recording.RecordingType.Time, Difficulty = 1, Region = 0, Level = 5, TimeInMilliSec = 60000 },
            new Recording { Label = "Silver", Type = Recording.RecordingType.Time, Difficulty = 1, Region = 0, Level = 5, TimeInMilliSec = 50000 },
            new Recording { Label = "Gold", Type = Recording.RecordingType.Time, Difficulty = 1, Region = 0, Level = 5, TimeInMilliSec = 42000 },
        } } };
    }

    [Serializable]
    public class RecordingLibraries
    {
        public RecordingLibrary Presets = new RecordingLibrary();
    }

    [Serializable]
    public class RecordingLibrary
    {
        public List<Recording> Recordings = new List<Recording>();

        /// <summary>
        /// The recording of that level whose time is closest to refTime, in seconds, or null if the
        /// level has none.
        /// </summary>
        public Recording GetRecordingClosestToRefTime(int difficulty, int region, int level, int refTime)
        {
            return Recordings.Where(r => r.Difficulty == difficulty && r.Region == region && r.Level == level)
                             .OrderBy(r => Math.Abs(r.GetTimeInMilliSec() - refTime * 1000L))
                             .FirstOrDefault();
        }
    }
}
