/*
 * A talk event with a countdown. setRemainRunTick loads the countdown and runTick drains it, so
 * the caller can decide when the talk ends. run itself does nothing.
 */
using UnityEngine;

public class ADVentTalk : ADVent
{
    public string talk_lines_tag;
    protected string _talk_lines;
    public string talk_lines { get { return _talk_lines; } }

    protected float _run_remain_tick = 0f;
    /// <summary>
    /// Default countdown for setRemainRunTick(). The value -1 makes the first runTick report the
    /// talk as done.
    /// </summary>
    public float remain_tick = -1f;
    public float execute_run_tick = -1f;
    public float run_remain_tick { get { return _run_remain_tick; } }

    public override void init(callbackInit in_initcallback)
    {
        if (_type == TYPE.UNKNOWN)
        {
            _type = TYPE.TALK;
        }

        initFirst();

        if (in_initcallback != null)
        {
            in_initcallback(this);
        }

    }

    public override void run()
    {
    }

    public override void finish()
    {
    }

    public void setRemainRunTick()
    {
        _run_remain_tick = remain_tick;
    }

    public void setRemainRunTick(float in_tick)
    {
        _run_remain_tick = in_tick;
    }

    public void setTalkLines(string in_str)
    {
        _talk_lines = in_str;
    }

    /// <summary>
    /// Returns true once the countdown reaches zero or below. For example, a countdown of 2 with
    /// ticks of 0.5 returns true on the fourth call.
    /// </summary>
    public bool runTick(float in_frame_tick)
    {
        _run_remain_tick -= in_frame_tick;
        if (_run_remain_tick <= 0f)
        {
            return true;
        }

        return false;
    }

}
