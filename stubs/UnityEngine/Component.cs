// Part of the plain stand-in for the Unity engine: Component, Behaviour, MonoBehaviour and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _go;

        public GameObject gameObject { get { return _go; } }
        public Transform transform { get { return _go.transform; } }

        public T GetComponent<T>() { return _go.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _go.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Changing enabled sends no OnEnable or OnDisable in this stub, which Unity sends for an
        /// active object.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> s_messages = new Dictionary<(Type, string), MethodInfo>();
        internal bool _awoken;
        internal bool _started;

        public Coroutine StartCoroutine(IEnumerator routine) {
            var co = new Coroutine(this, routine);
            if (co.Step()) { EngineLoop.coroutines.Add(co); }
            return co;
        }

        /// <summary>Calls a parameterless instance method by name; the most-derived declaration wins.</summary>
        internal static void Send(MonoBehaviour in_mb, string in_message) {
            Type type = in_mb.GetType();
            if (!s_messages.TryGetValue((type, in_message), out MethodInfo m)) {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType) {
                    m = t.GetMethod(in_message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, Type.EmptyTypes, null);
                }
                s_messages[(type, in_message)] = m;
            }
            m?.Invoke(in_mb, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    /// <summary>Handle of a started coroutine: a stack of iterators (a yielded IEnumerator runs nested).</summary>
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour _owner;
        readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal float _wait, _elapsed;
        internal int _frame;
        internal bool _done;

        internal Coroutine(MonoBehaviour in_owner, IEnumerator in_routine) {
            _owner = in_owner;
            _stack.Push(in_routine);
        }

        internal bool Step() {
            _frame = EngineLoop.frame;
            while (_stack.Count > 0) {
                IEnumerator e = _stack.Peek();
                if (!e.MoveNext()) {
                    _stack.Pop();
                    continue;
                }
                if (e.Current is IEnumerator nested) {
                    _stack.Push(nested);
                    continue;
                }
                // Any other yielded value, a Coroutine handle too, resumes on the next frame in
                // this stub, while Unity waits for a yielded Coroutine to finish.
                _wait = e.Current is WaitForSeconds w ? w._seconds : 0f;
                _elapsed = 0f;
                return true;
            }
            _done = true;
            return false;
        }
    }
}
