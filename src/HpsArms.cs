/*
 * Picks one arm rig from a fixed set, one rig per ANI_KIND, shows it and drives its Animator for
 * draw, fire, reload, run and death. setCurArmAni hides the previous rig, points shared links back
 * at the new rig's parts and clears the cached reload clips. After that, the weapon pivot
 * properties and every animation call act on whichever rig was chosen last.
 */
using UnityEngine;


// 좀 더 라이트한 buildswitcher.
public class HpsArms : MonoBehaviour
{
    /// <summary>
    /// arms is indexed by (int)ANI_KIND, so entry k must hold the rig for kind k for every kind
    /// that setCurArmAni is asked for; PISTOL is index 0.
    /// </summary>
    public HpsArmParts[] arms;

    [Header("Auto")]
    [SerializeField] protected HpsArmParts _cur_arm;
    /// <summary>
    /// Set to null on each rig change so the timed reload sums the clip lengths again for the new
    /// rig.
    /// </summary>
    protected AnimationClip[] reload_clips;
    protected float total_time_reload_clips;

    public HpsParts weapon_pivot_right { get { return _cur_arm.weapon_pivot_right; } }
    public HpsParts weapon_pivot_left  { get { return _cur_arm.weapon_pivot_left; } }
    /// <summary>
    /// True only when the current rig has a right pivot and that pivot has been linked; HpsCh
    /// checks this before cloning a weapon into the hand.
    /// </summary>
    public bool is_available_weapon_right {
        get {
            if(weapon_pivot_right == null || weapon_pivot_right.connect_link == null) {
                return false;
            }
            return true;
        }
    }
    public bool is_available_weapon_left {
        get {
            if(weapon_pivot_left == null || weapon_pivot_left.connect_link == null) {
                return false;
            }
            return true;
        }
    }
    public Vector3 forcely_body_rot { get { return _cur_arm.forcely_body_rot; } }
    public Vector3 get_cur_local_coord { get { return _cur_arm.transform.localPosition; } }
    public HpsArmParts cur_arm { get { return _cur_arm; } }

    public enum ANI_KIND { 
    	UNKNOWN = -1,
    	
        PISTOL = 0,
        ASSULT_RIFLE_0,
        SHOT_GUN,
        MACHINE_GUN,
        FLAME_TRHOWER,
        ROCKET,
        LEVER_RIFLE,
        MINI_GUN,

        MAX,
    }
    protected ANI_KIND _cur_ani_kind = ANI_KIND.UNKNOWN;
    

    public void initLink(HpsParts[] in_parts_arr) {
        for(int i = 0; i < arms.Length; i++) {
            arms[i].initLink(in_parts_arr);
        }
    }
    public void init() {
        for(int i = 0; i < arms.Length; i++) {
            arms[i].init();
        }
    }
    public void setCallback(HpsArmParts.callbackShot in_callback_shot) {
        for(int i = 0; i < arms.Length; i++) {
            arms[i].callback_shot_func = in_callback_shot;
        }
    }


    public void MoveCurArmComponentsPivotToConnectLink() {
        _cur_arm.MoveComponentsPivotToConnectLink();
    }
    public bool setCurArmAni(ANI_KIND in_ani_kind) {
        // UNKNOWN and MAX are rejected and nothing changes, so the old rig stays visible.
        if(in_ani_kind < ANI_KIND.PISTOL || in_ani_kind >= ANI_KIND.MAX) {
            return false;
        }
        // On the first call no rig is active yet, so nothing is hidden; choosing the same kind
        // again hides the rig and then shows it again.
        if(_cur_arm != null) {
            _cur_arm.hide();
        }
        _cur_ani_kind = in_ani_kind;
        _cur_arm = arms[(int)_cur_ani_kind];
        reload_clips = null;
        // A part's linked partner may already link back to some part. For each such part of the
        // new rig, that back-link is moved to this rig's part, so code that follows it tracks the
        // visible arm instead of the hidden one. Partners with no back-link are left alone.
        for(int i = 0; i < _cur_arm.parts.Length; i++) {
            if(_cur_arm.parts[i] != null && _cur_arm.parts[i].connect_link != null && _cur_arm.parts[i].connect_link.connect_link != null) {
                _cur_arm.parts[i].connect_link.connect_link = _cur_arm.parts[i];
            }
        }
        _cur_arm.gameObject.SetActive(true);
        
        return true;
    }
    /// <summary>
    /// Returns null before any rig is chosen; otherwise the current rig does the search.
    /// </summary>
    public HpsParts searchPartsPivot(HpsParts.KIND in_kind) {
        if(_cur_arm == null) {
            return null;
        }
        return _cur_arm.searchPartsPivot(in_kind);
    }




