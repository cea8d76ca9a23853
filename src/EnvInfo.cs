using System.Collections.Generic;

/// <summary>
/// The layer each environment draws in. Table: env 0 (stage) -> layer 0 Default, env 1 (UI) ->
/// layer 5 UI; any other id -> 0 Default.
/// </summary>
public class EnvInfo
{
    static EnvInfo _instance;
    public static EnvInfo Instance {
        get {
            if(_instance == null) {
                _instance = new EnvInfo();
            }
            return _instance;
        }
    }

    Dictionary<int, int> _layers;

    public void init() {
        _layers = new Dictionary<int, int> { { 0, 0 }, { 1, 5 } };
    }

    public int GetLayer(int in_env_info_id) {
        int out_layer;
        return _layers.TryGetValue(in_env_info_id, out out_layer) ? out_layer : 0;
    }
}
