/*
 * Exercises the main debug panel by clicking its buttons by object name and checking what each one
 * changes: debug canvas visibility, the save game in memory and on disk, quality and render
 * settings, frame rate, HUD canvases and the panels it hands over to. Open clicks the toolbar
 * button only when the panel is shut, because that button toggles it, and ClickButton opens the
 * panel before every click. Reloaded reads the save game through a fresh provider on the same
 * file, so its asserts see what was written to disk. Dispose restores the static debug-canvas
 * state that the toolbar test changes.
 */
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityStandIn;
using Xunit;
using zenvelin;
using zenvelin.sbr2;

namespace Tests
{
    public class DebugTests : SceneTest
    {
        GameObject Panel => Scene.DebugMain.gameObject;

        void Open()
        {
            // The same button closes an open panel, so clicking it without this check would hide
            // the panel.
            if (!Panel.activeSelf) Click(Find("Btn Main Debug Open Ctn"));
            Assert.True(Panel.activeSelf);
        }

        void ClickButton(string name) { Open(); Click(Find(name)); }

        SaveGame Reloaded()
        {
            // The new provider shares only the file name, so nothing held in memory carries over.
            var provider = ScriptableObject.CreateInstance<SaveGameProvider>();
            provider.FileName = Scene.SaveGameProvider.FileName;
            return provider.SaveGame;
        }

        /// <summary>
        /// Passing true includes inactive children, so a label is found even while its object is
        /// hidden.
        /// </summary>
        static string Label(string button) => Find(button).GetComponentInChildren<TextMeshProUGUI>(true).text;

        public override void Dispose()
        {
            // These statics outlive the test instance; left hidden, they would keep canvases
            // disabled in later tests.
            UiDebugButtons.ShowDebugCanvases = true;
            UiDebugButtons.HiddenDebugCanvases.Clear();
            base.Dispose();
        }

        [Fact]
        public void ToolbarOpensThePanelAndHidesAndShowsTheDebugCanvases()
        {
            Click(Find("Btn Main Debug Open Ctn"));
            Assert.True(Panel.activeSelf);
            Click(Find("Btn Main Debug Open Ctn"));
            Assert.False(Panel.activeSelf);

            Click(Find("Btn Main Debug Show Buttons"));
            Assert.False(UiDebugButtons.ShowDebugCanvases);
            Assert.All(Utils.FindObjectsInAllLoadedScenes<UiDebugCanvas>(false), c => Assert.False(c.Canvas.enabled));
            Assert.False(Scene.DebugButtons.ShowDebugCtnBtn.activeSelf);
            Assert.False(Scene.DebugButtons.Fps.activeSelf);
            var late = new GameObject("Late Debug Canvas").AddComponent<UiDebugCanvas>();
            // A canvas created while the debug canvases are hidden starts disabled too, so the
            // setting also reaches canvases that appear later.
            Assert.False(late.Canvas.enabled);

            Click(Find("Btn Main Debug Show Buttons"));
            Assert.All(Utils.FindObjectsInAllLoadedScenes<UiDebugCanvas>(false), c => Assert.True(c.Canvas.enabled));
            Assert.True(Scene.DebugButtons.ShowDebugCtnBtn.activeSelf);
            Assert.True(Scene.DebugButtons.Fps.activeSelf);
        }

