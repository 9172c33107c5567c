// Stand-in for the Unity engine core: script messages found by name, exception logging, the player loop's
// single-threaded SynchronizationContext, Unity's serialized-field rules and Instantiate's clone with reference remapping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine.Events;

namespace UnityEngine
{
    // Post queues work for the next drain of the loop; Send runs it inline.
    internal sealed class LoopContext : SynchronizationContext
    {
        private readonly object m_Lock = new object();
        private List<(SendOrPostCallback callback, object state)> m_Queue = new List<(SendOrPostCallback, object)>();

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (m_Lock) m_Queue.Add((d, state));
        }

        /// <summary>
        /// Runs the callback inline on whichever thread calls it. Unity's context does this only on
        /// the main thread; from any other thread it queues the work and blocks until the loop has
        /// run it.
        /// </summary>
        public override void Send(SendOrPostCallback d, object state) => d(state);
        public override SynchronizationContext CreateCopy() => this;

        // One pass over what was queued before the drain started; work posted meanwhile waits for the next frame.
        internal void Drain()
        {
            List<(SendOrPostCallback callback, object state)> batch;
            lock (m_Lock)
            {
                batch = m_Queue;
                m_Queue = new List<(SendOrPostCallback, object)>();
            }
            foreach (var (callback, state) in batch)
            {
                if (Engine.HasQuit) return;
                try { callback(state); }
                catch (Exception e) { Engine.LogException(e); }
            }
        }

        internal void Clear()
        {
            lock (m_Lock) m_Queue.Clear();
        }
    }

    internal static partial class Engine
    {
        internal static readonly LoopContext Context = new LoopContext();
        internal static int ErrorCount;
        internal static bool HasQuit;

        // Makes the loop's context current on this thread until disposed (restoring the previous one).
        internal readonly struct ContextScope : IDisposable
        {
            private readonly SynchronizationContext m_Previous;
            private readonly bool m_Changed;

            private ContextScope(SynchronizationContext previous, bool changed) { m_Previous = previous; m_Changed = changed; }

            internal static ContextScope Enter()
            {
                var previous = SynchronizationContext.Current;
                if (previous == Context) return new ContextScope(previous, false);
                SynchronizationContext.SetSynchronizationContext(Context);
                return new ContextScope(previous, true);
            }

            public void Dispose()
            {
                if (m_Changed) SynchronizationContext.SetSynchronizationContext(m_Previous);
            }
        }

        private static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();

        // Unity messages: a parameterless method of that name on the class or a base class, whatever its access.
        internal static MethodInfo FindMessage(Type type, string message)
        {
            if (s_Messages.TryGetValue((type, message), out var method)) return method;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
            {
                method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
                if (method != null) break;
            }
            s_Messages[(type, message)] = method;
            return method;
        }

        internal static void Send(Component target, string message)
        {
            if (!(target is MonoBehaviour mb)) return;
            var method = FindMessage(target.GetType(), message);
            if (method == null) return;
            try
            {
                var result = method.Invoke(target, null);
                if (result is IEnumerator routine && mb.m_GameObject.activeInHierarchy) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
            catch (Exception e) { LogException(e); }
        }

        // One line on stdout as the contract has it; the stack trace goes to stderr.
        internal static void LogException(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            ErrorCount++;
            Debug.Write($"[Exception] {e.GetType().Name}: {e.Message}");
            Console.Error.WriteLine(e);
        }

        private static readonly Dictionary<Type, FieldInfo[]> s_SerializedFields = new Dictionary<Type, FieldInfo[]>();

        // Fields Unity serializes: public or [SerializeField], not static/readonly/[NonSerialized]; base classes first.
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (s_SerializedFields.TryGetValue(type, out var fields)) return fields;
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
            var list = new List<FieldInfo>();
            foreach (var t in chain)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    // The field's type is not checked, so dictionaries, delegates and other types
                    // Unity skips are listed too. Clone leaves those to TryCopyValue, which keeps
                    // the clone's own value. JsonUtility here writes them.
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
                }
            }
            fields = list.ToArray();
            s_SerializedFields[type] = fields;
            return fields;
        }

        // Instantiate: the original's GameObject tree with every component, its serialized fields copied and
        // references into the original tree pointed at the clone's own parts. Awake/OnEnable run when it is done.
        internal static Object Clone(Object original, Transform parent)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var sourceRoot = original as GameObject ?? (original as Component)?.m_GameObject;
            // Only GameObjects and Components can be cloned here. Unity's Instantiate also copies
            // other Objects such as ScriptableObjects, which throw NotSupportedException in this
            // stub.
            if (sourceRoot == null) throw new NotSupportedException($"Instantiate of {original.GetType().Name} is not supported here.");

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component source, Component copy)>();
            GameObject cloneRoot;
            DeferDepth++;
            try
            {
                cloneRoot = CloneTree(sourceRoot, parent, sourceRoot.name + "(Clone)", map, pairs);
                foreach (var (source, copy) in pairs) CopySerializedFields(source, copy, map, 0);
            }
            finally { DeferDepth--; }
            if (DeferDepth == 0) ActivateTree(cloneRoot);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, string name, Dictionary<Object, Object> map,
            List<(Component, Component)> pairs)
        {
            var copy = new GameObject(name) { m_ActiveSelf = source.m_ActiveSelf };
            if (source.m_Transform is RectTransform) copy.AddComponent(typeof(RectTransform));
            if (parent != null) copy.m_Transform.SetParent(parent, false);
            map[source] = copy;
            foreach (var c in source.m_Components)
            {
                if (c.m_Destroyed) continue;
                var cc = c is Transform ? copy.m_Transform : copy.AddComponentRaw(c.GetType());
                map[c] = cc;
                pairs.Add((c, cc));
            }
            foreach (var child in source.m_Transform.m_Children.ToArray())
            {
                CloneTree(child.m_GameObject, copy.m_Transform, child.m_GameObject.name, map, pairs);
            }
            return copy;
        }

        private static void CopySerializedFields(object source, object copy, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in SerializedFields(source.GetType()))
            {
                if (TryCopyValue(f.GetValue(source), map, depth, out var value)) f.SetValue(copy, value);
            }
        }

        // false: a value Unity would not serialize (delegates, dictionaries...): the clone keeps its own.
        private static bool TryCopyValue(object value, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            if (value == null || value is string) return true;
            if (value is Object uo)
            {
                if (map.TryGetValue(uo, out var mapped)) result = mapped;
                return true;
            }
            if (value is UnityEventBase) { result = Activator.CreateInstance(value.GetType(), true); return true; }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || type.IsValueType) return true;
            if (depth > 10) return false;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    if (TryCopyValue(array.GetValue(i), map, depth + 1, out var element)) copy.SetValue(element, i);
                }
                result = copy;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                {
                    copy.Add(TryCopyValue(item, map, depth + 1, out var element) ? element : null);
                }
                result = copy;
                return true;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type))
            {
                var copy = NewInstance(type);
                CopySerializedFields(value, copy, map, depth + 1);
                result = copy;
                return true;
            }
            return false;
        }

        // With the parameterless constructor when there is one (any access), else uninitialized.
        internal static object NewInstance(Type type)
        {
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }
    }
}
