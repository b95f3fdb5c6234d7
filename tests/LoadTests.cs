/*
 * Checks that loading wrote a config with Cleanup and NavmeshFix on, and that the "bcf" Harmony
 * instance patched eleven methods.
 */
using System.IO;
using System.Linq;
using HarmonyLib;
using Xunit;

namespace BorkenCellGeoFix.Tests
{
    [Collection("plugin")]
    public class LoadTests
    {
        [Fact]
        public void LoadWritesTheDefaultSettingsAndPatchesElevenGameMethods()
        {
            var settings = File.ReadAllText(Plugin.CONFIG_PATH);
            Assert.Contains("Cleanup = True", settings);
            Assert.Contains("NavmeshFix = True", settings);
            Assert.Equal(11, new Harmony("bcf").GetPatchedMethods().Count());
        }
    }
}
