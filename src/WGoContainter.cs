using UnityEngine;

/// <summary>
/// Base of the UI containers such as DialogBoxUI; it adds nothing to MonoBehaviour.
/// </summary>
public class WGoContainter : MonoBehaviour
{
}
