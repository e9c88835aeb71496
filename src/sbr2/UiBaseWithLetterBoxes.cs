/*
 * Turns the linked letter boxes on whenever this screen is enabled and off when it is disabled.
 * Overrides must call base to keep that behaviour.
 */
using UnityEngine;
using DG.Tweening;

namespace zenvelin.sbr2
{
	public class UiBaseWithLetterBoxes : UiBaseForMatrix<UiStack>
	{
		public UiLetterBoxes LetterBoxes;

		public virtual void OnEnable()
		{
			SetLetterBoxActive(true);
		}
		public virtual void OnDisable()
		{
			SetLetterBoxActive(false);
		}

		public void SetLetterBoxActive(bool active)
		{
			LetterBoxes.SetActive(active);
		}
	}
}
