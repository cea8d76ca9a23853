using UnityEngine;

/// <summary>
/// The stage clock: pass_time_normalize is the part of stage_time that has passed, 0..1.
/// </summary>
public class GameControl : MonoBehaviour {

	public static float pass_time_normalize = 0;

	public float stage_time = 60.0f;

	private float _pass_time = 0;

	void Update() {
		_pass_time += Time.deltaTime;
		pass_time_normalize = Mathf.Clamp01(_pass_time / stage_time);
	}
}
