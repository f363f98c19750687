/*
 * Sets up and runs an editor preview stream. Init resizes the Game view through GameViewResizer
 * and adds Render Streaming components to this GameObject, with video, audio and input registered
 * on a Broadcast handler. It then starts signaling and may spawn a pointer canvas. Afterwards,
 * Update watches the screen size and, like the start of an input channel, recomputes how received
 * input maps onto the screen. Scene changes attach an AutoAudioFilter to the active listener, and
 * OnDestroy stops signaling and drops the references.
 */
using System;
using System.Reflection;
using GameViewSizing;
using Unity.RenderStreaming;
using Unity.RenderStreaming.Signaling;
using UnityEditor;
using UnityEngine;
using UnityEngine.InputSystem.UI;
using UnityEngine.SceneManagement;

namespace GartaTixWASM.GartaTixPreview
{
    public class PreviewManager : MonoBehaviour
    {
        private Broadcast _broadcast;
        private SignalingManager _signaling;
        private VideoStreamSender _videoStreamSender;
        private AudioStreamSender _audioStreamSender;
        private InputReceiver _inputReceiver;
        private GameObject _pointerCanvas;
        private InputSystemUIInputModule _newInputModule;

        /// <summary>
        /// These start at 0, so the first Update always sees a change and reads _inputReceiver;
        /// Init must have run by then.
        /// </summary>
        private int _previousWidth;
        private int _previousHeight;

        /// <summary>
        /// Any exception from the resize is logged and swallowed, so Init goes on to set up
        /// streaming even if the Game view could not be resized. Reflection invokes wrap failures
        /// in TargetInvocationException, whose inner message carries the underlying error.
        /// </summary>
        private static void SetGameWindowSize(int width, int height)
        {
            var assembly = typeof(Editor).Assembly;
            var gameViewType = assembly.GetType("UnityEditor.GameView");
            try
            {
                // GetWindow returns an existing Game view or opens one.
                var gameViewInstance = EditorWindow.GetWindow(gameViewType);
                if (gameViewInstance == null)
                {
                    Debug.LogError("[GartaTix Preview] Cannot find game view instance");
                    return;
                }

                var resizer = new GameViewResizer(gameViewInstance);
                resizer.ApplyCustomSize(new Vector2(width, height), Constants.AspectName);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError("[GartaTix Preview] Error invoking method: " + e.InnerException?.Message + "\n" + e.StackTrace);
            }
            catch (Exception e)
            {
                Debug.LogError("[GartaTix Preview] Error in SetGameWindowSize: " + e.Message + "\n" + e.StackTrace);
            }
        }

