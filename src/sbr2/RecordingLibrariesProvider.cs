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
        public RecordingLibraries Libs = new RecordingLibraries();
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
        /// The recording of that level whose time is closest to refTime, or null if the level has
        /// none.
        /// </summary>
        public Recording GetRecordingClosestToRefTime(int difficulty, int region, int level, int refTime)
        {
            return Recordings.Where(r => r.Difficulty == difficulty && r.Region == region && r.Level == level)
                             .OrderBy(r => Math.Abs((long)r.GetTimeInMilliSec() - refTime))
                             .FirstOrDefault();
        }
    }
}
