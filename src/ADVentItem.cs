/*
 * An item event holding an item tag, a quantity and a give type. Its run hands itself to
 * callback_give_item_func and stores the returned value as its finished state.
 */
using UnityEngine;

public class ADVentItem : ADVent
{
    public enum GIVE_TYPE
    {
        UNKNOWN = -1
        , GIVE
        , TAKE
        , DROP
    }

    public delegate bool callbackGiveItem(ADVentItem in_adv); //실행( 리턴은 작동후 완료가 되었는가? )
    public callbackGiveItem callback_give_item_func = null;

    /// <summary>
    /// These are set only in the inspector; the class exposes them read-only.
    /// </summary>
    [SerializeField] protected string _item_tag;
    [SerializeField] protected int _quantity;
    [SerializeField] protected GIVE_TYPE _give_type = GIVE_TYPE.UNKNOWN;



    public GIVE_TYPE give_type { get { return _give_type; } }
    public string item_tag { get { return _item_tag; } }
    public int quantity { get { return _quantity; } }



    /// <summary>
    /// The type is set to ITEM only when it is still UNKNOWN.
    /// </summary>
    public override void init(callbackInit in_initcallback)
    {
        if (_type == TYPE.UNKNOWN)
        {
            _type = TYPE.ITEM;
        }

        initFirst();

        if (in_initcallback != null)
        {
            in_initcallback(this);
        }

    }

    /// <summary>
    /// With no callback assigned, run does nothing and the finished state is left as it was.
    /// </summary>
    public override void run()
    {
        if (callback_give_item_func != null)
        {
            setIsFinished(callback_give_item_func(this));
        }
    }

    public override void finish()
    {
    }

}
