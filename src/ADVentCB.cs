/*
 * An event whose run hands itself to callback_event_func and stores the callback's result as its
 * finished state. With no callback assigned, run does nothing.
 */
using UnityEngine;

public class ADVentCB : ADVent
{
    public delegate bool callbackEvent(ADVentCB in_adv); //실행( 리턴은 작동후 완료가 되었는가? )
    public callbackEvent callback_event_func = null;

    [SerializeField] protected int _cb_uid = -1;

    public int cb_uid { get { return _cb_uid; } }

    /// <summary>
    /// The type is set to CALLBACK only when it is still UNKNOWN, so a type set elsewhere is kept.
    /// The init callback runs after initFirst.
    /// </summary>
    public override void init(callbackInit in_initcallback)
    {
        if (_type == TYPE.UNKNOWN)
        {
            _type = TYPE.CALLBACK;
        }

        initFirst();

        if (in_initcallback != null)
        {
            in_initcallback(this);
        }

    }

    public override void run()
    {
        if (callback_event_func != null)
        {
            setIsFinished(callback_event_func(this));
        }
    }

    public override void finish()
    {
    }

}
