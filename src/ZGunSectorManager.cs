using UnityEngine;

/// <summary>
/// Keeps the sector being played and tells whether the saved play mode is cow mode.
/// </summary>
public class ZGunSectorManager : MonoBehaviour {

	public ZGunSector.KIND current_sector = ZGunSector.KIND.BEGIN_00;

	public static bool COW_MODE {
		get {
			return UserDataManager.Instance.GetCowMode();
		}
	}

	// Cow mode replays a stage one band (LEVEL_STEP levels) below its target level, never below 0.
	public static int GetCowModeLevel(int in_target_level) {
		return Mathf.Max(in_target_level - ZGunXP.LEVEL_STEP, 0);
	}

	/// <summary>
	/// A scene named after a sector picks it; any other name keeps the saved sector.
	/// </summary>
	public void setCurrentStageBySceneName(string in_scene_name) {
		if (System.Enum.IsDefined(typeof(ZGunSector.KIND), in_scene_name)) {
			current_sector = (ZGunSector.KIND)System.Enum.Parse(typeof(ZGunSector.KIND), in_scene_name);
		} else {
			current_sector = UserDataManager.Instance.GetSectorKind();
		}
	}
}
