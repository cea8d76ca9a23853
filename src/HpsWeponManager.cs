/*
 * Keeps the weapon templates and finds them by tag or by uid. init must run first: it gives each
 * template its array index as weapon_uid and trims its tag, so a tag stored as "MOSSBUG " later
 * matches "MOSSBUG". Both searches return the first matching template itself, or null, and callers
 * clone it.
 */
using UnityEngine;


public class HpsWeponManager : MonoBehaviour
{
    public HpsWeapon[] weapon_infos;
    public void init()
    {
        for(int i = 0; i < weapon_infos.Length; i++) {
            weapon_infos[i].weapon_uid = i;
            weapon_infos[i].weapon_tag = weapon_infos[i].weapon_tag.Trim();
        }
    }
    public HpsWeapon searchWeaponInfo(string in_tag) {
        for(int i = 0; i < weapon_infos.Length; i++) {
            // Exact, case-sensitive comparison against the tag trimmed in init.
            if(weapon_infos[i].weapon_tag.Equals(in_tag)) {
                return weapon_infos[i];
            }
        }
        return null;
    }
    public HpsWeapon searchWeaponInfo(int in_weapon_uid) {
        for(int i = 0; i < weapon_infos.Length; i++) {
            if(weapon_infos[i].weapon_uid == in_weapon_uid) {
                return weapon_infos[i];
            }
        }
        return null;
    }
}
