// Stand-in for UnityEngine.Resources: assets read from the Resources folder beside the build output.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) => Assets.Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Assets.Load(path, typeof(T)) as T;

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        /// <summary>
        /// The asset loads at once here and only completion waits a frame, unlike Unity's
        /// background load.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var r = new ResourceRequest { assetValue = Assets.Load(path, type) };
            Engine.CompleteNextFrame(r);
            return r;
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance) => Assets.LoadAll(path, systemTypeInstance).ToArray();

        /// <summary>
        /// Frees nothing, unlike Unity.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            Engine.CompleteNextFrame(op);
            return op;
        }
    }
}
