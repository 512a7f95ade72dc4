// Stand-in for UnityEngine's Input (Unity can't run here): keys, the mouse and touches, set by the host
// (stubs/Player) for each frame and read by the game during it.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Unity's key codes (same numbers).</summary>
    public enum KeyCode
    {
        Escape = 27,
        Space = 32,
        A = 97, B, C, D,
        F = 102,
        M = 109, N,
        P = 112, Q,
        S = 115,
        V = 118, W, X,
        Z = 122,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly List<Touch> touches = new List<Touch>();
        private static bool mouseDown;
        private static bool mouseHeld;
        private static bool mouseUp;

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return touches.Count; } }

        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

        /// <summary>The host: a key goes down for the coming frame.</summary>
        internal static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        /// <summary>The host: the one finger of the coming frame, and the left mouse button it simulates.</summary>
        internal static void SetFinger(TouchPhase phase, Vector2 position)
        {
            touches.Clear();
            touches.Add(new Touch { position = position, phase = phase });
            mousePosition = new Vector3(position.x, position.y, 0f);
            mouseDown = phase == TouchPhase.Began;
            mouseUp = phase == TouchPhase.Ended;
            mouseHeld = phase != TouchPhase.Ended && phase != TouchPhase.Canceled;
        }

        /// <summary>The host, after each frame: key presses end, a finger that ended is lifted.</summary>
        internal static void EndFrame()
        {
            keysDown.Clear();
            if (touches.Count > 0 && (touches[0].phase == TouchPhase.Ended || touches[0].phase == TouchPhase.Canceled))
            {
                touches.Clear();
            }
            mouseDown = false;
            mouseUp = false;
        }
    }
}
