/*
 * Stage stats for the Auto kind: HP skips the cow-mode level swap, and attack grows over play
 * time.
 */
using UnityEngine;

public class AutoStageLevelInfo : StageLevelInfo {
	
	public float attack_f_max;

	///////////////////////////////////////////////
	public override KIND kind {
		get {
			return KIND.Auto;
		}
	}

	public override float GetHP () {
		return DontDestroyRes.Skill_HP.getLevelSpec(target_skill_level) * hp_f;
	}
	
	public override float GetAttack () {
		// Linear blend: with attack_f 0.1, attack_f_max 0.5 and pass_time_normalize 0.5, the
		// factor is 0.3.
		float target_attack_f = attack_f + ((attack_f_max - attack_f) * GameControl.pass_time_normalize);
		return DontDestroyRes.Skill_HP.getLevelSpec(target_skill_level) * target_attack_f;
	}
}
