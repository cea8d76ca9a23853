/*
 * Holds the lower-body Animator and its pivot parts, and pairs each pivot with the attach part of
 * the same kind. initLink sets connect_link in both directions and copies the pivot's attach_part
 * onto the attach part, which HpsCh.attachPart later uses to pick a rig.
 */
using UnityEngine;

public class HpsLowbody : MonoBehaviour {
    public Animator ani;
    public HpsParts[] parts;
    
    /// <summary>
    /// Linear search that returns the first part of the kind, or null when there is none.
    /// </summary>
    public HpsParts searchPartsPivot(HpsParts.KIND in_kind)  {
        for(int i = 0; i < parts.Length; i++) {
            if(in_kind == parts[i].kind) {
                return parts[i];
            }
        }
        return null;
    }
    public void initLink(HpsParts[] in_parts_arr) {
        for(int i = 0; i < in_parts_arr.Length; i++) {
            var _tmp_part = searchPartsPivot(in_parts_arr[i].kind);
            if(_tmp_part == null) {
                continue;
            }
            _tmp_part.connect_link = in_parts_arr[i];
            in_parts_arr[i].connect_link = _tmp_part;
            in_parts_arr[i].attach_part = _tmp_part.attach_part;
        }
    }
    public void finishAttacked() {
    }
}
