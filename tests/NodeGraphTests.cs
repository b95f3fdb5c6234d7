using System.Linq;
using AIGraph;
using LevelGeneration;
using UnityEngine;
using UnityEngine.Experimental.AI;
using Xunit;

namespace BorkenCellGeoFix.Tests
{
    public class NodeGraphTests : SceneTest
    {
        private const float None = float.MinValue;

        /// <summary>Job data for a countX by countZ volume from 0 to maxY over the given floors.</summary>
        private LG_BuildNodeVolumeJobData Volume(int countX, int countZ, float maxY, bool sizeOverride, params Bounds[] floors)
        {
            var geomorph = Root("geo_64x64_tall").AddComponent<LG_Geomorph>();
            if (sizeOverride)
                geomorph.gameObject.AddComponent<AIG_GeomorphNodeVolume>().m_sizeOverrideTransform = geomorph.transform;
            else
                geomorph.gameObject.AddComponent<AIG_GeomorphNodeVolume>();
            var volume = geomorph.gameObject.AddComponent<AIG_VoxelNodeVolume>();
            (volume.m_maxY, volume.m_countX, volume.m_countZ) = (maxY, countX, countZ);
            var columns = countX * countZ;
            return new LG_BuildNodeVolumeJobData
            {
                vnv = volume,
                nmQuerys = new[] { new NavMeshQuery(floors) },
                nodeDatas = new NavMeshLocation[columns * 12],
                nodeCounts = Enumerable.Repeat((byte)7, columns).ToArray(),
                nodeLinks = new float[columns * 12 * 4]
            };
        }

        /// <summary>A floor at that height spanning x and z from the given minimum to maximum.</summary>
        private static Bounds Floor(float height, float minX, float maxX, float minZ, float maxZ) =>
            new(new Vector3((minX + maxX) / 2, height, (minZ + maxZ) / 2), new Vector3(maxX - minX, 0f, maxZ - minZ));

        [Fact]
        public void TallVolumesAreSampledPerColumnAndLinkedOnTheSameFloor()
        {
            // Columns x 0 and 1 stand over floor A at 10 m, columns x 1 and 2 over floor B at 11 m, and
            // column x 3 over nothing.
            var data = Volume(4, 2, 40f, true, Floor(10f, 0f, 2f, 0f, 2f), Floor(11f, 1f, 3f, 0f, 2f));

            new LG_BuildNodeCluster().ConvertData(ref data);

            Assert.Equal(new byte[] { 1, 1, 2, 2, 1, 1, 0, 0 }, data.nodeCounts);
            Assert.Equal((11f, 10f), (data.nodeDatas[2 * 12].position.y, data.nodeDatas[2 * 12 + 1].position.y));
            // Links of column 0's node, toward (-1, 1), (0, 1), (1, 1) and (1, 0): outside the grid, then
            // floor A three times (past column 3's first node, which is on floor B).
            Assert.Equal(new[] { None, 10f, 10f, 10f }, data.nodeLinks[..4]);
            // Column 2's first node, on floor B: column 1's node on floor A is in height range but the
            // raycast hits.
            Assert.Equal(new[] { None, 11f, 11f, 11f }, data.nodeLinks[(2 * 12 * 4)..(2 * 12 * 4 + 4)]);
            // Column 4's node, on floor B: column 7 and column 6 have no nodes.
            Assert.Equal(new[] { 11f, 11f, None, None }, data.nodeLinks[(4 * 12 * 4)..(4 * 12 * 4 + 4)]);
        }

        [Fact]
        public void AColumnStoresTwelveFloorsAtMost()
        {
            var floors = Enumerable.Range(0, 15).Select(i => Floor(1f + 2f * i, 0f, 1f, 0f, 1f)).ToArray();
            var data = Volume(1, 1, 40f, true, floors);

            new LG_BuildNodeCluster().ConvertData(ref data);

            Assert.Equal(12, data.nodeCounts[0]);
            Assert.Equal(Enumerable.Range(0, 12).Select(i => 29f - 2f * i),
                data.nodeDatas[..12].Select(n => n.position.y));
        }

        [Fact]
        public void ShortVolumesAndVolumesWithoutSizeOverrideKeepTheGameData()
        {
            var shortVolume = Volume(1, 1, 32.9f, true, Floor(10f, 0f, 1f, 0f, 1f));
            var noOverride = Volume(1, 1, 40f, false, Floor(10f, 0f, 1f, 0f, 1f));

            new LG_BuildNodeCluster().ConvertData(ref shortVolume);
            new LG_BuildNodeCluster().ConvertData(ref noOverride);

            Assert.Equal(((byte)7, 0f), (shortVolume.nodeCounts[0], shortVolume.nodeDatas[0].position.y));
            Assert.Equal(((byte)7, 0f), (noOverride.nodeCounts[0], noOverride.nodeDatas[0].position.y));
        }
    }
}
