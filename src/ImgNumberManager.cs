/*
 * One lazily created instance hands out image numbers. Each is a new object under in_parent with
 * in_max_digit hidden digit slots, ready for ShowString.
 */
using UnityEngine;

/// <summary>
/// Creates image numbers. Only the CENTER alignment exists.
/// </summary>
public class ImgNumberManager
{
    static ImgNumberManager _instance;
    public static ImgNumberManager Instance {
        get {
            if(_instance == null) {
                _instance = new ImgNumberManager();
            }
            return _instance;
        }
    }

    public ImgNumberEx CreateImageNumber(int in_max_digit, ImgNumberEx.ALIGN in_align, Transform in_parent) {
        ImgNumberEx out_num = new GameObject("img_number").AddComponent<ImgNumberEx>();
        // Passing false keeps the new object's local pose under in_parent.
        out_num.transform.SetParent(in_parent, false);
        out_num.init(in_max_digit);
        return out_num;
    }
}
