/*
 * Base for tests that play the editor. xunit builds one instance per test and disposes it
 * afterwards, so play mode is entered first and exited last, which destroys the objects created
 * since. Parallel runs are off because the editor, the objects and the touch list are static and
 * shared by every test. The helpers start a preview directly, with no settings asset or launcher,
 * and feed one frame of touches.
 */
using System;
using GartaTixWASM.GartaTixPreview;
using UnityEditor;
using UnityEngine;
using Xunit;
using EnhancedTouch = UnityEngine.InputSystem.EnhancedTouch.Touch;
using TouchPhase = UnityEngine.InputSystem.TouchPhase;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GartaTix.Tests
{
    /// <summary>
    /// Each test plays the editor: it enters play mode first and exits it at the end.
    /// </summary>
    public abstract class PlayModeTest : IDisposable
    {
        protected PlayModeTest()
        {
            EditorApplication.EnterPlaymode();
        }

        public void Dispose()
        {
            EditorApplication.ExitPlaymode();
        }

        protected static PreviewManager StartPreview(PreviewSettings settings, int width = 1080, int height = 1920)
        {
            var previewManager = new GameObject("GartaTixPreview").AddComponent<PreviewManager>();
            previewManager.Init(settings, width, height);
            return previewManager;
        }

        protected static void Frame(params EnhancedTouch[] touches)
        {
            EnhancedTouch.SetActiveTouches(touches);
            // The touches stay active for later Steps until they are set again.
            EditorApplication.Step();
        }

        protected static EnhancedTouch Touch(int touchId, TouchPhase phase, float x, float y) =>
            new() { touchId = touchId, phase = phase, screenPosition = new Vector2(x, y) };
    }
}
