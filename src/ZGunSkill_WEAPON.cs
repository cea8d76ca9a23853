/*
 * Weapon skill that tracks only a level: it has no computed value, and GetSpecFinalValue logs an
 * error and returns 0. Its level can rise only while it is below the HP skill's level, with XP and
 * coin or gem costs checked and paid by tryToLevelUp.
 */
using UnityEngine;

public class ZGunSkill_WEAPON : ZGunSkill {

	public ZGunSkill_WEAPON() {
	}

	public override KIND GetKind () {
		return KIND.WEAPON_SKILL;
	}
	
	///////////////////////////////////////
	// USER DEFINED

	public override float GetSpecFinalValue () {
		Debug.LogError ("No final value : " + GetKind());
		return 0;
	}

	public override string GetUserSeeOnlySkillString () {
		return null;
	}

	public override string GetUserSeeFinalString () {
		// Displays the level counting from 1, so level 0 shows as 1.
		return (_cur_level+1).ToString();
	}

	public override string GetUserSeeLevelUpSuccess () {
		string key = string.Format("R_{0}", GetKind ());
		string t_p = LocalizedStringScript.Instance.returnString (key);
		
		return t_p;
	}

	public override string GetUserSeeShortInfo () {
		
		string key = string.Format("T_{0}", GetKind ());
		string t_p = LocalizedStringScript.Instance.returnString (key);

		return string.Format (t_p, cur_level+1, MAX_LEVEL);
	}
	
	public override void setCurLevel(int in_level) {
		// it will be safe
		if (in_level < 0) {
			return;
		}
		if (in_level >= MAX_LEVEL) {
			in_level = MAX_LEVEL - 1;
		}
		
		// There is no recalculation step here, unlike the other skills, since this skill has no
		// computed value.
		_cur_level = in_level;
	}
	
	private bool checkOtherSkills() {
		
		// Strictly below, so at equal levels the HP skill must rise first.
		if (_cur_level < DontDestroyRes.Skill_HP.cur_level) {
			return true;
		}
		
		return false;
	}
	
	public override string GetStringNeed() {
		
		// Fixed message, since the only prerequisite is the HP level.
		return ZGDef.NEED_HP_LEVEL;
	}
	
	public override bool IsOpenLevelUpButton() {
		
		// Same gates as tryToLevelUp apart from the cost check.
		if (_cur_level >= MAX_LEVEL-1) {
			return false;
		}
		if (checkOtherSkills () == false) {
			return false;
		}
		// check my xp is more than required
		int xp_require = DontDestroyRes.Instance.xp_info.GetNeedXP (_cur_level);
		if (DontDestroyRes.Instance.DoYouHaveXP (xp_require) == false) {
			return false;
		}
		
		return true;
	}
	
	public override RET tryToLevelUp() {
		
		if (_cur_level >= MAX_LEVEL -1) {
			return RET.MAX_LEVEL;
		}
		if (checkOtherSkills () == false) {
			return RET.NEED_HP_LEVEL;
		}
		int xp_require = DontDestroyRes.Instance.xp_info.GetNeedXP (_cur_level);
		if (DontDestroyRes.Instance.DoYouHaveXP (xp_require) == false) {
			return RET.XP_LESS;
		}
		
		// check pocket		
		ZGDef.NEED[] needs = DontDestroyRes.Instance.xp_info.GetNeedToLevelUp (_cur_level);
		// UNKNOWN means every need is met; other unexpected kinds log and fail.
		ZGunItem.KIND guiltykind = DontDestroyRes.Instance.DoYouHaveNeed (needs);
		switch (guiltykind) {
		case ZGunItem.KIND.COIN:
			return RET.NEED_COIN;
		case ZGunItem.KIND.GEM:
			return RET.NEED_GEM;
		case ZGunItem.KIND.UNKNOWN:
			break;
		default:
			Debug.LogError ("[NEED] coding: " + guiltykind);
			return RET.FAIL;
		}
		
		////////////////////////////
		// execition
		
		DontDestroyRes.Instance.PayNow(needs);
		// Payment happens only after every check passes; the level then rises and listeners are
		// told the new level.
		DontDestroyRes.MY_XP.decrease_n_save_Quantity (xp_require);
		
		_cur_level++;

		if (callback_levelup_completed_func != null) {
			callback_levelup_completed_func (GetKind(), _cur_level);
		}
		
		return RET.SUCCESS;
	}
	
}
