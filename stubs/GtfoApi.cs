// Stand-in for the GTFO.API helper library: a plain stand-in, not the library. Its events are raised by
// the game's side, and its asset lookup reads the game's loaded asset table.
using System;
using AssetShards;
using Il2CppInterop.Runtime.InteropTypes;

namespace GTFO.API
{
    public static class EventAPI
    {
        public static event Action OnExpeditionStarted;

        /// <summary>Called by the game's side when the expedition starts.</summary>
        public static void InvokeExpeditionStarted() => OnExpeditionStarted?.Invoke();
    }

    public static class AssetAPI
    {
        /// <summary>The loaded asset under the path upper-cased, as T, or null.</summary>
        public static T GetLoadedAsset<T>(string path) where T : Il2CppObjectBase =>
            AssetShardManager.s_loadedAssetsLookup.TryGetValue(path.ToUpperInvariant(), out var asset)
                ? asset.TryCast<T>()
                : null;
    }
}
