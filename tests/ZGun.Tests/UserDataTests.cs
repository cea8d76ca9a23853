/*
 * Checks that player data saved through UserDataManager comes back after a fresh load, that
 * getters clamp negative values, and that per-term savers reach the disk only once per term until
 * SaveAll. Cloud tests sign in through GamecenterAdapter, then save, fetch and apply the user
 * JSON. Each call reports a CloudSyncResult through its callback. Every test starts from a reset
 * engine loop, empty PlayerPrefs and a reset adapter, so neither singletons nor cloud contents
 * carry over.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;
using R = UserDataManager.CloudSyncResult;

public class UserDataTests {
    /// <summary>
    /// Resetting EngineLoop drops the manager instance, so the next Instance read starts with
    /// nothing loaded.
    /// </summary>
    public UserDataTests() {
        EngineLoop.Reset();
        PlayerPrefs.DeleteAll();
        GamecenterAdapter.Reset();
    }

    /// <summary>
    /// The manager reports saved values only after LoadAllFromDisk; before that its getters return
    /// defaults.
    /// </summary>
    static UserDataManager Loaded() {
        UserDataManager m = UserDataManager.Instance;
        m.LoadAllFromDisk();
        return m;
    }

    /// <summary>
    /// A separate UserDataDisk loaded straight from PlayerPrefs shows what is actually on disk,
    /// apart from the manager's in-memory values.
    /// </summary>
    static UserDataDisk FreshDisk() {
        UserDataDisk d = new UserDataDisk();
        d.LoadAll();
        return d;
    }

    [Fact]
    public void Disk_SavedValuesHoldAcrossAFreshLoad() {
        UserDataManager m = Loaded();
        m.SaveDiskStageInfo(ZGunSector.KIND.BEGIN_02, 7, true);
        m.SaveDiskItemRightNow(ZGunItem.KIND.XP, 120);
        m.SaveDiskItemRightNow(ZGunItem.KIND.COIN, 300);
        m.SaveDiskItemRightNow(ZGunItem.KIND.GEM, 12);
        m.SaveDiskItemRightNow(ZGunItem.KIND.WEAPON_ROCKET, 4);
        m.SaveDiskSkillLevel(ZGunSkill.KIND.SPEED, 9);
        m.SaveDiskBuffMin(ZGunBuff.KIND.COIN_DOUBLE, 30);
        // Times are stored as doubles with fractions, and the checks expect them back exactly.
        m.SaveDiskOneDayReward(1700000000.5);
        m.user_data_disk.SaveSyncTime(1700000100.25);
        ZGunItem rocket = new ZGunItem(ZGunItem.KIND.WEAPON_ROCKET, 4);
        // The inventory list and the current weapon are saved together. GetInvenList returns the
        // kinds as ints, and GetCurrentWeapon returns the rocket kind.
        m.user_data_disk.SaveMyInven(new List<ZGunItem> { new ZGunItem(ZGunItem.KIND.WEAPON_PISTOL, 1), rocket }, rocket);
        m.user_data_disk.SaveMyCostume(new List<ZGunCostume> { new ZGunCostume(ZGunItem.KIND.COSTUME_Helmet, "helmet_01") });

        // Resetting and loading again reads every value back from PlayerPrefs rather than from
        // memory.
        EngineLoop.Reset();
        m = Loaded();
        Assert.Equal(ZGunSector.KIND.BEGIN_02, m.GetSectorKind());
        Assert.Equal(7, m.GetStageNum());
        Assert.True(m.GetCowMode());
        Assert.Equal(new[] { 120, 300, 12, 4 }, new[] { m.GetExp(), m.GetCoin(), m.GetZam(), m.GetItemNum(ZGunItem.KIND.WEAPON_ROCKET) });
        // Entries that were never saved read as 0: the HP skill, and the pistol count even though
        // the pistol is in the inventory list.
        Assert.Equal(new[] { 0, 9, 0 }, new[] { m.GetSkillLevel(ZGunSkill.KIND.HP), m.GetSkillLevel(ZGunSkill.KIND.SPEED), m.GetItemNum(ZGunItem.KIND.WEAPON_PISTOL) });
        Assert.Equal(30, m.GetBuffMin(ZGunBuff.KIND.COIN_DOUBLE));
        Assert.Equal(1700000000.5, m.GetRewardOneDay());
        Assert.Equal(1700000100.25, m.GetSyncTime());
        Assert.Equal(new List<int> { 100, 105 }, m.GetInvenList());
        Assert.Equal(ZGunItem.KIND.WEAPON_ROCKET, m.GetCurrentWeapon());
        Assert.Equal(new List<string> { "helmet_01" }, m.GetCostumeList());
    }

    [Fact]
    public void Disk_GettersClampNegatives() {
        UserDataManager m = Loaded();
        // A sector of -1 reads back as BEGIN_00, and every negative count or level reads as 0,
        // which is why seven zeros are expected.
        m.SaveDiskStageInfo((ZGunSector.KIND)(-1), -3, false);
        m.SaveDiskItemRightNow(ZGunItem.KIND.COIN, -5);
        m.SaveDiskItemRightNow(ZGunItem.KIND.GEM, -1);
        m.SaveDiskItemRightNow(ZGunItem.KIND.XP, -2);
        m.SaveDiskItemRightNow(ZGunItem.KIND.WEAPON_SHOT_GUN, -4);
        m.SaveDiskSkillLevel(ZGunSkill.KIND.HP, -6);
        m.SaveDiskBuffMin(ZGunBuff.KIND.XP_DOUBLE, -7);

        Assert.Equal(ZGunSector.KIND.BEGIN_00, m.GetSectorKind());
        Assert.Equal(new int[7], new[] { m.GetStageNum(), m.GetCoin(), m.GetZam(), m.GetExp(), m.GetItemNum(ZGunItem.KIND.WEAPON_SHOT_GUN),
            m.GetSkillLevel(ZGunSkill.KIND.HP), m.GetBuffMin(ZGunBuff.KIND.XP_DOUBLE) });
    }

    [Fact]
    public void Disk_BeforeAnyLoad_GettersReturnDefaults() {
        // This value reaches the disk, but a new instance that has not loaded still reports 0
        // coins, a null inventory and an UNKNOWN weapon.
        Loaded().SaveDiskItemRightNow(ZGunItem.KIND.COIN, 50);
        EngineLoop.Reset();

        UserDataManager m = UserDataManager.Instance;
        Assert.Equal(0, m.GetCoin());
        Assert.Equal(ZGunSector.KIND.BEGIN_00, m.GetSectorKind());
        Assert.Null(m.GetInvenList());
        Assert.Equal(ZGunItem.KIND.UNKNOWN, m.GetCurrentWeapon());
    }

    [Fact]
    public void Disk_PerTermSaversWriteOncePerTerm_SaveAllWritesTheRest() {
        UserDataManager m = Loaded();
        // Within one term only the first value for each kind reaches the disk. The second write is
        // held in memory until SaveAll writes it.
        m.SaveDiskItemTerm(ZGunItem.KIND.COIN, 10);
        m.SaveDiskItemTerm(ZGunItem.KIND.XP, 20);
        m.SaveDiskItemTerm(ZGunItem.KIND.WEAPON_MACHINE_GUN, 3);
        m.SaveDiskItemTerm(ZGunItem.KIND.COIN, 11);
        m.SaveDiskItemTerm(ZGunItem.KIND.XP, 21);
        m.SaveDiskItemTerm(ZGunItem.KIND.WEAPON_MACHINE_GUN, 2);

        Assert.Equal(11, m.GetCoin());
        UserDataDisk d = FreshDisk();
        Assert.Equal(new[] { 10, 20, 3 }, new[] { d.GetCoin(), d.GetExp(), d.GetHaveCurrentItemNum(ZGunItem.KIND.WEAPON_MACHINE_GUN) });

        m.user_data_disk.SaveAll();
        d = FreshDisk();
        Assert.Equal(new[] { 11, 21, 2 }, new[] { d.GetCoin(), d.GetExp(), d.GetHaveCurrentItemNum(ZGunItem.KIND.WEAPON_MACHINE_GUN) });

        // After a 300 ms pause, SaveCoinPerTerm with a term of 0.2 writes 12 straight to disk.
        Thread.Sleep(300);
        m.user_data_disk.SaveCoinPerTerm(12, 0.2f);
        Assert.Equal(12, FreshDisk().GetCoin());
    }

    [Fact]
    public void Cloud_SaveLoadOverwrite() {
        UserDataManager m = Loaded();
        m.SaveDiskItemRightNow(ZGunItem.KIND.COIN, 50);
        m.SaveDiskSkillLevel(ZGunSkill.KIND.WEAPON_SKILL, 3);
        // Cloud calls need a signed-in adapter; without sign-in, both save and load report
        // NeedSignIn.
        GamecenterAdapter.Instance.SignIn();
        R r = R.None;

        // A successful save also records a sync time above zero.
        m.TryToCloudSave(x => r = x);
        Assert.Equal(R.Success, r);
        Assert.True(m.GetSyncTime() > 0);

        // Coins changed locally after the save show that loading only fetches the cloud copy into
        // last_user_json (coin 50, version_code 1). Local data stays at 7 until OverwriteNow
        // applies the copy.
        m.SaveDiskItemRightNow(ZGunItem.KIND.COIN, 7);
        m.TryToCloudLoad(x => r = x);
        Assert.Equal(R.Success, r);
        Assert.Equal(50, m.last_user_json.coin);
        Assert.Equal(1, m.last_user_json.version_code);
        Assert.Equal(7, m.GetCoin());

        // OverwriteNow puts the cloud values in place both in memory and on disk, as the reload
        // from disk confirms.
        Assert.True(m.OverwriteNow());
        Assert.Equal(50, m.GetCoin());
        m.LoadAllFromDisk();
        Assert.Equal(new[] { 50, 3 }, new[] { m.GetCoin(), m.GetSkillLevel(ZGunSkill.KIND.WEAPON_SKILL) });
    }

    [Fact]
    public void Cloud_SignedOut_NeedSignIn() {
        UserDataManager m = Loaded();
        m.SaveDiskItemRightNow(ZGunItem.KIND.COIN, 50);
        R save = R.None, load = R.None;
        m.TryToCloudSave(x => save = x);
        m.TryToCloudLoad(x => load = x);
        Assert.Equal(new[] { R.NeedSignIn, R.NeedSignIn }, new[] { save, load });
    }

    [Fact]
    public void Cloud_NothingInTheCloud_NoData_NoUserDataJson_Failed() {
        UserDataManager m = Loaded();
        GamecenterAdapter.Instance.SignIn();
        R r = R.None;
        m.TryToCloudLoad(x => r = x);
        Assert.Equal(R.NoData, r);
        // When nothing has been fetched, OverwriteNow has nothing to apply and returns false.
        Assert.False(m.OverwriteNow());

        // Bytes that do not parse as the user JSON give Failed rather than NoData.
        GamecenterAdapter.Instance.SaveToCloud(System.Text.Encoding.ASCII.GetBytes("not json"), x => { });
        m.TryToCloudLoad(x => r = x);
        Assert.Equal(R.Failed, r);
        Assert.False(m.OverwriteNow());
    }

    [Fact]
    public void Cloud_NoValidLocalData_NoData() {
        UserDataManager m = Loaded();
        GamecenterAdapter.Instance.SignIn();
        R r = R.None;
        // With nothing saved yet there is no valid local data, so the save reports NoData, and so
        // does the load from the empty cloud.
        m.TryToCloudSave(x => r = x);
        Assert.Equal(R.NoData, r);
        m.TryToCloudLoad(x => r = x);
        Assert.Equal(R.NoData, r);
    }
}
