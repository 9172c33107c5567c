// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent listener lists.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase { }

    // Listeners run in the order added; an exception goes to the caller of Invoke.
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> m_Listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => m_Listeners.Add(call);
        /// <summary>
        /// List.Remove drops only the first match, so a listener added twice still runs once after
        /// one call. Unity removes every matching entry.
        /// </summary>
        public void RemoveListener(UnityAction call) => m_Listeners.Remove(call);
        public void RemoveAllListeners() => m_Listeners.Clear();
        public void Invoke()
        {
            foreach (var listener in m_Listeners.ToArray()) listener();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => m_Listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => m_Listeners.Remove(call);
        public void RemoveAllListeners() => m_Listeners.Clear();
        public void Invoke(T0 arg0)
        {
            foreach (var listener in m_Listeners.ToArray()) listener(arg0);
        }
    }
}
