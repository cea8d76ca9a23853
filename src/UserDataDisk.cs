/*
 * Getters read straight from the in-memory UserDataJson, and each saver sets a field before
 * SaveAll serializes the whole object. LoadAll replaces the data only when the key exists and
 * marks it loaded either way; IsAnyVaildData stays false until then.
 * GetByteArray_WithNewVersionCode hands out bytes carrying the next version number and remembers
 * that number, which SaveLastVersionInfo later commits.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The user data saved on disk: held as one UserDataJson and written to PlayerPrefs as its JSON
/// under one key. Every saver writes at once except the *PerTerm ones, which take the value at
/// once but write no more often than once per term; SaveAll writes what they held back.
/// </summary>
public class UserDataDisk {
    private const string KEY_USER_DATA = "user_data";

    private UserDataJson _data = new UserDataJson();
    private bool _loaded = false;
    private int _new_version_code = 0;
    /// <summary>
    /// Starting at negative infinity makes the first per-term save of each kind always write.
    /// </summary>
    private double _coin_saved_time = double.NegativeInfinity;
    private double _exp_saved_time = double.NegativeInfinity;
    private double _item_saved_time = double.NegativeInfinity;

    public int GetSector() { return _data.sector; }
    public int GetStage() { return _data.stage; }
    public bool IsCowMode() { return _data.cow_mode; }
    public int GetExp() { return _data.exp; }
    /// <summary>
    /// The skill and buff arrays are indexed by the enum's integer value.
    /// </summary>
    public int GetSkillLevel(ZGunSkill.KIND in_kind) { return _data.skill_levels[(int)in_kind]; }
    public int GetBuffMin(ZGunBuff.KIND in_kind) { return _data.buff_mins[(int)in_kind]; }
    public int GetCoin() { return _data.coin; }
    public int GetGem() { return _data.gem; }
    public double GetRewardTimeOneDay() { return _data.reward_time_one_day; }
    public List<int> GetInvenList() { return _data.inven; }
    public ZGunItem.KIND GetCurrentWeapon() { return (ZGunItem.KIND)_data.current_weapon; }
    public List<string> GetCostumeList() { return _data.costumes; }
    public double GetSyncTime() { return _data.sync_time; }

    /// <summary>
    /// A kind that was never stored counts as 0.
    /// </summary>
    public int GetHaveCurrentItemNum(ZGunItem.KIND in_kind) {
        UserDataJson.ItemCount tmp_item = _data.items.Find(i => i.kind == (int)in_kind);
        return tmp_item == null ? 0 : tmp_item.count;
    }

    /// <summary>
    /// Also clears _loaded, so IsAnyVaildData is false until LoadAll runs again.
    /// </summary>
    public void DoReset() {
        _data = new UserDataJson();
        _loaded = false;
    }

    /// <summary>
    /// When the key is missing, _data keeps what it already held.
    /// </summary>
    public void LoadAll() {
        if (PlayerPrefs.HasKey(KEY_USER_DATA)) {
            _data = JsonUtility.FromJson<UserDataJson>(PlayerPrefs.GetString(KEY_USER_DATA));
        }
        _loaded = true;
    }

    public void SaveAll() {
        PlayerPrefs.SetString(KEY_USER_DATA, JsonUtility.ToJson(_data));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The stamp moves only when the term has passed. With a 5 s term and the last write at 100, a
    /// call at 103 returns false, while a call at 105.5 returns true and stamps 105.5.
    /// </summary>
    private bool isTermPassed(ref double ref_saved_time, float in_term_sec) {
        double tmp_now = TimeUtil.ToUnixTimeNow();
        if (tmp_now - ref_saved_time < in_term_sec) {
            return false;
        }
        ref_saved_time = tmp_now;
        return true;
    }

    public void SaveStageInfo(ZGunSector.KIND in_sector_kind, int in_stage_num, bool in_cow_mode) {
        _data.sector = (int)in_sector_kind;
        _data.stage = in_stage_num;
        _data.cow_mode = in_cow_mode;
        SaveAll();
    }

    public void SaveSkillLevel(ZGunSkill.KIND in_kind, int in_level) {
        _data.skill_levels[(int)in_kind] = in_level;
        SaveAll();
    }

    public void SaveBuffMin(ZGunBuff.KIND in_kind, int in_min) {
        _data.buff_mins[(int)in_kind] = in_min;
        SaveAll();
    }

    public void SaveCoin(int in_coin) {
        _data.coin = in_coin;
        SaveAll();
    }

    /// <summary>
    /// The coin is set in memory at once, so GetCoin sees it; any later SaveAll writes it even if
    /// this call held back.
    /// </summary>
    public void SaveCoinPerTerm(int in_coin, float in_term_sec) {
        _data.coin = in_coin;
        if (isTermPassed(ref _coin_saved_time, in_term_sec)) {
            SaveAll();
        }
    }

    public void SaveZam(int in_gem) {
        _data.gem = in_gem;
        SaveAll();
    }

    public void SaveExp(int in_exp) {
        _data.exp = in_exp;
        SaveAll();
    }

    public void SaveExpPerTerm(int in_exp, float in_term_sec) {
        _data.exp = in_exp;
        if (isTermPassed(ref _exp_saved_time, in_term_sec)) {
            SaveAll();
        }
    }

    // Only weapon counts are kept as held items: COIN, GEM and XP have their own fields and
    // costumes are kept by name.
    public bool IsNeedDiskSaveItem(ZGunItem.KIND in_kind) {
        // Relies on the weapon kinds being declared in one run from WEAPON_PISTOL up to just
        // before COSTUME_Head.
        return in_kind >= ZGunItem.KIND.WEAPON_PISTOL && in_kind < ZGunItem.KIND.COSTUME_Head;
    }

    /// <summary>
    /// Adds an entry the first time a kind is set and overwrites it afterwards; a count of 0 keeps
    /// the entry.
    /// </summary>
    private void setItemNum(ZGunItem.KIND in_kind, int in_quantity) {
        UserDataJson.ItemCount tmp_item = _data.items.Find(i => i.kind == (int)in_kind);
        if (tmp_item == null) {
            tmp_item = new UserDataJson.ItemCount();
            tmp_item.kind = (int)in_kind;
            _data.items.Add(tmp_item);
        }
        tmp_item.count = in_quantity;
    }

    public void SaveGunItem(ZGunItem.KIND in_kind, int in_quantity) {
        setItemNum(in_kind, in_quantity);
        SaveAll();
    }

    /// <summary>
    /// One stamp serves every item kind, so a recent write for one kind holds back the next write
    /// for any other kind.
    /// </summary>
    public void SaveGunItemPerTerm(ZGunItem.KIND in_kind, int in_quantity, float in_term_sec) {
        setItemNum(in_kind, in_quantity);
        if (isTermPassed(ref _item_saved_time, in_term_sec)) {
            SaveAll();
        }
    }

    public void SaveOneDayReward(double in_time) {
        _data.reward_time_one_day = in_time;
        SaveAll();
    }

    public void SaveMyInven(List<ZGunItem> in_inven, ZGunItem in_equipped) {
        // Only kinds are kept, not quantities; DontDestroyRes.Init rebuilds each entry with
        // quantity 1.
        _data.inven = in_inven.ConvertAll(i => (int)i.kind);
        // A null equipped item is stored as UNKNOWN, which DontDestroyRes.Init turns into
        // WEAPON_PISTOL.
        _data.current_weapon = (int)(in_equipped == null ? ZGunItem.KIND.UNKNOWN : in_equipped.kind);
        SaveAll();
    }

    public void SaveMyCostume(List<ZGunCostume> in_costumes) {
        _data.costumes = in_costumes.ConvertAll(c => c.name);
        SaveAll();
    }

    public void SaveSyncTime(double in_time) {
        _data.sync_time = in_time;
        SaveAll();
    }

    /// <summary>
    /// _new_version_code is 0 until GetByteArray_WithNewVersionCode has run, so it must be called
    /// first.
    /// </summary>
    public void SaveLastVersionInfo() {
        _data.version_code = _new_version_code;
        SaveAll();
    }

    public void JsonToMine(UserDataJson in_json) {
        // The round trip through JSON makes a separate copy, so later changes to in_json do not
        // reach _data; _loaded is left as it was.
        _data = JsonUtility.FromJson<UserDataJson>(JsonUtility.ToJson(in_json));
    }

    /// <summary>
    /// Costumes and held item counts do not count toward this check.
    /// </summary>
    public bool IsAnyVaildData() {
        return _loaded && (_data.coin > 0 || _data.gem > 0 || _data.exp > 0 || _data.sector > 0 || _data.stage > 0
            || _data.inven.Count > 0 || System.Array.Exists(_data.skill_levels, l => l > 0));
    }

    public byte[] GetByteArray_WithNewVersionCode() {
        UserDataJson tmp_json = JsonUtility.FromJson<UserDataJson>(JsonUtility.ToJson(_data));
        // The copy keeps _data unchanged. A stored version 4 yields bytes carrying 5, and
        // _new_version_code becomes 5.
        tmp_json.version_code = _new_version_code = _data.version_code + 1;
        return Encoding.ASCII.GetBytes(JsonUtility.ToJson(tmp_json));
    }
}
