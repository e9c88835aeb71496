/*
 * Shows rocket icons in a HUD, with one slot per rocket up to a maximum. Slots that are not
 * currently available are faded.
 */
using UnityEngine;
using UnityEngine.UI;

namespace zenvelin.sbr2
{
	public class RocketCanvas : MonoBehaviour
	{
		public Image[] rockets;

		public void SetActive(bool active)
		{
			gameObject.SetActive(active);
		}

		public void SetMaxNumOfRockets(int max)
		{
			for (int i = 0; i < rockets.Length; i++)
			{
				rockets[i].gameObject.SetActive(i < max);
			}
		}

		public void SetNumOfRockets(int numOfrockets)
		{
			for (int i = 0; i < rockets.Length; i++)
			{
				// The first numOfrockets icons are fully opaque and the rest drop to 20% alpha.
				// For example, a count of 1 with three visible icons leaves icons 1 and 2 faded.
				if (i < numOfrockets)
				{
					rockets[i].SetColorAlpha(1f);
				}
				else
				{
					rockets[i].SetColorAlpha(0.2f);
				}
			}
		}
    }
}
