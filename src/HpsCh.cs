/*
 * Builds a character from a lower-body rig and the arm rigs of HpsArms, links shared attach parts
 * to both, clones tagged parts from HpsPartsList onto them and clones a weapon from
 * HpsWeponManager into the right hand. initFirst does this in a fixed order: links, then the
 * pistol rig, the parts list, the part clones and finally the weapon, because each step reads what
 * the earlier ones set. Each frame run() counts down the time left after a shot or reload, which
 * holds back the arm run pose. It then copies each linked partner's transform onto its attach part
 * and adds the spine twist. Update cycles through movement states every two seconds and fires or
 * reloads from the mouse.
 */
using UnityEngine;


public class HpsCh : MonoBehaviour
{
    public HpsLowbody lowbody;
    public HpsArms arm;
    public GameObject attach_root;  // 상하체 unity 상 contain parent 와, 여기서 unity 상으로 생성된 vertex만을 갖는 객체의 부모가 될 gameobject.
    public HpsParts[] attach_parts; // 실제로 VX 정보를 갖는 부위

    // for vertex only channel.
    public HpsParts _clone_body_spine_parts;  // default body 의 spine parts의 clone.
    public GameObject body_default_vx;
    public GameObject body_for_ani_vx;  // arm 별 restpose offset 을 먹인 body.
    // for vertex only channel.

    public HpsWeponManager weapon_manager;

    protected HpsPartsList _hps_parts_list;
    protected HpsParts _spine_parts;
    /// <summary>
    /// Extra Euler rotation set by setSpineRot and added to the spine in updateHpsParts.
    /// </summary>
    protected Vector3 _spine_rot = new Vector3(0.0f, 0.0f, 0.0f);

    // arm 을 run pose 로 되돌릴 시간. 0보다 아래면 자동으로 원위치 됨.
    protected float _remain_after_shot = -1.0f;
    /// <summary>
    /// True once the countdown has reached zero or below. After shotNow or reloadMagzine the arms
    /// keep their pose for the given time before setToRun may switch them to running.
    /// </summary>
    protected bool _is_enable_arm_wall_run { 
        get {
            if(_remain_after_shot <= 0.0f) {
                return true; 
            }
            return false;
        }
    }
    /// <summary>
    /// The clone attached under the linked SPINE part; updateHpsParts parents and places it under
    /// body_for_ani_vx.
    /// </summary>
    protected HpsParts _spine_vx_parts; // vx 전용.
    protected HpsWeapon _cur_main_weapon;


    /// <summary>
    /// The values take effect on the next updateHpsParts.
    /// </summary>
    public void setSpineRot(float in_rot_x, float in_rot_y, float in_rot_z) {
        _spine_rot.x = in_rot_x;
        _spine_rot.y = in_rot_y;
        _spine_rot.z = in_rot_z;
    }


