// Plain stand-in for the platform's sign-in and cloud-save service. It starts signed out; SignIn()
// signs it in for a try or a test. The cloud is the bytes last saved, kept in memory.
using System;

public class GamecenterAdapter {
    private static GamecenterAdapter _instance = null;
    static public GamecenterAdapter Instance {
        get {
            if (_instance == null) {
                _instance = new GamecenterAdapter();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Drops the instance: signed out and nothing in the cloud.
    /// </summary>
    static public void Reset() {
        _instance = null;
    }

    private bool _signed_in = false;
    private byte[] _cloud_bytes = null;

    public void SignIn() {
        _signed_in = true;
    }

    public bool IsAuthenticated() {
        return _signed_in;
    }

    public void LoadFromCloud(Action<bool, byte[]> in_callback) {
        in_callback(_signed_in, _cloud_bytes);
    }

    public void SaveToCloud(byte[] in_bytes, Action<bool> in_callback) {
        if (_signed_in) {
            _cloud_bytes = in_bytes;
        }
        in_callback(_signed_in);
    }
}
