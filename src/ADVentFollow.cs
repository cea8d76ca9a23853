/*
 * An event that runs a single execute callback once and then drops it.
 */
using UnityEngine;

public class ADVentFollow : ADVent
{
    public enum FOLLOW_TYPE
    {
        UNKNOWN = -1
        , PURSUIT_CH    //추적
    }

    public string[] ai_go_tags;
    public string[] follow_go_tags;
    protected GameObject[] _target_go_arr;

    public FOLLOW_TYPE follow_type = FOLLOW_TYPE.UNKNOWN;

    public override void init(callbackInit in_initcallback)
    {
        if (_type == TYPE.UNKNOWN)
        {
            // Marks itself with TYPE.ITEM when the type is still unset.
            _type = TYPE.ITEM;
        }

        initFirst();

        if (in_initcallback != null)
        {
            in_initcallback(this);
        }

    }

    public override void run()
    {
        setFollow();
    }

    public override void finish()
    {
    }

    /// <summary>
    /// The callback field is cleared before the call, so each assigned callback runs at most once.
    /// A callback may assign a new one for the next run.
    /// </summary>
    public void setFollow()
    {
        if (callback_excute_func != null)
        {
            callbackExecute cb = callback_excute_func;
            callback_excute_func = null;
            cb(this);
        }
    }

}
