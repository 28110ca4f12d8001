// Stand-in for UnityEngine.Time, Input, KeyCode and Touch: the clock is a fixed step of 1/60 s per frame, scaled
// by timeScale (nothing waits on the wall clock); keys are held and released through Player.KeyDown/KeyUp; there
// are no touches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        static float _timeScale = 1f, _deltaTime, _fixedDeltaTime = 0.02f;
        internal static bool _inFixedStep;

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = Math.Max(0f, value); }
        }

        public static float deltaTime { get { return _inFixedStep ? _fixedDeltaTime : _deltaTime; } }

        public static float fixedDeltaTime
        {
            get { return _fixedDeltaTime; }
            set { _fixedDeltaTime = value; }
        }

        /// <summary>
        /// Unity's Time.time gives fixedTime when read inside FixedUpdate, while this value stays
        /// the frame's time even during a fixed step.
        /// </summary>
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void beginFrame()
        {
            frameCount++;
            _deltaTime = Player.FrameSeconds * _timeScale;
            time += _deltaTime;
            unscaledTime += Player.FrameSeconds;
        }

        internal static void reset()
        {
            _timeScale = 1f;
            _deltaTime = 0f;
            _fixedDeltaTime = 0.02f;
            _inFixedStep = false;
            time = unscaledTime = 0f;
            frameCount = 0;
        }
    }

    public enum KeyCode
    {
        Escape = 27,
        C = 99, X = 120, Z = 122,
        RightArrow = 275, LeftArrow = 276
    }

    public enum TouchPhase { Began, Moved, Ended }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        static HashSet<KeyCode> _pendingDown = new HashSet<KeyCode>(), _pendingUp = new HashSet<KeyCode>();
        static HashSet<KeyCode> _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) { return _held.Contains(key) || _down.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }

        public static int touchCount { get { return 0; } }

        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }

        /// <summary>
        /// Always the origin here; Unity reports the pointer's current screen position.
        /// </summary>
        public static Vector3 mousePosition { get { return Vector3.zero; } }

        internal static void keyDown(KeyCode key)
        {
            _held.Add(key);
            _pendingDown.Add(key);
        }

        internal static void keyUp(KeyCode key)
        {
            _held.Remove(key);
            _pendingUp.Add(key);
        }

        // keys pressed or released since the last frame are down/up during this one
        internal static void beginFrame()
        {
            _down = _pendingDown;
            _up = _pendingUp;
            _pendingDown = new HashSet<KeyCode>();
            _pendingUp = new HashSet<KeyCode>();
        }

        internal static void reset()
        {
            _held.Clear();
            _pendingDown.Clear();
            _pendingUp.Clear();
            _down.Clear();
            _up.Clear();
        }
    }
}
