/*
 * Assault rifle: initWeapon sets its weapon type and moves the casing object into the given layer,
 * so clones from generateCasing share that layer. Each shot spawns a casing when one is set and
 * reports the shot with this weapon's uid.
 */
using UnityEngine;


public class HpsWeaponAssultRifle : HpsWeapon {
    public override void initWeapon(int in_layer) {
        weapon_type = WEAPON_TYPE.ASSULT_RIFLE;
        if(bullet_casing != null) {
            EtcUtil.ChangeLayersRecursively(bullet_casing.transform, in_layer);
        }
    }

    public override void shotNow() {
        if(bullet_casing != null) {
            generateCasing();
        }
        // Of the weapon classes here, this one alone calls the shot callback, which HpsCh sets to
        // callbackWeaponShot.
        if(callback_shot_func != null) {
            callback_shot_func(weapon_uid, this);
        }
    }
    public override void reloadMagzine() {

    }
}
