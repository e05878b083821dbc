// Stand-in for UnityEngine.SceneManagement: scenes come from the builders that the host registers
// by build index and name; a load replaces the open scene at the end of the frame (async: a frame later).
using System.Linq;
using StandIn;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly int handle;

        internal Scene(int handle) { this.handle = handle; }

        public int buildIndex => Engine.SceneBuildIndex(handle);
        public string name => Engine.SceneName(handle);

        public GameObject[] GetRootGameObjects()
        {
            int h = handle;
            return Engine.Roots.Where(g => g.sceneHandle == h && !g.dontDestroyOnLoad).ToArray();
        }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene(Engine.ActiveSceneHandle);

        public static void LoadScene(int sceneBuildIndex) => Engine.RequestLoad(sceneBuildIndex, false);

        public static void LoadScene(string sceneName) => Engine.RequestLoad(sceneName, false);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Engine.RequestLoad(sceneBuildIndex, true);

        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.RequestLoad(sceneName, true);
    }
}
