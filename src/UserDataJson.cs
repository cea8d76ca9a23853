using System.Collections.Generic;

/// <summary>
/// The user data as plain fields: kept on disk and sent to the cloud as JSON.
/// </summary>
[System.Serializable]
public class UserDataJson {
    [System.Serializable]
    public class ItemCount {
        public int kind;
        public int count;
    }

    public int sector = 0;
    public int stage = 0;
    public bool cow_mode = false;
    public int exp = 0;
    public int[] skill_levels = new int[System.Enum.GetValues(typeof(ZGunSkill.KIND)).Length];
    public int[] buff_mins = new int[System.Enum.GetValues(typeof(ZGunBuff.KIND)).Length];
    public int coin = 0;
    public int gem = 0;
    public double reward_time_one_day = 0;
    public List<ItemCount> items = new List<ItemCount>();
    public List<int> inven = new List<int>();
    public int current_weapon = (int)ZGunItem.KIND.UNKNOWN;
    public List<string> costumes = new List<string>();
    public double sync_time = 0;
    public int version_code = 0;
}