    private void Awake() {
        // Awake passes this class's own logging method, so arm shots are reported by callbackShot.
        initFirst(new HpsArmParts.callbackShot(callbackShot)); 
    }
    public void initFirst(HpsArmParts.callbackShot in_shot_callback) {
        // linkParts must run before setCurArmAni and the attach calls, since those follow the
        // connect_link pairs it sets up.
        linkParts();
        resetNow();

        setCallbackFuncForShot(in_shot_callback);

        arm.setCurArmAni(HpsArms.ANI_KIND.PISTOL);
        
        // Fetched before tryAttachPartKind, which searches it by tag.
        _hps_parts_list = gameObject.GetComponent<HpsPartsList>();

        // AnimatePhysics with AlwaysAnimate keeps the lower body updating in step with physics
        // even off screen; setToDie changes both, and only initFirst sets them back.
        lowbody.ani.updateMode = AnimatorUpdateMode.AnimatePhysics;
        lowbody.ani.cullingMode = AnimatorCullingMode.AlwaysAnimate;
        
        // Layer 0 is given full weight and layer 1 is switched off.
        lowbody.ani.SetLayerWeight(0, 1.0f);
        lowbody.ani.SetLayerWeight(1, 0.0f);

        
            
        // test
        {
            // L
            tryAttachPartKind("TEST_LEG_L");
            tryAttachPartKind("TEST_LOWLEG_L");
            tryAttachPartKind("TEST_FOOT_L");

            // R
            tryAttachPartKind("TEST_LEG_R");
            tryAttachPartKind("TEST_LOWLEG_R");
            tryAttachPartKind("TEST_FOOT_R");

            // UP
            tryAttachPartKind("TEST_ARM_L");
            tryAttachPartKind("TEST_LOW_ARM_L");
            tryAttachPartKind("TEST_HAND_L");

            tryAttachPartKind("TEST_ARM_R");
            tryAttachPartKind("TEST_LOW_ARM_R");
            tryAttachPartKind("TEST_HAND_R");

            tryAttachPartKind("TEST_HEAD");
            tryAttachPartKind("TEST_NECK");
            tryAttachPartKind("TEST_SPINE");
        }
        
        setToIdle();

        // init trims the weapon tags and assigns uids, so it must come before searchWeaponInfo;
        // the right hand also needs the pistol rig chosen above.
        weapon_manager.init();
        createAndAttachWeaponToHand(true, weapon_manager.searchWeaponInfo("MOSSBUG"));
    }
    public void setCallbackFuncForShot(HpsArmParts.callbackShot in_shot_callback) {
        arm.setCallback(in_shot_callback);
    }
    public void resetNow() {
        _spine_rot = new Vector3(0.0f, 0.0f, 0.0f);
        _remain_after_shot = -1.0f;
    }

    /// <summary>
    /// arm.init runs before both initLink calls; afterwards _spine_parts is the first attach part
    /// of kind SPINE, or keeps its old value if there is none.
    /// </summary>
    public void linkParts() {
        arm.init();
        arm.initLink(attach_parts);
        lowbody.initLink(attach_parts);
        for(int i = 0; i < attach_parts.Length; i++) {          
            if(attach_parts[i].kind == HpsParts.KIND.SPINE) {
                _spine_parts = attach_parts[i];
                break;
            }
        }
    	// Lines attach_root up with the lower body in world space once, at link time.
    	attach_root.transform.position = lowbody.transform.position;
	    attach_root.transform.eulerAngles = lowbody.transform.eulerAngles;
    }
    public bool tryAttachPartKind(string in_tag) {
        HpsParts _tmp_part = _hps_parts_list.searchPartsByTag(in_tag);
        if(_tmp_part == null) {
            return false;
        }
        // The list entry is cloned, so the entry itself is never moved; a clone that cannot be
        // attached is destroyed.
        HpsParts _tmp_part_new = Instantiate(_tmp_part);
        if(_tmp_part_new == null) {
            return false;
        }
        if(!attachPart(_tmp_part_new)) {
            Destroy(_tmp_part_new.gameObject);
            return false;
        }

        // The SPINE clone is also kept in _clone_body_spine_parts.
        if(_tmp_part_new.kind == HpsParts.KIND.SPINE) {
            _clone_body_spine_parts = _tmp_part_new;
        }
        
        return true;
    }


