using UnityEngine;

/// <summary>
/// The tutorial state: the step the player has reached, saved on disk.
/// </summary>
public class ZGunTutorialManager : MonoBehaviour {

	private const string KEY_TUTORIAL_STEP = "TUTORIAL_STEP";

	public int tutorial_step = 0;

	public void LoadDiskAll() {
		tutorial_step = PlayerPrefs.GetInt(KEY_TUTORIAL_STEP, 0);
	}
}
