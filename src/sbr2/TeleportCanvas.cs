/*
 * Shows teleport icons in the HUD. SetMaxNumOfTeleports decides how many slots are visible, and
 * SetNumOfTeleports fades the slots beyond the current count to 20% alpha. SetLoweredPosition
 * moves every icon between two anchored heights.
 */
using UnityEngine;
using UnityEngine.UI;

namespace zenvelin.sbr2
{
	public class TeleportCanvas : MonoBehaviour
	{
		public float NormalYPos = -190f;
		public float LoweredYPos = -320f;

		public Image[] items;

		public void SetActive(bool active)
		{
			gameObject.SetActive(active);
		}

		public void SetMaxNumOfTeleports(int max)
		{
			for (int i = 0; i < items.Length; i++)
			{
				items[i].gameObject.SetActive(i < max);
			}
		}

		public void SetNumOfTeleports(int numOfItems)
		{
			for (int i = 0; i < items.Length; i++)
			{
				if (i < numOfItems)
				{
					items[i].SetColorAlpha(1f);
				}
				else
				{
					items[i].SetColorAlpha(0.2f);
				}
			}
		}

		public void SetLoweredPosition(bool lowered)
		{
			for (int i = 0; i < items.Length; i++)
			{
				// Each icon is moved on its own, so every item gets the same Y: -320 when lowered
				// and -190 otherwise, by default.
				items[i].transform.SetAnchoredPosY(lowered ? LoweredYPos : NormalYPos);
			}
		}
    }
}
