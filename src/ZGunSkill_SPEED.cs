/*
 * Movement-speed skill that turns a callback-supplied value into walk and run availability,
 * clamped speeds and rating icons. calculateSpec sorts the value against stop_speed, run_min,
 * run_max and walk_min. It stores results that the properties and display strings read, so it must
 * run, through setCurLevel or a level-up, before those mean anything. Level-ups use the same gate
 * as the other non-HP skills: stay below the HP skill's level, have the XP and afford the costs.
 */
using UnityEngine;
using System.Text;

public class ZGunSkill_SPEED : ZGunSkill {

	[Header("Stop")]
	public float stop_speed;
	
	[Header("Walk")]
	public float walk_min;
	public float walk_max;

	[Header("Run")]
	public float run_min;
	public float run_max;

	[Header("Enemy")]
	public float enemy_max_speed;
	public float outrage_speed_f;
	
	protected float _spec_calculated;
	protected bool _is_enable_walk;
	protected float _speed_walk;
	protected bool _is_enable_run;
	protected float _speed_run;

	private SpeedSmile _walk_smile = SpeedSmile.None;
	private SpeedSmile _run_smile = SpeedSmile.None;
	
	public delegate float callbackCalculateSpec();
	public callbackCalculateSpec callback_calculate_spce_func = null; // callback function
	//////////////////////////////////////
	
	public bool is_enable_walk {
		get {
			return _is_enable_walk;
		}
	}

	public float walk_speed {
		get {
			return _speed_walk;
		}
	}

	public bool is_enable_run {
		get {
			return _is_enable_run;
		}		
	}

	public float run_speed {
		get {
			return _speed_run;
		}
	}

	public bool is_max_run_speed {
 		get {
			// Compares the raw value, not the clamped run speed.
			return (_spec_calculated >= run_max) ? true : false;
		}
	}

	public bool is_max_walk_speed {
		get {
			return (_spec_calculated >= walk_max)? true : false;
		}
	}

	public override KIND GetKind () {
		return KIND.SPEED;
	}
	
	public SpeedSmile GetWalkSmile() {
		return _walk_smile;
	}

	public SpeedSmile GetRunSmile() {
		return _run_smile;
	}

	///////////////////////////////////////
	// USER DEFINED
	
	public void calculateSpec () {
		if (callback_calculate_spce_func == null) {
			return;
		}
		_spec_calculated = callback_calculate_spce_func ();

		if (_spec_calculated < stop_speed) {
			_is_enable_run = _is_enable_walk = false;
			_speed_run = _speed_walk = 0;
			_walk_smile = SpeedSmile.Worst;
			_run_smile = SpeedSmile.Worst;
			SetSmile(Smile.Bad);
		} else if (_spec_calculated > run_max) {
			// Above run_max, both speeds cap at their maxima and both ratings are Great.
			_is_enable_run = _is_enable_walk = true;
			_speed_run = run_max;
			_speed_walk = walk_max;
			_walk_smile = SpeedSmile.Great;
			_run_smile = SpeedSmile.Great;
			SetSmile(Smile.Happy);
		} else if (_spec_calculated >= run_min) {
			// Run speed follows the value, and run rates NotBad above the midpoint; with run_min 4
			// and run_max 8, 6.5 is NotBad and 5 is Bad.
			_is_enable_run = _is_enable_walk = true;
			_speed_run = _spec_calculated;
			_speed_walk = walk_max;
			_walk_smile = SpeedSmile.Great;
			if (_spec_calculated > (run_min+run_max) * 0.5f) {
				_run_smile = SpeedSmile.NotBad;
			} else {
				_run_smile = SpeedSmile.Bad;
			}
			SetSmile(Smile.NotBad);
		} else {
			SetSmile(Smile.Bad);
			_run_smile = SpeedSmile.Worst;
			_is_enable_run = false;
			_is_enable_walk = true;
			_speed_walk = _spec_calculated;
			if (_speed_walk < walk_min) {
				_speed_walk = walk_min;
			}
			if (_spec_calculated > (walk_min + walk_max) * 0.5f) {
				_walk_smile = SpeedSmile.NotBad;
			} else {
				_walk_smile = SpeedSmile.Bad;
			}
			
			// Run speed is copied from walk speed even though running stays disabled.
			_speed_run = _speed_walk;
		}

	}

