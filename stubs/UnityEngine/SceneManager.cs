// Stand-in for UnityEngine.SceneManagement: a scene is a build action the host registered
// (EngineHost.RegisterScene); Single mode first destroys every object not kept by DontDestroyOnLoad.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public class SceneManager
    {
        /// <summary>Loads at the start of the next frame, like Unity.</summary>
        public static void LoadScene(string sceneName) { new AsyncOperation(0, () => Engine.LoadScene(sceneName, true)); }
        /// <summary>Progress climbs over two frames; the scene is built on the third, then isDone.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return new AsyncOperation(2, () => Engine.LoadScene(sceneName, mode == LoadSceneMode.Single));
        }
    }
}
