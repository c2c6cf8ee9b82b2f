// Stand-in for UnityEngine.GameObject: a node of the scene hierarchy holding components.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool dormant;          // set on the root of prefab assets and of objects under construction
        internal Scene sceneValue;
        Transform transformValue;

        public GameObject() : this("GameObject") { }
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
        /// <summary>
        /// The tag is a plain string here, so any value is accepted; Unity throws when the tag
        /// being set is not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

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
            // Calling this on a destroyed object does nothing in this stub, whereas Unity throws a
            // MissingReferenceException when a destroyed GameObject is used.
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

        public Component[] GetComponents(Type type)
        {
            var l = new List<Component>();
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) l.Add(c);
            return l.ToArray();
        }
        public T[] GetComponents<T>() => Hierarchy.Cast<T>(GetComponents(typeof(T)));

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
    }
}