        public void Init(PreviewSettings settings, int width, int height)
        {
            SetGameWindowSize(width, height);
            _newInputModule = FindObjectOfType<InputSystemUIInputModule>();
            if (_newInputModule != null)
            {
                // Lets the UI module treat each pointer on its own instead of merging them into
                // one.
                _newInputModule.pointerBehavior = UIPointerBehavior.AllPointersAsIs;
            }

            _broadcast = gameObject.AddComponent<Broadcast>();

            _videoStreamSender = gameObject.AddComponent<VideoStreamSender>();
            _videoStreamSender.source = VideoStreamSource.Screen;
            _videoStreamSender.SetTextureSize(new Vector2Int(width, height));
            _videoStreamSender.SetFrameRate(settings.framerate);
            // Float settings are truncated to uint, so a max bitrate of 10000.9 is sent as 10000.
            _videoStreamSender.SetBitrate((uint)settings.minVideoBitrate, (uint)settings.maxVideoBitrate);
            _videoStreamSender.SetScaleResolutionDown(settings.ScaleFactor);
            _broadcast.AddComponent(_videoStreamSender);

            _audioStreamSender = gameObject.AddComponent<AudioStreamSender>();
            _audioStreamSender.source = settings.audioStreamSource;
            switch (_audioStreamSender.source)
            {
                case AudioStreamSource.AudioListener:
                    // GameObject.Find only sees active objects, so the named object must exist and
                    // be active.
                    _audioStreamSender.audioListener = GameObject.Find(settings.audioListenerName).GetComponent<AudioListener>();
                    break;
                case AudioStreamSource.AudioSource:
                    _audioStreamSender.audioSource = GameObject.Find(settings.audioSourceName).GetComponent<AudioSource>();
                    break;
                case AudioStreamSource.Microphone:
                    // An empty or non-numeric index, as in new settings, takes the first device.
                    _audioStreamSender.sourceDeviceIndex = int.TryParse(settings.microphoneDeviceIndex, out var deviceIndex) ? deviceIndex : 0;
                    break;
                case AudioStreamSource.APIOnly:
                    // nothing to do
                    break;
                default:
                    // Any enum value outside the four handled sources stops Init here, after video
                    // is already set up and before signaling starts.
                    throw new ArgumentOutOfRangeException();
            }

            _audioStreamSender.SetBitrate((uint)settings.minAudioBitrate, (uint)settings.maxAudioBitrate);
            _broadcast.AddComponent(_audioStreamSender);

            _inputReceiver = gameObject.AddComponent<InputReceiver>();
            _broadcast.AddComponent(_inputReceiver);

            _signaling = gameObject.AddComponent<SignalingManager>();

            // The handler is registered before Run, so it is in place when signaling starts.
            _signaling.AddSignalingHandler(_broadcast);
            _signaling.Run();

            if (settings.showPointer)
            {
                CreatePointer();
            }

            SceneManager.activeSceneChanged += OnChangedActiveScene;

            // OnStartedChannel recomputes the input mapping once a channel opens, because before
            // that OnChangeGameWindowResolution returns early.
            _inputReceiver.OnStartedChannel += OnStartedChannel;
        }

        private void CreatePointer()
        {
            // Loaded from the package prefab path and kept across scene loads; OnDestroy destroys
            // it.
            _pointerCanvas = Instantiate(AssetDatabase.LoadAssetAtPath<GameObject>(Constants.PointerCanvasPrefabPath));
            DontDestroyOnLoad(_pointerCanvas);
        }

        public void Update()
        {
            var width = Screen.width;
            var height = Screen.height;
            if (_previousWidth == width && _previousHeight == height)
                return;
            _previousWidth = width;
            _previousHeight = height;

            OnChangeGameWindowResolution();
        }

        private void OnStartedChannel(string connectionId)
        {
            OnChangeGameWindowResolution();
        }

        /// <summary>
        /// The input region is the sender's size divided by its downscale factor, so 1080 by 1920
        /// at factor 2 gives 540 by 960, which is then mapped onto the full screen rect.
        /// </summary>
        private void OnChangeGameWindowResolution()
        {
            if (!_inputReceiver.IsConnected)
                return;
            var scaleFactor = _videoStreamSender.scaleResolutionDown;
            var width = (int)(_videoStreamSender.width / scaleFactor);
            var height = (int)(_videoStreamSender.height / scaleFactor);
            _inputReceiver.CalculateInputRegion(new Vector2Int(width, height), new Rect(0, 0, Screen.width, Screen.height));
            _inputReceiver.SetEnableInputPositionCorrection(true);
        }

        public void OnDestroy()
        {
            WXRuntimeExtEnvDef.IsPreviewing = false;
            SceneManager.activeSceneChanged -= OnChangedActiveScene;
            Destroy(_pointerCanvas);
            _signaling.Stop();
            _signaling = null;
            _broadcast = null;
            _videoStreamSender = null;
            _audioStreamSender = null;
            _inputReceiver = null;
        }

        private void OnChangedActiveScene(Scene current, Scene next)
        {
            // Only the first AudioListener found gets a filter, and a listener that already has
            // one is left alone, so repeated scene changes add no duplicates.
            var listener = FindObjectOfType<AudioListener>();
            if (listener == null)
                return;
            if (listener.gameObject.GetComponent<AutoAudioFilter>() != null)
                return;
            var filter = listener.gameObject.AddComponent<AutoAudioFilter>();
            // The filter forwards audio only when this sender's source is APIOnly.
            filter.SetSender(_audioStreamSender);
        }
    }
}
