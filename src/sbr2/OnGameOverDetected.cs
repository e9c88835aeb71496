/*
 * Delegate type handed the Collider2D involved in a detected game over.
 */
using UnityEngine;

namespace zenvelin.sbr2
{
    public delegate void OnGameOverDetected(Collider2D other);
}
