// A plain stand-in of Unity Render Streaming (Unity.RenderStreaming), not the package: nothing is
// streamed. Each part keeps what it is given; the host's part is a remote peer connecting
// (SignalingManager.ConnectPeer).
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Collections;
using UnityEngine;

namespace Unity.RenderStreaming
{
    public enum VideoStreamSource
    {
        Camera,
        Screen,
        Texture,
        WebCam,
    }

    public enum AudioStreamSource
    {
        AudioListener,
        AudioSource,
        Microphone,
        APIOnly,
    }

    public abstract class SignalingHandlerBase : MonoBehaviour
    {
    }

    public class Broadcast : SignalingHandlerBase
    {
        public readonly List<Component> streams = new();

        public void AddComponent(Component component) => streams.Add(component);
    }

    public class VideoStreamSender : MonoBehaviour
    {
        public VideoStreamSource source;
        public uint width, height;
        public float frameRate;
        public uint minBitrate, maxBitrate;
        public float scaleResolutionDown;

        public void SetTextureSize(Vector2Int size)
        {
            width = (uint)size.x;
            height = (uint)size.y;
        }

        public void SetFrameRate(float frameRate) => this.frameRate = frameRate;

        public void SetBitrate(uint minBitrate, uint maxBitrate)
        {
            this.minBitrate = minBitrate;
            this.maxBitrate = maxBitrate;
        }

        public void SetScaleResolutionDown(float scaleFactor) => scaleResolutionDown = scaleFactor;
    }

    public class AudioStreamSender : MonoBehaviour
    {
        public AudioStreamSource source;
        public AudioListener audioListener;
        public AudioSource audioSource;
        public int sourceDeviceIndex;
        public uint minBitrate, maxBitrate;
        /// <summary>
        /// The last samples given to SetData, and their channel count.
        /// </summary>
        public float[] data;
        public int channels;

        public void SetBitrate(uint minBitrate, uint maxBitrate)
        {
            this.minBitrate = minBitrate;
            this.maxBitrate = maxBitrate;
        }

        public void SetData(NativeArray<float>.ReadOnly nativeArray, int channels)
        {
            data = nativeArray.ToArray();
            this.channels = channels;
        }
    }

    public class InputReceiver : MonoBehaviour
    {
        public Vector2Int inputSize;
        public Rect outputRect;
        public bool inputPositionCorrection;

        public bool IsConnected { get; private set; }

        public event Action<string> OnStartedChannel;

        public void CalculateInputRegion(Vector2Int size, Rect region)
        {
            inputSize = size;
            outputRect = region;
        }

        public void SetEnableInputPositionCorrection(bool enabled) => inputPositionCorrection = enabled;

        internal void StartChannel(string connectionId)
        {
            IsConnected = true;
            OnStartedChannel?.Invoke(connectionId);
        }
    }

    public class SignalingManager : MonoBehaviour
    {
        public readonly List<SignalingHandlerBase> handlers = new();

        public bool Running { get; private set; }

        public void AddSignalingHandler(SignalingHandlerBase handlerBase) => handlers.Add(handlerBase);

        public void Run() => Running = true;

        public void Stop() => Running = false;

        /// <summary>
        /// The host's part: a remote peer connects to the running signaling, which starts the
        /// channels of its handlers' streams.
        /// </summary>
        public void ConnectPeer(string connectionId)
        {
            if (!Running)
                return;
            foreach (var receiver in handlers.OfType<Broadcast>().SelectMany(broadcast => broadcast.streams).OfType<InputReceiver>())
                receiver.StartChannel(connectionId);
        }
    }
}

namespace Unity.RenderStreaming.Signaling
{
    /// <summary>
    /// Only a using names this namespace; a namespace is seen from another assembly by its types.
    /// </summary>
    internal interface ISignaling
    {
    }
}
