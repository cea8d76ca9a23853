/*
 * Controls one weapon-holding arm model. At start it hides its effects and its own GameObject. It
 * pairs its pivot parts with matching parts from another set and moves an effects pivot onto the
 * linked part once. On each shot it plays muzzle flash, smoke and light, then reports the shot
 * position and direction through a callback. initLink must run before
 * MoveComponentsPivotToConnectLink, because only initLink fills weapon_pivot.
 */
using UnityEngine;

public class HpsArmParts : MonoBehaviour
{
   // コールバック関数
   public delegate void callbackShot (HpsArms.ANI_KIND in_kind, Vector3 in_world_coord, Vector3 in_world_forward);
   /// <summary>
   /// Called at the end of shotEffectNow with ani_kind and the position and forward of
   /// shot_coord_go; while null, nobody is notified.
   /// </summary>
   public callbackShot callback_shot_func = null;

   [System.Serializable]
   public class components
   {
      /// <summary>
      /// When false, shotEffectNow skips the flash, smoke and light but still calls the callback.
      /// </summary>
      public bool use_this_commponents;
      public Transform pivot;

      [Header("Muzzleflash Holders")]
      public bool useMuzzleflash;
      public GameObject sideMuzzle;
      public GameObject topMuzzle;
      public GameObject frontMuzzle;
      /// <summary>
      /// Each shot picks a random entry for both the side and top sprites, so this must hold at
      /// least one sprite while useMuzzleflash is set.
      /// </summary>
      public Sprite[] muzzleflashSideSprites;

      [Header("Light Front")]
      public bool useLightFlash;
      public Light lightFlash;

      [Header("Particle System")]
      public bool playSmoke;
      public ParticleSystem smokeParticles;
   }

   #region Variables (Public)

   // Access variables
   public Animator ani;
   public HpsParts[] parts;
   public HpsArms.ANI_KIND ani_kind       = HpsArms.ANI_KIND.UNKNOWN;
   public components Components          = null;

   // マズルフラッシュのコリジョン座標.
   public GameObject shot_coord_go;

   // 武器を持たせる方法によって切り替わる"出力 角度"用GameObjectポインタ(ani_bodyで固定表示用)
   public GameObject body_for_ani;
   public GameObject body_spine;
   public Vector3   forcely_body_rot         = new Vector3(0f, 0f, 0f);
   /// <summary>
   /// Slot RIGHT receives the R_WEAPON part and slot LEFT the L_HAND part, both from initLink; not
   /// serialized, so it starts as two nulls on each load.
   /// </summary>
   [System.NonSerialized] public HpsParts[] weapon_pivot  = new HpsParts[2];
   public HpsParts weapon_pivot_right { get { return weapon_pivot[RIGHT]; } }
   public HpsParts weapon_pivot_left  { get { return weapon_pivot[LEFT]; } }

   // const定義
   public const int RIGHT = 0;
   public const int LEFT = 1;
   #endregion // end region Variables (Public)
   #region Variables (Private)

   /// <summary>
   /// Makes the reparenting in MoveComponentsPivotToConnectLink happen at most once, although every
   /// call reactivates the pivot.
   /// </summary>
   private bool _already_moved_componets_pivot = false;

   #endregion // end region Variables (Private)

   #region Functions (Public)

   /// <summary>
   /// Returns the first part whose kind matches, so later duplicates are never found; returns null
   /// when none match.
   /// </summary>
   public HpsParts searchPartsPivot(HpsParts.KIND in_kind)
   {
      // アタッチされたピボットを検索
      for(int i=0; i<parts.Length; ++i) {
         if(in_kind == parts[i].kind) {
            return parts[i];
         }
      }
      return null;
   }

   public void init() {
      hide();
   }

   /// <summary>
   ///	Hide this instance.
   /// </summary>
   public void hide()
   {
      // turn off the effects attached to this gameObject
      if(Components.useMuzzleflash) {
         Components.sideMuzzle.GetComponent<SpriteRenderer>().enabled = false;
         Components.topMuzzle.GetComponent<SpriteRenderer>().enabled = false;
         Components.frontMuzzle.GetComponent<SpriteRenderer>().enabled = false;
         // The light is switched off here only when useMuzzleflash is set.
         Components.lightFlash.enabled = false;
      }

      if(Components.pivot != null) {
         Components.pivot.gameObject.SetActive(false);
      }

      // Deactivating the GameObject also stops a running MuzzleFlash coroutine started on it.
      gameObject.SetActive(false);
   }

