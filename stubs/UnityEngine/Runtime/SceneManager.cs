// Stand-in for UnityEngine.SceneManagement: scenes built from Scenes/<name>.json.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal int handleValue;
        internal string nameValue;

        internal static readonly Scene DontDestroy = new Scene { handleValue = -1, nameValue = "DontDestroyOnLoad" };

        public string name => nameValue;
        public int handle => handleValue;
        public int buildIndex => -1;
        public bool isLoaded => handleValue != 0;
        public string path => "Scenes/" + nameValue + ".json";
        public bool IsValid() => handleValue != 0;
        public int rootCount => GetRootGameObjects().Length;

        public GameObject[] GetRootGameObjects()
        {
            var l = new List<GameObject>();
            foreach (var g in Lifecycle.LiveObjects(true))
                if (g.transform.parent == null && g.sceneValue.handleValue == handleValue) l.Add(g);
            return l.ToArray();
        }

        public static bool operator ==(Scene a, Scene b) => a.handleValue == b.handleValue;
        public static bool operator !=(Scene a, Scene b) => a.handleValue != b.handleValue;
        public override bool Equals(object o) => o is Scene s && s.handleValue == handleValue;
        public override int GetHashCode() => handleValue;
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static Scene active = new Scene { handleValue = 1, nameValue = "" };
        internal static int nextHandle = 2;

        public static int sceneCount => 1;
        public static int sceneCountInBuildSettings => 2;

        public static Scene GetActiveScene() => active;
        public static bool SetActiveScene(Scene scene) { active = scene; return true; }
        public static Scene GetSceneByName(string name) => active.nameValue == name ? active : default;
        public static Scene GetSceneAt(int index) => active;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => SceneLoader.Request(sceneName, mode, null);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => LoadScene(SceneLoader.NameOf(sceneBuildIndex), mode);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            SceneLoader.Request(sceneName, mode, op);
            return op;
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(SceneLoader.NameOf(sceneBuildIndex), mode);

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        internal static void RaiseLoaded(Scene s, LoadSceneMode mode, Scene previous)
        {
            try { sceneUnloaded?.Invoke(previous); } catch (Exception e) { Debug.LogException(e); }
            try { activeSceneChanged?.Invoke(previous, s); } catch (Exception e) { Debug.LogException(e); }
            try { sceneLoaded?.Invoke(s, mode); } catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Reset()
        {
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
            active = new Scene { handleValue = 1, nameValue = "" };
            nextHandle = 2;
        }
    }
}
