// Stand-in for the Unity engine (not Unity itself): time, input, screen and device facts,
// application, logging, PlayerPrefs in a file, JsonUtility over Newtonsoft.Json, cameras,
// canvases, quality levels, particles and 2D colliders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        internal static float frameDuration = 1f / 60f;

        /// <summary>
        /// Every frame moves by the fixed frameDuration, realtimeSinceStartup included, and Advance
        /// leaves fixedTime untouched. In Unity, realtimeSinceStartup follows the wall clock,
        /// deltaTime is the measured frame time, and fixedTime grows with the fixed updates.
        /// </summary>
        internal static void Advance()
        {
            frameCount++;
            realtimeSinceStartup += frameDuration;
            deltaTime = frameDuration * timeScale;
            time += deltaTime;
        }

        internal static void Reset() { time = deltaTime = fixedTime = realtimeSinceStartup = 0; frameCount = 0; timeScale = 1; }
    }

    public enum KeyCode
    {
        Backspace = 8, Return = 13, Escape = 27, Space = 32, A = 97, D = 100, J = 106,
        KeypadEnter = 271, LeftArrow = 276, JoystickButton0 = 330, JoystickButton1,
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static readonly List<Touch> touchList = new List<Touch>();
        internal static readonly bool[] mouseDown = new bool[3], mouseUp = new bool[3];
        internal static readonly List<(int frame, Action apply)> pending = new List<(int, Action)>();

        public static bool touchSupported { get; internal set; }
        public static bool mousePresent { get; internal set; } = true;
        internal static string[] joysticks = new string[0];
        public static Vector3 mousePosition { get; internal set; }

        public static string[] GetJoystickNames() => joysticks.ToArray();
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static bool GetKeyUp(KeyCode k) => up.Contains(k);
        public static bool GetMouseButtonDown(int b) => mouseDown[b];
        public static bool GetMouseButtonUp(int b) => mouseUp[b];
        public static int touchCount => touchList.Count;
        public static Touch GetTouch(int i) => touchList[i];

        internal static void BeginFrame()
        {
            down.Clear(); up.Clear(); Array.Clear(mouseDown); Array.Clear(mouseUp);
            touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < touchList.Count; i++) touchList[i] = new Touch { fingerId = touchList[i].fingerId, position = touchList[i].position, phase = TouchPhase.Stationary };
            var due = pending.Where(p => p.frame <= Time.frameCount).ToList();
            pending.RemoveAll(p => p.frame <= Time.frameCount);
            foreach (var p in due) p.apply();
        }

        internal static void Reset()
        {
            down.Clear(); up.Clear(); touchList.Clear(); pending.Clear();
            Array.Clear(mouseDown); Array.Clear(mouseUp);
            touchSupported = false; mousePresent = true; joysticks = new string[0]; mousePosition = Vector3.zero;
        }
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static float dpi { get; internal set; }
        public static bool fullScreen { get; internal set; }
        public static Resolution currentResolution { get; internal set; } = new Resolution { width = 1920, height = 1080, refreshRate = 60 };

        /// <summary>
        /// Here width, height and fullScreen change at once and currentResolution stays as it was.
        /// Unity applies a resolution switch when the current frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool full)
        {
            width = w; height = h; fullScreen = full;
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed name, whereas Unity reports the running device's model.
        /// </summary>
        public static string deviceModel { get; internal set; } = "Stand-in device";
        public static string operatingSystem { get; internal set; } = Environment.OSVersion.ToString();
    }

    public static class Application
    {
        /// <summary>
        /// The system temp folder, whereas Unity gives each application its own data folder.
        /// </summary>
        public static string persistentDataPath { get; internal set; } = Path.GetTempPath();
        public static int targetFrameRate { get; set; } = -1;
        public static bool isQuitting { get; internal set; }
        /// <summary>
        /// Only sets isQuitting and logs a line, and the process keeps running. A Unity player
        /// shuts down on Quit.
        /// </summary>
        public static void Quit() { isQuitting = true; Debug.Log("Application.Quit()"); }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message?.ToString());
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception e) => Console.WriteLine("Exception: " + e);
        /// <summary>The stand-in has no renderer, so lines are drawn nowhere.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    /// <summary>Preferences kept in a JSON file in the persistent data folder.</summary>
    public static class PlayerPrefs
    {
        static string loadedFrom;
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, string> Values
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static void Save() { Directory.CreateDirectory(Application.persistentDataPath); File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values)); }
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
        /// <summary>
        /// Every SetString and DeleteKey writes the file immediately. Unity keeps changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
    }

    /// <summary>
    /// Serializes as Unity does: public and [SerializeField] fields, no properties, no engine
    /// object references, with the ISerializationCallbackReceiver calls; hands on to Newtonsoft.Json.
    /// </summary>
    public static class JsonUtility
    {
        sealed class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                var list = new List<MemberInfo>();
                for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && Serializable(f.FieldType)));
                return list;
            }

            static bool Serializable(Type t)
            {
                if (t.IsArray) return Serializable(t.GetElementType());
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
                if (typeof(Object).IsAssignableFrom(t) || Nullable.GetUnderlyingType(t) != null) return false;
                return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsDefined(typeof(SerializableAttribute), false);
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type type)
            {
                var c = base.CreateObjectContract(type);
                if (type.GetConstructor(Type.EmptyTypes) == null && !type.IsValueType)
                {
                    c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(type);
                    c.DefaultCreatorNonPublic = false;
                }
                return c;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        public static string ToJson(object obj, bool prettyPrint = false)
        {
            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        }

        public static T FromJson<T>(string json)
        {
            var obj = JsonConvert.DeserializeObject<T>(json, settings);
            (obj as ISerializationCallbackReceiver)?.OnAfterDeserialize();
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, settings);
            (objectToOverwrite as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float aspect => (float)Screen.width / Screen.height;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        public static Camera main =>
            SceneManager.scene.GetRootGameObjects().SelectMany(g => g.GetComponentsInChildren<Camera>(false)).FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        float TanHalf => Mathf.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);

        /// <summary>Perspective projection: the camera looks along its local +z.</summary>
        public Vector3 WorldToViewportPoint(Vector3 world)
        {
            var p = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            return new Vector3(0.5f + p.x / (p.z * TanHalf * aspect) * 0.5f, 0.5f + p.y / (p.z * TanHalf) * 0.5f, p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var p = new Vector3((v.x - 0.5f) * 2 * v.z * TanHalf * aspect, (v.y - 0.5f) * 2 * v.z * TanHalf, v.z);
            return transform.position + transform.rotation * p;
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            var v = WorldToViewportPoint(world);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }
    }

    public sealed class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public sealed class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    public class Collider2D : Behaviour { }

    /// <summary>Particles are not simulated (renderer); the system keeps its play, pause and emission state.</summary>
    public sealed class ParticleSystem : Component
    {
        internal bool emitting = true;
        public bool isPlaying { get; private set; } = true;
        public bool isPaused { get; private set; }
        public float time { get; private set; }
        public bool isEmitting => isPlaying && emitting;
        public EmissionModule emission => new EmissionModule(this);

        public void Play() { isPlaying = true; isPaused = false; }
        public void Pause() { isPaused = true; }
        /// <summary>
        /// Adds t to time on each call. Unity's Simulate restarts the system by default before
        /// advancing it, so there the time does not accumulate across calls.
        /// </summary>
        public void Simulate(float t) { time += t; isPaused = true; }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.emitting; set => ps.emitting = value; }
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world;
            if (cam == null) world = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            else
            {
                var near = cam.ViewportToWorldPoint(new Vector3(screenPoint.x / cam.pixelWidth, screenPoint.y / cam.pixelHeight, 1));
                var dir = near - cam.transform.position;
                var normal = rect.rotation * Vector3.forward;
                float denom = Vector3.Dot(dir, normal);
                if (Mathf.Abs(denom) < 1e-6f) { localPoint = Vector2.zero; return false; }
                world = cam.transform.position + dir * (Vector3.Dot(rect.position - cam.transform.position, normal) / denom);
            }
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }

    public static class QualitySettings
    {
        internal static int level = 2;
        internal static Rendering.Universal.UniversalRenderPipelineAsset[] assets;

        /// <summary>
        /// Five new assets with default settings are created on first use; none of them comes from
        /// a project's quality settings.
        /// </summary>
        static Rendering.Universal.UniversalRenderPipelineAsset[] Assets =>
            assets ??= Enumerable.Range(0, 5).Select(_ => ScriptableObject.CreateInstance<Rendering.Universal.UniversalRenderPipelineAsset>()).ToArray();

        public static int GetQualityLevel() => level;
        /// <summary>
        /// applyExpensiveChanges is ignored, and the index is clamped to 0–4. In Unity, the flag
        /// decides whether expensive changes such as anti-aliasing are applied at once.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = Mathf.Clamp(index, 0, 4);
        public static Rendering.RenderPipelineAsset GetRenderPipelineAssetAt(int index) => Assets[index];
        internal static void Reset() { level = 2; assets = null; }
    }
}

