using System;
using System.Collections.Generic;
using AIGraph;
using AssetShards;
using LevelGeneration;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace BorkenCellGeoFix.Tests
{
    /// <summary>Builds the game's side of a test in the one scene, and clears it after the test.</summary>
    [Collection("plugin")]
    public abstract class SceneTest : IDisposable
    {
        private readonly List<GameObject> m_roots = new();

        protected SceneTest()
        {
            // A new level: the resources job clears the plugin's once-per-level flags.
            new LG_LoadComplexDataSetResourcesJob().Build();
        }

        public void Dispose()
        {
            foreach (var root in m_roots)
                Object.Destroy(root);
            AssetShardManager.s_loadedAssetsLookup.Clear();
            AssetShardManager.s_loadedManifests.Clear();
            LG_Factory.s_injectedJobs.Clear();
            Plugin._navmeshFix.Value = true;
            Plugin._cleanUp.Value = true;
        }

        protected GameObject Root(string name)
        {
            var root = new GameObject(name);
            m_roots.Add(root);
            return root;
        }

        /// <summary>A new object at its parent's origin.</summary>
        protected static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.parent = parent.transform;
            child.transform.localPosition = Vector3.zero;
            return child;
        }

        /// <summary>The current floor.</summary>
        protected LG_Floor Floor() => Builder.CurrentFloor = Root("Floor").AddComponent<LG_Floor>();

        /// <summary>A procedural dimension on a square grid of the given size.</summary>
        protected static LG_Dimension Dimension(LG_Floor floor, int gridSize, int index = 0)
        {
            var dimension = new LG_Dimension { DimensionIndex = index, Grid = new LG_Grid(gridSize) };
            floor.m_dimensions.Add(dimension);
            return dimension;
        }

        /// <summary>A tile on grid cell x, z, its geomorph at that cell's centre under the floor.</summary>
        protected static LG_Tile Tile(LG_Floor floor, LG_Dimension dimension, int x, int z, string name = "geo_64x64_test")
        {
            var geomorph = Child(floor.gameObject, name).AddComponent<LG_Geomorph>();
            var half = dimension.Grid.m_sizeX * 32f;
            geomorph.transform.position = new Vector3(x * 64f - half, 0f, z * 64f - half);
            geomorph.m_zone = new LG_Zone { m_dimensionIndex = dimension.DimensionIndex };
            geomorph.gameObject.AddComponent<AIG_GeomorphNodeVolume>();
            var tile = new LG_Tile { m_geoRoot = geomorph };
            tile.AddCell(dimension.Grid.GetCell(x, z));
            dimension.Tiles.Add(tile);
            return tile;
        }
    }
}
