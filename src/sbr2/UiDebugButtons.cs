/*
 * Debug button bar that joins the input matrix once one exists and mirrors the runtime
 * ShowInGameHUDs flag onto its canvas. It handles two child buttons: one opens or closes the main
 * debug panel, the other hides or restores the active UiDebugCanvas objects along with the panel
 * toggle button and the FPS display. The static ShowDebugCanvases flag and HiddenDebugCanvases
 * list are shared with UiDebugCanvas, which adds itself to the list when it wakes while the flag
 * is off. As a result, one restore click re-enables canvases hidden either way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace zenvelin.sbr2
{
    public class UiDebugButtons : UiBaseForMatrix<UiStack>
    {
        public SaveGameProvider SaveGameProvider;
        public RuntimeDataProvider RuntimeDataProvider;
        public GameObject MainDebugCtn;
        public GameObject ShowDebugCtnBtn;
        public GameObject Fps;

        /// <summary>
        /// True while input is registered; set in Update and cleared in OnDisable, so
        /// SetInputEnabled is called once per registration and once per removal.
        /// </summary>
        protected bool addedToMatrix;
       
        protected Canvas canvas;
        /// <summary>
        /// Caches GetComponent on first use; Unity's null check makes it look up the component
        /// again if the cached one was destroyed.
        /// </summary>
        public Canvas Canvas {
            get {
                if(canvas == null)
                {
                    canvas = GetComponent<Canvas>();
                }
                return canvas;
            }
        }

        /// <summary>
        /// Static state shared with every UiDebugCanvas: the current visibility and the canvases
        /// hidden by the toggle, which are re-enabled on the next show.
        /// </summary>
        public static bool ShowDebugCanvases = true;
        public static List<UiDebugCanvas> HiddenDebugCanvases = new List<UiDebugCanvas>();

        public override UiStack GetUiStack()
        {
            return UiStack.DebugButtons0;
        }

        public void Update()
        {
            // Registration waits until the input matrix reports a matrix, since it may not exist
            // yet when this component first updates.
            if (!addedToMatrix && InputMatrixProvider.InputMatrix.HasMatrix())
            {
                SetInputEnabled(true);
                addedToMatrix = true;
            }

            // The canvas is written only when it differs from the runtime flag, so the HUD setting
            // is followed every frame without reassigning an unchanged value.
            if (Canvas.enabled != RuntimeDataProvider.Data.ShowInGameHUDs)
            {
                Canvas.enabled = RuntimeDataProvider.Data.ShowInGameHUDs;
            }
        }

        public void OnDisable()
        {
            if (addedToMatrix)
            {
                addedToMatrix = false;
                SetInputEnabled(false);
            }
        }

        /// <summary>
        /// Returns true only for the two handled buttons under this object; other clicks, including
        /// ones outside it, return false.
        /// </summary>
        public override bool OnPointerClick(GameObject target)
        {
            if (target.transform.IsChildOf(transform))
            {
                if (target.name.Contains("Btn Main Debug Open Ctn"))
                {
                    MainDebugCtn.SetActive(!MainDebugCtn.activeSelf);
                    return true;
                }
                else if (target.name.Contains("Btn Main Debug Show Buttons"))
                {
                    ShowDebugCanvases = !ShowDebugCanvases;
                    
                    // Closes the main debug panel while the toggle button is still active, that
                    // is, before the toggle button itself is hidden below.
                    if (ShowDebugCtnBtn.activeSelf)
                    {
                        MainDebugCtn.SetActive(false);
                    }

                    ShowDebugCtnBtn.SetActive(ShowDebugCanvases);
                    Fps.SetActive(ShowDebugCanvases);

                    if (!ShowDebugCanvases)
                    {
                        // Only debug canvases on active objects are found and recorded. Inactive
                        // ones are not disabled here and are left to register themselves in Awake.
                        Utils.FindObjectsInAllLoadedScenes<UiDebugCanvas>(includeInactive: false).ForEach(c => {
                            c.SetVisible(ShowDebugCanvases);
                            HiddenDebugCanvases.Add(c);
                        });
                    }
                    else
                    {
                        // Entries destroyed since they were hidden compare equal to null in Unity
                        // and are skipped; the list is then emptied for the next hide.
                        HiddenDebugCanvases.ForEach(c => {
                            if(c != null) {
                                c.SetVisible(ShowDebugCanvases);
                            }
                        });
                        HiddenDebugCanvases.Clear();
                    }

                    return true;
                }
            }

            return false;
        }
    }
}
