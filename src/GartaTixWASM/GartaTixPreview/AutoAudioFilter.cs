/*
 * Forwards the audio passing through its GameObject to a stream sender that PreviewManager
 * attaches, but only when that sender expects data pushed through its API.
 */
using Unity.Collections;
using Unity.RenderStreaming;
using UnityEngine;

namespace GartaTixWASM.GartaTixPreview
{
    public class AutoAudioFilter : MonoBehaviour
    {
        private AudioStreamSender _sender;

        public void SetSender(AudioStreamSender sender)
        {
            _sender = sender;
        }

        public void Awake()
        {
        }

        private void OnAudioFilterRead(float[] data, int channels)
        {
            // One read of the field, as OnDestroy may clear it on the main thread meanwhile.
            var sender = _sender;
            if (sender == null || sender.source != AudioStreamSource.APIOnly)
                return;

            // The Temp allocation copies the buffer for this call and is disposed before the
            // callback returns.
            NativeArray<float> audioData = new(data, Allocator.Temp);
            sender.SetData(audioData.AsReadOnly(), channels);
            audioData.Dispose();
        }

        public void OnDestroy()
        {
            _sender = null;
        }
    }
}
