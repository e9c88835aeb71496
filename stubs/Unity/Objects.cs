// Stand-in for the Unity engine (not Unity itself): objects, components, behaviours and the
// transform hierarchy, with Unity's null rules and its Awake/OnEnable/OnDisable messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public string name { get; set; }

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object other ? this == other : o is null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Unity's Object.ToString gives the name followed by the type in parentheses; this gives
        /// only the name.
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) go.DestroyHierarchy();
            else if (obj is Component c && !c.destroyed)
            {
                // Unlike Unity, which defers destruction to the end of the current frame and then
                // sends OnDestroy, this destroys at once and sends no OnDestroy.
                if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) PlayerLoop.Send(b, "OnDisable");
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else if (obj != null) obj.destroyed = true;
        }

        /// <summary>
        /// Unity's Instantiate copies only serialized fields and points references inside the
        /// cloned hierarchy at the copies; this stub copies every field shallowly, so such
        /// references still lead into the original.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent) => original.CloneInto(parent);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        /// <summary>
        /// Unity rejects a tag that is not defined in its tag list; this field takes any string.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            this.name = name;
            var rect = components.Contains(typeof(RectTransform));
            this.components.Add(rect ? new RectTransform() : new Transform());
            this.components[0].gameObject = this;
            SceneManager.scene.objects.Add(this);
            foreach (var t in components.Where(t => t != typeof(RectTransform))) AddComponent(t);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => !destroyed && activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool parentActive = transform.parent == null || transform.parent.gameObject.activeInHierarchy;
            if (!parentActive) { activeSelfField = value; return; }
            if (value)
            {
                activeSelfField = true;
                foreach (var go in transform.SelfAndDescendants(activeOnly: true).ToList())
                    foreach (var b in go.components.OfType<Behaviour>().ToList())
                        if (go.activeInHierarchy) PlayerLoop.Activate(b);
            }
            else
            {
                var list = transform.SelfAndDescendants(activeOnly: true).ToList();
                activeSelfField = false;
                foreach (var go in list)
                    foreach (var b in go.components.OfType<Behaviour>().ToList())
                        if (b.enabled && b.awoken) PlayerLoop.Send(b, "OnDisable");
            }
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (!(transform is RectTransform) && type == typeof(RectTransform))
                {
                    var old = transform; var rt = new RectTransform { gameObject = this };
                    rt.CopyFrom(old);
                    components[0] = rt;
                }
                return transform;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { req.m_Type0, req.m_Type1 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is Behaviour b && activeInHierarchy) PlayerLoop.Activate(b);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component GetComponent(Type t) => components.FirstOrDefault(c => t.IsInstanceOfType(c));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(components.OfType<T>()); }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            transform.SelfAndDescendants(!includeInactive).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        public static GameObject FindGameObjectWithTag(string tag) =>
            SceneManager.scene.GetRootGameObjects().SelectMany(g => g.transform.SelfAndDescendants(true)).FirstOrDefault(g => g.tag == tag);

        internal void DestroyHierarchy()
        {
            if (destroyed) return;
            if (activeSelfField) SetActive(false);
            foreach (var child in transform.children.ToList()) child.gameObject.DestroyHierarchy();
            foreach (var c in components) c.destroyed = true;
            transform.SetParent(null);
            destroyed = true;
            SceneManager.scene.objects.Remove(this);
        }

        internal GameObject CloneInto(Transform parent)
        {
            // Unity appends (Clone) only to the root of an instantiated hierarchy; this recursive
            // clone appends it to every child as well.
            var copy = new GameObject(name + "(Clone)") { tag = tag, layer = layer, activeSelfField = false };
            if (transform is RectTransform) copy.AddComponent<RectTransform>();
            copy.transform.CopyFrom(transform);
            copy.transform.SetParent(parent, false);
            foreach (var c in components.Skip(1))
            {
                var clone = (Component)c.CloneShallow();
                clone.gameObject = copy;
                if (clone is Behaviour b) { b.awoken = false; b.started = false; }
                copy.components.Add(clone);
            }
            foreach (Transform child in transform.children.ToList()) child.gameObject.CloneInto(copy.transform);
            copy.SetActive(activeSelfField);
            return copy;
        }
    }

    public class Component : Object
    {
        GameObject go;
        public GameObject gameObject { get => go; internal set { go = value; } }
        public Transform transform => go.transform;
        public new string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type t) => go.GetComponent(t);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        internal object CloneShallow() => MemberwiseClone();
        public override string ToString() => go?.name;
    }

    public class Behaviour : Component
    {
        bool enabledField = true;
        internal bool awoken, started;
        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (gameObject == null || !gameObject.activeInHierarchy) return;
                if (value) PlayerLoop.Activate(this); else PlayerLoop.Send(this, "OnDisable");
            }
        }
        public bool isActiveAndEnabled => enabledField && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Unity refuses to start a coroutine on an inactive GameObject and logs an error; this
        /// runs the routine to its first yield regardless, and it is then stopped on the next
        /// frame.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) => PlayerLoop.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.stopped = true; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var so = (T)Activator.CreateInstance(typeof(T), true);
            // Unity leaves a new ScriptableObject's name empty; this stub names it after its type.
            so.name = typeof(T).Name;
            PlayerLoop.SendAny(so, "Awake");
            PlayerLoop.SendAny(so, "OnEnable");
            return so;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentField;
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal void CopyFrom(Transform o) { localPosition = o.localPosition; localRotation = o.localRotation; localScale = o.localScale; }

        public Transform parent { get => parentField; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        /// <summary>
        /// With worldPositionStays, Unity also adjusts the local scale to keep the world scale;
        /// this keeps only the world position and rotation.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            var world = localToWorldMatrix; var rot = rotation;
            parentField?.children.Remove(this);
            parentField = p;
            p?.children.Add(this);
            if (worldPositionStays && p != null)
            {
                var pm = p.worldToLocalMatrix;
                localPosition = pm.MultiplyPoint3x4(new Vector3(world.m03, world.m13, world.m23));
                localRotation = Quaternion.Inverse(p.rotation) * rot;
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentField) if (t == p) return true; return false; }

        internal IEnumerable<GameObject> SelfAndDescendants(bool activeOnly)
        {
            if (activeOnly && !gameObject.activeSelf) yield break;
            yield return gameObject;
            foreach (var c in children.ToList())
                foreach (var g in c.SelfAndDescendants(activeOnly)) yield return g;
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var local = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return parentField == null ? local : parentField.localToWorldMatrix * local;
            }
        }
        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public Vector3 position
        {
            get { var m = localToWorldMatrix; return new Vector3(m.m03, m.m13, m.m23); }
            set => localPosition = parentField == null ? value : parentField.worldToLocalMatrix.MultiplyPoint3x4(value);
        }
        public Quaternion rotation
        {
            get => parentField == null ? localRotation : parentField.rotation * localRotation;
            set => localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }
        public Vector3 lossyScale => parentField == null ? localScale : Vector3.Scale(parentField.lossyScale, localScale);

        public Vector3 TransformPoint(Vector3 p) => localToWorldMatrix.MultiplyPoint3x4(p);
        public Vector3 InverseTransformPoint(Vector3 p) => worldToLocalMatrix.MultiplyPoint3x4(p);
        public Vector3 TransformVector(Vector3 v) => localToWorldMatrix.MultiplyVector(v);
        public Vector3 InverseTransformVector(Vector3 v) => worldToLocalMatrix.MultiplyVector(v);
    }

    /// <summary>
    /// A transform laid out in its parent's rect: anchors, pivot and size give its rect, and the
    /// anchored position places its pivot relative to the anchors.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);

        Rect parentRect => parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);
        Vector2 anchorReference
        {
            get
            {
                var pr = parentRect;
                var a = anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot);
                return pr.min + Vector2.Scale(a, pr.size);
            }
        }

        public Rect rect
        {
            get
            {
                var size = sizeDelta + Vector2.Scale(anchorMax - anchorMin, parentRect.size);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 anchoredPosition
        {
            get => (Vector2)localPosition - anchorReference;
            set { var p = value + anchorReference; localPosition = new Vector3(p.x, p.y, localPosition.z); }
        }

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect; var m = localToWorldMatrix;
            corners[0] = m.MultiplyPoint3x4(new Vector3(r.xMin, r.yMin, 0));
            corners[1] = m.MultiplyPoint3x4(new Vector3(r.xMin, r.yMax, 0));
            corners[2] = m.MultiplyPoint3x4(new Vector3(r.xMax, r.yMax, 0));
            corners[3] = m.MultiplyPoint3x4(new Vector3(r.xMax, r.yMin, 0));
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal bool stopped, done;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    /// <summary>
    /// Unity's TooltipAttribute keeps its text in a tooltip field; this one discards it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string t) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute { public string menuName, fileName; public int order; }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// Unity's RequireComponent also takes a third type through a three-type constructor; this
        /// stub takes at most two.
        /// </summary>
        public Type m_Type0, m_Type1;
        public RequireComponent(Type t) { m_Type0 = t; }
        public RequireComponent(Type t0, Type t1) { m_Type0 = t0; m_Type1 = t1; }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
