/*
 * Rolls item drops from inspector-set tables and hands them out one per call. init builds
 * cumulative thresholds over drop_info and must run first. GetDropFirst resets the cursor, and
 * GetDropNext is then repeated until it returns null. The cursor passes three phases: one XP roll,
 * one weighted pick from drop_info, then an independent roll for each each_drop_info entry.
 * Subclass hooks add bonus quantity, and cow mode may swap an item for its cow_mode_item.
 */
using UnityEngine;

public class ZGunDropper : MonoBehaviour {
	
	public enum KIND {
		Normal, Auto
	}

	/// <summary>
	/// One table row: dice is a chance out of 100, and quantity holds min and max for Random.Range,
	/// which excludes max, so {1,3} yields 1 or 2.
	/// </summary>
	[System.Serializable]
	public class DROP_INFO {
		public int dice;
		public FieldItem drop_item; 
		public int[] quantity = new int[2];
		
		/// <summary>
		/// Running total of dice up to this row, filled by init; runDropAccum compares its single
		/// roll against it.
		/// </summary>
		[HideInInspector] public int accumulate_dice;
	}

	[Header("Dice 100!")]
	public DROP_INFO[] drop_info;

	[Header("Dice 100!")]
	public DROP_INFO drop_xp;
	
	[Header("Dice 100! per each")]
	public DROP_INFO[] each_drop_info;
	
	
	private int _total_dice;
	
	private enum DROP_STEP {
		XP,
		ACCUM,
		EACH,
		
		Max,
	}
	private int _cur_drop_step;
	private int _cur_each_idx;

	///////////////////////////////////////
	public virtual KIND kind {
		get {
			return KIND.Normal;
		}
	}
	////////////////////////////////////
	
	public void init() {
		_total_dice = 0;
		if (drop_info != null) {
			// For example, dice 50, 30, 20 give thresholds 50, 80, 100; a total below 100 leaves
			// the remaining rolls dropping nothing.
			for (int i = 0; i < drop_info.Length; ++i) {
				_total_dice += drop_info[i].dice;
				drop_info[i].accumulate_dice = _total_dice; // save cache
			}
		}
	}
	
	public FieldItem GetDropFirst(out int out_quantity) {
		_cur_drop_step = 0;
		_cur_each_idx = 0;
		
		return GetDropNext(out out_quantity);
	}
	
	/// <summary>
	/// A phase that yields nothing advances the cursor and recurses, so each call returns the next
	/// real drop, or null with quantity 0 once every phase is done.
	/// </summary>
	public FieldItem GetDropNext(out int out_quantity) {
		FieldItem fi_rr;
		switch (_cur_drop_step) {
		case (int) DROP_STEP.XP :
			fi_rr = runDropXP(out out_quantity);
			if (out_quantity > 0 && fi_rr != null) {
				_cur_drop_step++;
				return fi_rr;
			}
			break;
			
		case (int) DROP_STEP.ACCUM :
			fi_rr = runDropAccum(out out_quantity);
			if (out_quantity > 0 && fi_rr != null) {
				_cur_drop_step++;
				return fi_rr;
			}
			break;

		case (int) DROP_STEP.EACH :
			fi_rr = runDropEach(out out_quantity);
			// The step is not advanced here. runDropEach moves its own index, so repeated calls
			// walk the remaining entries, also past an entry that won its roll with no quantity.
			if (out_quantity > 0 && fi_rr != null) {
				return fi_rr;
			}
			if (fi_rr != null) {
				return GetDropNext(out out_quantity);
			}
			break;
			
		default:
			// end of drop
			out_quantity = 0;
			return null;
		}
		
		// recursive!
		_cur_drop_step++;
		fi_rr = GetDropNext(out out_quantity);
		if (out_quantity > 0 && fi_rr != null) {
			return fi_rr;
		}
		
		out_quantity = 0;
		return null;
	}
	
	private FieldItem runDropEach(out int out_quantity) {
		out_quantity = 0;
		// Returns null once the index runs past the end, which ends the EACH phase.
		if (each_drop_info == null || _cur_each_idx >= each_drop_info.Length || _cur_each_idx < 0) {
			return null;
		}
		
		DROP_INFO info = each_drop_info[_cur_each_idx];
		if (info.drop_item == null) {
			_cur_each_idx++;
			return runDropEach (out out_quantity);
		}
		
		
		// Each entry rolls on its own: dice 25 drops on rolls 0 to 24, a 25% chance.
		int my_dice_result = Random.Range (0, 100);
		
		if (my_dice_result < info.dice) {
			_cur_each_idx++;
			
			if (info.quantity.Length < 1) {
				out_quantity = 1;
				if (ZGunSectorManager.COW_MODE && info.drop_item.cow_mode_item != null) {
					return info.drop_item.cow_mode_item;
				}
				return info.drop_item;
			}
			
			// dice for quantity
			out_quantity = Random.Range(info.quantity[0], info.quantity[1]);
			out_quantity += getAlpha(info.drop_item.item_kind, out_quantity);

			if (ZGunSectorManager.COW_MODE && info.drop_item.cow_mode_item != null) {
				return info.drop_item.cow_mode_item;
			}
			return info.drop_item;
		} else {
			_cur_each_idx++;
			return runDropEach(out out_quantity);
		}
	}
	
	private FieldItem runDropAccum(out int out_quantity) {
		out_quantity = 0;
		if (drop_info == null) {
			return null;
		}
		
		// One roll picks the first row whose threshold exceeds it; with thresholds 50 and 80, a
		// roll of 65 picks the second row.
		int my_dice_result = Random.Range (0, 100);
		
		for (int i = 0; i < drop_info.Length; ++i) {
			DROP_INFO curInfo = drop_info[i];
			if (my_dice_result < curInfo.accumulate_dice) {
				// A winning row with no item means this roll drops nothing.
				if (curInfo.drop_item == null) {
					return null;
				}
				if (curInfo.quantity.Length < 1) {
					out_quantity = 1;
					if (ZGunSectorManager.COW_MODE && curInfo.drop_item.cow_mode_item != null) {
						return curInfo.drop_item.cow_mode_item;
					}
					return curInfo.drop_item;
				}
				
				// dice for quantity
				out_quantity = Random.Range(curInfo.quantity[0], curInfo.quantity[1]);
				out_quantity += getAlpha(curInfo.drop_item.item_kind, out_quantity);

				if (ZGunSectorManager.COW_MODE && curInfo.drop_item.cow_mode_item != null) {
					return curInfo.drop_item.cow_mode_item;
				}
				return curInfo.drop_item;
			}
		}
		return null;
	}
	
	private FieldItem runDropXP(out int out_quantity) {
		out_quantity = 0;
		if (drop_xp.drop_item == null) {
			return null;
		}
		int my_dice_result = Random.Range (0, 100);
		
		// Unlike the other phases, the XP drop is never swapped for a cow-mode item.
		if (my_dice_result < drop_xp.dice) {
			if (drop_xp.quantity.Length < 1) {
				out_quantity = 1;
				return drop_xp.drop_item;
			}
			// dice for quantity
			out_quantity = Random.Range(drop_xp.quantity[0], drop_xp.quantity[1]);
			
			out_quantity += getAlphaXP(out_quantity);

			return drop_xp.drop_item;
		}
		return null;
	}

	///////////////////////////////////////////////
	protected virtual int getAlpha(ZGunItem.KIND in_item_kind, int in_quantity) {
		return 0;
	}
	
	protected virtual int getAlphaXP(int in_quantity) {
		return 0;
	}
}
