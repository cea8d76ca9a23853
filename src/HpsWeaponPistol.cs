/*
 * Pistol: initWeapon sets its weapon type and the casing layer, each shot spawns a casing when one
 * is assigned, and reloading has no effect here.
 */
using UnityEngine;

public class HpsWeaponPistol : HpsWeapon {
    public override void initWeapon(int in_layer) {
        weapon_type = WEAPON_TYPE.PISTOL;
        if(bullet_casing != null) {
            EtcUtil.ChangeLayersRecursively(bullet_casing.transform, in_layer);
        }
    }

    public override void shotNow() {
        if(bullet_casing != null) {
            generateCasing();
        }
    }
    public override void reloadMagzine() {

    }
}
