// A plain stand-in of Unity's UI event system (UnityEngine.EventSystems), not Unity: the input
// module keeps its pointer data per finger id and notes each call it is given, in order.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public int pointerId;
        public Vector2 position, delta;
    }

    public class StandaloneInputModule : MonoBehaviour
    {
        public readonly Dictionary<int, PointerEventData> pointerData = new();
        public readonly List<string> processed = new();

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected PointerEventData GetTouchPointerEventData(Touch input, out bool pressed, out bool released)
        {
            pressed = input.phase == TouchPhase.Began;
            released = input.phase == TouchPhase.Ended || input.phase == TouchPhase.Canceled;
            if (!pointerData.TryGetValue(input.fingerId, out var data))
                pointerData[input.fingerId] = data = new PointerEventData { pointerId = input.fingerId };
            data.position = input.position;
            data.delta = input.deltaPosition;
            return data;
        }

        /// <summary>
        /// This stub only notes a press, move or drag in processed, while Unity's input module
        /// sends the matching pointer events to the objects under the pointer.
        /// </summary>
        protected void ProcessTouchPress(PointerEventData pointerEvent, bool pressed, bool released) =>
            processed.Add($"press {pointerEvent.pointerId} {pressed} {released}");

        protected virtual void ProcessMove(PointerEventData pointerEvent) => processed.Add($"move {pointerEvent.pointerId}");

        protected virtual void ProcessDrag(PointerEventData pointerEvent) => processed.Add($"drag {pointerEvent.pointerId}");

        protected void RemovePointerData(PointerEventData data)
        {
            pointerData.Remove(data.pointerId);
            processed.Add($"remove {data.pointerId}");
        }
    }
}
