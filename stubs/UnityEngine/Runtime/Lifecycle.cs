// Stand-in for Unity's object registry and MonoBehaviour lifecycle (Awake, OnEnable, Start, Update, OnDisable, OnDestroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class Lifecycle
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();

        internal static void Register(GameObject g) => objects.Add(g);

        internal static IEnumerable<GameObject> LiveObjects(bool includeInactive = false)
        {
            foreach (var g in objects.ToArray())
                if (!g.destroyed && !g.IsAsset && (includeInactive || g.activeInHierarchy)) yield return g;
        }

        internal static List<Object> FindLive(Type type)
        {
            var result = new List<Object>();
            bool wantGo = type.IsAssignableFrom(typeof(GameObject));
            bool wantComp = typeof(Component).IsAssignableFrom(type) || type == typeof(Object) || type.IsInterface;
            foreach (var g in LiveObjects())
            {
                if (wantGo) result.Add(g);
                if (wantComp)
                    foreach (var c in g.components)
                        if (!c.destroyed && type.IsInstanceOfType(c)) result.Add(c);
            }
            return result;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go == null || type == null) return null;
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.transform is RectTransform)) go.Attach(new RectTransform());
                return type.IsInstanceOfType(go.transform) ? go.transform : null;
            }
            if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: cannot add " + type.Name);
                return null;
            }
            foreach (var req in RequiredTypes(type))
                if (go.GetComponent(req) == null && !req.IsAbstract) AddComponent(go, req);
            var c = (Component)Activator.CreateInstance(type, true);
            go.Attach(c);
            if (c is Behaviour b) behaviours.Add(b);
            Filler.FillPlain(c);
            if (go.activeInHierarchy) AwakeAndEnable(c);
            return c;
        }

        internal static IEnumerable<Type> RequiredTypes(Type type)
        {
            foreach (var a in type.GetCustomAttributes(true))
            {
                if (a.GetType().Name != "RequireComponent") continue;
                foreach (var f in a.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (f.FieldType == typeof(Type) && f.GetValue(a) is Type t) yield return t;
            }
        }

        internal static void AttachClone(GameObject go, Component c)
        {
            go.Attach(c);
            if (c is Behaviour b) behaviours.Add(b);
        }

        static void AwakeAndEnable(Component c)
        {
            if (!(c is Behaviour b) || b.destroyed) return;
            if (b is MonoBehaviour mb && !mb.awoken)
            {
                mb.awoken = true;
                Messages.CallMessage(mb, "Awake", null);
            }
            else if (!(b is MonoBehaviour) && !b.awokenBase)
            {
                b.awokenBase = true;
                Messages.CallMessage(b, "Awake", null);
            }
            if (b.enabledValue && !b.enableSent && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enableSent = true;
                Messages.CallMessage(b, "OnEnable", null);
            }
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                AwakeAndEnable(c);
            }
            foreach (var t in go.transform.children.ToArray())
                if (t.gameObject.activeSelfValue) Activate(t.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c is Behaviour b && b.enableSent)
                {
                    b.enableSent = false;
                    Messages.CallMessage(b, "OnDisable", null);
                }
                if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
            }
            foreach (var t in go.transform.children.ToArray()) Deactivate(t.gameObject);
        }

        internal static void DeactivateMoved(GameObject go) => Deactivate(go);

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (value) AwakeAndEnable(b);
            else if (b.enableSent)
            {
                b.enableSent = false;
                Messages.CallMessage(b, "OnDisable", null);
            }
        }

        internal static void RunStarts()
        {
            foreach (var b in behaviours.ToArray())
            {
                if (b.started || !b.isActiveAndEnabled || !b.enableSent) continue;
                b.started = true;
                // As in Unity, an object starting also hears OnApplicationPause(false), after Awake.
                Messages.CallMessage(b, "OnApplicationPause", false);
                Messages.CallMessage(b, "Start", null);
            }
        }

        internal static void RunMessage(string name)
        {
            foreach (var b in behaviours.ToArray())
            {
                if (!b.started || !b.isActiveAndEnabled) continue;
                var m = Messages.Find(b.GetType(), name);
                if (m != null) Messages.Invoke(b, m, null);
            }
        }

        internal static void SendToAll(string name, object arg)
        {
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && b.gameObject != null && !b.gameObject.IsAsset && b.gameObject.activeInHierarchy)
                    Messages.CallMessage(b, name, arg);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj is GameObject g && g.IsAsset || obj is Component c && c.gameObject != null && c.gameObject.IsAsset)
            {
                Debug.LogError("Destroy: " + obj.name + " is an asset, not destroyed.");
                return;
            }
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void RunDestroys()
        {
            for (int i = 0; i < pendingDestroy.Count; i++)
            {
                var p = pendingDestroy[i];
                if (p.Value > Time.time + 1e-5f) continue;
                pendingDestroy.RemoveAt(i); i--;
                DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                SendDestroy(go);
                var t = go.transform;
                if (t.parentValue != null) t.parentValue.children.Remove(t);
                t.parentValue = null;
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform here destroys its whole GameObject, whereas Unity refuses
                // and logs an error telling the caller to destroy the GameObject instead.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is Behaviour b)
                {
                    if (b.enableSent) { b.enableSent = false; Messages.CallMessage(b, "OnDisable", null); }
                    if (b.Awoken) Messages.CallMessage(b, "OnDestroy", null);
                    behaviours.Remove(b);
                }
                if (c is MonoBehaviour mb) { Coroutines.StopAll(mb); Invokes.Cancel(mb, null); }
                c.gameObject?.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                if (obj is ScriptableObject) { Messages.Call(obj, "OnDisable", null); Messages.Call(obj, "OnDestroy", null); }
                obj.destroyed = true;
            }
        }

        static void SendDestroy(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c is Behaviour b && b.Awoken) Messages.CallMessage(b, "OnDestroy", null);
                if (c is MonoBehaviour mb) { Coroutines.StopAll(mb); Invokes.Cancel(mb, null); }
            }
            foreach (var t in go.transform.children.ToArray()) SendDestroy(t.gameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (var t in go.transform.children.ToArray()) MarkDestroyed(t.gameObject);
            foreach (var c in go.components)
            {
                c.destroyed = true;
                if (c is Behaviour b) behaviours.Remove(b);
            }
            go.destroyed = true;
            objects.Remove(go);
        }
    }

    internal static class Messages
    {
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static MethodInfo Find(Type type, string name)
        {
            lock (cache)
            {
                if (!cache.TryGetValue(type, out var map)) cache[type] = map = new Dictionary<string, MethodInfo>();
                if (map.TryGetValue(name, out var m)) return m;
                for (var t = type; t != null && m == null; t = t.BaseType)
                {
                    foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length <= 1
                            && (m == null || mi.GetParameters().Length < m.GetParameters().Length)) m = mi;
                }
                map[name] = m;
                return m;
            }
        }

        internal static object Invoke(object target, MethodInfo m, object arg)
        {
            var ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                var pt = ps[0].ParameterType;
                if (arg == null && pt.IsValueType) arg = Activator.CreateInstance(pt);
                args = new[] { arg };
            }
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        internal static object Call(object target, string name, object arg)
        {
            var m = Find(target.GetType(), name);
            return m == null ? null : Invoke(target, m, arg);
        }

        // a Unity message: a returned IEnumerator runs as a coroutine
        internal static bool CallMessage(Behaviour b, string name, object arg)
        {
            var m = Find(b.GetType(), name);
            if (m == null) return false;
            var r = Invoke(b, m, arg);
            if (r is IEnumerator e && b is MonoBehaviour mb && !mb.destroyed) Coroutines.Start(mb, e);
            return true;
        }

        internal static bool SendToObject(GameObject go, string name, object arg)
        {
            bool any = false;
            foreach (var c in go.components.ToArray())
                if (c is Behaviour b && !b.destroyed) any |= CallMessage(b, name, arg);
            return any;
        }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();
        static bool inEndOfFrame;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (owner.destroyed || owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("StartCoroutine: " + owner.name + " is inactive");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            co.stack.Add(routine);
            running.Add(co);
            Advance(co);
            return co;
        }

        static void Finish(Coroutine co)
        {
            co.finished = true;
            running.Remove(co);
        }

        static void Advance(Coroutine co)
        {
            while (!co.finished)
            {
                var top = co.stack[co.stack.Count - 1];
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Finish(co); return; }
                if (co.finished) return;
                if (!moved)
                {
                    co.stack.RemoveAt(co.stack.Count - 1);
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var cur = top.Current;
                if (cur is IEnumerator e) { co.stack.Add(e); continue; }
                co.waitingOn = cur;
                co.resumeFrame = Time.frameCount + 1;
                if (cur is WaitForSeconds ws) co.waitUntil = Time.time + ws.seconds;
                else if (cur is WaitForEndOfFrame && !inEndOfFrame) co.resumeFrame = Time.frameCount;
                return;
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            var w = co.waitingOn;
            if (Time.frameCount < co.resumeFrame) return false;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.time >= co.waitUntil - 1e-5f;
            if (w is Coroutine c) return c.finished;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }

        internal static void Resume(bool endOfFrame)
        {
            inEndOfFrame = endOfFrame;
            try
            {
                foreach (var co in running.ToArray())
                {
                    if (co.finished) continue;
                    var o = co.owner;
                    if (o.destroyed || o.gameObject == null || !o.gameObject.activeInHierarchy) { Finish(co); continue; }
                    if (Ready(co, endOfFrame)) Advance(co);
                }
            }
            finally { inEndOfFrame = false; }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine c)
        {
            if (c != null && c.owner == (object)owner) Finish(c);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in running.ToArray()) if (co.owner == (object)owner) Finish(co);
        }
    }

    internal static class Invokes
    {
        class Entry { public MonoBehaviour owner; public string name; public float due; public float repeat; public bool cancelled; }
        static readonly List<Entry> entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string name, float time, float repeat)
        {
            if (Messages.Find(owner.GetType(), name) == null)
            {
                Debug.LogError("Invoke: no method " + owner.GetType().Name + "." + name);
                return;
            }
            entries.Add(new Entry { owner = owner, name = name, due = Time.time + Math.Max(0f, time), repeat = repeat });
        }

        internal static void Cancel(MonoBehaviour owner, string name)
        {
            foreach (var e in entries.ToArray())
                if (e.owner == (object)owner && (name == null || e.name == name)) { e.cancelled = true; entries.Remove(e); }
        }

        internal static void Run()
        {
            foreach (var e in entries.ToArray())
            {
                if (e.cancelled || Time.time < e.due - 1e-5f) continue;
                if (e.owner.destroyed) { entries.Remove(e); continue; }
                if (e.repeat < 0f) entries.Remove(e);
                else e.due += Math.Max(e.repeat, 1e-4f);
                Messages.Call(e.owner, e.name, null);
            }
        }
    }

    internal static class Hierarchy
    {
        internal static T[] Cast<T>(Component[] cs)
        {
            var a = new T[cs.Length];
            for (int i = 0; i < cs.Length; i++) a[i] = (T)(object)cs[i];
            return a;
        }

        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var t in go.transform.children.ToArray())
                foreach (var g in Subtree(t.gameObject)) yield return g;
        }

        // active in its own hierarchy, ignoring whether the root is a dormant asset
        static bool ActiveChain(GameObject g)
        {
            for (var t = g.transform; t != null; t = t.parentValue) if (!t.gameObject.activeSelfValue) return false;
            return true;
        }

        internal static List<Component> InChildren(GameObject go, Type type, bool includeInactive, bool firstOnly)
        {
            var result = new List<Component>();
            if (!includeInactive && !ActiveChain(go)) return result;
            Collect(go, type, includeInactive, firstOnly, result);
            return result;
        }

        static bool Collect(GameObject g, Type type, bool includeInactive, bool firstOnly, List<Component> result)
        {
            foreach (var c in g.components)
                if (!c.destroyed && type.IsInstanceOfType(c)) { result.Add(c); if (firstOnly) return true; }
            foreach (var t in g.transform.children.ToArray())
            {
                if (!includeInactive && !t.gameObject.activeSelfValue) continue;
                if (Collect(t.gameObject, type, includeInactive, firstOnly, result)) return true;
            }
            return false;
        }

        internal static int RootIndex(Transform t)
        {
            int i = 0;
            var scene = t.gameObject.sceneValue;
            foreach (var g in Lifecycle.LiveObjects(true))
            {
                if (g.transform.parentValue != null || g.sceneValue != scene) continue;
                if (g == t.gameObject) return i;
                i++;
            }
            return 0;
        }
    }
}
