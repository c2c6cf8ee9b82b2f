// Stand-in for UnityEngine.GameObject: a node of the scene hierarchy holding components.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool dormant;          // set on the root of prefab assets and of objects under construction
        internal Scene sceneValue;
        Transform transformValue;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool dormant, bool rect = false)
        {
            objectName = name ?? "";
            this.dormant = dormant;
            sceneValue = SceneManager.GetActiveScene();
            var tr = rect ? new RectTransform() : new Transform();
            Attach(tr);
            Lifecycle.Register(this);
        }

        internal void Attach(Component c)
        {
            c.gameObjectValue = this;
            if (c is Transform t)
            {
                if (transformValue != null)
                {
                    t.CopyFrom(transformValue);
                    components[0] = t;
                    transformValue.gameObjectValue = null;
                    transformValue.destroyed = true;
                }
                else components.Insert(0, t);
                transformValue = t;
            }
            else components.Add(c);
        }

        public Transform transform => transformValue;
        public GameObject gameObject => this;

        public Scene scene
        {
            get => transform.parent != null ? transform.root.gameObject.sceneValue : sceneValue;
            internal set => sceneValue = value;
        }

        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool isStatic { get; set; }
        public bool CompareTag(string t) => tag == t;

        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (var t = transform; t != null; t = t.parent)
                {
                    var g = t.gameObject;
                    if (!g.activeSelfValue) return false;
                    if (t.parent == null && g.dormant) return false;
                }
                return true;
            }
        }

        internal bool IsAsset
        {
            get
            {
                var r = transform.root.gameObject;
                return r.dormant;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value || destroyed) return;
            bool parentActive = transform.parent == null ? !dormant : transform.parent.gameObject.activeInHierarchy;
            if (!parentActive) { activeSelfValue = value; return; }
            if (value)
            {
                activeSelfValue = true;
                Lifecycle.Activate(this);
            }
            else
            {
                Lifecycle.Deactivate(this);
                activeSelfValue = false;
            }
        }

        public Component AddComponent(Type type) => Lifecycle.AddComponent(this, type);
        public T AddComponent<T>() where T : Component => (T)Lifecycle.AddComponent(this, typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(string type)
        {
            foreach (var c in components) if (!c.destroyed && c.GetType().Name == type) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public bool TryGetComponent(Type type, out Component component) { component = GetComponent(type); return component != null; }

        public Component[] GetComponents(Type type)
        {
            var l = new List<Component>();
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) l.Add(c);
            return l.ToArray();
        }
        public T[] GetComponents<T>() => Hierarchy.Cast<T>(GetComponents(typeof(T)));
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            var l = Hierarchy.InChildren(this, type, includeInactive, true);
            return l.Count > 0 ? l[0] : null;
        }
        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T), false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Hierarchy.InChildren(this, type, includeInactive, false).ToArray();
        public T[] GetComponentsInChildren<T>() => Hierarchy.Cast<T>(GetComponentsInChildren(typeof(T), false));
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Hierarchy.Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }

        public Component GetComponentInParent(Type type) => GetComponentInParent(type, false);
        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            var l = Hierarchy.InParent(this, type, includeInactive, true);
            return l.Count > 0 ? l[0] : null;
        }
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T), false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => Hierarchy.Cast<T>(Hierarchy.InParent(this, typeof(T), includeInactive, false).ToArray());

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool any = Messages.SendToObject(this, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = false;
            foreach (var t in Hierarchy.Subtree(this))
                if (t.activeInHierarchy) any |= Messages.SendToObject(t, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            for (var t = transform; t != null; t = t.parent) Messages.SendToObject(t.gameObject, methodName, value);
        }

        public static GameObject Find(string name) => Hierarchy.FindByPath(name);
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var g in Lifecycle.LiveObjects()) if (g.tag == tag) return g;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var l = new List<GameObject>();
            foreach (var g in Lifecycle.LiveObjects()) if (g.tag == tag) l.Add(g);
            return l.ToArray();
        }
        public static GameObject CreatePrimitive(PrimitiveType type) => new GameObject(type.ToString());
    }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
}
