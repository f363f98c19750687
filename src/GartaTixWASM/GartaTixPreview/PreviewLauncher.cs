/*
 * Hooks the editor's play mode changes from a static constructor that runs on load. On entering
 * play mode it reads the PreviewSettings asset and marks the editor as previewing. It then builds
 * a GameObject and initialises its PreviewManager with the stream size for the asset's
 * orientation; without the asset nothing happens.
 */
using UnityEditor;
using UnityEngine;

namespace GartaTixWASM.GartaTixPreview
{
    /// <summary>
    /// Starts the preview when the editor enters play mode; without a PreviewSettings asset nothing
    /// starts.
    /// </summary>
    [InitializeOnLoad]
    public static class PreviewLauncher
    {
        static PreviewLauncher()
        {
            EditorApplication.playModeStateChanged += OnPlayModeStateChanged;
        }

        private static void OnPlayModeStateChanged(PlayModeStateChange state)
        {
            // Every other transition is ignored here, including exiting play mode.
            if (state != PlayModeStateChange.EnteredPlayMode)
                return;
            var settings = AssetDatabase.LoadAssetAtPath<PreviewSettings>(Constants.PreviewSettingsPath);
            if (settings == null)
                return;

            // The flag is set before the manager's Awake, OnEnable and Init run.
            WXRuntimeExtEnvDef.IsPreviewing = true;
            var previewObject = new GameObject("GartaTixPreview");
            Object.DontDestroyOnLoad(previewObject);
            var previewManager = previewObject.AddComponent<PreviewManager>();
            // Portrait streams 1080 by 1920, Landscape 1920 by 1080.
            if (settings.orientation == Orientation.Portrait)
                previewManager.Init(settings, 1080, 1920);
            else
                previewManager.Init(settings, 1920, 1080);
        }
    }
}
