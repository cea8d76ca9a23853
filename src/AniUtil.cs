using System;
using System.Collections.Generic;
using UnityEngine;

public static class AniUtil
{
    /// <summary>
    /// The clips of the animator's controller whose name holds in_word, compared without case.
    /// </summary>
    public static AnimationClip[] getAllClipFullTime(Animator in_ani, string in_word) {
        List<AnimationClip> out_clips = new List<AnimationClip>();
        if(in_ani.runtimeAnimatorController != null) {
            foreach(AnimationClip clip in in_ani.runtimeAnimatorController.animationClips) {
                if(clip.name.IndexOf(in_word, StringComparison.OrdinalIgnoreCase) >= 0) {
                    out_clips.Add(clip);
                }
            }
        }
        return out_clips.ToArray();
    }
}
