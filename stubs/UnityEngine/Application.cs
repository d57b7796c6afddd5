// Stand-in for UnityEngine.Application and QualitySettings (plain: the host sets persistentDataPath; Quit asks the host to stop).
namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate;
        public static string persistentDataPath = ".";

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Host.QuitRequested = true;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }
}
