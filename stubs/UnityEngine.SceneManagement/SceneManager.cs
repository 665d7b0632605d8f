// Stand-in for UnityEngine.SceneManagement: scenes are not written; a load unloads every object not kept by
// DontDestroyOnLoad, sets the active scene's name and asks the host (EngineHost.SceneBuilder) to create its scripts.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        public string name { get; internal set; }

    }

    public static class SceneManager
    {
        private static string activeName = "";

        internal static void SetActiveName(string name)
        {
            activeName = name;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = activeName };
        }

        public static void LoadScene(string sceneName)
        {
            EngineHost.RequestScene(sceneName);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            EngineHost.RequestScene(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation(sceneName);
            EngineHost.sceneOperations.Add(op);
            return op;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return LoadSceneAsync(sceneName);
        }
    }
}
