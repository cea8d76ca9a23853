using UnityEngine;

/// <summary>
/// Counts down a span of time. f is the part gone, 0 to 1; when started with in_use_sin, sin_f is
/// sin(f·π/2), which rises fast and eases into 1.
/// </summary>
public class Ticker
{
    public float f;
    public float sin_f;

    float _tick;
    float _cur_time;
    bool _use_sin;

    public void setInfoAndStart(float in_tick, bool in_use_sin) {
        _tick = in_tick;
        _use_sin = in_use_sin;
        _cur_time = 0f;
        f = 0f;
        sin_f = 0f;
    }

    /// <summary>
    /// True once the time is used up.
    /// </summary>
    public bool runTick(float in_dt) {
        _cur_time += in_dt;
        f = (_tick > 0f) ? Mathf.Min(_cur_time / _tick, 1f) : 1f;
        if(_use_sin) {
            sin_f = Mathf.Sin(f * Mathf.PI * 0.5f);
        }
        return _cur_time >= _tick;
    }
}
