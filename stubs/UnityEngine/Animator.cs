// Part of the plain stand-in for the Unity engine: Animator and its controller and clips.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    /// <summary>Keeps parameters, layer weights and the last played state; plays no animation.</summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public AnimatorUpdateMode updateMode;
        public AnimatorCullingMode cullingMode;

        Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        Dictionary<string, float> _floats = new Dictionary<string, float>();
        Dictionary<int, float> _layer_weights = new Dictionary<int, float>();

        public string playedState { get; private set; }
        /// <summary>The normalized time the last Play asked for; negative infinity keeps a state already playing going.</summary>
        public float playedTime { get; private set; }

        public void SetBool(string in_name, bool in_value) { _bools[in_name] = in_value; }
        public bool GetBool(string in_name) { return _bools.TryGetValue(in_name, out bool v) && v; }
        public void SetFloat(string in_name, float in_value) { _floats[in_name] = in_value; }
        public float GetFloat(string in_name) { return _floats.TryGetValue(in_name, out float v) ? v : 0f; }

        public void Play(string in_state, int in_layer, float in_normalized_time = float.NegativeInfinity) {
            playedState = in_state;
            playedTime = in_normalized_time;
        }

        public void SetLayerWeight(int in_layer, float in_weight) { _layer_weights[in_layer] = in_weight; }
    }
}
