/*
 * Base HUD for in-game controls that forwards every key, pointer and touch event to the Game given
 * through SetGame. SetGame must therefore be called before input arrives. The class also toggles
 * the waiting-to-race prompts and offers an overridable hook for action progress.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace zenvelin.sbr2
{
	public class UiGameControls : UiBaseForMatrix<UiStack>
	{
		public GameControlScheme[] ControlSchemes;

		protected Game game;
		public void SetGame(Game game)
		{
			this.game = game;
		}

		public RuntimeDataProvider RuntimeDataProvider;

		public GameObject WaitingToRaceCtn;
		public GameObject WaitingToRaceTurnedCtn;

		public override bool OnKeyDown(KeyCode key)
		{
			return game.OnKeyDown(key);
		}

		public override bool OnKeyUp(KeyCode key)
		{
			return game.OnKeyUp(key);
		}

		public override bool OnPointerClick(GameObject target)
		{
			return game.OnPointerClick(target);
		}

		public override bool OnPointerDown(GameObject target)
		{
			return game.OnPointerDown(target);
		}

		public override bool OnPointerUp(GameObject target)
		{
			return game.OnPointerUp(target);
		}

		public override bool OnTouchStart(GameObject target)
		{
			return game.OnTouchStart(target);
		}

		public override bool OnTouchEnd(GameObject target)
		{
			return game.OnTouchEnd(target);
		}

		protected Canvas canvas;
		public Canvas Canvas
		{
			get
			{
				if (canvas == null)
				{
					canvas = GetComponent<Canvas>();
				}
				return canvas;
			}
		}

		public void SetWaitingToRace(bool isWaiting, bool isBikeTurned)
		{
			// While waiting, exactly one prompt shows, chosen by whether the bike is turned.
			// Otherwise both are hidden.
			if (isWaiting)
			{
				WaitingToRaceCtn.SetActive(!isBikeTurned);
				WaitingToRaceTurnedCtn.SetActive(isBikeTurned);
			}
			else
			{
				WaitingToRaceCtn.SetActive(false);
				WaitingToRaceTurnedCtn.SetActive(false);
			}
		}

		/// <summary>
		/// Empty by default, so action progress is only displayed by subclasses that override it.
		/// </summary>
		public virtual void UpdateActionProgress(Mechanic mechanic, float progress)
		{
			// to be overridden
		}
	}
}
