/*
 * Drives a jetpack HUD element that can be shown or hidden. It moves and scales between a normal
 * and a lowered layout, and fades between a used and an unused alpha.
 */
using UnityEngine;
using DG.Tweening;

namespace zenvelin.sbr2
{
	public class JetpackCanvas : MonoBehaviour
	{
		public GameObject container;

		public float NormalYPos;
		public float LoweredYPos;

		public float NormalScale;
		public float LoweredScale;

		public float NormalAlpha;

		public float UnusedAlpha;

		protected CanvasGroup containerCanvasGroup;

		void Awake()
		{
			// Cached once here for SetIsBeingUsed. The container must therefore carry a
			// CanvasGroup, and Awake must run before that method is called.
			containerCanvasGroup = container.GetComponent<CanvasGroup>();
		}

		public void SetActive(bool active)
		{
			gameObject.SetActive(active);
		}

		public void SetLoweredPosition(bool lowered)
		{
			container.transform.SetAnchoredPosY(lowered ? LoweredYPos : NormalYPos);
			container.transform.SetLocalScaleUniform(lowered ? LoweredScale : NormalScale);
		}

		public void SetIsBeingUsed(bool isUsed)
		{
			containerCanvasGroup.alpha = isUsed ? NormalAlpha : UnusedAlpha;
		}
	}
}
