/*
 * Delegate type called with the LevelConfig of the level to start.
 */
using UnityEngine;

namespace zenvelin.sbr2
{
    public delegate void OnLevelStartRequested(LevelConfig levelconfig);
}
