/*
 * HP skill that precomputes a per-level value table, which stage code also reads as a shared
 * growth curve, and gates level-ups on max level, the other skills' levels, XP and coin or gem
 * costs. init fills the table. setCurLevel and tryToLevelUp refresh the final value through an
 * externally set callback. A successful level-up pays the costs, spends XP, raises the level,
 * recalculates and notifies the level-up callback.
 */
using UnityEngine;
using System.Text;

public class ZGunSkill_HP : ZGunSkill {

	protected float _spec_calculated;

	private const float _LEVEL_POW = 2;
	private const float _LEVEL_POW_F = 0.062f;

    /// <summary>
    /// Filled by init and indexed by level from 0 to MAX_LEVEL-1.
    /// </summary>
    [Header("Calculate result")]
    [SerializeField] protected float[] _calculate_hp = new float[MAX_LEVEL];

    public delegate float callbackCalculateSpec();
    /// <summary>
    /// If this is left null, calculateSpec keeps the previous final value.
    /// </summary>
    public callbackCalculateSpec callback_calculate_spce_func = null; // callback function

	/// <summary>
	/// Message built by checkOtherSkills and returned by GetStringNeed.
	/// </summary>
	private string _str_need_skill;

	//////////////////////////////////////
	
	public override KIND GetKind () {
		return KIND.HP;
	}
	
	public override void init() {
		base.init();

        for (int i = 0; i < _calculate_hp.Length; ++i)
        {
            _calculate_hp[i] = autoSpec(i);
		}
	}

	/// <summary>
	/// Doubles every LEVEL_STEP levels and adds 6.2% of that band's base for each level inside it;
	/// level 11 is band 1, step 2, base 2, giving 2 + 2 * 0.124 = 2.248.
	/// </summary>
	private float autoSpec(int in_level) {
		int level_pow = in_level / ZGunXP.LEVEL_STEP;
		int level_step = in_level % ZGunXP.LEVEL_STEP;
		
		float base_spec = Mathf.Pow(_LEVEL_POW, level_pow);
		return base_spec + (level_step * (base_spec * _LEVEL_POW_F));
	}

    public float getLevelSpec(int in_level)
    {
        // Out-of-range levels clamp to the table ends, so -1 reads level 0.
        if (in_level < 0)
        {
            in_level = 0;
        }
        else if (in_level >= MAX_LEVEL)
        {
            in_level = MAX_LEVEL - 1;
        }
        return _calculate_hp[in_level];
	}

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

        float spec_raw = getLevelSpec(_cur_level);

		return ZGDef.ConvertVisualHP (spec_raw).ToString();
	}

	public override string GetUserSeeFinalString () {
		return ZGDef.ConvertVisualHP (_spec_calculated).ToString();
	}

	public override string GetUserSeeLevelUpSuccess () {
		string key = string.Format("R_{0}", GetKind ());
		string t_p = LocalizedStringScript.Instance.returnString (key);

		return string.Format (t_p, GetUserSeeFinalString());
	}

	public override string GetUserSeeShortInfo () {

		string key = string.Format("T_{0}", GetKind ());
		string t_p = LocalizedStringScript.Instance.returnString (key);

		return string.Format (t_p, cur_level+1, MAX_LEVEL);
	}

	public override void setCurLevel(int in_level) {
		// it will be safe
		if (in_level < 0) {
			// Negative levels are ignored rather than clamped, unlike the upper bound.
			return;
		}
		if (in_level >= MAX_LEVEL) {
			in_level = MAX_LEVEL - 1;
		}
		
		_cur_level = in_level;

		calculateSpec ();
	}

	private bool checkOtherSkills() {
		bool ret_rr = true;
		StringBuilder sb = null;

		ZGunSkill[] skill_arrs = DontDestroyRes.Instance.skill_arrs;
		for (int i = 0; i < skill_arrs.Length; ++i) {
			if (skill_arrs[i].GetKind () == this.GetKind ()) {
				continue;
			}
			// Another skill counts as lagging when this level is at least 4 above it; HP at 10
			// with a skill at 6 fails.
			if (_cur_level - 4 >= skill_arrs[i].cur_level) {
				if(sb == null) {
					sb = new StringBuilder(ZGDef.NEED_SKILL_LEVEL);
					sb.AppendLine();
					sb.AppendLine();
				} else {
					sb.Append(", ");
				}
				sb.Append(skill_arrs[i].skill_name);
				ret_rr = false;
			}
		}

		// save cache msg
		if (sb != null) {
			_str_need_skill = sb.ToString ();
		}

		return ret_rr;
	}

	public override string GetStringNeed() {
		return _str_need_skill;
	}

	public override bool IsOpenLevelUpButton() {

		// Mirrors tryToLevelUp's checks except the cost check, so the button can show while coins
		// or gems fall short.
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
			return RET.NEED_SKILL_LEVEL;
		}
		int xp_require = DontDestroyRes.Instance.xp_info.GetNeedXP (_cur_level);
		if (DontDestroyRes.Instance.DoYouHaveXP (xp_require) == false) {
			return RET.XP_LESS;
		}

		// check pocket		
		ZGDef.NEED[] needs = DontDestroyRes.Instance.xp_info.GetNeedToLevelUp (_cur_level);
		// UNKNOWN means every need is covered; any kind other than COIN or GEM is logged as a
		// coding error.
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
		// Costs are taken only after every check passes, and before the level changes.
		DontDestroyRes.MY_XP.decrease_n_save_Quantity (xp_require);

		_cur_level++;

		calculateSpec ();

		if (callback_levelup_completed_func != null) {
			callback_levelup_completed_func (GetKind(), _cur_level);
		}

		return RET.SUCCESS;
	}

	public int GetBonusXP() {
		int xp_require = DontDestroyRes.Instance.xp_info.GetNeedXP (_cur_level);
		// This is 30% of the current level's XP cost, rounded up; level 0 needs 100 XP, giving 30.
		return Mathf.CeilToInt(xp_require * 0.3f);
	}

	public int GetBonusCoin() {
		// 50 coins per band, counting from band 0, so level 9 gives 100.
		int leve_step_pow = _cur_level / ZGunXP.LEVEL_STEP;
		return (leve_step_pow+1) * 50;
	}
	
}
