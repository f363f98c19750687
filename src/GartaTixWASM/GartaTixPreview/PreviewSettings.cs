/*
 * Stores the preview options as a ScriptableObject asset, with an Orientation enum for the preview
 * direction; PreviewManager.Init reads the stream and audio fields.
 */
using UnityEngine;

namespace GartaTixWASM.GartaTixPreview
{
    public enum Orientation
    {
        Portrait,
        Landscape,
    }

    [CreateAssetMenu(fileName = "PreviewSettings", menuName = "Settings/PreviewSettings")]
    public class PreviewSettings : ScriptableObject
    {
        public Orientation orientation;

        /// <summary>
        /// Maps scaleFactorIndex 0 to 4 onto 1, 2, 4, 8 and 16, so index 3 gives 8; any other index
        /// falls back to 1.
        /// </summary>
        public float ScaleFactor =>
            scaleFactorIndex switch
            {
                0 => 1.0f,
                1 => 2.0f,
                2 => 4.0f,
                3 => 8.0f,
                4 => 16.0f,
                _ => 1.0f
            };

        public float framerate = 30;
        public float minVideoBitrate;
        public float maxVideoBitrate = 10000;

        public Unity.RenderStreaming.AudioStreamSource audioStreamSource = Unity.RenderStreaming.AudioStreamSource.APIOnly;
        public string audioListenerName = string.Empty;
        public string audioSourceName = string.Empty;
        public string microphoneDeviceIndex = string.Empty;
        public float minAudioBitrate;
        public float maxAudioBitrate = 1000;

        public int ipIndex;
        /// <summary>
        /// Indexes ipList directly, so ipIndex must lie within the list or the read throws.
        /// </summary>
        public string IP => ipList[ipIndex];
        public string[] ipList;
        public int port;

        public string appid = string.Empty;
        public string dst = "PreviewDst";
        public int scaleFactorIndex;
        public bool showPointer;
    }
}
