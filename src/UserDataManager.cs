/*
 * Keeps one owner of the player's saved progress and its cloud copy that survives scene loads.
 * LoadAllFromDisk must run before the other methods; otherwise they log an error and return a
 * default or do nothing. Getters clamp negative stored values to zero, and save methods route each
 * item kind to the matching UserDataDisk call. Cloud load and save run through GamecenterAdapter
 * and report through one shared callback. Loaded cloud data reaches the disk only when
 * OverwriteNow is called.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UserDataManager : MonoBehaviour {
    // Singleton 선언.
    private static UserDataManager _instance = null;
    static public UserDataManager Instance {
        get {
            if (_instance == null) {
                // An instance already in the scene is reused. Only when none exists is a new
                // object created, placed far off at x -11111 and marked static.
                _instance = FindObjectOfType(typeof(UserDataManager)) as UserDataManager;
                if (_instance == null) {
                    _instance = new GameObject("UserDataManager").AddComponent<UserDataManager>();
                    _instance.transform.position = new Vector3(-11111, 0, 0);
                    _instance.gameObject.isStatic = true;
                }
            }
            return _instance;
        }
    }

    void Start() {
        // Scene 전환에 영향 받지 않고, 파괴 되지 않도록함.
        DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>
    /// Term values passed to the per-term saves in SaveDiskItemTerm: 100 for ordinary items, 80 for
    /// XP and 60 for coins. Gems have no term.
    /// </summary>
    private const float TERM_HAVE_ITEM_SAVE_DISK = 100.0f;
    private const float TERM_XP_SAVE_DISK = 80.0f;
    private const float TERM_COIN_SAVE_DISK = 60.0f;

    private UserDataDisk _user_data_disk = null;
    public UserDataDisk user_data_disk {
        get { return _user_data_disk; }
    }

    public ZGunSector.KIND GetSectorKind() {
        // This is logged as impossible because LoadAllFromDisk is expected to have created the
        // disk object; the first sector kind is the fallback.
        if (_user_data_disk == null) {
            Debug.LogError("[IMPOSSIBLE & CHECK THIS] _user_data_disk == null");
            return ZGunSector.KIND.BEGIN_00;
        }

        int tmp_sector = _user_data_disk.GetSector();
        // A negative stored sector falls back to BEGIN_00; any other value is cast straight to the
        // enum.
        if (tmp_sector < 0) {
            return ZGunSector.KIND.BEGIN_00;
        }

        return (ZGunSector.KIND)tmp_sector;
    }

    public int GetStageNum() {
        if (_user_data_disk == null) {
            Debug.LogError("[IMPOSSIBLE & CHECK THIS] _user_data_disk == null");
            return 0;
        }

        // Negative stored values read as 0, here and in the other numeric getters.
        return Mathf.Max(_user_data_disk.GetStage(), 0);
    }

    public bool GetCowMode() {
        if (_user_data_disk == null) {
            Debug.LogError("[IMPOSSIBLE & CHECK THIS] _user_data_disk == null");
            return false;
        }

        return _user_data_disk.IsCowMode();
    }

    public int GetExp() {
        if (_user_data_disk == null) {
            Debug.LogError("[IMPOSSIBLE & CHECK THIS] _user_data_disk == null");
            return 0;
        }

        return Mathf.Max(_user_data_disk.GetExp(), 0);
    }

    public int GetSkillLevel(ZGunSkill.KIND in_skill_kind) {
        if (_user_data_disk == null) {
            Debug.LogError("[IMPOSSIBLE & CHECK THIS] _user_data_disk == null");
            return 0;
        }

        return Mathf.Max(_user_data_disk.GetSkillLevel(in_skill_kind), 0);
    }

    public int GetBuffMin(ZGunBuff.KIND in_buff_kind) {
        if (_user_data_disk == null) {
            Debug.LogError("[IMPOSSIBLE & CHECK THIS] _user_data_disk == null");
            return 0;
        }

        return Mathf.Max(0, _user_data_disk.GetBuffMin(in_buff_kind));
    }

    public int GetCoin() {
        if (_user_data_disk == null) {
            Debug.LogError("[IMPOSSIBLE & CHECK THIS] _user_data_disk == null");
            return 0;
        }

        return Mathf.Max(_user_data_disk.GetCoin(), 0);
    }

    public int GetZam() {
        if (_user_data_disk == null) {
            Debug.LogError("[IMPOSSIBLE & CHECK THIS] _user_data_disk == null");
            return 0;
        }

        // GetZam returns the disk's gem count.
        return Mathf.Max(_user_data_disk.GetGem(), 0);
    }

    public double GetRewardOneDay() {
        if (_user_data_disk == null) {
            Debug.LogError("[IMPOSSIBLE & CHECK THIS] _user_data_disk == null");
            return 0;
        }

        return _user_data_disk.GetRewardTimeOneDay();
    }

    public int GetItemNum(ZGunItem.KIND in_item_kind) {
        if (_user_data_disk == null) {
            Debug.LogError("[IMPOSSIBLE & CHECK THIS] _user_data_disk == null");
            return 0;
        }

        // Coins, gems and XP have their own getters. Every other kind reads the disk's current
        // held count, clamped at 0.
        switch(in_item_kind) {
            case ZGunItem.KIND.COIN: {
                    return GetCoin();
                }
            case ZGunItem.KIND.GEM: {
                    return GetZam();
                }
            case ZGunItem.KIND.XP: {
                    return GetExp();
                }
        }

        return Mathf.Max(_user_data_disk.GetHaveCurrentItemNum(in_item_kind), 0);
    }

    public List<int> GetInvenList() {
        if (_user_data_disk == null) {
            Debug.LogError("[IMPOSSIBLE & CHECK THIS] _user_data_disk == null");
            // The list getters return null here, unlike the numeric defaults, so their callers
            // must handle null.
            return null;
        }

        return _user_data_disk.GetInvenList();
    }

    public ZGunItem.KIND GetCurrentWeapon() {
        if (_user_data_disk == null) {
            Debug.LogError("[IMPOSSIBLE & CHECK THIS] _user_data_disk == null");
            return ZGunItem.KIND.UNKNOWN;
        }

        return _user_data_disk.GetCurrentWeapon();
    }

    public List<string> GetCostumeList() {
        if (_user_data_disk == null) {
            Debug.LogError("[IMPOSSIBLE & CHECK THIS] _user_data_disk == null");
            return null;
        }

        return _user_data_disk.GetCostumeList();
    }

    public double GetSyncTime() {
        if (_user_data_disk == null) {
            Debug.LogError("[IMPOSSIBLE & CHECK THIS] _user_data_disk == null");
            return 0;
        }

        return _user_data_disk.GetSyncTime();
    }

    public void LoadAllFromDisk() {
        // The first call creates the disk object; later calls reset the existing one before
        // reloading.
        if (_user_data_disk == null) {
            _user_data_disk = new UserDataDisk();
        }
        else {
            _user_data_disk.DoReset();
        }

        _user_data_disk.LoadAll();
    }

    public void SaveDiskStageInfo(ZGunSector.KIND in_sector_kind, int in_stage_num, bool in_cow_mode) {
        if (_user_data_disk == null) {
            Debug.LogError("[IMPOSSIBLE & CHECK THIS] _user_data_disk == null");
            return;
        }

        _user_data_disk.SaveStageInfo(in_sector_kind, in_stage_num, in_cow_mode);
    }

    public void SaveDiskSkillLevel(ZGunSkill.KIND in_skill_kind, int in_level) {
        if (_user_data_disk == null) {
            Debug.LogError("[IMPOSSIBLE & CHECK THIS] _user_data_disk == null");
            return;
        }

        _user_data_disk.SaveSkillLevel(in_skill_kind, in_level);
    }

    public void SaveDiskBuffMin(ZGunBuff.KIND in_buff_kind, int in_min) {
        if (_user_data_disk == null) {
            Debug.LogError("[IMPOSSIBLE & CHECK THIS] _user_data_disk == null");
            return;
        }

        _user_data_disk.SaveBuffMin(in_buff_kind, in_min);
    }

    public void SaveDiskItemTerm(ZGunItem.KIND in_item_kind, int in_quantity) {
        if (_user_data_disk == null) {
            Debug.LogError("[IMPOSSIBLE & CHECK THIS] _user_data_disk == null");
            return;
        }

        // Per-term saves pass the term constant along with the quantity. Gems are saved
        // immediately either way. Other items are saved only when the disk object says that kind
        // needs saving.
        switch(in_item_kind) {
            case ZGunItem.KIND.COIN: {
                    _user_data_disk.SaveCoinPerTerm(in_quantity, TERM_COIN_SAVE_DISK);
                    break;
                }
            case ZGunItem.KIND.GEM: {
                    _user_data_disk.SaveZam(in_quantity);
                    break;
                }
            case ZGunItem.KIND.XP: {
                    _user_data_disk.SaveExpPerTerm(in_quantity, TERM_XP_SAVE_DISK);
                    break;
                }
            default: {
                    if (_user_data_disk.IsNeedDiskSaveItem(in_item_kind)) {
                        _user_data_disk.SaveGunItemPerTerm(in_item_kind, in_quantity, TERM_HAVE_ITEM_SAVE_DISK);
                    }
                    break;
                }

        }
    }

    public void SaveDiskItemRightNow(ZGunCostume in_costume_item) {
        Debug.LogError("[NEED] coding! <" + in_costume_item.name);
    }

    public void SaveDiskOneDayReward(double in_one_day_reward) {
        if (_user_data_disk == null) {
            Debug.LogError("[IMPOSSIBLE & CHECK THIS] _user_data_disk == null");
            return;
        }

        _user_data_disk.SaveOneDayReward(in_one_day_reward);
    }

    public void SaveDiskItemRightNow(ZGunItem.KIND in_item_kind, int in_quantity) {
        if (_user_data_disk == null) {
            Debug.LogError("[IMPOSSIBLE & CHECK THIS] _user_data_disk == null");
            return;
        }

        // Costume kinds are rejected here with an error, and nothing is saved.
        switch (in_item_kind) {
            case ZGunItem.KIND.COIN: {
                    _user_data_disk.SaveCoin(in_quantity);
                    break;
                }
            case ZGunItem.KIND.GEM: {
                    _user_data_disk.SaveZam(in_quantity);
                    break;
                }
            case ZGunItem.KIND.XP: {
                    _user_data_disk.SaveExp(in_quantity);
                    break;
                }
            case ZGunItem.KIND.COSTUME_Head:
            case ZGunItem.KIND.COSTUME_Helmet:
            case ZGunItem.KIND.COSTUME_Chest:
            case ZGunItem.KIND.COSTUME_Gloves:
            case ZGunItem.KIND.COSTUME_Pants:
            case ZGunItem.KIND.COSTUME_Shoes:
            case ZGunItem.KIND.COSTUME_back: {
                    Debug.LogError("[NEED] Dont' use this function! ");
                    break;
                }
            default: {
                    if (_user_data_disk.IsNeedDiskSaveItem(in_item_kind)) {
                        _user_data_disk.SaveGunItem(in_item_kind, in_quantity);
                    }
                    break;
                }
        }
    }

    public void SaveDiskInven() {
        if (_user_data_disk == null) {
            Debug.LogError("[IMPOSSIBLE & CHECK THIS] _user_data_disk == null");
            return;
        }

        // Reads the live inventory and equipped weapon from DontDestroyRes, so that state must be
        // current when this is called.
        _user_data_disk.SaveMyInven(DontDestroyRes.Instance.my_inven, DontDestroyRes.Instance.equipped_weapon_item);
    }

    public void SaveDiskCostume() {
        if (_user_data_disk == null) {
            Debug.LogError("[IMPOSSIBLE & CHECK THIS] _user_data_disk == null");
            return;
        }

        _user_data_disk.SaveMyCostume(DontDestroyRes.Instance.my_costume);
    }

    public enum CloudSyncResult {
        None,
        UnknownError,
        NoData,
        Failed,
        Success,
        NeedSignIn,
    }

    public delegate void callbackTryToCloud(CloudSyncResult in_result);
    /// <summary>
    /// One callback slot serves both load and save. A new Try call replaces the callback of a
    /// request still waiting, and the new callback receives that result.
    /// </summary>
    callbackTryToCloud _cloud_func_result = null;
    /// <summary>
    /// Set by every load outcome and by a successful save. Other save outcomes leave it unchanged.
    /// </summary>
    CloudSyncResult _last_sync_result = CloudSyncResult.None;
    UserDataJson _last_user_data_json = null;

    public void TryToCloudLoad(callbackTryToCloud in_callback_fun) {
        // The callback is stored before any check because every path reports through it, including
        // the synchronous sign-in failure.
        _cloud_func_result = in_callback_fun;
        if (false == GamecenterAdapter.Instance.IsAuthenticated()) {
            _last_sync_result = CloudSyncResult.NeedSignIn;
            _cloud_func_result(_last_sync_result);
            return;
        }

        loadUserDataFromSelfCloud();
    }

    private void loadUserDataFromSelfCloud() {
        GamecenterAdapter.Instance.LoadFromCloud(ResultLoadFromCloud);
    }

    /// <summary>
    /// GamecenterAdapter calls this when the cloud read finishes. Each outcome sets
    /// last_sync_result and then calls the stored callback.
    /// </summary>
    private void ResultLoadFromCloud(bool in_is_success, byte[] in_user_byte_array) {
        if (false == in_is_success) {
            _last_sync_result = CloudSyncResult.Failed;
            _cloud_func_result(_last_sync_result);
            return;
        }

        // A successful read with no bytes is reported as NoData, not Success.
        if (null == in_user_byte_array || 0 >= in_user_byte_array.Length) {
            _last_sync_result = CloudSyncResult.NoData;
            _cloud_func_result(_last_sync_result);
            return;
        }

        // If parsing throws, last_user_json stays the empty object created here.
        _last_sync_result = CloudSyncResult.Success;
        _last_user_data_json = new UserDataJson();
        // The payload is read as ASCII text and then parsed as JSON; this result replaces the
        // object created just above. A payload that is not such JSON counts as Failed.
        try {
            _last_user_data_json = JsonUtility.FromJson<UserDataJson>(Encoding.ASCII.GetString(in_user_byte_array));
        }
        catch (System.Exception) {
            _last_sync_result = CloudSyncResult.Failed;
            _cloud_func_result(_last_sync_result);
            return;
        }

        _cloud_func_result(_last_sync_result);
    }

    public CloudSyncResult last_sync_result {
        get { return _last_sync_result; }
    }

    public UserDataJson last_user_json {
        get { return _last_user_data_json; }
    }

    public bool OverwriteNow() {
        // Only a successful load or save leaves parsed data to apply. After a save, that data is
        // the copy just uploaded.
        if (_last_sync_result != CloudSyncResult.Success) {
            return false;
        }

        // Local data is replaced by the cloud copy and then written out with SaveAll.
        _user_data_disk.JsonToMine(_last_user_data_json);
        _user_data_disk.SaveAll();

        return true;
    }
    
    byte[] _user_data_array_to_cloudsave = null; // 구글 실패하면 날아가는 부분.
    public void TryToCloudSave(callbackTryToCloud in_callback_fun) {
        _cloud_func_result = in_callback_fun;

        // If there is nothing to upload, the save ends with NoData before sign-in is checked.
        if (false == _user_data_disk.IsAnyVaildData()) {
            _cloud_func_result(CloudSyncResult.NoData);
            return;
        }

        if (false == GamecenterAdapter.Instance.IsAuthenticated()) {
            _cloud_func_result(CloudSyncResult.NeedSignIn);
            return;
        }

        saveUserDataToSelfCloud();
    }

    private void saveUserDataToSelfCloud() {
        if (null == _user_data_disk) {
            _cloud_func_result(CloudSyncResult.UnknownError);
            return;
        }

        // The bytes are kept in a field until ResultSaveToCloud, which parses them into
        // last_user_json once the upload succeeds.
        _user_data_array_to_cloudsave = _user_data_disk.GetByteArray_WithNewVersionCode();
        if (null == _user_data_array_to_cloudsave || 0 >= _user_data_array_to_cloudsave.Length) {
            _cloud_func_result(CloudSyncResult.NoData);
            return;
        }

        GamecenterAdapter.Instance.SaveToCloud(_user_data_array_to_cloudsave, ResultSaveToCloud);
    }

    private void ResultSaveToCloud(bool in_is_success) {
        if (true == in_is_success) {
            _last_sync_result = CloudSyncResult.Success;
            _last_user_data_json = new UserDataJson();
            // The uploaded bytes become the new last_user_json, so the last result and data match
            // what is now in the cloud.
            _last_user_data_json = JsonUtility.FromJson<UserDataJson>(Encoding.ASCII.GetString(_user_data_array_to_cloudsave));
            _user_data_array_to_cloudsave = null;
            // Version info and a Unix-time sync stamp are recorded only after a confirmed upload.
            _user_data_disk.SaveLastVersionInfo();
            _user_data_disk.SaveSyncTime(TimeUtil.ToUnixTimeNow());

            _cloud_func_result(CloudSyncResult.Success);
        }
        else {
            // On failure the bytes stay in the field and last_sync_result is unchanged.
            _cloud_func_result(CloudSyncResult.Failed);
        }
    }
}
