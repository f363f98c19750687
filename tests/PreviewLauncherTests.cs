/*
 * Drives the launcher end to end. Each test runs the launcher's static constructor as the editor
 * would and clears the previewing flag. It then enters play mode with the current folder set to a
 * fresh temporary project, where AssetDatabase looks up the settings path. The theory writes an
 * asset in Unity's text form, with the orientation as its enum number. It expects the
 * orientation's video size, a downscale of 2, running signaling and the flag, then expects exiting
 * to stop signaling and clear the flag. The other test expects neither a PreviewManager nor the
 * flag without an asset.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using GartaTixWASM;
using GartaTixWASM.GartaTixPreview;
using Unity.RenderStreaming;
using UnityEditor;
using Xunit;
using Object = UnityEngine.Object;

namespace GartaTix.Tests
{
    public class PreviewLauncherTests
    {
        /// <summary>
        /// Loads the package as the editor does and enters play mode in a new project folder that
        /// holds the given settings asset, if any.
        /// </summary>
        private static void EnterPlaymodeInProject(string settingsAsset)
        {
            // A static constructor runs at most once per process, so the handler is registered
            // only once however many tests call this.
            RuntimeHelpers.RunClassConstructor(typeof(PreviewLauncher).TypeHandle);
            WXRuntimeExtEnvDef.IsPreviewing = false;
            var project = Directory.CreateTempSubdirectory().FullName;
            Directory.CreateDirectory(Path.Combine(project, "Assets"));
            if (settingsAsset != null)
                File.WriteAllText(Path.Combine(project, Constants.PreviewSettingsPath), settingsAsset);
            var previous = Environment.CurrentDirectory;
            Environment.CurrentDirectory = project;
            try
            {
                EditorApplication.EnterPlaymode();
            }
            finally
            {
                // The asset is read during EnterPlaymode, so the folder can be restored right
                // after it.
                Environment.CurrentDirectory = previous;
            }
        }

        [Theory]
        [InlineData(Orientation.Portrait, 1080u, 1920u)]
        [InlineData(Orientation.Landscape, 1920u, 1080u)]
        public void PlayModeStartsThePreviewAndExitStopsIt(Orientation orientation, uint width, uint height)
        {
            EnterPlaymodeInProject($"MonoBehaviour:\n  orientation: {(int)orientation}\n  scaleFactorIndex: 1\n");
            var previewManager = Object.FindObjectOfType<PreviewManager>();
            var video = previewManager.gameObject.GetComponent<VideoStreamSender>();
            var signaling = previewManager.gameObject.GetComponent<SignalingManager>();
            Assert.Equal((width, height, 2f), (video.width, video.height, video.scaleResolutionDown));
            Assert.True(signaling.Running);
            Assert.True(WXRuntimeExtEnvDef.IsPreviewing);

            EditorApplication.ExitPlaymode();

            Assert.False(signaling.Running);
            Assert.False(WXRuntimeExtEnvDef.IsPreviewing);
        }

        [Fact]
        public void NoSettingsAssetStartsNoPreview()
        {
            EnterPlaymodeInProject(null);
            try
            {
                Assert.Null(Object.FindObjectOfType<PreviewManager>());
                Assert.False(WXRuntimeExtEnvDef.IsPreviewing);
            }
            finally
            {
                EditorApplication.ExitPlaymode();
            }
        }
    }
}
