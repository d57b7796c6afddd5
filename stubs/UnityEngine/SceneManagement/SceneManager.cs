// Stand-in for UnityEngine.SceneManagement.SceneManager (plain: the host's builder for that scene name makes the scene).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Host.LoadLater(sceneName, null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation operation = new AsyncOperation();
            Host.LoadLater(sceneName, operation);
            return operation;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Host.activeScene };
        }
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }
}
