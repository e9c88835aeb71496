using DG.Tweening;
using UnityEngine;

namespace zenvelin.sbr2
{
    public static class UtilsTween
    {
        /// <summary>
        /// Moves each object offsetY away from its place and tweens it back over duration, the
        /// first after delay and each next one delayBetween later.
        /// </summary>
        public static Sequence CreateTweenUpWithDelay(GameObject[] objects, float offsetY, float duration, float delay, float delayBetween)
        {
            var sequence = DOTween.Sequence();
            for (int i = 0; i < objects.Length; i++)
            {
                var rect = (RectTransform)objects[i].transform;
                float y = rect.anchoredPosition.y;
                rect.SetAnchoredPosY(y + offsetY);
                sequence.Insert(delay + i * delayBetween, rect.DOAnchorPosY(y, duration));
            }
            return sequence;
        }

        public static void KillIfActive(Tween tween)
        {
            if (tween != null && tween.IsActive())
                tween.Kill();
        }
    }
}
