using UnityEngine;

/// <summary>
/// A costume the player owns; costumes are saved by name.
/// </summary>
public class ZGunCostume : ZGunItem {

	public string name;

	public ZGunCostume(KIND in_kind, string in_name) : base(in_kind, 1) {
		name = in_name;
	}
}
