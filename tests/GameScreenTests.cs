/*
 * Covers the in-game screens: the alpha challenges screen and its feedback panel, the keyboard and
 * touch controls, the crash screen and the count indicators. Tests set save-game or runtime data,
 * show or re-enable a screen, click or touch objects by name or position, and advance the host in
 * frames before reading the UI state. Crash fires a deadly trigger and waits out the crash
 * screen's entry tween, so later clicks hit buttons in their final place. PresetTimes supplies the
 * preset race times that the race challenges compare the saved best time against. Dispose restores
 * the static key binding that two tests change.
 */
using Example;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using zenvelin;
using zenvelin.sbr2;

namespace Tests
{
    public class GameScreenTests : SceneTest
    {
        public override void Dispose()
        {
            // Tests rebind this static to J and LeftArrow; without restoring A, later tests would
            // see the wrong hint text.
            Game.KeySpeedLeft = KeyCode.A;
            base.Dispose();
        }

        void Crash()
        {
            // Calling the trigger handler directly with the spikes' collider crashes the bike
            // without any physics step.
            Host.SendMessage(Scene.Bike.gameObject, "OnTriggerEnter2D", Find("Spikes").GetComponent<Collider2D>());
            // 80 frames cover the buttons' entry tween, which the crash screen test shows holds
            // for 30 frames and lands by frame 80.
            Host.Frames(80);
        }

        /// <summary>The times of the preset recordings of the alpha's level that the game ships.</summary>
        int[] PresetTimes() => Scene.RecordingLibrariesProvider.Libs.Presets.Recordings
            .Where(r => (r.Difficulty, r.Region, r.Level) == (1, 0, 5)).Select(r => r.GetTimeInMilliSec()).ToArray();

        [Fact]
        public void ChallengesShowTheSaveGameAndEachChoiceClosesTheScreen()
        {
            var challenges = Scene.Challenges;
            challenges.Show(1);
            // Show(1) brings up the end container and the challenge list; Show(2) below hides the
            // list.
            Assert.Equal((false, true, false, true), (challenges.StartCtn.activeSelf, challenges.EndCtn.activeSelf, challenges.EndFirstCompletionCtn.activeSelf, challenges.ChallengesScrollView.activeSelf));
            challenges.Show(2);
            Assert.False(challenges.ChallengesScrollView.activeSelf);
            // A fresh save game has no challenge ticked and no all-done mark.
            Assert.False(challenges.FeedbackCbx.Checked || challenges.HiddenItemsCbx.Checked || challenges.Balls1Cbx.Checked || challenges.AllDone.activeSelf);

            var saveGame = Scene.SaveGameProvider.SaveGame;
            saveGame.AlphaFeedbackGiven = true;
            foreach (var mechanic in new[] { Mechanic.Boost, Mechanic.Jump })
                saveGame.Inventory.AddNewItem(ItemFactory.Instance.CreateItem(mechanic, ItemQuality.Common, 1, 0, 1));
            saveGame.AlphaDemoBallsBeaten = 2;
            // Given feedback, owned Boost and Jump, 2 beaten balls and a best time 1 ms under the
            // fastest preset tick every box asserted below. The all-done mark also shows while
            // Balls3 stays unticked.
            saveGame.AlphaDemoBestTimeInMilliSec = PresetTimes().Min() - 1;
            // The screen is deactivated before Show(0), as again in the race test, so the boxes
            // are read after a fresh activation with the edited save game.
            challenges.gameObject.SetActive(false);
            challenges.Show(0);
            Assert.True(challenges.FeedbackCbx.Checked && challenges.HiddenItemsCbx.Checked && challenges.Race1Cbx.Checked && challenges.RaceAllCbx.Checked);
            Assert.True(challenges.Balls2Cbx.Checked);
            Assert.False(challenges.Balls3Cbx.Checked);
            Assert.True(challenges.AllDone.activeSelf);

            foreach (var (button, challenge) in new[] { ("ChallengeBtn Race1", UiGameChallenges.Challenge.Race1), ("ChallengeBtn RaceAll", UiGameChallenges.Challenge.RaceAll),
                ("ChallengeBtn 1Ball", UiGameChallenges.Challenge.Balls1), ("ChallengeBtn 2Balls", UiGameChallenges.Challenge.Balls2),
                ("ChallengeBtn 3Balls", UiGameChallenges.Challenge.Balls3), ("StartBtn", UiGameChallenges.Challenge.NoChallenge) })
            {
                challenges.Show(0);
                // -1 is no member of the enum, so the assert proves that the click wrote the value
                // rather than leaving it.
                Scene.RuntimeDataProvider.Data.AlphaChallenge = (UiGameChallenges.Challenge)(-1);
                Click(Find(button));
                Assert.Equal(challenge, Scene.RuntimeDataProvider.Data.AlphaChallenge);
                Assert.False(challenges.IsActive());
                // Each choice also closes the screen and removes it from the input matrix.
                Assert.False(InputMatrixProvider.InputMatrix.Contains(challenges));
            }

            foreach (var key in new[] { KeyCode.Escape, KeyCode.Return })
            {
                challenges.Show(0);
                // Race1 is preset so that the assert shows both keys overwrite it with
                // NoChallenge.
                Scene.RuntimeDataProvider.Data.AlphaChallenge = UiGameChallenges.Challenge.Race1;
                Host.PressKey(key);
                Host.Frames(2);
                Assert.Equal(UiGameChallenges.Challenge.NoChallenge, Scene.RuntimeDataProvider.Data.AlphaChallenge);
                Assert.False(challenges.IsActive());
            }
        }

