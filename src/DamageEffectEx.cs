/*
 * Drives a titled popup with an optional icon through grow, wobble, hold and rise phases, then
 * hides it and reports back. init creates the Ticker and hides the object. justSet builds the
 * icon, sets the title and sizes the background panel around the text. justStart stores a close
 * callback, starts the tint and grows the popup from zero scale. Update advances ENLARGE, VIB, an
 * optional WAIT and UP, after which hideNow fires the callback and deactivates the object.
 */
using UnityEngine;

public class DamageEffectEx : MonoBehaviour {
	
	public enum ACT {
		NONE,
		ENLARGE,
		VIB,
        WAIT,
		UP
	}

	public delegate void callbackClosed(DamageEffectEx in_self);
	protected callbackClosed _callback_closed_func = null; 

    ACT _act;
	Ticker _ticker;
	
	public Transform pivot;
	public GameObject go_pannel;
	public Transform pivot_icon;

    [Space(4f)]
    [Header("Enlarge")]
  	public float enlarge_tick = 0.25f;

	[Header("Vib")]
	public int vib_count = 2;
	public float vib_tick = 1.1f;
	public float vib_scale = 0.3f;

	[Header("Wait")]
	public float wait_tick = 5.0f;

    [Header("Up")]
	public float up_speed;
	public float up_tick;
	
	public TextMesh title_text;
	public TintedAlphaBlend title_tint;
	public bool no_bg = false;	
	
	int _env_info_id;
	Renderer _rend_title_text;
	Renderer _rend_title_bg;

	float _bound_min_x;
	float _bound_max_x;
	float _full_height;

	NormalPlane _cur_np = null;
	
	public void init() {
		if (null == _ticker) {
			_ticker = new Ticker();
		}
		
		_act = ACT.NONE;
		gameObject.SetActive(false);
	}
	
    public void justSet(string in_sprite_name, float in_sprite_scale, string in_title, int in_env_info_id) {
        // The id must be stored before createIcon, which reads it to choose the icon's layer. The
        // icon must also exist before sizing, because the panel is widened when an icon is
        // present.
        _env_info_id = in_env_info_id;

        createIcon(in_sprite_name, in_sprite_scale);
        title_text.text = in_title;

		if(title_tint != null) {
			chageScaleTitleBG();
		}
    }

	public void justStart(callbackClosed in_closed_func) {
		_callback_closed_func = in_closed_func;

        startTint();

		_act = ACT.ENLARGE;
		_ticker.setInfoAndStart(enlarge_tick, false);

		transform.localScale = Vector3.zero;

        gameObject.SetActive(true);	
    }

    void Update () {
		switch(_act) {
            case ACT.ENLARGE: {
                runEnlarge();
                break;
            }
            case ACT.VIB: {
                runVib();
                break;
            }
			case ACT.WAIT: {
				runWait();
                break;
            }
            case ACT.UP: {
                runUp();
                break;
            }
		}
	}
	
	void runEnlarge() {
		float cur_scale = 0.0f;
		if (_ticker.runTick(Time.deltaTime)) {
			_act = ACT.VIB;
			_ticker.setInfoAndStart(vib_tick, true);
			
			cur_scale = 1.0f;
		}
		else {
			cur_scale = _ticker.f;
		}

		transform.localScale = Vector3.one * cur_scale;
	}
	
	void runVib() {
		float cur_scale = 0.0f;
		if (_ticker.runTick(Time.deltaTime)) {
			// A wait_tick of zero or less skips the hold and goes straight to the rise.
			if (0.0f < wait_tick) {
				setWait();
			}
			else {
				setUp();
			}
			
			cur_scale = 1.0f;
		}
		else {	
			cur_scale = _ticker.sin_f;
		}
		
		// With the defaults vib_scale 0.3 and vib_count 2, a sin_f value of 0.125 gives 0.3 × 1 ×
		// 0.875 = 0.2625, so the scale is (0.7375, 1.2625, 1). The (1 - value) factor brings it
		// back to (1, 1, 1) at the end.
		float tmp_scale = vib_scale * Mathf.Sin(2.0f * Mathf.PI * vib_count * cur_scale) * (1.0f - cur_scale);

		transform.localScale = new Vector3(-tmp_scale + 1, tmp_scale + 1, 1);
	}

    protected void setWait() {
        _act = ACT.WAIT;
        _ticker.setInfoAndStart(wait_tick, false);
    }
    protected void runWait() {
        if (_ticker.runTick(Time.deltaTime)) {
			setUp(); 
            return;             
        }        
    }

