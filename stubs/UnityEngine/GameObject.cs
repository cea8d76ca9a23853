// Part of the plain stand-in for the Unity engine: GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _active = true;
        internal bool _persistent;
        public int layer;
        public bool isStatic;

        public Transform transform { get; }
        public bool activeSelf { get { return _active; } }
        public bool activeInHierarchy {
            get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            EngineLoop.objects.Add(this);
        }

        internal Component Attach(Component in_c) {
            in_c._go = this;
            _components.Add(in_c);
            return in_c;
        }

        public T AddComponent<T>() where T : Component {
            var c = (T)Attach((Component)Activator.CreateInstance(typeof(T), true));
            if (activeInHierarchy) { Wake(c); }
            return c;
        }

        public T GetComponent<T>() {
            foreach (Component c in _components) {
                if (c is T t) { return t; }
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> in_list, bool in_inactive) {
            if (!in_inactive && !activeInHierarchy) { return; }
            foreach (Component c in _components) {
                if (c is T t) { in_list.Add(t); }
            }
            foreach (Transform child in transform._children) { child.gameObject.Collect(in_list, in_inactive); }
        }

        /// <summary>
        /// Only Awake on first activation is sent here, and deactivation stops coroutines as in
        /// Unity; no OnEnable or OnDisable is sent, unlike Unity.
        /// </summary>
        public void SetActive(bool value) {
            if (_active == value) { return; }
            _active = value;
            Refresh();
        }

        /// <summary>After an activity or parent change: wakes what is now active, stops coroutines of what is not.</summary>
        internal void Refresh() {
            var tree = new List<GameObject>();
            AddTree(tree);
            foreach (GameObject go in tree) {
                if (go._destroyed) { continue; }
                if (!go.activeInHierarchy) {
                    foreach (Component c in go._components) { EngineLoop.StopCoroutines(c); }
                    continue;
                }
                foreach (Component c in go._components.ToArray()) {
                    if (!c._destroyed && go.activeInHierarchy) { Wake(c); }
                }
            }
        }

        void AddTree(List<GameObject> in_list) {
            in_list.Add(this);
            foreach (Transform child in transform._children) { child.gameObject.AddTree(in_list); }
        }

        static void Wake(Component in_c) {
            if (in_c is MonoBehaviour mb && !mb._awoken) {
                mb._awoken = true;
                MonoBehaviour.Send(mb, "Awake");
            }
        }

        /// <summary>
        /// No OnDestroy is sent to the destroyed components, unlike Unity.
        /// </summary>
        internal void DestroyTree() {
            foreach (Transform child in transform._children) { child.gameObject.DestroyTree(); }
            foreach (Component c in _components) {
                c._destroyed = true;
                EngineLoop.StopCoroutines(c);
            }
            _destroyed = true;
            EngineLoop.objects.Remove(this);
        }
    }
}
