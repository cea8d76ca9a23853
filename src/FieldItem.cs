using UnityEngine;

/// <summary>
/// A pick-up dropped on the field; cow_mode_item is dropped instead in cow mode.
/// </summary>
public class FieldItem : MonoBehaviour {

	public ZGunItem.KIND item_kind = ZGunItem.KIND.UNKNOWN;
	public FieldItem cow_mode_item;
}
