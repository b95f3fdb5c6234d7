using BorkenCellGeoFix;
using Xunit;

// Harmony patches are process-wide: the plugin loads once, and the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BorkenCellGeoFix.Tests
{
    /// <summary>Loads the plugin as the loader does, once for every test class.</summary>
    public sealed class PluginFixture
    {
        public PluginFixture() => new Plugin().Load();
    }

    [CollectionDefinition("plugin")]
    public class PluginCollection : ICollectionFixture<PluginFixture>
    {
    }
}
