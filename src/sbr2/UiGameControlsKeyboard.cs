/*
 * Keyboard variant that, on enable, writes the current speed-left and speed-right bindings into
 * the "Press {key} to start." prompts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using TMPro;

namespace zenvelin.sbr2
{
	public class UiGameControlsKeyboard : UiGameControls
	{
		public TextMeshProUGUI PressSpeedLeftToStartTf;
		public TextMeshProUGUI PressSpeedRightToStartTf;
		public GameObject PressSpeedLeftKeyAHint;
		public GameObject PressSpeedRightKeyDHint;

		void OnEnable()
		{
			PressSpeedLeftToStartTf.text = UtilsGame.ReplaceKeysInText("Press {key} to start.", Game.KeySpeedLeft, true);
			PressSpeedRightToStartTf.text = UtilsGame.ReplaceKeysInText("Press {key} to start.", Game.KeySpeedRight, true);

			// The extra key hints appear only while the bindings are exactly A and D respectively.
			PressSpeedLeftKeyAHint.SetActive(Game.KeySpeedLeft == KeyCode.A);
			PressSpeedRightKeyDHint.SetActive(Game.KeySpeedRight == KeyCode.D);
		}

	}
}
