// Stand-in for the Unity engine (UnityEngine): the object model (Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform, RectTransform). It is not Unity's code; it does what the
// game's scripts need of the engine, plainly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        static bool IsAlive(Object o)
        {
            return (object)o != null && !o.destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return IsAlive(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool la = IsAlive(a), lb = IsAlive(b);
            return (!la && !lb) || (la && lb && ReferenceEquals(a, b));
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            // The short type name is used here, so a camera reads "Main Camera (Camera)", where
            // Unity's own ToString gives the namespace-qualified type name.
            return name + " (" + GetType().Name + ")";
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj)
                Engine.ScheduleDestroy(obj, Time.time + t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go)
                go.transform.root.gameObject.scene = Engine.DontDestroyScene;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Engine.Copy(original);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Engine.Copy(original);
            Transform t = copy is Component c ? c.transform : (copy as GameObject).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Component c in Engine.LiveComponents(type))
                return c;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (Component c in Engine.LiveComponents(typeof(T)))
                list.Add((T)(Object)c);
            return list.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool isAsset;
        [NonSerialized] internal int scene;
        [NonSerialized] internal bool live;
        bool active = true;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            scene = Engine.CurrentScene;
            Engine.objects.Add(this);
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            AddRaw(rect ? typeof(RectTransform) : typeof(Transform));
            Refresh();
            foreach (Type type in components)
                if (type != typeof(RectTransform))
                    AddComponent(type);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform p = transform.parent;
                return active && (p == null || p.gameObject.activeInHierarchy);
            }
        }

        internal bool IsAsset
        {
            get { return transform.root.gameObject.isAsset; }
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            Refresh();
        }

        internal void Refresh()
        {
            foreach (GameObject go in Subtree())
            {
                if (go.activeInHierarchy)
                    Engine.Activate(go);
                else
                    Engine.Deactivate(go);
            }
        }

        internal List<GameObject> Subtree()
        {
            var list = new List<GameObject> { this };
            foreach (Transform child in transform.children)
                list.AddRange(child.gameObject.Subtree());
            return list;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(req.requiredType) == null)
                    AddComponent(req.requiredType);
            Component c = AddRaw(type);
            if (live)
                Engine.Wake(c);
            return c;
        }

        internal Component AddRaw(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && c)
                    return c;
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            foreach (GameObject go in Subtree())
                if (includeInactive || go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T t && c)
                            list.Add(t);
            return list.ToArray();
        }

        /// <summary>As Unity's: only components on active objects.</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                Component c = t.gameObject.activeInHierarchy ? t.gameObject.GetComponent(typeof(T)) : null;
                if (c)
                    return (T)(object)c;
            }
            return default(T);
        }

        /// <summary>
        /// A name containing '/' is compared whole here, while Unity reads it as a path down the
        /// hierarchy, so "Parent/Child" finds nothing in this stub.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.objects.ToArray())
                if (go.name == name && go.activeInHierarchy && !go.IsAsset)
                    return go;
            return null;
        }

        /// <summary>
        /// A tag that is not defined simply gives null in this stub, unlike Unity, which throws for
        /// an undefined tag.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in Engine.objects.ToArray())
                if (go.tag == tag && go.activeInHierarchy && !go.IsAsset)
                    return go;
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        [NonSerialized] internal bool awoken, started;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go.transform; }
        }

        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return go.tag == tag;
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return go.GetComponent(type);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return go.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return go.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return go.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        [NonSerialized] bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                // Turning a behaviour off sends nothing here, unlike Unity, which calls OnDisable.
                // Only switching it back on sends OnEnable, and then only once the component has
                // awoken and its hierarchy is active.
                if (value && awoken && go.activeInHierarchy)
                    Engine.Send(this, "OnEnable");
            }
        }

        public bool isActiveAndEnabled
        {
            get { return isEnabled && go.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                Engine.StopCoroutine(routine);
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, time = Time.time + time });
        }

        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName);
        }
    }

    public class Transform : Component
    {
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        [NonSerialized] Transform parentTransform;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public Vector3 position
        {
            // The world position is the parent's position plus localPosition. The parent's
            // rotation and scale are ignored here, unlike Unity, which transforms the local offset
            // by them. For example, a parent at (1,0,0) turned 90° about z with a child at local
            // (1,0,0) gives (2,0,0) here but (1,1,0) in Unity.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            parentTransform = parent;
            if (parent != null)
                parent.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            gameObject.Refresh();
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null)
                    return null;
            }
            return t;
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }
    }

    /// <summary>
    /// Plain: anchoredPosition is the rectangle's centre on the screen, in pixels, and its size is
    /// sizeDelta widened by the offsets.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
        public Vector2 offsetMin;
        public Vector2 offsetMax;

        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta + offsetMax - offsetMin;
                return new Rect(-size.x / 2, -size.y / 2, size.x, size.y);
            }
        }

        internal bool Contains(Vector2 screenPoint)
        {
            Vector2 size = rect.size;
            return Mathf.Abs(screenPoint.x - anchoredPosition.x) <= size.x / 2 && Mathf.Abs(screenPoint.y - anchoredPosition.y) <= size.y / 2;
        }
    }

    /// <summary>Thrown where a destroyed object is used.</summary>
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }
}
