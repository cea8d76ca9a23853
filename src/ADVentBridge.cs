/*
 * A bridge event that counts its runs down from run_count. A run_count of zero or less means no
 * limit, and then the counter simply keeps falling.
 */
using UnityEngine;

public class ADVentBridge : ADVent
{
    public int run_count = -1;
    protected int _remain_run_count;

    public int remain_run_count { get { return _remain_run_count; } }


    public override void init(callbackInit in_initcallback)
    {
        if (_type == TYPE.UNKNOWN)
        {
            _type = TYPE.BRIDGE;
        }

        initFirst();
        _remain_run_count = run_count;

        if (in_initcallback != null)
        {
            in_initcallback(this);
        }

    }

    /// <summary>
    /// With run_count 2 the counter goes 2 to 1 to 0, and a third call returns early.
    /// </summary>
    public override void run()
    {
        //다리의 경우 count 를 체크!
        if (run_count > 0 && _remain_run_count <= 0) { return; }        
        _remain_run_count--;
    }

    public override void finish()
    {
    }

}
