// Stand-in for the Input System package (UnityEngine.InputSystem and its EnhancedTouch) and for the two
// asset-store components src/ uses, Outline and FixedJoystick. The host sets keys, the mouse, touches
// and the joystick; a press is seen by wasPressedThisFrame in the frame it starts only.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.InputSystem
{
    public class ButtonControl
    {
        private bool _isPressed;
        private int _pressedFrame = -1;

        public bool isPressed
        {
            get => _isPressed;
            set
            {
                if (value && !_isPressed)
                    _pressedFrame = Time.frameCount;
                _isPressed = value;
            }
        }

        public bool wasPressedThisFrame => _isPressed && _pressedFrame == Time.frameCount;
    }

    public class Vector2Control
    {
        private Vector2 _value;
        private int _frame = -1;

        // The host sets it for the coming frame only, as a mouse delta is.
        public void Set(Vector2 value)
        {
            _value = value;
            _frame = Time.frameCount;
        }

        public Vector2 ReadValue() => _frame == Time.frameCount ? _value : default;
    }

    public class Keyboard
    {
        private static readonly Keyboard _attached = new Keyboard();

        // A phone here has a touch screen only: no keyboard or mouse is attached, so current is null.
        public static Keyboard current => Application.isMobilePlatform ? null : _attached;
        public readonly Dictionary<string, ButtonControl> keys = new Dictionary<string, ButtonControl>();

        private Keyboard()
        {
            foreach (string key in new[] { "escape", "left", "right", "w", "a", "s", "d" })
                keys[key] = new ButtonControl();
        }

        public ButtonControl escapeKey => keys["escape"];
        public ButtonControl leftArrowKey => keys["left"];
        public ButtonControl rightArrowKey => keys["right"];
        public ButtonControl wKey => keys["w"];
        public ButtonControl aKey => keys["a"];
        public ButtonControl sKey => keys["s"];
        public ButtonControl dKey => keys["d"];
    }

    public class Mouse
    {
        private static readonly Mouse _attached = new Mouse();

        public static Mouse current => Application.isMobilePlatform ? null : _attached;
        public Vector2Control delta { get; } = new Vector2Control();
        public ButtonControl leftButton { get; } = new ButtonControl();
    }

    public enum TouchPhase { None, Began, Moved, Stationary, Ended, Canceled }
}

namespace UnityEngine.InputSystem.EnhancedTouch
{
    public static class EnhancedTouchSupport
    {
        internal static bool _enabled;
        public static void Enable() => _enabled = true;
    }

    public struct Touch
    {
        public int touchId;
        public Vector2 screenPosition;
        public TouchPhase phase;

        private static Touch[] _touches = new Touch[0];
        private static int _frame = -1;

        public static IReadOnlyList<Touch> activeTouches =>
            EnhancedTouchSupport._enabled && _frame == Time.frameCount ? _touches : Array.Empty<Touch>();

        // Not the package's: the host's fingers for the coming frame.
        public static void Set(params Touch[] touches)
        {
            _touches = touches;
            _frame = Time.frameCount;
        }
    }
}

// Asset-store outline effect: its enabled flag is the highlight.
public class Outline : MonoBehaviour { }

// Asset-store on-screen joystick: the host holds its handle at a position in -1..1 on each axis.
public class FixedJoystick : MonoBehaviour
{
    public Vector2 held;
    public float Horizontal => Mathf.Clamp(held.x, -1f, 1f);
    public float Vertical => Mathf.Clamp(held.y, -1f, 1f);
}
