// Stand-in for Unity's EventSystem (plain; only tracks the current system and the selected object).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        private static EventSystem s_Current;
        private GameObject m_Selected;

        public static EventSystem current
        {
            get
            {
                if (s_Current == null || !s_Current.isActiveAndEnabled)
                {
                    s_Current = null;
                    s_Systems.RemoveAll(s => s == null);
                    for (int i = s_Systems.Count - 1; i >= 0 && s_Current == null; i--)
                        if (s_Systems[i].isActiveAndEnabled) s_Current = s_Systems[i];
                }
                return s_Current;
            }
        }

        public GameObject currentSelectedGameObject { get { return m_Selected; } }

        /// <summary>
        /// This only stores the object; Unity's EventSystem also sends deselect and select events
        /// to the old and new objects.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) { m_Selected = selected; }

        private void Awake() { Register(); }

        private void OnEnable() { Register(); }

        private void OnDisable() { if (ReferenceEquals(s_Current, this)) s_Current = null; }

        private void OnDestroy()
        {
            s_Systems.RemoveAll(s => ReferenceEquals(s, this));
            if (ReferenceEquals(s_Current, this)) s_Current = null;
        }

        private void Register()
        {
            if (!s_Systems.Exists(s => ReferenceEquals(s, this))) s_Systems.Add(this);
            s_Current = this;
        }
    }
}