    public bool attachPart(HpsParts in_part) {
        HpsParts tmp_comp = null;

        // LOWBODY and UPBODY parts look for their pivot on the lower body, ARM and WEAPON parts on
        // the current arm rig; UNKNOWN or any other value fails.
        switch(in_part.attach_part) {
        case HpsParts.ATTACK_PART.UNKNOWN:
            return false;
        case HpsParts.ATTACK_PART.LOWBODY:
        case HpsParts.ATTACK_PART.UPBODY:
            tmp_comp = lowbody.searchPartsPivot(in_part.kind);
            break;

        case HpsParts.ATTACK_PART.ARM:
            tmp_comp = arm.searchPartsPivot(in_part.kind);
            break;
            
        case HpsParts.ATTACK_PART.WEAPON:
            tmp_comp = arm.searchPartsPivot(in_part.kind);
            break;

        default:
            return false;
        }

        // The part goes under the pivot's linked partner, not the pivot itself, so a pivot with no
        // link refuses it.
        if(tmp_comp == null || tmp_comp.connect_link == null) {
            return false;
        }
        tmp_comp = tmp_comp.connect_link;

        in_part.transform.parent = tmp_comp.transform;
        // Zero local position and rotation with unit scale make the part sit exactly on its new
        // parent.
        in_part.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        in_part.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        in_part.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        // Each attach point holds at most one part, so an earlier part is destroyed before the new
        // one is recorded.
        if(tmp_comp.attacked_hps != null) {
            Destroy(tmp_comp.attacked_hps.gameObject);
            tmp_comp.attacked_hps = null;
        }
        tmp_comp.attacked_hps = in_part;

        // For example, a clone of kind SPINE lands on the SPINE link, becomes _spine_vx_parts and
        // is moved each frame by updateHpsParts.
        if(tmp_comp.kind == HpsParts.KIND.SPINE) {
            _spine_vx_parts = in_part;
        }
        return true;
    }
    

    /// <summary>
    /// Copies world position, rotation and local scale from each linked partner onto its attach
    /// part, walking the array from the end; parts with no link keep their transform.
    /// </summary>
    public void updateHpsParts() {
        for(int i = attach_parts.Length-1; i >= 0; i--) {
            if(attach_parts[i].connect_link == null) {
                continue;
            }
            attach_parts[i].transform.position = attach_parts[i].connect_link.transform.position;
            attach_parts[i].transform.eulerAngles = attach_parts[i].connect_link.transform.eulerAngles;
            attach_parts[i].transform.localScale = attach_parts[i].connect_link.transform.localScale;
        }
        // When the spine has a link, the copy above has just reset its rotation, so _spine_rot is
        // added once per frame. For example, if the copy leaves the spine at local y 10 and
        // _spine_rot.y is 15, it ends at 25.
        if(_spine_parts != null) {  // SPINE TWIST 시키는거 개 잘되네.
            Vector3 tmp_spine_rot;
            tmp_spine_rot.x = _spine_parts.transform.localEulerAngles.x + _spine_rot.x;
            tmp_spine_rot.y = _spine_parts.transform.localEulerAngles.y + _spine_rot.y;
            tmp_spine_rot.z = _spine_parts.transform.localEulerAngles.z + _spine_rot.z;
            _spine_parts.transform.localEulerAngles = tmp_spine_rot;

            // Runs only once a SPINE clone is attached; the body objects then follow the current
            // arm rig, with forcely_body_rot added to that rig's body_for_ani rotation.
            if(_spine_vx_parts != null) {
                _spine_vx_parts.transform.parent = body_for_ani_vx.transform;
                body_default_vx.transform.localPosition = arm.get_cur_local_coord;
                body_for_ani_vx.transform.localPosition = arm.cur_arm.body_for_ani.transform.localPosition;
                body_for_ani_vx.transform.localEulerAngles = arm.forcely_body_rot+arm.cur_arm.body_for_ani.transform.localEulerAngles;
                
                _spine_vx_parts.transform.localPosition = arm.cur_arm.body_spine.transform.localPosition;
            }
        }
    }
    public void setToWalk() {
        // At most one of the three lower-body bools is left true; idle and die clear all three.
        lowbody.ani.SetBool("Run", false);
        lowbody.ani.SetBool("Walk Backwards", false);
        lowbody.ani.SetBool("Walk", true);
        arm.setToWalk();
    }
    public void setToRun() {
        lowbody.ani.SetBool("Walk Backwards", false);
        lowbody.ani.SetBool("Walk", false);
        lowbody.ani.SetBool("Run", true);
        // During the countdown after a shot or reload the legs run but the arms keep their pose.
        if(_is_enable_arm_wall_run) {
            arm.setToRun();
        }
    }
    public void setToBackWalk() {
        lowbody.ani.SetBool("Run", false);
        lowbody.ani.SetBool("Walk", false);
        lowbody.ani.SetBool("Walk Backwards", true);
        arm.setToWalk();
    }
    public void setToIdle() {
        lowbody.ani.SetBool("Run", false);
        lowbody.ani.SetBool("Walk Backwards", false);
        lowbody.ani.SetBool("Walk", false);
        arm.setToIdle();
    }
    public void setToDie() {
        lowbody.ani.SetBool("Run", false);
        lowbody.ani.SetBool("Walk Backwards", false);
        lowbody.ani.SetBool("Walk", false);

        // Normal update and CullUpdateTransforms replace the physics-step, always-animate settings
        // from initFirst.
        lowbody.ani.updateMode = AnimatorUpdateMode.Normal;
        lowbody.ani.cullingMode = AnimatorCullingMode.CullUpdateTransforms;
        arm.setToIdle();
    }
    public void setToPistol() {
        // Each weapon setter switches the arm rig first, then starts the draw animation on the new
        // rig.
        arm.setCurArmAni(HpsArms.ANI_KIND.PISTOL);
    	arm.setDrawAni();
    }
    public void setToAssultRifle_0() {
        arm.setCurArmAni(HpsArms.ANI_KIND.ASSULT_RIFLE_0);
    	arm.setDrawAni();
    }
    public void setToLeverRifle() {
        arm.setCurArmAni(HpsArms.ANI_KIND.LEVER_RIFLE);
        arm.setDrawAni();
    }
    public void setToShotGun() {
        arm.setCurArmAni(HpsArms.ANI_KIND.SHOT_GUN);
    	arm.setDrawAni();
    }
    public void setToMachineGun() {
        arm.setCurArmAni(HpsArms.ANI_KIND.MACHINE_GUN);
        arm.setDrawAni();
    }
    public void setToSMG() {

    }
    public void setToMINIMG() {
        arm.setCurArmAni(HpsArms.ANI_KIND.MINI_GUN);
    	arm.setDrawAni();
    }
    public void setToFlameThrower() {
        arm.setCurArmAni(HpsArms.ANI_KIND.FLAME_TRHOWER);
    	arm.setDrawAni();
    }
    public void setToRocket() {
        arm.setCurArmAni(HpsArms.ANI_KIND.ROCKET);
        arm.setDrawAni();
    }
    


