// Stand-in for Unity's serializer: field rules, Instantiate's field copy and the filling of unassigned fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine.StandIn
{
    internal static class UnitySerialization
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// A match on the class name alone counts, with or without the Attribute suffix, so an
        /// attribute of that name from any namespace marks the field; Unity accepts only its own
        /// attributes.
        /// </summary>
        internal static bool HasAttr(MemberInfo m, string name)
        {
            foreach (var a in m.GetCustomAttributes(true))
            {
                var n = a.GetType().Name;
                if (n == name || n == name + "Attribute") return true;
            }
            return false;
        }

        /// <summary>
        /// The field's type is not checked, so fields that Unity never serializes, such as
        /// dictionaries or interface-typed fields without [SerializeReference], pass this test,
        /// unlike in Unity.
        /// </summary>
        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)
            && (f.IsPublic || HasAttr(f, "SerializeField") || HasAttr(f, "SerializeReference"));

        static bool IsBaseStop(Type t) =>
            t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
            || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);

        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        // every instance field from the type down to (not including) the engine's base classes
        internal static List<FieldInfo> AllFields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var l)) return l;
                l = new List<FieldInfo>();
                for (var t = type; !IsBaseStop(t); t = t.BaseType) l.AddRange(t.GetFields(Fields));
                fieldCache[type] = l;
                return l;
            }
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            foreach (var f in AllFields(type)) if (IsSerialized(f)) yield return f;
        }

        internal static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t != typeof(string)
            && !typeof(Delegate).IsAssignableFrom(t) && (t.IsSerializable || typeof(Events.UnityEventBase).IsAssignableFrom(t))
            && !t.IsArray && !IsList(t);

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (Exception) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
        }

        class Resolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var list = new List<MemberInfo>();
                var names = new HashSet<string>();
                for (var t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                    foreach (var f in t.GetFields(Fields))
                        if (IsSerialized(f) && names.Add(f.Name)) list.Add(f);
                return list;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }
        }

        static readonly Resolver resolver = new Resolver();

        internal static JsonSerializerSettings Settings(PrefabBuilder.Context ctx)
        {
            var s = new JsonSerializerSettings
            {
                ContractResolver = resolver,
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore,
            };
            s.Converters.Add(new ObjectRefConverter(ctx));
            s.Converters.Add(new UnityEventConverter(ctx));
            return s;
        }

        class ObjectRefConverter : JsonConverter
        {
            readonly PrefabBuilder.Context ctx;
            public ObjectRefConverter(PrefabBuilder.Context ctx) { this.ctx = ctx; }
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var token = Newtonsoft.Json.Linq.JToken.Load(reader);
                if (token.Type != Newtonsoft.Json.Linq.JTokenType.String) return null;
                return PrefabBuilder.ResolveReference((string)token, objectType, ctx);
            }

            /// <summary>
            /// A reference is written as the object's name, or null, and read back as a path
            /// through PrefabBuilder.ResolveReference, with any non-string token giving null; Unity
            /// stores file and object identifiers instead.
            /// </summary>
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                var o = value as Object;
                if (o == null) writer.WriteNull(); else writer.WriteValue(o.name);
            }
        }

        // a UnityEvent given as an array of persistent calls (format: top of UnityEvent.cs)
        class UnityEventConverter : JsonConverter
        {
            readonly PrefabBuilder.Context ctx;
            public UnityEventConverter(PrefabBuilder.Context ctx) { this.ctx = ctx; }
            public override bool CanConvert(Type objectType) => typeof(Events.UnityEventBase).IsAssignableFrom(objectType);
            public override bool CanWrite => false;
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { }

            /// <summary>
            /// The target GameObject is found by path, or is the object being built when the path
            /// is empty. The method is the first public instance method of that name on the
            /// GameObject and then on its components, with exactly one parameter when an arg is
            /// given or at most one otherwise. Unity records the exact target object, method and
            /// argument type; here a call that cannot be resolved is dropped with a warning.
            /// </summary>
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var token = Newtonsoft.Json.Linq.JToken.Load(reader);
                if (objectType.IsAbstract) return null;
                var ev = (Events.UnityEventBase)New(objectType);
                if (!(token is Newtonsoft.Json.Linq.JArray calls)) return ev;
                foreach (var c in calls)
                {
                    if (!(c is Newtonsoft.Json.Linq.JObject cj)) continue;
                    var path = (string)cj["target"];
                    var name = (string)cj["method"];
                    var arg = cj["arg"];
                    var go = string.IsNullOrEmpty(path) ? ctx?.current?.gameObject : PrefabBuilder.ResolveReference(path, typeof(GameObject), ctx) as GameObject;
                    Object target = null;
                    MethodInfo method = null;
                    if (go != null)
                    {
                        var candidates = new List<Object> { go };
                        candidates.AddRange(go.components);
                        foreach (var o in candidates)
                            if ((method = FindMethod(o.GetType(), name, arg != null)) != null) { target = o; break; }
                    }
                    if (method == null) { Debug.LogWarning("UnityEvent call not found: " + path + " " + name); continue; }
                    var value = arg == null ? null : arg.ToObject(method.GetParameters()[0].ParameterType, serializer);
                    ev.AddPersistent(target, method, value, arg != null);
                }
                return ev;
            }

            static MethodInfo FindMethod(Type t, string name, bool hasArg)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (hasArg ? n == 1 : n <= 1) return m;
                }
                return null;
            }
        }
    }

    internal static class Cloner
    {
        static readonly object Skip = new object();

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original is null || original.destroyed) throw new ArgumentException("Instantiate: the original is null or destroyed.");
            if (original is GameObject || original is Component)
            {
                var src = original as GameObject ?? ((Component)original).gameObject;
                var map = new Dictionary<Object, Object>();
                var clone = CloneDormant(src, map);
                clone.name = src.name + "(Clone)";
                var t = clone.transform;
                if (parent != null && !parent.destroyed)
                {
                    t.parentValue = parent;
                    parent.children.Add(t);
                    clone.dormant = false;
                    if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
                    else if (worldStays) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
                }
                else
                {
                    clone.sceneValue = SceneManagement.SceneManager.GetActiveScene();
                    if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
                    clone.dormant = false;
                }
                if (clone.activeInHierarchy) Lifecycle.Activate(clone);
                return original is Component ? map[original] : clone;
            }
            if (original is ScriptableObject so)
            {
                var c = (ScriptableObject)UnitySerialization.New(so.GetType());
                CopyFields(so, c, null, 0);
                c.name = so.name + "(Clone)";
                Messages.Call(c, "Awake", null);
                Messages.Call(c, "OnEnable", null);
                return c;
            }
            var copy = original.ShallowCopy();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        // a copy of the hierarchy whose root is dormant (no lifecycle yet), fields copied and remapped
        internal static GameObject CloneDormant(GameObject src, Dictionary<Object, Object> map = null)
        {
            map = map ?? new Dictionary<Object, Object>();
            var clone = CloneTree(src, null, map);
            foreach (var kv in map)
                if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map, 0);
            return clone;
        }

        static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, true, src.transform is RectTransform);
            g.activeSelfValue = src.activeSelfValue;
            g.layer = src.layer;
            g.tag = src.tag;
            var st = src.transform; var gt = g.transform;
            gt.localPosition = st.localPosition; gt.localRotation = st.localRotation; gt.localScale = st.localScale;
            if (st is RectTransform sr) ((RectTransform)gt).CopyRect(sr);
            map[src] = g; map[st] = gt;
            if (parent != null)
            {
                gt.parentValue = parent.transform;
                parent.transform.children.Add(gt);
                g.dormant = false;
            }
            foreach (var c in src.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)UnitySerialization.New(c.GetType());
                Lifecycle.AttachClone(g, n);
                if (c is Behaviour b) ((Behaviour)n).enabledValue = b.enabledValue;
                map[c] = n;
            }
            foreach (var t in st.children.ToArray()) CloneTree(t.gameObject, g, map);
            return g;
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            // Unity's Instantiate copies only serialized fields of scripts; here, for Object
            // subclasses declared in this assembly, every field that is not readonly, constant or
            // a delegate is copied too, so their internal state carries over.
            bool stubType = src is Object && src.GetType().Assembly == typeof(Object).Assembly;
            foreach (var f in UnitySerialization.AllFields(src.GetType()))
            {
                bool serialized = UnitySerialization.IsSerialized(f);
                if (!serialized)
                {
                    if (!stubType || f.IsInitOnly || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                }
                var v = CloneValue(f.GetValue(src), map, depth);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        static Object Remap(Object o, Dictionary<Object, Object> map) => map != null && map.TryGetValue(o, out var r) ? r : o;

        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map != null && map.TryGetValue(o, out var r) ? r : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            // a struct comes boxed as a copy: its references are remapped in that copy
            if (t.IsValueType) { CopyFields(v, v, map, depth + 1); return v; }
            if (v is Delegate) return Skip;
            if (depth > 10) return Skip;
            if (v is Array arr)
            {
                var n = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    var e = CloneValue(arr.GetValue(i), map, depth + 1);
                    n.SetValue(e == Skip ? null : e, i);
                }
                return n;
            }
            if (UnitySerialization.IsList(t))
            {
                var src = (IList)v;
                var n = (IList)Activator.CreateInstance(t);
                foreach (var x in src) { var e = CloneValue(x, map, depth + 1); n.Add(e == Skip ? null : e); }
                return n;
            }
            // Each serializable class value becomes a new copy of its own, so two fields sharing
            // one instance end up with two copies. Unity does this for plain fields, but keeps the
            // sharing for [SerializeReference] fields, which this code treats the same way.
            if (UnitySerialization.IsSerializableClass(t))
            {
                var n = UnitySerialization.New(t);
                CopyFields(v, n, map, depth + 1);
                if (v is Events.UnityEventBase ue && ue.persistent != null)
                    foreach (var p in ue.persistent)
                        ((Events.UnityEventBase)n).AddPersistent(Remap(p.target, map), p.method, p.arg is Object ao ? Remap(ao, map) : p.arg, p.hasArg);
                return n;
            }
            return Skip;
        }
    }

    internal static class Filler
    {
        const int MaxDepth = 3;

        // what Unity's serializer gives a new component or ScriptableObject: strings "", empty arrays/lists, new serializable classes
        internal static void FillPlain(object target) => FillObject(target, null, null, 0, null, 0);

        // plus blank objects for references: a prefab, scene object or prefab stand-in
        internal static void FillAll(Component c, HashSet<string> assigned, HashSet<Type> path, int depth)
        {
            path = new HashSet<Type>(path ?? new HashSet<Type>()) { c.GetType() };
            FillObject(c, c.gameObject, path, depth, assigned, 0);
        }

        static void FillObject(object target, GameObject owner, HashSet<Type> path, int depth, HashSet<string> assigned, int nest)
        {
            if (nest > 6) return;
            foreach (var f in UnitySerialization.SerializedFields(target.GetType()))
            {
                if (assigned != null && assigned.Contains(f.Name)) continue;
                var cur = f.GetValue(target);
                var ft = f.FieldType;
                if (cur != null)
                {
                    if (owner != null && UnitySerialization.IsSerializableClass(ft) && !(cur is Object))
                        FillObject(cur, owner, path, depth, null, nest + 1);
                    continue;
                }
                object v = null;
                if (ft == typeof(string)) v = "";
                else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                else if (UnitySerialization.IsList(ft)) v = Activator.CreateInstance(ft);
                else if (UnitySerialization.IsSerializableClass(ft))
                {
                    v = UnitySerialization.New(ft);
                    FillObject(v, owner, path, depth, null, nest + 1);
                }
                else if (owner != null && typeof(Object).IsAssignableFrom(ft)) v = MakeReference(f.Name, ft, owner, path, depth);
                if (v != null) f.SetValue(target, v);
            }
        }

        /// <summary>
        /// Unity leaves an unassigned object reference null. Here a GameObject or component field
        /// gets a new child object under the owner, named after the field, up to MaxDepth levels
        /// deep and never for a component type already on the path. Other concrete Object types
        /// from this assembly get a new blank instance. Abstract types, Object itself and
        /// ScriptableObjects from other assemblies stay null.
        /// </summary>
        static Object MakeReference(string name, Type ft, GameObject owner, HashSet<Type> path, int depth)
        {
            if (ft.IsAbstract || ft.IsInterface) return null;
            if (ft == typeof(GameObject))
                return depth < MaxDepth ? NewChild(name, owner) : null;
            if (typeof(Component).IsAssignableFrom(ft))
            {
                if (depth >= MaxDepth || path.Contains(ft)) return null;
                var child = NewChild(name, owner);
                var comp = Lifecycle.AddComponent(child, ft);
                if (comp == null) return null;
                var sub = new HashSet<Type>(path) { ft };
                foreach (var c in child.components.ToArray())
                    if (!(c is Transform)) FillAll(c, null, sub, depth + 1);
                return comp;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(ft) && ft.Assembly != typeof(Object).Assembly) return null;
            if (ft == typeof(Object)) return null;
            var art = (Object)UnitySerialization.New(ft);
            art.name = name;
            return art;
        }

        static GameObject NewChild(string name, GameObject owner)
        {
            var g = new GameObject(name, false, owner.transform is RectTransform);
            g.transform.parentValue = owner.transform;
            owner.transform.children.Add(g.transform);
            return g;
        }
    }
}
