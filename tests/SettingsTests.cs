/*
 * These tests check the values PreviewSettings derives from its index fields and the exact line
 * format that Logger writes to the console.
 */
using System;
using System.IO;
using GartaTixWASM.GartaTixPreview;
using UnityEngine;
using Xunit;
using Logger = GartaTixWASM.GartaTixPreview.Logger;

namespace GartaTix.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Indices 0 to 4 map to powers of two from 1 to 16, and the out-of-range index 5 falls
        /// back to 1.
        /// </summary>
        [Theory]
        [InlineData(0, 1f)]
        [InlineData(1, 2f)]
        [InlineData(2, 4f)]
        [InlineData(3, 8f)]
        [InlineData(4, 16f)]
        [InlineData(5, 1f)]
        public void ScaleFactorMapsItsIndex(int index, float scaleFactor)
        {
            var settings = ScriptableObject.CreateInstance<PreviewSettings>();
            settings.scaleFactorIndex = index;

            Assert.Equal(scaleFactor, settings.ScaleFactor);
        }

        [Fact]
        public void IPIsTheListEntryAtItsIndex()
        {
            var settings = ScriptableObject.CreateInstance<PreviewSettings>();
            // IP reads ipList at ipIndex, so index 1 picks the second entry.
            settings.ipList = new[] { "first", "second" };
            settings.ipIndex = 1;

            Assert.Equal("second", settings.IP);
        }

        [Fact]
        public void LoggerJoinsTwoPartsWithOneSpace()
        {
            var output = new StringWriter();
            var previous = Console.Out;
            // Console output is captured in a StringWriter and restored in finally, so a failing
            // Log call can't leave later tests writing into this buffer.
            Console.SetOut(output);
            try
            {
                Logger.Log("[GartaTix Preview]", 42);
            }
            finally
            {
                Console.SetOut(previous);
            }

            // The prefix and the value are joined by a single space and end with the platform
            // newline.
            Assert.Equal("[GartaTix Preview] 42" + Environment.NewLine, output.ToString());
        }
    }
}