	public bool IsOut() {
		if (_act == ACT.UP || _act == ACT.NONE) {
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Callers use this to cut the hold short. It also switches to the rise during ENLARGE or VIB,
	/// and is ignored once the popup is rising or idle.
	/// </summary>
	public void setUp() {
		if (_act == ACT.UP || _act == ACT.NONE) {
			return;
		}
		
		_act = ACT.UP;
		
		_ticker.setInfoAndStart(up_tick, true);
	}
		
	void runUp() {
		if (_ticker.runTick(Time.deltaTime)) {
			hideNow();
			return;
		}
		
		float move = up_speed * Time.deltaTime;
		float tmp_x = transform.localPosition.x;
		float tmp_y = transform.localPosition.y + move;
		float tmp_z = transform.localPosition.z;
		transform.localPosition = new Vector3(tmp_x, tmp_y, tmp_z);
	}

	protected void hideNow() {
		if(_callback_closed_func != null) {
			// The field is cleared before the call, so the callback fires at most once per
			// justStart.
			callbackClosed tmp_fun = _callback_closed_func;
			_callback_closed_func = null;
			tmp_fun(this);
		}

		_act = ACT.NONE;
		gameObject.SetActive(false);
		
	}	

	void startTint() {
		if (title_tint == null) {
			return;
		}
		if (no_bg) {
			title_tint.gameObject.SetActive(false);
		}
		else {
			title_tint.life_time = wait_tick;
			title_tint.PlayStart();
		}
	}

	void chageScaleTitleBG() {
		// The panel is reset to unit scale first, so the background bounds give its base size
		// before the new scale is computed.
		pivot.localPosition = Vector3.zero;
		go_pannel.transform.localScale = Vector3.one;
		
		if (null == _rend_title_text) {
			_rend_title_text = title_text.GetComponent<Renderer>();
		}
		if (null == _rend_title_bg) {		
			_rend_title_bg = title_tint.GetComponent<Renderer>();		
		}

		// A zero-width or zero-height background would divide by zero below. In that case the
		// height is zeroed and the cached x bounds keep their earlier values.
		if (Mathf.Approximately(_rend_title_bg.bounds.size.x, 0.0f)) {
			_full_height = 0.0f;
			return;
		}
		if (Mathf.Approximately(_rend_title_bg.bounds.size.y, 0.0f)) {
			_full_height = 0.0f;
			return;
		}
				
		// The width is the text width plus 0.4, plus another 0.4 when an icon exists, divided by
		// the background width. A text 2.0 wide with an icon, over a background 1.4 wide, gives
		// 2.8 / 1.4 = 2.0. The height uses a 0.1 margin the same way.
		float tmp_scale_x = _rend_title_text.bounds.size.x + 0.4f;
		if (null != _cur_np) {
			tmp_scale_x += 0.4f;
		}
		tmp_scale_x /= _rend_title_bg.bounds.size.x;
		float tmp_scale_y = (_rend_title_text.bounds.size.y + 0.1f) / _rend_title_bg.bounds.size.y;
		go_pannel.transform.localScale = new Vector3(tmp_scale_x, tmp_scale_y, 1);
		
		
		// The pivot's world x moves to the background's left edge, and the bounds are cached for
		// GetMinX, GetMaxX and GetHalfHeight.
		pivot.position = new Vector3(_rend_title_bg.bounds.min.x, pivot.position.y, pivot.position.z);
		transform.localScale = Vector3.one;

		_bound_min_x = _rend_title_bg.bounds.min.x;
		_bound_max_x = _rend_title_bg.bounds.max.x;
		_full_height = _rend_title_bg.bounds.size.y;
	}

	public float GetMinX() {
		return _bound_min_x;
	}

	public float GetMaxX() {
		return _bound_max_x;
	}

	public float GetHalfHeight() {
		return _full_height * 0.5f;
	}

	void createIcon(string in_sprite_name, float in_sprite_scale) {
        _cur_np = ZGDef.CreateIcon(_cur_np, in_sprite_name);
        if (null == _cur_np) {
            return;
        }

        _cur_np.transform.parent = pivot_icon;
        _cur_np.transform.localPosition = Vector3.zero;
        _cur_np.transform.localScale = Vector3.one * in_sprite_scale;

        EtcUtil.ChangeLayersRecursively(_cur_np.transform, EnvInfo.Instance.GetLayer(_env_info_id));
	_cur_np.gameObject.SetActive(true);
	}
}
