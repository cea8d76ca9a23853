using UnityEngine;

/// <summary>
/// Base of the per-stage tile info components.
/// </summary>
public class GTileInfo : MonoBehaviour
{
}
