/*
 * These tests check how a preview is set up from PreviewSettings. StartPreview returns a component
 * whose game object carries the VideoStreamSender, AudioStreamSender, Broadcast, InputReceiver and
 * SignalingManager that the assertions inspect. The tests cover stream configuration, choosing the
 * audio source by object name, loading the pointer prefab, attaching an AutoAudioFilter to
 * listeners on scene changes, and mapping the input region once a peer connects. Each test creates
 * its own settings and scene objects, and some mutate the settings between repeated StartPreview
 * calls.
 */
using System;
using System.Linq;
using GartaTixWASM.GartaTixPreview;
using Unity.RenderStreaming;
using UnityEditor;
using UnityEngine;
using UnityEngine.InputSystem.UI;
using UnityEngine.SceneManagement;
using Xunit;

namespace GartaTix.Tests
{
    public class PreviewManagerTests : PlayModeTest
    {
        [Fact]
        public void InitSetsUpTheStreamsAndRunsSignaling()
        {
            // The event system is created before the preview starts so that init can find its
            // input module; the last assertion checks that init switched it to AllPointersAsIs.
            var uiInputModule = new GameObject("EventSystem").AddComponent<InputSystemUIInputModule>();
            var settings = ScriptableObject.CreateInstance<PreviewSettings>();
            settings.framerate = 24;
            settings.minVideoBitrate = 100;
            settings.maxVideoBitrate = 5000;
            // Index 2 maps to ScaleFactor 4 (see SettingsTests), which should surface as the video
            // sender's scaleResolutionDown of 4.
            settings.scaleFactorIndex = 2;

            var gameObject = StartPreview(settings).gameObject;

            var video = gameObject.GetComponent<VideoStreamSender>();
            Assert.Equal(VideoStreamSource.Screen, video.source);
            // The stream is expected to be portrait 1080 by 1920, while the frame rate comes from
            // the settings.
            Assert.Equal((1080u, 1920u, 24f), (video.width, video.height, video.frameRate));
            Assert.Equal((100u, 5000u, 4f), (video.minBitrate, video.maxBitrate, video.scaleResolutionDown));
            var audio = gameObject.GetComponent<AudioStreamSender>();
            // These settings leave the audio source unset, and the sender is expected to be
            // APIOnly with a 0 to 1000 bitrate range.
            Assert.Equal((AudioStreamSource.APIOnly, 0u, 1000u), (audio.source, audio.minBitrate, audio.maxBitrate));
            var broadcast = gameObject.GetComponent<Broadcast>();
            // The broadcast must list exactly video, audio and then the input receiver, in that
            // order.
            Assert.Equal(new Component[] { video, audio, gameObject.GetComponent<InputReceiver>() }, broadcast.streams);
            var signaling = gameObject.GetComponent<SignalingManager>();
            Assert.Same(broadcast, Assert.Single(signaling.handlers));
            Assert.True(signaling.Running);
            Assert.Equal(UIPointerBehavior.AllPointersAsIs, uiInputModule.pointerBehavior);
        }

        [Fact]
        public void InitTakesTheAudioSourceThatTheSettingsName()
        {
            var listener = new GameObject("Main Camera").AddComponent<AudioListener>();
            var source = new GameObject("Music").AddComponent<AudioSource>();
            var settings = ScriptableObject.CreateInstance<PreviewSettings>();
            // Each call starts a fresh preview, so init runs again with the settings as they were
            // mutated just before the call.
            AudioStreamSender Sender() => StartPreview(settings).gameObject.GetComponent<AudioStreamSender>();

            settings.audioStreamSource = AudioStreamSource.AudioListener;
            settings.audioListenerName = "Main Camera";
            Assert.Same(listener, Sender().audioListener);
            settings.audioStreamSource = AudioStreamSource.AudioSource;
            settings.audioSourceName = "Music";
            Assert.Same(source, Sender().audioSource);
            settings.audioStreamSource = AudioStreamSource.Microphone;
            // The device index is stored as a string; "2" becomes device 2 and an empty string
            // falls back to device 0.
            settings.microphoneDeviceIndex = "2";
            Assert.Equal(2, Sender().sourceDeviceIndex);
            settings.microphoneDeviceIndex = string.Empty;
            Assert.Equal(0, Sender().sourceDeviceIndex);
        }

