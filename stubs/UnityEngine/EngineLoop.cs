// Part of the plain stand-in for the Unity engine: the frame loop (stand-in only, plays the engine's part).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frame;

        /// <summary>One frame: Start (once) for every active enabled MonoBehaviour, then Update, then coroutines.</summary>
        public static void RunFrame(float in_dt) {
            frame++;
            Time.deltaTime = in_dt;
            Time.time += in_dt;
            Input.NextFrame();
            var behaviours = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray()) {
                foreach (Component c in go._components) {
                    if (c is MonoBehaviour mb) { behaviours.Add(mb); }
                }
            }
            foreach (MonoBehaviour mb in behaviours) {
                if (Runs(mb) && !mb._started) {
                    mb._started = true;
                    MonoBehaviour.Send(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in behaviours) {
                if (Runs(mb) && mb._started) { MonoBehaviour.Send(mb, "Update"); }
            }
            foreach (Coroutine co in coroutines.ToArray()) {
                if (co._done || co._frame == frame) { continue; }
                co._elapsed += in_dt;
                if (co._elapsed >= co._wait) { co.Step(); }
            }
            coroutines.RemoveAll(co => co._done);
        }

        static bool Runs(MonoBehaviour mb) { return !mb._destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

        internal static void StopCoroutines(Component in_owner) {
            foreach (Coroutine co in coroutines) {
                if (co._owner == (object)in_owner) { co._done = true; }
            }
        }

        /// <summary>Destroys every root object not passed to DontDestroyOnLoad (used by SceneManager.LoadScene).</summary>
        public static void UnloadScene() {
            foreach (GameObject go in objects.ToArray()) {
                if (!go._destroyed && go.transform.parent == null && !go._persistent) { Object.Destroy(go); }
            }
        }

        /// <summary>Destroys everything (persistent objects too); time, input and coroutines back to zero.</summary>
        public static void Reset() {
            foreach (GameObject go in objects.ToArray()) {
                if (!go._destroyed) { Object.Destroy(go); }
            }
            objects.Clear();
            coroutines.Clear();
            frame = 0;
            Time.deltaTime = 0f;
            Time.time = 0f;
            Input.Reset();
        }
    }
}
