using UnityEngine;

public static class EtcUtil
{
    /// <summary>
    /// Sets the layer of the object and of every object under it.
    /// </summary>
    public static void ChangeLayersRecursively(Transform in_trans, int in_layer) {
        in_trans.gameObject.layer = in_layer;
        foreach(Transform child in in_trans) {
            ChangeLayersRecursively(child, in_layer);
        }
    }
}
