using UnityEngine;

/// <summary>
/// The stage UI root; ZGunInit shows a clone of it on every load.
/// </summary>
public class ZGunUI : MonoBehaviour {
}
