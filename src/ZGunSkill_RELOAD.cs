/*
 * Magazine-reload skill whose level may rise only while it stays below the HP skill's level. Its
 * final value comes from an externally set callback, refreshed by setCurLevel and by successful
 * level-ups, and is shown as seconds. Level-up checks run in order: max level, the HP gate, XP,
 * then coin or gem costs. Only when all pass are the costs paid and XP spent.
 */
using UnityEngine;

public class ZGunSkill_RELOAD : ZGunSkill {

	protected float _spec_calculated;

	public delegate float callbackCalculateSpec();
	/// <summary>
	/// If this is left null, calculateSpec keeps the previous value.
	/// </summary>
	public callbackCalculateSpec callback_calculate_spce_func = null; // callback function

	//////////////////////////////////////
	
	public override KIND GetKind () {
		return KIND.LOAD_MAGAZINE;
	}

	///////////////////////////////////////
	// USER DEFINED

	public void calculateSpec () {
		if (callback_calculate_spce_func == null) {
			return;
		}
		_spec_calculated = callback_calculate_spce_func ();
	}

	public override float GetSpecFinalValue () {
		return _spec_calculated;
	}

	public override string GetUserSeeOnlySkillString () {

		return null;
	}

	public override string GetUserSeeFinalString () {
		return ZGDef.ConvertVisualSec( _spec_calculated );
	}

	public override string GetUserSeeLevelUpSuccess () {
		string key = string.Format("R_{0}", GetKind ());
		string t_p = LocalizedStringScript.Instance.returnString (key);

		// The success message takes no arguments, unlike the HP skill's.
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
			// Negative input leaves the level unchanged.
			return;
		}
		if (in_level >= MAX_LEVEL) {
			in_level = MAX_LEVEL - 1;
		}
		
		_cur_level = in_level;

		calculateSpec ();
	}

	private bool checkOtherSkills() {
		
		// Strictly below, so at equal levels the HP skill must level first.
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

		// Same gates as tryToLevelUp except the cost check.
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
		// UNKNOWN means every need is covered; other unexpected kinds log and fail.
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

		DontDestroyRes.Instance.PayNow (needs);
		// XP is spent only after the costs are paid and all checks pass.
		DontDestroyRes.MY_XP.decrease_n_save_Quantity (xp_require);
		
		_cur_level++;

		calculateSpec ();

		if (callback_levelup_completed_func != null) {
			callback_levelup_completed_func (GetKind(), _cur_level);
		}
		
		return RET.SUCCESS;
	}
	
}