    /// <summary>
    /// Only the right hand is handled; returns false for the left hand or when the current rig has
    /// no linked right pivot. The template is cloned, and the clone is destroyed if attaching
    /// fails.
    /// </summary>
    public bool createAndAttachWeaponToHand(bool in_is_right, HpsWeapon in_weapon_info) {
        if(!in_is_right) {
            return false;
        }
        if(!arm.is_available_weapon_right) {
            return false;
        }

        var tmp_new_weapon = Instantiate(in_weapon_info);
        if(!attachHpsWeaponToRightHand(tmp_new_weapon)) {
            Destroy(tmp_new_weapon.gameObject);
            return false;
        }
        return true;
    }
    public bool attachHpsWeaponToRightHand(HpsWeapon in_weapon) {
        // 원래 붙어있던 weapon을 삭제한다.
        var tmp_old_weapon = (HpsWeapon)arm.weapon_pivot_right.connect_link.attacked_hps;

        // Attach new weapon
        in_weapon.transform.parent = arm.weapon_pivot_right.connect_link.transform;
        in_weapon.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        in_weapon.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        in_weapon.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        arm.weapon_pivot_right.connect_link.attacked_hps = in_weapon;
        // The old weapon is destroyed only after the new one has taken its slot.
        if(tmp_old_weapon != null) {
            _cur_main_weapon = null;
            Destroy(tmp_old_weapon.gameObject);
        }

        // Set ani type.
        switch(in_weapon.ani_type) {
        case HpsWeapon.ANI_TYPE.PISTOL:
            setToPistol();
            break;
        case HpsWeapon.ANI_TYPE.ASSULT_RIFLE:
            setToAssultRifle_0();
            break;
        case HpsWeapon.ANI_TYPE.SMG:
            setToSMG();
            break;

        case HpsWeapon.ANI_TYPE.SHOT_GUN:
            setToShotGun();
            break;
        case HpsWeapon.ANI_TYPE.MACHINE_GUN:
            setToMachineGun();
            break;
        case HpsWeapon.ANI_TYPE.MINI_MG:
            setToMINIMG();
            break;

        case HpsWeapon.ANI_TYPE.FLAME_THROWER:
            setToFlameThrower();
            break;
        case HpsWeapon.ANI_TYPE.ROCKET:
            setToRocket();
            break;
        case HpsWeapon.ANI_TYPE.LEVER_RIFLE:
            setToLeverRifle();
            break;
        }


        _cur_main_weapon = in_weapon;
        // Shots from this weapon are reported to callbackWeaponShot.
        _cur_main_weapon.callback_shot_func = new HpsWeapon.callbackShot(callbackWeaponShot);
        return true;
    }







    
    /// <summary>
    /// The tick is how long the arm pose is held after firing; run counts it down.
    /// </summary>
    public void shotNow(float in_wall_arm_remain_tick) {
        _remain_after_shot = in_wall_arm_remain_tick;
        arm.shotNow();
        _cur_main_weapon.shotNow();
    }
    public void reloadMagzine(float in_wall_arm_remain_tick) {
        _remain_after_shot = in_wall_arm_remain_tick;
        // The same value serves as hold time and reload duration. With 2.0 the reload clips are
        // sped up to last 2 s, and setToRun leaves the arms alone for those 2 s.
        arm.reloadMagzine(in_wall_arm_remain_tick);
        _cur_main_weapon.reloadMagzine();
    }

