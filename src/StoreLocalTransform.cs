using UnityEngine;

/// <summary>
/// A snapshot of a transform's local position, rotation and scale that can be put back.
/// </summary>
public class StoreLocalTransform
{
    Vector3 _local_position;
    Vector3 _local_euler_angles;
    Vector3 _local_scale;

    public StoreLocalTransform(Transform in_trans) {
        _local_position = in_trans.localPosition;
        _local_euler_angles = in_trans.localEulerAngles;
        _local_scale = in_trans.localScale;
    }

    public void PasteTo(Transform in_trans) {
        in_trans.localPosition = _local_position;
        in_trans.localEulerAngles = _local_euler_angles;
        in_trans.localScale = _local_scale;
    }
}