        [Fact]
        public void SaveRewardAndResetWorkOnTheSaveGame()
        {
            var boost = ItemFactory.Instance.CreateItem(Mechanic.Boost, ItemQuality.Epic, 1, 0, 1);
            Scene.Game.Inventory.AddNewItem(boost);
            ClickButton("Btn Main Debug Save");
            // Only the file read back proves that the save button wrote the new item.
            Assert.True(Reloaded().Inventory.HasMechanic(Mechanic.Boost));

            ClickButton("Btn Main Debug Reward");
            Assert.True(Scene.Rewards.GenericRewardsCtn.activeSelf);
            Assert.Equal("5 Shard", Scene.Rewards.GenericRewardsTf.text);

            ClickButton("Btn Main Debug Reset");
            Assert.Equal(0, Scene.SaveGameProvider.SaveGame.Resources[(int)Resource.Coin]);
            Assert.Equal(0, Reloaded().Resources[(int)Resource.Coin]);
            // A plain reset zeroes the coins both in memory and on disk, and it does not quit.
            Assert.False(Host.QuitRequested);

            // A valid anchor is saved first so that the complete reset has a file to delete.
            Scene.UserAnchorProvider.UserAnchor.UniqueId = "id";
            Scene.UserAnchorProvider.UserAnchor.PlayerKey = "key";
            Scene.UserAnchorProvider.DoSave();
            ClickButton("Btn Main Debug Reset Completely");
            // The complete reset starts a fresh save with 500 coins, invalidates and deletes the
            // anchor and requests a quit.
            Assert.Equal(500, Scene.SaveGameProvider.SaveGame.Resources[(int)Resource.Coin]);
            Assert.False(Scene.UserAnchorProvider.UserAnchor.IsValid());
            Assert.False(File.Exists(UserAnchor.GetPersistentFilePath()));
            Assert.True(Host.QuitRequested);
        }

        [Fact]
        public void SettingButtonsChangeTheirValueWithinBoundsAndRelabel()
        {
            ClickButton("Btn Main Use Gravity Inverted Controls");
            Assert.True(Scene.SaveGameProvider.SaveGame.UseGravityInvertedControls);
            Assert.Equal("Gravity Inv. Controls\n<size=70%> currently ON </size>", Label("Btn Main Use Gravity Inverted Controls"));
            Assert.True(Reloaded().UseGravityInvertedControls);

            for (int i = 0; i < 3; i++) ClickButton("Btn Main Quality Plus");
            Assert.Equal(4, QualitySettings.GetQualityLevel());
            Assert.Equal("Quality:\n<size=70%>4 ultra</size>", Label("Btn Main Quality Plus"));
            for (int i = 0; i < 5; i++) ClickButton("Btn Main Quality Minus");
            // Five minus clicks from level 4 would reach -1, so the level is clamped at 0. The
            // label on the plus button follows clicks on either button.
            Assert.Equal(0, QualitySettings.GetQualityLevel());
            Assert.Equal("Quality:\n<size=70%>0 bad</size>", Label("Btn Main Quality Plus"));

            var urp = (UniversalRenderPipelineAsset)QualitySettings.GetRenderPipelineAssetAt(0);
            ClickButton("Btn Main Quality Render Scale Minus");
            Assert.Equal(0.9f, urp.renderScale, 3);
            Assert.Equal("RenderScale:\n<size=70%>0.90</size>", Label("Btn Main Quality Render Scale Plus"));
            for (int i = 0; i < 10; i++) ClickButton("Btn Main Quality Render Scale Minus");
            // Steps are 0.1. Ten more minus clicks from 0.9 would reach -0.1 but stop at 0.1, and
            // twenty plus clicks from there would reach 2.1 but stop at 1.9.
            Assert.Equal(0.1f, urp.renderScale, 3);
            for (int i = 0; i < 20; i++) ClickButton("Btn Main Quality Render Scale Plus");
            Assert.Equal(1.9f, urp.renderScale, 3);

            ClickButton("Btn Main Toggle PostProcessing");
            Assert.False(Camera.main.GetComponent<UniversalAdditionalCameraData>().renderPostProcessing);
            Assert.Equal("Toggle PostPro\n<size=70%>is OFF</size>", Label("Btn Main Toggle PostProcessing"));

            ClickButton("Btn Main Cam Plus");
            ClickButton("Btn Main Cam Plus");
            ClickButton("Btn Main Cam Minus");
            // From an offset of 0, plus, plus and minus leave 1.
            Assert.Equal(1f, Scene.Game.Cameraman.DistanceOffset);
            Assert.Equal("Cam Offset\n<size=70%>is 1</size>", Label("Btn Main Cam Plus"));

            ClickButton("Btn Main Toggle Shadows");
            // Unlike the hand-over buttons, the shadows toggle leaves the panel open.
            Assert.True(Panel.activeSelf);
            Assert.False(UtilsUniversalRenderPipelineAsset.CurrentMainLightCastShadows);
            Assert.Equal("Shadows\n<size=70%>is OFF</size>", Label("Btn Main Toggle Shadows"));
        }

