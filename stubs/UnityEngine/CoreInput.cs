// Stand-in for the Unity engine's Input (UnityEngine), not the engine itself.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        Space = 32
    }

    public enum TouchPhase
    {
        Began,
        Ended
    }

    public struct Touch
    {
        public Vector2 position { get; }

        public TouchPhase phase { get; }
    }

    /// <summary>
    /// Fed by the host. Each simulated mouse state is taken by one frame, in order, so a press and
    /// a release given before the next frame still make a click; the last state holds after that.
    /// A simulated key is down for the next frame and comes up the frame after.
    /// There are no touches.
    /// </summary>
    public static class Input
    {
        private static readonly Queue<(Vector3 Position, bool Pressed)> _mouse = new Queue<(Vector3, bool)>();
        private static HashSet<KeyCode> _nextKeys = new HashSet<KeyCode>();
        private static HashSet<KeyCode> _keys = new HashSet<KeyCode>();
        private static HashSet<KeyCode> _releasedKeys = new HashSet<KeyCode>();
        private static Vector2 _nextScroll;
        private static bool _pressed;
        private static bool _wasPressed;

        public static Vector3 mousePosition { get; private set; }

        public static Vector2 mouseScrollDelta { get; private set; }

        public static int touchCount => 0;

        public static Touch[] touches => new Touch[0];

        public static bool GetMouseButton(int button) => button == 0 && _pressed;

        public static bool GetMouseButtonDown(int button) => button == 0 && _pressed && !_wasPressed;

        public static bool GetMouseButtonUp(int button) => button == 0 && !_pressed && _wasPressed;

        public static bool GetKeyDown(KeyCode key) => _keys.Contains(key);

        public static bool GetKeyUp(KeyCode key) => _releasedKeys.Contains(key);

        public static void SimulateMouse(Vector3 screenPosition, bool pressed) => _mouse.Enqueue((screenPosition, pressed));

        public static void SimulateKey(KeyCode key) => _nextKeys.Add(key);

        public static void SimulateScroll(Vector2 delta) => _nextScroll += delta;

        internal static void Advance()
        {
            _wasPressed = _pressed;
            if (_mouse.Count > 0)
            {
                (Vector3 position, bool pressed) = _mouse.Dequeue();
                mousePosition = position;
                _pressed = pressed;
            }
            _releasedKeys = _keys;
            _keys = _nextKeys;
            _nextKeys = new HashSet<KeyCode>();
            mouseScrollDelta = _nextScroll;
            _nextScroll = Vector2.zero;
        }

        internal static void Reset()
        {
            _mouse.Clear();
            _nextKeys.Clear();
            _keys.Clear();
            _releasedKeys.Clear();
            _nextScroll = Vector2.zero;
            _pressed = false;
            _wasPressed = false;
            mousePosition = Vector3.zero;
            mouseScrollDelta = Vector2.zero;
        }
    }
}
