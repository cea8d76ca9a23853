/*
 * Abstract MonoBehaviour base that each player skill extends. It holds the current level and a
 * Smile mood, and leaves to the subclass its kind, spec value, player texts, cost text, button
 * state and the level-up attempt itself, which reports its outcome as a RET value. init() sets the
 * level back to 0; a subclass can set it otherwise through setCurLevel.
 * callback_levelup_completed_func is an optional listener taking a skill kind and a level.
 */
using UnityEngine;

/// <summary>
/// Base of the player's skills: a level from 0 to MAX_LEVEL-1, raised by paying XP, coins and gems.
/// </summary>
public abstract class ZGunSkill : MonoBehaviour {

	/// <summary>
	/// The number of kinds sizes UserDataJson.skill_levels, one int per kind.
	/// </summary>
	public enum KIND {
		HP = 0,
		LOAD_MAGAZINE,
		SPEED,
		WEAPON_SKILL,
	}

	public enum RET {
		SUCCESS,
		FAIL,
		MAX_LEVEL,
		NEED_SKILL_LEVEL,
		NEED_HP_LEVEL,
		XP_LESS,
		NEED_COIN,
		NEED_GEM,
	}

	public enum Smile {
		Bad,
		NotBad,
		Happy,
	}

	public enum SpeedSmile {
		None,
		Worst,
		Bad,
		NotBad,
		Great,
	}

	public const int MAX_LEVEL = 100;

	public string skill_name;

	protected int _cur_level;
	protected Smile _smile = Smile.Bad;

	public delegate void callbackLevelUpCompleted(KIND in_kind, int in_level);
	public callbackLevelUpCompleted callback_levelup_completed_func = null; // callback function

	//////////////////////////////////////

	public int cur_level {
		get {
			return _cur_level;
		}
	}

	public virtual void init() {
		_cur_level = 0;
	}

	public void SetSmile(Smile in_smile) {
		_smile = in_smile;
	}

	public abstract KIND GetKind();
	public abstract float GetSpecFinalValue();
	public abstract string GetUserSeeOnlySkillString();
	public abstract string GetUserSeeFinalString();
	public abstract string GetUserSeeLevelUpSuccess();
	public abstract string GetUserSeeShortInfo();
	public abstract void setCurLevel(int in_level);
	public abstract string GetStringNeed();
	public abstract bool IsOpenLevelUpButton();
	public abstract RET tryToLevelUp();
}