        [Fact]
        public void FeedbackPanelSendsFeedbackAndMarksItGiven()
        {
            Scene.Challenges.Show(0);
            var panel = Scene.FeedbackNewsletter;
            panel.EmailInput.text = "rider@example.com";
            panel.FeedbackInput.text = "More hills, please.";
            Click(Find("SendFeedbackBtn"));
            // RunUntil advances frames until the panel closes and reports whether it did, so the
            // send may take several frames.
            Assert.True(Host.RunUntil(() => !panel.gameObject.activeSelf));
            Assert.True(Scene.SaveGameProvider.SaveGame.AlphaFeedbackGiven);
            // Sending closes only the feedback panel; the challenges screen stays up.
            Assert.True(Scene.Challenges.IsActive());

        }

        [Fact]
        public void RaceOneNeedsTheSlowestPresetAndRaceAllTheFastest()
        {
            var times = PresetTimes();
            // With a single distinct time, the slowest and fastest preset would be the same and
            // the two cases could not be told apart.
            Assert.True(times.Distinct().Count() > 1);
            var saveGame = Scene.SaveGameProvider.SaveGame;
            // With presets of 60000 and 50000 ms, a best of 59999 beats only the slowest and ticks
            // Race1 alone, while 60001 beats none and ticks neither.
            foreach (var (best, race1, raceAll) in new[] { (times.Max() - 1, true, false), (times.Max() + 1, false, false) })
            {
                saveGame.AlphaDemoBestTimeInMilliSec = best;
                Scene.Challenges.gameObject.SetActive(false);
                Scene.Challenges.Show(0);
                Assert.Equal((race1, raceAll), (Scene.Challenges.Race1Cbx.Checked, Scene.Challenges.RaceAllCbx.Checked));
            }
        }

        [Fact]
        public void FeedbackPanelSendsNothingWithoutAMailAddressOrFeedback()
        {
            Scene.Challenges.Show(0);
            var panel = Scene.FeedbackNewsletter;
            Click(Find("SendFeedbackBtn"));
            // With both fields empty, the e-mail check is reported first; a valid address with no
            // feedback then gets the feedback message.
            Assert.Equal("Please enter a valid e-mail address.", panel.StatusTf.text);
            panel.EmailInput.text = "rider@example.com";
            Click(Find("SendFeedbackBtn"));
            Assert.Equal("Please enter your feedback.", panel.StatusTf.text);
            panel.EmailInput.text = "no mail address";
            Click(Find("NewsletterBtn"));
            // The newsletter button applies the same address check.
            Assert.Equal("Please enter a valid e-mail address.", panel.StatusTf.text);

            Host.Frames(30);
            // None of the failed sends closes the panel or marks feedback as given, even 30 frames
            // later; only the close button shuts it.
            Assert.True(panel.gameObject.activeSelf);
            Assert.False(Scene.SaveGameProvider.SaveGame.AlphaFeedbackGiven);
            Click(Find("CloseBtn"));
            Assert.False(panel.gameObject.activeSelf);
        }