namespace UnityEngine.Rendering
{
    public class RenderPipelineAsset : ScriptableObject { }
}

namespace UnityEngine.Rendering.Universal
{
    public sealed class UniversalRenderPipelineAsset : RenderPipelineAsset
    {
        public float renderScale = 1f;
        public bool supportsMainLightShadows = true;
    }

    public sealed class UniversalAdditionalCameraData : MonoBehaviour
    {
        public bool renderPostProcessing = true;
    }
}

namespace UnityEngine.Scripting
{
    public static class GarbageCollector
    {
        public enum Mode { Disabled, Enabled, Manual }
        /// <summary>
        /// Setting GCMode only stores the value, and the .NET collector keeps running. In Unity,
        /// Disabled stops garbage collections where the platform supports it.
        /// </summary>
        public static Mode GCMode { get; set; } = Mode.Enabled;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace SimpleJSON
{
    /// <summary>The scripts import this namespace and call nothing in it.</summary>
    internal static class Imported { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal SceneManager.SceneData data;
        public string name => data?.name;
        public bool IsValid() => data != null;
        public GameObject[] GetRootGameObjects() => data.GetRootGameObjects();
    }

    public static class SceneManager
    {
        internal sealed class SceneData
        {
            internal string name = "Main";
            internal readonly List<GameObject> objects = new List<GameObject>();
            internal GameObject[] GetRootGameObjects() => objects.Where(g => !g.destroyed && g.transform.parent == null).ToArray();
        }

        internal static SceneData scene = new SceneData();
        internal static List<string> buildScenes = new List<string> { "Assets/Scenes/Main.unity" };
        public static int sceneCount => 1;
        public static int sceneCountInBuildSettings => buildScenes.Count;
        /// <summary>
        /// Any index returns the single scene, with no range check. Unity throws for an index
        /// outside the loaded scenes.
        /// </summary>
        public static Scene GetSceneAt(int i) => new Scene { data = scene };
        public static Scene GetActiveScene() => new Scene { data = scene };
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int i) => SceneManager.buildScenes[i];
    }
}
