// Stand-in for UnityEngine.Behaviour (plain: enabled, with OnEnable/OnDisable when it changes).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                Host.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return isEnabled && go.activeInHierarchy; }
        }
    }
}
