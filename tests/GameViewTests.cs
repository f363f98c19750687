/*
 * Checks that starting a preview adds exactly one fixed-resolution game view size whose label
 * begins with the aspect name, selects that size and sets the view's target size. A second start
 * at the swapped size must resize that same entry rather than add one. Console.Error is captured
 * throughout, so any error logged along the way fails the test, including an exception in a
 * message that Component.Call catches.
 */
using System;
using System.IO;
using System.Linq;
using GartaTixWASM.GartaTixPreview;
using UnityEditor;
using UnityEngine;
using Xunit;

namespace GartaTix.Tests
{
    public class GameViewTests : PlayModeTest
    {
        [Fact]
        public void InitSelectsOneFixedSizeEntryAndReusesItForTheNextSize()
        {
            var errors = new StringWriter();
            var previous = Console.Error;
            Console.SetError(errors);
            // The size group is a singleton that outlives each test, so the count is taken after
            // the first start instead of being assumed.
            var group = GameViewSizes.instance.currentGroup;
            var gameView = (GameView)EditorWindow.GetWindow(typeof(GameView));
            var settings = ScriptableObject.CreateInstance<PreviewSettings>();
            try
            {
                StartPreview(settings, 1080, 1920);
                var count = group.GetTotalCount();
                var entry = Assert.Single(Enumerable.Range(0, count).Select(group.GetGameViewSize),
                    size => size.displayText.StartsWith(Constants.AspectName));
                Assert.Equal((GameViewSizeType.FixedResolution, 1080, 1920), (entry.sizeType, entry.width, entry.height));
                Assert.Same(entry, group.GetGameViewSize(gameView.selectedSizeIndex));
                Assert.Equal(new Vector2(1080, 1920), gameView.targetSize);

                StartPreview(settings, 1920, 1080);
                Assert.Equal(count, group.GetTotalCount());
                Assert.Equal((1920, 1080), (entry.width, entry.height));
                Assert.Equal(new Vector2(1920, 1080), gameView.targetSize);
            }
            finally
            {
                Console.SetError(previous);
            }

            Assert.Empty(errors.ToString());
        }
    }
}