    private int _test_step;
    private int _test_weapon_index;
    private void Update() {
        // Each time more than 2 s pass, the step moves on: 1 walk, 2 back walk, 3 run, then idle
        // with a weapon index change and back to 0, so a full cycle takes four steps.
        _test_step_time += Time.deltaTime;
        if(_test_step_time > 2.0f) {
            _test_step++;
            switch(_test_step) {
            case 1:
                setToWalk(); break;
            case 2:
                setToBackWalk(); break;
            case 3:
                setToRun(); break;
            default:
                setToIdle();
                changeWeapon();
                _test_step = 0;
                break;
            }
            _test_step_time = 0.0f;
        } else {
            // The mouse is read only on frames without a step change. The left button fires once
            // per press, while holding the right button calls reloadMagzine on every such frame,
            // restarting the reload each time.
            if(Input.GetMouseButtonDown(0)) {
                shotNow(2.0f);
            } else if(Input.GetMouseButton(1)) {
                reloadMagzine(2.0f);
            }
        }

        // Runs every frame, after any state change above.
        run();
    }
    public void run() {
        // Starting from 2.0 at 60 frames per second, the value drops by about 0.0167 a frame and
        // passes zero after about 2 s; it is then clamped to -1 so it stops falling.
        _remain_after_shot -= Time.deltaTime;
        if(_remain_after_shot < 0.0f) {
            _remain_after_shot = -1.0f;
        }
        updateHpsParts();
    }


    private void changeWeapon() {
        // Alternates between 0 and 1.
        _test_weapon_index = (_test_weapon_index+1) % 2;
    }
    private float _test_step_time;
    #region "callback function for arm."
    /// <summary>
    /// Receives shots from the arm rigs and logs kind, world position and direction.
    /// </summary>
    protected void callbackShot(HpsArms.ANI_KIND in_kind, Vector3 in_world_coord, Vector3 in_world_forward) {
        Debug.Log("Shot : " + in_kind.ToString() + " , " + in_world_coord + ", dir: " + in_world_forward);
    }
    #endregion
    #region "callback function for weapon."
    /// <summary>
    /// Receives shots from the main weapon and logs its uid and tag.
    /// </summary>
    protected void callbackWeaponShot(int in_weapon_uid, HpsWeapon in_hps_weapon) {
        Debug.Log("> " + in_weapon_uid + ", " + in_hps_weapon.weapon_tag);
    }
    #endregion
}
