// Stand-in for the Unity engine (not Unity itself): the host side that plays Unity's part for the
// example and the tests (advance frames, deliver input, set the screen, devices and data folder).
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityStandIn
{
    public static class Host
    {
        /// <summary>Empties the scene and the engine's state, and makes this thread the player loop's.</summary>
        public static void Reset(string dataPath)
        {
            foreach (var root in SceneManager.scene.GetRootGameObjects()) root.DestroyHierarchy();
            SceneManager.scene.objects.Clear();
            Directory.CreateDirectory(dataPath);
            Application.persistentDataPath = dataPath;
            Application.targetFrameRate = -1;
            Application.isQuitting = false;
            Time.Reset(); Input.Reset(); QualitySettings.Reset(); PlayerLoop.Reset();
            DG.Tweening.DOTween.active.Clear();
            UnityEngine.EventSystems.EventSystem.current = null;
        }

        public static void SetFrameRate(int framesPerSecond) => Time.frameDuration = 1f / framesPerSecond;

        public static void Frames(int count = 1)
        {
            for (int i = 0; i < count; i++) PlayerLoop.Frame();
        }

        /// <summary>Runs frames until the condition holds; false when it still fails after maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 6000)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
            {
                PlayerLoop.Frame();
                if (!condition()) System.Threading.Thread.Sleep(1);
            }
            return condition();
        }

        static void At(int framesFromNow, Action apply) => Input.pending.Add((Time.frameCount + 1 + framesFromNow, apply));

        public static void KeyDown(KeyCode key) => At(0, () => Input.down.Add(key));
        public static void KeyUp(KeyCode key) => At(0, () => Input.up.Add(key));

        /// <summary>Key down in the next frame, up in the one after.</summary>
        public static void PressKey(KeyCode key)
        {
            KeyDown(key);
            At(1, () => Input.up.Add(key));
        }

        /// <summary>Mouse button 0 goes down at the point in the next frame and up in the one after.</summary>
        public static void Click(Vector2 screenPoint)
        {
            At(0, () => { Input.mousePosition = screenPoint; Input.mouseDown[0] = true; });
            At(1, () => Input.mouseUp[0] = true);
        }

        /// <summary>A touch begins at the point in the next frame and ends in the one after; as in Unity, it also moves mouse button 0.</summary>
        public static void Touch(Vector2 screenPoint)
        {
            Click(screenPoint);
            At(0, () => Input.touchList.Add(new UnityEngine.Touch { fingerId = 0, position = screenPoint, phase = TouchPhase.Began }));
            At(1, () =>
            {
                for (int i = 0; i < Input.touchList.Count; i++)
                    Input.touchList[i] = new UnityEngine.Touch { fingerId = 0, position = screenPoint, phase = TouchPhase.Ended };
            });
        }

        /// <summary>The screen point at the centre of an object's rect (screen-space canvases).</summary>
        public static Vector2 CenterOf(GameObject go)
        {
            var corners = new Vector3[4];
            ((RectTransform)go.transform).GetWorldCorners(corners);
            return (corners[0] + corners[2]) * 0.5f;
        }

        public static void SendMessage(GameObject go, string message, object argument)
        {
            foreach (var b in go.GetComponents<MonoBehaviour>())
            {
                var m = b.GetType().GetMethod(message, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                m?.Invoke(b, new[] { argument });
            }
        }

        public static void SetScreen(int width, int height, float dpi = 0, int refreshRate = 60)
        {
            Screen.width = width; Screen.height = height; Screen.dpi = dpi;
            Screen.currentResolution = new Resolution { width = width, height = height, refreshRate = refreshRate };
        }

        public static void SetDevices(bool touchSupported, bool mousePresent, params string[] joystickNames)
        {
            Input.touchSupported = touchSupported; Input.mousePresent = mousePresent; Input.joysticks = joystickNames;
        }

        public static bool QuitRequested => Application.isQuitting;
    }
}
