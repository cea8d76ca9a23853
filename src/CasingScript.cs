using UnityEngine;

/// <summary>
/// A bullet casing that the weapons clone on each shot; only its transform is used.
/// </summary>
public class CasingScript : MonoBehaviour
{
}
