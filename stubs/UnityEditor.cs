// A plain stand-in of the Unity editor (UnityEditor), not Unity: only the members the package
// calls, the internal game view types its resizer reaches by reflection, and the host's part
// (EditorApplication.EnterPlaymode, Step, ExitPlaymode).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace UnityEditor
{
    public class Editor : ScriptableObject
    {
    }

    public class EditorWindow : ScriptableObject
    {
        private static readonly List<EditorWindow> s_OpenWindows = new();

        public static EditorWindow GetWindow(Type t)
        {
            var window = s_OpenWindows.FirstOrDefault(t.IsInstanceOfType);
            if (window == null)
            {
                window = (EditorWindow)Activator.CreateInstance(t, true);
                s_OpenWindows.Add(window);
            }

            return window;
        }
    }

    public class ScriptableSingleton<T> : ScriptableObject where T : ScriptableObject
    {
        private static T s_Instance;

        public static T instance => s_Instance ??= CreateInstance<T>();
    }

    public class SceneView : EditorWindow
    {
        /// <summary>
        /// The stand-in draws no scene views, so there is nothing to repaint.
        /// </summary>
        public static void RepaintAll()
        {
        }
    }

    public static class AssetDatabase
    {
        /// <summary>
        /// Reads the Unity text asset at the path from the current folder: each "name: value" line
        /// sets the public field of that name, and "- item" lines fill the array field above them.
        /// </summary>
        public static T LoadAssetAtPath<T>(string assetPath) where T : Object
        {
            if (!File.Exists(assetPath))
                return null;
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            FieldInfo arrayField = null;
            var items = new List<string>();
            // The closing ":" line ends a list that stands last in the file.
            foreach (var line in File.ReadLines(assetPath).Select(line => line.Trim()).Append(":"))
            {
                if (line.StartsWith("- "))
                {
                    items.Add(line.Substring(2));
                    continue;
                }

                if (arrayField != null)
                {
                    var elementType = arrayField.FieldType.GetElementType();
                    var array = Array.CreateInstance(elementType, items.Count);
                    for (var i = 0; i < items.Count; ++i)
                        array.SetValue(Parse(elementType, items[i]), i);
                    arrayField.SetValue(asset, array);
                    arrayField = null;
                }

                var colon = line.IndexOf(':');
                var field = colon < 0 ? null : typeof(T).GetField(line.Substring(0, colon));
                if (field == null)
                    continue;
                if (field.FieldType.IsArray)
                {
                    arrayField = field;
                    items.Clear();
                }
                else
                    field.SetValue(asset, Parse(field.FieldType, line.Substring(colon + 1).Trim()));
            }

            return asset;
        }

        /// <summary>
        /// Unity writes enums as their number and booleans as 0 or 1.
        /// </summary>
        private static object Parse(Type type, string value) =>
            type.IsEnum ? Enum.ToObject(type, int.Parse(value))
            : type == typeof(bool) ? value == "1"
            : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class InitializeOnLoadAttribute : Attribute
    {
    }

    public enum PlayModeStateChange
    {
        EnteredEditMode,
        ExitingEditMode,
        EnteredPlayMode,
        ExitingPlayMode,
    }

    public static class EditorApplication
    {
        private static int s_FirstPlayModeObject;

        public static event Action<PlayModeStateChange> playModeStateChanged;

        public static void EnterPlaymode()
        {
            SceneManager.ReloadDomain();
            s_FirstPlayModeObject = GameObject.all.Count;
            playModeStateChanged?.Invoke(PlayModeStateChange.EnteredPlayMode);
        }

        /// <summary>
        /// One frame: Update on every component of the active GameObjects.
        /// </summary>
        public static void Step()
        {
            Time.time += 1f / 60;
            foreach (var gameObject in GameObject.all.Where(gameObject => gameObject.activeSelf).ToList())
            foreach (var component in gameObject.components.ToList())
                component.Call("Update");
        }

        /// <summary>
        /// Destroys what play mode made: OnDisable then OnDestroy on each of its components.
        /// </summary>
        public static void ExitPlaymode()
        {
            playModeStateChanged?.Invoke(PlayModeStateChange.ExitingPlayMode);
            foreach (var gameObject in GameObject.all.Skip(s_FirstPlayModeObject).ToList())
                Object.Destroy(gameObject);
        }
    }

    internal class GameView : EditorWindow
    {
        internal int selectedSizeIndex { get; set; }
        internal Vector2 targetSize { get; set; }

        internal Vector2 targetRenderSize
        {
            get
            {
                var size = GameViewSizes.instance.currentGroup.GetGameViewSize(selectedSizeIndex);
                return new Vector2(size.width, size.height);
            }
        }

        /// <summary>
        /// The stand-in draws nothing, so there is no zoom area to fit.
        /// </summary>
        private void UpdateZoomAreaAndParent()
        {
        }
    }

    internal class GameViewSizes : ScriptableSingleton<GameViewSizes>
    {
        public GameViewSizeGroup currentGroup { get; } = new();

        /// <summary>
        /// Unity saves the size list to the editor's preferences; the stand-in keeps it in memory.
        /// </summary>
        public void SaveToHDD()
        {
        }
    }

    internal class GameViewSizeGroup
    {
        private readonly List<GameViewSize> m_Sizes = new();

        public int GetTotalCount() => m_Sizes.Count;

        public GameViewSize GetGameViewSize(int index) => m_Sizes[index];

        public void AddCustomSize(GameViewSize size) => m_Sizes.Add(size);
    }

    internal enum GameViewSizeType
    {
        AspectRatio,
        FixedResolution,
    }

    internal class GameViewSize
    {
        public GameViewSize(GameViewSizeType type, int width, int height, string baseText)
        {
            sizeType = type;
            this.width = width;
            this.height = height;
            this.baseText = baseText;
        }

        public GameViewSizeType sizeType { get; }
        public int width { get; set; }
        public int height { get; set; }
        public string baseText { get; }
        public string displayText => $"{baseText} ({width}x{height})";
    }
}
