// Stands in for Unity's engine: UnityEngine.SceneManagement. LoadScene takes effect at the end of
// the frame (Host.RunFrame), where the old scene's roots go and sceneLoaded is raised.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene _active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => _active;

        public static void LoadScene(string sceneName) => Host.pendingScene = sceneName;

        internal static void Loaded(string name)
        {
            _active = new Scene { name = name };
            sceneLoaded?.Invoke(_active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            _active = new Scene();
            sceneLoaded = null;
        }
    }
}
