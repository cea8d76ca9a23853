/*
 * Does nothing until PlayStart sets _mat, and clears _mat once the fade ends. It stays idle until
 * PlayStart runs again.
 */
using UnityEngine;

/// <summary>
/// Fades the "_TintColor" alpha of its renderer's material from 1 to 0 over life_time.
/// </summary>
public class TintedAlphaBlend : MonoBehaviour
{
    public float life_time = 1f;

    Ticker _ticker;
    Material _mat;

    public void PlayStart() {
        _ticker = new Ticker();
        _ticker.setInfoAndStart(life_time, false);
        _mat = GetComponent<Renderer>().material;
        setAlpha(1f);
    }

    void Update() {
        if(_mat == null) {
            return;
        }
        bool is_end = _ticker.runTick(Time.deltaTime);
        // With life_time 1 at 60 frames a second, alpha is 0.5 after 30 frames. f is capped at 1,
        // so the last tick sets alpha to exactly 0.
        setAlpha(1f - _ticker.f);
        if(is_end) {
            _mat = null;
        }
    }

    void setAlpha(float in_alpha) {
        Color tint = _mat.GetColor("_TintColor");
        tint.a = in_alpha;
        _mat.SetColor("_TintColor", tint);
    }
}
