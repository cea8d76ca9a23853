using UnityEngine;

/// <summary>
/// Shared game definitions: a level-up cost entry, the player texts and how values are shown.
/// </summary>
public class ZGDef {

	public class NEED {
		public ZGunItem.KIND kind;
		public int quantity;
	}

	public static string NEED_SKILL_LEVEL { get { return text("NEED_SKILL_LEVEL"); } }
	public static string NEED_HP_LEVEL { get { return text("NEED_HP_LEVEL"); } }
	public static string WALK_SPEED { get { return text("WALK_SPEED"); } }
	public static string RUN_SPEED { get { return text("RUN_SPEED"); } }
	public static string CannotMove { get { return text("CannotMove"); } }

	private static string text(string in_key) {
		return LocalizedStringScript.Instance.returnString(in_key);
	}

	/// <summary>
	/// An HP spec is shown as a whole number, spec × 100 rounded: 1.496 shows 150.
	/// </summary>
	public static int ConvertVisualHP(float in_spec) {
		return (int)System.Math.Round(in_spec * 100);
	}

	public static string ConvertVisualSec(float in_sec) {
		return string.Format("{0:0.##} sec", in_sec);
	}

	/// <summary>
	/// Shows the named sprite on the given icon, making one when there is none. No name removes the
	/// icon and returns null.
	/// </summary>
	public static NormalPlane CreateIcon(NormalPlane in_np, string in_sprite_name) {
		if (string.IsNullOrEmpty(in_sprite_name)) {
			if (in_np != null) {
				Object.Destroy(in_np.gameObject);
			}
			return null;
		}
		if (in_np == null) {
			in_np = new GameObject("icon").AddComponent<NormalPlane>();
		}
		in_np.SetSprite(in_sprite_name);
		return in_np;
	}
}
