/*
 * Rocket launcher: initWeapon sets its weapon type and the casing layer, while firing and
 * reloading have no effect in this class.
 */
using UnityEngine;

public class HpsWeaponRocket : HpsWeapon {
    public override void initWeapon(int in_layer) {
        weapon_type = WEAPON_TYPE.ROCKET;
        if(bullet_casing != null) {
            EtcUtil.ChangeLayersRecursively(bullet_casing.transform, in_layer);
        }
    }

    public override void shotNow() {

    }
    public override void reloadMagzine() {

    }
}
