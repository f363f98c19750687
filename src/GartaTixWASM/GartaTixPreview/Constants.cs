/*
 * Holds shared string constants: project asset and package paths, file paths that start with a
 * slash for appending to a folder path, editor labels and tooltips for the preview settings
 * fields, and the size label used for the Game view entry.
 */
using UnityEditor;

namespace GartaTixWASM.GartaTixPreview
{
    public static class Constants
    {
        public const string QrCodePath = "Assets/PreviewQRCode.png";
        public const string RenderStreamingSettingsPath = "Assets/RenderStreamingSettings.asset";
        public const string PreviewSettingsPath = "Assets/PreviewSettings.asset";
        public const string PointerCanvasPrefabPath = "Packages/com.qq.dorriria.minigame.wechatpreview/Prefabs/PointerCanvas.prefab";
        public const string MiniGameTemplatePath = "Packages/com.qq.dorriria.minigame/Runtime/gartatix-default/";
        public const string GameJsPath = "/game.js";
        public const string GameJsonPath = "/game.json";
        public const string ProjectConfigJsonPath = "/project.config.json";
        public const string ModuleHelperPath = "/unity-sdk/module-helper.js";

        public const string AppidName = "APPID";
        /// <summary>
        /// Labels ending in (?) come with a matching ToolTip constant.
        /// </summary>
        public const string DstName = "导出路径(?)";
        public const string DstToolTip = "本地预览包的导出路径，支持输入相对于项目根目录的相对路径，如：previewDst";
        public const string PreviewOrientationName = "预览方向";
        public const string FramerateName = "帧率";
        public const string VideoBitrateName = "视频码率(kbits/sec)";
        public const string ScaleResolutionDownName = "分辨率缩小倍数";
        public const string ShowPointerName = "显示触摸位置";
        public const string AudioSourceTypeName = "音频源类型";
        public const string AudioBitrateName = "音频码率(kbits/sec)";
        public const string IPName = "IP(?)";
        public const string IPToolTip = "选择与连接机处于相同网络的IP地址，更改本机网络环境后Windows平台下需要手动刷新";
        /// <summary>
        /// PreviewManager passes this to GameViewResizer as the entry name, and GameViewResizer
        /// matches existing entries by prefix.
        /// </summary>
        public const string AspectName = "GartaTixPreviewAspect";
    }
}
