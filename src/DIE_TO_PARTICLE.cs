/*
 * Breaks a character into flying pieces when it dies. Each pivot object gets a PETT holding a
 * randomized launch velocity and spin. Update then moves every piece under a constant force until
 * each drops to the starting height, waits an optional stay time, disables the component and calls
 * the finish callback. setStoreLocal records the pieces' local transforms beforehand so that
 * DoRevert can put them back.
 */
using System.Collections.Generic;
using UnityEngine;

public class DIE_TO_PARTICLE : MonoBehaviour
{
    public UnityEngine.GameObject[] pivot_arr;
    /// <summary>
    /// Scales frame time for both the flight and the stay countdown.
    /// </summary>
    private float _animate_speed = 1f;

    private enum State
    {
        None = 0
        , Stay
    }

    private State _state = State.None;

    private Vector3 _force_vec = Vector3.zero;
    private Vector3 _world_origin = Vector3.zero;
    
    /// <summary>
    /// One PETT per pivot, matched by index.
    /// </summary>
    private List<PETT> _ett_list;

    public delegate void callbackAniFinish();
    private callbackAniFinish _callback_func = null;
    private float _stay_time_after_finished = 0f;

    private StoreLocalTransform[] _pivot_arr_local;

    /// <summary>
    /// The motion state of one piece: its velocity vector, speed, spin added each frame, and the
    /// height at which it stops.
    /// </summary>
    public class PETT
    {
        private const float MIN_Y = 0.1f;
        public Vector3 org_dir;
        public GameObject go;
        public float v;
        public Vector3 rot;

        public float h; //world coord y

        public void setEtt(GameObject in_go, float in_v, Vector3 in_world_origin)
        {
            go = in_go;
            if (go != null)
            {
                org_dir = go.transform.position - in_world_origin;
            }
            else
            {
                org_dir = new Vector3(0f, 1f, 0f);
            }
            
            // The smaller horizontal component is rerolled within plus or minus the larger one, so
            // pieces scatter sideways at random.
            float max_val = Mathf.Abs(org_dir.x);
            if (Mathf.Abs(org_dir.z) <= max_val)
            {
                org_dir.z = Random.Range(-max_val, max_val);
            }
            else
            {
                max_val = Mathf.Abs(org_dir.z);
                org_dir.x = Random.Range(-max_val, max_val);
            }

            // Horizontal components close to zero are rerolled within plus or minus 0.1, and y is
            // raised to at least 0.1 so every piece starts upward.
            float min_val = MIN_Y;
            if (Mathf.Abs(org_dir.z) < min_val)
            {
                org_dir.z = Random.Range(-min_val, min_val);
            }
            if (Mathf.Abs(org_dir.x) < min_val)
            {
                org_dir.x = Random.Range(-min_val, min_val);
            }

            if (org_dir.y <= MIN_Y)
            {
                org_dir.y = MIN_Y;
            }
            org_dir.Normalize();

            // The speed varies by plus or minus 10 percent. org_dir is scaled by it here and
            // runToParticle multiplies by v again.
            v = in_v + Random.Range(-in_v * MIN_Y, in_v * MIN_Y);
            org_dir *= v;

            float max_rot = 10f;
            float spped_mul = 0f;
            // Spin shrinks as speed grows: in_v 0.4 gives a factor of 0.5 (up to 5 degrees per
            // frame), in_v 1 gives 0.2 (up to 2 degrees), and a speed near 0 gives the full 10
            // degrees.
            if (in_v <= 0.0001f) { spped_mul = 1f; }
            else
            {
                spped_mul = 1f / (in_v / 0.2f);
            }
            float rotX = Random.Range(-max_rot, max_rot) * spped_mul;
            float rotY = Random.Range(-max_rot, max_rot) * spped_mul;
            float rotZ = Random.Range(-max_rot, max_rot) * spped_mul;

            rot = new Vector3(rotX, rotY, rotZ);
            // The world height of the origin is the ground level where this piece stops.
            h = in_world_origin.y;
        }
    }

    /// <summary>
    /// Returns false and starts nothing when pivot_arr is empty. Otherwise it resets the state,
    /// enables Update and prepares every PETT, reusing the existing ones when the count still
    /// matches.
    /// </summary>
    private bool setParticleEtt(Vector3 in_world_origin, float in_v, Vector3 in_maintain_force_vec, float in_stay_time, callbackAniFinish in_finshed_func)
    {
        if (pivot_arr.Length <= 0) { return false; }

        _state = State.None;
        base.enabled = true;

        _callback_func = in_finshed_func;
        _stay_time_after_finished = in_stay_time;

        _force_vec = in_maintain_force_vec;

        _world_origin = in_world_origin;

        if (_ett_list == null)
        {
            _ett_list = new List<PETT>();
        }
        if (_ett_list.Count != pivot_arr.Length)
        {
            _ett_list.Clear();
            for (int i = 0; i < pivot_arr.Length; i++)
            {
                PETT ett = new PETT();
                ett.setEtt(pivot_arr[i], in_v, in_world_origin);
                _ett_list.Add(ett);
            }
        }
        else
        {
            for (int i = 0; i < pivot_arr.Length; i++)
            {
                PETT ett = _ett_list[i];
                ett.setEtt(pivot_arr[i], in_v, in_world_origin);
            }
        }

        return true;
    }

