/*
 * Adds a "mechanic active" flag to the in-game button, and any change of that flag counts as
 * needing an update. The Boost button also gets its own highlight and glow colouring, driven by
 * whether it is usable and whether its mechanic is active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace zenvelin.sbr2
{
	[RequireComponent(typeof(Button), typeof(EventTrigger))]
	public class UiActionButton : UiInGameButton
	{
		protected bool isMechanicActive = false;
		protected bool lastIsMechanicActive;

		/// <summary>
		/// The flag changes only when this button's Mechanic equals the given one. An unassigned
		/// (null) Mechanic never matches, so the call is then ignored.
		/// </summary>
		public void SetMechanicActiveIf(Mechanic activateIfBtnHasThisMechanic, bool active)
		{
			if (Mechanic == activateIfBtnHasThisMechanic)
			{
				isMechanicActive = active;
			}
		}

		protected override bool updateNeeded()
		{
			if (base.updateNeeded())
				return true;

			if (lastIsMechanicActive != isMechanicActive)
				return true;

			return false;
		}

		public override void Update()
		{
			base.Update();

			// Recorded only after base.Update, so anything inside it that calls updateNeeded still
			// sees this frame's flag change.
			lastIsMechanicActive = isMechanicActive;
		}

		public override void UpdateEverything()
		{
			// Hightlight if this is boost and boost is usable
			// I know, it's not pretty but it works for now.
			if (uiMechanicIcon.Mechanic == zenvelin.sbr2.Mechanic.Boost)
			{
				if (isUsable)
				{
					if (!isHighlighted)
					{
						StartHighlighting();
					}
				}
				else
				{
					if (isHighlighted)
					{
						StopHighlighting();
					}
				}
			}

			base.UpdateEverything();
			if(updateNeeded())
			{
				// bike is glowing effect:
				if (uiMechanicIcon.Mechanic == zenvelin.sbr2.Mechanic.Boost && uiMechanicIcon.IconImage != null && bgImage != null)
				{
					if (isUsable)
					{
						Color highlightColor = new Color(0.71f, 1f, 0.21f); // yellowish
						uiMechanicIcon.IconImage.SetColorHueAndSaturation(highlightColor, true);

						// When the mechanic is active, the highlight effect stops and the
						// background takes the solid colour at 0.8 alpha. When the button is
						// merely usable, the background takes the colour but keeps its current
						// alpha.
						if (isMechanicActive)
						{
							stopHighlightEffect();
							bgImage.color = highlightColor;
							bgImage.SetColorAlpha(0.8f); // make it slightly transparent
						}
						else
						{
							bgImage.SetColorWithoutChangingAlpha(highlightColor);
						}
					}
					else
					{
						uiMechanicIcon.IconImage.SetColorHueAndSaturation(Color.white, true);
					}
				}
			}
		}

		public override void OnDisable()
		{
			// Cleared before base.OnDisable and then copied to the last value. Re-enabling
			// therefore starts inactive, with no pending flag change.
			isMechanicActive = false;
			base.OnDisable();
			lastIsMechanicActive = isMechanicActive;
		}
    }
}
