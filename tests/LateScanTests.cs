/*
 * Checks the late geomorph scan: special-node jobs are queued only for the job's own dimension;
 * chosen default-layer colliders are moved to the graph-blocking layer and renamed; and decor
 * outside a tile's edge is destroyed, with exceptions. The once-per-level part runs again only
 * after a complex resources job has been built. Scan captures console output so the cleanup log
 * lines can be asserted, and Decor places a rock known to be out of bounds.
 */
using System.IO;
using AIGraph;
using LevelGeneration;
using UnityEngine;
using Xunit;

namespace BorkenCellGeoFix.Tests
{
    public class LateScanTests : SceneTest
    {
        private static string Scan()
        {
            // Keeps the real console writer so it can be put back.
            var console = System.Console.Out;
            var log = new StringWriter();
            System.Console.SetOut(log);
            try
            {
                new LG_LateGeomorphScanJob().Build();
            }
            finally
            {
                // Restored in finally so that a throwing Build still leaves later tests writing to
                // the real console.
                System.Console.SetOut(console);
            }
            return log.ToString();
        }

        /// <summary>A rock 40 m past the tile's west edge, its renderer in the area's cull bucket.</summary>
        private static MeshRenderer Decor(LG_Tile tile)
        {
            var props = Child(tile.m_geoRoot.gameObject, "Props");
            var rock = Child(props, "prop_rock");
            // This x of -40 is the "40 m past the west edge" that cleanup must find.
            rock.transform.localPosition = new Vector3(-40f, 0f, 0f);
            rock.AddComponent<BoxCollider>();
            var renderer = rock.AddComponent<MeshRenderer>();
            var area = Child(tile.m_geoRoot.gameObject, "Area A").AddComponent<LG_Area>();
            area.CullBucket = new LG_CullBucket();
            // The renderer is listed in the area's cull bucket and the area is added to m_areas,
            // so the test can check that cleanup also removes it there.
            area.CullBucket.Renderers.Add(renderer);
            tile.m_geoRoot.m_areas.Add(area);
            return renderer;
        }

        [Fact]
        public void ScanQueuesSpecialNodeJobsForItsOwnDimensionOnly()
        {
            var floor = Floor();
            var node = Child(Tile(floor, Dimension(floor, 3), 1, 1).m_geoRoot.gameObject, "Ladder Node")
                .AddComponent<AIG_SpecialTraversalNode>();
            // This tile's dimension is built with the extra argument 1, and the job for dimension
            // 0 must ignore its node.
            Child(Tile(floor, Dimension(floor, 3, 1), 1, 1).m_geoRoot.gameObject, "Other Node")
                .AddComponent<AIG_SpecialTraversalNode>();
            var job = new LG_LateGeomorphScanJob { m_dimensionIndex = 0, m_nodeVolume = Root("Volume").AddComponent<AIG_VoxelNodeVolume>() };

            job.Build();

            // Assert.Single requires exactly one job in each batch, which proves the other
            // dimension's node was skipped.
            var find = (LG_SpecialNodeFindSourceJob)Assert.Single(LG_Factory.s_injectedJobs[LG_Factory.BatchName.m_navMeshData_SpecialNodeLinks]);
            var link = (LG_SpecialNodeLinkIntoVolumeJob)Assert.Single(LG_Factory.s_injectedJobs[LG_Factory.BatchName.m_nodeVolumeSet_SpecialNodeLinks]);
            Assert.Equal((node, job.m_nodeVolume, 0), (find.m_node, find.m_nodeVolume, find.m_dimensionIndex));
            Assert.Equal((node, job.m_nodeVolume), (link.m_node, link.m_nodeVolume));
            // The job flags that its special-node pass has run.
            Assert.True(job.m_specialNodesDone);
        }

