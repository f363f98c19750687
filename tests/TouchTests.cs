/*
 * These tests feed touch frames through the PlayModeTest helpers and check two consumers.
 * PointerController assigns marker RectTransforms to touch ids, showing each marker on Began,
 * moving it on Moved and hiding it on Ended. PreviewInputModule turns each touch into press, move,
 * drag and remove steps, recorded as strings in processed and kept per id in pointerData.
 */
using System.Linq;
using GartaTixWASM.GartaTixPreview;
using UnityEngine;
using Xunit;
using TouchPhase = UnityEngine.InputSystem.TouchPhase;

namespace GartaTix.Tests
{
    public class TouchTests : PlayModeTest
    {
        private static RectTransform Marker()
        {
            // Markers start inactive, so a test can tell that a Began touch switched one on.
            var marker = new GameObject("Pointer").AddComponent<RectTransform>();
            marker.gameObject.SetActive(false);
            return marker;
        }

        [Fact]
        public void PointerMarkersFollowTouchesFromBeganToEnded()
        {
            var markers = new[] { Marker(), Marker() };
            new GameObject("PointerCanvas").AddComponent<PointerController>().pointerRectTransforms = markers;

            Frame(Touch(1, TouchPhase.Began, 10, 20));
            Assert.True(markers[0].gameObject.activeSelf);
            Assert.Equal(new Vector3(10, 20, 0), markers[0].position);

            // Touch 2 takes the second marker, and touch 7 arrives as Moved without ever
            // beginning; the assertion checks that markers 0 and 1 still track touches 1 and 2.
            Frame(Touch(1, TouchPhase.Moved, 30, 40), Touch(2, TouchPhase.Began, 5, 5), Touch(7, TouchPhase.Moved, 99, 99));
            Assert.Equal((new Vector3(30, 40, 0), new Vector3(5, 5, 0)), (markers[0].position, markers[1].position));

            Frame(Touch(1, TouchPhase.Ended, 50, 60));
            Assert.False(markers[0].gameObject.activeSelf);
            // Once touch 1 ends, a new Began for id 1 takes marker 0 again and shows it at the new
            // position.
            Frame(Touch(1, TouchPhase.Began, 70, 80));
            Assert.Equal((true, new Vector3(70, 80, 0)), (markers[0].gameObject.activeSelf, markers[0].position));

            // Touch 3 begins while both markers are held by touches 1 and 2, and marker 0 must
            // keep following touch 1 regardless.
            Frame(Touch(3, TouchPhase.Began, 1, 1));
            Frame(Touch(3, TouchPhase.Moved, 2, 2), Touch(1, TouchPhase.Moved, 90, 90));
            Assert.Equal(new Vector3(90, 90, 0), markers[0].position);
        }

        [Fact]
        public void InputModulePressesMovesAndReleasesTouches()
        {
            var module = new GameObject("EventSystem").AddComponent<PreviewInputModule>();

            Frame(Touch(1, TouchPhase.Began, 10, 20));
            // Each press entry reads as id, pressed and released, so a Began frame logs a press, a
            // move and a drag.
            Assert.Equal(new[] { "press 1 True False", "move 1", "drag 1" }, module.processed);
            Assert.Equal(new Vector2(10, 20), module.pointerData[1].position);

            module.processed.Clear();
            Frame(Touch(1, TouchPhase.Moved, 30, 40));
            Assert.Equal(new[] { "press 1 False False", "move 1", "drag 1" }, module.processed);
            Assert.Equal(new Vector2(30, 40), module.pointerData[1].position);

            module.processed.Clear();
            Frame(Touch(1, TouchPhase.Ended, 30, 40));
            // An Ended touch is logged as a release followed by a remove, and its pointer data
            // entry is dropped.
            Assert.Equal(new[] { "press 1 False True", "remove 1" }, module.processed);
            Assert.Empty(module.pointerData);
        }

        [Theory]
        [InlineData(TouchPhase.Canceled, "press 1 False True")]
        [InlineData(TouchPhase.None, "press 1 True False")]
        public void InputModuleReleasesCanceledTouchesAndBeginsUnknownPhases(TouchPhase phase, string press)
        {
            var module = new GameObject("EventSystem").AddComponent<PreviewInputModule>();

            Frame(Touch(1, phase, 0, 0));

            Assert.Equal(press, module.processed.First());
        }
    }
}
