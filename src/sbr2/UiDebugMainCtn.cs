/*
 * Main debug panel that routes clicks on its child buttons by substring matches on the clicked
 * object's name. Its actions cover saving, resets, a test reward, quality and render scale,
 * post-processing, frame rate, HUD hiding, camera offset, shadows and switching to the server
 * panel. It joins the input matrix from Update once a matrix exists and leaves it on disable. On
 * enable it closes the in-game debug buttons if they are open and refreshes every label from live
 * settings. Branches that switch to another panel deactivate this one first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace zenvelin.sbr2
{
    public class UiDebugMainCtn : UiBaseForMatrix<UiStack>
    {
        public UserAnchorProvider UserAnchorProvider;
        public SaveGameProvider   SaveGameProvider;
        public RuntimeDataProvider RuntimeDataProvider;

        public TextMeshProUGUI QualityBtnText;
        public TextMeshProUGUI RenderScaleText;
        public TextMeshProUGUI PostProText;
        public TextMeshProUGUI FpsText;
        public TextMeshProUGUI ToggleHudText;
        public TextMeshProUGUI CamOffsetText;
        public TextMeshProUGUI CastShadowsText;
        public UiDebugServerCtn UiDebugServerCtn;

        /// <summary>
        /// Canvases disabled by the HUD toggle. A non-empty list means the HUD is currently hidden,
        /// and the next toggle re-enables exactly these.
        /// </summary>
        protected List<Canvas> hiddenCanvases = new List<Canvas>();
        protected bool addedToMatrix;
        /// <summary>
        /// Frame rate shown and cycled by the FPS button. It is read from
        /// Application.targetFrameRate on enable and after each toggle.
        /// </summary>
        protected int currentFPS;

        protected Game game;
        /// <summary>
        /// Searches all loaded scenes, including inactive objects, on first use and caches the
        /// result. A destroyed Game compares equal to null, which triggers a new search.
        /// </summary>
        public Game Game {
            get {
                if(game == null)
                {
                    game = Utils.FindObjectInAllLoadedScenes<Game>(includeInactive: true);
                }
                return game;
            }
        }


        public override UiStack GetUiStack()
        {
            return UiStack.Debug;
        }

        public void Update()
        {
            if (!addedToMatrix && InputMatrixProvider.InputMatrix.HasMatrix())
            {
                SetInputEnabled(true);
                addedToMatrix = true;
            }
        }

        public void OnEnable()
        {
            // The toggle is called only when the in-game debug buttons container is active, so
            // opening this panel never opens that container.
            var gameDebug = Utils.FindObjectInAllLoadedScenes<GameDebug>(includeInactive: false);
            if (gameDebug != null && gameDebug.GameDebugButtonsCtn.activeSelf)
            {
                gameDebug.ToggleGameDebugButtons();
            }

            // Re-read on every enable because the frame rate may have been changed elsewhere while
            // the panel was hidden.
            currentFPS = Application.targetFrameRate;

            updateQualityText();
            updateRenderScaleText();
            updatePostProText();
            updateFpsText();
            updateHudText();
            updateCamOffsetText();
            updateCastShadowsText();
        }

        public void OnDisable()
        {
            if (addedToMatrix)
            {
                addedToMatrix = false;
                SetInputEnabled(false);
            }
        }

        public override bool OnPointerClick(GameObject target)
        {
            if (target.transform.IsChildOf(transform))
            {
                bool keepOpen = true;

                // Links the game's current inventory into the save game before persisting, so the
                // saved data includes it; Persist's result is only logged.
                if (target.name.Contains("Btn Main Debug Save"))
                {
                    Game game = Utils.FindObjectInAllLoadedScenes<Game>(includeInactive: true);
                    SaveGameProvider.SaveGame.LinkInventory(game.Inventory);
                    Debug.Log("Debug saving, result: " + SaveGameProvider.Persist());
                    return true;
                }
                else if (target.name.Contains("Btn Main Debug Reward"))
                {
                    // Builds a fixed bundle of 5 shards, with no item or ability and a final value
                    // of 0, and passes it to ShowGenericRewards.
                    Rewards rewards = Utils.FindObjectInAllLoadedScenes<Rewards>(includeInactive: true);

                    AbilityReward ability = null;
                    ResourceBundle resources = new ResourceBundle(
                            new ResourceAmount(Resource.Shard, 5)
                            );
                    RewardBundle reward = new RewardBundle(null, ability, resources, 0);
                    rewards.ShowGenericRewards(reward);

                    return true;
                }
                else if (target.name.Contains("Btn Main Debug Reset") && !target.name.Contains("Btn Main Debug Reset Completely"))
                {
                    SaveGameProvider.SaveGame.Reset();
                    SaveGameProvider.Persist();
                    return true;
                }
                else if (target.name.Contains("Btn Main Debug Reset Completely"))
                {
                    // Resets with true, persists and resets the user anchor before quitting, so
                    // those changes are made before Utils.Quit runs.
                    SaveGameProvider.SaveGame.Reset(true);
                    SaveGameProvider.Persist();
                    UserAnchorProvider.DoReset(true);
                    Utils.Quit();
                    return true;
                }
                else if (target.name.Contains("Btn Main Use Gravity Inverted Controls"))
                {
                    // Flips the flag, persists it at once and rewrites the clicked button's own
                    // label to show the new state.
                    SaveGameProvider.SaveGame.UseGravityInvertedControls = !SaveGameProvider.SaveGame.UseGravityInvertedControls;
                    SaveGameProvider.Persist();
                    target.gameObject.GetComponentInChildren<TextMeshProUGUI>().text = "Gravity Inv. Controls\n<size=70%> currently " + (SaveGameProvider.SaveGame.UseGravityInvertedControls ? "ON" : "OFF") + " </size>";
                    return true;
                }
                else if (target.name.Contains("Btn Main Debug Game"))
                {
                    // If no active GameDebug exists, the click still counts as handled but the
                    // panel stays open.
                    GameDebug gameDebug = Utils.FindObjectInAllLoadedScenes<GameDebug>(includeInactive: false);
                    if (gameDebug)
                    {
                        gameObject.SetActive(false);
                        SetActiveAndInput(false);
                        gameDebug.ToggleGameDebugButtons();
                    }
                    return true;
                }
                else if (target.name.Contains("Btn Main Quality Plus"))
                {
                    Main main = Utils.FindObjectInAllLoadedScenes<Main>(includeInactive: false);
                    if (main)
                    {
                        // Quality levels run from 0 to 4, so at level 4 the check 4 + 1 < 5 fails
                        // and nothing changes, though the label is still refreshed.
                        if (QualitySettings.GetQualityLevel() + 1 < 5)
                        {
                            main.ChangeQualityIgnoringSaveGame(QualitySettings.GetQualityLevel() + 1);
                        }
                        updateQualityText();
                    }
                    keepOpen = false;
                    return true;
                }
                else if (target.name.Contains("Btn Main Quality Minus"))
                {
                    Main main = Utils.FindObjectInAllLoadedScenes<Main>(includeInactive: false);
                    if (main)
                    {
                        // Level 0 is the floor; at 0 the click only refreshes the label.
                        if (QualitySettings.GetQualityLevel() > 0)
                        {
                            main.ChangeQualityIgnoringSaveGame(QualitySettings.GetQualityLevel() - 1);
                        }
                        updateQualityText();
                    }
                    keepOpen = false;
                    return true;
                }
                else if (target.name.Contains("Btn Main Quality Render Scale Minus"))
                {
                    // Render scale belongs to the pipeline asset of the current quality level, so
                    // the change applies to that level only. Each click steps by 0.1 within 0.1 to
                    // 1.9, so 1.0 becomes 0.9 and 0.1 stays 0.1.
                    UniversalRenderPipelineAsset urp = QualitySettings.GetRenderPipelineAssetAt(QualitySettings.GetQualityLevel()) as UniversalRenderPipelineAsset;
                    urp.renderScale = Mathf.Clamp(urp.renderScale - 0.1f, 0.1f, 1.9f);
                    updateRenderScaleText();
                    keepOpen = false;
                    return true;
                }
                else if (target.name.Contains("Btn Main Quality Render Scale Plus"))
                {
                    UniversalRenderPipelineAsset urp = QualitySettings.GetRenderPipelineAssetAt(QualitySettings.GetQualityLevel()) as UniversalRenderPipelineAsset;
                    // Steps up by 0.1 with the same clamp, so 1.8 becomes 1.9 and 1.9 stays.
                    urp.renderScale = Mathf.Clamp(urp.renderScale + 0.1f, 0.1f, 1.9f);
                    updateRenderScaleText();
                    keepOpen = false;
                    return true;
                }
                else if (target.name.Contains("Btn Main Toggle PostProcessing"))
                {
                    // Toggles post-processing on the main camera's URP camera data, which is also
                    // where updatePostProText reads it.
                    UniversalAdditionalCameraData cameraData = Camera.main.gameObject.GetComponent<UniversalAdditionalCameraData>();
                    cameraData.renderPostProcessing = !cameraData.renderPostProcessing;
                    updatePostProText();
                    return true;
                }
                else if (target.name.Contains("Btn Main Toggle Fps"))
                {
                    // Cycles between 30 and the screen refresh rate: any value above 30 becomes
                    // 30, and 30 becomes the refresh rate, such as 60. A value below 30, such as
                    // -1, is left unchanged.
                    if (currentFPS > 30)
                    {
                        Application.targetFrameRate = 30;
                    }
                    else if (currentFPS == 30)
                    {
                        Application.targetFrameRate = Screen.currentResolution.refreshRate;
                    }

                    currentFPS = Application.targetFrameRate;
                    updateFpsText();
                    return true;
                }
                else if (target.name.Contains("Btn Main Toggle HUD"))
                {
                    // A second click re-enables exactly the canvases hidden by the first one and
                    // empties the list.
                    if (hiddenCanvases.Count > 0)
                    {
                        foreach (var canvas in hiddenCanvases)
                        {
                            canvas.enabled = true;
                        }

                        hiddenCanvases.Clear();
                    }
                    else
                    {
                        // Canvases under this panel's parent are excluded, so the debug UI stays
                        // visible and usable to restore the HUD. Only canvases on active objects
                        // are found.
                        hiddenCanvases = Utils.FindObjectsInAllLoadedScenes<Canvas>(includeInactive: false).Where(c => !c.transform.IsChildOf(transform.parent)).ToList();
                        foreach (var canvas in hiddenCanvases)
                        {
                            canvas.enabled = false;
                        }
                    }
                    updateHudText();
                    return true;
                }
                else if (target.name.Contains("Btn Main Cam Plus"))
                {
                    // Each click changes the camera's distance offset by one, and the label reads
                    // the new value back from the camera.
                    Game.Cameraman.DistanceOffset++;
                    updateCamOffsetText();
                    keepOpen = false;
                    return true;
                }
                else if (target.name.Contains("Btn Main Cam Minus"))
                {
                    Game.Cameraman.DistanceOffset--;
                    updateCamOffsetText();
                    keepOpen = false;
                    return true;
                }
                else if (target.name.Contains("Btn Main Debug Server"))
                {
                    // Deactivates this panel and its input before activating the server panel, so
                    // only one of the two receives input.
                    gameObject.SetActive(false);
                    SetActiveAndInput(false);
                    UiDebugServerCtn.SetActiveAndInput(true);
                    return true;
                }

                // Checked as a separate if, but still reached only when none of the branches above
                // returned.
                if (target.name.Contains("Btn Main Toggle Shadows"))
                {
                    UtilsUniversalRenderPipelineAsset.CurrentMainLightCastShadows = !UtilsUniversalRenderPipelineAsset.CurrentMainLightCastShadows;

                    updateCastShadowsText();
                    keepOpen = false;
                    return true;
                }

                // Any child click that matched no branch above hides the panel.
                if (keepOpen)
                {
                    gameObject.SetActive(false);
                }
            }

            return false;
        }
        
        /// <summary>
        /// Maps quality levels 0 to 4 to names; any other level gets an empty name. For example,
        /// level 2 shows "2 mid". Render scale, post-processing and shadow labels are refreshed
        /// too, because they can change with the quality level.
        /// </summary>
        protected void updateQualityText()
        {
            var title = "";
            if(QualitySettings.GetQualityLevel() == 0)
            {
                title = "bad";
            }
            if(QualitySettings.GetQualityLevel() == 1)
            {
                title = "low";
            }
            if(QualitySettings.GetQualityLevel() == 2)
            {
                title = "mid";
            }
            if(QualitySettings.GetQualityLevel() == 3)
            {
                title = "high";
            }
            if(QualitySettings.GetQualityLevel() == 4)
            {
                title = "ultra";
            }
            QualityBtnText.text = "Quality:\n<size=70%>" + QualitySettings.GetQualityLevel() + " " + title + "</size>";
            updateRenderScaleText();
            updatePostProText();
            updateCastShadowsText();
        }

        /// <summary>
        /// Reads the render scale from the current quality level's pipeline asset, so it shows the
        /// value for whichever level is active.
        /// </summary>
        protected void updateRenderScaleText()
        {
            UniversalRenderPipelineAsset urp = QualitySettings.GetRenderPipelineAssetAt(QualitySettings.GetQualityLevel()) as UniversalRenderPipelineAsset;
            RenderScaleText.text = "RenderScale:\n<size=70%>" + UtilsGame.FormatNumber(urp.renderScale, 2) + "</size>";
        }

        protected void updatePostProText()
        {
            var postProEnabled = Camera.main.gameObject.GetComponent<UniversalAdditionalCameraData>().renderPostProcessing;
            PostProText.text = "Toggle PostPro\n<size=70%>is " + (postProEnabled ? "ON" : "OFF") + "</size>";
        }

        protected void updateFpsText()
        {
            FpsText.text = "Toggle FPS\n<size=70%>is " + currentFPS + "</size>";
        }

        protected void updateHudText()
        {
            // The bool is converted to text, so the label reads "True" while the HUD is hidden and
            // "False" otherwise.
            ToggleHudText.text = "Toggle HUD\n<size=70%>is " + (hiddenCanvases.Count > 0) + "</size>";
        }

        protected void updateCamOffsetText()
        {
            // Reads the offset through the Game property, so it needs a Game in a loaded scene.
            CamOffsetText.text = "Cam Offset\n<size=70%>is " + Game.Cameraman.DistanceOffset + "</size>";
        }

        protected void updateCastShadowsText()
        {
            CastShadowsText.text = "Shadows\n<size=70%>is " + (UtilsUniversalRenderPipelineAsset.CurrentMainLightCastShadows ? "ON" : "OFF") + "</size>";
        }
    }
}
