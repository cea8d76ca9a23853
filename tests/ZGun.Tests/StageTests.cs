/*
 * Drives the stage that StageScene.Build returns through EngineLoop frames of a fixed
 * one-sixtieth-second step. The tests check the boot roots, the parts and weapon attached to the
 * character, animator values for each move, weapon swaps, shots, reloads and the copying of pivot
 * poses. Each test starts from a reset engine loop and emptied PlayerPrefs. Console output goes
 * into a StringWriter so the shot lines can be searched. The constructor and Dispose pair redirect
 * Console.Out and then restore it, so even a failing test gives the console back.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The boot and the character, run through the example's stage as the engine would hold it.
/// </summary>
public class StageTests : IDisposable
{
    /// <summary>
    /// Every RunFrame call in these tests uses this fixed step, so timed checks count in sixtieths
    /// of a second.
    /// </summary>
    const float F = 1f / 60f;
    /// <summary>
    /// Collects everything written to the console during one test, so shot tests can search it for
    /// the logged shot lines.
    /// </summary>
    readonly StringWriter _log = new StringWriter();
    /// <summary>
    /// The console writer in place before redirection, kept so Dispose can put it back.
    /// </summary>
    readonly TextWriter _out = Console.Out;

    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets a reset loop, no saved prefs
    /// and an empty log buffer.
    /// </summary>
    public StageTests()
    {
        // Clears the engine state so roots and singletons from an earlier test are not reused.
        EngineLoop.Reset();
        // Removes saved values such as TUTORIAL_STEP so one test's prefs do not leak into the
        // next.
        PlayerPrefs.DeleteAll();
        Console.SetOut(_log);
    }

    public void Dispose()
    {
        // Without this, later output would keep going into a buffer that nothing reads.
        Console.SetOut(_out);
    }

    /// <summary>
    /// Runs fixed steps until the summed time reaches in_seconds. Float rounding can leave the sum
    /// just under the bound, so 0.05 seconds takes three steps, or four.
    /// </summary>
    static void Frames(float in_seconds)
    {
        for (float t = 0f; t < in_seconds; t += F) {
            EngineLoop.RunFrame(F);
        }
    }

    [Fact]
    public void Boot_CreatesTheRootsOnce_ResetsWeaponsOnEveryLoad()
    {
        // Set before the scene is built, so the tutorial manager reports step 3 once the boot has
        // run.
        PlayerPrefs.SetInt("TUTORIAL_STEP", 3);
        StageScene scene = StageScene.Build("BEGIN_01");
        // The roots are read only after one frame has run.
        EngineLoop.RunFrame(F);

        DontDestroyRes res = DontDestroyRes.Instance;
        GunEffectManager effects = GunEffectManager.Instance;
        AiManager ai = AiManager.Instance;
        Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(ZGunUI)));
        Assert.Equal(ZGunSector.KIND.BEGIN_01, res.sector_manager.current_sector);
        Assert.Equal(3, res.tutorial_manager.tutorial_step);
        Assert.Equal(5, EnvInfo.Instance.GetLayer(1));
        Assert.Same(res.skill_arrs[0], DontDestroyRes.Skill_HP);
        Assert.False(effects.GetComponentsInChildren<DamageEffect>(true)[0].gameObject.activeSelf);
        Assert.False(ai.GetComponentsInChildren<DIE_TO_PARTICLE>(true)[0].enabled);

        // A weapon still registered in WeaponManager from before must be destroyed by
        // scene.init.load, while the three roots stay the same instances.
        var old_weapon = new GameObject("left over").AddComponent<HpsWeaponPistol>();
        WeaponManager.Instance.weapons.Add(old_weapon);
        scene.init.load();

        // Uses == rather than Assert.Null, because a destroyed Unity object compares equal to null
        // while the C# reference is still set.
        Assert.True(old_weapon == null);
        Assert.Same(res, DontDestroyRes.Instance);
        Assert.Same(effects, GunEffectManager.Instance);
        Assert.Same(ai, AiManager.Instance);
    }

    [Fact]
    public void Awake_AttachesTheTestPartsAndTheMossbugRifle()
    {
        HpsCh ch = StageScene.Build("BEGIN_00").ch;

        // The pivot found on the rig links through connect_link to the attached part, whose
        // attacked_hps must sit under that part's transform.
        HpsParts leg = ch.lowbody.searchPartsPivot(HpsParts.KIND.L_LEG).connect_link;
        Assert.Equal("TEST_LEG_L", leg.attacked_hps.part_tag);
        Assert.Same(leg.transform, leg.attacked_hps.transform.parent);
        HpsParts hand = ch.arm.searchPartsPivot(HpsParts.KIND.R_HAND).connect_link;
        Assert.Equal("TEST_HAND_R", hand.attacked_hps.part_tag);

        // The right weapon pivot's linked part holds the weapon. A MOSSBUG rifle selects the
        // ASSULT_RIFLE_0 rig, hides arm 0 and sets Draw.
        var weapon = (HpsWeapon)ch.arm.weapon_pivot_right.connect_link.attacked_hps;
        Assert.Equal("MOSSBUG", weapon.weapon_tag);
        Assert.Equal(HpsArms.ANI_KIND.ASSULT_RIFLE_0, ch.arm.cur_arm.ani_kind);
        Assert.True(ch.arm.cur_arm.gameObject.activeSelf);
        Assert.False(ch.arm.arms[0].gameObject.activeSelf);
        Assert.True(ch.arm.cur_arm.ani.GetBool("Draw"));
        // The legs' animator runs in the physics step while the character is alive, and setToDie
        // below switches it to Normal.
        Assert.Equal(AnimatorUpdateMode.AnimatePhysics, ch.lowbody.ani.updateMode);
    }

    [Fact]
    public void Moves_SetTheAnimatorValues_ShotHoldKeepsTheArmFromRunning()
    {
        HpsCh ch = StageScene.Build("BEGIN_00").ch;
        Animator low = ch.lowbody.ani;

        ch.setToWalk();
        Assert.True(low.GetBool("Walk"));
        ch.setToBackWalk();
        Assert.True(low.GetBool("Walk Backwards") && !low.GetBool("Walk"));
        // A shot with a 0.5 s hold keeps the arm's Run float at 0 even while the legs run. After
        // 0.6 s of frames the hold has passed, and setToRun gives the arm 0.5.
        ch.shotNow(0.5f);
        ch.setToRun();
        Assert.True(low.GetBool("Run") && !low.GetBool("Walk Backwards"));
        Assert.Equal(0f, ch.arm.cur_arm.ani.GetFloat("Run"));
        Frames(0.6f);
        ch.setToRun();
        Assert.Equal(0.5f, ch.arm.cur_arm.ani.GetFloat("Run"));
        ch.setToIdle();
        Assert.False(low.GetBool("Run"));
        Assert.Equal(0f, ch.arm.cur_arm.ani.GetFloat("Run"));
        ch.setToDie();
        Assert.Equal(AnimatorUpdateMode.Normal, low.updateMode);
        Assert.Equal(AnimatorCullingMode.CullUpdateTransforms, low.cullingMode);
    }

    [Fact]
    public void WeaponChange_DestroysTheOldWeapon_ShowsTheNewRig()
    {
        HpsCh ch = StageScene.Build("BEGIN_00").ch;
        var old_weapon = ch.arm.weapon_pivot_right.connect_link.attacked_hps;
        var pistol = new GameObject("pistol").AddComponent<HpsWeaponPistol>();
        pistol.ani_type = HpsWeapon.ANI_TYPE.PISTOL;

        // Attaching returns true. The pistol's ANI_TYPE PISTOL selects the PISTOL rig, and the
        // rifle rig is hidden.
        Assert.True(ch.attachHpsWeaponToRightHand(pistol));

        Assert.True(old_weapon == null);
        Assert.Equal(HpsArms.ANI_KIND.PISTOL, ch.arm.cur_arm.ani_kind);
        Assert.Same(pistol, ch.arm.weapon_pivot_right.connect_link.attacked_hps);
        Assert.False(ch.arm.arms[(int)HpsArms.ANI_KIND.ASSULT_RIFLE_0].gameObject.activeSelf);
    }

    [Fact]
    public void Shot_RestartsFireFlashesCallsBack_DropsACasing_LightOnlyWhenUsed()
    {
        HpsCh ch = StageScene.Build("BEGIN_00").ch;
        EngineLoop.RunFrame(F);
        HpsArmParts rig = ch.arm.cur_arm;
        var weapon = (HpsWeapon)ch.arm.weapon_pivot_right.connect_link.attacked_hps;

        ch.shotNow(2f);

        // playedState and playedTime record the last Play call, and a time of 0 means Fire
        // restarted from its beginning.
        Assert.Equal("Fire", rig.ani.playedState);
        Assert.Equal(0f, rig.ani.playedTime);
        Assert.True(rig.Components.frontMuzzle.GetComponent<SpriteRenderer>().enabled);
        Assert.True(rig.Components.smokeParticles.isPlaying);
        string log = _log.ToString();
        // The expected line is built from the shot point's own position and forward, so it holds
        // wherever the rig sits.
        Assert.Contains("Shot : ASSULT_RIFLE_0 , " + rig.shot_coord_go.transform.position + ", dir: " + rig.shot_coord_go.transform.forward, log);
        // A second logged line carries the weapon tag.
        Assert.Contains("> 0, MOSSBUG", log);
        var casing = (CasingScript)UnityEngine.Object.FindObjectOfType(typeof(CasingScript));
        // The casing is spawned without a parent at the weapon's casing start point.
        Assert.Null(casing.transform.parent);
        Assert.True((casing.transform.position - weapon.casing_start_coord.transform.position).magnitude < 1e-4f);

        // After 0.05 s of frames both the muzzle sprite and the light are off again.
        Frames(0.05f);
        Assert.False(rig.Components.frontMuzzle.GetComponent<SpriteRenderer>().enabled);
        Assert.False(rig.Components.lightFlash.enabled);

        // With useLightFlash turned off, a new shot must leave the light disabled.
        rig.Components.useLightFlash = false;
        ch.shotNow(2f);
        Assert.False(rig.Components.lightFlash.enabled);
    }

    [Fact]
    public void Reload_TimeSetsTheAnimatorSpeedFromEachRigsReloadClips_ShotSetsItBack()
    {
        HpsCh ch = StageScene.Build("BEGIN_00").ch;

        ch.reloadMagzine(1.8f);

        // The expected speed is the total reload clip length over the requested time: (1.5 + 2.1)
        // / 1.8 = 2.
        Assert.Equal((1.5f + 2.1f) / 1.8f, ch.arm.cur_arm.ani.speed, 4);
        Assert.Equal("Reload", ch.arm.cur_arm.ani.playedState);
        // Firing puts the animator speed back to 1.
        ch.shotNow(2f);
        Assert.Equal(1f, ch.arm.cur_arm.ani.speed);

        ch.arm.setCurArmAni(HpsArms.ANI_KIND.PISTOL);
        // A controller with a single 0.9 s Reload clip gives 0.9 / 1.8 = 0.5, which shows the
        // speed follows the current rig's own clips.
        ch.arm.cur_arm.ani.runtimeAnimatorController = new RuntimeAnimatorController {
            animationClips = new[] { new AnimationClip { name = "Reload", length = 0.9f } }
        };
        ch.reloadMagzine(1.8f);
        Assert.Equal(0.5f, ch.arm.cur_arm.ani.speed, 4);
    }

    [Fact]
    public void EachFrame_CopiesPivotPoses_AddsTheSpineTwist()
    {
        HpsCh ch = StageScene.Build("BEGIN_00").ch;
        HpsParts foot = ch.lowbody.searchPartsPivot(HpsParts.KIND.R_FOOT);
        HpsParts spine = ch.lowbody.searchPartsPivot(HpsParts.KIND.SPINE);
        foot.transform.position = new Vector3(1f, 0.2f, -0.5f);
        spine.transform.localEulerAngles = new Vector3(0f, 10f, 0f);
        // The spine twist is added on top of the pivot's own angle, so 10 + 20 gives a yaw of 30
        // degrees on the linked part.
        ch.setSpineRot(0f, 20f, 0f);

        EngineLoop.RunFrame(F);
        EngineLoop.RunFrame(F);

        // The linked foot must end up at the pivot's world position after the two frames.
        Assert.True((foot.connect_link.transform.position - foot.transform.position).magnitude < 1e-4f);
        Assert.Equal(30f, spine.connect_link.transform.eulerAngles.y, 2);
    }

    [Fact]
    public void TestDriver_StepsThroughTheMoves_FollowsTheMouse()
    {
        HpsCh ch = StageScene.Build("BEGIN_00").ch;
        Animator low = ch.lowbody.ani;
        // Holding the left button for one frame makes the driver shoot.
        Input.SetMouseButton(0, true);
        EngineLoop.RunFrame(F);
        Input.SetMouseButton(0, false);
        Assert.Contains("Shot : ASSULT_RIFLE_0", _log.ToString());

        // After about two seconds the driver is walking. The right button then starts a reload,
        // and each further two seconds steps to walking backwards, to running, and then to neither
        // running nor walking.
        Frames(2.05f);
        Assert.True(low.GetBool("Walk"));
        Input.SetMouseButton(1, true);
        EngineLoop.RunFrame(F);
        Assert.Equal("Reload", ch.arm.cur_arm.ani.playedState);
        Input.SetMouseButton(1, false);
        Frames(2f);
        Assert.True(low.GetBool("Walk Backwards"));
        Frames(2f);
        Assert.True(low.GetBool("Run"));
        Frames(2f);
        Assert.False(low.GetBool("Run") || low.GetBool("Walk"));
    }
}