        [Fact]
        public void SpeedKeyEndsTheWaitingHintAndTheHintNamesTheBoundKey()
        {
            Assert.True(Scene.KeyboardControls.WaitingToRaceCtn.activeSelf);
            Assert.Equal("Press <b>A</b> to start.", Scene.KeyboardControls.PressSpeedLeftToStartTf.text);
            // The A-specific hint shows only while A is the bound key, as the rebinding below
            // confirms.
            Assert.True(Scene.KeyboardControls.PressSpeedLeftKeyAHint.activeSelf);

            // KeyDown holds the key rather than tapping it. Three frames later the race has begun
            // and both waiting hints are gone.
            Host.KeyDown(KeyCode.A);
            Host.Frames(3);
            Assert.Equal(Game.GameState.Racing, Scene.Game.State);
            Assert.False(Scene.KeyboardControls.WaitingToRaceCtn.activeSelf);
            Assert.False(Scene.TouchControls.WaitingToRaceCtn.activeSelf);

            Game.KeySpeedLeft = KeyCode.J;
            Scene.KeyboardControls.gameObject.SetActive(false);
            // Turning the object off and on makes it rebuild the hint from the new binding.
            Scene.KeyboardControls.gameObject.SetActive(true);
            Assert.Equal("Press <b>J</b> to start.", Scene.KeyboardControls.PressSpeedLeftToStartTf.text);
            Assert.False(Scene.KeyboardControls.PressSpeedLeftKeyAHint.activeSelf);
        }

        [Fact]
        public void ReboundKeysHideTheKeyHintWhenTheSceneWakes()
        {
            // The host is reset and a new scene built after the rebinding, so the scene wakes with
            // LeftArrow already bound and only the left key hint hides.
            Host.Reset(DataPath);
            Game.KeySpeedLeft = KeyCode.LeftArrow;
            var scene = ExampleScene.Build(ServerUrl);
            Host.Frames(1);
            Assert.False(scene.KeyboardControls.PressSpeedLeftKeyAHint.activeSelf);
            Assert.True(scene.KeyboardControls.PressSpeedRightKeyDHint.activeSelf);
        }

        [Fact]
        public void TouchButtonsCarryTheirMechanicsAndPressThem()
        {
            var touch = Scene.TouchControls;
            Assert.Equal(Mechanic.SpeedLeft, touch.BtnSpeedLeft.Mechanic);
            Assert.Equal(Mechanic.TiltBackward, touch.BtnTiltLeft.Mechanic);
            Assert.Equal(Mechanic.TiltForward, touch.BtnTiltRight.Mechanic);
            // Action 0 carries whatever the inventory holds in its Action0 slot, here the rocket,
            // while Action1's icon image is disabled.
            Assert.Equal(Scene.Game.Inventory.GetMechanicInSlot(SlotCategory.Action0), touch.BtnAction0.Mechanic);
            Assert.Equal(Mechanic.Rocket, touch.BtnAction0.uiMechanicIcon.Mechanic);
            Assert.False(touch.BtnAction1.uiMechanicIcon.IconImage.enabled);
            Assert.True(touch.HasActionBtnWithMechanic(Mechanic.Rocket));

            // Touching the right speed button starts the race, as the A key does.
            Host.Touch(Host.CenterOf(touch.BtnSpeedRight.gameObject));
            Host.Frames(2);
            Assert.Equal(Game.GameState.Racing, Scene.Game.State);

            // The visuals-only call dims the button to alpha 0.4 at once, while
            // SetControlBtnUsable needs a frame before its alpha shows.
            touch.SetControlBtnUsableVisualsOnly(UiGameControlsTouch.ControlBtn.SpeedLeft, false);
            Assert.Equal(0.4f, touch.BtnSpeedLeft.bgImage.color.a, 3);
            touch.SetControlBtnUsable(UiGameControlsTouch.ControlBtn.TiltLeft, false);
            Host.Frames(1);
            Assert.Equal(0.4f, touch.BtnTiltLeft.bgImage.color.a, 3);
            touch.SetControlBtnActive(UiGameControlsTouch.ControlBtn.TiltRight, false);
            touch.SetActionBtnActive(2, false);
            Assert.False(touch.BtnTiltRight.gameObject.activeSelf || touch.BtnAction2.gameObject.activeSelf);

            // The intro starts the left tilt button at scale 0 and grows it back to 1 within 60
            // frames.
            touch.ShowTiltIntroAnimation();
            Assert.Equal(0f, touch.BtnTiltLeft.transform.localScale.x);
            Host.Frames(60);
            Assert.Equal(1f, touch.BtnTiltLeft.transform.localScale.x, 3);
        }

