/*
 * Per-stage tuning component that scales HP and attack from the HP skill's level curve by hp_f and
 * attack_f, swapping in a cow-mode level when that mode is on.
 */
using UnityEngine;

public class StageLevelInfo : MonoBehaviour {

	public enum KIND {
		Normal,
		Auto
	}
	[Header("Standard speed")]
	public float stanard_speed = 1.0f;

	/// <summary>
	/// The default -1 reaches getLevelSpec, which clamps it to level 0.
	/// </summary>
	[Header("Target Level")]
	public int target_skill_level = -1;
	public float hp_f = 1.0f;
	public float attack_f = 0.1f;
	
	////////////////////////////////////////
	public virtual KIND kind {
		get {
			return KIND.Normal;
		}
	}

	public virtual float GetHP () {
		if (ZGunSectorManager.COW_MODE) {
			int cow_level = ZGunSectorManager.GetCowModeLevel(target_skill_level);
			return DontDestroyRes.Skill_HP.getLevelSpec(cow_level) * hp_f;
		}
		return DontDestroyRes.Skill_HP.getLevelSpec(target_skill_level) * hp_f;
	}

	public virtual float GetAttack () {
		if (ZGunSectorManager.COW_MODE) {
			int cow_level = ZGunSectorManager.GetCowModeLevel(target_skill_level);
			// Attack reads the same HP curve, so attack_f sets attack as a fraction of that
			// level's HP.
			return DontDestroyRes.Skill_HP.getLevelSpec(cow_level) * attack_f;
		}
		return DontDestroyRes.Skill_HP.getLevelSpec(target_skill_level) * attack_f;
	}

	public float GetSpeed() {
		return stanard_speed;
	}
}