   /// <summary>
   ///	Links the given parts with the matching pivots of this instance.
   /// </summary>
   public void initLink(HpsParts[] in_parts_arr) {
      // Each matched pair points at each other through connect_link, and the source takes this
      // part's attach_part; for a source list of R_WEAPON and a kind absent here, only R_WEAPON
      // links and fills weapon_pivot[RIGHT].
      foreach(HpsParts src in in_parts_arr) {
         HpsParts trg = searchPartsPivot(src.kind);
         if(trg == null) {
            continue;
         }
         if(trg.kind == HpsParts.KIND.R_WEAPON) {
            weapon_pivot[RIGHT] = trg;
         }
         else if(trg.kind == HpsParts.KIND.L_HAND) {
            weapon_pivot[LEFT] = trg;
         }
         trg.connect_link = src;
         src.connect_link = trg;
         src.attach_part = trg.attach_part;
      }
   }

   public void MoveComponentsPivotToConnectLink()
   {
      if(Components.pivot == null) { return; }
      Components.pivot.gameObject.SetActive(true);

      // Components.pivotが接続先Pivotに移動するのは1回のみ
      if(_already_moved_componets_pivot) { return; }
      _already_moved_componets_pivot = true;

      for(int i=0; i<weapon_pivot.Length; ++i) {
         if(weapon_pivot[i] == null) { continue; }
         // Only the weapon pivot that currently parents Components.pivot counts; the pivot is
         // moved under that part's linked source part.
         if(weapon_pivot[i].transform == Components.pivot.parent) {
            Components.pivot.parent = weapon_pivot[i].connect_link.transform;
            break;
         }
      }
   }

	/// <summary>
	///	Shots the effect.
	/// </summary>
	public void shotEffectNow()
	{
      if(Components.use_this_commponents) {
			StartCoroutine(MuzzleFlash());

	      // Smoke and light flash
	      Components.smokeParticles.Play();
         if(Components.useLightFlash) {
            Components.lightFlash.enabled = true;
         }
      }

      if(callback_shot_func != null) {
         // shot_coord_go must be assigned whenever a callback is set.
         callback_shot_func(ani_kind, shot_coord_go.transform.position, shot_coord_go.transform.forward);
      }
   }

   #endregion // end region Functions (Public)
   #region Functions (Private)

   private System.Collections.IEnumerator MuzzleFlash()
   {
      if(Components.useMuzzleflash) {
         // Side Muzzle Flash
         Components.sideMuzzle.GetComponent<SpriteRenderer>().sprite = Components.muzzleflashSideSprites[Random.Range(0, Components.muzzleflashSideSprites.Length)];
         Components.topMuzzle.GetComponent<SpriteRenderer>().sprite = Components.muzzleflashSideSprites[Random.Range(0, Components.muzzleflashSideSprites.Length)];

         // Enable the game objects
         Components.sideMuzzle.GetComponent<SpriteRenderer> ().enabled = true;
         Components.topMuzzle.GetComponent<SpriteRenderer> ().enabled = true;
         Components.frontMuzzle.GetComponent<SpriteRenderer> ().enabled = true;
      }

      // If smoke is wanted then play it.
      if(Components.playSmoke) {
      	Components.smokeParticles.Play();
      }

      // Waits 0.02 seconds of scaled time, so a time scale of zero keeps the flash visible until
      // time resumes.
      yield return new WaitForSeconds(0.02f);

      // disable the effects if there are some
      if(Components.useMuzzleflash) {
         Components.sideMuzzle.GetComponent<SpriteRenderer> ().enabled = false;
         Components.topMuzzle.GetComponent<SpriteRenderer> ().enabled = false;
         Components.frontMuzzle.GetComponent<SpriteRenderer> ().enabled = false;
      }
      if(Components.useLightFlash) {
         Components.lightFlash.enabled = false;
      }
   }

   #endregion // end region Functions (Private)
}
