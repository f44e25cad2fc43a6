// A plain stand-in for Unity's Input System (mouse and EnhancedTouch), written for this project;
// it is not Unity.
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl
    {
        internal bool _pressed;

        public bool wasPressedThisFrame { get; internal set; }
    }
}

namespace UnityEngine.InputSystem
{
    public class Mouse
    {
        /// <summary>
        /// This stub creates a mouse at startup, whereas Unity's Mouse.current is null when no
        /// mouse is connected.
        /// </summary>
        public static Mouse current { get; internal set; } = new Mouse();
        public ButtonControl leftButton { get; } = new ButtonControl();
        public ButtonControl rightButton { get; } = new ButtonControl();
        public ButtonControl middleButton { get; } = new ButtonControl();
    }
}

namespace UnityEngine.InputSystem.EnhancedTouch
{
    public class Finger
    {
    }

    public class Touch
    {
        internal static readonly List<Finger> _fingers = new List<Finger>();

        public static IReadOnlyList<Finger> activeFingers => EnhancedTouchSupport.enabled ? _fingers : throw new System.InvalidOperationException("EnhancedTouch API is not enabled; call EnhancedTouchSupport.Enable()");
    }

    public static class EnhancedTouchSupport
    {
        public static bool enabled { get; private set; }

        public static void Enable() => enabled = true;
    }
}
