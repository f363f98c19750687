/*
 * Feeds Input System enhanced touches into the UI event pipeline of StandaloneInputModule. Each
 * Update converts the active touches to legacy UnityEngine.Touch values and runs them through the
 * base class's press, move and drag handling. A pointer's data is discarded on the frame its touch
 * is released. OnEnable and OnDisable switch enhanced touch support on and off along with the
 * module.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem.EnhancedTouch;
using UnityEngine.InputSystem.Utilities;
using Touch = UnityEngine.Touch;
using TouchPhase = UnityEngine.TouchPhase;

namespace GartaTixWASM.GartaTixPreview
{
    public class PreviewInputModule : StandaloneInputModule
    {
        protected override void OnEnable()
        {
            base.OnEnable();
            EnhancedTouchSupport.Enable();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            EnhancedTouchSupport.Disable();
        }

        public void Update()
        {
            var touches = UnityEngine.InputSystem.EnhancedTouch.Touch.activeTouches;
            var unityTouches = touches.Select(ConvertToUnityTouch);
            foreach (var touch in unityTouches)
            {
                // The base method gets or creates pointer data keyed by fingerId, and sets pressed
                // and released from the converted phase.
                var pointerEventData = GetTouchPointerEventData(touch, out var pressed, out var released);
                ProcessTouchPress(pointerEventData, pressed, released);
                if (!released)
                {
                    ProcessMove(pointerEventData);
                    ProcessDrag(pointerEventData);
                }
                else
                {
                    // A later touch that reuses the same ID therefore starts from new pointer
                    // data.
                    RemovePointerData(pointerEventData);
                }
            }
        }

        private static new Touch ConvertToUnityTouch(UnityEngine.InputSystem.EnhancedTouch.Touch touch)
        {
            // Phase starts as Began, so None and any unlisted phase are reported as a new press.
            var phase = TouchPhase.Began;
            switch (touch.phase)
            {
                case UnityEngine.InputSystem.TouchPhase.Began:
                {
                    phase = TouchPhase.Began;
                    break;
                }
                case UnityEngine.InputSystem.TouchPhase.Moved:
                {
                    phase = TouchPhase.Moved;
                    break;
                }
                case UnityEngine.InputSystem.TouchPhase.Stationary:
                {
                    phase = TouchPhase.Stationary;
                    break;
                }
                case UnityEngine.InputSystem.TouchPhase.Ended:
                {
                    phase = TouchPhase.Ended;
                    break;
                }
                case UnityEngine.InputSystem.TouchPhase.Canceled:
                {
                    phase = TouchPhase.Canceled;
                    break;
                }
                case UnityEngine.InputSystem.TouchPhase.None:
                default:
                {
                    break;
                }
            }

            // fingerId carries the touch ID, which keeps one pointer's data together across
            // frames. Maximum pressure is fixed at 1, the type is always Direct, and the radius is
            // the length of the 2D radius vector, so a radius of (3, 4) gives 5.
            return new Touch
            {
                fingerId = touch.touchId,
                position = touch.screenPosition,
                rawPosition = touch.startScreenPosition,
                deltaPosition = touch.delta,
                deltaTime = (float)(Time.time - touch.startTime),
                tapCount = touch.tapCount,
                phase = phase,
                pressure = touch.pressure,
                maximumPossiblePressure = 1,
                type = TouchType.Direct,
                radius = touch.radius.magnitude,
                radiusVariance = 0
            };
        }
    }
}
