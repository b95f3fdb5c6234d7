/*
 * Checks level-build changes: floor setup edits loaded asset prefabs (a mining refinery spawner's
 * scale and dead-body shadows), navmesh builds get new agent and voxel settings, and a navmesh
 * switch turns both off. Plug spawning pads tiles with free neighbouring cells once per level, and
 * pillars and a marked ladder are changed when built. The loader helpers register prefabs in the
 * asset lookup under upper-case paths so the code under test can find them.
 */
using System.Linq;
using AIGraph;
using AssetShards;
using LevelGeneration;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace BorkenCellGeoFix.Tests
{
    public class LevelBuildTests : SceneTest
    {
        private const string Refinery =
            "Assets/AssetPrefabs/Complex/Mining/Geomorphs/Refinery/geo_64x64_mining_refinery_JG_02.prefab";

        private LG_PrefabSpawner LoadMiningRefinery()
        {
            // Each test starts with the refinery marked as unfixed.
            Plugin.MiningFixed = false;
            AssetShardManager.s_loadedManifests["Complex_Mining"] = new Object();
            var prefab = Root("geo_64x64_mining_refinery_JG_02");
            // The lookup key is the upper-cased path, matching how the assets are registered.
            AssetShardManager.s_loadedAssetsLookup[Refinery.ToUpperInvariant()] = prefab;
            return Child(prefab, "LG_PrefabSpawner_env_refinery_marker_ground_large_shallow_01 (63)")
                .AddComponent<LG_PrefabSpawner>();
        }

        private MeshRenderer LoadDeadBody(string path)
        {
            var prefab = Root(path);
            AssetShardManager.s_loadedAssetsLookup[path.ToUpperInvariant()] = prefab;
            return Child(prefab, "prop_dead_body_01").AddComponent<MeshRenderer>();
        }

        [Fact]
        public void FloorSetupEditsALoadedComplexPrefabOncePerSession()
        {
            var spawner = LoadMiningRefinery();

            new LG_SetupFloor().Build();
            new LG_SetupFloor().Build();

            // A z scale of 1.1 rather than 1.21 shows the edit was applied only once across two
            // setups, with the session flag set.
            Assert.Equal(new Vector3(1f, 1f, 1.1f), spawner.transform.localScale);
            Assert.True(Plugin.MiningFixed);
        }

        [Fact]
        public void FloorSetupTurnsOffDeadBodyShadowsInGeomorphAndCorpseAssetsOnly()
        {
            var geomorphBody = LoadDeadBody("Assets/Geo_64x64_test.prefab");
            var corpseBody = LoadDeadBody("Assets/Corpse_test.prefab");
            var otherBody = LoadDeadBody("Assets/Prop_test.prefab");

            new LG_SetupFloor().Build();

            // Only paths for geomorph and corpse assets lose body shadows; a prop asset keeps
            // them.
            Assert.False(geomorphBody.castShadows);
            Assert.False(corpseBody.castShadows);
            Assert.True(otherBody.castShadows);
        }

        [Fact]
        public void WithNavmeshFixOffFloorSetupAndNavmeshBuildChangeNothing()
        {
            var spawner = LoadMiningRefinery();
            var body = LoadDeadBody("Assets/Geo_64x64_test.prefab");
            var data = new NavMeshData();
            // With the fix off, both the prefab edits and the navmesh settings keep their incoming
            // values.
            Plugin._navmeshFix.Value = false;

            new LG_SetupFloor().Build();
            NavMeshBuilder.UpdateNavMeshDataAsync(data, new NavMeshBuildSettings { agentRadius = 0.41f }, new(), default);

            Assert.Equal(Vector3.one, spawner.transform.localScale);
            Assert.False(Plugin.MiningFixed);
            Assert.True(body.castShadows);
            Assert.Equal(0.41f, data.lastBuildSettings.agentRadius);
            Assert.False(data.lastBuildSettings.overrideVoxelSize);
        }

        [Fact]
        public void NavmeshBuildRunsWithThePatchedSettings()
        {
            var data = new NavMeshData();

            NavMeshBuilder.UpdateNavMeshDataAsync(data, new NavMeshBuildSettings { agentRadius = 0.41f }, new(), default);

            var settings = data.lastBuildSettings;
            // The radius of 0.41 passed in is replaced by 0.25, and the build also gets fixed
            // climb, slope, voxel and tile sizes.
            Assert.Equal((0.25f, 0.5f, 65f, 0.06f, 56), (settings.agentRadius, settings.agentClimb,
                settings.agentSlope, settings.voxelSize, settings.tileSize));
            Assert.True(settings.overrideTileSize && settings.overrideVoxelSize);
        }

        private static string Cells(LG_Tile tile) =>
            string.Join(" ", tile.m_cells.Select(c => $"{c.x},{c.z}").OrderBy(c => c));

        [Fact]
        public void PlugSpawningPadsTilesWithFreeCellsOncePerLevel()
        {
            var floor = Floor();
            var dimension = Dimension(floor, 6);
            var tile = Tile(floor, dimension, 1, 1);
            var neighbour = Tile(floor, dimension, 2, 1);
            var oversized = Tile(floor, dimension, 4, 4);
            oversized.m_geoRoot.GetComponent<AIG_GeomorphNodeVolume>().m_sizeOverrideTransform = oversized.m_geoRoot.transform;
            // This child lies 128 units back in z, and the oversized tile then also gains cell
            // 4,2.
            Child(oversized.m_geoRoot.gameObject, "Far Part").transform.localPosition = new Vector3(0f, 0f, -128f);

            new LG_BuildPlugBaseJob().SpawnPlug();

            // The tile gains its four neighbours, but not 2,1, which the neighbour tile owns; the
            // neighbour in turn skips 1,1.
            Assert.Equal("0,1 1,0 1,1 1,2", Cells(tile));
            Assert.Equal("2,0 2,1 2,2 3,1", Cells(neighbour));
            Assert.Equal("3,4 4,2 4,3 4,4 4,5 5,4", Cells(oversized));

            var late = Tile(floor, dimension, 0, 4);
            new LG_BuildPlugBaseJob().SpawnPlug();
            // A tile added after padding stays unpadded until the next level.
            Assert.Equal("0,4", Cells(late));

            new LG_LoadComplexDataSetResourcesJob().Build();
            new LG_BuildPlugBaseJob().SpawnPlug();
            // After the reset it is padded, but no cell with a negative x is added.
            Assert.Equal("0,3 0,4 0,5 1,4", Cells(late));
        }

        [Fact]
        public void PlugSpawningLeavesStaticAndArenaDimensionsAlone()
        {
            var floor = Floor();
            var staticDimension = Dimension(floor, 3);
            staticDimension.DimensionData.IsStaticDimension = true;
            var arena = Dimension(floor, 3, 1);
            arena.IsArenaDimension = true;
            var staticTile = Tile(floor, staticDimension, 1, 1);
            var arenaTile = Tile(floor, arena, 1, 1);

            new LG_BuildPlugBaseJob().SpawnPlug();

            // Static and arena dimensions keep only their own cell.
            Assert.Equal("1,1", Cells(staticTile));
            Assert.Equal("1,1", Cells(arenaTile));
        }

        [Fact]
        public void PillarCollidersBlockTheGraphAndOnlyTheHelperLadderLosesShadows()
        {
            var pillar = Root("Pillar").AddComponent<LG_Pillar>();
            var pillarCollider = Child(pillar.gameObject, "c_pillar").AddComponent<BoxCollider>();
            var helper = Root("bcgf_destroy_me").AddComponent<LG_Ladder>();
            var ladder = Root("Ladder").AddComponent<LG_Ladder>();

            pillar.OnBuild();
            helper.OnBuild();
            ladder.OnBuild();

            // The pillar's collider child is moved to the graph-blocking layer.
            Assert.Equal(LayerManager.LAYER_DEFAULT_BLOCKGRAPH, pillarCollider.gameObject.layer);
            // Only the ladder named bcgf_destroy_me loses its shadows.
            Assert.False(helper.GetComponent<MeshRenderer>().castShadows);
            Assert.True(ladder.GetComponent<MeshRenderer>().castShadows);
        }
    }
}
