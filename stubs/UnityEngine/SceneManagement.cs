// Stand-in for UnityEngine.SceneManagement: a load takes effect at the end of the frame,
// and loading SCENE_X makes a root holding its XScene* script classes (StandIn.Engine.LoadSceneNow).
using System;
using System.Linq;
using StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly string m_Name;
        internal Scene(string name) { m_Name = name; }
        public string name => m_Name ?? "";
        public bool isLoaded => m_Name == Engine.ActiveScene;
        public bool IsValid() => !string.IsNullOrEmpty(m_Name);
        /// <summary>
        /// Always -1 in this stub, unlike Unity, which gives the scene's position in the build
        /// settings.
        /// </summary>
        public int buildIndex => -1;
        public string path => "Assets/Scenes/" + name + ".unity";
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects() { var n = name; return Engine.Roots.Where(r => r.m_Scene == n).ToArray(); }
        public static bool operator ==(Scene a, Scene b) => a.name == b.name;
        public static bool operator !=(Scene a, Scene b) => a.name != b.name;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => name.GetHashCode();
    }

    public static class SceneManager
    {
        public static int sceneCount => 1;
        public static int sceneCountInBuildSettings => 0;
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityEngine.Events.UnityAction<Scene> sceneUnloaded;
        public static event UnityEngine.Events.UnityAction<Scene, Scene> activeSceneChanged;

        static SceneManager()
        {
            // Every load is reported with LoadSceneMode.Single, even after an additive request.
            Engine.SceneLoaded += n => sceneLoaded?.Invoke(new Scene(n), LoadSceneMode.Single);
        }

        public static Scene GetActiveScene() => new Scene(Engine.ActiveScene);
        public static Scene GetSceneByName(string name) => new Scene(name);
        public static Scene GetSceneAt(int index) => GetActiveScene();
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.RequestScene(sceneName);
        public static void LoadScene(int sceneBuildIndex) => Debug.LogError("LoadScene by build index is not supported by the stand-in");
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.RequestScene(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Engine.RequestScene(sceneName);
        /// <summary>
        /// Completes at once and unloads nothing, unlike Unity, which removes the scene's objects.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName) { var op = new AsyncOperation(); op.Complete(); return op; }
        public static bool SetActiveScene(Scene scene) => true;
    }
}