        [Fact]
        public void ShowPointerLoadsThePointerCanvasPrefab()
        {
            var settings = ScriptableObject.CreateInstance<PreviewSettings>();
            settings.showPointer = true;

            // The prefab is an engine scene file that is not shipped, so instantiating it fails.
            Assert.Throws<ArgumentException>(() => StartPreview(settings));
        }

        [Fact]
        public void SceneChangeFiltersTheListenerOnceAndForwardsApiOnlyAudio()
        {
            var sender = StartPreview(ScriptableObject.CreateInstance<PreviewSettings>()).gameObject.GetComponent<AudioStreamSender>();
            var listener = new GameObject("Main Camera").AddComponent<AudioListener>();

            // The scene changes twice, yet the listener must end up with exactly one
            // AutoAudioFilter, so repeated scene loads don't stack filters.
            SceneManager.SetActiveScene(SceneManager.CreateScene("Level1"));
            SceneManager.SetActiveScene(SceneManager.CreateScene("Level2"));

            Assert.Single(listener.gameObject.components.OfType<AutoAudioFilter>());
            // While the sender's source is APIOnly, the filter hands the samples and the channel
            // count straight to the sender.
            listener.FilterRead(new[] { 0.5f, -0.5f }, 2);
            Assert.Equal(new[] { 0.5f, -0.5f }, sender.data);
            Assert.Equal(2, sender.channels);
            // Once the source becomes AudioListener, the filter stops forwarding, so the sender
            // keeps the earlier two samples.
            sender.source = AudioStreamSource.AudioListener;
            listener.FilterRead(new[] { 0.25f }, 1);
            Assert.Equal(new[] { 0.5f, -0.5f }, sender.data);
        }

        [Fact]
        public void DestroyedPreviewLeavesLaterScenesAlone()
        {
            // The preview is destroyed before the scene change, so no filter should be attached to
            // a listener created afterwards.
            UnityEngine.Object.Destroy(StartPreview(ScriptableObject.CreateInstance<PreviewSettings>()).gameObject);
            var listener = new GameObject("Main Camera").AddComponent<AudioListener>();

            SceneManager.SetActiveScene(SceneManager.CreateScene("Level1"));

            Assert.Null(listener.gameObject.GetComponent<AutoAudioFilter>());
        }

        [Fact]
        public void InputRegionIsMappedOnceAPeerConnectsAndFollowsTheScreen()
        {
            Screen.SetResolution(1080, 1920, false);
            var settings = ScriptableObject.CreateInstance<PreviewSettings>();
            settings.scaleFactorIndex = 1;
            var gameObject = StartPreview(settings).gameObject;
            var receiver = gameObject.GetComponent<InputReceiver>();

            // Before any peer connects, a frame leaves the input size at its default and position
            // correction off.
            EditorApplication.Step();
            Assert.Equal((default(Vector2Int), false), (receiver.inputSize, receiver.inputPositionCorrection));

            // On connect, the input size is the screen divided by ScaleFactor 2 (1080x1920 becomes
            // 540x960), and the output rect covers the full screen.
            gameObject.GetComponent<SignalingManager>().ConnectPeer("phone");
            Assert.Equal((new Vector2Int(540, 960), new Rect(0, 0, 1080, 1920), true),
                (receiver.inputSize, receiver.outputRect, receiver.inputPositionCorrection));

            // After a resize, the output rect tracks the new 720x1280 screen on the next frame,
            // while the input size stays as it was set at connect.
            Screen.SetResolution(720, 1280, false);
            EditorApplication.Step();
            Assert.Equal((new Vector2Int(540, 960), new Rect(0, 0, 720, 1280)), (receiver.inputSize, receiver.outputRect));
        }
    }
}
