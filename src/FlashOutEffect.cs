/*
 * Makes renderers glow with flash_color through their _EmissionColor property and fades the glow
 * out over a given time. setAuto disables the component and, if no renderers are assigned, gathers
 * child renderers whose material has that property. PlayNow enables the component so Update writes
 * the fading color each frame and disables itself when time runs out. DoReset turns the glow off
 * at once.
 */
using System.Collections.Generic;
using UnityEngine;

// 기본적으로 MeshRenderer이 있는 경우에만 완전하게 처리함.
public class FlashOutEffect : MonoBehaviour
{
    public Renderer[] apply_renderer = null;
    public Color flash_color = Color.white; // white가 기본
    
    private enum ACT
    {
        None,
        FLASH,
    }

    private ACT _act = ACT.None;
    Ticker _ticker;
    
    private float _cur_time = 0f;

    // 에디터에서 쓰는건 레퍼런스 않해도 괜찮음
    public void setAuto()
    {
        this.enabled = false;

        if( apply_renderer == null || apply_renderer.Length < 1 )
        {
            List<Renderer> tmp_list = new List<Renderer>();
            apply_renderer = gameObject.GetComponentsInChildren<Renderer>();
            foreach (var one in apply_renderer)
            {
                if( one.material == null || false == one.material.HasProperty("_EmissionColor") ){ continue; }

                tmp_list.Add(one);
            }

            apply_renderer = tmp_list.ToArray();
            tmp_list = null;
        }
    }

    public bool PlayNow(float in_flash_time)
    {
        if( apply_renderer.Length < 1 ){ return false; }

        this.enabled = true;
        _cur_time = in_flash_time;

        return true;
    }

    public void DoReset()
    {
        this.enabled = false;

        for( int i=0; i<apply_renderer.Length; ++i )
        {
            if( apply_renderer[i] == null ){ continue; }

            Material mat = apply_renderer[i].material;
            mat.SetColor("_EmissionColor", Color.black);
        }
    }

    void Update()
    {
        _cur_time -= Time.deltaTime;
        // Clamping to zero makes the final frame write black, since sin(0) is 0.
        if(_cur_time < 0f)
        {
            this.enabled = false;
            _cur_time = 0f;
        }

        // Brightness is sin(remaining × π/2) mapped to gamma space. With 0.5 seconds left the sine
        // is about 0.71, which maps to about 0.86. Remaining times above 1 make the glow rise
        // first and peak when 1 second is left.
        float mod = Mathf.Sin(_cur_time * (Mathf.PI / 2));
        Color tintColor = flash_color * Mathf.LinearToGammaSpace(mod);
            

        for( int i=0; i<apply_renderer.Length; ++i )
        {
            if( apply_renderer[i] == null ){ continue; }

            Material mat = apply_renderer[i].material;
            mat.SetColor("_EmissionColor", tintColor);
        }
    }

}
