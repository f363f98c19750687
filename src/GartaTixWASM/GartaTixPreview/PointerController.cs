/*
 * Draws touch markers on screen from Input System enhanced touches, using a fixed pool of
 * RectTransforms. Each Update maps a new touch ID to the first inactive marker and shows it. It
 * moves mapped markers to their touch's screen position, and hides and unmaps a marker when its
 * touch ends or is cancelled. The dictionary and the markers' active flags together record which
 * markers are in use.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem.EnhancedTouch;
using UnityEngine.UIElements;

namespace GartaTixWASM.GartaTixPreview
{
    public class PointerController : MonoBehaviour
    {
        /// <summary>
        /// The marker pool; an entry counts as free while its GameObject is inactive.
        /// </summary>
        public RectTransform[] pointerRectTransforms;

        private readonly Dictionary<int, RectTransform> _touchIdToRectTransform = new();

        public void OnEnable()
        {
            EnhancedTouchSupport.Enable();
        }

        public void OnDisable()
        {
            EnhancedTouchSupport.Disable();
        }

        public void Update()
        {
            var touches = UnityEngine.InputSystem.EnhancedTouch.Touch.activeTouches;
            if (touches.Count <= 0)
                return;

            foreach (var touch in touches)
            {
                RectTransform rectTransform;
                if (touch.phase == UnityEngine.InputSystem.TouchPhase.Began)
                {
                    if (_touchIdToRectTransform.ContainsKey(touch.touchId))
                    {
                        Debug.LogError("[Gartatix Preview] Touch ID already exists: " + touch.touchId);
                        continue;
                    }

                    // Returns null when every marker in the pool is active; that touch is then
                    // left unmapped, so there are at most as many markers as array entries.
                    rectTransform = GetFreeRectTransform();
                    if (rectTransform == null)
                        continue;
                    _touchIdToRectTransform[touch.touchId] = rectTransform;
                    rectTransform.gameObject.SetActive(true);
                }
                else
                {
                    // Touches that were left unmapped when the pool was full also arrive here on
                    // each later frame and log this error.
                    if (!_touchIdToRectTransform.ContainsKey(touch.touchId))
                    {
                        Debug.LogError("[Gartatix Preview] Touch ID not found: " + touch.touchId);
                        continue;
                    }

                    rectTransform = _touchIdToRectTransform[touch.touchId];
                    if (touch.phase == UnityEngine.InputSystem.TouchPhase.Ended ||
                        touch.phase == UnityEngine.InputSystem.TouchPhase.Canceled)
                    {
                        // Deactivating the marker returns it to the pool; its position is still
                        // updated once below.
                        rectTransform.gameObject.SetActive(false);
                        _touchIdToRectTransform.Remove(touch.touchId);
                    }
                }

                rectTransform.position = touch.screenPosition;
            }
        }

        private RectTransform GetFreeRectTransform()
        {
            // Picks in array order, so with markers A and B and only A active, B is returned.
            return pointerRectTransforms.FirstOrDefault(rectTransform => !rectTransform.gameObject.activeSelf);
        }
    }
}
