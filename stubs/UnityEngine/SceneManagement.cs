// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes are builders the host registers; loading happens at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public partial struct Scene
    {
        public string name { get; internal set; }
    }

    public static partial class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = EngineHost.s_ActiveScene };

        // Destroys every root not kept by DontDestroyOnLoad and runs the scene's builder, at the end of this frame.
        public static void LoadScene(string sceneName)
        {
            if (!EngineHost.HasScene(sceneName)) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: not registered"); return; }
            EngineHost.s_PendingScene = sceneName;
        }
    }
}
