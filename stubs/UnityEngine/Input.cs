// Stand-in for the Unity engine (a host program, not rebuilt here): Input (what the host feeds for the
// frame: mouse, touches, keys), Time (a fixed step of 1/60 s), Screen (a phone: 1920 x 1080 at 400 dpi).
using System;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3
    }

    public enum KeyCode
    {
        Escape = 27,
        UpArrow = 273,
        DownArrow = 274
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int fingerId { get; set; }
    }

    public static class Input
    {
        public static bool multiTouchEnabled = true;

        public static Vector3 mousePosition
        {
            get { return World.mousePosition; }
        }

        public static bool GetMouseButtonDown(int button)
        {
            // Only button 0 is ever reported here, while Unity also reports the right and middle
            // buttons.
            return button == 0 && World.input.mouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && World.input.mouseUp;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            // GetKeyDown reads the same set as GetKey, so the two always agree here; in Unity
            // GetKeyDown is true only in the frame the key went down.
            return World.input.keys.Contains(key);
        }

        public static bool GetKey(KeyCode key)
        {
            return World.input.keys.Contains(key);
        }

        public static int touchCount
        {
            get { return World.input.touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= World.input.touches.Length)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            return World.input.touches[index];
        }
    }

    public static class Time
    {
        public static float time
        {
            get { return (float)World.time; }
        }

        public static float deltaTime
        {
            get { return World.deltaTime; }
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        internal static int widthValue;
        internal static int heightValue;
        internal static float dpiValue;

        public static int sleepTimeout;

        static Screen()
        {
            SetDefaults();
        }

        internal static void SetDefaults()
        {
            widthValue = 1920;
            heightValue = 1080;
            dpiValue = 400f;
            sleepTimeout = -2;
        }

        public static int width
        {
            get { return widthValue; }
        }

        public static int height
        {
            get { return heightValue; }
        }

        public static float dpi
        {
            get { return dpiValue; }
        }
    }
}
