// Stand-in for the Unity engine: objects, game objects and components (no rendering).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId = 1;
        private int instanceId = nextInstanceId++;
        internal bool isDestroyed;

        public string name { get; set; } = string.Empty;

        internal void ResetIdentity()
        {
            instanceId = nextInstanceId++;
            isDestroyed = false;
        }

        public override string ToString() => name + " (" + GetType().FullName + ")";

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.isDestroyed;

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        public override int GetHashCode() => instanceId;

        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            // Destruction happens at once here, so the object compares equal to null straight
            // after the call; Unity delays the actual destruction until after the current Update
            // loop.
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c) c.DestroyComponent();
            else obj.isDestroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go == null) return;
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            go.SetScene(SceneManager.DontDestroyOnLoadScene);
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in GameObject.Live.ToArray())
            {
                if (go.isDestroyed || !go.activeInHierarchy || go.IsPrefab) continue;
                if (type.IsInstanceOfType(go)) return go;
                foreach (Component c in go.Components)
                {
                    if (!c.isDestroyed && type.IsInstanceOfType(c)) return c;
                }
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject)
            {
                // This is a shallow copy, so list, array and other reference fields stay shared
                // with the original; Unity copies serialized fields by serializing the original.
                Object copy = (Object)original.MemberwiseClone();
                copy.ResetIdentity();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = original is Component comp ? comp.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject root = source.CloneTree(map, parent);
            root.name = source.name + "(Clone)";
            foreach (Object clone in map.Values.ToArray())
            {
                if (clone is Component cc) cc.RemapFields(map);
            }
            EngineLoop.AwakeTree(root);
            return map[original];
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> Live = new List<GameObject>();
        internal List<Component> Components = new List<Component>();
        internal bool IsPrefab;
        private bool active = true;
        private Scene sceneRef;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            IsPrefab = EngineLoop.BuildingPrefab;
            sceneRef = IsPrefab ? default : SceneManager.SceneForNewObjects;
            bool rect = components.Any(t => typeof(RectTransform).IsAssignableFrom(t));
            transform = (Transform)AddComponentInternal(rect ? typeof(RectTransform) : typeof(Transform), false);
            Live.Add(this);
            foreach (Type t in components.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(t);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;

        /// <summary>The first active object of that name in the loaded scenes, or null.</summary>
        public static GameObject Find(string name) => Live.FirstOrDefault(go => !go.IsPrefab && go.name == name && go.activeInHierarchy);
        public Scene scene => sceneRef;
        public bool activeSelf => active;
        public bool activeInHierarchy => !isDestroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) EngineLoop.OnActiveChanged(this, activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            }
            return AddComponentInternal(type, true);
        }

        private Component AddComponentInternal(Type type, bool awake)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            Components.Add(c);
            if (awake) EngineLoop.OnComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => Components.FirstOrDefault(c => !c.isDestroyed && type.IsInstanceOfType(c));

        public T[] GetComponents<T>() => Components.Where(c => !c.isDestroyed && c is T).Cast<T>().ToArray();

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform child in transform.Children.ToArray())
            {
                foreach (GameObject go in child.gameObject.Tree()) yield return go;
            }
        }

        internal void SetScene(Scene target)
        {
            foreach (GameObject go in Tree()) go.sceneRef = target;
        }

        internal void DestroyTree()
        {
            if (isDestroyed) return;
            foreach (Transform child in transform.Children.ToArray()) child.gameObject.DestroyTree();
            foreach (Component c in Components.ToArray()) c.DestroyComponent();
            isDestroyed = true;
            transform.SetParent(null);
            Live.Remove(this);
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map, Transform parent)
        {
            bool prefab = EngineLoop.BuildingPrefab;
            var copy = (GameObject)MemberwiseCloneObject();
            copy.Components = new List<Component>();
            copy.IsPrefab = prefab;
            copy.sceneRef = prefab ? default : SceneManager.SceneForNewObjects;
            map[this] = copy;
            foreach (Component c in Components)
            {
                if (c.isDestroyed) continue;
                Component cc = c.CloneFor(copy);
                copy.Components.Add(cc);
                map[c] = cc;
                if (cc is Transform t) copy.transform = t;
            }
            Live.Add(copy);
            copy.transform.SetParent(parent, false);
            foreach (Transform child in transform.Children) child.gameObject.CloneTree(map, copy.transform);
            return copy;
        }

        private object MemberwiseCloneObject()
        {
            var copy = (GameObject)MemberwiseClone();
            copy.ResetIdentity();
            return copy;
        }
    }

    public class Component : Object
    {
        private GameObject owner;
        internal bool awoken;
        internal bool started;
        internal bool enabledNotified;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;

        internal void Attach(GameObject go)
        {
            owner = go;
            // The name is copied once when the component is attached, so a later rename of the
            // game object, including the "(Clone)" suffix set by Instantiate, does not reach the
            // component; in Unity a component's name is always its game object's name.
            name = go.name;
        }

        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(Type type) => owner.GetComponent(type);
        public T[] GetComponents<T>() => owner.GetComponents<T>();

        internal void DestroyComponent()
        {
            if (isDestroyed) return;
            EngineLoop.OnComponentDestroyed(this);
            isDestroyed = true;
            owner?.Components.Remove(this);
        }

        internal Component CloneFor(GameObject go)
        {
            var copy = (Component)MemberwiseClone();
            copy.ResetIdentity();
            copy.owner = go;
            copy.awoken = copy.started = copy.enabledNotified = false;
            if (copy is Transform t) t.ResetHierarchy();
            if (copy is MonoBehaviour mb) mb.ResetCoroutines();
            return copy;
        }

        internal void RemapFields(Dictionary<Object, Object> map)
        {
            for (Type type = GetType(); type != null && type != typeof(Component); type = type.BaseType)
            {
                if (type == typeof(Transform)) continue;
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(this);
                    // Any UnityEvent field is replaced by a new empty event, so a clone loses
                    // every listener; Unity keeps the persistent listeners on the copy.
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(this, mapped);
                    else if (value is UnityEventBase) f.SetValue(this, Activator.CreateInstance(value.GetType()));
                    else if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
                    {
                        var copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                        {
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) copy.SetValue(m, i);
                        }
                        f.SetValue(this, copy);
                    }
                    else if (value is IList list && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
                    {
                        var copy = (IList)Activator.CreateInstance(value.GetType());
                        foreach (object e in list) copy.Add(e is Object eo && map.TryGetValue(eo, out Object m) ? m : e);
                        f.SetValue(this, copy);
                    }
                }
            }
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                EngineLoop.OnEnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> Coroutines = new List<Coroutine>();

        internal void ResetCoroutines() => Coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.Stop();
            Coroutines.Remove(routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Coroutines.Where(c => c.Routine == routine).ToArray()) StopCoroutine(c);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Coroutines.ToArray()) StopCoroutine(c);
        }
    }

    public class Transform : Component
    {
        internal List<Transform> Children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }

        public Vector3 position
        {
            // The world position is the sum of local positions up the parent chain, with no
            // rotation or scale; Unity applies the parents' rotation and scale as well.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (parentTransform == newParent) return;
            bool was = gameObject.activeInHierarchy;
            Vector3 world = position;
            parentTransform?.Children.Remove(this);
            parentTransform = newParent;
            newParent?.Children.Add(this);
            if (worldPositionStays) position = world;
            if (newParent != null && !gameObject.IsPrefab) gameObject.SetScene(newParent.gameObject.scene);
            if (!isDestroyed && was != gameObject.activeInHierarchy) EngineLoop.OnActiveChanged(gameObject, gameObject.activeInHierarchy);
        }

        internal void ResetHierarchy()
        {
            Children = new List<Transform>();
            parentTransform = null;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; }

        public Vector2 anchoredPosition
        {
            // This is read straight from localPosition and ignores the anchors and the parent's
            // rect, so it matches Unity only when both anchors sit at the parent's pivot.
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>Lower-left corner relative to the anchors (the engine's definition).</summary>
        public Vector2 offsetMin
        {
            get => anchoredPosition - new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y);
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += new Vector2(offset.x * (1 - pivot.x), offset.y * (1 - pivot.y));
            }
        }

        /// <summary>Upper-right corner relative to the anchors (the engine's definition).</summary>
        public Vector2 offsetMax
        {
            get => anchoredPosition + new Vector2(sizeDelta.x * (1 - pivot.x), sizeDelta.y * (1 - pivot.y));
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += new Vector2(offset.x * pivot.x, offset.y * pivot.y);
            }
        }

        /// <summary>
        /// The rect's size is taken to be sizeDelta itself, which in Unity holds only when
        /// anchorMin equals anchorMax; with stretched anchors Unity also adds the parent's size
        /// between them.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
    }
}
