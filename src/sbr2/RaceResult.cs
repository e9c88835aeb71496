/*
 * Plain data object recording whether a race succeeded and which difficulty, region or level it
 * unlocked.
 */
using UnityEngine;

namespace zenvelin.sbr2
{
	/// <summary>
	/// Contains the result of a race.
	/// </summary>
	public class RaceResult
	{
		public bool Success;
		
		public bool DidUnlockNewDifficulty;
		public bool DidUnlockNewRegion;
		public bool DidUnlockNewLevel;

		public int UnlockedDiffculty;
		public int UnlockedRegion;
		public int UnlockedLevel;

		public LevelConfig LevelConfig;

		/// <summary>
		/// Sets only the outcome and the level. The unlock flags stay false and their indices stay
		/// 0 until they are assigned afterwards.
		/// </summary>
		public RaceResult(bool success, LevelConfig levelConfig)
		{
			Success = success;
			LevelConfig = levelConfig;
		}
    }
}
