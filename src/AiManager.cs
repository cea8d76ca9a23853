using UnityEngine;

/// <summary>
/// Holds the enemies of the stage and survives scene loads; created once by ZGunInit.
/// </summary>
public class AiManager : MonoBehaviour {

	private static AiManager _instance = null;
	public static AiManager Instance { get { return _instance; } }

	public static bool IsAlreadyExit() {
		return _instance != null;
	}

	void Awake() {
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Readies the enemy parts under this object: drop tables, death scatter with the pieces'
	/// pose stored while they are in place, and hit flash.
	/// </summary>
	public void init() {
		foreach (ZGunDropper dropper in GetComponentsInChildren<ZGunDropper>(true)) {
			dropper.init();
		}
		foreach (DIE_TO_PARTICLE die in GetComponentsInChildren<DIE_TO_PARTICLE>(true)) {
			die.init();
			die.setStoreLocal();
		}
		foreach (FlashOutEffect flash in GetComponentsInChildren<FlashOutEffect>(true)) {
			flash.setAuto();
		}
	}
}
