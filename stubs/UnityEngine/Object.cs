// Stand-in for Unity's UnityEngine core objects (Object, GameObject, Component, Transform, RectTransform, Behaviour, MonoBehaviour, ScriptableObject, attributes): a plain hierarchy whose messages the Engine sends by reflection.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name;
        internal bool destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value; }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other)
        {
            if (ReferenceEquals(other, null)) return IsNull(this);
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Engine.Instantiate(original, parent);
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) { Engine.Destroy(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            // Marks the whole root even when called on a child; Unity accepts only root objects
            // and logs a warning otherwise.
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>Objects of active scene GameObjects, in creation order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            if (typeof(GameObject).IsAssignableFrom(typeof(T)))
            {
                foreach (GameObject go in Engine.objects)
                    if (!go.destroyed && go.activeInHierarchy) found.Add((T)(Object)go);
            }
            else
            {
                foreach (Component c in Engine.components)
                    if (c is T && !c.destroyed && c.gameObject.activeInHierarchy) found.Add((T)(Object)c);
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_Active = true;
        internal bool isAsset;
        internal bool dontDestroy;
        private Transform m_Transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, whereas Unity gives a new GameObject a plain
            // Transform.
            m_Transform = new RectTransform();
            m_Transform.m_GameObject = this;
            components.Add(m_Transform);
            Engine.objects.Add(this);
            Engine.components.Add(m_Transform);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_Active; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_Active || destroyed) return false;
                Transform p = m_Transform.parent;
                if (p == null) return !isAsset;
                return p.gameObject.activeInHierarchy;
            }
        }

        internal bool InAsset { get { return transform.root.gameObject.isAsset; } }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool was = activeInHierarchy;
            m_Active = value;
            bool now = activeInHierarchy;
            if (was && !now) Engine.Deactivate(this);
            else if (!was && now) Engine.Activate(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T && !c.destroyed) return (T)(object)c;
            return default(T);
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (c is T && !c.destroyed) list.Add((T)(object)c);
            return list.ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)Engine.AddComponent(this, typeof(T), true);
        }

        /// <summary>Finds an active scene object by name, or by a path "A/B" ("/A/B": A is a root object).</summary>
        public static GameObject Find(string name)
        {
            bool rootOnly = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in Engine.objects)
            {
                if (go.destroyed || go.InAsset || !go.activeInHierarchy) continue;
                if (parts.Length == 1)
                {
                    if (go.name == name) return go;
                }
                else if (go.name == parts[0] && (!rootOnly || go.transform.parent == null))
                {
                    Transform t = go.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool awoken, started, enabledState, filled;

        internal override string GetName() { return m_GameObject != null ? m_GameObject.name : base.GetName(); }
        internal override void SetName(string value) { if (m_GameObject != null) m_GameObject.name = value; else base.SetName(value); }

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && gameObject.activeInHierarchy; } }
    }

    /// <summary>Messages (Awake, Start, Update...) are found by reflection: none is declared here.</summary>
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        public void StopCoroutine(Coroutine routine) { Engine.Finish(routine); }

        /// <summary>Calls the method of that name (any access level) after time seconds of game time.</summary>
        public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T so = (T)Activator.CreateInstance(typeof(T), true);
            // Only Awake is sent; Unity also calls OnEnable on a newly created ScriptableObject.
            Engine.SendMessage(so, "Awake");
            return so;
        }
    }

    public class Transform : Component, IEnumerable
    {
        [SerializeField] private Vector3 m_LocalPosition;
        [SerializeField] private Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] private Vector3 m_LocalScale = Vector3.one;
        private Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        /// <summary>World position: the parent's world position plus the local one.</summary>
        public Vector3 position
        {
            // Parent rotation and scale are not applied here, unlike Unity, so this matches Unity
            // only when every ancestor is unrotated and unscaled.
            get { return m_Parent == null ? m_LocalPosition : m_Parent.position + m_LocalPosition; }
            set { m_LocalPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        /// <summary>Kept equal to the local rotation (no parent rotation is applied).</summary>
        public Quaternion rotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }

        public Vector3 eulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value.x, value.y, value.z); } }

        public Transform parent { get { return m_Parent; } }

        public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }

        /// <summary>
        /// Adds axis times angle to the Euler angles instead of composing a rotation about the axis
        /// as Unity does, so results can differ once other angles are nonzero.
        /// </summary>
        public void Rotate(Vector3 axis, float angle) { eulerAngles = eulerAngles + axis * angle; }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            // relativeTo is ignored, so Space.World and Space.Self act alike, unlike Unity.
            eulerAngles = eulerAngles + new Vector3(xAngle, yAngle, zAngle);
        }

        public void Translate(Vector3 translation) { m_LocalPosition = m_LocalPosition + translation; }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 world = position;
            Attach(parent);
            // Only position is kept; Unity also keeps world rotation and scale when
            // worldPositionStays is true.
            if (worldPositionStays) position = world;
            bool now = gameObject.activeInHierarchy;
            if (was && !now) Engine.Deactivate(gameObject);
            else if (!was && now) Engine.Activate(gameObject);
        }

        internal void Attach(Transform parent)
        {
            if (m_Parent != null) m_Parent.children.Remove(this);
            m_Parent = parent;
            if (parent != null) parent.children.Add(this);
        }

        /// <summary>Finds a descendant by a path of child names, "a/b/c".</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in t.children)
                    if (!child.destroyed && child.name == part) { next = child; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        /// <summary>The direct children (a copy, so they may be destroyed or moved while enumerating).</summary>
        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_SizeDelta;

        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        /// <summary>
        /// anchoredPosition is just localPosition's x and y here; Unity measures it from the anchor
        /// reference point, so the two agree only when that point sits at the parent's origin.
        /// </summary>
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    public enum Space { World, Self }
}
