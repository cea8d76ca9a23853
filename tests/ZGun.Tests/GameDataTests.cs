/*
 * Checks the game's data rules against values kept in PlayerPrefs: XP and cost tables, skill
 * level-up checks, on-screen skill texts, enemy stats, item drops and the loading of holdings at
 * start. Save writes holdings and skill levels through UserDataManager, and Build clones the
 * resource root from StageScene's prefab and calls Init, so each Build reads back what the latest
 * Save wrote. Tests therefore alternate Save, Build and assertions, and a rebuild after a
 * successful level-up shows the result was saved. The constructor resets the engine loop and wipes
 * PlayerPrefs, and Random is seeded wherever drops must repeat.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using K = ZGunItem.KIND;
using RET = ZGunSkill.RET;
using SK = ZGunSkill.KIND;
using Random = UnityEngine.Random;

public class GameDataTests {
    static readonly string NL = Environment.NewLine;

    public GameDataTests() {
        EngineLoop.Reset();
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Writes XP, coins, gems and skill levels after LoadAllFromDisk. The i-th level goes to skill
    /// kind i, so the array order is the enum order.
    /// </summary>
    static void Save(int in_xp, int in_coin, int in_gem, params int[] in_levels) {
        UserDataManager m = UserDataManager.Instance;
        m.LoadAllFromDisk();
        m.SaveDiskItemRightNow(K.XP, in_xp);
        m.SaveDiskItemRightNow(K.COIN, in_coin);
        m.SaveDiskItemRightNow(K.GEM, in_gem);
        for (int i = 0; i < in_levels.Length; i++) { m.SaveDiskSkillLevel((SK)i, in_levels[i]); }
    }

    // The resource root cloned from the example's prefab, then Init as the boot does.
    static DontDestroyRes Build() {
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        // Instantiate copies the root built under the inactive holder, and Init runs on that copy.
        var res = UnityEngine.Object.Instantiate(StageScene.BuildRes(prefabs.transform));
        res.Init();
        return res;
    }

    /// <summary>
    /// Four levels indexed by skill kind: Lv(SK.HP, 4, 0) gives {4, 0, 0, 0}.
    /// </summary>
    static int[] Lv(SK in_kind, int in_own, int in_others) {
        int[] levels = { in_others, in_others, in_others, in_others };
        levels[(int)in_kind] = in_own;
        return levels;
    }

    /// <summary>
    /// Saves, builds a fresh root and asks that skill to level up. The test later reads
    /// DontDestroyRes.Instance, expecting it to be the root built here.
    /// </summary>
    static RET Try(SK in_kind, int in_xp, int in_coin, int in_gem, int[] in_levels) {
        Save(in_xp, in_coin, in_gem, in_levels);
        return Build().skill_arrs[(int)in_kind].tryToLevelUp();
    }

    [Fact]
    public void Xp_TableGivesXpCoinsAndGemsPerLevel() {
        var xp = new GameObject("XP").AddComponent<ZGunXP>();
        // Gem cost: none from level 0, then 5 from level 9.
        xp.cost_gem = new[] { new ZGunXP.CostInfo { num = 0, from_level = 0 }, new ZGunXP.CostInfo { num = 5, from_level = 9 } };
        xp.init();
        // A negative level gives the level-0 figure, 100, and level 150 gives 650.
        Assert.Equal(new[] { 100, 110, 120, 150, 100, 650 },
            new[] { xp.GetNeedXP(0), xp.GetNeedXP(3), xp.GetNeedXP(8), xp.GetNeedXP(9), xp.GetNeedXP(-5), xp.GetNeedXP(150) });
        Func<ZGDef.NEED[], string> needs = n => string.Join(", ", Array.ConvertAll(n, e => e.kind + " " + e.quantity));
        // Level 8 costs coins only, and from level 9 the 5 gems of the second cost entry join the
        // coins.
        Assert.Equal(new[] { "COIN 25", "COIN 75, GEM 5", "COIN 125, GEM 5" },
            new[] { needs(xp.GetNeedToLevelUp(8)), needs(xp.GetNeedToLevelUp(9)), needs(xp.GetNeedToLevelUp(18)) });
    }

    [Theory]
    [InlineData(SK.HP, 4, 0, RET.NEED_SKILL_LEVEL)]
    [InlineData(SK.LOAD_MAGAZINE, 3, 3, RET.NEED_HP_LEVEL)]
    [InlineData(SK.SPEED, 3, 3, RET.NEED_HP_LEVEL)]
    [InlineData(SK.WEAPON_SKILL, 3, 3, RET.NEED_HP_LEVEL)]
    public void LevelUp_RefusesEachShortfallThenPaysRaisesAndSaves(SK k, int in_own, int in_others, RET in_blocked) {
        // With every skill at 99, the answer is MAX_LEVEL even though resources are plentiful.
        Assert.Equal(RET.MAX_LEVEL, Try(k, 999, 999, 999, Lv(k, 99, 99)));
        // In the rows, HP at 4 with the others at 0 gives NEED_SKILL_LEVEL, and any other skill at
        // 3 with HP also at 3 gives NEED_HP_LEVEL.
        Assert.Equal(in_blocked, Try(k, 999, 999, 999, Lv(k, in_own, in_others)));
        // 99 XP is one short of the 100 needed at level 0, and the level-up button stays closed.
        Assert.Equal(RET.XP_LESS, Try(k, 99, 999, 999, Lv(k, 0, 1)));
        Assert.False(DontDestroyRes.Instance.skill_arrs[(int)k].IsOpenLevelUpButton());
        // 100 XP with 24 coins is short of coins only, and the button opens since the XP suffices.
        Assert.Equal(RET.NEED_COIN, Try(k, 100, 24, 0, Lv(k, 0, 1)));
        Assert.True(DontDestroyRes.Instance.skill_arrs[(int)k].IsOpenLevelUpButton());
        // At level 9 the need is 150 XP, 75 coins and 5 gems. With 4 gems the answer is NEED_GEM,
        // and the next line confirms nothing was spent.
        Assert.Equal(RET.NEED_GEM, Try(k, 150, 75, 4, Lv(k, 9, 10)));
        Assert.Equal(new[] { 75, 150 }, new[] { UserDataManager.Instance.GetCoin(), DontDestroyRes.MY_XP.quantity });

        // 150 XP, 80 coins and 5 gems are enough to go from level 9 to 10.
        Save(150, 80, 5, Lv(k, 9, 10));
        ZGunSkill skill = Build().skill_arrs[(int)k];
        int called = -1;
        ZGunSkill.callbackLevelUpCompleted save = skill.callback_levelup_completed_func;
        // Wraps the callback to record the new level, still calling the original so the level is
        // saved for the reload below.
        skill.callback_levelup_completed_func = (kind, level) => { called = level; save(kind, level); };
        Assert.Equal(RET.SUCCESS, skill.tryToLevelUp());
        Assert.Equal(new[] { 10, 10 }, new[] { called, skill.cur_level });

        DontDestroyRes again = Build();
        UserDataManager m = UserDataManager.Instance;
        // After the reload: level 10, XP 150 → 0, coins 80 → 5, gems 5 → 0.
        Assert.Equal(new[] { 10, 0, 5, 0 }, new[] { again.skill_arrs[(int)k].cur_level, m.GetExp(), m.GetCoin(), m.GetZam() });
    }

    [Fact]
    public void LevelUp_HpListsOnlyTheSkillsFourLevelsBehindAndRecalculates() {
        // Levels: HP 5, reload 1, speed 2, weapon 0.
        Save(999, 999, 999, 5, 1, 2, 0);
        Build();
        ZGunSkill_HP hp = DontDestroyRes.Skill_HP;
        Assert.Equal(RET.NEED_SKILL_LEVEL, hp.tryToLevelUp());
        // Only skills four or more levels behind HP are listed: reload (4 behind) and weapon (5
        // behind), but not speed (3 behind).
        Assert.Equal("Level up these skills first:" + NL + NL + "Reload, Weapon", hp.GetStringNeed());
        Assert.Equal(hp.getLevelSpec(5), hp.GetSpecFinalValue());
        // At HP level 3 every other skill is within range, so the level-up succeeds and the final
        // value moves from the level-5 spec to the level-4 one.
        hp.setCurLevel(3);
        Assert.Equal(RET.SUCCESS, hp.tryToLevelUp());
        Assert.Equal(hp.getLevelSpec(4), hp.GetSpecFinalValue());
    }

    [Fact]
    public void Texts_ComeFromTheStringsFile() {
        Save(0, 0, 0, 10, 2, 3, 4);
        ZGunSkill[] s = Build().skill_arrs;
        var reload = (ZGunSkill_RELOAD)s[1];
        reload.callback_calculate_spce_func = () => 1.5f;
        reload.setCurLevel(2);
        // Levels HP 10, speed 3 and weapon 4 are shown one higher (Lv 11, 4, 5). The reload text
        // uses the 1.5 returned by its callback, and an unknown key comes back as the key itself.
        Assert.Equal(new[] { "HP Lv 11 / 100", "212", "HP is now 212!", "1.5 sec", "You reload faster!", "Level up HP first.",
                "Speed Lv 4 / 100!", "Weapon Lv 5 / 100", "5", "Your weapon skill rose!", "NO_SUCH_KEY" },
            new[] { s[0].GetUserSeeShortInfo(), s[0].GetUserSeeFinalString(), s[0].GetUserSeeLevelUpSuccess(),
                s[1].GetUserSeeFinalString(), s[1].GetUserSeeLevelUpSuccess(), s[1].GetStringNeed(), s[2].GetUserSeeLevelUpSuccess(),
                s[3].GetUserSeeShortInfo(), s[3].GetUserSeeFinalString(), s[3].GetUserSeeLevelUpSuccess(),
                LocalizedStringScript.Instance.returnString("NO_SUCH_KEY") });
    }

    [Fact]
    public void Speed_SpecBandsGiveWalkRunAndSmiles() {
        Save(0, 0, 0);
        var speed = (ZGunSkill_SPEED)Build().skill_arrs[2];
        float spec = 0;
        speed.callback_calculate_spce_func = () => spec;
        var got = new List<string>();
        // Each spec goes through calculateSpec and is read back as text plus a walk and a run
        // rating.
        foreach (float v in new[] { 0.5f, 1.2f, 2.5f, 4.5f, 5.5f, 7f }) {
            spec = v;
            speed.calculateSpec();
            got.Add(speed.GetUserSeeFinalString() + " " + speed.GetWalkSmile() + " " + speed.GetRunSmile());
        }
        // Walk is shown within 1.5–3 and run up to 6, with X for a band not reached. So 1.2 shows
        // walk 1.5, 7 shows 3 / 6, and 0.5 shows neither.
        Assert.Equal(new[] { "X, X Worst Worst", "1.5 / X Bad Worst", "2.5 / X NotBad Worst", "3 / 4.5 Great Bad", "3 / 5.5 Great NotBad", "3 / 6 Great Great" }, got);
        // Level 0 is shown as Lv 1, followed by the equipped pistol and the capped walk and run.
        Assert.Equal("Speed Lv 1 / 100 with WEAPON_PISTOL" + NL + "Walk : 3" + NL + "Run : 6", speed.GetUserSeeShortInfo());
        spec = 1.2f;
        // setCurLevel recomputes through the callback, so the new spec of 1.2 gives walk only and
        // a hint to level up for running.
        speed.setCurLevel(0);
        Assert.EndsWith(NL + "Walk : 1.5" + NL + "Level up speed to run.", speed.GetUserSeeShortInfo());
        spec = 0.5f;
        speed.calculateSpec();
        Assert.EndsWith(NL + "Too slow to move.", speed.GetUserSeeShortInfo());
    }

    [Fact]
    public void Enemy_StatsFollowTheHpTableAndCowMode() {
        Save(0, 0, 0);
        Build();
        var info = new GameObject("Enemy").AddComponent<StageLevelInfo>();
        info.target_skill_level = 10; info.hp_f = 2f; info.attack_f = 0.1f;
        float s10 = DontDestroyRes.Skill_HP.getLevelSpec(10), s1 = DontDestroyRes.Skill_HP.getLevelSpec(1);
        // The level-10 HP spec is 2.124, so HP is 4.248 and attack 0.2124.
        Assert.Equal(2.124f, s10, 4);
        Assert.Equal(new[] { s10 * 2f, s10 * 0.1f }, new[] { info.GetHP(), info.GetAttack() });
        // Saving BEGIN_00 with true switches to what the test calls cow mode, and the same enemy
        // then uses the level-1 spec.
        UserDataManager.Instance.SaveDiskStageInfo(ZGunSector.KIND.BEGIN_00, 0, true);
        Assert.Equal(new[] { s1 * 2f, s1 * 0.1f }, new[] { info.GetHP(), info.GetAttack() });
        Assert.Equal(0, ZGunSectorManager.GetCowModeLevel(3));
    }

    [Fact]
    public void AutoEnemy_AttackGrowsWithStageTimeAndIgnoresCowMode() {
        Save(0, 0, 0);
        Build();
        UserDataManager.Instance.SaveDiskStageInfo(ZGunSector.KIND.BEGIN_00, 0, true);
        var go = new GameObject("Stage");
        go.AddComponent<GameControl>().stage_time = 10f;
        var auto = go.AddComponent<AutoStageLevelInfo>();
        auto.target_skill_level = 10; auto.attack_f = 0.1f; auto.attack_f_max = 0.3f;
        float s10 = DontDestroyRes.Skill_HP.getLevelSpec(10);
        // 5 s of a 10 s stage gives pass_time_normalize 0.5. The expected attack factor of 0.2
        // matches 0.1 + 0.5 × (0.3 − 0.1) of the level-10 spec.
        EngineLoop.RunFrame(5f);
        Assert.Equal(0.5f, GameControl.pass_time_normalize);
        Assert.Equal(s10 * 0.2f, auto.GetAttack(), 4);
        // At 25 s the factor stops at attack_f_max, 0.3, and HP stays the plain level-10 spec
        // although cow mode is on.
        EngineLoop.RunFrame(20f);
        Assert.Equal(s10 * 0.3f, auto.GetAttack(), 4);
        Assert.Equal(s10, auto.GetHP());
    }

    static FieldItem Item(K in_kind) {
        var fi = new GameObject(in_kind.ToString()).AddComponent<FieldItem>();
        fi.item_kind = in_kind;
        return fi;
    }

    /// <summary>
    /// Dice is the chance of the entry. Quantity is an optional range, and with no quantity the
    /// count is 1 in the cases below.
    /// </summary>
    static ZGunDropper.DROP_INFO Drop(int in_dice, FieldItem in_item, params int[] in_quantity) {
        return new ZGunDropper.DROP_INFO { dice = in_dice, drop_item = in_item, quantity = in_quantity };
    }

    /// <summary>
    /// Builds a dropper with an XP drop, a weighted list (rocket at 0, coin at 100) and per-entry
    /// rolls (pistol 100, shotgun 0, a null item 100, gems 2–3), then seeds Random with 1. It lists
    /// every drop, plus one more GetDropNext to show that the end gives null with count 0.
    /// </summary>
    static List<string> Roll<T>(int in_target_level = 0) where T : ZGunDropper {
        var d = new GameObject("Enemy").AddComponent<T>();
        FieldItem coin = Item(K.COIN);
        // In cow mode the coin drop becomes the machine gun. The XP drop's cow_mode_item is set to
        // gems, yet the expected lists keep XP.
        coin.cow_mode_item = Item(K.WEAPON_MACHINE_GUN);
        d.drop_xp = Drop(100, Item(K.XP), 10, 11);
        d.drop_xp.drop_item.cow_mode_item = Item(K.GEM);
        d.drop_info = new[] { Drop(0, Item(K.WEAPON_ROCKET)), Drop(100, coin, 10, 11) };
        d.each_drop_info = new[] { Drop(100, Item(K.WEAPON_PISTOL)), Drop(0, Item(K.WEAPON_SHOT_GUN)), Drop(100, null), Drop(100, Item(K.GEM), 2, 3) };
        (d as AutoZGunDropper)?.SetTargetLevel(in_target_level);
        d.init();
        Random.InitState(1);
        var got = new List<string>();
        int n;
        for (FieldItem fi = d.GetDropFirst(out n); fi != null; fi = d.GetDropNext(out n)) { got.Add(fi.item_kind + " " + n); }
        got.Add(d.GetDropNext(out n) == null ? "end " + n : "more");
        return got;
    }

    [Fact]
    public void Drops_ComeInOrderXpPickEachThenNull() {
        Save(0, 0, 0);
        // Order: XP, then the weighted pick, then each-drop entries in array order. Dice 0 never
        // drops, the null entry adds nothing, and counts are the lower end of each range (10, 2).
        Assert.Equal(new[] { "XP 10", "COIN 10", "WEAPON_PISTOL 1", "GEM 2", "end 0" }, Roll<ZGunDropper>());
        UserDataManager.Instance.SaveDiskStageInfo(ZGunSector.KIND.BEGIN_00, 0, true);
        // In cow mode the coin becomes WEAPON_MACHINE_GUN with the coin's count of 10, while XP
        // stays XP.
        Assert.Equal(new[] { "XP 10", "WEAPON_MACHINE_GUN 10", "WEAPON_PISTOL 1", "GEM 2", "end 0" }, Roll<ZGunDropper>());
    }

    [Fact]
    public void Drops_AutoDropperAddsItsBandBonusToCoinsAndXp() {
        Save(0, 0, 0);
        // At target level 20 the auto dropper adds 4 to XP (10 → 14) and 10 to coins (10 → 20),
        // and the other drops are unchanged.
        Assert.Equal(new[] { "XP 14", "COIN 20", "WEAPON_PISTOL 1", "GEM 2", "end 0" }, Roll<AutoZGunDropper>(20));
    }

    [Fact]
    public void Drops_EmptyXpRangeDropsOne_AnEntryRollingNoQuantityLeavesTheRestToRoll() {
        Save(0, 0, 0);
        var d = new GameObject("Enemy").AddComponent<ZGunDropper>();
        // XP with no quantity drops one.
        d.drop_xp = Drop(100, Item(K.XP));
        // The coin range 0–1 yields no coins, so that entry is skipped and the gem entry comes
        // next with 2.
        d.each_drop_info = new[] { Drop(100, Item(K.COIN), 0, 1), Drop(100, Item(K.GEM), 2, 3) };
        d.init();
        int n;
        Assert.Equal(K.XP, d.GetDropFirst(out n).item_kind);
        Assert.Equal(1, n);
        Assert.Equal(K.GEM, d.GetDropNext(out n).item_kind);
        Assert.Equal(2, n);
    }

    [Fact]
    public void Drops_WeightedPickFollowsTheDice() {
        Save(0, 0, 0);
        var d = new GameObject("Enemy").AddComponent<ZGunDropper>();
        d.drop_xp = Drop(100, null);
        // Dice of 30 and 60 out of 100 leave 10 for no drop. With the XP drop's item null,
        // GetDropFirst gives the weighted pick or null.
        d.drop_info = new[] { Drop(30, Item(K.COIN)), Drop(60, Item(K.GEM)) };
        d.init();
        Random.InitState(7);
        int[] count = new int[3];
        int n;
        for (int i = 0; i < 1000; i++) {
            FieldItem fi = d.GetDropFirst(out n);
            // Counts by the kind's number, so COIN and GEM must be 0 and 1, and slot 2 counts
            // null.
            count[fi == null ? 2 : (int)fi.item_kind]++;
        }
        // 1000 seeded draws are expected near 300, 600 and 100.
        Assert.InRange(count[0], 250, 350);
        Assert.InRange(count[1], 550, 650);
        Assert.InRange(count[2], 70, 130);
    }

    [Fact]
    public void Init_LoadsHoldingsAndTheSceneNamePicksTheSector() {
        Save(40, 0, 0);
        DontDestroyRes res = Build();
        // From a fresh save the pistol is equipped.
        Assert.Equal(K.WEAPON_PISTOL, res.equipped_weapon_item.kind);
        var rocket = new ZGunItem(K.WEAPON_ROCKET, 1);
        res.my_inven.Add(rocket);
        res.equipped_weapon_item = rocket;
        // Saves the inventory with the rocket equipped, plus BEGIN_01 stage 3 with false.
        UserDataManager.Instance.SaveDiskInven();
        UserDataManager.Instance.SaveDiskStageInfo(ZGunSector.KIND.BEGIN_01, 3, false);

        res = Build();
        // With the scene named Title, the sector is expected to be the saved one, BEGIN_01.
        res.sector_manager.setCurrentStageBySceneName("Title");
        Assert.Equal(ZGunSector.KIND.BEGIN_01, res.sector_manager.current_sector);
        Assert.Equal(40, DontDestroyRes.MY_XP.quantity);
        // After the reload, the equipped weapon must be the very inventory entry at index 0, the
        // rocket, not a separate copy.
        Assert.Same(res.my_inven[0], res.equipped_weapon_item);
        Assert.Equal(K.WEAPON_ROCKET, res.equipped_weapon_item.kind);
    }
}
