/*
 * Touch variant with four fixed movement buttons and three action buttons whose mechanic can be
 * reassigned. Action buttons are addressed by index 0-2 and movement buttons by ControlBtn. These
 * two lookups serve every setter, the mechanic queries and the intro animations. Update keeps the
 * canvas's enabled state in step with the runtime ShowInGameHUDs flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace zenvelin.sbr2
{
	public class UiGameControlsTouch : UiGameControls
	{
		public enum ControlBtn
		{
			SpeedLeft = 0,
			SpeedRight = 1,
			TiltLeft = 2,
			TiltRight = 3
		}

		public UiActionButton BtnAction0;
		public UiActionButton BtnAction1;
		public UiActionButton BtnAction2;
		public UiInGameButton BtnSpeedLeft;
		public UiInGameButton BtnSpeedRight;
		public UiInGameButton BtnTiltLeft;
		public UiInGameButton BtnTiltRight;

		protected void Start()
		{
			// The left tilt button drives TiltBackward and the right one drives TiltForward.
			getControlBtn(ControlBtn.SpeedLeft).Mechanic = Mechanic.SpeedLeft;
			getControlBtn(ControlBtn.SpeedRight).Mechanic = Mechanic.SpeedRight;
			getControlBtn(ControlBtn.TiltLeft).Mechanic = Mechanic.TiltBackward;
			getControlBtn(ControlBtn.TiltRight).Mechanic = Mechanic.TiltForward;
		}

		protected UiActionButton getActionBtn(int actionBtnIdx)
		{
			// Any index other than 0, 1 or 2 falls back to BtnAction0.
			UiActionButton actionBtn = BtnAction0;

			if (actionBtnIdx == 0)
				actionBtn = BtnAction0;
			if (actionBtnIdx == 1)
				actionBtn = BtnAction1;
			if (actionBtnIdx == 2)
				actionBtn = BtnAction2;

			return actionBtn;
		}

		protected UiInGameButton getControlBtn(ControlBtn controlBtn)
		{
			// A value outside the four enum members falls back to BtnSpeedLeft.
			UiInGameButton controlBtnItem = BtnSpeedLeft;

			if (controlBtn == ControlBtn.SpeedLeft)
				controlBtnItem = BtnSpeedLeft;
			if (controlBtn == ControlBtn.SpeedRight)
				controlBtnItem = BtnSpeedRight;
			if (controlBtn == ControlBtn.TiltLeft)
				controlBtnItem = BtnTiltLeft;
			if (controlBtn == ControlBtn.TiltRight)
				controlBtnItem = BtnTiltRight;

			return controlBtnItem;
		}

		public void SetActionBtnUsable(int actionBtnIdx, bool usable)
		{
			var btn = getActionBtn(actionBtnIdx);
			btn.SetUsable(usable);
		}

		public void SetActionBtnActive(int actionBtnIdx, bool active)
		{
			var btn = getActionBtn(actionBtnIdx);
			btn.gameObject.SetActive(active);
		}

		public void SetActionBtnMechanicActiveIf(int actionBtnIdx, Mechanic activateIfBtnHasThisMechanic, bool active)
		{
			var btn = getActionBtn(actionBtnIdx);
			btn.SetMechanicActiveIf(activateIfBtnHasThisMechanic, active);
		}

		public void SetControlBtnUsable(ControlBtn controlBtn, bool usable)
		{
			getControlBtn(controlBtn).SetUsable(usable);
		}

		/// <summary>
		/// Changes only the button's appearance through SetUsableVisuals, whereas
		/// SetControlBtnUsable calls SetUsable.
		/// </summary>
		public void SetControlBtnUsableVisualsOnly(ControlBtn controlBtn, bool usable)
		{
			getControlBtn(controlBtn).SetUsableVisuals(usable);
		}

		public void SetControlBtnActive(ControlBtn controlBtn, bool active)
		{
			var go = getControlBtn(controlBtn).gameObject;
			// SetActive is called only when the state actually differs.
			if (go.activeSelf != active)
			{
				go.SetActive(active);
			}
		}

		public void SetActionBtnMechanic(int actionBtnIdx, Mechanic? mechanic)
		{
			var btn = getActionBtn(actionBtnIdx);
			btn.Mechanic = mechanic;
		}

		public UiActionButton GetActionBtnForMechanic(Mechanic mechanic)
		{
			// Checks slots 0, 1 and 2 in that order and returns the first match. Returns null when
			// no slot holds the mechanic.
			if (getActionBtn(0).Mechanic == mechanic)
			{
				return getActionBtn(0);
			}
			if (getActionBtn(1).Mechanic == mechanic)
			{
				return getActionBtn(1);
			}
			if (getActionBtn(2).Mechanic == mechanic)
			{
				return getActionBtn(2);
			}
			return null;
		}

		public bool HasActionBtnWithMechanic(Mechanic mechanic)
		{
			if (getActionBtn(0).Mechanic == mechanic)
			{
				return true;
			}
			if (getActionBtn(1).Mechanic == mechanic)
			{
				return true;
			}
			if (getActionBtn(2).Mechanic == mechanic)
			{
				return true;
			}
			return false;
		}

		public bool IsMechanicBtnOnLeftSide(Mechanic mechanic)
		{
			// If no button has the mechanic, the method answers true.
			var mechanicBtn = GetActionBtnForMechanic(mechanic);
			if (mechanicBtn)
			{
				var parent = mechanicBtn.transform.parent as RectTransform;
				// Compares the button's world x with half the parent's width times its lossy
				// scale. For example, a 1920-wide parent at scale 0.5 gives a threshold of 480, so
				// an x of 300 counts as left.
				return mechanicBtn.transform.position.x < parent.sizeDelta.x * parent.lossyScale.x * 0.5f;
			}

			return true;
		}

		public void ShowTiltIntroAnimation()
		{
			getControlBtn(ControlBtn.TiltLeft).OnShowIntroEffect(0f);
			// The right tilt intro is passed a delay of 300/1000 = 0.3, against 0 for the left, so
			// the two intros play staggered.
			getControlBtn(ControlBtn.TiltRight).OnShowIntroEffect(300f/1000f);
		}

		public void ShowActionIntroAnimation(int action, float delay=0f)
		{
			getActionBtn(action).OnShowIntroEffect(delay);
		}

		public void ShowSpeedLeftIntroAnimation()
		{
			getControlBtn(ControlBtn.SpeedLeft).OnShowIntroEffect(0f);
		}

		public void ShowSpeedRightIntroAnimation()
		{
			getControlBtn(ControlBtn.SpeedRight).OnShowIntroEffect(0f);
		}

		public void Update()
		{
			// Assigns only on change, so the canvas is not toggled every frame.
			if (Canvas.enabled != RuntimeDataProvider.Data.ShowInGameHUDs)
			{
				Canvas.enabled = RuntimeDataProvider.Data.ShowInGameHUDs;
			}
		}
		
		/// <summary>
		/// Overrides the base hook with nothing, so these touch controls show no action progress.
		/// </summary>
		public override void UpdateActionProgress(Mechanic mechanic, float progress)
		{
			// unused for now
		}
	}
}