        [Fact]
        public void BoostButtonPulsesWhileUsableAndHoldsItsColourWhileBoostRuns()
        {
            var touch = Scene.TouchControls;
            var boost = touch.BtnAction1;
            touch.SetActionBtnMechanic(1, Mechanic.Boost);
            Host.Frames(1);
            // Sampling the alpha over 60 frames catches the pulse: its low point lies within 0.05
            // above HighlightAlpha, and by the last frame it is back above 0.9.
            var alphas = Enumerable.Range(0, 60).Select(_ => { Host.Frames(1); return boost.bgImage.color.a; }).ToList();
            Assert.InRange(alphas.Min(), boost.HighlightAlpha, boost.HighlightAlpha + 0.05f);
            Assert.True(alphas.Last() > 0.9f);
            // While usable, the icon is tinted, with full green and blue under 0.5.
            Assert.Equal(1f, boost.uiMechanicIcon.IconImage.color.g, 3);
            Assert.True(boost.uiMechanicIcon.IconImage.color.b < 0.5f);

            Host.Touch(Host.CenterOf(boost.gameObject));
            Host.Frames(2);
            var bg = boost.bgImage.color;
            // Touching the button starts the boost, which sets a fixed background colour. That
            // colour stays at alpha 0.8 for 30 frames instead of pulsing.
            Assert.Equal((0.71f, 1f, 0.21f, 0.8f), (bg.r, bg.g, bg.b, bg.a));
            Host.Frames(30);
            Assert.Equal(0.8f, boost.bgImage.color.a, 3);

            touch.SetActionBtnUsable(1, false);
            Host.Frames(30);
            // Once marked unusable, the background reaches UnusableAlpha within 30 frames and the
            // icon's blue returns to white's.
            Assert.Equal(boost.UnusableAlpha, boost.bgImage.color.a, 3);
            Assert.Equal(Color.white.b, boost.uiMechanicIcon.IconImage.color.b, 3);
        }

        [Fact]
        public void CustomLayoutTakesTheSavedRectsAndCanvasesFollowTheHudSetting()
        {
            var touch = Scene.TouchControls;
            var before = ((RectTransform)touch.BtnSpeedLeft.transform).anchoredPosition;
            touch.gameObject.SetActive(false);
            touch.gameObject.SetActive(true);
            // With no saved rect, re-enabling keeps the layout's own position.
            Assert.Equal(before, ((RectTransform)touch.BtnSpeedLeft.transform).anchoredPosition);

            var saveGame = Scene.SaveGameProvider.SaveGame;
            // A saved Vector4 holds the anchored position in x and y and the size in z and w.
            saveGame.TouchSpeedLeft = new Vector4(100, 120, 80, 90);
            saveGame.TouchAction2 = new Vector4(900, 300, 60, 60);
            touch.gameObject.SetActive(false);
            touch.gameObject.SetActive(true);
            var speedLeft = (RectTransform)touch.BtnSpeedLeft.transform;
            Assert.Equal((new Vector2(100, 120), new Vector2(80, 90)), (speedLeft.anchoredPosition, speedLeft.sizeDelta));
            Assert.Equal(new Vector2(900, 300), ((RectTransform)touch.BtnAction2.transform).anchoredPosition);

            Scene.RuntimeDataProvider.Data.ShowInGameHUDs = false;
            Host.Frames(1);
            // Hiding in-game HUDs disables the touch and debug button canvases after one frame,
            // and showing them again re-enables the touch canvas.
            Assert.False(touch.Canvas.enabled);
            Assert.False(Scene.DebugButtons.Canvas.enabled);
            Scene.RuntimeDataProvider.Data.ShowInGameHUDs = true;
            Host.Frames(1);
            Assert.True(touch.Canvas.enabled);
        }

        [Fact]
        public void DeadlyContactOpensTheCrashScreenWithItsButtonsTweenedUp()
        {
            var crashed = Scene.Crashed;
            var restart = (RectTransform)crashed.Buttons[0].transform;
            var y = restart.anchoredPosition.y;
            // The bike's own collider is no deadly contact, so the crash screen stays shut.
            Host.SendMessage(Scene.Bike.gameObject, "OnTriggerEnter2D", Scene.Bike.GetComponent<Collider2D>());
            Assert.False(crashed.IsActive());

            Host.SendMessage(Scene.Bike.gameObject, "OnTriggerEnter2D", Find("Spikes").GetComponent<Collider2D>());
            Assert.Equal(Game.GameState.Crashed, Scene.Game.State);
            Assert.True(crashed.IsActive());
            Assert.True(Scene.LetterBoxes.gameObject.activeSelf);
            // Without a time machine equipped, its button stays hidden.
            Assert.False(crashed.TimeMachineBtnLayoutElement.activeSelf);
            // The restart button starts 300 units below its place and holds there for 30 frames
            // before tweening up by frame 80.
            Assert.Equal(y - 300, restart.anchoredPosition.y, 3);
            Host.Frames(30);
            Assert.Equal(y - 300, restart.anchoredPosition.y, 3);
            Host.Frames(50);
            Assert.Equal(y, restart.anchoredPosition.y, 3);
        }

