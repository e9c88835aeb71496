// The example plays Unity's part: it builds the objects that the game's scene would hold and sets
// their fields, as loading the scene would, before each object wakes. No game logic lives here.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using zenvelin.sbr2;
using zenvelin.sbr2.server;

namespace Example
{
    /// <summary>
    /// The scene: Main, ServerAPI, the providers, the game with its bike and camera, and the
    /// screens. Canvases are screen-sized; each button sits in its own cell of a grid so that a
    /// click at its centre hits it.
    /// </summary>
    public class ExampleScene
    {
        /// <summary>
        /// Each public field keeps a reference to a component that build creates, so the caller can
        /// drive or inspect the scene after Build returns; Program reaches Bike and Challenges this
        /// way.
        /// </summary>
        public Main Main;
        public ServerAPI ServerAPI;
        public SaveGameProvider SaveGameProvider;
        public UserAnchorProvider UserAnchorProvider;
        public RuntimeDataProvider RuntimeDataProvider;
        public RecordingLibrariesProvider RecordingLibrariesProvider;
        public Game Game;
        public Bike Bike;
        public Camera Camera;
        public Cameraman2D Cameraman;
        public CameraParticles CameraParticles;
        public UiGameControlsKeyboard KeyboardControls;
        public UiGameControlsTouchCustom TouchControls;
        public UiGameCrashed Crashed;
        public UiLetterBoxes LetterBoxes;
        public UiDebugButtons DebugButtons;
        public UiDebugMainCtn DebugMain;
        public UiDebugServerCtn DebugServer;
        public GameDebug GameDebug;
        public UiBuildInfo BuildInfo;
        public Rewards Rewards;
        public UiGameChallenges Challenges;
        public UiFeedbackNewsletter FeedbackNewsletter;
        public CanvasLoadingScreen LoadingScreen;
        public JetpackCanvas Jetpack;
        public RocketCanvas Rockets;
        public TeleportCanvas Teleports;

        /// <summary>
        /// Index of the next free grid cell, shared by every Button call on every canvas, so no two
        /// buttons overlap, even on screens that start hidden. The grid has 16 columns: cell 17 is
        /// column 1, row 1.
        /// </summary>
        int cell;
        /// <summary>
        /// Each object made by Obj, in creation order, with the active flag it should end with; the
        /// two loops at the end of build read it.
        /// </summary>
        readonly List<(GameObject go, bool active)> toActivate = new List<(GameObject, bool)>();

        /// <summary>
        /// A new object, still asleep: it wakes when Build ends, after its fields are set.
        /// </summary>
        GameObject Obj(string name, Transform parent = null, bool active = true, bool rect = false)
        {
            // The RectTransform has to be chosen when the object is created. Panel, Text and
            // Button cast transform to RectTransform, and that cast only holds for objects made
            // with rect true.
            var go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            // Deactivated before any component is added, so the components' Awake and OnEnable
            // wait until the final activation, by which time build has set their fields.
            go.SetActive(false);
            if (parent != null) go.transform.SetParent(parent, false);
            toActivate.Add((go, active));
            return go;
        }

        /// <summary>A screen-sized rect, its origin at the bottom left of the screen.</summary>
        GameObject Panel(string name, Transform parent, bool active = true, bool canvas = false)
        {
            var go = Obj(name, parent, active, rect: true);
            var rt = (RectTransform)go.transform;
            // With anchors and pivot at zero, anchoredPosition runs from the parent's bottom-left
            // corner to this rect's bottom-left corner, and sizeDelta is the full size. On a 1920
            // by 1080 screen the rect spans 0 to 1920 by 0 to 1080 inside its parent.
            rt.anchorMin = rt.anchorMax = rt.pivot = Vector2.zero;
            // Screen.width and Screen.height are read at this point, so the host has to set the
            // screen size before Build.
            rt.sizeDelta = new Vector2(Screen.width, Screen.height);
            // Only screen roots get a Canvas; nested panels draw on their root's canvas.
            if (canvas) go.AddComponent<Canvas>();
            return go;
        }

