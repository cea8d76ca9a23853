/*
 * Keeps the adventure events (ADVent) of a scene and the trigger areas that start them. ADVentArea
 * is a box tested against a position on x and z only, and after a hit it waits before it can hit
 * again. ADVManager holds three lists: the areas, every known event, and a run list of the events
 * that are current. initFirst must be called first because it creates the event lists and sets up
 * every area. Each frame runArea2D returns the first active area that reports a hit, and the
 * caller then moves events in and out of the run list with the reset, add, pick and child methods.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A trigger area that reports whether a position lies inside it, reading only x and z. It can
/// trigger up to total_run_count times, and after each trigger it holds off a repeat while the
/// position stays inside.
/// </summary>
[System.Serializable]
public class ADVentArea : MonoBehaviour
{
    /// <summary>
    /// Only areas in the ACT state are tested by ADVManager.runArea2D.
    /// </summary>
    public enum AREA_ACT
    {
        UNKNOWN = -1
        , ACT
        , NOT_ACT
        , FINISHED
    }

    /// <summary>
    /// AUTO is replaced by ROUND or RECT in areaAutoSet when check_r_go has entries. An area left
    /// as AUTO never reports a hit, because checkNow2D falls to its default branch.
    /// </summary>
    public enum CHECK_TYPE
    {
        AUTO = -1
        , ROUND
        , RECT

    }

    public ADVent linked_advent;

    /// <summary>
    /// The area starts as UNKNOWN, so it is skipped by runArea2D until setAreaAct or the full
    /// initArea overload sets it to ACT.
    /// </summary>
    [SerializeField] private AREA_ACT _area_act = AREA_ACT.UNKNOWN;
    public AREA_ACT area_act { get { return _area_act; } }

    [Space(10)]
    public CHECK_TYPE check_type = CHECK_TYPE.AUTO;
    public Vector3 origin_coord;
    /// <summary>
    /// Half-extents per axis around origin_coord. Only x and z are read by the hit tests.
    /// </summary>
    public Vector3 check_r;

    [Header("CHECK_TYPE.AUTO, valid")]
    public GameObject[] check_r_go;

    /// <summary>
    /// A negative total_run_count means the area can trigger without limit (see addRemainRunCount).
    /// </summary>
    [Header("Check count")]
    //for check ctl
    public int total_run_count = 1;
    /// <summary>
    /// Lower and upper corners of the box used by isInRect2D, kept in the same space as
    /// origin_coord.
    /// </summary>
    private Vector3 _rect_s;
    private Vector3 _rect_e;
    private int _remain_run_count;
    public int remain_run_count { get { return _remain_run_count; } }

    /// <summary>
    /// Set after a trigger that still leaves runs. While it is set, checkNow2D reports no hit until
    /// the position leaves the area or the recheck time runs out.
    /// </summary>
    private bool _need_distance_check = false;

    /// <summary>
    /// The hold-off length, counted down in GameControl.frame_tick units.
    /// </summary>
    protected const float RECHECK_TICK = 1.5f;
    protected float _remain_recheck_tick = 0f;

    /// <summary>
    /// Reloads the run count and rebuilds the box from the inspector values, then clears any
    /// pending hold-off so the area can trigger at once.
    /// </summary>
    public void initArea()
    {
        _remain_run_count = total_run_count;
        // This box is built from check_r first; areaAutoSet overwrites it when the type is AUTO.
        _rect_s = origin_coord - check_r;
        _rect_e = origin_coord + check_r;

        if (check_type == CHECK_TYPE.AUTO)
        {
            areaAutoSet();
        }

        _need_distance_check = false;
    }

    /// <summary>
    /// Derives the area shape from marker objects: one marker gives a cube-shaped ROUND area and
    /// two or more give a RECT from the first two markers. With no markers nothing changes and the
    /// type stays as it was.
    /// </summary>
    public void areaAutoSet()
    {
        if (check_r_go == null || check_r_go.Length <= 0) { return; }

        // The area's own localPosition becomes the centre, and marker local positions are added to
        // it as offsets.
        origin_coord = transform.localPosition;
        if (check_r_go.Length == 1)
        {
            // The marker's distance from its parent origin becomes the half-extent on every axis.
            // For example, a marker at (3, 0, 4) gives check_r = (5, 5, 5).
            float vec_len = check_r_go[0].transform.localPosition.magnitude;
            check_r.x = vec_len;
            check_r.y = vec_len;
            check_r.z = vec_len;

            _rect_s = origin_coord - check_r;
            _rect_e = origin_coord + check_r;

            check_type = CHECK_TYPE.ROUND;
        }
        else
        {
            // Each axis takes the smaller marker value as the start and the larger as the end. For
            // example, markers at (2, 0, -1) and (-3, 0, 4) with the centre at (10, 0, 10) give x
            // 7..12 and z 9..14.
            if (check_r_go[0].transform.localPosition.x >= check_r_go[1].transform.localPosition.x)
            {
                _rect_s.x = check_r_go[1].transform.localPosition.x;
                _rect_e.x = check_r_go[0].transform.localPosition.x;
            }
            else
            {
                _rect_s.x = check_r_go[0].transform.localPosition.x;
                _rect_e.x = check_r_go[1].transform.localPosition.x;
            }

            if (check_r_go[0].transform.localPosition.y >= check_r_go[1].transform.localPosition.y)
            {
                _rect_s.y = check_r_go[1].transform.localPosition.y;
                _rect_e.y = check_r_go[0].transform.localPosition.y;
            }
            else
            {
                _rect_s.y = check_r_go[0].transform.localPosition.y;
                _rect_e.y = check_r_go[1].transform.localPosition.y;
            }

            if (check_r_go[0].transform.localPosition.z >= check_r_go[1].transform.localPosition.z)
            {
                _rect_s.z = check_r_go[1].transform.localPosition.z;
                _rect_e.z = check_r_go[0].transform.localPosition.z;
            }
            else
            {
                _rect_s.z = check_r_go[0].transform.localPosition.z;
                _rect_e.z = check_r_go[1].transform.localPosition.z;
            }

            _rect_s += origin_coord;
            _rect_e += origin_coord;


            check_type = CHECK_TYPE.RECT;
        }
    }

    /// <summary>
    /// Sets every field from arguments instead of the inspector. It does not run areaAutoSet and
    /// does not clear a pending hold-off.
    /// </summary>
    public void initArea(
        ADVent in_linked_advent, int in_total_run_count, CHECK_TYPE in_check
        , Vector3 in_origin_coord, Vector3 in_check_r, AREA_ACT in_act)
    {
        linked_advent = in_linked_advent;

        check_type = in_check;
        origin_coord = in_origin_coord;
        check_r = in_check_r;
        total_run_count = in_total_run_count;
        _remain_run_count = total_run_count;
        _rect_s = in_origin_coord - check_r;
        _rect_e = in_origin_coord + check_r;
        _area_act = in_act;
    }
    public void setAreaAct(AREA_ACT in_act)
    {
        _area_act = in_act;
    }
    /// <summary>
    /// Adds in_add to the remaining runs and returns true only when the area is used up. With a
    /// limit of 1, adding -1 gives 0 and returns true with no hold-off. With a limit of 3, the
    /// count drops 3 to 2, the hold-off is set and false is returned. An unlimited area always
    /// returns false and sets the hold-off.
    /// </summary>
    public bool addRemainRunCount(int in_add)
    {
        if (total_run_count < 0) { _need_distance_check = true; return false; }
        _remain_run_count += in_add;
        if (_remain_run_count < 1) { _need_distance_check = false; return true; }
        _need_distance_check = true;
        return false;
    }

    /// <summary>
    /// Returns true when in_coord is inside and no hold-off is pending. While a hold-off is pending
    /// it always returns false, and it ends the hold-off once the position leaves the area or the
    /// timer runs out, so the next call can hit again.
    /// </summary>
    public bool checkNow2D(Vector3 in_coord)
    {
        if (_need_distance_check)
        {
            // The timer only counts down while this method is called, which runArea2D does only
            // for areas in the ACT state.
            _remain_recheck_tick -= GameControl.frame_tick;
            if (_remain_recheck_tick < 0f)
            {
                _need_distance_check = false;
                _remain_recheck_tick = -1f;
                return false;
            }            

            switch (check_type)
            {
                case CHECK_TYPE.ROUND:
                    if (!isInRound2D(in_coord))
                    {
                        _need_distance_check = false;
                        _remain_recheck_tick = -1f;
                        return false;
                    }
                    break;

                case CHECK_TYPE.RECT:
                    if (!isInRect2D(in_coord))
                    {
                        _need_distance_check = false;
                        _remain_recheck_tick = -1f;
                        return false;
                    }
                    break;

            }

            return false;
        }
     
        // Every call without a hold-off reloads the full timer, so a hold-off always starts from
        // RECHECK_TICK.
        _remain_recheck_tick = RECHECK_TICK;
        switch (check_type)
        {
            case CHECK_TYPE.ROUND:
                return isInRound2D(in_coord);

            case CHECK_TYPE.RECT:
                return isInRect2D(in_coord);

            default: return false;
        }
    }

    /// <summary>
    /// Each axis is compared on its own, so the region is an axis-aligned box with half-extents
    /// check_r.x and check_r.z, not a circle.
    /// </summary>
    private bool isInRound2D(Vector3 in_coord)
    {
        Vector3 vec = in_coord - origin_coord;
        if (Mathf.Abs(vec.x) > check_r.x) { return false; }
        if (Mathf.Abs(vec.z) > check_r.z) { return false; }
        return true;
    }
    /// <summary>
    /// Same test as above with both half-extents multiplied by in_f.
    /// </summary>
    private bool isInRound2D(float in_f, Vector3 in_coord)
    {
        Vector3 vec = in_coord - origin_coord;
        if (Mathf.Abs(vec.x) > check_r.x * in_f
            || Mathf.Abs(vec.z) > check_r.z * in_f)
        {
            return false;
        }
        return true;
    }

    private bool isInRect2D(Vector3 in_coord)
    {
        if (in_coord.x < _rect_s.x || in_coord.x > _rect_e.x) { return false; }
        if (in_coord.z < _rect_s.z || in_coord.z > _rect_e.z) { return false; }

        return true;
    }

    /// <summary>
    /// Widens each side by the span times (in_f - 1). For example, x 0..10 with in_f 1.5 becomes
    /// -5..15.
    /// </summary>
    private bool isInRect2D(float in_f, Vector3 in_coord)
    {
        float dt_x = Mathf.Abs(_rect_s.x - _rect_e.x);
        float x_s = _rect_s.x - ((dt_x * in_f) - dt_x);
        float x_e = _rect_e.x + ((dt_x * in_f) - dt_x);

        if (in_coord.x < x_s || in_coord.x > x_e) { return false; }

        float dt_z = Mathf.Abs(_rect_s.z - _rect_e.z);
        float z_s = _rect_s.z - ((dt_z * in_f) - dt_z);
        float z_e = _rect_e.z + ((dt_z * in_f) - dt_z);

        if (in_coord.z < z_s || in_coord.z > z_e) { return false; }

        return true;
    }

}

/// <summary>
/// Owns the area list, the event list and the run list, and answers searches over them. Every
/// search returns the first match in list order.
/// </summary>
public class ADVManager : MonoBehaviour
{
    /// <summary>
    /// Areas assigned in the inspector. This list is not created in code.
    /// </summary>
    [SerializeField] protected List<ADVentArea> _area_list;

    protected List<ADVent> _list;
    /// <summary>
    /// The events that are current. Entries are compared by uid wherever duplicates are rejected.
    /// </summary>
    protected List<ADVent> _run_list;

    protected ADVentArea _cur_advent_area;

    /// <summary>
    /// Upper bound on uid draws per event in setUIDToADV.
    /// </summary>
    protected const int MAX_GET_UID_TRY_COUNT = 10000;

    public int advent_count { get { return _list.Count; } }
    public int run_count { get { return _run_list.Count; } }
    public int area_count { get { return _area_list.Count; } }

    /// <summary>
    /// Must run before any method that touches the event lists, since they are created only here.
    /// </summary>
    public void initFirst()
    {
        _list = new List<ADVent>();
        _run_list = new List<ADVent>();

        initAreaAutoSet();
    }

    public void initAreaAutoSet()
    {
        for (int i = 0; i < _area_list.Count; i++)
        {
            _area_list[i].initArea();
        }
    }

    public void initSetUIDAndChild()
    {
        setUIDToADV();
    }

    public void setCurADVentArea(ADVentArea in_a)
    {
        _cur_advent_area = in_a;
    }

    public void setCurADventAreaAct(ADVentArea.AREA_ACT in_act)
    {
        if (_cur_advent_area == null) { return; }
        _cur_advent_area.setAreaAct(in_act);
    }

    /// <summary>
    /// Gives each event in _list a uid drawn from ADVent.tryGetUID that no event in _list currently
    /// holds. An event's own current uid also counts as taken. If all 10000 draws collide, the
    /// event keeps its previous uid.
    /// </summary>
    protected void setUIDToADV()
    {
        for (int i = 0; i < _list.Count; i++)
        {
            ADVent adv = _list[i];

            for (int count = 0; count < MAX_GET_UID_TRY_COUNT; count++)
            {
                int check_uid = ADVent.tryGetUID();
                ADVent search_adv = searchEvent(check_uid);
                if (search_adv == null)
                {
                    adv.setUID(check_uid);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Makes the event tagged in_event_tag a child of in_adv. A null or empty tag, or a tag no
    /// event carries, leaves everything unchanged.
    /// </summary>
    public void insertChildToEven(ADVent in_adv, string in_event_tag)
    {
        if (in_event_tag == null || in_event_tag.Length < 1) { return; }

        ADVent search_event = searchEvent(in_event_tag);
        if (search_event == null) { return; }
        ADVent.RETV retv = in_adv.addToChild(search_event);
    }

    public ADVent searchEvent(string in_event_tag)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i].event_tag != null && in_event_tag.Equals(_list[i].event_tag) == true)
            {
                return _list[i];
            }
        }

        return null;
    }

    public ADVent searchEvent(int in_uid)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            if (in_uid == _list[i].uid)
            {
                return _list[i];
            }
        }

        return null;
    }

    public ADVent searchCurRunEvent(string in_event_tag)
    {
        for (int i = 0; i < _run_list.Count; i++)
        {
            if (_run_list[i].event_tag != null && in_event_tag.Equals(_run_list[i].event_tag) == true)
            {
                return _run_list[i];
            }
        }

        return null;
    }

    public ADVent searchCurRunEvent(int in_uid)
    {
        for (int i = 0; i < _run_list.Count; i++)
        {
            if (in_uid == _run_list[i].uid)
            {
                return _run_list[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Empties the run list and leaves in_adv as its only entry.
    /// </summary>
    public void resetAndSetCurADV(ADVent in_adv)
    {
        if (_run_list.Count > 0)
        {
            _run_list.RemoveRange(0, _run_list.Count);
        }

        _run_list.Add(in_adv);
    }

    public void resetCurADV()
    {
        if (_run_list.Count > 0)
        {
            _run_list.RemoveRange(0, _run_list.Count);
        }
    }

    public ADVent getCurRunADV(int in_idx)
    {
        if (in_idx < 0 || in_idx >= _run_list.Count) { return null; }

        return _run_list[in_idx];
    }

    /// <summary>
    /// Rejects an event whose uid is already in the run list and returns false; otherwise it
    /// appends the event and returns true.
    /// </summary>
    public bool addToCurRunADV(ADVent in_add_adv)
    {
        if (searchCurRunEvent(in_add_adv.uid) != null) { return false; }
        _run_list.Add(in_add_adv);
        return true;
    }

    /// <summary>
    /// Always empties the run list first, so a null or childless in_adv leaves it empty and returns
    /// false. The children are added without the uid duplicate check.
    /// </summary>
    public bool setCurADVtoChild(ADVent in_adv)
    {
        resetCurADV();

        if (in_adv == null || in_adv.child_count <= 0) { return false; }

        for (int i = 0; i < in_adv.child_count; i++)
        {
            _run_list.Add(in_adv.childs[i]);
        }

        return true;
    }

    /// <summary>
    /// Removes only the first run entry with this uid.
    /// </summary>
    public bool pickCurRunADV(int in_uid)
    {
        for (int i = 0; i < _run_list.Count; i++)
        {
            if (_run_list[i].uid == in_uid)
            {
                _run_list.RemoveAt(i);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Like setCurADVtoChild, but children sharing a uid are added once. It returns the resulting
    /// run list size, which is 0 when there are no children.
    /// </summary>
    public int setCurRunToChildADV(ADVent in_root_adv)
    {
        resetCurADV();

        if (in_root_adv.childs == null || in_root_adv.child_count <= 0) { return 0; }

        for (int i = 0; i < in_root_adv.child_count; i++)
        {
            addToCurRunADV(in_root_adv.childs[i]);
        }

        return _run_list.Count;
    }

    /// <summary>
    /// Checks areas in list order and stops at the first hit. Areas after the hit are not checked
    /// that frame, so their hold-off timers do not count down.
    /// </summary>
    public ADVentArea runArea2D(Vector3 in_coord)
    {
        for (int j = 0; j < _area_list.Count; j++)
        {
            ADVentArea area = _area_list[j];
            if (area.area_act != ADVentArea.AREA_ACT.ACT) { continue; }

            if (area.checkNow2D(in_coord) == true)
            {
                return area;
            }
        }

        return null;
    }

}
