// Stand-in for the Standard Assets CrossPlatformInputManager (plain; axes are values the host sets).
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        private static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        public static float GetAxis(string name)
        {
            float value;
            return s_Axes.TryGetValue(name, out value) ? value : 0f;
        }

        public static void SetAxis(string name, float value) { s_Axes[name] = value; }
    }
}