    /// <summary>
    /// Sets Draw and clears aiming, shooting and reloading so nothing overrides the draw
    /// transition; speed goes back to 1 in case a timed reload scaled it.
    /// </summary>
    public void setDrawAni() {
        _cur_arm.ani.speed = 1.0f;
        _cur_arm.ani.SetBool("Draw", true);
        _cur_arm.ani.SetBool("isAiming", false);
        _cur_arm.ani.SetBool("Shoot", false);
        _cur_arm.ani.SetBool("Reload", false);
    }
    /// <summary>
    /// Play with normalized time 0 restarts Fire from its first frame even while it is already
    /// playing, so each shot restarts the clip; Run is zeroed so the fire pose is not blended with
    /// the run pose.
    /// </summary>
    public void shotNow() {
        _cur_arm.ani.speed = 1.0f;
        _cur_arm.ani.SetFloat("Run", 0);
        _cur_arm.ani.SetBool("Reload", false);
        _cur_arm.ani.Play("Fire", 0, 0.0f);
        _cur_arm.shotEffectNow();
    }
    public void reloadMagzine() {
        _cur_arm.ani.speed = 1.0f;
        _cur_arm.ani.SetFloat("Run", 0.0f);
        _cur_arm.ani.SetBool("Shoot", false);
        _cur_arm.ani.Play("Reload", 0);
    }
    /// <summary>
    /// Scales the animator speed so the reload clips play in in_reload_time. For example, clips
    /// totalling 3 s with in_reload_time 1.5 give a speed of 2. The total is summed on the first
    /// call after each rig change. in_reload_time must be above zero. Draw, shot, run and the
    /// untimed reload set the speed back to 1.
    /// </summary>
    public void reloadMagzine(float in_reload_time) {
        _cur_arm.ani.SetFloat("Run", 0.0f);
        _cur_arm.ani.SetBool("Shoot", false);
        if(reload_clips == null || reload_clips.Length == 0) {
            reload_clips = AniUtil.getAllClipFullTime(_cur_arm.ani, "reload");
            total_time_reload_clips = 0.0f;
            for(int i = 0; i < reload_clips.Length; i++) {
                total_time_reload_clips += reload_clips[i].length;
            }
        }
        _cur_arm.ani.speed = total_time_reload_clips/in_reload_time;
        _cur_arm.ani.Play("Reload", 0);
    }
    /// <summary>
    /// Undoes setToDie by turning the Animator back on.
    /// </summary>
    public void resetNow() {
        if(_cur_arm != null) {
            _cur_arm.ani.enabled = true;
        }
    }
    public bool setToDie() {
        if(_cur_arm == null || _cur_arm.ani == null) {
            return false;
        }
        // Disabling the Animator freezes the rig in its current pose until resetNow.
        _cur_arm.ani.enabled = false;
        return true;
    }
    public bool setToIdle() {
        if(_cur_arm == null || _cur_arm.ani == null) {
            return false;
        }
        // setToIdle and setToWalk set the same parameters, so the arms look the same in both and
        // only the lower body differs.
        _cur_arm.ani.SetBool("isAiming", false);
        _cur_arm.ani.SetFloat("Run", 0.0f);
        return true;
    }
    public bool setToWalk() {
        if(_cur_arm == null || _cur_arm.ani == null) {
            return false;
        }
        _cur_arm.ani.SetBool("isAiming", false);
        _cur_arm.ani.SetFloat("Run", 0.0f);
        return true;
    }
    public bool setToRun() {
        if(_cur_arm == null || _cur_arm.ani == null) {
            return false;
        }
        _cur_arm.ani.speed = 1.0f;
        _cur_arm.ani.SetBool("isAiming", false);
        // Run gets 0.5 here and 0 everywhere else in this class.
        _cur_arm.ani.SetFloat("Run", 0.5f);
        return true;
    }
}
