/*
 * Crash screen shown over the game. Enabling it resets the buttons to their recorded layout and
 * tweens them in, while disabling it kills the tween and resets them again. Each button routes
 * through onAction, which hides the screen and asks Game to restart, start the time machine or
 * open the menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

namespace zenvelin.sbr2
{
	public class UiGameCrashed : UiBaseWithLetterBoxes
	{
		protected Game game;

		public GameObject[] Buttons;
		public GameObject TimeMachineBtnLayoutElement; // Needs to be deactivated when TimeMachine is removed.

		protected Sequence showButtonsSequence;
		protected List<ITransformMemoryWithTarget> buttonTransformMemories;

		protected enum Action
		{
			OpenMenu,
			StartFromBeginning,
			StartFromCheckpoint,
			StartTimeMachine
		}

		public override UiStack GetUiStack()
		{
			return UiStack.GameOverlay;
		}

		public void SetTimeMachineBtnActive(bool active)
		{
			TimeMachineBtnLayoutElement.SetActive(active);
		}

		protected void Awake()
		{
			// Game is located once, across all loaded scenes, and every action in onAction calls
			// it.
			game = global::Utils.FindObjectInAllLoadedScenes<Game>(true);

			// Records the buttons' starting transforms so that any tween can be undone back to
			// this layout.
			buttonTransformMemories = TransformMemoryWithTarget.CreateFrom(Buttons);
		}
		
		public override void OnEnable()
		{
			// Restoring first means every show starts from the recorded layout, even after an
			// interrupted earlier tween.
			TransformMemoryWithTarget.Apply(buttonTransformMemories);
			showButtonsSequence = UtilsTween.CreateTweenUpWithDelay(Buttons, -300, 0.3f, 0.7f, 0.05f);
			// If the sequence is killed midway, this puts the buttons back rather than leaving
			// them offset.
			showButtonsSequence.onKill += ()=> { TransformMemoryWithTarget.Apply(buttonTransformMemories); };
			showButtonsSequence.PlayForward();
			// Called last, so the letter boxes turn on only after the tween is set up.
			base.OnEnable();
		}

		public override void OnDisable()
		{
			UtilsTween.KillIfActive(showButtonsSequence);
			TransformMemoryWithTarget.Apply(buttonTransformMemories);
			base.OnDisable();
		}

		public override bool OnKeyUp(KeyCode key)
		{
			if (UtilsInput.IsBackKey(key))
			{
				onAction(Action.OpenMenu);
				return true;
			}
			return false;
		}

		public override bool OnPointerClick(GameObject target)
		{
			// The first matching substring wins, so "Menu" is checked only after the restart and
			// time machine names.
			if (target.name.Contains("RestartFromBeginning"))
			{
				onAction(Action.StartFromBeginning);
				return true;
			}
			else if (target.name.Contains("RestartFromCheckpoint"))
			{
				onAction(Action.StartFromCheckpoint);
				return true;
			}
			else if (target.name.Contains("TimeMachine"))
			{
				onAction(Action.StartTimeMachine);
				return true;
			}
			else if (target.name.Contains("Menu"))
			{
				onAction(Action.OpenMenu);
				return true;
			}
			return false;
		}

		protected void onAction(Action action)
		{
			switch (action)
			{
				case Action.StartFromBeginning:
					SetActiveAndInput(false);
					game.RequestRestart(startFromCheckpoint: false);
					break;
				case Action.StartFromCheckpoint:
					SetActiveAndInput(false);
					game.RequestRestart(startFromCheckpoint: true);
					break;
				case Action.StartTimeMachine:
					SetActiveAndInput(false);
					game.RequestStartTimeMachine();
					break;
				case Action.OpenMenu:
					SetActiveAndInput(false);
					// Passes GameState.Crashed as the state to return to when the menu closes.
					game.RequestMenu(UiTabBar.TabId.LastOpened, backToGameOnClose: true, backToGameOnCloseState: Game.GameState.Crashed);
					break;
				default:
					Debug.LogError("Unknown Action in UiGameRestartChoice!");
					break;
			}
		}
	}
}
