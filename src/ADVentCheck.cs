/*
 * A branching event: run asks callback_check_func for a verdict, which is false when no callback
 * is assigned. setChildListToCheckState then fills the inherited child list with either the
 * success list or the fail list. The two calls must happen in that order, because the child list
 * follows the last stored verdict.
 */
using System.Collections.Generic;
using UnityEngine;

public class ADVentCheck : ADVent
{
    public enum CHECK_TYPE
    {
        UKNOWN = -1
        , ITEM_HAS      //체크.아이템 보유 status
        , CH_ALIVE      //체크.캐릭터 
        , CH_IN_AREA    //체크.캐릭터가 area 에 있는가?
    }

    /// <summary>
    /// Inspector data describing one thing to check. This class only holds values and does not test
    /// anything itself.
    /// </summary>
    [System.Serializable]
    public class CheckTarget
    {
        public string check_tag;
        public GameObject go;
        public int quantity;
        public bool is_alive;
        public Vector3[] area;
    }

    [SerializeField] protected CheckTarget[] _target;

    [SerializeField] protected List<ADVent> _success_list;
    [SerializeField] protected List<ADVent> _fail_list;

    public ADVent.Wisper whisper_success;
    public ADVent.Wisper whispter_fail;

    public delegate bool callbackCheck(ADVentCheck in_check);
    public callbackCheck callback_check_func; //실행( 체크 )

    /// <summary>
    /// Reset to false at the start of every run.
    /// </summary>
    private bool _check_is_success = false;
    [SerializeField] protected CHECK_TYPE _check_type = CHECK_TYPE.UKNOWN;

    public CHECK_TYPE check_type { get { return _check_type; } }

    /// <summary>
    /// Both counts return 0 when the matching list is null, so getADVentByIdx gives null instead of
    /// throwing.
    /// </summary>
    public int success_count
    {
        get
        {
            if (_success_list == null) { return 0; }
            return _success_list.Count;
        }
    }
    public int fail_count
    {
        get {
            if (_fail_list == null) { return 0; }
            return _fail_list.Count;
        }
    }
    public bool check_is_success { get { return _check_is_success; } }

    public int target_count
    {
        get
        {
            if (_target == null || _target.Length <= 0) { return 0; }
            return _target.Length;
        }
    }

    /// <summary>
    /// The type is set to CHECK only when it is still UNKNOWN.
    /// </summary>
    public override void init(callbackInit in_initcallback)
    {
        if (_type == TYPE.UNKNOWN)
        {
            _type = TYPE.CHECK;
        }

        initFirst();

        if (in_initcallback != null)
        {
            in_initcallback(this);
        }
    }

    public override void run()
    {
        _check_is_success = false;
        if (callback_check_func != null)
        {
            _check_is_success = callback_check_func(this);
        }
    }


    public override void finish()
    {
    }

    /// <summary>
    /// Returns null when in_idx is outside the chosen list, including when that list is null.
    /// </summary>
    public ADVent getADVentByIdx(bool in_is_success, int in_idx)
    {
        if (in_is_success)
        {
            if (in_idx >= success_count || in_idx < 0) { return null; }
            return _success_list[in_idx];
        }
        else
        {
            if (in_idx >= fail_count || in_idx < 0) { return null; }
            return _fail_list[in_idx];
        }
    }

    public CheckTarget getTarget(int in_idx)
    {
        if (in_idx < 0 || in_idx >= target_count) { return null; }

        return _target[in_idx];
    }

    /// <summary>
    /// Clears the current children and copies in the list that matches the last verdict. If that
    /// list is null or empty, the event ends up with no children.
    /// </summary>
    public void setChildListToCheckState()
    {
        if (_childs == null)
        {
            _childs = new List<ADVent>();
        }
        else
        {
            if (_childs.Count > 0)
            {
                _childs.RemoveRange(0, _childs.Count);
            }
        }

        List<ADVent> target_list = null;
        if (_check_is_success)
        {
            target_list = _success_list;
        }
        else
        {
            target_list = _fail_list;
        }

        if (target_list == null || target_list.Count <= 0) { return; }

        for (int i = 0; i < target_list.Count; i++)
        {
            childs.Add(target_list[i]);
        }
    }

}
