/*
 * Touch controls with draggable buttons whose saved rectangles are restored each time the screen
 * is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace zenvelin.sbr2
{
	public class UiGameControlsTouchCustom : UiGameControlsTouch
	{
		public SaveGameProvider SaveGameProvider;

		public UiDragable Action0;
		public UiDragable Action1;
		public UiDragable Action2;
		public UiDragable SpeedLeft;
		public UiDragable SpeedRight;
		public UiDragable TiltLeft;
		public UiDragable TiltRight;

		protected UiMechanicIcon iconAction0;
		protected UiMechanicIcon iconAction1;
		protected UiMechanicIcon iconAction2;

		void OnEnable()
		{
			// The speed-left value alone gates all seven restores. If its squared magnitude is 0.1
			// or less, every button keeps its scene layout. For example, components 0.2 and 0.2
			// with the rest zero give 0.08, so nothing is restored.
			if(SaveGameProvider.SaveGame.TouchSpeedLeft.sqrMagnitude > 0.1f)
			{
				SpeedLeft.SetRectData(SaveGameProvider.SaveGame.TouchSpeedLeft);
				SpeedRight.SetRectData(SaveGameProvider.SaveGame.TouchSpeedRight);
				TiltLeft.SetRectData(SaveGameProvider.SaveGame.TouchTiltLeft);
				TiltRight.SetRectData(SaveGameProvider.SaveGame.TouchTiltRight);
				Action0.SetRectData(SaveGameProvider.SaveGame.TouchAction0);
				Action1.SetRectData(SaveGameProvider.SaveGame.TouchAction1);
				Action2.SetRectData(SaveGameProvider.SaveGame.TouchAction2);
			}
		}
	}
}
