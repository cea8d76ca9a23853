/*
 * Drop table for the Auto kind that adds bonus coins and XP scaled by the target level's band.
 */
using UnityEngine;

public class AutoZGunDropper : ZGunDropper {

	private int _inner_target_level = -1;

	///////////////////////////////////////
	public override KIND kind {
		get {
			return KIND.Auto;
		}
	}
	////////////////////////////////////
	
	public void SetTargetLevel(int in_auto_target_level) {
		// Integer division puts levels in bands of LEVEL_STEP, so 20 gives band 2; the band stays
		// -1 until this is called.
		_inner_target_level = in_auto_target_level / ZGunXP.LEVEL_STEP;
	}
	
	protected override int getAlpha(ZGunItem.KIND in_item_kind, int in_quantity) {
		if (in_item_kind == ZGunItem.KIND.COIN) {
			// For example, band 2 and 10 rolled coins add 10 more.
			return (int)(_inner_target_level * (in_quantity * 0.5f));
		}
		return 0;
	}
	
	protected override int getAlphaXP(int in_quantity) {
		return (int)(_inner_target_level * (in_quantity * 0.2f));
	}
}