        /// <summary>A label: it takes no raycasts, so a click lands on what lies under it.</summary>
        TextMeshProUGUI Text(string name, Transform parent, bool active = true)
        {
            var tf = Obj(name, parent, active, rect: true).AddComponent<TextMeshProUGUI>();
            tf.raycastTarget = false;
            return tf;
        }

        /// <summary>A clickable image in the next free cell of the grid, with a label.</summary>
        GameObject Button(string name, Transform parent, bool active = true)
        {
            var go = Obj(name, parent, active, rect: true);
            var rt = (RectTransform)go.transform;
            // Anchors sit at the parent's bottom-left, but the pivot stays at its default centre,
            // so anchoredPosition places the button's centre.
            rt.anchorMin = rt.anchorMax = Vector2.zero;
            rt.sizeDelta = new Vector2(100, 50);
            // The column is cell modulo 16 and the row is cell divided by 16. Columns are 115
            // apart for 100-wide buttons, and rows are 60 apart for 50-high ones, counted down
            // from the top. On a 1080-high screen, cell 0 is centred at (60, 1040), cell 1 at
            // (175, 1040) and cell 16 at (60, 980); column 15 ends at x 1835, inside a 1920-wide
            // screen.
            rt.anchoredPosition = new Vector2(60 + (cell % 16) * 115, Screen.height - 40 - (cell / 16) * 60);
            cell++;
            go.AddComponent<Image>();
            go.AddComponent<Button>();
            // The label is named Label and shows the button's name. Program prints such a label
            // under its button's name and skips it while its text is still just that name.
            Text("Label", go.transform).text = name;
            return go;
        }

        T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

        /// <summary>
        /// Returns the scene with every object already given its final active state. Program calls
        /// it only after setting the screen size that Panel and Button read.
        /// </summary>
        public static ExampleScene Build(string serverUrl, string saveGameFileName = "savegame.json")
        {
            var s = new ExampleScene();
            s.build(serverUrl, saveGameFileName);
            return s;
        }