	public override float GetSpecFinalValue () {
		return _spec_calculated;
	}

	public override string GetUserSeeOnlySkillString () {
		
		return null;
	}

	public override string GetUserSeeFinalString () {
		// For example, walk 2 and run 5.5 display as "2 / 5.5", and no walking shows "X, X".
		if (_is_enable_walk && _is_enable_run) {
			return string.Format("{0:0.##} / {1:0.##}", _speed_walk, _speed_run);
		} else if (_is_enable_walk) {
			return string.Format("{0:0.##} / X", _speed_walk);
		}
		return "X, X";
	}
	
	public override string GetUserSeeLevelUpSuccess () {
		string key = string.Format("R_{0}", GetKind ());
		string t_p = LocalizedStringScript.Instance.returnString (key);
		
		return string.Format(t_p, cur_level+1, MAX_LEVEL);
	}
	
	public override string GetUserSeeShortInfo () {
		
		string key = string.Format("T_{0}", GetKind ());
		string t_p = LocalizedStringScript.Instance.returnString (key);

		// The short-info template takes the level, the level count and the equipped weapon's name.
		StringBuilder sb = new StringBuilder(string.Format (t_p, cur_level+1, MAX_LEVEL, DontDestroyRes.Instance.equipped_weapon_item.item_name));
		
		// Lists walk speed, then either run speed or a localized tip when running is off.
		if (is_enable_walk) {
			sb.AppendLine();
			sb.AppendFormat("{0} : {1}", ZGDef.WALK_SPEED, walk_speed);
			if (is_enable_run) {
				sb.AppendLine();
				sb.AppendFormat("{0} : {1}", ZGDef.RUN_SPEED, run_speed);
			} else {
				sb.AppendLine();
				string key_skill = string.Format("TIP_{0}", GetKind ());
				sb.Append(LocalizedStringScript.Instance.returnString (key_skill));
			}
		} else {
			sb.AppendLine();
			sb.Append(ZGDef.CannotMove);
		}
		return sb.ToString();
	}
	
	public override void setCurLevel(int in_level) {
		// it will be safe
		if (in_level < 0) {
			// Negative levels are logged and ignored, leaving the level and the computed speeds
			// unchanged.
			Debug.LogError ("setCurLevel failed.. <" + GetKind() + "> " + in_level );
			return;
		}
		if (in_level >= MAX_LEVEL) {
			in_level = MAX_LEVEL - 1;
		}
		
		_cur_level = in_level;

		calculateSpec ();
	}
	
	private bool checkOtherSkills() {
		
		// Strictly below the HP skill's level, so equal levels block.
		if (_cur_level < DontDestroyRes.Skill_HP.cur_level) {
			return true;
		}
		
		return false;
	}
	
	public override string GetStringNeed() {
		
		return ZGDef.NEED_HP_LEVEL;
	}
	
	public override bool IsOpenLevelUpButton() {
		
		// Button state repeats tryToLevelUp's checks apart from the costs.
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
		// UNKNOWN means all needs are covered; other unexpected kinds log and return FAIL.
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
		// Costs and XP are taken only after all checks pass; then the level rises and the speeds
		// are recomputed.
		DontDestroyRes.MY_XP.decrease_n_save_Quantity (xp_require);
		
		_cur_level++;
		
		calculateSpec ();

		if (callback_levelup_completed_func != null) {
			callback_levelup_completed_func (GetKind(), _cur_level);
		}
		
		return RET.SUCCESS;
	}
	
}
