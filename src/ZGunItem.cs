using UnityEngine;

/// <summary>
/// An item the player holds: coins, gems, XP, a weapon or a costume, with its count.
/// </summary>
public class ZGunItem {

	/// <summary>
	/// Saved as numbers, so a new kind goes at the end of its group.
	/// </summary>
	public enum KIND {
		UNKNOWN = -1,

		COIN = 0,
		GEM,
		XP,

		WEAPON_PISTOL = 100,
		WEAPON_ASSULT_RIFLE,
		WEAPON_SHOT_GUN,
		WEAPON_MACHINE_GUN,
		WEAPON_FLAME_THROWER,
		WEAPON_ROCKET,

		COSTUME_Head = 200,
		COSTUME_Helmet,
		COSTUME_Chest,
		COSTUME_Gloves,
		COSTUME_Pants,
		COSTUME_Shoes,
		COSTUME_back,
	}

	public KIND kind = KIND.UNKNOWN;
	public string item_name;
	public int quantity;

	public ZGunItem(KIND in_kind, int in_quantity) {
		kind = in_kind;
		item_name = in_kind.ToString();
		quantity = in_quantity;
	}

	/// <summary>
	/// Lowers the count and saves the new count at once.
	/// </summary>
	public void decrease_n_save_Quantity(int in_n) {
		quantity -= in_n;
		UserDataManager.Instance.SaveDiskItemRightNow(kind, quantity);
	}
}
