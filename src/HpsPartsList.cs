/*
 * Keeps the list of part templates set in the editor and finds the first one by kind or by exact
 * tag, returning null when nothing matches; HpsCh clones what it finds.
 */
using UnityEngine;


public class HpsPartsList : MonoBehaviour
{
    public HpsParts[] part_list;
    
    public HpsParts searchPartsByKind(HpsParts.KIND in_kind) {
        for(int i = 0; i < part_list.Length; i++) {
            if(part_list[i].kind == in_kind) {
                return part_list[i];
            }
        }
        return null;
    }
    public HpsParts searchPartsByTag(string in_tag) {
        for(int i = 0; i < part_list.Length; i++) {
            // Entries with a null tag are skipped.
            if(part_list[i].part_tag != null && part_list[i].part_tag.Equals(in_tag)) {
                return part_list[i];
            }
        }
        return null;
    }
}
