// Stand-in for UnityEngine.SceneManagement: scenes built from Scenes/<name>.json.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single exists here; Unity also has Additive.
    /// </summary>
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        internal int handleValue;
        internal string nameValue;

        internal static readonly Scene DontDestroy = new Scene { handleValue = -1, nameValue = "DontDestroyOnLoad" };

        public string name => nameValue;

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

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => SceneLoader.Request(sceneName, mode, null);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            SceneLoader.Request(sceneName, mode, op);
            return op;
        }

        internal static void RaiseLoaded(Scene s, LoadSceneMode mode, Scene previous)
        {
            try { sceneUnloaded?.Invoke(previous); } catch (Exception e) { Debug.LogException(e); }
            try { activeSceneChanged?.Invoke(previous, s); } catch (Exception e) { Debug.LogException(e); }
            try { sceneLoaded?.Invoke(s, mode); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}
