// Stand-in for Unity's UnityEvent (plain; runtime listeners only, which Instantiate does not copy).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] private List<UnityAction> m_Calls;

        private List<UnityAction> Calls { get { return m_Calls ?? (m_Calls = new List<UnityAction>()); } }

        public void AddListener(UnityAction call) { Calls.Add(call); }

        public void Invoke()
        {
            if (m_Calls == null || m_Calls.Count == 0) return;
            foreach (UnityAction call in m_Calls.ToArray())
                if (call != null) call();
        }
    }
}
