/*
 * Shows a hit number that pops up, wobbles and rises, then hides itself. init creates the Ticker
 * and hides the object, so it must run before setAndStart. setAndStart fills in either a TextMesh
 * or an image number and starts the ENLARGE phase. Update then runs one phase per frame: ENLARGE
 * grows the scale, VIB squashes and stretches it, and UP moves the object upward until the ticker
 * ends and the object deactivates. Critical hits multiply the scales by CRITICAL_SCALE_RATE.
 */
using UnityEngine;

public class DamageEffect : MonoBehaviour {
	
	public enum ACT {
		NONE,
		ENLARGE,
		VIB,
		UP
	}
	
	ACT _act;
	Ticker _ticker;

	public float CRITICAL_SCALE_RATE = 2.0f;
	
	[Header("Enlarge")]
	public float enlarge_tick;
	[Header("Vib")]
	public int vib_count;
	public float vib_tick;
	public float vib_scale = 2.0f;
	[Header("Up")]
	public float up_speed;
	public float up_tick;
	public TextMesh text_line;
	
	bool _is_critical;
	public bool is_critical { get { return _is_critical; } }

	public int IMG_DIGIT_MAX = 7;
	ImgNumberEx _img_numbers = null;

	[Header("Image Number")]
	public Transform pivot_img_num = null;
	public Color img_num_color = Color.white;

	public void init() {
		if (null == _ticker) {
			_ticker = new Ticker();		
		}
		
		_act = ACT.NONE;
		gameObject.SetActive(false);
	}
	
	public void setAndStart(int in_attack_point, bool in_is_critical) {
		setAndStart(in_attack_point.ToString(), in_is_critical);
	}

	public void setAndStart(string in_txt, bool in_is_critical) {
		_is_critical = in_is_critical;

		// 3DText!
		if (text_line != null) {
			text_line.text = in_txt;
		}
		else {
			// The image number is created once and reused, and only when no TextMesh is assigned.
			if(_img_numbers == null) {
				_img_numbers = ImgNumberManager.Instance.CreateImageNumber(IMG_DIGIT_MAX, ImgNumberEx.ALIGN.CENTER, pivot_img_num);
				_img_numbers.transform.localScale = Vector3.one * 1.2f;
			}

			var result = _img_numbers.ShowString(in_txt, img_num_color);
			if(result == ImgNumberEx.ShowStringState.Idle) {
				EtcUtil.ChangeLayersRecursively(_img_numbers.transform, gameObject.layer);
			}
		}
		
		_act = ACT.ENLARGE;
		_ticker.setInfoAndStart(enlarge_tick, false);

		// Scale and rotation are reset here but position is not, so the caller places the effect
		// before starting it.
		transform.localScale = Vector3.zero;
		transform.eulerAngles = Vector3.zero;
		
		gameObject.SetActive(true);	
	}
	
	void Update () {
		switch(_act) {
		case ACT.ENLARGE:
			runEnlarge();
			break;
		case ACT.VIB:
			runVib();
			break;
		case ACT.UP:
			runUp();
			break;
		}
	}
	
	void runEnlarge() {
		float cur_scale = 0.0f;
		if (_ticker.runTick(Time.deltaTime)) {
			_act = ACT.VIB;
			_ticker.setInfoAndStart(vib_tick, true);
			
			// The last frame of a phase is pinned to full scale, so the next phase starts from it.
			cur_scale = 1.0f;
		}
		else {
			cur_scale = _ticker.f;
		}

		if (true == _is_critical) {
			cur_scale *= CRITICAL_SCALE_RATE;
		}
		
		transform.localScale = new Vector3(cur_scale, cur_scale, cur_scale);
	}
	
	void runVib() {
		float cur_scale = 0.0f;
		if (_ticker.runTick(Time.deltaTime)) {
			_act = ACT.UP;
			_ticker.setInfoAndStart(up_tick, true);
			
			cur_scale = 1.0f;
		}
		else {	
			cur_scale = _ticker.sin_f;
		}
		
		// The amplitude decays with (1 - value). With vib_scale 2, vib_count 2 and a sin_f value
		// of 0.125, the sine is 1 and the result is 2 × 0.875 = 1.75, so x is -0.75 and y is 2.75.
		// At the end the value is 1, this term is 0, and the scale returns to its base.
		float tmp_scale = vib_scale * Mathf.Sin(2.0f * Mathf.PI * vib_count * cur_scale) * (1.0f - cur_scale);
		
		float tmp_scale2 = 1.0f;
		if (true == _is_critical) {
			tmp_scale2 *= CRITICAL_SCALE_RATE;
			tmp_scale *= CRITICAL_SCALE_RATE;
		}
		transform.localScale = new Vector3(-tmp_scale + tmp_scale2, tmp_scale + tmp_scale2, 1);
	}	
	
	void runUp() {
		if (_ticker.runTick(Time.deltaTime)) {
			transform.localScale = new Vector3(0, 0, 0);
			gameObject.SetActive(false);
			_act = ACT.NONE;
			return;
		}
		
		float move = up_speed * Time.deltaTime;
		float tmp_x = transform.localPosition.x;
		float tmp_y = transform.localPosition.y + move;
		float tmp_z = transform.localPosition.z;
		transform.localPosition = new Vector3(tmp_x, tmp_y, tmp_z);
	}
}
