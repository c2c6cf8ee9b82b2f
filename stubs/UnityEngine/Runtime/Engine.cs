// Stand-in for the Unity player loop: the host API that boots the stand-in and steps its frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        public const float FrameStep = 1f / 30f;

        class Posted { public Action action; public int minFrame; public float due; }

        static readonly List<Posted> posted = new List<Posted>();
        static readonly List<AsyncOperation> completing = new List<AsyncOperation>();
        static readonly List<Assembly> assemblies = new List<Assembly>();
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        internal static bool quitRequested;
        internal static bool inFrame;

        public static bool QuitRequested => quitRequested;
        public static string ResourcesRoot { get; private set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string ScenesRoot { get; private set; } = Path.Combine(AppContext.BaseDirectory, "Scenes");

        public static void Boot(string dataFolder, params Assembly[] gameAssemblies)
        {
            dataFolder = Path.GetFullPath(dataFolder);
            Directory.CreateDirectory(dataFolder);
            Application.dataFolder = dataFolder;
            PlayerPrefs.Load(Path.Combine(dataFolder, "PlayerPrefs.json"));
            ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
            ScenesRoot = Path.Combine(AppContext.BaseDirectory, "Scenes");
            lock (typeCache)
            {
                assemblies.Clear();
                if (gameAssemblies != null) foreach (var a in gameAssemblies) if (a != null && !assemblies.Contains(a)) assemblies.Add(a);
                if (!assemblies.Contains(typeof(Engine).Assembly)) assemblies.Add(typeof(Engine).Assembly);
                typeCache.Clear();
            }
            quitRequested = false;
        }

        public static void Step()
        {
            if (inFrame) return;
            inFrame = true;
            try
            {
                Time.frameCount++;
                // Every frame advances exactly FrameStep, 1/30 s, whatever real time passed,
                // unlike Unity, whose delta time follows measured frame time.
                Time.unscaledDeltaTime = FrameStep;
                Time.deltaTime = FrameStep * Time.timeScale;
                Time.unscaledTime += FrameStep;
                // Real time here is the frame count times FrameStep, not the wall clock as in
                // Unity.
                Time.realtimeSinceStartup = Time.unscaledTime;
                Time.time += Time.deltaTime;

                RunPosted();
                CompleteOperations();
                SceneLoader.ProcessAsync();
                Lifecycle.RunStarts();
                // FixedUpdate runs once per frame here, while Unity runs it zero or more times per
                // frame on its own fixed timestep.
                Lifecycle.RunMessage("FixedUpdate");
                Lifecycle.RunMessage("Update");
                Invokes.Run();
                Coroutines.Resume(false);
                Lifecycle.RunMessage("LateUpdate");
                Coroutines.Resume(true);
                SceneLoader.ProcessPendingSync();
                Lifecycle.RunDestroys();
            }
            finally { inFrame = false; }
        }

        // A frame takes at least this much real time, so work the game hands to its own threads (the save
        // load) finishes within the game time it would on a device; frames still run up to ~30x faster.
        public const int MinFrameMilliseconds = 1;

        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / FrameStep - 1e-3);
            for (int i = 0; i < n; i++)
            {
                Step();
                System.Threading.Thread.Sleep(MinFrameMilliseconds);
            }
        }

        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            if (condition()) return true;
            int n = (int)Math.Ceiling(maxSeconds / FrameStep - 1e-3);
            for (int i = 0; i < n; i++)
            {
                Step();
                if (condition()) return true;
                System.Threading.Thread.Sleep(MinFrameMilliseconds);
            }
            return false;
        }

        public static void Post(Action action) => Post(action, 0f);

        public static void Post(Action action, float delaySeconds)
        {
            if (action == null) return;
            lock (posted) posted.Add(new Posted { action = action, minFrame = Time.frameCount + 1, due = Time.unscaledTime + delaySeconds });
        }

        static void RunPosted()
        {
            List<Posted> due = new List<Posted>();
            lock (posted)
            {
                for (int i = 0; i < posted.Count; i++)
                {
                    var p = posted[i];
                    if (Time.frameCount >= p.minFrame && Time.unscaledTime >= p.due - 1e-4f) { due.Add(p); posted.RemoveAt(i); i--; }
                }
            }
            foreach (var p in due)
            {
                try { p.action(); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static void CompleteNextFrame(AsyncOperation op)
        {
            op.doneFrame = Time.frameCount + 1;
            lock (completing) completing.Add(op);
        }

        static void CompleteOperations()
        {
            List<AsyncOperation> done = new List<AsyncOperation>();
            lock (completing)
            {
                for (int i = 0; i < completing.Count; i++)
                    if (completing[i].doneFrame <= Time.frameCount) { done.Add(completing[i]); completing.RemoveAt(i); i--; }
            }
            foreach (var op in done) op.Complete();
        }

        public static Type FindType(string simpleName)
        {
            if (string.IsNullOrEmpty(simpleName)) return null;
            lock (typeCache)
            {
                if (typeCache.TryGetValue(simpleName, out var cached)) return cached;
                Type found = null;
                var search = new List<Assembly>(assemblies);
                if (!search.Contains(typeof(Engine).Assembly)) search.Add(typeof(Engine).Assembly);
                foreach (var a in AppDomain.CurrentDomain.GetAssemblies()) if (!search.Contains(a)) search.Add(a);
                foreach (var a in search)
                {
                    found = a.GetType(simpleName, false);
                    if (found != null) break;
                }
                if (found == null)
                {
                    foreach (var a in search)
                    {
                        Type[] types;
                        try { types = a.GetTypes(); }
                        catch (ReflectionTypeLoadException e) { types = e.Types; }
                        foreach (var t in types)
                            if (t != null && (t.Name == simpleName || t.FullName == simpleName || t.FullName?.Replace('+', '.') == simpleName))
                            { found = t; break; }
                        if (found != null) break;
                    }
                }
                typeCache[simpleName] = found;
                return found;
            }
        }
    }
}
