// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject):
// destroyed objects compare equal to null, components live on GameObjects, and activation drives Awake/OnEnable/OnDisable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextInstanceId;
        internal readonly int m_InstanceId = ++s_NextInstanceId;
        internal bool m_Destroyed;
        private string m_Name;

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName() => m_Name;
        internal virtual void SetName(string value) => m_Name = value;

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => !IsNull(exists);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => m_InstanceId;
        public override string ToString() => IsNull(this) ? "null" : $"{name} ({GetType().FullName})";

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent);

        // Deferred to the end of the frame (OnDisable, OnDestroy run then).
        public static void Destroy(Object obj)
        {
            if (IsNull(obj) || Engine.PendingDestroy.Contains(obj)) return;
            Engine.PendingDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            // A child object moves its whole root here. Unity accepts only root objects and logs a
            // warning for a child.
            var root = go.Root;
            if (root.m_Kind != RootKind.Prefab) root.m_Kind = RootKind.DontDestroyOnLoad;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        // Active objects only, in creation order.
        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in Engine.Objects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) return go;
                foreach (var c in go.m_Components)
                {
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
                }
            }
            return null;
        }
    }

    internal enum RootKind { Scene, DontDestroyOnLoad, Prefab }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal RootKind m_Kind = RootKind.Scene; // meaningful on root objects

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new Transform { m_GameObject = this, m_Awakened = true };
            m_Components.Add(m_Transform);
            Engine.Objects.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var type in components) AddComponent(type);
        }

        public Transform transform => m_Transform;
        public bool activeSelf => m_ActiveSelf;

        // Prefab trees are never active in the hierarchy, so they are never awakened, listed or found.
        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !m_ActiveSelf) return false;
                var parent = m_Transform.m_Parent;
                return parent == null ? m_Kind != RootKind.Prefab : parent.m_GameObject.activeInHierarchy;
            }
        }

        internal GameObject Root
        {
            get
            {
                var t = m_Transform;
                while (t.m_Parent != null) t = t.m_Parent;
                return t.m_GameObject;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            Engine.OnHierarchyActiveChanged(this, wasActive);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract
                || componentType == typeof(Transform))
            {
                Debug.LogError($"AddComponent failed: '{componentType}' is not a component type that can be added.");
                return null;
            }
            if (componentType == typeof(RectTransform))
            {
                if (m_Transform is RectTransform existing) return existing;
                var rt = new RectTransform();
                ReplaceTransform(rt);
                return rt;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            }
            // [DisallowMultipleComponent]: a second one is not added; the one already there is returned.
            for (var t = componentType; t != null && t != typeof(Component); t = t.BaseType)
            {
                if (!t.IsDefined(typeof(DisallowMultipleComponent), false)) continue;
                var present = GetComponent(t);
                if (present == null) break;
                if (componentType.IsInstanceOfType(present)) return present;
                Debug.LogWarning($"Can't add component '{componentType.Name}' to {name} because such a component is already added to the game object!");
                return null;
            }
            var c = AddComponentRaw(componentType);
            if (Engine.DeferDepth == 0 && activeInHierarchy) Engine.ActivateComponent(c);
            return c;
        }

        // Creates and attaches a component without requirements or messages (used by AddComponent and Instantiate).
        internal Component AddComponentRaw(Type componentType)
        {
            if (componentType == typeof(RectTransform)) return AddComponent(componentType);
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour mb) Engine.Behaviours.Add(mb);
            return c;
        }

        private void ReplaceTransform(RectTransform rt)
        {
            var old = m_Transform;
            rt.m_GameObject = this;
            rt.m_Awakened = true;
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_Parent = old.m_Parent;
            rt.m_Children.AddRange(old.m_Children);
            foreach (var child in rt.m_Children) child.m_Parent = rt;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            m_Components[m_Components.IndexOf(old)] = rt;
            m_Transform = rt;
            old.m_Destroyed = true;
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_Components)
            {
                if (!c.m_Destroyed && c is T t) return t;
            }
            return default;
        }

        internal Component GetComponent(Type type) => m_Components.FirstOrDefault(c => !c.m_Destroyed && type.IsInstanceOfType(c));
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awakened;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.m_Transform;
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();

        internal override string GetName() => m_GameObject?.name;
        internal override void SetName(string value) { if (m_GameObject != null) m_GameObject.name = value; }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;
        internal bool m_EnabledState; // OnEnable ran and OnDisable has not yet

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (!value && m_EnabledState)
                {
                    m_EnabledState = false;
                    Engine.Send(this, "OnDisable");
                }
                else if (value && Engine.DeferDepth == 0 && m_Awakened && m_GameObject.activeInHierarchy)
                {
                    Engine.ActivateComponent(this);
                }
            }
        }

        internal bool IsActiveAndEnabled => m_Enabled && !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;

        // Runs the first step at once; null (with an error) when the object is inactive.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!m_GameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Engine.Coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.m_Owner, this)) routine.Stop();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        /// <summary>
        /// No Awake or OnEnable is sent here, unlike Unity, which calls both when it creates a
        /// ScriptableObject.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    // Awake/OnEnable/OnDisable/OnDestroy as objects become active, inactive or destroyed.
    internal static partial class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> PendingDestroy = new List<Object>();
        // Above zero while a scene is built or an object cloned: Awake/OnEnable wait until it is over.
        internal static int DeferDepth;

        internal static void ActivateComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (!c.m_Awakened)
            {
                c.m_Awakened = true;
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !b.m_EnabledState && !b.m_Destroyed && b.m_GameObject.activeInHierarchy)
            {
                b.m_EnabledState = true;
                Send(b, "OnEnable");
            }
        }

        // Per object: Awake of each component, then OnEnable of each enabled behaviour.
        internal static void ActivateObject(GameObject go)
        {
            var components = go.m_Components.ToArray();
            foreach (var c in components)
            {
                if (c.m_Awakened || c.m_Destroyed) continue;
                c.m_Awakened = true;
                Send(c, "Awake");
                if (!go.activeInHierarchy) return;
            }
            foreach (var c in components)
            {
                if (c is Behaviour b && b.enabled && !b.m_EnabledState && !b.m_Destroyed)
                {
                    b.m_EnabledState = true;
                    Send(b, "OnEnable");
                    if (!go.activeInHierarchy) return;
                }
            }
        }

        internal static void ActivateTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            ActivateObject(go);
            foreach (var child in go.m_Transform.m_Children.ToArray()) ActivateTree(child.m_GameObject);
        }

        internal static void DeactivateTree(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (c is Behaviour b && b.m_EnabledState)
                {
                    b.m_EnabledState = false;
                    Send(b, "OnDisable");
                }
                if (c is MonoBehaviour mb) StopCoroutines(mb);
            }
            foreach (var child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf) DeactivateTree(child.m_GameObject);
            }
        }

        internal static void OnHierarchyActiveChanged(GameObject go, bool wasActive)
        {
            bool nowActive = go.activeInHierarchy;
            if (wasActive && !nowActive) DeactivateTree(go);
            else if (!wasActive && nowActive && DeferDepth == 0) ActivateTree(go);
        }

        // After a scene build: every active object still waiting for Awake/OnEnable, in creation order.
        internal static void ActivateWaitingObjects()
        {
            foreach (var go in Objects.ToArray())
            {
                if (!go.m_Destroyed && go.activeInHierarchy) ActivateObject(go);
            }
        }

        internal static void ProcessDestroyRequests()
        {
            while (PendingDestroy.Count > 0 && !HasQuit)
            {
                var obj = PendingDestroy[0];
                PendingDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) DeactivateTree(go);
                StopCoroutinesInTree(go);
                SendOnDestroy(go);
                go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Can't destroy Transform component. Destroy the GameObject instead."); return; }
                if (c is Behaviour b && b.m_EnabledState) { b.m_EnabledState = false; Send(b, "OnDisable"); }
                if (c is MonoBehaviour mb) StopCoroutines(mb);
                if (c.m_Awakened) Send(c, "OnDestroy");
                c.m_Destroyed = true;
                c.m_GameObject.m_Components.Remove(c);
            }
            else
            {
                // A ScriptableObject is only marked destroyed here. Unity also sends it OnDisable
                // and OnDestroy.
                obj.m_Destroyed = true;
            }
        }

        private static void StopCoroutinesInTree(GameObject go)
        {
            foreach (var c in go.m_Components) if (c is MonoBehaviour mb) StopCoroutines(mb);
            foreach (var child in go.m_Transform.m_Children) StopCoroutinesInTree(child.m_GameObject);
        }

        private static void SendOnDestroy(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (c.m_Awakened && !c.m_Destroyed) Send(c, "OnDestroy");
            }
            foreach (var child in go.m_Transform.m_Children.ToArray()) SendOnDestroy(child.m_GameObject);
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (var child in go.m_Transform.m_Children.ToArray()) MarkDestroyed(child.m_GameObject);
            foreach (var c in go.m_Components) c.m_Destroyed = true;
            go.m_Destroyed = true;
            Objects.Remove(go);
            PendingDestroy.Remove(go);
        }
    }
}
