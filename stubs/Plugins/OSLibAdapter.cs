// Plain stand-in for the device's native overlay text: keeps, for each readied tag, whether its
// overlay text shows.
using System.Collections.Generic;

public class OSLibAdapter
{
    static OSLibAdapter _instance;
    public static OSLibAdapter Instance {
        get {
            if(_instance == null) {
                _instance = new OSLibAdapter();
            }
            return _instance;
        }
    }

    Dictionary<string, bool> _visible = new Dictionary<string, bool>();

    /// <summary>
    /// Readies the overlay text of the tag, hidden.
    /// </summary>
    public void setOverlayTextFromStringBuf(string in_tag) {
        _visible[in_tag] = false;
    }

    /// <summary>
    /// Acts only on a readied tag.
    /// </summary>
    public void setOverlayTextVisible(string in_tag, bool in_visible) {
        if(_visible.ContainsKey(in_tag)) {
            _visible[in_tag] = in_visible;
        }
    }

    public bool IsOverlayTextVisible(string in_tag) {
        bool out_visible;
        return _visible.TryGetValue(in_tag, out out_visible) && out_visible;
    }
}
