/*
 * Checks what the plugin does when an expedition starts, using a small scene of one floor, one
 * zone and one area, with three helper colliders under the area. The first test adds a cargo cage
 * holding an item, an inactive bioscan with two scan zones, a scaled lab floor and two rotated
 * decals. It then fires the expedition-started event and asserts the results. The item must move
 * to the area's cull node at the cage's position, and only the pentagon zone must get the white
 * mask. The helpers must be turned off, the pillar base must stop being a trigger, the floor scale
 * must return to one and only the decal under Respawn_Point must be unrotated. The second test
 * fires the event with no cage and expects the helpers and the trigger left as they were.
 */
using ChainedPuzzles;
using Decals;
using GTFO.API;
using LevelGeneration;
using UnityEngine;
using Xunit;

namespace BorkenCellGeoFix.Tests
{
    public class CargoFixTests : SceneTest
    {
        private readonly LG_Floor m_floor;
        private readonly LG_Area m_area;
        private readonly Collider m_fdHelper;
        private readonly Collider m_ladderHelper;
        private readonly Collider m_pillarBase;

        public CargoFixTests()
        {
            m_floor = Floor();
            m_area = Child(m_floor.gameObject, "Area A").AddComponent<LG_Area>();
            m_area.m_courseNode = new AIGraph.AIG_CourseNode { m_cullNode = new LG_CullNode() };
            var zone = new LG_Zone();
            zone.m_areas.Add(m_area);
            m_floor.allZones.Add(zone);
            m_fdHelper = GameObject.CreatePrimitive(PrimitiveType.Cube).GetComponent<Collider>();
            m_fdHelper.transform.parent = m_area.transform;
            m_fdHelper.name = "fd_was_here_lol";
            m_ladderHelper = Child(m_area.gameObject, "bcgf_destroy_me").AddComponent<BoxCollider>();
            m_pillarBase = Child(m_area.gameObject, "Floodways_Pillar_Base").AddComponent<BoxCollider>();
            // The collider starts as a trigger so that the first test can see this switched off
            // and the second can see it kept.
            m_pillarBase.isTrigger = true;
        }

        private static MeshRenderer ScanZone(GameObject bioscan, string name, string material)
        {
            var zone = Child(bioscan, name).AddComponent<MeshRenderer>();
            zone.material.name = material;
            return zone;
        }

        [Fact]
        public void ExpeditionStartFixesRuntimeObjectsAndTurnsOffHelpers()
        {
            var cage = Root("ElevatorCargoCage").AddComponent<ElevatorCargoCage>();
            cage.transform.position = new Vector3(3f, 0f, -20f);
            var item = Child(cage.gameObject, "Item").AddComponent<ItemCuller>();
            var bioscan = Child(m_area.gameObject, "Bioscan");
            bioscan.AddComponent<CP_Bioscan_Graphics>();
            // The bioscan is inactive, so the pentagon's mask assertion shows that scan zones are
            // reached even under an inactive object.
            bioscan.active = false;
            var pentagon = ScanZone(bioscan, "Zone_Ring", "Bioscan_Pentagon_Mat");
            var circle = ScanZone(bioscan, "Zone_Circle", "Bioscan_Circle_Mat");
            var labFloor = Child(m_area.gameObject, "c_Gardens_Lab_Floor_a").AddComponent<BoxCollider>();
            // The scale is 1.07 on x and z only; the assertion expects exactly one on every axis
            // afterwards.
            labFloor.transform.localScale = new Vector3(1.07f, 1f, 1.07f);
            var respawnDecal = Child(Child(Child(m_area.gameObject, "Respawn_Point"), "Marker"), "Decal").AddComponent<Decal>();
            var otherDecal = Child(Child(Child(m_area.gameObject, "Wall"), "Marker"), "Decal").AddComponent<Decal>();
            // Both decals get the same rotation and differ only in the name of their grandparent,
            // so the pair checks that the reset touches the Respawn_Point branch alone.
            respawnDecal.transform.localEulerAngles = otherDecal.transform.localEulerAngles = new Vector3(0f, 90f, 0f);

            EventAPI.InvokeExpeditionStarted();

            Assert.Same(m_area.m_courseNode.m_cullNode, item.m_node);
            Assert.Equal(cage.transform.position, item.m_position);
            Assert.Same(Texture2D.whiteTexture, pentagon.material.GetTexture("_Mask"));
            Assert.Null(circle.material.GetTexture("_Mask"));
            Assert.False(m_fdHelper.gameObject.active);
            Assert.False(m_ladderHelper.gameObject.active);
            Assert.False(m_pillarBase.isTrigger);
            Assert.Equal(Vector3.one, labFloor.transform.localScale);
            Assert.Equal(Vector3.zero, respawnDecal.transform.localEulerAngles);
            Assert.Equal(new Vector3(0f, 90f, 0f), otherDecal.transform.localEulerAngles);
        }

        [Fact]
        public void WithoutACargoCageExpeditionStartChangesNothing()
        {
            EventAPI.InvokeExpeditionStarted();

            Assert.True(m_fdHelper.gameObject.active && m_ladderHelper.gameObject.active);
            Assert.True(m_pillarBase.isTrigger);
        }
    }
}
