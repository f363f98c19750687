/*
 * Sets the Unity Game view to a fixed resolution through editor internals reached by reflection.
 * ApplyCustomSize finds the GameViewSizes singleton and its current size group. It then either
 * edits the first entry whose display text starts with the given name, rewriting its width and
 * height, or appends a new fixed-resolution entry. After saving the list, it selects that entry on
 * the host window and refreshes the window's zoom area and target size. Lookup failures before any
 * change log an error and return; failures after that point only log and let the remaining steps
 * run.
 */
using System;
using System.Reflection;
using UnityEditor;
using UnityEngine;

namespace GameViewSizing
{
    internal class GameViewResizer
    {
        /// <summary>
        /// The window whose internal members are set; those members are looked up on
        /// UnityEditor.GameView, so the host must be an instance of that type.
        /// </summary>
        private readonly EditorWindow _host;

        internal GameViewResizer(EditorWindow host)
        {
            _host = host;
        }

        /// <summary>
        /// Fractional sizes are truncated by the int casts, so a size of (1080.7, 1920.2) is stored
        /// as 1080 by 1920. The name is also the label of any entry this call adds, so later calls
        /// with the same name match that entry and edit it in place.
        /// </summary>
        internal void ApplyCustomSize(Vector2 size, string name)
        {
            var assembly = typeof(Editor).Assembly;
            var gameViewType = assembly.GetType("UnityEditor.GameView");
            var gameViewSizesType = assembly.GetType("UnityEditor.GameViewSizes");
            if (gameViewSizesType == null)
            {
                Debug.LogError("[GartaTix Preview] GameViewSizes not found.");
                return;
            }

            // GameViewSizes is only known by name here, so ScriptableSingleton<GameViewSizes> is
            // built at runtime to reach its static instance property.
            var singletonType = typeof(ScriptableSingleton<>).MakeGenericType(gameViewSizesType);
            var instanceProp = singletonType.GetProperty("instance", BindingFlags.Public | BindingFlags.Static);
            object instance;
            if (instanceProp != null)
                instance = instanceProp.GetValue(null);
            else
            {
                Debug.LogError("[GartaTix Preview] gameViewSizes not found");
                return;
            }

            var currentGroupProp = gameViewSizesType.GetProperty("currentGroup", BindingFlags.Public | BindingFlags.Instance);
            object currentGroup;
            if (currentGroupProp != null)
                currentGroup = currentGroupProp.GetValue(instance);
            else
            {
                Debug.LogError("[GartaTix Preview] currentGroup not found");
                return;
            }

            // Methods are looked up on the runtime type of the returned group object.
            var gameViewSizeGroupType = currentGroup.GetType();
            var getTotalCount = gameViewSizeGroupType.GetMethod("GetTotalCount", BindingFlags.Public | BindingFlags.Instance);
            int totalCount;
            if (getTotalCount != null)
                totalCount = (int)getTotalCount.Invoke(currentGroup, null);
            else
            {
                Debug.LogError("[GartaTix Preview] getTotalCount not found");
                return;
            }

            object targetSize = null;
            var targetIndex = -1;
            for (var i = 0; i < totalCount; ++i)
            {
                var getGameViewSize = gameViewSizeGroupType.GetMethod("GetGameViewSize", BindingFlags.Public | BindingFlags.Instance);
                object gameViewSize;
                if (getGameViewSize != null)
                    gameViewSize = getGameViewSize.Invoke(currentGroup, new object[] { i });
                else
                {
                    Debug.LogError("[GartaTix Preview] getGameViewSize not found");
                    return;
                }

                var displayTextProp = gameViewSize.GetType().GetProperty("displayText");
                string displayText;
                if (displayTextProp != null)
                    displayText = (string)displayTextProp.GetValue(gameViewSize);
                else
                {
                    Debug.LogError("[GartaTix Preview] displayText not found");
                    return;
                }

                // This is a prefix match, not equality: an entry labelled with the name plus extra
                // text also matches, and only the first match in list order is edited.
                if (displayText.StartsWith(name))
                {
                    targetSize = gameViewSize;
                    targetIndex = i;
                    var widthProperty = gameViewSize.GetType().GetProperty("width");
                    var heightProperty = gameViewSize.GetType().GetProperty("height");
                    if (widthProperty != null && heightProperty != null)
                    {
                        widthProperty.SetValue(gameViewSize, (int)size.x);
                        heightProperty.SetValue(gameViewSize, (int)size.y);
                    }
                    else
                    {
                        if (widthProperty == null)
                            Debug.LogError("[GartaTix Preview] widthProperty is null");
                        if (heightProperty == null)
                            Debug.LogError("[GartaTix Preview] heightProperty is null");
                    }

                    break;
                }
            }

            // With no match, a new FixedResolution entry is built with the truncated size and the
            // name as its label, then added. targetIndex is set to the old count, the slot the
            // appended entry is taken to occupy; with 20 entries before the add it is 20.
            if (targetSize == null)
            {
                // 增加game window尺寸
                var gameViewSizeTypeType = assembly.GetType("UnityEditor.GameViewSizeType");
                var gameViewSizeType = Enum.Parse(gameViewSizeTypeType, "FixedResolution");
                var gameViewSizeClass = assembly.GetType("UnityEditor.GameViewSize");
                var gameViewSize = Activator.CreateInstance(gameViewSizeClass, gameViewSizeType, (int)size.x, (int)size.y, name);

                var addCustomSize = gameViewSizeGroupType.GetMethod("AddCustomSize", BindingFlags.Public | BindingFlags.Instance);
                targetIndex = totalCount;
                if (addCustomSize != null)
                    addCustomSize.Invoke(currentGroup, new[] { gameViewSize });
                else
                {
                    Debug.LogError("[GartaTix Preview] AddCustomSize not found.");
                }
            }

            // Persists the edited size list through the singleton's own save method.
            var saveToHddMethod = gameViewSizesType.GetMethod("SaveToHDD", BindingFlags.Public | BindingFlags.Instance);
            if (saveToHddMethod != null)
                saveToHddMethod.Invoke(instance, null);
            else
            {
                Debug.LogError("[GartaTix Preview] SaveToHDD not found.");
            }

            // The setter is non-public, so it is fetched with GetSetMethod(true) and invoked on
            // the host; this selects the matched or added entry by its index.
            var selectedSizeIndexProp = gameViewType.GetProperty("selectedSizeIndex", BindingFlags.NonPublic | BindingFlags.Instance);
            if (selectedSizeIndexProp != null)
            {
                var setMethod = selectedSizeIndexProp.GetSetMethod(true);
                setMethod.Invoke(_host, new object[] { targetIndex });
            }
            else
            {
                Debug.LogError("[GartaTix Preview] selectedSizeIndex not found.");
            }

            var updateZoomMethod = gameViewType.GetMethod("UpdateZoomAreaAndParent", BindingFlags.Instance | BindingFlags.NonPublic);
            if (updateZoomMethod != null)
                updateZoomMethod.Invoke(_host, null);
            else
            {
                Debug.LogError("[GartaTix Preview] UpdateZoomAreaAndParent not found.");
            }

            // Runs after UpdateZoomAreaAndParent, so the render size read from the host is the one
            // in effect after that call; it is then written back as the target size.
            var targetSizeProp = gameViewType.GetProperty("targetSize", BindingFlags.NonPublic | BindingFlags.Instance);
            var targetRenderSizeProp = gameViewType.GetProperty("targetRenderSize", BindingFlags.NonPublic | BindingFlags.Instance);
            if (targetSizeProp != null && targetRenderSizeProp != null)
            {
                var getMethod = targetRenderSizeProp.GetGetMethod(true);
                var renderSize = (Vector2)getMethod.Invoke(_host, null);

                var setMethod = targetSizeProp.GetSetMethod(true);
                setMethod.Invoke(_host, new object[] { renderSize });
            }
            else
            {
                if (targetSizeProp == null)
                    Debug.LogError("[GartaTix Preview] targetSize not found.");
                if (targetRenderSizeProp == null)
                    Debug.LogError("[GartaTix Preview] targetRenderSize not found.");
            }

            SceneView.RepaintAll();
        }
    }
}
