/*
 * Build loads the scene by name and then creates two inactive roots. Prefabs stays off and holds
 * the templates that ZGunInit is given; Stage holds ZGunInit, GameControl and the character. Each
 * Build* helper returns the root component of a template tree, nests named children through Go and
 * Add, and fills serialized fields the way the inspector would. Stage is switched on last, after
 * every reference is set, and the built scene is returned so the caller can reach the init, the
 * character and the clock.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Builds what the stage scene and its prefabs hold, as the editor would: prefab templates under an
/// inactive object, the scene under another one that is switched on once it is wired.
/// </summary>
public class StageScene
{
    /// <summary>
    /// Root of the templates; Build leaves it inactive.
    /// </summary>
    public GameObject prefabs;
    /// <summary>
    /// Root of the live objects; switched on at the end of Build.
    /// </summary>
    public GameObject stage;
    /// <summary>
    /// References kept for the caller; init, ch and game_control all sit under stage.
    /// </summary>
    public ZGunInit init;
    public HpsCh ch;
    public GameControl game_control;

    /// <summary>
    /// in_scene_name goes to SceneManager.LoadScene before any object is created. Program passes
    /// the sector kind's enum name, such as BEGIN_00.
    /// </summary>
    public static StageScene Build(string in_scene_name)
    {
        SceneManager.LoadScene(in_scene_name);
        var scene = new StageScene();
        scene.prefabs = new GameObject("Prefabs");
        // Switched off first, so every template added under it is inactive in the hierarchy.
        scene.prefabs.SetActive(false);
        scene.stage = new GameObject("Stage");
        // Stage also stays off while it is wired, and is switched on only once everything below is
        // set.
        scene.stage.SetActive(false);

        // ZGunInit sits under Stage, while its prefab fields point at templates under Prefabs
        // rather than at live objects.
        scene.init = Add<ZGunInit>("ZGunInit", scene.stage.transform);
        scene.init.prefab_ui_stage = Add<ZGunUI>("UI Stage", scene.prefabs.transform);
        scene.init.prefab_res = BuildRes(scene.prefabs.transform);
        scene.init.gun_eff_manager_prefab = BuildEffects(scene.prefabs.transform);
        scene.init.ai_manager_prefab = BuildAi(scene.prefabs.transform);
        scene.game_control = Add<GameControl>("GameControl", scene.stage.transform);
        // Stage length read by GameControl. If each frame's delta is 1/60 s, 600 frames make 10 s,
        // so pass_time_normalize ends at 10 / 60 ≈ 0.17; it reaches 1 only after 3600 frames.
        scene.game_control.stage_time = 60f;
        // The character goes under Stage, but it also takes the Prefabs root, because its part,
        // rifle and casing templates are stored there.
        scene.ch = BuildCharacter(scene.stage.transform, scene.prefabs.transform);

        // Switched on only now, after every field above is set.
        scene.stage.SetActive(true);
        return scene;
    }

    /// <summary>
    /// Every object in the scene is made through this helper: a new named object hung under
    /// in_parent.
    /// </summary>
    static GameObject Go(string in_name, Transform in_parent)
    {
        var go = new GameObject(in_name);
        go.transform.parent = in_parent;
        return go;
    }

    /// <summary>
    /// Go plus one component of type T; callers reach the object through the returned component's
    /// gameObject.
    /// </summary>
    static T Add<T>(string in_name, Transform in_parent) where T : Component
    {
        return Go(in_name, in_parent).AddComponent<T>();
    }

    /// <summary>
    /// Every resource component lands on the one DontDestroyRes object, so they all share its
    /// lifetime.
    /// </summary>
    public static DontDestroyRes BuildRes(Transform in_prefabs)
    {
        var res = Add<DontDestroyRes>("DontDestroyRes", in_prefabs);
        GameObject go = res.gameObject;
        res.xp_info = go.AddComponent<ZGunXP>();
        // Gem cost table with two rows: num 0 from level 0, and num 5 from level 9.
        res.xp_info.cost_gem = new ZGunXP.CostInfo[] {
            new ZGunXP.CostInfo { num = 0, from_level = 0 },
            new ZGunXP.CostInfo { num = 5, from_level = 9 },
        };
        var speed = go.AddComponent<ZGunSkill_SPEED>();
        speed.stop_speed = 1f; speed.walk_min = 1.5f; speed.walk_max = 3f; speed.run_min = 4f; speed.run_max = 6f;
        // The slot order is HP, Reload, Speed, Weapon. DontDestroyRes.Init finds the HP skill by
        // its kind, not by its slot.
        res.skill_arrs = new ZGunSkill[] {
            go.AddComponent<ZGunSkill_HP>(), go.AddComponent<ZGunSkill_RELOAD>(), speed, go.AddComponent<ZGunSkill_WEAPON>(),
        };
        // Names are matched to skill_arrs by index and the loop runs over names, so both arrays
        // must keep the same length and order; an extra name would index past skill_arrs.
        string[] names = { "HP", "Reload", "Speed", "Weapon" };
        for (int i = 0; i < names.Length; i++) {
            res.skill_arrs[i].skill_name = names[i];
        }
        res.sector_manager = go.AddComponent<ZGunSectorManager>();
        res.tutorial_manager = go.AddComponent<ZGunTutorialManager>();
        return res;
    }

    /// <summary>
    /// Builds two popup templates under the manager, where GunEffectManager.init finds them with
    /// GetComponentsInChildren, inactive ones included.
    /// </summary>
    static GunEffectManager BuildEffects(Transform in_prefabs)
    {
        var manager = Add<GunEffectManager>("GunEffectManager", in_prefabs);
        var number = Add<DamageEffect>("DamageNumber", manager.transform);
        number.text_line = number.gameObject.AddComponent<TextMesh>();
        number.gameObject.AddComponent<MeshRenderer>();
        number.enlarge_tick = 0.2f; number.vib_count = 2; number.vib_tick = 0.4f; number.up_speed = 1f; number.up_tick = 0.5f;

        var label = Add<DamageEffectEx>("Label", manager.transform);
        // Label hierarchy: Pivot holds Icon, Pannel and Title, and Background sits under Pannel.
        label.pivot = Go("Pivot", label.transform).transform;
        label.pivot_icon = Go("Icon", label.pivot).transform;
        label.go_pannel = Go("Pannel", label.pivot);
        label.title_text = Add<TextMesh>("Title", label.pivot);
        label.title_text.gameObject.AddComponent<MeshRenderer>();
        label.title_tint = Add<TintedAlphaBlend>("Background", label.go_pannel.transform);
        // The background's material carries the _TintColor property that TintedAlphaBlend reads
        // and writes while it fades.
        label.title_tint.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material("_TintColor");
        return manager;
    }

    /// <summary>
    /// The enemy template sits under the AiManager so that AiManager.init reaches its dropper,
    /// death scatter and flash through GetComponentsInChildren.
    /// </summary>
    static AiManager BuildAi(Transform in_prefabs)
    {
        var manager = Add<AiManager>("AiManager", in_prefabs);
        var enemy = Add<ZGunDropper>("Enemy", manager.transform);
        // The XP pick-up template goes under the Prefabs root, not under the enemy, and the next
        // line tags it as KIND.XP.
        enemy.drop_xp = new ZGunDropper.DROP_INFO { dice = 100, drop_item = Add<FieldItem>("XP", in_prefabs), quantity = new int[] { 10, 20 } };
        enemy.drop_xp.drop_item.item_kind = ZGunItem.KIND.XP;
        // The other two drop tables are empty arrays, not null.
        enemy.drop_info = new ZGunDropper.DROP_INFO[0];
        enemy.each_drop_info = new ZGunDropper.DROP_INFO[0];
        enemy.gameObject.AddComponent<StageLevelInfo>();

        var die = enemy.gameObject.AddComponent<DIE_TO_PARTICLE>();
        die.pivot_arr = new GameObject[3];
        // Three scatter pieces placed up and across: i = 0 gives (-0.2, 0.5, 0), i = 1 gives (0,
        // 0.9, 0) and i = 2 gives (0.2, 1.3, 0). AiManager.init stores these local poses right
        // after init.
        for (int i = 0; i < die.pivot_arr.Length; i++) {
            die.pivot_arr[i] = Add<MeshRenderer>("Piece" + i, enemy.transform).gameObject;
            die.pivot_arr[i].GetComponent<MeshRenderer>().sharedMaterial = new Material("_Color", "_EmissionColor");
            die.pivot_arr[i].transform.localPosition = new Vector3(0.2f * (i - 1), 0.5f + 0.4f * i, 0f);
        }
        enemy.gameObject.AddComponent<FlashOutEffect>();
        return manager;
    }

    /// <summary>
    /// Adds a body part object with its kind and the attack part it reports.
    /// </summary>
    static HpsParts Part(string in_name, Transform in_parent, HpsParts.KIND in_kind, HpsParts.ATTACK_PART in_attach)
    {
        var part = Add<HpsParts>(in_name, in_parent);
        part.kind = in_kind;
        part.attach_part = in_attach;
        return part;
    }

    /// <summary>
    /// The kind tables fix the order of the part arrays built below: LOW_KINDS holds six, UP_KINDS
    /// four and ARM_KINDS six.
    /// </summary>
    static readonly HpsParts.KIND[] LOW_KINDS = {
        HpsParts.KIND.L_LEG, HpsParts.KIND.L_LEG_LOW, HpsParts.KIND.L_FOOT,
        HpsParts.KIND.R_LEG, HpsParts.KIND.R_LEG_LOW, HpsParts.KIND.R_FOOT,
    };
    static readonly HpsParts.KIND[] UP_KINDS = { HpsParts.KIND.PELVIS, HpsParts.KIND.SPINE, HpsParts.KIND.NECK, HpsParts.KIND.HEAD };
    static readonly HpsParts.KIND[] ARM_KINDS = {
        HpsParts.KIND.L_ARM, HpsParts.KIND.L_ARM_LOW, HpsParts.KIND.L_HAND,
        HpsParts.KIND.R_ARM, HpsParts.KIND.R_ARM_LOW, HpsParts.KIND.R_HAND,
    };
    /// <summary>
    /// TEST_TAGS and TEST_KINDS are read in pairs by index, and both hold fifteen entries; indexes
    /// 6 to 11 are the arms.
    /// </summary>
    static readonly string[] TEST_TAGS = {
        "TEST_LEG_L", "TEST_LOWLEG_L", "TEST_FOOT_L", "TEST_LEG_R", "TEST_LOWLEG_R", "TEST_FOOT_R",
        "TEST_ARM_L", "TEST_LOW_ARM_L", "TEST_HAND_L", "TEST_ARM_R", "TEST_LOW_ARM_R", "TEST_HAND_R",
        "TEST_HEAD", "TEST_NECK", "TEST_SPINE",
    };
    static readonly HpsParts.KIND[] TEST_KINDS = {
        HpsParts.KIND.L_LEG, HpsParts.KIND.L_LEG_LOW, HpsParts.KIND.L_FOOT, HpsParts.KIND.R_LEG, HpsParts.KIND.R_LEG_LOW, HpsParts.KIND.R_FOOT,
        HpsParts.KIND.L_ARM, HpsParts.KIND.L_ARM_LOW, HpsParts.KIND.L_HAND, HpsParts.KIND.R_ARM, HpsParts.KIND.R_ARM_LOW, HpsParts.KIND.R_HAND,
        HpsParts.KIND.HEAD, HpsParts.KIND.NECK, HpsParts.KIND.SPINE,
    };

    /// <summary>
    /// Builds lowbody pivots, one arm rig per animation kind, a set of attach points, two nested
    /// body objects, part templates and a weapon manager holding one rifle.
    /// </summary>
    public static HpsCh BuildCharacter(Transform in_stage, Transform in_prefabs)
    {
        var ch = Add<HpsCh>("Character", in_stage);
        var list = ch.gameObject.AddComponent<HpsPartsList>();

        // One controller with four clips is shared by every arm rig. AniUtil.getAllClipFullTime
        // matches names without case, so the word "reload" finds both reload clips.
        var controller = new RuntimeAnimatorController();
        controller.animationClips = new AnimationClip[] {
            new AnimationClip { name = "Fire", length = 0.3f },
            new AnimationClip { name = "Reload Ammo Left", length = 1.5f },
            new AnimationClip { name = "Reload Out Of Ammo", length = 2.1f },
            new AnimationClip { name = "Draw", length = 0.5f },
        };

        ch.lowbody = Add<HpsLowbody>("LowBody", ch.transform);
        ch.lowbody.ani = ch.lowbody.gameObject.AddComponent<Animator>();
        var low_parts = new System.Collections.Generic.List<HpsParts>();
        foreach (var kind in LOW_KINDS) {
            low_parts.Add(Part("Pivot " + kind, ch.lowbody.transform, kind, HpsParts.ATTACK_PART.LOWBODY));
        }
        // The upper body kinds follow the six leg kinds, so PELVIS is index 6, SPINE 7, NECK 8 and
        // HEAD 9.
        foreach (var kind in UP_KINDS) {
            low_parts.Add(Part("Pivot " + kind, ch.lowbody.transform, kind, HpsParts.ATTACK_PART.UPBODY));
        }
        ch.lowbody.parts = low_parts.ToArray();
        // Index 7 is the SPINE pivot, raised to 1.2. Reordering LOW_KINDS or UP_KINDS changes
        // which part this line moves.
        low_parts[7].transform.localPosition = new Vector3(0f, 1.2f, 0f);

        ch.arm = Add<HpsArms>("Arms", ch.transform);
        // One rig for each index from 0 up to ANI_KIND.MAX, with the index cast to the kind.
        ch.arm.arms = new HpsArmParts[(int)HpsArms.ANI_KIND.MAX];
        for (int i = 0; i < ch.arm.arms.Length; i++) {
            ch.arm.arms[i] = BuildRig((HpsArms.ANI_KIND)i, ch.arm.transform, controller);
        }

        ch.attach_root = Go("AttachRoot", ch.transform);
        var attach = new System.Collections.Generic.List<HpsParts>();
        // Seventeen attach points in all: six leg parts, four upper body parts, six arm parts and
        // the right weapon, each with attack part UNKNOWN.
        foreach (var kind in LOW_KINDS) { attach.Add(Part("VX " + kind, ch.attach_root.transform, kind, HpsParts.ATTACK_PART.UNKNOWN)); }
        foreach (var kind in UP_KINDS) { attach.Add(Part("VX " + kind, ch.attach_root.transform, kind, HpsParts.ATTACK_PART.UNKNOWN)); }
        foreach (var kind in ARM_KINDS) { attach.Add(Part("VX " + kind, ch.attach_root.transform, kind, HpsParts.ATTACK_PART.UNKNOWN)); }
        attach.Add(Part("VX " + HpsParts.KIND.R_WEAPON, ch.attach_root.transform, HpsParts.KIND.R_WEAPON, HpsParts.ATTACK_PART.UNKNOWN));
        ch.attach_parts = attach.ToArray();

        ch.body_default_vx = Go("BodyDefaultVX", ch.transform);
        // BodyForAniVX is nested under BodyDefaultVX, so it moves with it.
        ch.body_for_ani_vx = Go("BodyForAniVX", ch.body_default_vx.transform);

        // Part templates go under Prefabs/Parts and stay inactive along with that root.
        var templates = Go("Parts", in_prefabs).transform;
        list.part_list = new HpsParts[TEST_TAGS.Length];
        for (int i = 0; i < TEST_TAGS.Length; i++) {
            // Indexes 6 to 11 are the arm tags and get ARM; every other index, head, neck and
            // spine included, gets LOWBODY.
            bool is_arm = i >= 6 && i < 12;
            list.part_list[i] = Part(TEST_TAGS[i], templates, TEST_KINDS[i], is_arm ? HpsParts.ATTACK_PART.ARM : HpsParts.ATTACK_PART.LOWBODY);
            // The tag is the same string as the object's name.
            list.part_list[i].part_tag = TEST_TAGS[i];
        }

        ch.weapon_manager = Add<HpsWeponManager>("WeaponInfos", ch.transform);
        // The rifle template lives under Prefabs; the weapon manager only holds a reference to it.
        var rifle = Add<HpsWeaponAssultRifle>("MOSSBUG", in_prefabs);
        rifle.weapon_tag = " MOSSBUG ";
        rifle.kind = HpsParts.KIND.R_WEAPON;
        rifle.ani_type = HpsWeapon.ANI_TYPE.ASSULT_RIFLE;
        // The casing template is another child of Prefabs; casing_start_coord sits 0.1 up and 0.2
        // forward on the rifle.
        rifle.bullet_casing = Add<CasingScript>("Casing", in_prefabs);
        rifle.casing_start_coord = Go("CasingStart", rifle.transform);
        rifle.casing_start_coord.transform.localPosition = new Vector3(0f, 0.1f, 0.2f);
        ch.weapon_manager.weapon_infos = new HpsWeapon[] { rifle };
        return ch;
    }

    /// <summary>
    /// Each rig gets its own Animator on the shared controller, six arm pivots plus a weapon pivot,
    /// and muzzle effects hung on the weapon.
    /// </summary>
    static HpsArmParts BuildRig(HpsArms.ANI_KIND in_kind, Transform in_arms, RuntimeAnimatorController in_controller)
    {
        var rig = Add<HpsArmParts>("Rig " + in_kind, in_arms);
        rig.ani_kind = in_kind;
        rig.ani = rig.gameObject.AddComponent<Animator>();
        rig.ani.runtimeAnimatorController = in_controller;
        var parts = new System.Collections.Generic.List<HpsParts>();
        foreach (var kind in ARM_KINDS) {
            parts.Add(Part("Pivot " + kind, rig.transform, kind, HpsParts.ATTACK_PART.ARM));
        }
        HpsParts weapon = Part("Pivot R_WEAPON", rig.transform, HpsParts.KIND.R_WEAPON, HpsParts.ATTACK_PART.WEAPON);
        weapon.transform.localPosition = new Vector3(0.3f, 1.4f, 0.2f);
        parts.Add(weapon);
        rig.parts = parts.ToArray();
        rig.shot_coord_go = Go("ShotCoord", weapon.transform);
        // The shot point is 0.6 ahead of the weapon pivot, which keeps the default rotation and
        // scale, so it lands at (0.3, 1.4, 0.8) in rig space.
        rig.shot_coord_go.transform.localPosition = new Vector3(0f, 0f, 0.6f);
        rig.body_for_ani = Go("BodyForAni", rig.transform);
        rig.body_spine = Go("BodySpine", rig.transform);

        // All muzzle parts hang under the weapon pivot so they follow it, and two side sprites are
        // given for the flash.
        rig.Components = new HpsArmParts.components();
        rig.Components.use_this_commponents = true;
        rig.Components.useMuzzleflash = true;
        rig.Components.useLightFlash = true;
        rig.Components.playSmoke = true;
        rig.Components.sideMuzzle = Add<SpriteRenderer>("SideMuzzle", weapon.transform).gameObject;
        rig.Components.topMuzzle = Add<SpriteRenderer>("TopMuzzle", weapon.transform).gameObject;
        rig.Components.frontMuzzle = Add<SpriteRenderer>("FrontMuzzle", weapon.transform).gameObject;
        rig.Components.muzzleflashSideSprites = new Sprite[] { new Sprite { name = "muzzle_0" }, new Sprite { name = "muzzle_1" } };
        rig.Components.lightFlash = Add<Light>("LightFlash", weapon.transform);
        rig.Components.smokeParticles = Add<ParticleSystem>("Smoke", weapon.transform);
        return rig;
    }
}