        [Fact]
        public void RulePickedDefaultLayerCollidersBecomeNamedGraphBlockersButNotOnPlugSidesOrUnderInteractions()
        {
            var floor = Floor();
            var geomorph = Tile(floor, Dimension(floor, 3), 1, 1).m_geoRoot.gameObject;
            var crate = Child(geomorph, "prop_crate").AddComponent<BoxCollider>();
            // Colliders under a plug-side parent named "infront" or under an interaction's base
            // are expected to be left alone.
            var plugSide = Child(Child(geomorph, "infront"), "prop_crate").AddComponent<BoxCollider>();
            var interaction = Child(Child(Child(geomorph, "Interact_Terminal"), "Base"), "prop_crate").AddComponent<BoxCollider>();
            var noGraph = Child(geomorph, "prop_crate").AddComponent<BoxCollider>();
            // An object already on the no-graph layer is also expected to be left as it is.
            noGraph.gameObject.layer = LayerManager.LAYER_DEFAULT_NOGRAPH;

            Scan();

            // A chosen crate gets the block-graph layer and a name suffix.
            Assert.Equal((LayerManager.LAYER_DEFAULT_BLOCKGRAPH, "prop_crate_prop_bcgf_blockgraph"), (crate.gameObject.layer, crate.name));
            Assert.Equal((LayerManager.LAYER_DEFAULT, "prop_crate"), (plugSide.gameObject.layer, plugSide.name));
            Assert.Equal((LayerManager.LAYER_DEFAULT, "prop_crate"), (interaction.gameObject.layer, interaction.name));
            Assert.Equal((LayerManager.LAYER_DEFAULT_NOGRAPH, "prop_crate"), (noGraph.gameObject.layer, noGraph.name));
        }

        [Fact]
        public void TheOncePerLevelPartWaitsForTheNextResourcesJob()
        {
            var floor = Floor();
            var geomorph = Tile(floor, Dimension(floor, 3), 1, 1).m_geoRoot.gameObject;
            // The first scan runs before the crate exists and uses up the once-per-level pass.
            Scan();
            var crate = Child(geomorph, "prop_crate").AddComponent<BoxCollider>();

            Scan();
            // A second scan in the same level leaves the new crate on the default layer.
            Assert.Equal(LayerManager.LAYER_DEFAULT, crate.gameObject.layer);

            // Building the resources job resets the level, so the next scan processes the crate.
            new LG_LoadComplexDataSetResourcesJob().Build();
            Scan();
            Assert.Equal(LayerManager.LAYER_DEFAULT_BLOCKGRAPH, crate.gameObject.layer);
        }

        [Fact]
        public void CleanupDestroysDecorPastTheTileEdgeButKeepsDoors()
        {
            var floor = Floor();
            var tile = Tile(floor, Dimension(floor, 3), 1, 1);
            var rock = Decor(tile);
            var door = Child(tile.m_geoRoot.gameObject, "Door_01").AddComponent<BoxCollider>();
            // The door sits as far out as the rock, but it is named Door and must survive.
            door.transform.localPosition = new Vector3(-40f, 0f, 10f);
            var inside = Child(tile.m_geoRoot.gameObject, "prop_barrel").AddComponent<BoxCollider>();

            // Saved so the test can show that cleanup does not move the tile.
            var position = tile.m_geoRoot.transform.position;

            var log = Scan();

            // Unity's overloaded equality makes a destroyed object compare equal to null.
            Assert.True(rock == null);
            Assert.Empty(tile.m_geoRoot.m_areas[0].CullBucket.Renderers);
            Assert.True(door != null);
            Assert.True(inside != null);
            Assert.Equal(position, tile.m_geoRoot.transform.position);
            // Only the rock counts: the door is kept and the barrel is inside.
            Assert.Contains("destroyed 1 oob objects", log);
        }

        [Fact]
        public void CleanupSkipsListedTilesSizeOverridesStaticDimensionsAndCleanupOff()
        {
            var floor = Floor();
            var dimension = Dimension(floor, 3);
            var listed = Decor(Tile(floor, dimension, 0, 0, "geo_64x64_service_gardens_I_01"));
            var oversized = Tile(floor, dimension, 2, 2);
            // Pointing the size override at the root is what marks the tile as oversized.
            oversized.m_geoRoot.GetComponent<AIG_GeomorphNodeVolume>().m_sizeOverrideTransform = oversized.m_geoRoot.transform;
            var overridden = Decor(oversized);
            var staticDimension = Dimension(floor, 3, 1);
            staticDimension.DimensionData.IsStaticDimension = true;
            var inStatic = Decor(Tile(floor, staticDimension, 1, 1));

            // None of the listed tile, the oversized tile or the static-dimension tile gets
            // cleaned.
            Assert.Contains("destroyed 0 oob objects", Scan());

            var plain = Decor(Tile(floor, dimension, 1, 1));
            // With cleanup switched off in the config, the level is reset so the next scan runs
            // and logs the skip message instead.
            Plugin._cleanUp.Value = false;
            new LG_LoadComplexDataSetResourcesJob().Build();
            Assert.Contains("decorative object cleanup skipped as per config file", Scan());

            Assert.True(listed != null && overridden != null && inStatic != null && plain != null);
        }
    }
}