        [Fact]
        public void EachCrashScreenActionClosesItAndMakesItsRequest()
        {
            var crashed = Scene.Crashed;
            var game = Scene.Game;

            Crash();
            // Logged collects the log output of the click, which names the requested restart.
            Assert.Contains("Restart requested, from the beginning.", Logged(() => Click(Find("Btn RestartFromBeginning"))));
            Assert.False(crashed.IsActive() || Scene.LetterBoxes.gameObject.activeSelf);
            // Restarting from the beginning closes the crash screen and letter boxes and returns
            // to waiting, with the keyboard hint shown again.
            Assert.Equal(Game.GameState.WaitingToRace, game.State);
            Assert.True(Scene.KeyboardControls.WaitingToRaceCtn.activeSelf);

            Crash();
            Assert.Contains("Restart requested, from the checkpoint.", Logged(() => Click(Find("Btn RestartFromCheckpoint"))));
            Assert.Equal(Game.GameState.WaitingToRace, game.State);

            var timeMachine = ItemFactory.Instance.CreateItem(Mechanic.TimeMachine, ItemQuality.Epic, 1, 0, 1);
            game.Inventory.AddNewItem(timeMachine);
            // Equipping the time machine in the Ability slot is what makes its crash-screen button
            // appear.
            game.Inventory.SetItemInSlot(SlotCategory.Ability, timeMachine);
            Crash();
            Assert.True(crashed.TimeMachineBtnLayoutElement.activeSelf);
            Click(Find("Btn TimeMachine"));
            Assert.Equal(Game.GameState.TimeMachine, game.State);
            Assert.False(crashed.IsActive());

            Crash();
            Assert.Contains("Menu requested (LastOpened; on close back to the game, Crashed).", Logged(() => Click(Find("Btn Menu"))));
            Assert.Equal(Game.GameState.Menu, game.State);

            Crash();
            // Escape on the crash screen goes to the menu, like the menu button, and closes the
            // screen and letter boxes.
            Host.PressKey(KeyCode.Escape);
            Host.Frames(2);
            Assert.Equal(Game.GameState.Menu, game.State);
            Assert.False(crashed.IsActive() || Scene.LetterBoxes.gameObject.activeSelf);
        }

        [Fact]
        public void IndicatorsShowTheirCountsAndTheJetpackLowersAndFades()
        {
            Scene.Rockets.SetMaxNumOfRockets(2);
            Scene.Rockets.SetNumOfRockets(1);
            // With a maximum of 2, only two of the three rocket images are shown. The one owned
            // rocket is opaque, and the rest, the hidden one included, sit at alpha 0.2.
            Assert.Equal(new[] { true, true, false }, Scene.Rockets.rockets.Select(r => r.gameObject.activeSelf));
            Assert.Equal(new[] { 1f, 0.2f, 0.2f }, Scene.Rockets.rockets.Select(r => r.color.a));

            Scene.Teleports.SetMaxNumOfTeleports(0);
            // A maximum of 0 hides every teleport image.
            Assert.All(Scene.Teleports.items, i => Assert.False(i.gameObject.activeSelf));
            Scene.Teleports.SetMaxNumOfTeleports(5);
            Scene.Teleports.SetNumOfTeleports(2);
            Scene.Teleports.SetLoweredPosition(true);
            // A maximum of 5 still leaves three images, of which the 2 owned are opaque, and
            // lowering moves all of them to y = -320.
            Assert.Equal(new[] { 1f, 1f, 0.2f }, Scene.Teleports.items.Select(r => r.color.a));
            Assert.All(Scene.Teleports.items, i => Assert.Equal(-320f, ((RectTransform)i.transform).anchoredPosition.y));

            var jetpack = Scene.Jetpack;
            jetpack.SetLoweredPosition(true);
            jetpack.SetIsBeingUsed(false);
            // Lowered and unused, the jetpack drops to y = -130, shrinks to 0.7 and fades to 0.3.
            // Raised and in use, it returns to 0, 1 and 1, all without a frame passing.
            Assert.Equal(-130f, ((RectTransform)jetpack.container.transform).anchoredPosition.y);
            Assert.Equal(0.7f, jetpack.container.transform.localScale.x);
            Assert.Equal(0.3f, jetpack.container.GetComponent<CanvasGroup>().alpha);
            jetpack.SetLoweredPosition(false);
            jetpack.SetIsBeingUsed(true);
            Assert.Equal((0f, 1f, 1f), (((RectTransform)jetpack.container.transform).anchoredPosition.y, jetpack.container.transform.localScale.x, jetpack.container.GetComponent<CanvasGroup>().alpha));
        }
    }
}
