/*
 * Level-up cost tables. init must run before any lookup, because it fills the per-level XP and
 * coin costs from formulas. cost_gem rows add a gem cost from a given level upward.
 */
using UnityEngine;

public class ZGunXP : MonoBehaviour {

	public const int LEVEL_STEP = 9; // 10 -1 boss

	[System.Serializable]
	public class CostInfo {
		public int num; // if <= 0, don't cost
		public int from_level = -1;
	}
	public CostInfo[] cost_gem;

	[Header("Auto")]
	[SerializeField] private int[] _cost_coin = new int[ZGunSkill.MAX_LEVEL];
	[SerializeField] private int[] _calculate_xp = new int[ZGunSkill.MAX_LEVEL];

	////////////////////////////////////
	public void init() {
		for (int i = 0; i < _calculate_xp.Length; ++i)
        {
            _calculate_xp[i] = autoSpec(i);
			_cost_coin[i] = autoCostCoin(i);
		}
	}

	private int autoCostCoin(int in_level) {
		// in 0, out 25
		// in 8, out 25
		// in 9, out 75
		// in 17, out 75
		// in 18, out 125
		// in 26, out 125
		int level_pow = in_level / LEVEL_STEP;
		return 25 + (50 * level_pow);
	}

	private int autoSpec(int in_level) {
		int level_pow = in_level / LEVEL_STEP;
		int level_step = in_level % LEVEL_STEP;
		
		// For example, level 0 needs 100 XP, level 3 needs 110 and level 9 needs 150.
		return ( ((level_pow+2)*5) + (level_step / 3) ) * 10;
	}

	public int GetNeedXP(int in_level) {
		if (in_level < 0) {
			in_level = 0;
		}
		else if (in_level >= ZGunSkill.MAX_LEVEL) {
			in_level = ZGunSkill.MAX_LEVEL - 1;
		}
		return _calculate_xp [in_level];
	}

	public ZGDef.NEED[] GetNeedToLevelUp(int in_next_level) {
		ZGDef.NEED[] needs = null;

		CostInfo gem_info = null;
		// Rows must be sorted by from_level; the scan keeps the last row at or below the level and
		// stops at the first row above it.
		for (int i = 0; i < cost_gem.Length; ++i) {
			if (in_next_level < cost_gem [i].from_level) {
				break;
			}
			gem_info = cost_gem[i];
		}

		// No matching row, or num of 0 or less, means the cost is coins only.
		if(gem_info != null && gem_info.num > 0 ) {
			needs = new ZGDef.NEED[2];
			needs[0] = new ZGDef.NEED();
			needs[0].kind = ZGunItem.KIND.COIN;
			// Unlike GetNeedXP, in_next_level is not clamped before indexing _cost_coin, so it
			// must lie in 0 to MAX_LEVEL-1.
			needs[0].quantity = _cost_coin[in_next_level];

			needs[1] = new ZGDef.NEED();
			needs[1].kind = ZGunItem.KIND.GEM;
			needs[1].quantity = gem_info.num;
		} else {
			needs = new ZGDef.NEED[1];
			needs[0] = new ZGDef.NEED();
			needs[0].kind = ZGunItem.KIND.COIN;
			needs[0].quantity = _cost_coin[in_next_level];
		}

		return needs;
	}

}