    /// <summary>
    /// Applied after setEtt, so only the sideways parts of the velocity grow. For example, 4.5
    /// makes pieces spread far wider than they rise.
    /// </summary>
    private void setSpreadParticleEtt(float in_spread)
    {
        for (int i = 0; i < _ett_list.Count; i++)
        { 
            PETT ett = _ett_list[i];
            if (ett == null) { continue; }
            ett.org_dir.x *= in_spread;
            ett.org_dir.z *= in_spread;
        }
    }

    /// <summary>
    /// Moves every piece one step and turns it. Pieces at or below their stop height are clamped
    /// there and get no force or spin. The run ends when every piece is down; pieces with no object
    /// count as down.
    /// </summary>
    private void runToParticle(float in_tick)
    {
        bool is_end = true; //is done all run
        for (int i = 0; i < _ett_list.Count; i++)
        {
            PETT ett = _ett_list[i];
            if (ett == null || ett.go == null) { continue; }

            Vector3 new_pos = ett.go.transform.position + ett.org_dir * ett.v * in_tick;
            if (new_pos.y <= ett.h)
            {
                ett.go.transform.position = new Vector3(new_pos.x, ett.h, new_pos.z);
                continue;
            }

            //all end flag clear(is not yet all done)
            is_end = false;
            // The force accumulates into the velocity, and with a downward force the pieces arc
            // back to the ground.
            ett.org_dir += (_force_vec * in_tick);

            ett.go.transform.position = new_pos;
            ett.go.transform.localEulerAngles = new Vector3(
                ett.rot.x + ett.go.transform.localEulerAngles.x
                , ett.rot.y + ett.go.transform.localEulerAngles.y
                , ett.rot.z + ett.go.transform.localEulerAngles.z
                );
        }

        //check finish
        if (is_end && _stay_time_after_finished > 0f)
        {
            _state = State.Stay;
        }
        else if (is_end)
        {
            finishRun();
        }
    }

    /// <summary>
    /// Stops Update and calls the finish callback once, then clears it.
    /// </summary>
    private void finishRun()
    {
        base.enabled = false;

        if (_callback_func != null)
        {
            _callback_func();
            _callback_func = null;
        }
    }

    public void setToAnimateSpeed(float in_ani_speed)
    {
        _animate_speed = in_ani_speed;
    }

    /// <summary>
    /// 시간에 따라 낙하한다.
    /// </summary>
    public void setProgressDieJustDrop(float in_stay_time = 0f, callbackAniFinish in_finshed_func = null)
    {
        // A slow, widely spread drop under strong downward force.
        if (!setParticleEtt(base.transform.position, 0.4f, new Vector3(0f, -6f, 0f), in_stay_time, in_finshed_func)) { return; }
        setSpreadParticleEtt(4.5f);

    }

    /// <summary>
    /// 어떠한 이유로 힘에 의해 터져 나간다.
    /// </summary>
    public void setProgressDiePower(float in_stay_time = 0f, callbackAniFinish in_finshed_func = null)
    {
        // Full speed with a spread of 3 and moderate downward force.
        if (!setParticleEtt(base.transform.position, 1f, new Vector3(0f, -4f, 0f), in_stay_time, in_finshed_func)) { return; }
        setSpreadParticleEtt(3f);
    }

    /// <summary>
    /// 폭발에 의해
    /// </summary>
    public void setProgressDieBomb(float in_spread, float in_stay_time = 0f, callbackAniFinish in_finshed_func = null)
    {
        // Full speed with light downward force, and the caller chooses the spread.
        if (!setParticleEtt(base.transform.position, 1f, new Vector3(0f, -1f, 0f), in_stay_time, in_finshed_func)) { return; }
        setSpreadParticleEtt(in_spread);
    }


    /// <summary>
    /// Disables Update so nothing moves until one of the setProgressDie methods enables it.
    /// </summary>
    public void init()
    {
        base.enabled = false;
    }

    /// <summary>
    /// Must run before pieces fly, while they are still at their rest pose, or DoRevert has nothing
    /// correct to restore. Null pivots leave a null slot at the same index.
    /// </summary>
    public void setStoreLocal()
    {
        if(pivot_arr.Length > 0)
        {
            _pivot_arr_local = new StoreLocalTransform[pivot_arr.Length];
            for(int i = 0; i < pivot_arr.Length; i++)
            {
                if(pivot_arr[i] == null) { continue; }
                _pivot_arr_local[i] = new StoreLocalTransform(pivot_arr[i].transform);
            }
        }
    }

    /// <summary>
    /// pivot 에 튕겨간 파티클들을 다시 딱맞춤
    /// </summary>
    public bool DoRevert()
    {
        // Returns false if setStoreLocal never ran. Otherwise it pastes each stored local
        // transform back and stops any flight in progress.
        if (_pivot_arr_local == null) { return false; }

        for (int i = 0; i < pivot_arr.Length; i++)
        {
            if (pivot_arr[i] == null) { continue; }
            _pivot_arr_local[i].PasteTo(pivot_arr[i].transform);
        }

        base.enabled = false;
        return true;
    }

    public void ResetAll()
    {
        DoRevert();
    }

    #region UPDATE

    /// <summary>
    /// Update runs only while the component is enabled, meaning between a setProgressDie call and
    /// finishRun or DoRevert.
    /// </summary>
    void Update()
    {
        switch (_state)
        {
            case State.None:
                runToParticle(Time.deltaTime * _animate_speed);
                break;

            case State.Stay:
                {
                    _stay_time_after_finished -= Time.deltaTime * _animate_speed;
                    if (_stay_time_after_finished <= 0f)
                    {
                        finishRun();
                    }
                }
                break;
        }

        
    }

    #endregion

}
