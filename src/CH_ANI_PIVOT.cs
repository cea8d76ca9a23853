/*
 * A component that tags a GameObject with the body part it pivots, for character animation.
 */
using UnityEngine;

public class CH_ANI_PIVOT : MonoBehaviour
{
    /// <summary>
    /// MAX equals 26, the number of named parts after UNKNOWN.
    /// </summary>
    public enum TYPE
    {
        UNKNOWN = -1 
        ,HIP = 0
        , BODY
        , HEAD
        , ARM_LEFT
        , FOREARM_LEFT
        , HAND_LEFT
        , HAND_SOME_LEFT
        , ARM_RIGHT
        , FOREARM_RIGHT
        , HAND_RIGHT
        , HAND_SOME_RIGHT
        , THIGH_LEFT
        , LEG_LEFT
        , THIGH_SEC_LEFT
        , FOOT_LEFT
        , THIGH_RIGHT
        , LEG_RIGHT
        , THIGH_SEC_RIGHT
        , FOOT_RIGHT
        , BODY_BACK
        , WING_LEFT
        , WING_MID_LEFT
        , WING_TAIL_LEFT
        , WING_RIGHT
        , WING_MID_RIGHT
        , WING_TAIL_RIGHT

        , MAX
    }

    public TYPE pivot_type = TYPE.UNKNOWN;
    
}