        void build(string serverUrl, string saveGameFileName)
        {
            // Providers (assets)
            UserAnchorProvider = ScriptableObject.CreateInstance<UserAnchorProvider>();
            // The providers are ScriptableObject instances, not GameObjects, so they never pass
            // through toActivate. They are made first because many components below take a
            // reference to one of them.
            SaveGameProvider = ScriptableObject.CreateInstance<SaveGameProvider>();
            SaveGameProvider.FileName = saveGameFileName;
            // SetFieldValue takes the field by its name as a string, so renaming that field in
            // SaveGameProvider would not be caught when compiling.
            Utils.SetFieldValue(SaveGameProvider, "UserAnchorProvider", UserAnchorProvider);
            RuntimeDataProvider = ScriptableObject.CreateInstance<RuntimeDataProvider>();
            RecordingLibrariesProvider = ScriptableObject.CreateInstance<RecordingLibrariesProvider>();

            // Main, event system, server
            var main = Obj("Main");
            Main = Add<Main>(main);
            Add<EventSystem>(main);
            var server = Obj("ServerAPI");
            server.tag = "server";
            ServerAPI = Add<ServerAPI>(server);
            ServerAPI.Url = serverUrl;

            // Game, bike, camera
            var game = Obj("Game");
            game.tag = "game";
            Bike = Add<Bike>(Obj("Bike"));
            // The bike and the spikes each get a Collider2D. Program's contact command accepts
            // only objects with one and hands it to the bike as a trigger contact.
            Add<Collider2D>(Bike.gameObject);
            var spikes = Obj("Spikes");
            // The spikes take the tag the bike exposes as DeadlyTag, and they sit 30 units along x
            // from the bike, which is left at the origin.
            spikes.tag = Bike.DeadlyTag;
            spikes.transform.position = new Vector3(30, 0, 0);
            Add<Collider2D>(spikes);
            var holder = Obj("Camera Holder");
            holder.transform.position = new Vector3(0, 0, -20);
            holder.transform.rotation = Quaternion.Euler(10, 0, 0);
            var cam = Obj("Main Camera", holder.transform);
            cam.tag = "MainCamera";
            Camera = Add<Camera>(cam);
            Add<UniversalAdditionalCameraData>(cam);
            Cameraman = Add<Cameraman2D>(Obj("Cameraman", game.transform));
            Cameraman.Config = ScriptableObject.CreateInstance<CameramanConfig>();
            CameraParticles = Add<CameraParticles>(Obj("Camera Particles", game.transform));
            CameraParticles.ParticlesStanding = Add<ParticleSystem>(Obj("Particles Standing", CameraParticles.transform));
            CameraParticles.ParticlesMoving = Add<ParticleSystem>(Obj("Particles Moving", CameraParticles.transform));
            // Game is added after the cameraman, particles, camera holder and bike exist, so each
            // of its fields can be filled in the lines that follow.
            Game = Add<Game>(game);
            Game.SaveGameProvider = SaveGameProvider;
            Game.Cameraman = Cameraman;
            Game.CameraParticles = CameraParticles;
            Game.CameraHolder = holder.transform;
            Game.Camera = Camera;
            Game.Bike = Bike;

            // Keyboard controls
            var keys = Panel("Canvas Game Controls Keyboard", null, canvas: true);
            KeyboardControls = Add<UiGameControlsKeyboard>(keys);
            KeyboardControls.RuntimeDataProvider = RuntimeDataProvider;
            // Each control set lists the schemes it handles: the keyboard set handles
            // KeyboardDefault and the touch set handles TouchCustom.
            KeyboardControls.ControlSchemes = new[] { GameControlScheme.KeyboardDefault };
            KeyboardControls.WaitingToRaceCtn = Panel("Waiting To Race", keys.transform);
            KeyboardControls.WaitingToRaceTurnedCtn = Panel("Waiting To Race Turned", keys.transform);
            // Each prompt and key hint sits in the waiting container it belongs to: speed left
            // with the plain one, speed right with the turned one. Hiding a container therefore
            // also hides its prompt and hint.
            KeyboardControls.PressSpeedLeftToStartTf = Text("Press Speed Left To Start", KeyboardControls.WaitingToRaceCtn.transform);
            KeyboardControls.PressSpeedRightToStartTf = Text("Press Speed Right To Start", KeyboardControls.WaitingToRaceTurnedCtn.transform);
            KeyboardControls.PressSpeedLeftKeyAHint = Panel("Key A Hint", KeyboardControls.WaitingToRaceCtn.transform);
            KeyboardControls.PressSpeedRightKeyDHint = Panel("Key D Hint", KeyboardControls.WaitingToRaceTurnedCtn.transform);

            // Touch controls, custom layout
            var touch = Panel("Canvas Game Controls Touch", null, canvas: true);
            TouchControls = Add<UiGameControlsTouchCustom>(touch);
            TouchControls.RuntimeDataProvider = RuntimeDataProvider;
            TouchControls.SaveGameProvider = SaveGameProvider;
            TouchControls.ControlSchemes = new[] { GameControlScheme.TouchCustom };
            TouchControls.WaitingToRaceCtn = Panel("Touch Waiting To Race", touch.transform);
            TouchControls.WaitingToRaceTurnedCtn = Panel("Touch Waiting To Race Turned", touch.transform);
            // Builds one touch button on the grid: the component T on the button object, its
            // background set to the button's Image, an Icon child holding the UiMechanicIcon and
            // its Image, and a UiDragable. It returns the base type, so callers that asked for
            // UiActionButton cast back, which holds because T was that type.
            UiInGameButton inGameButton<T>(string name) where T : UiInGameButton
            {
                var go = Button(name, touch.transform);
                var b = Add<T>(go);
                b.bgImage = go.GetComponent<Image>();
                var icon = Obj("Icon", go.transform, rect: true);
                b.uiMechanicIcon = Add<UiMechanicIcon>(icon);
                b.uiMechanicIcon.IconImage = Add<Image>(icon);
                // The icon lies over the button's centre, so it takes no raycasts and a click
                // there lands on the button.
                b.uiMechanicIcon.IconImage.raycastTarget = false;
                Add<UiDragable>(go);
                return b;
            }
            TouchControls.BtnAction0 = (UiActionButton)inGameButton<UiActionButton>("Btn Action0");
            TouchControls.BtnAction1 = (UiActionButton)inGameButton<UiActionButton>("Btn Action1");
            TouchControls.BtnAction2 = (UiActionButton)inGameButton<UiActionButton>("Btn Action2");
            TouchControls.BtnSpeedLeft = inGameButton<UiInGameButton>("Btn Speed Left");
            TouchControls.BtnSpeedRight = inGameButton<UiInGameButton>("Btn Speed Right");
            TouchControls.BtnTiltLeft = inGameButton<UiInGameButton>("Btn Tilt Left");
            TouchControls.BtnTiltRight = inGameButton<UiInGameButton>("Btn Tilt Right");
            // The drag handles are the UiDragable components on the same seven button objects, so
            // dragging and pressing act on one object.
            TouchControls.Action0 = TouchControls.BtnAction0.GetComponent<UiDragable>();
            TouchControls.Action1 = TouchControls.BtnAction1.GetComponent<UiDragable>();
            TouchControls.Action2 = TouchControls.BtnAction2.GetComponent<UiDragable>();
            TouchControls.SpeedLeft = TouchControls.BtnSpeedLeft.GetComponent<UiDragable>();
            TouchControls.SpeedRight = TouchControls.BtnSpeedRight.GetComponent<UiDragable>();
            TouchControls.TiltLeft = TouchControls.BtnTiltLeft.GetComponent<UiDragable>();
            TouchControls.TiltRight = TouchControls.BtnTiltRight.GetComponent<UiDragable>();
            Game.Controls = new UiGameControls[] { KeyboardControls, TouchControls };

            // Indicators
            var indicators = Panel("Canvas Indicators", null, canvas: true);
            Jetpack = Add<JetpackCanvas>(Panel("Jetpack", indicators.transform));
            Jetpack.container = Panel("Jetpack Container", Jetpack.transform);
            // The container's CanvasGroup is added first, then Jetpack's six tuning values are set
            // in one tuple: y position 0 or -130, scale 1 or 0.7, and alpha 1 in normal use or 0.3
            // when unused.
            Add<CanvasGroup>(Jetpack.container);
            (Jetpack.NormalYPos, Jetpack.LoweredYPos, Jetpack.NormalScale, Jetpack.LoweredScale, Jetpack.NormalAlpha, Jetpack.UnusedAlpha) = (0, -130, 1, 0.7f, 1, 0.3f);
            Rockets = Add<RocketCanvas>(Panel("Rockets", indicators.transform));
            // Three rocket images and three teleport images, each a full-screen panel under its
            // indicator.
            Rockets.rockets = Enumerable.Range(0, 3).Select(i => Add<Image>(Panel("Rocket " + i, Rockets.transform))).ToArray();
            Teleports = Add<TeleportCanvas>(Panel("Teleports", indicators.transform));
            Teleports.items = Enumerable.Range(0, 3).Select(i => Add<Image>(Panel("Teleport " + i, Teleports.transform))).ToArray();
            // These six images cover the whole screen, so they take no raycasts; otherwise they,
            // not a button, could be the object found under a click.
            foreach (var image in Rockets.rockets.Concat(Teleports.items)) image.raycastTarget = false;

            // Crash screen and letterboxes
            LetterBoxes = Add<UiLetterBoxes>(Panel("Canvas LetterBoxes", null, active: false, canvas: true));
            var crashed = Panel("Canvas Crashed", null, active: false, canvas: true);
            Crashed = Add<UiGameCrashed>(crashed);
            Crashed.LetterBoxes = LetterBoxes;
            var timeMachine = Button("Btn TimeMachine", crashed.transform);
            Crashed.TimeMachineBtnLayoutElement = timeMachine;
            // The four crash buttons, in order: restart from beginning, restart from checkpoint,
            // time machine, menu. The time machine button is also the layout element. Their grid
            // cells are taken now, even though the canvas starts hidden.
            Crashed.Buttons = new[] { Button("Btn RestartFromBeginning", crashed.transform), Button("Btn RestartFromCheckpoint", crashed.transform), timeMachine, Button("Btn Menu", crashed.transform) };
            Game.CrashedScreen = Crashed;

            // Rewards and loading screen
            var rewards = Panel("Canvas Rewards", null, canvas: true);
            Rewards = Add<Rewards>(rewards);
            Rewards.GenericRewardsCtn = Panel("Generic Rewards", rewards.transform, active: false);
            Rewards.GenericRewardsTf = Text("Generic Rewards Text", Rewards.GenericRewardsCtn.transform);
            LoadingScreen = Add<CanvasLoadingScreen>(Panel("Canvas Loading", null, active: false, canvas: true));
            LoadingScreen.TitleTf = Text("Title", LoadingScreen.transform);
            LoadingScreen.TextTf = Text("Text", LoadingScreen.transform);

            // Challenges with the feedback panel
            var challenges = Panel("Canvas Challenges", null, active: false, canvas: true);
            Challenges = Add<UiGameChallenges>(challenges);
            Add<UiSelectionHelperControlAware>(challenges);
            Challenges.RuntimeDataProvider = RuntimeDataProvider;
            Challenges.RecordingLibrariesProvider = RecordingLibrariesProvider;
            Challenges.SaveGameProvider = SaveGameProvider;
            // Each checkbox is a panel with a check mark child that starts hidden.
            UiCheckbox checkbox(string name)
            {
                var box = Add<UiCheckbox>(Panel(name, challenges.transform));
                box.CheckMark = Panel(name + " Check", box.transform, active: false);
                return box;
            }
            Challenges.FeedbackCbx = checkbox("Feedback Cbx");
            Challenges.HiddenItemsCbx = checkbox("Hidden Items Cbx");
            Challenges.Race1Cbx = checkbox("Race1 Cbx");
            Challenges.RaceAllCbx = checkbox("RaceAll Cbx");
            Challenges.Balls1Cbx = checkbox("Balls1 Cbx");
            Challenges.Balls2Cbx = checkbox("Balls2 Cbx");
            Challenges.Balls3Cbx = checkbox("Balls3 Cbx");
            Challenges.AllDone = Panel("All Done", challenges.transform, active: false);
            Challenges.StartCtn = Panel("Start Ctn", challenges.transform);
            Challenges.EndCtn = Panel("End Ctn", challenges.transform);
            Challenges.EndFirstCompletionCtn = Panel("End First Completion Ctn", challenges.transform);
            Challenges.ChallengesScrollView = Panel("Challenges Scroll View", challenges.transform);
            // These buttons are held by no field; Program's click command reaches them through
            // their object names.
            Button("StartBtn", Challenges.StartCtn.transform);
            foreach (var name in new[] { "ChallengeBtn Race1", "ChallengeBtn RaceAll", "ChallengeBtn 1Ball", "ChallengeBtn 2Balls", "ChallengeBtn 3Balls" })
                Button(name, Challenges.ChallengesScrollView.transform);
            // The feedback panel sits inside the challenges canvas, so it is only active while
            // that canvas is.
            var feedback = Panel("Feedback Newsletter", challenges.transform);
            FeedbackNewsletter = Add<UiFeedbackNewsletter>(feedback);
            FeedbackNewsletter.SaveGameProvider = SaveGameProvider;
            // Program's type command writes text into these two input fields by object name.
            FeedbackNewsletter.EmailInput = Add<TMP_InputField>(Panel("Email Input", feedback.transform));
            FeedbackNewsletter.FeedbackInput = Add<TMP_InputField>(Panel("Feedback Input", feedback.transform));
            FeedbackNewsletter.StatusTf = Text("Status", feedback.transform);
            Button("SendFeedbackBtn", feedback.transform);
            Button("NewsletterBtn", feedback.transform);
            Button("CloseBtn", feedback.transform);

            // Debug: toolbar, main panel, game debug buttons, server panel, build info
            var toolbar = Panel("Canvas Debug Toolbar", null, canvas: true);
            // Sorting order 10 draws the toolbar above canvases left at order 0.
            toolbar.GetComponent<Canvas>().sortingOrder = 10;
            DebugButtons = Add<UiDebugButtons>(toolbar);
            DebugButtons.SaveGameProvider = SaveGameProvider;
            DebugButtons.RuntimeDataProvider = RuntimeDataProvider;
            DebugButtons.ShowDebugCtnBtn = Button("Btn Main Debug Open Ctn", toolbar.transform);
            Button("Btn Main Debug Show Buttons", toolbar.transform);
            DebugButtons.Fps = Text("Fps", toolbar.transform).gameObject;

            var debugCanvas = Panel("Canvas Debug Main", null, canvas: true);
            debugCanvas.GetComponent<Canvas>().sortingOrder = 10;
            Add<UiDebugCanvas>(debugCanvas);
            // The main debug container starts inactive, and DebugButtons gets it as MainDebugCtn.
            var mainCtn = Panel("Main Debug Ctn", debugCanvas.transform, active: false);
            DebugButtons.MainDebugCtn = mainCtn;
            DebugMain = Add<UiDebugMainCtn>(mainCtn);
            DebugMain.UserAnchorProvider = UserAnchorProvider;
            DebugMain.SaveGameProvider = SaveGameProvider;
            DebugMain.RuntimeDataProvider = RuntimeDataProvider;
            foreach (var name in new[] { "Btn Main Debug Save", "Btn Main Debug Reward", "Btn Main Debug Reset", "Btn Main Debug Reset Completely",
                "Btn Main Use Gravity Inverted Controls", "Btn Main Debug Game", "Btn Main Debug Server", "Btn Main Close" })
                Button(name, mainCtn.transform);
            // Makes a button and returns its label. The true is needed because every object is
            // still inactive during build; without it, GetComponentInChildren would skip the label
            // and return null.
            TextMeshProUGUI labelOf(string name) => Button(name, mainCtn.transform).GetComponentInChildren<TextMeshProUGUI>(true);
            DebugMain.QualityBtnText = labelOf("Btn Main Quality Plus");
            Button("Btn Main Quality Minus", mainCtn.transform);
            DebugMain.RenderScaleText = labelOf("Btn Main Quality Render Scale Plus");
            Button("Btn Main Quality Render Scale Minus", mainCtn.transform);
            DebugMain.PostProText = labelOf("Btn Main Toggle PostProcessing");
            DebugMain.FpsText = labelOf("Btn Main Toggle Fps");
            DebugMain.ToggleHudText = labelOf("Btn Main Toggle HUD");
            DebugMain.CamOffsetText = labelOf("Btn Main Cam Plus");
            Button("Btn Main Cam Minus", mainCtn.transform);
            DebugMain.CastShadowsText = labelOf("Btn Main Toggle Shadows");

            var gameDebugCanvas = Panel("Canvas Game Debug", null, canvas: true);
            Add<UiDebugCanvas>(gameDebugCanvas);
            GameDebug = Add<GameDebug>(gameDebugCanvas);
            // The game debug and server debug containers start inactive under canvases that are
            // active.
            GameDebug.GameDebugButtonsCtn = Panel("Game Debug Buttons Ctn", gameDebugCanvas.transform, active: false);

            var serverCanvas = Panel("Canvas Debug Server", null, canvas: true);
            Add<UiDebugCanvas>(serverCanvas);
            DebugServer = Add<UiDebugServerCtn>(Panel("Debug Server Ctn", serverCanvas.transform, active: false));
            Add<Image>(DebugServer.gameObject);
            DebugServer.SaveGameUploadLogTf = Text("Upload Log", DebugServer.transform);
            DebugMain.UiDebugServerCtn = DebugServer;

            var buildInfo = Panel("Canvas Build Info", null, canvas: true);
            Add<UiDebugCanvas>(buildInfo);
            BuildInfo = Add<UiBuildInfo>(Panel("Build Info", buildInfo.transform));
            BuildInfo.SaveGameProvider = SaveGameProvider;
            BuildInfo.BuildHashTf = Text("Build Hash", BuildInfo.transform);

            // The scene is loaded: each object's own flag comes from the scene, then the roots wake,
            // each object once, parents before children.
            foreach (var (go, active) in toActivate)
                if (go.transform.parent != null) go.SetActive(active);
            // Roots whose flag is false are left inactive but keep their children's flags, so the
            // whole subtree wakes with those flags once the root is activated. Canvas Crashed, for
            // one, stays hidden while its buttons already hold true.
            foreach (var (go, active) in toActivate)
                if (go.transform.parent == null && active) go.SetActive(true);
        }
    }
}
