/*
 * Sets up a scene on Start: spawns the stage UI, initialises environment info, and creates each
 * persistent manager from its prefab only when none exists yet, initialising it right after.
 */
using UnityEngine;
using UnityEngine.SceneManagement ;
public class ZGunInit : MonoBehaviour
{
	public ZGunUI         	prefab_ui_stage ;

	public DontDestroyRes 	prefab_res		 ;

	[Header("Manger")]
	public GunEffectManager gun_eff_manager_prefab;
	public AiManager      ai_manager_prefab  ;

	void Start()
	{
		load();
	}

	public void load()
	{
		ZGunUI ui = Instantiate     ( prefab_ui_stage );
		              ui.gameObject.SetActive ( true );

         EnvInfo.Instance.init()  ;
         // 싱글톤 매니저들 초기화
         if ( !DontDestroyRes.IsAlreadyExit() && prefab_res != null) {
			// 초기 로드
			Instantiate ( prefab_res);
			DontDestroyRes.Instance.Init ();
			// Relies on Init above having run first; the current stage is picked by the active
			// scene's name.
			DontDestroyRes.Instance.sector_manager.setCurrentStageBySceneName ( SceneManager.GetActiveScene().name);
            DontDestroyRes.Instance.tutorial_manager.LoadDiskAll();
		}

			// Sits outside the guards, so the weapon reset runs on every load.
			WeaponManager.Instance.DoResetAll ();

		if ( !GunEffectManager.IsAlreadyExit() && gun_eff_manager_prefab!=null) {
			GunEffectManager gun_eff = Instantiate ( gun_eff_manager_prefab);
			gun_eff.gameObject.SetActive ( true );
			GunEffectManager.Instance.init ();
		}

		if ( !AiManager.IsAlreadyExit() && ai_manager_prefab!=null) {
			Instantiate ( ai_manager_prefab);
			AiManager.Instance.init();
		}
	}
}