        [Fact]
        public void FpsStepsFromAbove30To30AndFrom30ToTheRefreshRate()
        {
            Application.targetFrameRate = 120;
            ClickButton("Btn Main Toggle Fps");
            Assert.Equal(30, Application.targetFrameRate);
            ClickButton("Btn Main Toggle Fps");
            // From 120 the first click drops the rate to 30. From 30 the second click goes to the
            // screen's refresh rate, which the label shows as 60 in this host.
            Assert.Equal(Screen.currentResolution.refreshRate, Application.targetFrameRate);
            Assert.Equal("Toggle FPS\n<size=70%>is 60</size>", Label("Btn Main Toggle Fps"));
        }

        [Fact]
        public void HudButtonHidesTheOtherCanvasesAndBringsTheSameOnesBack()
        {
            var keyboardCanvas = Scene.KeyboardControls.Canvas;
            var indicators = Find("Canvas Indicators").GetComponent<Canvas>();
            ClickButton("Btn Main Toggle HUD");
            Assert.False(keyboardCanvas.enabled);
            Assert.False(indicators.enabled);
            Assert.True(Find("Canvas Debug Main").GetComponent<Canvas>().enabled);
            Assert.Equal("Toggle HUD\n<size=70%>is True</size>", Label("Btn Main Toggle HUD"));

            // The panel is still open after the first click, so the button is clicked directly.
            Click(Find("Btn Main Toggle HUD"));
            Assert.True(keyboardCanvas.enabled);
            Assert.True(indicators.enabled);
            Assert.Equal("Toggle HUD\n<size=70%>is False</size>", Label("Btn Main Toggle HUD"));
        }

        [Fact]
        public void HandOverButtonsAndOtherChildrenCloseThePanel()
        {
            ClickButton("Btn Main Debug Game");
            Assert.False(Panel.activeSelf);
            Assert.True(Scene.GameDebug.GameDebugButtonsCtn.activeSelf);
            Open();
            // Reopening the panel hides the game debug buttons it handed over to.
            Assert.False(Scene.GameDebug.GameDebugButtonsCtn.activeSelf);

            ClickButton("Btn Main Close");
            Assert.False(Panel.activeSelf);
        }

        [Fact]
        public void ServerPanelShowsTheUploadLogAndAClickClosesIt()
        {
            Scene.SaveGameProvider.Upload("debug");
            ClickButton("Btn Main Debug Server");
            Assert.False(Panel.activeSelf);
            Assert.True(Scene.DebugServer.IsActive());
            // The server panel takes over input, so the main panel is no longer in the input
            // matrix. A click on the server panel closes it and removes it from the matrix too.
            Assert.False(InputMatrixProvider.InputMatrix.Contains(Scene.DebugMain));
            Assert.Equal("Attempting upload because: debug\nUpload failed: InvalidParameters.\n", Scene.DebugServer.SaveGameUploadLogTf.text);

            Click(Scene.DebugServer.gameObject);
            Assert.False(Scene.DebugServer.IsActive());
            Assert.False(InputMatrixProvider.InputMatrix.Contains(Scene.DebugServer));
        }

        [Fact]
        public void BuildInfoNamesTheRevisionOfTheBuildAndHidesWhenSwitchedOff()
        {
            var revision = typeof(Config).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion.Split('+')[1];
            // The revision is the part of the assembly's informational version after '+', and it
            // must be 40 lowercase hex characters.
            Assert.Matches("^[0-9a-f]{40}$", revision);
            Assert.Equal("PRE ALPHA build: 0.1.0-" + revision, Scene.BuildInfo.BuildHashTf.text);
            Assert.True(Scene.BuildInfo.gameObject.activeSelf);

            Scene.SaveGameProvider.SaveGame.ShowBuildInfo = false;
            Scene.BuildInfo.gameObject.SetActive(false);
            Scene.BuildInfo.gameObject.SetActive(true);
            // With ShowBuildInfo off, the object deactivates itself as soon as it is enabled
            // again.
            Assert.False(Scene.BuildInfo.gameObject.activeSelf);
        }
    }
}
