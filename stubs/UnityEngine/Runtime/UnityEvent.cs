// Stand-in for UnityEngine.Events: UnityEvent/UnityAction with runtime listeners and persistent (inspector-wired) calls.
// Persistent calls come from prefab/scene JSON: a UnityEvent-typed field given as an array
// [{"target": "/Root/Child", "method": "RemoveSelf"}, {"target": "", "method": "SetActive", "arg": false}].
// target ""/missing = the GameObject holding the component being filled, else a path resolved like other Object
// references; method = first public instance method of that name (0 or 1 parameter) on the GameObject, then on its
// components in order; "arg" = optional constant converted to the parameter type, else a one-parameter method gets
// the event's first dynamic argument. Invoke runs persistent calls first, then listeners; RemoveAllListeners keeps them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal class PersistentCall { public Object target; public MethodInfo method; public object arg; public bool hasArg; }
        [NonSerialized] internal List<PersistentCall> persistent;

        public abstract void RemoveAllListeners();

        internal void AddPersistent(Object target, MethodInfo method, object arg, bool hasArg) =>
            (persistent = persistent ?? new List<PersistentCall>()).Add(new PersistentCall { target = target, method = method, arg = arg, hasArg = hasArg });

        internal void RunPersistent(params object[] args)
        {
            if (persistent == null) return;
            foreach (var p in persistent.ToArray())
            {
                if (p.target == null) continue;
                var ps = p.method.GetParameters();
                var a = new object[ps.Length];
                if (ps.Length == 1)
                {
                    var t = ps[0].ParameterType;
                    if (p.hasArg) a[0] = p.arg;
                    else if (args.Length > 0 && (args[0] == null ? !t.IsValueType : t.IsInstanceOfType(args[0]))) a[0] = args[0];
                    else a[0] = t.IsValueType ? Activator.CreateInstance(t) : null;
                }
                try { p.method.Invoke(p.target, a); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static void Run<TD>(List<TD> list, Action<TD> call) where TD : Delegate
        {
            foreach (var d in list.ToArray())
            {
                try { call(d); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public override void RemoveAllListeners() => calls.Clear();
        public void Invoke() { RunPersistent(); Run(calls, c => c()); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public override void RemoveAllListeners() => calls.Clear();
        public void Invoke(T0 arg0) { RunPersistent(arg0); Run(calls, c => c(arg0)); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction<T0, T1, T2, T3>> calls = new List<UnityAction<T0, T1, T2, T3>>();
        public override void RemoveAllListeners() => calls.Clear();
    }
}
