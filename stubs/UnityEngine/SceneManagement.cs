// Stand-in for UnityEngine.SceneManagement: LoadScene(name) at the end of the frame destroys the scene's
// objects (not the DontDestroyOnLoad ones), builds the named scene from the host's scene table
// (SceneManager.SceneBuilder) and raises sceneLoaded.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly int handle;
        internal Scene(int handle) { this.handle = handle; }
        public string name => SceneManager.NameOf(handle);
        public int buildIndex => SceneManager.BuildIndexOf(name);
        public bool isLoaded => handle != 0;
        public bool IsValid() => handle != 0;
        public string path => "Assets/Scenes/" + name + ".unity";
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects() { var h = handle; return EngineHost.AllGameObjects().Where(g => g.transform.parent == null && g.scene.handle == h).ToArray(); }
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        /// <summary>Host hook: builds the named scene's root objects (the scene table); false if unknown.</summary>
        public static Func<string, bool> SceneBuilder;
        /// <summary>Scene names in build order (index 0 is the first scene).</summary>
        public static List<string> BuildScenes = new List<string>();
        static readonly Dictionary<int, string> names = new Dictionary<int, string> { { -1, "DontDestroyOnLoad" } };
        static int nextHandle = 1, activeHandle;
        static string pending;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static int ActiveHandle => activeHandle;
        internal static string NameOf(int handle) => names.TryGetValue(handle, out var n) ? n : "";
        internal static int BuildIndexOf(string name) => BuildScenes.IndexOf(name);
        public static int sceneCount => activeHandle == 0 ? 0 : 1;
        public static int sceneCountInBuildSettings => BuildScenes.Count;
        public static Scene GetActiveScene() => new Scene(activeHandle);
        /// <summary>
        /// The index is ignored and the active scene is always returned; Unity returns the scene at
        /// that position among the loaded scenes.
        /// </summary>
        public static Scene GetSceneAt(int index) => GetActiveScene();
        public static Scene GetSceneByName(string name) => NameOf(activeHandle) == name ? GetActiveScene() : default;
        /// <summary>
        /// Nothing is changed here: the result is true only when the scene is already active,
        /// whereas Unity makes the given loaded scene the active one.
        /// </summary>
        public static bool SetActiveScene(Scene scene) => scene.handle == activeHandle;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int index) => LoadScene(BuildScenes[index]);
        /// <summary>
        /// The mode is ignored, so Additive also replaces the current scene, unlike Unity, which
        /// adds the scene alongside the ones already loaded; either way the load waits in pending
        /// until ProcessPendingLoad runs.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) { pending = sceneName; }
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int index) => LoadSceneAsync(BuildScenes[index]);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            pending = sceneName;
            int before = activeHandle;
            return new AsyncOperation { doneCheck = () => activeHandle != before && pending == null };
        }
        /// <summary>
        /// No scene is unloaded here, unlike Unity, which unloads the scene and raises
        /// sceneUnloaded; the returned operation has no done check set.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName) => new AsyncOperation();
        public static AsyncOperation UnloadSceneAsync(Scene scene) => new AsyncOperation();

        /// <summary>Loads the pending scene now (the end of a frame), or at once when the host starts.</summary>
        public static void ProcessPendingLoad()
        {
            if (pending == null) return;
            var sceneName = pending;
            pending = null;
            var old = GetActiveScene();
            EngineHost.UnloadScene();
            if (old.IsValid()) sceneUnloaded?.Invoke(old);
            activeHandle = nextHandle++;
            names[activeHandle] = sceneName;
            if (SceneBuilder != null && !SceneBuilder(sceneName)) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            activeSceneChanged?.Invoke(old, GetActiveScene());
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }
        internal static void ResetState() { pending = null; activeHandle = 0; sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null; }
    }
}
