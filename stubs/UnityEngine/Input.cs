// Part of the plain stand-in for the Unity engine: mouse buttons, held state set by the caller.
namespace UnityEngine
{
    public static class Input
    {
        static bool[] s_held = new bool[8], s_frame = new bool[8], s_down = new bool[8];

        /// <summary>Stand-in only: holds or releases a button for the coming frames.</summary>
        public static void SetMouseButton(int in_button, bool in_down) { s_held[in_button] = in_down; }

        public static bool GetMouseButton(int button) { return s_frame[button]; }
        public static bool GetMouseButtonDown(int button) { return s_down[button]; }

        internal static void NextFrame() {
            for (int i = 0; i < s_held.Length; i++) {
                s_down[i] = s_held[i] && !s_frame[i];
                s_frame[i] = s_held[i];
            }
        }

        internal static void Reset() {
            s_held = new bool[8];
            s_frame = new bool[8];
            s_down = new bool[8];
        }
    }
}
