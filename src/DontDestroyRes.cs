using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The resource root that survives scene loads: the XP table, the skills, the sector and tutorial
/// managers, and what the player holds.
/// </summary>
public class DontDestroyRes : MonoBehaviour {

	public static DontDestroyRes Instance = null;
	public static ZGunSkill_HP Skill_HP = null;
	public static ZGunItem MY_XP = null;

	public ZGunSkill[] skill_arrs;
	public ZGunXP xp_info;
	public ZGunSectorManager sector_manager;
	public ZGunTutorialManager tutorial_manager;

	[System.NonSerialized] public ZGunItem equipped_weapon_item;
	[System.NonSerialized] public List<ZGunItem> my_inven;
	[System.NonSerialized] public List<ZGunCostume> my_costume;

	//////////////////////////////////////

	public static bool IsAlreadyExit() {
		return Instance != null;
	}

	void Awake() {
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Loads the user data and sets the skills, XP, inventory, weapon and costumes from it. Each
	/// level-up is saved at once.
	/// </summary>
	public void Init() {
		UserDataManager udm = UserDataManager.Instance;
		udm.LoadAllFromDisk();
		xp_info.init();

		for (int i = 0; i < skill_arrs.Length; ++i) {
			skill_arrs[i].init();
			skill_arrs[i].setCurLevel(udm.GetSkillLevel(skill_arrs[i].GetKind()));
			skill_arrs[i].callback_levelup_completed_func = (k, l) => UserDataManager.Instance.SaveDiskSkillLevel(k, l);
			if (skill_arrs[i].GetKind() == ZGunSkill.KIND.HP) {
				Skill_HP = (ZGunSkill_HP)skill_arrs[i];
			}
		}

		MY_XP = new ZGunItem(ZGunItem.KIND.XP, udm.GetExp());

		my_inven = udm.GetInvenList().ConvertAll(k => new ZGunItem((ZGunItem.KIND)k, 1));
		ZGunItem.KIND weapon = udm.GetCurrentWeapon();
		if (weapon == ZGunItem.KIND.UNKNOWN) {
			weapon = ZGunItem.KIND.WEAPON_PISTOL;
		}
		equipped_weapon_item = my_inven.Find(w => w.kind == weapon) ?? new ZGunItem(weapon, 1);
		// Costumes are saved by name only, so their kind is not known here.
		my_costume = udm.GetCostumeList().ConvertAll(n => new ZGunCostume(ZGunItem.KIND.UNKNOWN, n));

		ZGunSkill_HP hp = Skill_HP;
		hp.callback_calculate_spce_func = () => hp.getLevelSpec(hp.cur_level);
		hp.calculateSpec();
	}

	public bool DoYouHaveXP(int in_xp) {
		return MY_XP.quantity >= in_xp;
	}

	/// <summary>
	/// The first kind the player holds too few of, or UNKNOWN when every need is met.
	/// </summary>
	public ZGunItem.KIND DoYouHaveNeed(ZGDef.NEED[] in_needs) {
		for (int i = 0; i < in_needs.Length; ++i) {
			if (UserDataManager.Instance.GetItemNum(in_needs[i].kind) < in_needs[i].quantity) {
				return in_needs[i].kind;
			}
		}
		return ZGunItem.KIND.UNKNOWN;
	}

	public void PayNow(ZGDef.NEED[] in_needs) {
		for (int i = 0; i < in_needs.Length; ++i) {
			int have = UserDataManager.Instance.GetItemNum(in_needs[i].kind);
			UserDataManager.Instance.SaveDiskItemRightNow(in_needs[i].kind, have - in_needs[i].quantity);
		}
	}
}
