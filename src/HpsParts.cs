/*
 * A node of the character rig. kind and attach_part are set in the editor, while connect_link and
 * attacked_hps are filled in at run time. connect_link pairs a pivot with the attach part of the
 * same kind in both directions. attacked_hps holds the one clone attached under that part, and a
 * new clone replaces it.
 */
using UnityEngine;


public class HpsParts : MonoBehaviour {
    public enum KIND { 
    	UNKNOWN = -1,

        L_LEG = 0,
        L_LEG_LOW,
        L_FOOT,
        R_LEG,
        R_LEG_LOW,
        R_FOOT,

        L_ARM = 100,
        L_ARM_LOW,
        L_HAND,
        R_ARM,
        R_ARM_LOW,
        R_HAND,

        R_WEAPON,
        L_WEAPON,

        PELVIS = 500,
        SPINE,
        NECK,
        HEAD,
        HELMET,
        
        BACK_PACK = 600,
        ADDITION_BODY = 1000,
    }
    public enum ATTACK_PART {
        UNKNOWN = -1,
        LOWBODY = 0,
        UPBODY = 1,
        ARM = 2,
        WEAPON = 3,
    }





    public string part_tag;
    public KIND kind = KIND.UNKNOWN;
    public ATTACK_PART attach_part = ATTACK_PART.UNKNOWN;


    [Header("Auto")]
    public HpsParts connect_link;
    [Header("Auto")]
    public HpsParts attacked_hps;
}
