// Part of the plain stand-in for the Unity engine: the base object, Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool _destroyed;
        string _name = "";

        public string name {
            get { return this is Component c ? c.gameObject.name : _name; }
            set { if (this is Component c) { c.gameObject.name = value; } else { _name = value; } }
        }

        public static bool operator ==(Object a, Object b) {
            bool a_null = a is null || a._destroyed, b_null = b is null || b._destroyed;
            return a_null || b_null ? a_null && b_null : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o == null); }
        public override bool Equals(object o) { return (o is null || o is Object) && this == (Object)o; }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>Immediate: a GameObject goes with its subtree and components and leaves its parent.</summary>
        public static void Destroy(Object obj) {
            // Unity delays the destruction to the end of the frame and sends OnDestroy; this stub
            // does neither.
            if (obj == null) { return; }
            if (obj is GameObject go) {
                go.transform.Link(null);
                go.DestroyTree();
            } else if (obj is Component c) {
                // A Transform is removed like any other component here; Unity refuses to destroy a
                // Transform and logs an error.
                c.gameObject._components.Remove(c);
                c._destroyed = true;
                EngineLoop.StopCoroutines(c);
            } else {
                obj._destroyed = true;
            }
        }

        public static void DontDestroyOnLoad(Object obj) {
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            Transform t = go.transform;
            // A child object marks its whole root tree as persistent in this stub; Unity applies
            // DontDestroyOnLoad only to root objects and warns otherwise.
            while (t.parent != null) { t = t.parent; }
            t.gameObject._persistent = true;
        }

        public static Object FindObjectOfType(Type type) {
            foreach (GameObject go in EngineLoop.objects) {
                if (!go.activeInHierarchy) { continue; }
                foreach (Component c in go._components) {
                    if (type.IsInstanceOfType(c)) { return c; }
                }
            }
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        /// <summary>Clones the whole GameObject tree as a root keeping the world pose; serialized fields are copied
        /// with references inside the tree remapped to the clones; then Awake runs on the active clones.</summary>
        public static Object Instantiate(Object original) {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(src, null, map);
            root.name = src.name + "(Clone)";
            root.transform._lp = src.transform.position;
            root.transform._lr = src.transform.worldRotation;
            root.transform._ls = src.transform.lossyScale;
            foreach (var pair in map) {
                if (pair.Key is Component && !(pair.Key is Transform)) { CopyFields(pair.Key, pair.Value, map); }
                if (pair.Key is Behaviour b) { ((Behaviour)pair.Value).enabled = b.enabled; }
            }
            root.Refresh();
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map) {
            var go = new GameObject(src.name) { layer = src.layer, isStatic = src.isStatic, _active = src.activeSelf };
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.Link(parent);
            go.transform._lp = src.transform._lp;
            go.transform._lr = src.transform._lr;
            go.transform._ls = src.transform._ls;
            foreach (Component c in src._components) {
                if (!(c is Transform)) { map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true)); }
            }
            foreach (Transform child in src.transform._children) { CloneTree(child.gameObject, go.transform, map); }
            return go;
        }

        static bool IsBase(Type t) {
            return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component)
                || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map) {
            for (Type t = src.GetType(); !IsBase(t); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) { continue; }
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) { continue; }
                    if (TryCopy(f.GetValue(src), map, out object v)) { f.SetValue(dst, v); }
                }
            }
        }

        static bool TryCopy(object v, Dictionary<Object, Object> map, out object out_copy) {
            out_copy = v;
            // A struct is copied whole, so an Object reference inside it still points at the
            // original object, where Unity's Instantiate remaps it to the clone.
            if (v is null || v is string || v.GetType().IsValueType) { return true; }
            if (v is Delegate) { return false; }
            if (v is Object o) {
                out_copy = map.TryGetValue(o, out Object m) ? m : o;
                return true;
            }
            Type t = v.GetType();
            if (v is Array a) {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { na.SetValue(TryCopy(a.GetValue(i), map, out object e) ? e : null, i); }
                out_copy = na;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) { nl.Add(TryCopy(e, map, out object ce) ? ce : null); }
                out_copy = nl;
                return true;
            }
            if (!t.IsDefined(typeof(SerializableAttribute), false) || t.IsGenericType || t.Assembly == typeof(object).Assembly) {
                return false;
            }
            out_copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, out_copy, map);
            return true;
        }
    }
}
