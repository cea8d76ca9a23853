/*
 * Abstract base for weapons, derived from HpsParts so that a weapon can fill a link's attacked_hps
 * slot. ani_type tells HpsCh which arm rig to show, and weapon_uid stays -1 until
 * HpsWeponManager.init numbers it. Subclasses implement setup, firing and reloading, using
 * generateCasing to spawn shell casings.
 */
using UnityEngine;

public abstract class HpsWeapon : HpsParts {
    public enum ANI_TYPE {
        NO_ASSIGN = -1,

        PISTOL = 0,
        ASSULT_RIFLE,
        SMG,
        SHOT_GUN,
        MACHINE_GUN,
        MINI_MG,
        FLAME_THROWER,
        ROCKET,
        LEVER_RIFLE,
    }
    public enum WEAPON_TYPE {
        UNKNOWN = -1,
        PISTOL = 0,
        ASSULT_RIFLE,
        SHOT_GUN,
        MACHINE_GUN,
        FLAME_THROWER,
        ROCKET,
    }

    public delegate void callbackShot(int in_weapon_uid, HpsWeapon in_hps_weapon);
    public callbackShot callback_shot_func;

    [Header("Auto")]
    public int weapon_uid = -1;
    
    [Header("Info")]
    public WEAPON_TYPE weapon_type = WEAPON_TYPE.UNKNOWN;
    public ANI_TYPE ani_type = ANI_TYPE.NO_ASSIGN;
    public string weapon_tag;

    public CasingScript bullet_casing;
    public GameObject casing_start_coord;

    public abstract void initWeapon(int in_layer);
    public abstract void shotNow();
    public abstract void reloadMagzine();

    /// <summary>
    /// The casing is placed at casing_start_coord with zero local offset and unit scale, then
    /// unparented, so it keeps that world pose and no longer follows the weapon.
    /// </summary>
    protected void generateCasing() {
        var tmp_casing = Instantiate(bullet_casing);
        tmp_casing.transform.parent = casing_start_coord.transform;
        tmp_casing.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        tmp_casing.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        tmp_casing.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        tmp_casing.transform.parent = null;
    }
}
