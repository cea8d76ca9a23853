using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the weapons handed out in the current stage; every stage load starts with none.
/// </summary>
public class WeaponManager {

	private static WeaponManager _instance = null;
	public static WeaponManager Instance {
		get {
			if (_instance == null) {
				_instance = new WeaponManager();
			}
			return _instance;
		}
	}

	public List<HpsWeapon> weapons = new List<HpsWeapon>();

	public void DoResetAll() {
		for (int i = 0; i < weapons.Count; ++i) {
			if (weapons[i] != null) {
				Object.Destroy(weapons[i].gameObject);
			}
		}
		weapons.Clear();
	}
}
