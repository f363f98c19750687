// A plain stand-in of Unity's Input System (UnityEngine.InputSystem), not the package: only the
// members the package calls, plus the host's Touch.SetActiveTouches for the touches of a frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public enum TouchPhase
    {
        None,
        Began,
        Moved,
        Ended,
        Canceled,
        Stationary,
    }
}

namespace UnityEngine.InputSystem.Utilities
{
    public readonly struct ReadOnlyArray<TValue> : IReadOnlyList<TValue>
    {
        private readonly TValue[] m_Array;

        public ReadOnlyArray(TValue[] array)
        {
            m_Array = array;
        }

        public int Count => m_Array.Length;

        public TValue this[int index] => m_Array[index];

        public IEnumerator<TValue> GetEnumerator() => ((IEnumerable<TValue>)m_Array).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace UnityEngine.InputSystem.EnhancedTouch
{
    using Utilities;

    public static class EnhancedTouchSupport
    {
        public static bool enabled { get; private set; }

        public static void Enable() => enabled = true;

        public static void Disable() => enabled = false;
    }

    public struct Touch
    {
        private static ReadOnlyArray<Touch> s_ActiveTouches = new(Array.Empty<Touch>());

        public int touchId;
        public TouchPhase phase;
        public Vector2 screenPosition, startScreenPosition, delta;
        public double startTime;
        public int tapCount;
        public float pressure;
        public Vector2 radius;

        /// <summary>
        /// As in Unity, reading the touches needs EnhancedTouchSupport enabled.
        /// </summary>
        public static ReadOnlyArray<Touch> activeTouches =>
            EnhancedTouchSupport.enabled ? s_ActiveTouches : throw new InvalidOperationException("EnhancedTouch API is not enabled");

        /// <summary>
        /// The host's part: the touches active in the frames that follow.
        /// </summary>
        public static void SetActiveTouches(params Touch[] touches) => s_ActiveTouches = new(touches);
    }
}

namespace UnityEngine.InputSystem.UI
{
    public enum UIPointerBehavior
    {
        SingleMouseOrPenButMultiTouchAndTrack,
        SingleUnifiedPointer,
        AllPointersAsIs,
    }

    public class InputSystemUIInputModule : MonoBehaviour
    {
        public UIPointerBehavior pointerBehavior;
    }
}
