// Does the Unity editor's part on the stand-in: loads the package, plays the editor with
// Assets/PreviewSettings.asset and prints what the preview set up.
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using GartaTixWASM;
using GartaTixWASM.GartaTixPreview;
using Unity.RenderStreaming;
using UnityEditor;
using UnityEngine;

// Runs the static constructor of each package type marked InitializeOnLoad, as the editor does on
// load, so their play mode hooks are registered before play mode starts. It then sets a portrait
// screen, enters play mode and steps one frame. If no PreviewManager exists, it reports the
// missing settings asset and stops. Otherwise a peer connects, another frame runs, and the program
// prints the preview's setup, exits play mode and prints the signaling and previewing state again.
foreach (var type in typeof(PreviewManager).Assembly.GetTypes().Where(type => type.IsDefined(typeof(InitializeOnLoadAttribute), false)))
    RuntimeHelpers.RunClassConstructor(type.TypeHandle);

Screen.SetResolution(1080, 1920, false);
EditorApplication.EnterPlaymode();
EditorApplication.Step();
var previewManager = UnityEngine.Object.FindObjectOfType<PreviewManager>();
if (previewManager == null)
{
    Console.WriteLine($"No {Constants.PreviewSettingsPath}: no preview.");
    return;
}

var signaling = previewManager.gameObject.GetComponent<SignalingManager>();
// ConnectPeer does nothing unless signaling is running; when it is, it starts the channel of each
// InputReceiver in a Broadcast handler.
signaling.ConnectPeer("phone");
EditorApplication.Step();

var gameView = (GameView)EditorWindow.GetWindow(typeof(GameView));
var video = previewManager.gameObject.GetComponent<VideoStreamSender>();
var receiver = previewManager.gameObject.GetComponent<InputReceiver>();
Console.WriteLine($"game view size: {gameView.targetRenderSize}");
Console.WriteLine($"video: {video.width}x{video.height}, {video.frameRate} fps, bitrate {video.minBitrate}-{video.maxBitrate}, downscale {video.scaleResolutionDown}");
Console.WriteLine($"audio source: {previewManager.gameObject.GetComponent<AudioStreamSender>().source}");
Console.WriteLine($"input region: {receiver.inputSize} over {receiver.outputRect}");
Console.WriteLine($"previewing: {WXRuntimeExtEnvDef.IsPreviewing}");

EditorApplication.ExitPlaymode();
// ExitPlaymode destroys the objects that play mode made, so this shows whether their OnDisable or
// OnDestroy stopped signaling and cleared the flag.
Console.WriteLine($"after exit: signaling running {signaling.Running}, previewing {WXRuntimeExtEnvDef.IsPreviewing}");
