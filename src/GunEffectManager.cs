using UnityEngine;

/// <summary>
/// Holds the hit effects of the stage and survives scene loads; created once by ZGunInit.
/// </summary>
public class GunEffectManager : MonoBehaviour {

	private static GunEffectManager _instance = null;
	public static GunEffectManager Instance { get { return _instance; } }

	public static bool IsAlreadyExit() {
		return _instance != null;
	}

	void Awake() {
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Readies every damage number and label popup under this object; each hides until started.
	/// </summary>
	public void init() {
		foreach (DamageEffect eff in GetComponentsInChildren<DamageEffect>(true)) {
			eff.init();
		}
		foreach (DamageEffectEx eff in GetComponentsInChildren<DamageEffectEx>(true)) {
			eff.init();
		}
	}
}
