/*
 * Challenge picker screen that ticks checkboxes from saved progress and records the challenge the
 * player picks. Key and pointer input funnel through OnPointerClick into OnPointerClickByName,
 * which maps button names to a Challenge. onAction then stores that choice in
 * RuntimeDataProvider.Data and closes the screen. Show picks one of three container layouts before
 * opening.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

namespace zenvelin.sbr2
{
	public class UiGameChallenges : UiBaseForMatrix<UiStack>
	{
		public enum Challenge
		{
			NoChallenge,
			Race1,
			RaceAll,
			Balls1,
			Balls2,
			Balls3,
		}

		public RuntimeDataProvider RuntimeDataProvider;
		public RecordingLibrariesProvider RecordingLibrariesProvider;
		public SaveGameProvider SaveGameProvider;

		public UiCheckbox FeedbackCbx;
		public UiCheckbox HiddenItemsCbx;
		public UiCheckbox Race1Cbx;
		public UiCheckbox RaceAllCbx;
		public UiCheckbox Balls1Cbx;
		public UiCheckbox Balls2Cbx;
		public UiCheckbox Balls3Cbx;

		public GameObject AllDone;
		public GameObject StartCtn;
		public GameObject EndCtn;
		public GameObject EndFirstCompletionCtn;
		public GameObject ChallengesScrollView;

		protected Game game;
		/// <summary>
		/// Looked up by the "game" tag on first access and then cached. The lookup is repeated
		/// whenever the cached value is still null.
		/// </summary>
		public Game Game
		{
			get
			{
				if (game == null)
				{
					game = global::Utils.FindObjectWithTag<Game>("game");
				}
				return game;
			}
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

		public override UiStack GetUiStack()
		{
			return UiStack.Modal;
		}

		public override void OnInputEnabled()
		{
			base.OnInputEnabled();
			// Re-runs the selection helper's OnEnable by hand each time input is turned on, not
			// only when its object becomes enabled.
			GetComponent<UiSelectionHelperControlAware>().OnEnable();
		}
		
		/// <summary>
		/// Mode 0 shows the start container, 1 the end container and 2 the first-completion
		/// container. The scroll view appears for 0 and 1 only, and any other value hides all four.
		/// </summary>
		public void Show(int mode)
		{
			StartCtn.SetActive(mode == 0);
			EndCtn.SetActive(mode == 1);
			EndFirstCompletionCtn.SetActive(mode == 2);

			ChallengesScrollView.gameObject.SetActive(mode == 0 || mode == 1);

			SetActiveAndInput(true);
		}

		protected void OnEnable()
		{
			FeedbackCbx.Checked = SaveGameProvider.SaveGame.AlphaFeedbackGiven;
			HiddenItemsCbx.Checked = SaveGameProvider.SaveGame.Inventory.HasMechanic(Mechanic.Boost) && SaveGameProvider.SaveGame.Inventory.HasMechanic(Mechanic.Jump);

			// The race boxes are only updated when presets contain recordings; otherwise they keep
			// their previous state. A box is ticked when the saved best time is at or below the
			// selected preset recording's time.
			if (RecordingLibrariesProvider.Libs.Presets.Recordings.Count > 0)
			{
				Race1Cbx.Checked = SaveGameProvider.SaveGame.AlphaDemoBestTimeInMilliSec <= RecordingLibrariesProvider.Libs.Presets.GetRecordingClosestToRefTime(1, 0, 5, 999).GetTimeInMilliSec();
				RaceAllCbx.Checked = SaveGameProvider.SaveGame.AlphaDemoBestTimeInMilliSec <= RecordingLibrariesProvider.Libs.Presets.GetRecordingClosestToRefTime(1, 0, 5, 0).GetTimeInMilliSec();
			}

			// The thresholds are cumulative: for example, 2 balls beaten ticks Balls1 and Balls2
			// but not Balls3.
			Balls1Cbx.Checked = SaveGameProvider.SaveGame.AlphaDemoBallsBeaten >= 1;
			Balls2Cbx.Checked = SaveGameProvider.SaveGame.AlphaDemoBallsBeaten >= 2;
			Balls3Cbx.Checked = SaveGameProvider.SaveGame.AlphaDemoBallsBeaten >= 3;

			if (FeedbackCbx.Checked && HiddenItemsCbx.Checked && Race1Cbx.Checked && RaceAllCbx.Checked && Balls1Cbx.Checked)
			{
				AllDone.SetActive(true);
			}
		}

		protected void Update()
		{
		}

		public override bool OnKeyUp(KeyCode key)
		{
			if (UtilsInput.IsBackKey(key))
			{
				onAction(Challenge.NoChallenge);
				return true;
			}

			// click all challeneg buttons
			if(UtilsInput.IsConfirmKey(key) && UnityEngine.EventSystems.EventSystem.current != null && UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null && !UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponent<UnityEngine.EventSystems.EventTrigger>() && OnPointerClick(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject))
			{
				return true;
			}

			return false;
		}

		public override bool OnPointerClick(GameObject target)
		{
			// Clicks outside this screen's hierarchy are ignored. An active feedback/newsletter
			// panel inside the screen gets the click first, and button names are matched only if
			// it declines.
			if (target.transform.IsChildOf(transform))
			{
				var feedbackNewsletter = GetComponentInChildren<UiFeedbackNewsletter>(false);
				if (feedbackNewsletter != null && feedbackNewsletter.gameObject.activeSelf && feedbackNewsletter.OnPointerClick(target))
				{
					return true;
				}

				return OnPointerClickByName(target.name);
			}

			return false;
		}

		protected bool OnPointerClickByName(string btnName)
		{
			// Matching uses Contains, and the first branch that fits wins. StartBtn maps to
			// NoChallenge, the same result as the back key.
			if (btnName.Contains("ChallengeBtn Race1"))
			{
				onAction(Challenge.Race1);
				return true;
			}
			else if (btnName.Contains("ChallengeBtn RaceAll"))
			{
				onAction(Challenge.RaceAll);
				return true;
			}
			else if (btnName.Contains("ChallengeBtn 1Ball"))
			{
				onAction(Challenge.Balls1);
				return true;
			}
			else if (btnName.Contains("ChallengeBtn 2Balls"))
			{
				onAction(Challenge.Balls2);
				return true;
			}
			else if (btnName.Contains("ChallengeBtn 3Balls"))
			{
				onAction(Challenge.Balls3);
				return true;
			}
			else if (btnName.Contains("StartBtn"))
			{
				onAction(Challenge.NoChallenge);
				return true;
			}

			return false;
		}

		protected void onAction(Challenge challenge)
		{
			// Every path, including back and start, leaves a value here before the screen hides.
			RuntimeDataProvider.Data.AlphaChallenge = challenge;
			
			SetActiveAndInput(false);
		}

		protected void OnDisable()
		{
			if (UnityEngine.EventSystems.EventSystem.current != null)
			{
				// Clears the event system's selection so that no button of this closed screen
				// stays selected.
				UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
			}
		}
	}
}
