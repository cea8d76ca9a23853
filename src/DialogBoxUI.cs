/*
 * Runs a dialog box through a small state machine. setToType stores the type and the overlay text
 * tag, and for OPENNING it starts a 0.25-second ticker from zero scale. Update then scales the box
 * each frame from the ticker until it finishes, sets full scale, switches to RUN and shows the
 * overlay text. The OK and cancel buttons call whatever delegates the owner has assigned.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ダイアログボックスのUIを管理する
/// </summary>
public class DialogBoxUI : WGoContainter
{
    public enum ACT
    {
        NONE,
        OPENNING,
        RUN,
        CLOSING,

        SET_INVISIBLE,
    }

    public enum TYPE
    {
        UNKNOWN = 0,

        BIRD_LEVEL_UP
    }

    public delegate void delegateOkBtn();
    public delegateOkBtn callback_ok_btn_func;
    public delegate void delegateCancelBtn();
    public delegateCancelBtn callback_cancel_btn_func;

    ACT _act;
    TYPE _dlg_type;
    Ticker _ticker;
    string _os_text_tag = string.Empty;

    /// <summary>
    /// ダイアログボックスのタイプ
    /// </summary>
    public TYPE dlg_type
    {
        get
        {
            return _dlg_type;
        }
    }

    public void setToType( TYPE in_type, ACT in_set_act, string in_os_tag )
    {
        _dlg_type = in_type;

        // The ticker is created on first use and reused by later calls.
        if ( _ticker == null ) {
            _ticker = new Ticker();
        }

        _os_text_tag = in_os_tag;

        _act = in_set_act;

        if ( in_set_act == ACT.OPENNING ) {
            _ticker.setInfoAndStart( 0.25f, true );

            transform.localScale = new Vector3(0,0,0);
        }

        OSLibAdapter.Instance.setOverlayTextFromStringBuf( _os_text_tag );
        // The overlay text stays hidden while the dialog grows and is shown only once the opening
        // finishes, or at once when the dialog is set straight to RUN.
        OSLibAdapter.Instance.setOverlayTextVisible( _os_text_tag, _act == ACT.RUN );
    }

    public void setInvisible()
    {
        if ( _os_text_tag != null ) {
            OSLibAdapter.Instance.setOverlayTextVisible( _os_text_tag, false );
        }

        _os_text_tag = string.Empty;
        // Update has no branch for SET_INVISIBLE, so the box stops animating.
        _act = ACT.SET_INVISIBLE;
    }

    void Update()
    {
        // Only OPENNING and RUN do per-frame work; NONE, CLOSING and SET_INVISIBLE leave the box
        // as it is.
        switch ( _act ) {
        case ACT.OPENNING:
            oppenningRun();
            break;

        case ACT.RUN:
            run();
            break;
        }
    }

    private void oppenningRun()
    {
        // When runTick returns true, the box gets full scale and the overlay text is shown.
        if ( _ticker.runTick( Time.deltaTime ) ) {
            transform.localScale = new Vector3(1,1,1);
            _act = ACT.RUN;
            OSLibAdapter .Instance.setOverlayTextVisible( _os_text_tag, true );

        } else {
            // All three axes use the same sin_f, so the box grows evenly.
            transform.localScale = new Vector3(_ticker.sin_f,_ticker.sin_f,_ticker.sin_f);
        }
    }

    private void run()
    {
    }

    /// <summary>
    /// If no delegate is assigned, pressing the button does nothing.
    /// </summary>
    public void okBtn()
    {
        if ( callback_ok_btn_func != null ) {
            callback_ok_btn_func();
        }
    }

    public void cancelBtn()
    {
        if ( callback_cancel_btn_func != null ) {
            callback_cancel_btn_func();
        }
    }
}
