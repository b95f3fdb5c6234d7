/*
 * Adjusts level generation, AI navigation data and enemy movement through Harmony patches in a
 * BepInEx IL2CPP plugin. Load binds two config switches, applies every patch in the assembly and
 * hooks CargoFix to expedition start. During a build, the resource-load job resets two
 * once-per-build flags. SetupFloorPrefix edits shared prefabs before the floor is assembled,
 * FixCells pads tiles with grid cells before plugs spawn, the navmesh prefix changes build
 * settings, PreVox rebuilds node columns for tall geomorphs, and the late-scan prefix rotates
 * decals, retunes colliders, adds helper primitives and deletes props outside geomorph bounds.
 * CargoFix then works on the finished floor and deactivates helper primitives named
 * fd_was_here_lol, while separate patches steer in-combat movement and cancel some pouncer states.
 */
using System;
using System.IO;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using BepInEx.Unity.IL2CPP;
using GTFO.API;
using HarmonyLib;
using Unity;
using UnityEngine;
using ChainedPuzzles;
using AIGraph;
using LevelGeneration;
using Unity.Collections;
using UnityEngine.AI;
using System.Collections.Generic;
using static UnityEngine.Object;
using Clock = LevelGeneration.Clock;
using System.Linq;
using Enemies;
using static LayerManager;
using Assets.Scripts.GameData;
using StateMachines;
using AssetShards;
using Il2CppInterop.Runtime;
using Il2CppInterop.Runtime.InteropTypes.Arrays;
using Decals;
using Player;
using FluffyUnderware.DevTools.Extensions;

namespace BorkenCellGeoFix
{
    /// <summary>
    /// Registers the class with BepInEx under this identifier, display name and version; BepInEx
    /// creates the instance and calls Load once the IL2CPP runtime is ready.
    /// </summary>
    [BepInPlugin("com.miritro.BorkenCellGeoFix", "BorkenCellGeoFix", "0.6.7")]
    public class Plugin : BasePlugin
    {
        /// <summary>
        /// The file sits in BepInEx's config folder. As a static initializer it is computed when
        /// the type is first touched, which is before Load runs, so the ConfigFile below always has
        /// a path.
        /// </summary>
        public static string CONFIG_PATH = Path.Combine(BepInEx.Paths.ConfigPath, "BorkenCellGeoFix.cfg");
        /// <summary>
        /// The second argument asks BepInEx to save on creation, so the file is written as soon as
        /// the type initializes, even before any entry is bound. Entries bound later in Load are
        /// added to this same file.
        /// </summary>
        public static ConfigFile config = new ConfigFile(CONFIG_PATH, true);
        /// <summary>
        /// Bound in Load. When true, the late-scan prefix runs its tile-by-tile removal of
        /// colliders that reach past a geomorph's edges. The entry is null until Load has run, so
        /// patches that read it must not fire earlier.
        /// </summary>
        public static ConfigEntry<bool> _cleanUp;
        /// <summary>
        /// Bound in Load. When false, SetupFloorPrefix returns at once, the navmesh build settings
        /// are left alone, and the late-scan prefix skips the area-source moves, helper geometry
        /// and the whole collider rule pass.
        /// </summary>
        public static ConfigEntry<bool> _navmeshFix;
        /// <summary>
        /// Set after SetupFloorPrefix first edits the Service prefabs. Those edits mostly add
        /// offsets to positions and scales, so a second run would shift them again. This flag keeps
        /// them to one pass.
        /// </summary>
        public static bool ServiceFixed = false;
        /// <summary>
        /// Same role as ServiceFixed, but for the Tech complex. Its block also adds child objects
        /// and components to prefabs, and a second pass would add them twice.
        /// </summary>
        public static bool TechFixed = false;
        /// <summary>
        /// Same role as ServiceFixed, but for the Mining complex. Within this file these three
        /// flags are only ever set to true, so the edits run on the first build that loads each
        /// complex.
        /// </summary>
        public static bool MiningFixed = false;
        /// <summary>
        /// Copied from the plugin's own logger in Load. Every call site uses the null-conditional
        /// operator, so logging before Load becomes a silent no-op instead of an exception.
        /// </summary>
        internal static ManualLogSource L;
        /// <summary>
        /// Collects the primitives that the patches create and name fd_was_here_lol, whether they
        /// are blockers, floors or wall caps. The list keeps growing across builds because nothing
        /// here clears it.
        /// </summary>
        public static List<GameObject> deletelist = new List<GameObject>();
        /// <summary>
        /// Gives each corridor-wall blocker a distinct name suffix. It is incremented before the
        /// tilt check, so a wall that is skipped still uses up a number and the suffixes can have
        /// gaps.
        /// </summary>
        public static int fdwasherecounter = 0;


        /// <summary>
        /// The order matters here. The config entries are bound first, because patched methods read
        /// their Value. L is assigned before PatchAll so that patches firing right away can log.
        /// The event hook comes last.
        /// </summary>
        public override void Load()
        {
            // Both switches default to true. Existing values in the file override the default and
            // the description is written beside the entry.
            _cleanUp = config.Bind("General", "Cleanup", true, "Do cleanup of objects outside geomorph limits?");
            _navmeshFix = config.Bind("General", "NavmeshFix", true, "Do a navmesh tuneup?");
            L = Log;
            // PatchAll scans this assembly for classes marked [HarmonyPatch], which picks up the
            // nested BorkenCellGeoFixPatches class and each of its attributed methods. The string
            // is the Harmony instance id those patches are registered under.
            new Harmony("bcf").PatchAll();
            // CargoFix runs once each time an expedition starts. At that point the floor and its
            // colliders exist, so scene lookups such as FindObjectOfType can find the built
            // objects.
            EventAPI.OnExpeditionStarted += CargoFix;
        }

        /// <summary>
        /// Runs at expedition start on the finished floor. It first re-homes item cullers in the
        /// elevator cargo cage, then swaps a mask texture on pentagon bioscans. It then reverses
        /// two collider changes made during the build, deactivates helper objects created by the
        /// patches, and flattens decal rotations in respawn areas.
        /// </summary>
        public static void CargoFix()
        {
            // Finds the first active cargo cage. If there is none, the early return also skips
            // every later step in this method, including the pentagon, collider and decal work.
            var cargocage = FindObjectOfType<ElevatorCargoCage>();
            if (cargocage == null) return;
            // Each ItemCuller in the cage is moved to the cull node of the first area of the first
            // zone, at the cage's position. This assumes allZones and that zone's m_areas each
            // have at least one entry.
            foreach (var tItemCuller in cargocage.GetComponentsInChildren<ItemCuller>())
                tItemCuller.MoveToNode(Builder.CurrentFloor.allZones[0].m_areas[0].m_courseNode.m_cullNode,
                    cargocage.transform.position);

            // Used only in the log line below.
            var pentagons = 0;
            // The true argument includes inactive children, so bioscans that are hidden at this
            // moment are changed too.
            foreach (var bioscan in Builder.CurrentFloor.GetComponentsInChildren<CP_Bioscan_Graphics>(true))
                foreach (var transform in bioscan.GetComponentsInChildren<Transform>(true))
                {
                    // A transform matches when its name contains "zone", it has a MeshRenderer,
                    // and its material name contains "pentagon", all compared case-insensitively.
                    // Reading the material property in Unity gives the renderer its own material
                    // instance, so the texture change only touches this renderer.
                    if (transform.name.ToLower().Contains("zone") && transform.GetComponent<MeshRenderer>() != null &&
                        transform.GetComponent<MeshRenderer>().material.name.ToLower().Contains("pentagon"))
                    {
                        pentagons++;
                        // Replaces the shader's _Mask texture with Unity's built-in white texture.
                        transform.GetComponent<MeshRenderer>().material.SetTexture("_Mask", Texture2D.whiteTexture);
                    }
                }
            // Logs the number of renderers changed. The number is 0 when no bioscan matched.
            L?.LogInfo($"fixed {pentagons} pentagon scans");

            // SetupFloorPrefix scales the collider inside every gardens_lab_floor_a prefab to 1.07
            // in x and z. That size is in effect while the level is built, and this loop puts
            // built instances back to 1 once play begins. Without the true argument, inactive
            // colliders are not visited.
            foreach (var tCollider in Builder.CurrentFloor.GetComponentsInChildren<Collider>())
            {
                if (tCollider.name.ToLower().Contains("gardens_lab_floor_a"))
                    tCollider.transform.localScale = new Vector3(1f, 1f, 1f);
            }

            // The second collider pass undoes or finishes state that the late-scan prefix left for
            // the build phase.
            foreach (var tCollider in Builder.CurrentFloor.GetComponentsInChildren<Collider>())
            {
                // The late-scan prefix makes these pillar bases triggers while the AI graph is
                // built. Here they become solid again for play.
                if (tCollider.name.ToLower().Contains("floodways_pillar_base"))
                    tCollider.isTrigger = false;
                // Contains also matches the numbered names fd_was_here_lol_N given to corridor
                // blockers. The objects found this way were placed only to shape the navigation
                // data during the build, and they are switched off for play. Objects named
                // fd_is_here_to_stay, or left with their default primitive name, are not matched.
                if (tCollider.name.Contains("fd_was_here_lol"))
                    tCollider.gameObject.active = false;
                // bcgf_destroy_me is the name given to the ladder host added to the tech plug
                // prefab. Any collider object carrying that name is deactivated at expedition
                // start.
                if (tCollider.name.Contains("bcgf_destroy_me"))
                    tCollider.gameObject.active = false;
            }

            // Decals whose grandparent name contains "respawn" get their local rotation reset to
            // zero. This reads parent.parent, so it needs every decal under the floor to have at
            // least two ancestors.
            foreach (var tDecal in Builder.CurrentFloor.GetComponentsInChildren<Decal>())
            {
                if (tDecal.transform.parent.parent.name.ToLower().Contains("respawn"))
                    tDecal.transform.localEulerAngles = Vector3.zero;
            }
        }

        /// <summary>
        /// The class-level attribute lets PatchAll find this nested class. The target of each
        /// method comes from its own attributes.
        /// </summary>
        [HarmonyPatch]
        public class BorkenCellGeoFixPatches
        {


            /// <summary>
            /// Reset to false by SetPlugsDoneFalse at the start of each complex resource load.
            /// FixCells sets it on its first call, so the cell padding runs once per build even
            /// though SpawnPlug is patched.
            /// </summary>
            private static bool plugsdone = false;
            /// <summary>
            /// Plays the same role as plugsdone, but for the floor-wide part of the late geomorph
            /// scan prefix. It is reset at the same point.
            /// </summary>
            private static bool geosdone = false;

            /// <summary>
            /// A void Harmony prefix, so the original ConvertData still runs afterwards and works
            /// on whatever node data this method has rewritten in jobdata. The method rebuilds the
            /// per-column node heights and the four-way node links for tall geomorph volumes by
            /// querying the navmesh directly.
            /// </summary>
            [HarmonyPatch(typeof(AIGraph.LG_BuildNodeCluster), "ConvertData")]
            [HarmonyPrefix]
            static void PreVox(AIGraph.LG_BuildNodeCluster __instance, ref LG_BuildNodeVolumeJobData jobdata)
            {
                // Volumes whose top is below 33 are left entirely to the original.
                if (jobdata.vnv.m_maxY < 33f)
                    return;

                // Only geomorphs whose node volume has a size override transform are handled.
                // FixCells and the cleanup pass treat the same geomorphs specially. The lookups
                // assume the volume, AIG_GeomorphNodeVolume and LG_Geomorph share one GameObject.
                if (jobdata.vnv.GetComponent<AIG_GeomorphNodeVolume>().m_sizeOverrideTransform == null)
                    return;
                Plugin.L?.LogInfo($"hacking the nodecluster vertical 64 meter limit on {jobdata.vnv.GetComponent<LG_Geomorph>().name} ..");
                // Adding 0.5 to the corner offset puts each probe at the centre of a 1-unit
                // column. Column 0 starts at (corner.x + 0.5, maxY, corner.z + 0.5), and later
                // columns step by whole units from there.
                var columnOrigin = new Vector3(jobdata.vnv.m_cornerOffset.x + 0.5f, jobdata.vnv.m_maxY,
                    jobdata.vnv.m_cornerOffset.z + 0.5f);
                // A reusable probe point. Its x and z are set per column and its y walks downward.
                var probe = columnOrigin;
                // These are the half extents for MapLocation. A probe accepts navmesh polygons
                // within 0.25 horizontally and 1.5 vertically of its point.
                var extents = new Vector3(0.25f, 1.5f, 0.25f);
                // Columns are numbered x * countZ + z. With countZ = 64, column 130 is x = 2, z =
                // 2. The same layout is used for nodeCounts and for the neighbour lookup below.
                for (var column = 0; column < jobdata.vnv.m_countX * jobdata.vnv.m_countZ; column++)
                {
                    var columnX = column / jobdata.vnv.m_countZ;
                    var columnZ = column % jobdata.vnv.m_countZ;
                    probe.Set(columnOrigin.x + columnX, jobdata.vnv.m_maxY, columnOrigin.z + columnZ);
                    // Starting one unit above the volume top lets the first navmesh hit in a
                    // column be accepted at any height.
                    var maxHitY = jobdata.vnv.m_maxY + 1f;
                    var hits = 0;
                    // Each column owns 12 consecutive entries in nodeDatas, so column 3 writes
                    // slots 36 to 47.
                    var firstSlot = column * 12;
                    // At most 256 one-unit steps are taken, so a column is scanned for at most 256
                    // units below maxY. The scan can also end earlier on the minY check.
                    for (var probeStep = 0; probeStep < 256; probeStep++)
                    {
                        // Maps the probe onto the navmesh with the first query, using area mask -1
                        // (all areas) and agent type 0.
                        var navMeshLocation =
                            jobdata.nmQuerys[0].MapLocation(probe, extents, 0, -1);
                        // A hit counts only when the polygon is valid and lies strictly below
                        // maxHitY. After a hit at y = 10, maxHitY becomes 9.5 and the probe snaps
                        // to 10 and then steps to 9. The next accepted floor must therefore be
                        // more than half a unit lower, so one surface is never recorded twice.
                        if (jobdata.nmQuerys[0].IsValid(navMeshLocation.polygon) &&
                            navMeshLocation.position.y < maxHitY)
                        {
                            // Hits are stored top-down, so slot 0 of a column is its highest
                            // walkable surface.
                            jobdata.nodeDatas[firstSlot + hits] = navMeshLocation;
                            maxHitY = navMeshLocation.position.y - 0.5f;
                            probe.y = navMeshLocation.position.y;
                            hits++;
                            // Stopping at 12 keeps writes inside this column's 12 slots. Otherwise
                            // they would spill into the next column's range.
                            if (hits == 12) break;
                        }

                        // Steps down one unit whether or not the probe hit.
                        probe.y -= 1f;
                        // Ends the column once the probe drops below the volume floor.
                        if (probe.y < jobdata.vnv.m_minY)
                            break;
                    }

                    // The count fits a byte because it is capped at 12. Columns with no hits are
                    // stored as 0 and are skipped in the link pass.
                    jobdata.nodeCounts[column] = (byte)hits;
                }
                // The second phase rebuilds node links from the node heights just written.
                Plugin.L?.LogInfo($"rerunning nodelinks on {jobdata.vnv.GetComponent<LG_Geomorph>().name} ..");
                // The x of each Int2 is added to the column x and the y to the column z. These
                // four offsets (back-diagonal, forward, forward-diagonal, right) give every node
                // exactly four link slots.
                var directions = new LG_BuildNodeCluster.Int2[4]
                {
                    new LG_BuildNodeCluster.Int2(-1, 1),
                    new LG_BuildNodeCluster.Int2(0, 1),
                    new LG_BuildNodeCluster.Int2(1, 1),
                    new LG_BuildNodeCluster.Int2(1, 0)
                };
                // The link pass visits every column again, using the same x * countZ + z layout.
                for (var column = 0; column < jobdata.vnv.m_countX * jobdata.vnv.m_countZ; ++column)
                {
                    // Empty columns write no links at all.
                    var nodeCount = jobdata.nodeCounts[column];
                    if (nodeCount >= 1)
                    {
                        var firstSlot = column * 12;
                        var columnX = column / jobdata.vnv.m_countZ;
                        var columnZ = column % jobdata.vnv.m_countZ;
                        for (var nodeIndex = 0; nodeIndex < nodeCount; ++nodeIndex)
                        {
                            // Node slot = column * 12 + nodeIndex, the same slot the first phase
                            // filled.
                            var slot = firstSlot + nodeIndex;
                            var nodeData1 = jobdata.nodeDatas[slot];
                            // Nodes above maxY or below minY are skipped. Their four link slots
                            // are left holding whatever was there before.
                            if (!(nodeData1.position.y > jobdata.vnv.m_maxY) &&
                                !(nodeData1.position.y < jobdata.vnv.m_minY))
                            {
                                // Each node slot owns four link entries, so slot 37 writes links
                                // 148 to 151, one per direction in the order of the directions
                                // array.
                                var firstLink = slot * 4;
                                // A neighbour node can link only if it lies strictly within 1.5
                                // units above or below this node.
                                var minLinkY = nodeData1.position.y - 1.5f;
                                var maxLinkY = nodeData1.position.y + 1.5f;
                                for (var directionIndex = 0; directionIndex < 4; ++directionIndex)
                                {
                                    var direction = directions[directionIndex];
                                    var neighbourX = columnX + direction.x;
                                    var neighbourZ = columnZ + direction.y;
                                    // float.MinValue marks "no link". It is written whenever the
                                    // direction is off the grid or no neighbour node qualifies.
                                    var linkY = float.MinValue;
                                    // Bounds check. Neighbours must fall inside 0..countX-1 and
                                    // 0..countZ-1, so edge columns lose their off-grid directions.
                                    if (neighbourX > -1 && neighbourZ > -1 && neighbourX < jobdata.vnv.m_countX &&
                                        neighbourZ < jobdata.vnv.m_countZ)
                                    {
                                        // Neighbour index in the same x * countZ + z layout. It is
                                        // multiplied by 12 on the next line to find its first
                                        // slot.
                                        var neighbour = neighbourX * jobdata.vnv.m_countZ + neighbourZ;
                                        var neighbourFirstSlot = neighbour * 12;
                                        // Only filled slots of the neighbour column are tested.
                                        var neighbourCount = jobdata.nodeCounts[neighbour];
                                        // Neighbour nodes are tried from highest to lowest, and
                                        // the first one that qualifies is used (see the break
                                        // below).
                                        for (var neighbourNode = 0; neighbourNode < neighbourCount; ++neighbourNode)
                                        {
                                            var nodeData2 = jobdata.nodeDatas[neighbourFirstSlot + neighbourNode];
                                            // A native cost array is set up for each Raycast call
                                            // and released right after by Deallocate. Nothing from
                                            // it is read.
                                            var costs = new NativeArray<float>()
                                                { m_AllocatorLabel = Allocator.TempJob, m_Length = 1024576 };
                                            // Casts along the navmesh surface from this node's
                                            // location toward the neighbour's position, limited to
                                            // LayerManager.MASK_NODE_LINKING. hit.hit is true when
                                            // the surface path is interrupted before reaching the
                                            // target.
                                            var pathQueryStatus =
                                                jobdata.nmQuerys[0].Raycast(out var hit,
                                                    nodeData1, nodeData2.position,
                                                    LayerManager.MASK_NODE_LINKING,
                                                    costs);
                                            costs.Deallocate();
                                            // A link is accepted when this node is not at the
                                            // world origin, the neighbour is inside the ±1.5
                                            // height window, the query succeeds and nothing
                                            // interrupts the cast. The stored value is then the
                                            // neighbour's height.
                                            if (nodeData1.position != Vector3.zero &&
                                                nodeData2.position.y < maxLinkY &&
                                                nodeData2.position.y > minLinkY &&
                                                pathQueryStatus == UnityEngine.Experimental.AI.PathQueryStatus.Success && !hit.hit)
                                            {
                                                // The link records the height of the neighbour node
                                                // reached, not its index.
                                                linkY = nodeData2.position.y;
                                                break;
                                            }
                                        }
                                    }

                                    // Always written, either as the linked height or as
                                    // float.MinValue, so stale links from earlier data cannot
                                    // survive for in-range nodes.
                                    jobdata.nodeLinks[firstLink + directionIndex] = linkY;
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// A Harmony prefix on the in-combat move-to-target update of ground enemies. Returning
            /// false skips the original. It takes over goal selection when the target is far or
            /// well above or below. Near, level targets and flyers are left to the original.
            /// </summary>
            [HarmonyPatch(typeof(EB_InCombat_MoveToTarget), "UpdateBehaviour")]
            [HarmonyPrefix]
            private static bool PitFuck2(EB_InCombat_MoveToTarget __instance)
            {
                // Raises Unity's global navmesh pathfinding budget to at least 2000 iterations per
                // frame. This is checked on every call, so another setter lowering it is
                // overridden on the next enemy update.
                if (NavMesh.pathfindingIterationsPerFrame < 2000)
                    NavMesh.pathfindingIterationsPerFrame = 2000;
                // Flying enemies fall through to the original method unchanged.
                if (__instance.m_ai.m_enemyAgent.EnemyBehaviorData.IsFlyer) return true;
                // Targets are refreshed before the validity test, so the decision below uses
                // current detection data.
                __instance.m_ai.m_detection.UpdateTargets();
                // With no valid target, the enemy is sent to the idle out-of-combat state and the
                // original update is skipped for this frame.
                if (!__instance.m_ai.IsTargetValid)
                {
                    __instance.m_ai.m_behaviour.ChangeState(EB_States.IdleOutCombat);
                    return false;
                }

                // The method takes over when the vertical gap exceeds 12 or the target distance
                // exceeds 16. For example, a target 5 units up and 10 away goes to the original,
                // while one 14 units up is handled here.
                if (Mathf.Abs(__instance.m_ai.m_enemyAgent.Position.y - __instance.m_ai.Target.m_navigationPosition.y) >
                    12 || __instance.m_ai.Target.m_distance > 16)
                {
                    {
                        // m_mov_Timer throttles goal changes. While it has not expired, this
                        // branch still returns false, so the enemy keeps its previous goal and the
                        // original update does not run.
                        if (__instance.m_ai.m_behaviourData.m_mov_Timer < Clock.Time)
                        {
                            // The gate-based routing applies only when m_lastTargetNodeDistance is
                            // 0 and the enemy's area sits under a geomorph whose lowercased name
                            // contains geo_64x64_service_floodways_hub_sf_01.
                            if (__instance.m_ai.m_courseNavigation.m_lastTargetNodeDistance == 0 &&
                                __instance.m_ai.m_enemyAgent.CourseNode.m_area.GetComponentInParent<LG_Geomorph>().transform.name.ToLower()
                                    .Contains("geo_64x64_service_floodways_hub_sf_01"))
                            {
                                if (Mathf.Abs(__instance.m_ai.m_enemyAgent.Position.y -
                                              __instance.m_ai.Target.m_navigationPosition.y) >
                                    12)
                                {
                                    // Both distances are measured to the source gate of the
                                    // enemy's zone. The enemy's distance uses its agent position
                                    // and the target's uses its m_position.
                                    var enemyGateDistance = Vector3.Distance(__instance.m_ai.m_enemyAgent.Position,
                                        __instance.m_ai.m_enemyAgent.CourseNode.m_zone.m_sourceGate.m_position);
                                    var targetGateDistance = Vector3.Distance(__instance.m_ai.Target.m_position,
                                        __instance.m_ai.m_enemyAgent.CourseNode.m_zone.m_sourceGate.m_position);
                                    // When the enemy is lower than the target and the target is
                                    // closer to the gate, the goal becomes the gate itself and is
                                    // held for 20 seconds.
                                    if (__instance.m_ai.m_enemyAgent.Position.y <
                                        __instance.m_ai.Target.m_agent.Position.y && targetGateDistance < enemyGateDistance)
                                    {
                                        L?.LogInfo(
                                            "incombat_movetotarget debug: enemy has been pseudopos'ed UP");
                                        // Setting NavmeshAgentGoal directly replaces whatever goal
                                        // the original update would have chosen.
                                        __instance.m_ai.NavmeshAgentGoal =
                                            __instance.m_ai.m_enemyAgent.CourseNode.m_zone.m_sourceGate.m_position;
                                        __instance.m_ai.m_behaviourData.m_mov_Timer = Clock.Time + 20;
                                        return false;
                                    }

                                    // When the enemy is higher and the target is farther from the
                                    // gate, the goal is dropped toward the target's geomorph
                                    // instead.
                                    if (__instance.m_ai.m_enemyAgent.Position.y >
                                        __instance.m_ai.Target.m_agent.Position.y && targetGateDistance > enemyGateDistance)
                                    {
                                        L?.LogInfo(
                                            "incombat_movetotarget debug: enemy has been pseudopos'ed DOWN");
                                        // Reads the geomorph that contains the target's own course
                                        // node, not the enemy's.
                                        var lastGeo = __instance.m_ai.Target.m_agent.CourseNode.m_area
                                            .GetComponentInParent<LG_Geomorph>();
                                        // The goal is the target geomorph's origin lowered by
                                        // 27.5. A geomorph at y = 0 gives a goal at y = -27.5. It
                                        // is held for 20 seconds.
                                        __instance.m_ai.NavmeshAgentGoal = new Vector3(lastGeo.transform.position.x,
                                            lastGeo.transform.position.y - 27.5f, lastGeo.transform.position.z);
                                        __instance.m_ai.m_behaviourData.m_mov_Timer = Clock.Time + 20;
                                        return false;
                                    }
                                }
                            }

                            // The default goal is the target's position. The timer depends on
                            // distance: more than 16 waits 2 s, and more than 48 waits 5 s because
                            // the second assignment overrides the first. A target 14 away but 13
                            // units higher sets no timer, so the goal is refreshed on the next
                            // update.
                            __instance.m_ai.NavmeshAgentGoal = __instance.m_ai.Target.m_position;
                            if (__instance.m_ai.Target.m_distance > 16)
                                __instance.m_ai.m_behaviourData.m_mov_Timer = Clock.Time + 2f;
                            if (__instance.m_ai.Target.m_distance > 48)
                                __instance.m_ai.m_behaviourData.m_mov_Timer = Clock.Time + 5f;
                        }
                    }
                    // Every path through the takeover branch skips the original update.
                    return false;
                }

                // Close, level targets run the original behaviour.
                return true;
            }

            /// <summary>
            /// A Harmony postfix, so the pouncer's held-based update has already run. It then
            /// switches the enemy to InCombat_MoveToTarget unless it is fleeing, is on the target's
            /// node, or arrived from one of five listed pouncer-related states.
            /// </summary>
            [HarmonyPatch(typeof(EB_InCombat_Pouncer_HeldBased), "UpdateBehaviour")]
            [HarmonyPostfix]
            private static void Snatch1(EB_StateBase __instance)
            {
                // Fleeing enemies keep their state.
                if (__instance.m_ai.m_behaviourData.WantsToFlee) return;
                // A node distance below 1, meaning the same node as the target, leaves the state
                // alone.
                if (__instance.m_ai.m_courseNavigation.m_lastTargetNodeDistance < 1) return;
                // Logs the previous state's IL2CPP type name on every call that gets this far,
                // which can be once per update.
                Plugin.L?.LogInfo($"eb_based debug last state {__instance.m_machine.m_lastState.GetIl2CppType().Name} ");
                // The name checks compare the IL2CPP type name of m_lastState. Arriving from any
                // of these five states keeps the held-based behaviour running.
                if (__instance.m_machine.m_lastState.GetIl2CppType().Name == "EB_InCombat_Pouncer_HeldBased") return;
                if (__instance.m_machine.m_lastState.GetIl2CppType().Name == "EB_InCombat_MoveToNextNode") return;
                if (__instance.m_machine.m_lastState.GetIl2CppType().Name == "EB_AfterPlayerHeld_Pouncer") return;
                if (__instance.m_machine.m_lastState.GetIl2CppType().Name == "EB_Stagger_Pouncer") return;
                if (__instance.m_machine.m_lastState.GetIl2CppType().Name == "EB_Dash_Pouncer") return;
                L?.LogInfo("pouncer eb_incombat_pouncer_heldbased cancelled");
                // Looks up the machine's existing move-to-target state object and switches to it.
                var eb = __instance.m_machine.GetState(EB_States.InCombat_MoveToTarget);
                __instance.m_machine.ChangeState(eb);
            }

            /// <summary>
            /// A void prefix on the pouncer dash Enter, so the original Enter still runs after this
            /// method even when it has changed state. It uses the same flee and node-distance gates
            /// as Snatch1 but exempts only three previous states.
            /// </summary>
            [HarmonyPatch(typeof(EB_Dash_Pouncer), "Enter")]
            [HarmonyPrefix]
            private static void Snatch2(EB_StateBase __instance)
            {
                // Fleeing enemies keep dashing.
                if (__instance.m_ai.m_behaviourData.WantsToFlee) return;
                if (__instance.m_ai.m_courseNavigation.m_lastTargetNodeDistance < 1) return;
                // Logged on every Enter that passes the two early checks.
                Plugin.L?.LogInfo($"eb_dash debug last state {__instance.m_machine.m_lastState.GetIl2CppType().Name} ");
                // Only these three previous states let the dash go ahead untouched.
                if (__instance.m_machine.m_lastState.GetIl2CppType().Name == "EB_AfterPlayerHeld_Pouncer") return;
                if (__instance.m_machine.m_lastState.GetIl2CppType().Name == "EB_InCombat_Pouncer_HeldBased") return;
                if (__instance.m_machine.m_lastState.GetIl2CppType().Name == "EB_Stagger_Pouncer") return;
                L?.LogInfo("pouncer eb_dash_pouncer cancelled");
                // Switches the machine to move-to-target before the dash's own Enter executes.
                var eb = __instance.m_machine.GetState(EB_States.InCombat_MoveToTarget);
                __instance.m_machine.ChangeState(eb);
            }

            /// <summary>
            /// Runs before LG_SetupFloor.Build and edits loaded prefab assets, not scene instances,
            /// so every object later spawned from them inherits the changes. Shadow tweaks for
            /// geomorph and corpse assets run on every build. Complex-specific geometry edits are
            /// guarded by the static MiningFixed, ServiceFixed and TechFixed flags because they add
            /// offsets.
            /// </summary>
            [HarmonyPatch(typeof(LG_SetupFloor), "Build")]
            [HarmonyPrefix]
            private static void SetupFloorPrefix(LG_SetupFloor __instance)
            {
                // The whole method, shadow changes included, depends on the NavmeshFix switch.
                if (!Plugin._navmeshFix.Value) return;
                // AssetAPI returns null when the asset is not loaded, which is handled by the null
                // check. Two named beam columns whose grandparent is Area_A get their collision
                // disabled in this desert dimension prefab.
                var prefab = GTFO.API.AssetAPI.GetLoadedAsset<GameObject>("Assets/AssetPrefabs/Complex/Dimensions/Desert/Dimension_Desert_R7B3.prefab");
                // Collision is turned off through the spawner's flag, which covers what it spawns,
                // instead of by editing a collider directly.
                if (prefab != null)
                    foreach (var prefabSpawner in prefab.GetComponentsInChildren<LG_PrefabSpawner>())
                        if (prefabSpawner.transform.parent.parent.name == "Area_A")
                        {
                            // Exact names are compared, so only the spawners numbered (35) and
                            // (36) change.
                            if (prefabSpawner.transform.name ==
                                "LG_PrefabSpawner_prop_generic_beam_c_column_4m_tile_001 (35)" || prefabSpawner.transform.name ==
                                "LG_PrefabSpawner_prop_generic_beam_c_column_4m_tile_001 (36)")
                                prefabSpawner.m_disableCollision = true;
                        }
                // Walks every loaded asset key. Each pass only sets booleans, so repeating it on
                // later builds leaves the result unchanged.
                var kvpList = AssetShardManager.s_loadedAssetsLookup.GetEnumerator();
                while (kvpList.MoveNext())
                {
                    var keyValuePair = kvpList.Current;
                    // Key matches are case-sensitive, and the non-short-circuit | evaluates both
                    // tests, with the same result as ||.
                    if (keyValuePair.Key.Contains("GEO_") | keyValuePair.Key.Contains("CORPSE"))
                    {
                        // Loads the asset as a GameObject, and non-GameObject assets come back
                        // null and are skipped.
                        var prefab2 = GTFO.API.AssetAPI.GetLoadedAsset<GameObject>(keyValuePair.Key);
                        if (prefab2 != null)
                        {
                            // Decal meshes in the asset stop casting shadows. castShadows is the
                            // legacy boolean form of the renderer's shadow mode.
                            foreach (var decalset in prefab2.GetComponentsInChildren<Decal>())
                            {
                                if (decalset.transform.GetComponent<MeshRenderer>() != null)
                                    decalset.transform.GetComponent<MeshRenderer>().castShadows = false;
                            }

                            // Renderers whose lowercased name contains dead_body or blood also
                            // stop casting shadows.
                            foreach (var meshRenderer in prefab2.GetComponentsInChildren<MeshRenderer>())
                            {
                                if (meshRenderer.transform.name.ToLower().Contains("dead_body"))
                                    meshRenderer.castShadows = false;
                                if (meshRenderer.transform.name.ToLower().Contains("blood"))
                                    meshRenderer.castShadows = false;
                            }

                            // Spawners are handled separately because their content comes from
                            // m_prefab, which is shared by every spawner that references it.
                            foreach (var prefabSpawner in prefab2.GetComponentsInChildren<LG_PrefabSpawner>())
                            {
                                if (prefabSpawner.transform.name.ToLower().Contains("dead_body"))
                                {
                                    // Hides every s_Cylinder renderer inside the spawned dead-body
                                    // prefab. The change lands on the shared prefab, so every use
                                    // of that prefab is affected.
                                    foreach (var meshRenderer in prefabSpawner.m_prefab.GetComponentsInChildren<MeshRenderer>())
                                    {
                                        if (meshRenderer.name == "s_Cylinder")
                                            meshRenderer.enabled = false;
                                    }

                                    // Also forces shadows off on whatever this spawner produces.
                                    prefabSpawner.m_forceShadowsOff = true;
                                }
                                // Decal spawners get the same shadow override.
                                if (prefabSpawner.transform.name.ToLower().Contains("decal"))
                                    prefabSpawner.m_forceShadowsOff = true;


                            }
                        }
                    }
                }
                // Each loaded manifest is checked by name, and a complex's edits run the first
                // time its manifest is seen while its flag is still false.
                var kvp2List = AssetShardManager.s_loadedManifests.GetEnumerator();
                while (kvp2List.MoveNext())
                {
                    var keyValuePair = kvp2List.Current;
                    // Mining complex edits.
                    if (keyValuePair.Key.Contains("Complex_Mining") && MiningFixed == false)
                    {
                        // These are small additive nudges to single named parts of shared Mining
                        // prefabs. Each is guarded by a null check, so a prefab that is not loaded
                        // is skipped without stopping the rest.
                        var geo = GTFO.API.AssetAPI.GetLoadedAsset<GameObject>(
                            "Assets/AssetPrefabs/Complex/Mining/Geomorphs/Refinery/geo_64x64_mining_refinery_JG_02.prefab");
                        if (geo != null)
                            foreach (var prefabSpawner in geo.GetComponentsInChildren<LG_PrefabSpawner>())
                            {
                                // The name is compared exactly and case-sensitively, and adds 0.1
                                // to the z scale.
                                if (prefabSpawner.transform.name == "LG_PrefabSpawner_env_refinery_marker_ground_large_shallow_01 (63)")
                                    prefabSpawner.transform.localScale = prefabSpawner.transform.localScale + new Vector3(0.0f, 0.0f, 0.1f);

                            }

                        // In this room prefab, every spawner whose lowercased name contains
                        // ground_medium_flat_01 widens by 0.1 in x.
                        var room1 = GTFO.API.AssetAPI.GetLoadedAsset<GameObject>(
                            "Assets/AssetPrefabs/Complex/Mining/Props/refinery/refinery_room_large_X_2200x2000x2000/refinery_room_large_X_2200x2000x2000_HA_04.prefab");
                        if (room1 != null)
                            foreach (var prefabSpawner in room1.GetComponentsInChildren<LG_PrefabSpawner>())
                            {
                                // Contains matches every numbered copy, so all medium flat grounds
                                // in the room change.
                                if (prefabSpawner.name.ToLower().Contains("ground_medium_flat_01"))
                                    prefabSpawner.transform.localScale = prefabSpawner.transform.localScale + new Vector3(0.1f, 0.0f, 0.0f);

                            }
                        // Moves the transform named "Marker (15)" one unit along local x.
                        var room2 = GTFO.API.AssetAPI.GetLoadedAsset<GameObject>(
                            "Assets/AssetPrefabs/Complex/Mining/Props/refinery/refinery_room_large_elev_2200x2200x2000/mining_refinery_room_large_elev_2200x2200x2000_V01.prefab");
                        if (room2 != null)
                            foreach (var transform2 in room2.GetComponentsInChildren<Transform>())
                            {
                                // A plain Transform is matched here, not a spawner, so any child
                                // with this exact name moves.
                                if (transform2.name == "Marker (15)")
                                    transform2.transform.localPosition = transform2.transform.localPosition + new Vector3(1.0f, 0.0f, 0.0f);

                            }
                        // Moves one catwalk platform spawner 0.1 in z and widens it 0.1 in x.
                        var node = GTFO.API.AssetAPI.GetLoadedAsset<GameObject>(
                            "Assets/AssetPrefabs/Complex/Mining/Geomorphs/Storage/geo_64x64_mining_storage_hub_HA_04.prefab");
                        if (node != null)
                            foreach (var prefabSpawner in node.GetComponentsInChildren<LG_PrefabSpawner>())
                            {
                                // Exact name match, so only copy (5) changes.
                                if (prefabSpawner.name == "LG_PrefabSpawner_prop_generic_catwalk_platform_d_2m_middle_001 (5)")
                                {
                                    prefabSpawner.transform.localPosition = prefabSpawner.transform.localPosition + new Vector3(0.0f, 0.0f, 0.1f);
                                    prefabSpawner.transform.localScale = prefabSpawner.transform.localScale + new Vector3(0.1f, 0.0f, 0.0f);
                                }
                            }
                        // Shifts submarker (1) by 0.4 in world x. Because it uses position instead
                        // of localPosition, the shift is measured in world axes.
                        var plug1 = GTFO.API.AssetAPI.GetLoadedAsset<GameObject>(
                            "Assets/AssetPrefabs/Complex/Mining/Plugs/env_plug_8mheight_cap_mining_07.prefab");
                        if (plug1 != null)
                            foreach (var transform2 in plug1.GetComponentsInChildren<Transform>())
                            {
                                // += on position adds the offset in world space.
                                if (transform2.name == "submarker (1)")
                                    transform2.position += new Vector3(0.4f, 0.0f, 0.0f);

                            }

                        // Raises Subgate BA 1 by 0.08.
                        var geo2 = GTFO.API.AssetAPI.GetLoadedAsset<GameObject>(
                            "Assets/AssetPrefabs/Complex/Mining/Geomorphs/Digsite/geo_64x64_mining_dig_site_HA_04.prefab");
                        if (geo2 != null)
                            foreach (var transform2 in geo2.GetComponentsInChildren<Transform>())
                            {
                                // Exact, case-sensitive name.
                                if (transform2.name == "Subgate BA 1")
                                    transform2.transform.localPosition = transform2.transform.localPosition + new Vector3(0.0f, 0.08f, 0f);

                            }
                        // Set even when some of the prefabs above were not loaded, so missing ones
                        // are not retried on later builds.
                        MiningFixed = true;
                    }
                    // Service complex edits, including a pass over every gardens asset.
                    if (keyValuePair.Key.Contains("Complex_Service") && ServiceFixed == false)
                    {
                        // Widens one platform spawner by 0.3 in x.
                        var geomorph = GTFO.API.AssetAPI.GetLoadedAsset<GameObject>(
                            "Assets/AssetPrefabs/Complex/Service/Geomorphs/Gardens/geo_64x64_service_gardens_I_01.prefab");
                        if (geomorph != null)
                            foreach (var prefabSpawner in geomorph.GetComponentsInChildren<LG_PrefabSpawner>())
                            {
                                // Exact name match on spawner copy (15).
                                if (prefabSpawner.transform.name == "LG_PrefabSpawner_BP_Gardens_Catwalks_Platform_a_4x4m_001 (15)")
                                    prefabSpawner.transform.localScale = prefabSpawner.transform.localScale + new Vector3(0.3f, 0f, 0f);

                            }
                        // Moves every plug named Gate 4 in this geomorph 0.1 in z.
                        var geomorph2 = GTFO.API.AssetAPI.GetLoadedAsset<GameObject>(
                            "Assets/AssetPrefabs/Complex/Service/Geomorphs/Gardens/geo_64x64_service_gardens_HA_02.prefab");
                        if (geomorph2 != null)
                        { foreach (var tLgPlug in geomorph2.GetComponentsInChildren<LG_Plug>())
                            {
                                // LG_Plug components are matched by their object name.
                                if (tLgPlug.name == "Gate 4")
                                    tLgPlug.transform.localPosition = tLgPlug.transform.localPosition + new Vector3(0.0f, 0.0f, 0.1f);

                            }
                        }
                        // Gate 4 gets an absolute rotation and position, and some pillar and wall
                        // spawners are reshaped when found at exact positions.
                        var geomorph3 = GTFO.API.AssetAPI.GetLoadedAsset<GameObject>(
                            "Assets/AssetPrefabs/Complex/Service/Geomorphs/Gardens/geo_64x64_service_gardens_AW_01_R8D1.prefab");
                        if (geomorph3 != null)
                        {
                            foreach (var tLgPlug in geomorph3.GetComponentsInChildren<LG_Plug>())
                            {
                                if (tLgPlug.name == "Gate 4")
                                {
                                    // Assigns absolute values, so repeating this would not
                                    // compound, unlike the additive edits.
                                    tLgPlug.transform.localEulerAngles = new Vector3(0.0f, 90f, 0f);
                                    // Places the gate at a fixed local position, overwriting
                                    // wherever the prefab had it.
                                    tLgPlug.transform.localPosition = new Vector3(11.11f, 0.0f, 1.67f);
                                }
                            }
                            // Spawners are picked out by name fragment together with their exact
                            // local position.
                            foreach (var prefabSpawner in geomorph3.GetComponentsInChildren<LG_PrefabSpawner>())
                            {
                                if (prefabSpawner.transform.name.Contains("Pillar_a_1x1x5"))
                                {
                                    // Unity's Vector3 == treats vectors as equal within a very
                                    // small tolerance, so this matches a spawner placed at exactly
                                    // this authored position. Once moved, it no longer matches on
                                    // a later pass.
                                    if (prefabSpawner.transform.localPosition == new Vector3(7.89f, -0.15f, -6.49f))
                                    {
                                        prefabSpawner.transform.localPosition = new Vector3(7.89f, -0.95f, -6.69f);
                                        prefabSpawner.transform.localScale = new Vector3(0.4413f, 1.311f, 1.5284f);
                                    }
                                    // The upper pillar keeps its height and moves 0.3 further
                                    // along -z.
                                    if (prefabSpawner.transform.localPosition == new Vector3(7.89f, 4.298f, -6.49f))
                                        prefabSpawner.transform.localPosition = new Vector3(7.89f, 4.298f, -6.79f);
                                }
                                // Wall spawners are also picked by exact position.
                                if (prefabSpawner.transform.name.Contains("Wall_b_6x5"))
                                {
                                    // Thickens one wall by 0.2 in z.
                                    if (prefabSpawner.transform.localPosition == new Vector3(3.94f, -5.071f, -7.51f))
                                        prefabSpawner.transform.localScale = prefabSpawner.transform.localScale + new Vector3(0.0f, 0.0f, 0.2f);
                                }
                            }

                        }
                        // In the floodways plug, one corridor ground spawner under the Behind
                        // child is moved 0.1 back in z and lengthened 0.05 in z.
                        var geomorph5 = GTFO.API.AssetAPI.GetLoadedAsset<GameObject>(
                            "Assets/AssetPrefabs/Complex/Service/Plugs/env_plug_8mheight_elev25dm_with_gate_floodways_01.prefab");
                        if (geomorph5 != null)
                            foreach (var prefabSpawner in geomorph5.GetComponentsInChildren<LG_PrefabSpawner>())
                            {
                                // Both the parent name and the spawner name must match exactly.
                                if (prefabSpawner.transform.parent.name == "Behind" && prefabSpawner.name == "LG_PrefabSpawner_ServiceCorridor_Ground_05x6_center (1)")
                                {
                                    prefabSpawner.transform.localPosition = prefabSpawner.transform.localPosition + new Vector3(0f, 0f, -0.1f);
                                    prefabSpawner.transform.localScale = prefabSpawner.transform.localScale + new Vector3(0.0f, 0f, 0.05f);
                                }
                            }
                        // Only spawners under transforms named exactly "Area C" are searched.
                        var geomorph4 = GTFO.API.AssetAPI.GetLoadedAsset<GameObject>(
                            "Assets/AssetPrefabs/Complex/Service/Geomorphs/Gardens/geo_64x64_service_gardens_HA_03.prefab");
                        if (geomorph4 != null)
                            foreach (var transform in geomorph4.GetComponentsInChildren<Transform>())
                            {
                                // Iterating every transform means nested objects named Area C
                                // would each be searched.
                                if (transform.name == "Area C")
                                    foreach (var prefabSpawner in transform.GetComponentsInChildren<LG_PrefabSpawner>())
                                    {
                                        if (prefabSpawner.name.Contains("Lab_Floor_a_400x400_01 (4)"))
                                            prefabSpawner.transform.localPosition = prefabSpawner.transform.localPosition + new Vector3(0f, 0f, -0.1f);
                                    }
                            }
                        // Walks all loaded assets again and applies edits to every key containing
                        // "gardens" in any case.
                        var kvp2List2 = AssetShardManager.s_loadedAssetsLookup.GetEnumerator();
                        while (kvp2List2.MoveNext())
                        {
                            var keyValuePair2 = kvp2List2.Current;
                            // The key is lowercased here, unlike the GEO_/CORPSE test above.
                            if (keyValuePair2.Key.ToLower().Contains("gardens"))
                            {
                                // TryCast reinterprets the asset as a GameObject for the spawner
                                // search.
                                foreach (var prefabSpawner in keyValuePair2.Value.TryCast<GameObject>()
                                    .GetComponentsInChildren<LG_PrefabSpawner>())
                                {
                                    // Widens the first collider in each gardens_lab_floor_a prefab
                                    // to 1.07 in x and z. CargoFix scales built instances back to
                                    // 1 at expedition start, so the wider size applies during the
                                    // build.
                                    if (prefabSpawner.name.ToLower().Contains("gardens_lab_floor_a") &&
                                        prefabSpawner.m_prefab.GetComponentInChildren<Collider>())
                                        prefabSpawner.m_prefab.GetComponentInChildren<Collider>()
                                                .transform.localScale = new Vector3(1.07f, 1.0f, 1.07f);
                                    // Removes the first collider from gardens_lab_block_a prefabs.
                                    // The late scan later adds a BoxCollider to block_a renderers
                                    // inside gardens_lab_i_1600x1200x500 instances.
                                    if (prefabSpawner.name.ToLower().Contains("gardens_lab_block_a") &&
                                        prefabSpawner.m_prefab.GetComponentInChildren<Collider>())
                                        Destroy(prefabSpawner.m_prefab.GetComponentInChildren<Collider>());

                                    // For column and tech-shell prefabs, MeshColliders without a
                                    // mesh borrow one from a MeshFilter under the collider's
                                    // parent.
                                    if (prefabSpawner.name.Contains("BP_Gardens_Lab_Column_a") || prefabSpawner.name.Contains("BP_Gardens_Lab_TechShell_a"))
                                    {
                                        foreach (var prefabCollider in prefabSpawner.m_prefab.GetComponentsInChildren<MeshCollider>())
                                        {
                                            // Colliders that already have a mesh are left alone.
                                            if (prefabCollider.sharedMesh == null)
                                            {
                                                Mesh msh = null;
                                                // Every MeshFilter under the parent is checked and
                                                // the last non-null mesh wins. With several filters,
                                                // the collider gets the mesh of the last one found.
                                                foreach (var prefabFilter in prefabCollider.transform.parent.GetComponentsInChildren<MeshFilter>())
                                                {
                                                    if (prefabFilter.sharedMesh != null)
                                                        msh = prefabFilter.sharedMesh;
                                                }
                                                // If no filter had a mesh, the collider stays empty.
                                                if (msh != null)
                                                    prefabCollider.sharedMesh = msh;
                                            }

                                        }
                                    }

                                    // Deletes every LODGroup in the control panel prefab.
                                    if (prefabSpawner.name.Contains("BP_Gardens_Lab_Device_a_ControlPanel_100x160"))
                                        if (prefabSpawner.m_prefab.GetComponentsInChildren<LODGroup>().Count > 0)
                                            foreach (var lodder in prefabSpawner.m_prefab.GetComponentsInChildren<LODGroup>())
                                                Destroy(lodder);

                                }
                            }
                        }


                        // The service edits, including the gardens pass, are not repeated on later
                        // builds.
                        ServiceFixed = true;
                    }
                    // Tech complex edits. Several of them also add objects or components to
                    // prefabs, which is one more reason they must run only once.
                    if (keyValuePair.Key.Contains("Complex_Tech") && TechFixed == false)
                    {
                        // In the large data centre composition, one 6x6 floor at an exact position
                        // is tilted -4 degrees on x and narrowed to 0.7951 in x.
                        var geomorph = GTFO.API.AssetAPI.GetLoadedAsset<GameObject>(
                            "Assets/AssetPrefabs/Complex/Tech/Markers/MarkerCompositions/DataCenter_large_2600x4400x800/DataCenter_large_2600x4400x800_HA_06.prefab");
                        if (geomorph != null)
                            foreach (var prefabSpawner in geomorph.GetComponentsInChildren<LG_PrefabSpawner>())
                            {

                                // The tilt is added to the current rotation, while the x scale is
                                // set absolutely.
                                if (prefabSpawner.transform.name.Contains("6x6_Floor") && prefabSpawner.transform.localPosition == new Vector3(20.004f, -0.886f, -6.998f))
                                {
                                    prefabSpawner.transform.localEulerAngles = prefabSpawner.transform.localEulerAngles + new Vector3(-4.0f, 0.0f, 0.0f);
                                    prefabSpawner.transform.localScale = new Vector3(0.7951f, prefabSpawner.transform.localScale.y, prefabSpawner.transform.localScale.z);
                                }
                            }
                        // In this composition, three named floor spawners are widened and shifted.
                        var geomorph2 = GTFO.API.AssetAPI.GetLoadedAsset<GameObject>(
                            "Assets/AssetPrefabs/Complex/Tech/Markers/MarkerCompositions/DataCenter_medium_long_1600x3800x800/DataCenter_medium_long_1600x3800x800_HA_01.prefab");
                        if (geomorph2 != null)
                            foreach (var prefabSpawner in geomorph2.GetComponentsInChildren<LG_PrefabSpawner>())
                            {
                                // change collects the three exact-name matches so the edit is
                                // written once.
                                var change = false;
                                if (prefabSpawner.transform.name == "LG_PrefabSpawner_BuildingPart_DataCenter_Floor_4x4_Room_a (3)")
                                    change = true;
                                if (prefabSpawner.transform.name == "LG_PrefabSpawner_BuildingPart_DataCenter_Floor_4x4_Room_a (4)")
                                    change = true;
                                if (prefabSpawner.transform.name == "LG_PrefabSpawner_BuildingPart_DataCenter_Floor_4x4_Room_a (5)")
                                    change = true;
                                if (change)
                                {
                                    // Adds 0.5 to the x scale.
                                    prefabSpawner.transform.localScale = prefabSpawner.transform.localScale + new Vector3(0.5f, 0.0f, 0.0f);
                                    // The shift is applied to world position, 0.1 along -x and
                                    // 0.05 down.
                                    prefabSpawner.transform.position = prefabSpawner.transform.position + new Vector3(-0.1f, -0.05f, 0.0f);
                                }
                            }
                        // A floor at (6, 0, 7.92) is moved to z 9.02 and set to scale (2, 1, 2).
                        var geomorph3 = GTFO.API.AssetAPI.GetLoadedAsset<GameObject>(
                            "Assets/AssetPrefabs/Complex/Tech/Markers/MarkerCompositions/DataCenter_medium_I_1600x1600x800/DataCenter_medium_I_1600x1600x800_HA_03.prefab");
                        if (geomorph3 != null)
                            foreach (var prefabSpawner in geomorph3.GetComponentsInChildren<LG_PrefabSpawner>())
                            {
                                // The name only has to contain Floor, and the exact position does
                                // the real selection.
                                if (prefabSpawner.transform.name.Contains("Floor") && prefabSpawner.transform.localPosition == new Vector3(6.00f, 0.00f, 7.92f))
                                {
                                    prefabSpawner.transform.localPosition = new Vector3(6f, 0.00f, 9.02f);
                                    prefabSpawner.transform.localScale = new Vector3(2f, 1f, 2f);
                                }
                            }
                        // Two floors at (6, 0, 8) and (8, 0, 8) move 0.9 in z and grow 0.6 in z.
                        var geomorph4 = GTFO.API.AssetAPI.GetLoadedAsset<GameObject>(
                            "Assets/AssetPrefabs/Complex/Tech/Markers/MarkerCompositions/DataCenter_medium_I_1600x1600x800/DataCenter_medium_I_1600x1600x800_HA_11.prefab");
                        if (geomorph4 != null)
                            foreach (var prefabSpawner in geomorph4.GetComponentsInChildren<LG_PrefabSpawner>())
                            {
                                if (prefabSpawner.transform.name.Contains("Floor"))
                                {
                                    // After the move neither matches its old position, so a second
                                    // pass would not select them.
                                    if (prefabSpawner.transform.localPosition == new Vector3(6f, 0.0f, 8.0f) || prefabSpawner.transform.localPosition == new Vector3(8f, 0.0f, 8.0f))
                                    {
                                        prefabSpawner.transform.localPosition = prefabSpawner.transform.localPosition + new Vector3(0.0f, 0.0f, 0.9f);
                                        prefabSpawner.transform.localScale = prefabSpawner.transform.localScale + new Vector3(0.0f, 0.0f, 0.6f);
                                    }
                                }
                            }
                        // In this tech plug prefab, a ladder host is added under "infront" and one
                        // roof spawner is moved and thickened.
                        var geomorph5 = GTFO.API.AssetAPI.GetLoadedAsset<GameObject>(
                            "Assets/AssetPrefabs/Complex/Tech/Plugs/env_plug_8mheight_elev3m_tech_02.prefab");
                        if (geomorph5 != null)
                            foreach (var transform in geomorph5.GetComponentsInChildren<Transform>())
                            {
                                // The child named bcgf_destroy_me sits at (-7, -3, 1) with a
                                // TopFloor child 4 units above it, and LG_Ladder uses that child
                                // as its top. PostLadder turns off its renderer shadows after
                                // build, and CargoFix deactivates matching collider objects at
                                // expedition start.
                                if (transform.name == "infront")
                                {
                                    // AddChildGameObject comes from the FluffyUnderware DevTools
                                    // extensions imported above.
                                    GameObject parent = transform.AddChildGameObject("bcgf_destroy_me");
                                    parent.transform.localPosition = new Vector3(-7f, -3f, 1f);
                                    GameObject child = parent.transform.AddChildGameObject("TopFloor");
                                    child.transform.localPosition = new Vector3(0f, 4f, 0f);
                                    // The ladder is added as a component on the prefab, so every
                                    // spawned instance of the plug has it.
                                    var ladderComponent = parent.AddComponent<LG_Ladder>();
                                    // m_topFloor marks the top end. With the offsets above, the
                                    // ladder spans 4 units.
                                    ladderComponent.m_topFloor = child.transform;
                                }
                                // This transform is matched by its spawner name. It moves 0.3 in z
                                // and gains 0.2 in y scale.
                                if (transform.name == "LG_PrefabSpawner_BuildingPart_DataCenter_6x6_Roof_c (3)")
                                {
                                    transform.localPosition = transform.localPosition + new Vector3(0, 0, 0.3f);
                                    transform.localScale = transform.localScale + new Vector3(0, 0.2f, 0);
                                }
                            }
                        // A flat block is added under each transform named Area A in this lab
                        // geomorph.
                        var geomorph6 = GTFO.API.AssetAPI.GetLoadedAsset<GameObject>(
                            "Assets/AssetPrefabs/Complex/Tech/Geomorphs/geo_64x64_tech_lab_HA_09.prefab");
                        if (geomorph6 != null)
                            foreach (var transform in geomorph6.GetComponentsInChildren<Transform>())
                            {
                                // An exact, case-sensitive name match.
                                if (transform.name == "Area A")
                                {
                                    // CreatePrimitive builds a cube with a MeshRenderer and
                                    // BoxCollider in the scene, and it is then parented into the
                                    // prefab.
                                    GameObject chair = GameObject.CreatePrimitive(PrimitiveType.Cube);
                                    chair.transform.localPosition = Vector3.zero;
                                    chair.transform.parent = transform;
                                    chair.transform.localPosition = new Vector3(-2.685f, -0.052f, 4.664f);
                                    chair.transform.localScale = new Vector3(0.7f, 0.1f, 0.7f);
                                    // The block-graph no-collision layer shapes the AI graph
                                    // without blocking movement.
                                    chair.gameObject.layer = LayerManager.LAYER_NOCOLLISION_BLOCKGRAPH;
                                    // The marker name lets CargoFix deactivate it at expedition
                                    // start.
                                    chair.name = "fd_was_here_lol";
                                    // Recorded with the other helper primitives.
                                    deletelist.Add(chair);
                                }
                            }
                        // In this plug, one floor plate under "behind" is widened 0.1 in x and
                        // raised 0.01.
                        var geomorph7 = GTFO.API.AssetAPI.GetLoadedAsset<GameObject>(
                            "Assets/AssetPrefabs/Complex/Tech/Plugs/env_plug_8mheight_flat_tech_with_gate_01.prefab");
                        if (geomorph7 != null)
                            foreach (var prefabSpawner in geomorph7.GetComponentsInChildren<LG_PrefabSpawner>())
                            {
                                // The parent name "behind" is compared in lower case here, exactly
                                // as written.
                                if (prefabSpawner.transform.parent.name == "behind" && prefabSpawner.transform.name ==
                                    "LG_PrefabSpawner_BuildingPart_DataCenter_6x6_FloorPlate_a (3)")
                                {
                                    prefabSpawner.transform.localScale = prefabSpawner.transform.localScale + new Vector3(0.1f, 0f, 0f);
                                    prefabSpawner.transform.localPosition = prefabSpawner.transform.localPosition + new Vector3(0.0f, 0.01f, 0.0f);
                                }
                            }
                        // In this hub, one staircase block is widened 0.7 in x.
                        var geomorph8 = GTFO.API.AssetAPI.GetLoadedAsset<GameObject>(
                            "Assets/AssetPrefabs/Complex/Tech/Geomorphs/geo_64x64_tech_data_center_hub_JG_02_v2.prefab");
                        if (geomorph8 != null)
                            foreach (var prefabSpawner in geomorph8.GetComponentsInChildren<LG_PrefabSpawner>())
                            {
                                // Both the spawner name and its parent StairCase (2) must match.
                                if (prefabSpawner.name ==
                                    "LG_PrefabSpawner_BuildingPart_DataCenter_2x4_Block_a (72)" && prefabSpawner.transform.parent.name == "StairCase (2)")
                                    prefabSpawner.transform.localScale = prefabSpawner.transform.localScale + new Vector3(0.7f, 0.0f, 0.0f);
                            }
                        // In this cap plug, two floor edges and three walls are pushed back along
                        // -z, and a floor piece is raised when found at its exact position.
                        var geomorph9 = GTFO.API.AssetAPI.GetLoadedAsset<GameObject>(
                            "Assets/AssetPrefabs/Complex/Tech/Plugs/env_plug_8mheight_cap_lab_02.prefab");
                        if (geomorph9 != null)
                            foreach (var prefabSpawner in geomorph9.GetComponentsInChildren<LG_PrefabSpawner>())
                            {
                                // Edges (4) and (5) move 0.2 along -z.
                                if (prefabSpawner.transform.name ==
                                    "LG_PrefabSpawner_BuildingPart_Lab_Floor_edge_1x4 (4)")
                                    prefabSpawner.transform.localPosition = prefabSpawner.transform.localPosition + new Vector3(0.0f, 0.0f, -0.2f);
                                if (prefabSpawner.transform.name ==
                                    "LG_PrefabSpawner_BuildingPart_Lab_Floor_edge_1x4 (5)")
                                    prefabSpawner.transform.localPosition = prefabSpawner.transform.localPosition + new Vector3(0.0f, 0.0f, -0.2f);
                                if (prefabSpawner.transform.name ==
                                    "LG_PrefabSpawner_BuildingPart_Lab_Wall_4x4_solid_a (3)")
                                    prefabSpawner.transform.localPosition = prefabSpawner.transform.localPosition + new Vector3(0.0f, 0.0f, -0.1f);
                                if (prefabSpawner.transform.name ==
                                    "LG_PrefabSpawner_BuildingPart_Lab_Wall_4x4_solid_a (4)")
                                    prefabSpawner.transform.localPosition = prefabSpawner.transform.localPosition + new Vector3(0.0f, 0.0f, -0.1f);
                                // Wall (5) moves like (3) and (4) and also has its spawned
                                // collision disabled.
                                if (prefabSpawner.transform.name ==
                                    "LG_PrefabSpawner_BuildingPart_Lab_Wall_4x4_solid_a (5)")
                                {
                                    prefabSpawner.transform.localPosition = prefabSpawner.transform.localPosition + new Vector3(0.0f, 0.0f, -0.1f);
                                    // Disables collision for what this spawner produces.
                                    prefabSpawner.m_disableCollision = true;
                                }
                                // This floor spawner has no copy suffix in its name, so its
                                // position is also checked to select it.
                                if (prefabSpawner.transform.name ==
                                    "LG_PrefabSpawner_BuildingPart_Lab_Floor_2x4_a" && prefabSpawner.transform.localPosition == new Vector3(-4.393f, -0.569f, -3.543f))
                                    prefabSpawner.transform.localPosition = prefabSpawner.transform.localPosition + new Vector3(0.0f, 0.05f, 0.0f);
                            }
                        // In this hub, blood pools are lifted slightly and stop casting shadows.
                        var geomorph10 = GTFO.API.AssetAPI.GetLoadedAsset<GameObject>(
                            "Assets/AssetPrefabs/Complex/Tech/Geomorphs/geo_64x64_tech_lab_hub_HA_02_R8B1.prefab");
                        if (geomorph10 != null)
                            foreach (var transform in geomorph10.GetComponentsInChildren<Transform>())
                            {
                                // Lifting by 0.005 separates the pool from the floor surface.
                                // Shadows are changed only when a MeshRenderer is on the same
                                // object.
                                if (transform.name.Contains("Blood Pool"))
                                {
                                    transform.localPosition = transform.localPosition + new Vector3(0.0f, 0.005f, 0.0f);
                                    if (transform.GetComponent<MeshRenderer>() != null)
                                        transform.GetComponent<MeshRenderer>().castShadows = false;
                                }

                            }
                        // In this hub, every transform whose name contains "Blood" and that has a
                        // MeshRenderer stops casting shadows.
                        var geomorph11 = GTFO.API.AssetAPI.GetLoadedAsset<GameObject>(
                            "Assets/AssetPrefabs/Complex/Tech/Geomorphs/geo_64x64_tech_lab_hub_LF_03_R8C2.prefab");
                        if (geomorph11 != null)
                            foreach (var transform in geomorph11.GetComponentsInChildren<Transform>())
                            {
                                // Both conditions are checked on the same object.
                                if (transform.name.Contains("Blood") && transform.GetComponent<MeshRenderer>() != null)
                                {
                                    transform.GetComponent<MeshRenderer>().castShadows = false;
                                }
                            }

                        // Tech edits are not repeated on later builds.
                        TechFixed = true;
                    }
                }
            }

            /// <summary>
            /// A prefix with buildSettings passed by ref, so the changed values reach Unity's
            /// asynchronous navmesh build. It applies to every call of this method while NavmeshFix
            /// is on.
            /// </summary>
            [HarmonyPatch(typeof(NavMeshBuilder), "UpdateNavMeshDataAsync")]
            [HarmonyPrefix]
            private static void PreUpdateNavMeshDataAsync(NavMeshData data, ref NavMeshBuildSettings buildSettings, Il2CppSystem.Collections.Generic.List<NavMeshBuildSource> sources, Bounds localBounds)
            {
                // With the switch off, the original settings are used unchanged.
                if (Plugin._navmeshFix.Value == true)
                {
                    Plugin.L?.LogInfo($"tweaking navmesh generation settings..");
                    // A 0.25 radius keeps walkable surface closer to walls, and a 0.5 climb is the
                    // step height agents can walk up.
                    buildSettings.agentRadius = 0.25f;
                    buildSettings.agentClimb = 0.5f;
                    // Allows slopes up to 65 degrees.
                    buildSettings.agentSlope = 65;
                    // Both override flags are needed, because otherwise Unity ignores the
                    // voxelSize and tileSize values below.
                    buildSettings.overrideTileSize = true;
                    buildSettings.overrideVoxelSize = true;
                    // With 0.06 voxels and a tile size of 56 voxels, each navmesh tile is 56 ×
                    // 0.06 = 3.36 world units on a side.
                    buildSettings.voxelSize = 0.06f;
                    // tileSize is counted in voxels, not in world units.
                    buildSettings.tileSize = 56;
                }
            }

            /// <summary>
            /// LG_LoadComplexDataSetResourcesJob.Build marks the start of a new complex load.
            /// Clearing both flags here lets FixCells and the late-scan prefix do their
            /// once-per-build work again.
            /// </summary>
            [HarmonyPatch(typeof(LG_LoadComplexDataSetResourcesJob), "Build")]
            [HarmonyPrefix]
            private static void SetPlugsDoneFalse(LG_LoadComplexDataSetResourcesJob __instance)
            {
                // Chained assignment sets both to false.
                plugsdone = geosdone = false;
            }

            /// <summary>
            /// Postfix on ladder build. It turns off shadow casting on every renderer under ladders
            /// whose name contains bcgf_destroy_me, which are the hosts added to the tech plug
            /// prefab.
            /// </summary>
            [HarmonyPatch(typeof(LG_Ladder), "OnBuild")]
            [HarmonyPostfix]
            static void PostLadder(LG_Ladder __instance)
            {
                // Other ladders are untouched.
                if (__instance.name.Contains("bcgf_destroy_me"))
                {
                    foreach (var r in __instance.gameObject.GetComponentsInChildren<MeshRenderer>())
                    {
                        r.castShadows = false;
                    }
                }
            }

            /// <summary>
            /// After each pillar is built, every collider beneath it is moved to the block-graph
            /// default layer. HarmonyWrapSafe makes Harmony catch and log exceptions thrown by this
            /// postfix, so the pillar build call still returns normally.
            /// </summary>
            [HarmonyPatch(typeof(LG_Pillar), "OnBuild")]
            [HarmonyPostfix]
            [HarmonyWrapSafe]
            private static void PillarPostfix(LG_Pillar __instance)
            {
                // Without the includeInactive argument, only active colliders are changed.
                foreach (var tCollider in __instance.transform.gameObject.GetComponentsInChildren<Collider>())
                {
                    tCollider.transform.gameObject.layer = LAYER_DEFAULT_BLOCKGRAPH;
                }
            }

            /// <summary>
            /// Prefix on the late geomorph scan. Each job instance first queues special-node link
            /// jobs for its own dimension. The first call after a reset then does the floor-wide
            /// work on Builder.CurrentFloor, which spans all dimensions: decal rotations, AI graph
            /// source moves, helper geometry, the long collider rule pass, and removal of props
            /// beyond geomorph edges. HarmonyWrapSafe logs an exception instead of letting it
            /// escape into the build.
            /// </summary>
            [HarmonyPatch(typeof(LG_LateGeomorphScanJob), "Build")]
            [HarmonyPrefix]
            [HarmonyWrapSafe]
            private static void Prefix(LG_LateGeomorphScanJob __instance)
            {
                // m_specialNodesDone belongs to this job, so each job instance queues its
                // special-node jobs once.
                if (!__instance.m_specialNodesDone)
                {
                    // Every active special traversal node on the floor is checked, and only nodes
                    // in this job's dimension are queued.
                    foreach (var component in Builder.CurrentFloor.GetComponentsInChildren<AIG_SpecialTraversalNode>())
                    {
                        // The dimension comes from the zone of the node's geomorph. Nodes without
                        // an LG_Geomorph ancestor are not supported here.
                        var dimensionIndex =
                            component.GetComponentInParent<LG_Geomorph>().m_zone.m_dimensionIndex;
                        // Filters to the dimension this job scans.
                        if (dimensionIndex == __instance.m_dimensionIndex)
                        {
                            // Two jobs are queued per node. One finds the node's navmesh source in
                            // the special-node-link navmesh batch, and the other links it into
                            // this job's node volume in the node-volume batch.
                            LG_Factory.InjectJob(new LG_SpecialNodeFindSourceJob(component,
                                    __instance.m_nodeVolume, dimensionIndex),
                                LG_Factory.BatchName.m_navMeshData_SpecialNodeLinks);
                            // The second job uses the same component and node volume as the first.
                            LG_Factory.InjectJob(
                                new LG_SpecialNodeLinkIntoVolumeJob(component,
                                    __instance.m_nodeVolume),
                                LG_Factory.BatchName.m_nodeVolumeSet_SpecialNodeLinks);
                        }

                        // This is set inside the loop, so it only becomes true if the floor has at
                        // least one special node. With none, the check repeats on later calls for
                        // this job.
                        __instance.m_specialNodesDone = true;
                    }
                }

                // Everything from here runs once per build, on the first late-scan call after
                // SetPlugsDoneFalse.
                if (geosdone == true)
                    return;
                // Set before the work begins, so the flag stays set even if anything below throws.
                geosdone = true;
                // Each decal's local rotation is overwritten, and later matches take precedence
                // over earlier ones. corpse_edge parents get (315, 0, 0) and
                // corpse_floor_85x195x35 parents get (270, 0, 0). infested_blood_decal with z
                // rotation 0 gets (270, 0, 0), while one with z = 30 keeps its current angles. All
                // other decals become (0, 0, 0).
                foreach (var tDecal in Builder.CurrentFloor.GetComponentsInChildren<Decal>())
                {
                    var zero = Vector3.zero;
                    var localEulerAngles = tDecal.transform.localEulerAngles;
                    // These tests look at the parent's name, while the infested blood tests below
                    // look at the decal's own name.
                    if (tDecal.transform.parent.name.Contains("corpse_edge"))
                        zero = new Vector3(315, 0, 0);
                    if (tDecal.transform.parent.name.Contains("corpse_floor_85x195x35"))
                        zero = new Vector3(270, 0, 0);
                    // The z test distinguishes decals whose rotation is kept from those set to
                    // face down.
                    if (tDecal.transform.name.Contains("infested_blood_decal") && localEulerAngles.z == 0)
                        zero = new Vector3(270, 0, 0);
                    // This is the only case that keeps the decal's existing angles.
                    if (tDecal.transform.name.Contains("infested_blood_decal") && localEulerAngles.z != 0)
                        zero = localEulerAngles;
                    tDecal.transform.localEulerAngles = zero;
                }
                // The remaining floor-wide tweaks, apart from the cleanup pass, depend on
                // NavmeshFix.
                if (_navmeshFix.Value == true)
                {
                    // Area AI graph sources are moved in specific geomorphs so that graph
                    // generation starts from a chosen point.
                    foreach (var tLgAreaAiGraphSource in Builder.CurrentFloor
                                 .GetComponentsInChildren<LG_AreaAIGraphSource>())
                    {
                        // GetComponentsInParent returns the object first and the root last, and
                        // Reverse turns this into a root-first path such as "floor/geo_.../area
                        // a/...". Every rule below tests lowercased substrings of such paths.
                        string name = String.Join("/", (from t in tLgAreaAiGraphSource.transform.GetComponentsInParent<Transform>() select t.name.ToLower()).Reverse().ToArray());
                        // This one move is additive, 22 units along -z. The others set absolute
                        // positions.
                        if (name.Contains("geo_64x64_tech_datacenter_i_rlc_01") && name.Contains("area a"))
                            tLgAreaAiGraphSource.transform.localPosition += new Vector3(0f, 0f, -22f);
                        // The remaining source moves assign fixed local positions when both path
                        // parts match.
                        if (name.Contains("vs_03_controlroom") && name.Contains("area a"))
                            tLgAreaAiGraphSource.transform.localPosition = new Vector3(-14.5f, 2f, 0f);
                        if (name.Contains("mining_dig_site_as_04") && name.Contains("area_i"))
                            tLgAreaAiGraphSource.transform.localPosition = new Vector3(-4.52f, 1.93f, -3.18f);
                        // Every graph source in this geomorph goes to the same point, because no
                        // area is checked.
                        if (name.Contains("geo_64x64_service_floodways_hub_sf_01_r8d1"))
                            tLgAreaAiGraphSource.transform.localPosition = new Vector3(5f, 2f, -16f);
                        if (name.Contains("geo_64x64_service_gardens_jg_01") && name.Contains("area b"))
                            tLgAreaAiGraphSource.transform.localPosition = new Vector3(8.5f, 2f, -2f);
                    }
                    // Per-geomorph adjustments, matched by the geomorph's own name with
                    // case-sensitive Contains.
                    foreach (var geomorph in Builder.CurrentFloor.GetComponentsInChildren<LG_Geomorph>())
                    {
                        // In this gardens geomorph, marker (15) under Area C is placed at an exact
                        // local position.
                        if (geomorph.transform.name.Contains("geo_64x64_service_gardens_SF_01"))
                        {
                            foreach (var area in geomorph.GetComponentsInChildren<LG_Area>())
                            {
                                if (area.transform.name.Contains("Area C"))
                                {
                                    foreach (var transform in area.transform.GetComponentsInChildren<Transform>())
                                    {
                                        // The lowercase name must match exactly.
                                        if (transform.name == "marker (15)")
                                            transform.transform.localPosition = new Vector3(-8.7412f, -0.045f, 11.342f);
                                    }
                                }
                            }
                        }
                        // In the desert mining shaft, Area A gets four cubes and a cylinder that
                        // shape the AI graph, and Area B nudges a ladder and a cliff.
                        if (geomorph.transform.name.Contains("Dimension_Desert_Mining_Shaft"))
                        {
                            foreach (var LGarea in geomorph.GetComponentsInChildren<LG_Area>())
                            {
                                if (LGarea.transform.name.Contains("Area A"))
                                {
                                    // This is the local y of the area's parent, used as the height
                                    // base for positions set in world space. A parent at local y
                                    // -30 puts floor2 at world y -40.5.
                                    float ydifference1 = LGarea.transform.parent.localPosition.y;

                                    // Each helper is a primitive with its own collider. It is
                                    // placed in world coordinates after parenting, then rotated
                                    // and scaled locally, put on the no-collision block-graph
                                    // layer, named fd_was_here_lol for CargoFix and recorded.
                                    GameObject floor2 = GameObject.CreatePrimitive(PrimitiveType.Cube);
                                    floor2.transform.localPosition = Vector3.zero;
                                    floor2.transform.parent = LGarea.transform;
                                    // Only x and z are fixed world values, while the height
                                    // follows the area's parent.
                                    floor2.transform.position = new Vector3(0f, ydifference1 - 10.5f, 27.5f);
                                    floor2.transform.localScale = new Vector3(54f, 4f, 1f);
                                    floor2.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
                                    floor2.gameObject.layer = LayerManager.LAYER_NOCOLLISION_BLOCKGRAPH;
                                    // The marker name makes CargoFix deactivate this helper when
                                    // the expedition starts.
                                    floor2.name = "fd_was_here_lol";
                                    deletelist.Add(floor2);

                                    GameObject floor = GameObject.CreatePrimitive(PrimitiveType.Cube);
                                    floor.transform.localPosition = Vector3.zero;
                                    floor.transform.parent = LGarea.transform;
                                    floor.transform.position = new Vector3(-21f, ydifference1 + 14f, -32f);
                                    floor.transform.localScale = new Vector3(20f, 3f, 1f);
                                    floor.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                                    floor.gameObject.layer = LayerManager.LAYER_NOCOLLISION_BLOCKGRAPH;
                                    floor.name = "fd_was_here_lol";
                                    deletelist.Add(floor);

                                    GameObject w1 = GameObject.CreatePrimitive(PrimitiveType.Cube);
                                    w1.transform.localPosition = Vector3.zero;
                                    w1.transform.parent = LGarea.transform;
                                    w1.transform.position = new Vector3(-18f, ydifference1 + 14f, -41.4f);
                                    w1.transform.localScale = new Vector3(12f, 3f, 1f);
                                    w1.transform.localEulerAngles = new Vector3(0f, 310f, 0f);
                                    w1.gameObject.layer = LayerManager.LAYER_NOCOLLISION_BLOCKGRAPH;
                                    w1.name = "fd_was_here_lol";
                                    deletelist.Add(w1);

                                    GameObject w2 = GameObject.CreatePrimitive(PrimitiveType.Cube);
                                    w2.transform.localPosition = Vector3.zero;
                                    w2.transform.parent = LGarea.transform;
                                    w2.transform.position = new Vector3(-15f, ydifference1 - 10.5f, 24f);
                                    w2.transform.localScale = new Vector3(10f, 4f, 1f);
                                    w2.transform.localEulerAngles = new Vector3(0f, 45f, 0f);
                                    w2.gameObject.layer = LayerManager.LAYER_NOCOLLISION_BLOCKGRAPH;
                                    w2.name = "fd_was_here_lol";
                                    deletelist.Add(w2);

                                    // A cylinder of unit scale at the upper height, with the same
                                    // layer, naming and recording as the cubes.
                                    GameObject ball = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
                                    ball.transform.localPosition = Vector3.zero;
                                    ball.transform.parent = LGarea.transform;
                                    ball.transform.position = new Vector3(-6.4f, ydifference1 + 14f, -27.9f);
                                    ball.transform.localScale = new Vector3(1f, 1f, 1f);
                                    ball.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                                    ball.gameObject.layer = LayerManager.LAYER_NOCOLLISION_BLOCKGRAPH;
                                    ball.name = "fd_was_here_lol";
                                    deletelist.Add(ball);

                                }
                                // In Area B, Ladder (6) moves 0.6 along -z and the cliff clone 0.4
                                // along -z.
                                if (LGarea.transform.name.Contains("Area B"))
                                {
                                    foreach (var transform in LGarea.transform.GetComponentsInChildren<Transform>())
                                    {
                                        if (transform.name.Contains("Ladder (6)"))
                                            transform.localPosition = transform.localPosition + new Vector3(0f, 0f, -0.6f);
                                        if (transform.name.Contains("Desert_Cliff_Round_Flat_01(Clone)"))
                                            transform.localPosition = transform.localPosition + new Vector3(0f, 0f, -0.4f);
                                    }
                                }
                            }
                        }
                        // In this desert camp, AreaA gets a cylinder pad and an invisible quad.
                        if (geomorph.transform.name.Contains("Dimension_Desert_Dune_camp_03"))
                        {
                            foreach (var LGarea in geomorph.GetComponentsInChildren<LG_Area>())
                            {
                                if (LGarea.transform.name.Contains("AreaA"))
                                {
                                    // Unlike the mining shaft, this uses the parent's world y as
                                    // the height base.
                                    float ydifference1 = LGarea.transform.parent.position.y;

                                    // A cylinder 4 wide and 1 high, placed 5 above the base and
                                    // handled like the other helpers.
                                    GameObject floor = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
                                    floor.transform.localPosition = Vector3.zero;
                                    floor.transform.parent = LGarea.transform;
                                    floor.transform.position = new Vector3(52.9f, ydifference1 + 5f, 216f);
                                    floor.transform.localScale = new Vector3(4f, 1f, 4f);
                                    floor.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                                    floor.gameObject.layer = LayerManager.LAYER_NOCOLLISION_BLOCKGRAPH;
                                    floor.name = "fd_was_here_lol";
                                    deletelist.Add(floor);

                                    // The quad is placed by local position and keeps the default
                                    // layer that CreatePrimitive gives it.
                                    GameObject ball = GameObject.CreatePrimitive(PrimitiveType.Quad);
                                    ball.transform.localPosition = Vector3.zero;
                                    ball.transform.parent = LGarea.transform;
                                    ball.transform.localPosition = new Vector3(118.8f, 1.7f, 61.1305f);
                                    ball.transform.localScale = new Vector3(20.0f, 20f, 20f);
                                    ball.transform.localEulerAngles = new Vector3(90f, 33f, 0f);
                                    // The renderer is disabled, so the quad is invisible but keeps
                                    // its collider.
                                    ball.GetComponent<MeshRenderer>().enabled = false;
                                    // This name does not contain fd_was_here_lol, so CargoFix
                                    // leaves the quad active during play. It is not added to
                                    // deletelist either.
                                    ball.name = "fd_is_here_to_stay";
                                }
                            }
                        }
                    }
                    // Renderer pass over the floor's active renderers, using the same root-first
                    // lowercased path as the collider rules.
                    foreach (var tMeshRenderer in Builder.CurrentFloor.GetComponentsInChildren<MeshRenderer>())
                    {
                        // Built per renderer, which walks its ancestors each time.
                        string name = String.Join("/", (from t in tMeshRenderer.transform.GetComponentsInParent<Transform>() select t.name.ToLower()).Reverse().ToArray());
                        // gardens_lab_block_a pieces inside gardens_lab_i_1600x1200x500 get a
                        // BoxCollider fitted to their renderer's object. Their prefab collider was
                        // removed in SetupFloorPrefix.
                        if (name.Contains("gardens_lab_i_1600x1200x500"))
                        {
                            // AddComponent runs once per renderer, and the once-per-build guard
                            // keeps it from being added twice in one build.
                            if (tMeshRenderer.name.ToLower().Contains("gardens_lab_block_a"))
                                tMeshRenderer.gameObject.AddComponent<BoxCollider>();
                        }
                        // Two blood decals in this hub are nudged vertically: (5) down by 0.2 and
                        // (10) up by 0.05.
                        if (name.Contains("geo_64x64_tech_lab_hub_sf_02") && name.Contains("blooddecal_02 (5)"))
                        {
                            tMeshRenderer.transform.localPosition = tMeshRenderer.transform.localPosition + new Vector3(0f, -0.2f, 0f);
                        }
                        if (name.Contains("geo_64x64_tech_lab_hub_sf_02") && name.Contains("blooddecal_02 (10)"))
                        {
                            tMeshRenderer.transform.localPosition = tMeshRenderer.transform.localPosition + new Vector3(0f, 0.05f, 0f);
                        }

                    }
                    // Collider rule pass. For each active collider, the rules decide through
                    // enablecolloff whether it moves from LAYER_DEFAULT to
                    // LAYER_DEFAULT_BLOCKGRAPH. Along the way some rules also change layers,
                    // scales, positions or active state directly, or add helper objects.
                    foreach (var tCollider in Builder.CurrentFloor.GetComponentsInChildren<Collider>())
                    {
                        // With includeInactive false, only active ancestors appear in the path.
                        string name = String.Join("/", (from t in tCollider.transform.GetComponentsInParent<Transform>(false) select t.name.ToLower()).Reverse().ToArray());
                        // The suffix added at the end of this pass contains prop_bcgf_blockgraph,
                        // so colliders already moved are skipped.
                        if (name.Contains("prop_bcgf_blockgraph"))
                        {
                            //Done, skip.
                        }
                        else
                        {
                            // Rules run in order and every assignment overwrites the previous one,
                            // so a later rule beats an earlier one. A path with "shelf" is set
                            // true, but one containing "shelf_shelf" is set back to false further
                            // down unless a still later rule sets it true.
                            var enablecolloff = false;

                            // General prop categories start here and are all marked for the
                            // block-graph layer.
                            if (name.Contains("concrete_submarker_500x400x800") && name.Contains("forestground"))
                                enablecolloff = true;
                            if (name.Contains("flower"))
                                enablecolloff = true;
                            if (name.Contains("lowbox"))
                                enablecolloff = true;
                            if (name.Contains("table"))
                                enablecolloff = true;
                            if (name.Contains("crate"))
                                enablecolloff = true;
                            if (name.Contains("prop_elec"))
                                enablecolloff = true;
                            if (name.Contains("shelf"))
                                enablecolloff = true;
                            if (name.Contains("pillars"))
                                enablecolloff = true;
                            if (name.Contains("articulated_crane"))
                                enablecolloff = true;
                            if (name.Contains("industrial_tire_bundle"))
                                enablecolloff = true;
                            if (name.Contains("bucket_convex"))
                                enablecolloff = true;
                            if (name.Contains("industrial_barrier_concrete_cube"))
                                enablecolloff = true;
                            if (name.Contains("mixer_concrete_portable"))
                                enablecolloff = true;
                            if (name.Contains("industrial_concreteslab"))
                                enablecolloff = true;
                            if (name.Contains("industrial_ac_unit"))
                                enablecolloff = true;
                            if (name.Contains("c_digger_truck"))
                                enablecolloff = true;
                            if (name.Contains("industrial_generator"))
                                enablecolloff = true;
                            if (name.Contains("industrial_pallet_cage"))
                                enablecolloff = true;
                            if (name.Contains("industrial_box"))
                                enablecolloff = true;
                            if (name.Contains("foamroll"))
                                enablecolloff = true;
                            if (name.Contains("lab_pillar_bend"))
                                enablecolloff = true;
                            if (name.Contains("workbench"))
                                enablecolloff = true;
                            if (name.Contains("servercontents"))
                                enablecolloff = true;
                            if (name.Contains("generic_c_beam_column"))
                                enablecolloff = true;
                            if (name.Contains("generic_beam_f_column_tjunc"))
                                enablecolloff = true;
                            if (name.Contains("prop_datacenter_computerconsole_c"))
                                enablecolloff = true;
                            if (name.Contains("prop_datacenter_computerconsole_d"))
                                enablecolloff = true;
                            if (name.Contains("floodways_medium_pipe_1"))
                                enablecolloff = true;
                            if (name.Contains("floodways_large_pipe_1"))
                                enablecolloff = true;
                            if (name.Contains("device_a_controlpanel"))
                                enablecolloff = true;
                            if (name.Contains("planters_closed"))
                                enablecolloff = true;
                            if (name.Contains("planters_dirt"))
                                enablecolloff = true;
                            if (name.Contains("box_planter"))
                                enablecolloff = true;
                            if (name.Contains("container_stack_covered"))
                                enablecolloff = true;
                            if (name.Contains("prop_top_x_tiedstack"))
                                enablecolloff = true;
                            if (name.Contains("gardens_water_treatment"))
                                enablecolloff = true;
                            if (name.Contains("gardens_water_tank"))
                                enablecolloff = true;
                            if (name.Contains("refrigerator"))
                                enablecolloff = true;
                            if (name.Contains("analyzer"))
                                enablecolloff = true;
                            if (name.Contains("computerconsole"))
                                enablecolloff = true;
                            if (name.Contains("datacenter_spool_kit2"))
                                enablecolloff = true;
                            if (name.Contains("pillarspawnermetalpipe"))
                                enablecolloff = true;
                            if (name.Contains("forklift_medium"))
                                enablecolloff = true;
                            if (name.Contains("electronicsterminalconsole_servicecover_shutter"))
                                enablecolloff = true;
                            if (name.Contains("building_machinekit_tankbottom"))
                                enablecolloff = true;
                            if (name.Contains("dig_site_submarker_slope_660x360x500_ha_03"))
                                enablecolloff = true;
                            // This rule sets the layer to default directly instead of using the
                            // flag.
                            if (name.Contains("storagepillar_rock"))
                                tCollider.gameObject.layer = LAYER_DEFAULT;

                            // The first group of exceptions starts here. Reactor electronics, real
                            // shelves and several geomorph-specific parts stay on their layer.
                            if (name.Contains("reactor") && name.Contains("prop_electronics"))
                                enablecolloff = false;
                            if (name.Contains("shelf_shelf"))
                                enablecolloff = false;
                            if (name.Contains("shelf_sheet_cover"))
                                enablecolloff = false;
                            if (name.Contains("geo_64x64_tech_node_transition_02_jg"))
                                enablecolloff = false;
                            if (name.Contains("planter_a_c90"))
                                enablecolloff = false;
                            if (name.Contains("gardens_aw_01") && name.Contains("gardens_dirt_submarker_120x120x240_v01"))
                                enablecolloff = false;
                            if (name.Contains("gardens_aw_01") && name.Contains("area b") && name.Contains("box_planter"))
                                enablecolloff = false;
                            if (name.Contains("floodways_open_1400x1000x1000_v06"))
                                enablecolloff = false;
                            // In lab HA_07 Area B, cable connectors and pipes are put on the
                            // default layer and excluded.
                            if (name.Contains("geo_64x64_tech_lab_ha_07") && name.Contains("area b"))
                                if (name.Contains("cableconnector_large") || name.Contains("pipe"))
                                {
                                    tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                                    enablecolloff = false;
                                }
                            // This exact planter piece is deactivated, not re-layered.
                            if (name.Contains("c_box_planter_a_c90_2x2_01.002"))
                                tCollider.transform.gameObject.active = false;
                            if (name.Contains("floodways_l_2000x2000x1000_v08"))
                                enablecolloff = false;
                            if (name.Contains("geo_64x64_service_floodways_hub_ha_03") && name.Contains("pipe"))
                                enablecolloff = false;
                            // Made a trigger while the graph is built, and CargoFix makes it solid
                            // again at expedition start.
                            if (name.Contains("floodways_pillar_base"))
                                tCollider.isTrigger = true;

                            // Center cubes in floodways_02 are widened 0.1 in x and tinted grey.
                            // This assumes a MeshRenderer on the collider's object.
                            if (name.Contains("floodways_02") && tCollider.name == "Cube" && tCollider.transform.parent.name.ToLower().Contains("center"))
                            {
                                tCollider.transform.localScale = tCollider.transform.localScale + new Vector3(0.1f, 0f, 0f);
                                // Setting material.color gives this renderer its own material
                                // instance.
                                tCollider.GetComponent<MeshRenderer>().material.color = new Vector4(0.38f, 0.38f, 0.38f, 1f);
                            }
                            // Adds a 2 × 0.1 × 2 block-graph cube 22 units above this dig-site
                            // ground, under the collider's parent.
                            if (name.Contains("mining_dig_site_ha_01") && name.Contains("area_mesh_f_ground"))
                            {
                                GameObject floor2 = GameObject.CreatePrimitive(PrimitiveType.Cube);
                                floor2.transform.localPosition = Vector3.zero;
                                floor2.transform.parent = tCollider.transform.parent;
                                floor2.transform.localPosition = new Vector3(0f, 22f, 0f);
                                floor2.transform.localScale = new Vector3(2f, 0.1f, 2f);
                                floor2.gameObject.layer = LayerManager.LAYER_NOCOLLISION_BLOCKGRAPH;
                                floor2.name = "fd_was_here_lol";
                                deletelist.Add(floor2);
                            }

                            // In this node transition, room floors are flattened to z scale 0.05,
                            // block parents widened 0.03, and direct pipes put on the default
                            // layer.
                            if (name.Contains("geo_64x64_tech_node_transition_02_jg"))
                            {
                                if (name.Contains("floor_4x4_room_a"))
                                    tCollider.transform.localScale = new Vector3(1.0f, 1.0f, 0.05f);
                                if (name.Contains("2x4_block_a"))
                                    tCollider.transform.parent.localScale = tCollider.transform.parent.localScale + new Vector3(0.03f, 0.0f, 0.0f);
                                if (name.Contains("metalpipe_f_direct2xpipe"))
                                    tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                            }
                            // In floodways I HA_03 v2, corridor walls and beams are marked, and
                            // gravel ground x scale is set to 0.52.
                            if (name.Contains("service_floodways_i_ha_03_v2") && name.Contains("servicecorridor_wall"))
                                enablecolloff = true;
                            if (name.Contains("service_floodways_i_ha_03_v2") && name.Contains("servicecorridor_beam"))
                                enablecolloff = true;
                            if (name.Contains("service_floodways_i_ha_03_v2") && name.Contains("serviceground_gravel"))
                                tCollider.transform.localScale = new Vector3(0.52f, 1f, 1f);
                            // At one exact grandparent position, a 1 × 3 × 1 cube is added under
                            // the outer-corner wall collider. It keeps the default layer and is
                            // named for deactivation in CargoFix.
                            if (name.Contains("service_floodways_i_ha_03_v2") && name.Contains("servicecorridor_wall_outercorner_whole") && tCollider.transform.parent.parent.localPosition == new Vector3(-4.66f, 9.8008f, 15.7f))
                            {
                                // No layer is set, so this helper blocks like ordinary geometry
                                // until CargoFix deactivates it.
                                GameObject wall = GameObject.CreatePrimitive(PrimitiveType.Cube);
                                wall.transform.parent = tCollider.transform;
                                wall.transform.localPosition = new Vector3(0.1f, -0.1f, 1.1f);
                                wall.transform.localScale = new Vector3(1f, 3f, 1f);
                                wall.name = "fd_was_here_lol";
                                deletelist.Add(wall);
                            }
                            if (name.Contains("geo_64x64_service_floodways_i_ha_01") || name.Contains("geo_64x64_service_floodways_i_ha_xy"))
                            {
                                // A wall outside plug segments qualifies when its local y is below
                                // -3 and its |z| is below 23.3. A wall at y -4, z 10 is marked,
                                // while one at z 24 is not.
                                if (name.Contains("wall") && !name.Contains("infront") && !name.Contains("behind") && !name.Contains("crossing") && tCollider.transform.localPosition.y < -3f && Mathf.Abs(tCollider.transform.localPosition.z) < 23.3f)
                                    enablecolloff = true;
                            }
                            // The float comparison with -9.65 is exact, and the x rotation must
                            // exceed 329.9. A matching wall is deactivated outright.
                            if (name.Contains("geo_64x64_service_gardens_i_01") && tCollider.name == "c_wall_concrete_6x5M_01" && tCollider.transform.parent.parent.localPosition.y == -9.65f && tCollider.transform.parent.parent.localEulerAngles.x > 329.9f)
                                tCollider.gameObject.active = false;
                            // Bridge walls outside plug segments with |z| over 15 and y below -2.5
                            // are marked. A wall at z -16, y -3 qualifies, and one at z 14 does
                            // not.
                            if (name.Contains("floodways_i_tile_bridge") && name.Contains("wall") && !name.Contains("infront") && !name.Contains("behind") && !name.Contains("crossing"))
                            {
                                if (tCollider.transform.localPosition.z < -15 || tCollider.transform.localPosition.z > 15)
                                {
                                    if (tCollider.transform.localPosition.y < -2.5f)
                                        enablecolloff = true;
                                }
                            }
                            // Any active ancestor whose lowercased name contains "interact" clears
                            // the flag. Rules below this point can still set it again.
                            foreach (var transform3 in tCollider.gameObject.GetComponentsInParent<Transform>(false))
                            {
                                if (transform3.name.ToLower().Contains("interact"))
                                    enablecolloff = false;
                            }
                            // Rock ceilings go to the default layer and stay excluded.
                            if (name.Contains("ceilingcorner_rock") || name.Contains("ceiling_rock"))
                            {
                                tCollider.gameObject.layer = LAYER_DEFAULT;
                                enablecolloff = false;
                            }
                            // All alcove walls are marked, and the following lines exclude
                            // specific alcove variants.
                            if (name.Contains("alcove") && name.Contains("wall"))
                                enablecolloff = true;
                            // These exceptions come after the general alcove rule so they win.
                            if (name.Contains("floodways_alcove_800x200x1000_v08") && name.Contains("wall"))
                                enablecolloff = false;
                            if (name.Contains("floodways_alcove_800x200x1000_v08") && name.Contains("pipe"))
                                enablecolloff = false;
                            if (name.Contains("alcove_800x200x1000_v09") && name.Contains("wall"))
                                enablecolloff = false;
                            if (name.Contains("floodways_open_large_3400x1800x1000_v03") && name.Contains("wall"))
                                enablecolloff = false;
                            if (name.Contains("floodways_open_large_3400x1800x1000_v03") && name.Contains("pipe"))
                                enablecolloff = false;
                            if (name.Contains("geo_64x64_service_floodways_ha_05") && name.Contains("alcove"))
                                enablecolloff = false;
                            if (name.Contains("geo_64x64_service_floodways_ha_03") && name.Contains("alcove"))
                                enablecolloff = false;
                            if (name.Contains("gardens_dirt_wall_2200x2200x2000_v04") && name.Contains("floor_a_4x4") && tCollider.transform.localPosition == new Vector3(6.98f, 1f, -4.284f))
                                enablecolloff = true;
                            // In 2000x2000x1000_v05 pieces, alcoves are excluded, and corridor
                            // walls beyond 8 units from the centre in x or z are marked, along
                            // with all corridor beams.
                            if (name.Contains("2000x2000x1000_v05"))
                            {
                                if (name.Contains("alcove"))
                                    enablecolloff = false;
                                // A wall at x 9, z 0 is marked, and one at x 5, z 5 is not.
                                if (name.Contains("servicecorridor_wall"))
                                    if (Math.Abs(tCollider.transform.localPosition.x) > 8 ||
                                        Mathf.Abs(tCollider.transform.localPosition.z) > 8)
                                        enablecolloff = true;
                                if (name.Contains("servicecorridor_beam"))
                                    enablecolloff = true;
                            }
                            // Desert cliff walls go to the default layer and stay excluded.
                            if (name.Contains("desert_cliff_wall"))
                            {
                                tCollider.gameObject.layer = LAYER_DEFAULT;
                                enablecolloff = false;
                            }
                            // Desert "cake" pieces get the default layer directly.
                            if (name.Contains("desert") && name.Contains("cake"))
                                tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                            // Desert invisible walls are assigned layer 13 directly.
                            if (name.Contains("desert") && name.Contains("inv wall"))
                                tCollider.transform.gameObject.layer = 13;
                            if (name.Contains("desert") && name.Contains("electronics"))
                                enablecolloff = false;
                            if (name.Contains("desert") && name.Contains("pipe"))
                            {
                                tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                                enablecolloff = false;
                            }
                            // In this refinery, top and bottom doors and any collider with world x
                            // over 31.5 or world z below -31.5 go straight to the block-graph
                            // layer, whatever the flag says.
                            if (name.Contains("geo_64x64_mining_refinery_x_vs_01_v2"))
                            {
                                if (name.Contains("bottomdoor"))
                                    tCollider.transform.gameObject.layer = LAYER_DEFAULT_BLOCKGRAPH;
                                if (name.Contains("topdoor"))
                                    tCollider.transform.gameObject.layer = LAYER_DEFAULT_BLOCKGRAPH;
                                // Uses world coordinates, so it depends on where the geomorph was
                                // placed.
                                if (tCollider.transform.position.x > 31.5 || tCollider.transform.position.z < -31.5)
                                    tCollider.transform.gameObject.layer = LAYER_DEFAULT_BLOCKGRAPH;
                            }
                            if (name.Contains("mining_refinery_room") && name.Contains("pipe"))
                            {
                                tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                                enablecolloff = false;
                            }
                            if (name.Contains("geo_64x64_mining_exit_01") && name.Contains("pipe"))
                            {
                                tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                                enablecolloff = false;
                            }
                            // In the floodways VS_03 control room, corridor walls are marked and
                            // pipes excluded, and some beams get a floor disc beneath them.
                            if (name.Contains("geo_64x64_service_floodways_vs_03_controlroom"))
                            {
                                // World height of the containing geomorph, used as the floor level
                                // for the disc below.
                                float geomorphY = tCollider.transform.gameObject.GetComponentInParent<LG_Geomorph>().transform
                                    .position.y;
                                if (name.Contains("servicecorridor_wall"))
                                    enablecolloff = true;
                                // Beams with x rotation under 1 degree and y rotation over 269
                                // qualify.
                                if (name.Contains("servicecorridor_beam_6") && name.Contains("envprops") &&
                                    tCollider.transform.localEulerAngles.x < 1 &&
                                    tCollider.transform.localEulerAngles.y > 269)
                                {
                                    // A flat invisible cylinder 6 wide and 0.03 thick is placed at
                                    // the geomorph's floor height under the beam's x and z. It
                                    // keeps the default primitive name, so CargoFix leaves it
                                    // active. It is not recorded in deletelist.
                                    GameObject w1 = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
                                    w1.transform.parent = tCollider.transform.parent;
                                    w1.transform.localPosition = Vector3.zero;
                                    w1.transform.position = new Vector3(tCollider.transform.position.x, geomorphY, tCollider.transform.position.z);
                                    w1.transform.localScale = new Vector3(6f, 0.03f, 6f);
                                    w1.transform.gameObject.layer = LayerManager.LAYER_NOCOLLISION_BLOCKGRAPH;
                                    w1.GetComponent<MeshRenderer>().enabled = false;
                                }
                                if (name.Contains("pipe"))
                                    enablecolloff = false;
                            }
                            // In the boss hub, alcoves are excluded, and non-plug beams beyond
                            // ±31.5 in local x or z are marked.
                            if (name.Contains("geo_64x64_service_floodways_boss_hub_ds_01"))
                            {
                                if (name.Contains("alcove"))
                                    enablecolloff = false;
                                // A beam at local x 32 is marked, and one at x 30, z 30 is not.
                                if (name.Contains("servicecorridor_beam") && !name.Contains("infront") && !name.Contains("behind") && !name.Contains("crossing"))
                                    if (tCollider.transform.localPosition.x > 31.5 ||
                                        tCollider.transform.localPosition.z > 31.5 ||
                                        tCollider.transform.localPosition.x < -31.5 ||
                                        tCollider.transform.localPosition.z < -31.5)
                                        enablecolloff = true;
                            }
                            // Forest ground above local y 0.8 in this gardens geomorph is marked.
                            if (name.Contains("geo_64x64_service_gardens_ha_01") && name.Contains("forestground") &&
                                tCollider.transform.localPosition.y > 0.8f)
                                enablecolloff = true;
                            if (name.Contains("geo_64x64_service_gardens_ha_01") && name.Contains("area b") &&
                                name.Contains("forestground") &&
                                tCollider.transform.parent.parent.localPosition ==
                                new Vector3(4.048f, 1.058f, 18.44f))
                                enablecolloff = true;
                            if (name.Contains("floodways_ha_08_v2") && name.Contains("servicecorridor_wall") &&
                                tCollider.transform.localPosition ==
                                new Vector3(-20.075f, -0.0351f, -4.2548f))
                                enablecolloff = true;
                            if (name.Contains("geo_64x64_service_floodways_ha_03") && name.Contains("servicewalkway_tile") &&
                                tCollider.transform.parent.localPosition ==
                                new Vector3(12.447f, 0.16f, -29.94f))
                            {
                                tCollider.transform.parent.localPosition = tCollider.transform.parent.localPosition + new Vector3(-0.7f, 0f, 0f);
                                tCollider.transform.parent.localScale = tCollider.transform.parent.localScale + new Vector3(0.2f, 0f, 0f);
                            }
                            if (name.Contains("geo_64x64_service_gardens_jg_01") && name.Contains("forestground") &&
                                tCollider.transform.localPosition.y > 9f)
                                enablecolloff = true;
                            if (name.Contains("lab_large_l_2200x2200x800_v04") && name.Contains("flower"))
                                enablecolloff = false;
                            if (name.Contains("buildingpart_lab_wall_4x4_solidoutercorner"))
                                enablecolloff = true;
                            if (name.Contains("lab_medium_open_1200x1200x800_v04") && name.Contains("prop_machinekit_4x4"))
                                enablecolloff = true;
                            // Desert mining shaft rules, with heights measured from the containing
                            // geomorph's world y.
                            if (name.Contains("dimension_desert_mining_shaft"))
                            {
                                var geomorphY = tCollider.transform.gameObject.GetComponentInParent<LG_Geomorph>().transform
                                    .position.y;
                                if (name.Contains("pipe"))
                                {
                                    tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                                    enablecolloff = false;
                                }
                                // The height comparison is exact, so only walls at exactly
                                // geomorph y - 7.5644 change layer.
                                if (name.Contains("octagonwall") &&
                                    tCollider.transform.position.y == geomorphY - 7.5644f)
                                    tCollider.transform.gameObject.layer = LAYER_DEFAULT_BLOCKGRAPH;
                                // One octagon piece at an exact position is rotated to 240 degrees
                                // and put on the block-graph layer, and a helper cube is placed
                                // 0.9 along -z under its grandparent.
                                if (name.Contains("buildingpart_octagon_2x2x2") && tCollider.transform.localPosition ==
                                    new Vector3(8.472f, 0.081f, 13.451f))
                                {
                                    tCollider.transform.localEulerAngles =
                                        new Vector3(0f, 240f, 0f);
                                    tCollider.transform.gameObject.layer =
                                        LAYER_DEFAULT_BLOCKGRAPH;
                                    // The helper is 1 × 0.4 × 1, flipped 180 degrees, and named
                                    // for CargoFix.
                                    GameObject w1 = GameObject.CreatePrimitive(PrimitiveType.Cube);
                                    w1.transform.parent = tCollider.transform.parent.parent;
                                    w1.transform.localPosition = Vector3.zero;
                                    w1.transform.localPosition += new Vector3(0f, 0f, -0.9f);
                                    w1.transform.localScale = new Vector3(1f, 0.4f, 1f);
                                    w1.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
                                    w1.gameObject.layer = LayerManager.LAYER_NOCOLLISION_BLOCKGRAPH;
                                    w1.name = "fd_was_here_lol";
                                    deletelist.Add(w1);
                                }
                                // A cliff bend qualifies when its grandparent sits at exactly
                                // +5.7, -7.69 or +27.14 from the geomorph, or higher than +13, or
                                // lower than -28. With the geomorph at y 0, a grandparent at 20
                                // qualifies and one at 3 does not. Both the grandparent and the
                                // collider go to the default layer.
                                if (name.Contains("desert_cliff_bend_m_01"))
                                {
                                    if (tCollider.transform.parent.parent.position.y == geomorphY + 5.7f ||
                                        tCollider.transform.parent.parent.position.y == geomorphY - 7.69f
                                        || tCollider.transform.parent.parent.position.y == geomorphY + 27.14f
                                        || tCollider.transform.parent.parent.position.y > geomorphY + 13f ||
                                        tCollider.transform.parent.parent.position.y < geomorphY - 28f)
                                    {
                                        tCollider.transform.parent.parent.gameObject.layer = LAYER_DEFAULT;
                                        tCollider.gameObject.layer = LAYER_DEFAULT;
                                    }
                                }
                            }
                            if (name.Contains("geo_64x64_service_gardens_x_01") &&
                                name.Contains("forestground") && tCollider.transform.localPosition ==
                                new Vector3(-13.39f, 0.03f, -7.64f))
                                enablecolloff = true;
                            if (name.Contains("geo_64x64_service_gardens_x_01") && name.Contains("bouldersset"))
                                enablecolloff = true;
                            if (name.Contains("gardens_dirt_1400x1400x2000_v05") && name.Contains("forestground"))
                                enablecolloff = false;
                            if (name.Contains("floodways_open_1400x1000x1000_v06"))
                                enablecolloff = false;
                            if (name.Contains("gardens_dirt_1400x1400x2000_v04") && name.Contains("bouldersset"))
                                enablecolloff = true;
                            if (name.Contains("geo_64x64_service_floodways_hub_sf_01_r8d1") &&
                                name.Contains("beam") && tCollider.transform.localPosition.y <
                                -27f)
                                enablecolloff = true;
                            // In floodways hub HA_03, pillars are marked, pipes excluded, and two
                            // 6x6 grounds at exact positions are marked.
                            if (name.Contains("geo_64x64_service_floodways_hub_ha_03"))
                            {
                                if (name.Contains("pillar"))
                                    enablecolloff = true;
                                if (name.Contains("pipe"))
                                    enablecolloff = false;
                                // The two ground positions differ only in z.
                                if (name.Contains("ground_6x6"))
                                {
                                    if (tCollider.transform.localPosition == new Vector3(-1.38f, -0.721f, 1.63f))
                                        enablecolloff = true;
                                    if (tCollider.transform.localPosition == new Vector3(-1.38f, -0.721f, -2.465f))
                                        enablecolloff = true;
                                }
                            }
                            if (name.Contains("elevator_shaft_gardens_01") && name.Contains("graphblocker 2"))
                                tCollider.transform.gameObject.layer = LAYER_NOCOLLISION_BLOCKGRAPH;
                            if (name.Contains("geo_64x64_mining_storage_ha_07") && name.Contains("area b"))
                                enablecolloff = false;
                            if (name.Contains("geo_64x64_mining_storage_ha_01") && name.Contains("area a") && name.Contains("pipe"))
                                tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                            if (name.Contains("geo_64x64_mining_storage_ha_01") && name.Contains("area b") && name.Contains("pipe"))
                                tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                            // In this storage corridor, block-graph and no-collision block-graph
                            // layers revert to default, and the flag is cleared.
                            if (name.Contains("storage_large_corridor_800_ha_07"))
                            {
                                // Other layers are left as they are.
                                if (tCollider.transform.gameObject.layer == LAYER_DEFAULT_BLOCKGRAPH || tCollider.transform.gameObject.layer == LAYER_NOCOLLISION_BLOCKGRAPH)
                                    tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                                enablecolloff = false;
                            }

                            if (name.Contains("geo_64x64_mining_storage_ha_01") && name.Contains("area a") && name.Contains("submarker_shelf"))
                                enablecolloff = false;

                            // In this storage room, four graph-related layers revert to default
                            // and the flag is cleared.
                            if (name.Contains("storage_open_1000x2000x800_ha_f"))
                            {
                                enablecolloff = false;
                                // The mover helper layer is included here as well.
                                if (tCollider.transform.gameObject.layer == LAYER_DEFAULT_BLOCKGRAPH || tCollider.transform.gameObject.layer == LAYER_DEFAULT_NOGRAPH || tCollider.transform.gameObject.layer == LAYER_NOCOLLISION_BLOCKGRAPH || tCollider.transform.gameObject.layer == LAYER_MOVER_HELPER)
                                    tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                            }
                            if (name.Contains("storage_room_medium_t_2000x2000_ha_05") && name.Contains("pipe"))
                            {
                                tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                                enablecolloff = false;
                            }
                            if (name.Contains("geo_64x64_mining_storage_ha_02") && name.Contains("storageceilingbend"))
                            {
                                tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                                enablecolloff = false;
                            }
                            if (name.Contains("geo_64x64_mining_storage_ha_06") && name.Contains("storageceilingbend"))
                            {
                                tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                                enablecolloff = false;
                            }
                            if (name.Contains("geo_64x64_mining_storage_hub_ha_04"))
                            {
                                if (name.Contains("area a"))
                                {
                                    if (name.Contains("marker (70)") || name.Contains("shelf"))
                                        enablecolloff = false;
                                }
                                if (name.Contains("area b"))
                                    enablecolloff = false;
                            }
                            if (name.Contains("geo_64x64_mining_refinery_jg_02") && name.Contains("pipe"))
                            {
                                tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                                enablecolloff = false;
                            }
                            if (name.Contains("geo_64x64_mining_refinery_ha_03") && name.Contains("pipe"))
                            {
                                tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                                enablecolloff = false;
                            }
                            if (name.Contains("geo_64x64_mining_refinery_ha_07") && name.Contains("pipe"))
                            {
                                tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                                enablecolloff = false;
                            }
                            if (name.Contains("geo_64x64_mining_refinery_ha_06") && name.Contains("industrial_barrier_concrete_cube"))
                                enablecolloff = false;
                            if (name.Contains("geo_64x64_service_floodways_ha_01") && name.Contains("area a") && name.Contains("alcove"))
                                enablecolloff = false;
                            if (name.Contains("floodways_open_large_3400x1800x1000_v03") && name.Contains("service_grating") && tCollider.transform.parent.parent.localPosition == new Vector3(-0.14f, 0.589f, -3.538f))
                                tCollider.transform.parent.parent.localScale = tCollider.transform.parent.parent.localScale + new Vector3(0f, 0f, 0.1f);
                            if (name.Contains("floodways_open_large_3400x1800x1000_v07") && name.Contains("alcove"))
                                enablecolloff = false;
                            if (name.Contains("lab_large_l_2200x2200x800_v07"))
                            {
                                if (name.Contains("generic_duct_e") || name.Contains("pipe"))
                                {
                                    tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                                    enablecolloff = false;
                                }
                            }
                            if (name.Contains("refinery_room_large_x_2200x2000x2000_ha_04"))
                            {
                                if (name.Contains("generic_duct_e") || name.Contains("pipe"))
                                {
                                    tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                                    enablecolloff = false;
                                }
                            }
                            // Pillars in crossing plugs have their grandparent z scale reduced by
                            // 0.0062 and their collider moved to the no-graph default layer. The
                            // crossing rule at the end also keeps the flag false for them.
                            if (name.Contains("crossing") && name.Contains("buildkit_a_pillar_4"))
                            {
                                tCollider.transform.parent.parent.localScale += new Vector3(0f, 0f, -0.0062f);
                                tCollider.transform.gameObject.layer = LAYER_DEFAULT_NOGRAPH;
                            }
                            // Storage dividers in "behind" segments, with a parent rotated 270
                            // degrees on x and a parent x scale not equal to 1, go to the
                            // block-graph layer.
                            if (name.Contains("storagedivider_conc_4x4x1") && name.Contains("behind") &&
                                tCollider.transform.parent.localEulerAngles.x == 270 &&
                                tCollider.transform.parent.localScale.x != 1f)
                                tCollider.transform.gameObject.layer = LayerManager.LAYER_DEFAULT_BLOCKGRAPH;
                            if (name.Contains("mining_refinery_room_huge_elev_4400x2800x2000_v03") && name.Contains("g_base") && tCollider.transform.parent.parent.localPosition ==
                                new Vector3(-22f, 0.02f, 12.776f))
                                tCollider.transform.localScale = new Vector3(1.5f, 1f, 1f);
                            // Around this drill corridor, the code adds two low block-graph cubes
                            // at z ±3 under the grandparent, a solid default-layer cube under the
                            // collider, and an enemy-only ladder that climbs 6 units.
                            if (name.Contains("dig_site_open_1000x2200x1200_ha_e") && name.Contains("prop_machine_drill_corridor_8x8_001_collision"))
                            {
                                GameObject w1 = GameObject.CreatePrimitive(PrimitiveType.Cube);
                                w1.transform.localPosition = Vector3.zero;
                                w1.transform.parent = tCollider.transform.parent.parent;
                                w1.transform.localPosition = new Vector3(0f, 0.1f, -3f);
                                w1.transform.localScale = new Vector3(11, 0.3f, 1f);
                                w1.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                                w1.gameObject.layer = LayerManager.LAYER_NOCOLLISION_BLOCKGRAPH;
                                w1.name = "fd_was_here_lol";
                                deletelist.Add(w1);
                                GameObject w2 = GameObject.CreatePrimitive(PrimitiveType.Cube);
                                w2.transform.localPosition = Vector3.zero;
                                w2.transform.parent = tCollider.transform.parent.parent;
                                w2.transform.localPosition = new Vector3(0f, 0.1f, 3f);
                                w2.transform.localScale = new Vector3(11f, 0.3f, 1f);
                                w2.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                                w2.gameObject.layer = LayerManager.LAYER_NOCOLLISION_BLOCKGRAPH;
                                w2.name = "fd_was_here_lol";
                                deletelist.Add(w2);
                                GameObject w3 = GameObject.CreatePrimitive(PrimitiveType.Cube);
                                w3.transform.localPosition = Vector3.zero;
                                w3.transform.parent = tCollider.transform;
                                w3.transform.localPosition = new Vector3(0.6f, -1f, -0.8f);
                                w3.transform.localScale = new Vector3(4f, 8f, 1f);
                                w3.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                                w3.gameObject.layer = LayerManager.LAYER_DEFAULT;
                                w3.name = "fd_was_here_lol";
                                deletelist.Add(w3);
                                // The ladder host is not given the marker name, so it stays active
                                // during play.
                                GameObject ladderbox = tCollider.transform.parent.parent.AddChildGameObject("EnemyLadder");
                                ladderbox.transform.localPosition = new Vector3(-7.3f, 0f, -1f);
                                ladderbox.transform.localEulerAngles = new Vector3(0f, 270f, 0f);
                                GameObject child = new GameObject("TopFloor");
                                child.transform.parent = ladderbox.transform;
                                child.transform.localPosition = new Vector3(0f, 6f, -1f);
                                // A 0.9 × 6 × 0.3 box collider gives the ladder its climbable
                                // volume.
                                var collider = ladderbox.AddComponent<BoxCollider>();
                                collider.size = new Vector3(0.9f, 6f, 0.3f);
                                // m_enemyClimbingOnly limits the ladder to enemies, and its top is
                                // the TopFloor child 6 units above.
                                var ladderComponent = ladderbox.AddComponent<LG_Ladder>();
                                ladderComponent.m_enemyClimbingOnly = true;
                                ladderComponent.m_topFloor = child.transform;
                            }
                            // A dig-site piece at an exact grandparent position is marked.
                            if (name.Contains("dig_site_open_1000x2200x1200_ha_e") && tCollider.transform.parent.parent.localPosition ==
                                new Vector3(-6.318f, 0.813f, -2.3009f))
                                enablecolloff = true;
                            // In this dig-site wall building, block-graph colliders revert to
                            // default and the flag is cleared. The same pattern repeats for
                            // several dig-site pieces below.
                            if (name.Contains("dig_site_wall_building_600x800x1000_ha_02"))
                            {
                                if (tCollider.transform.gameObject.layer == LAYER_DEFAULT_BLOCKGRAPH)
                                    tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                                enablecolloff = false;
                            }
                            if (name.Contains("datacenter_6x6_roof_c"))
                                tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                            if (name.Contains("dig_site_open_1000x2200x1200_building_ha_c"))
                            {
                                if (tCollider.transform.gameObject.layer == LAYER_DEFAULT_BLOCKGRAPH)
                                    tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                                enablecolloff = false;
                            }
                            if (name.Contains("geo_32x32_elevator_shaft_mining_03") && name.Contains("prop_machine_electric_generator_001"))
                                tCollider.transform.parent.parent.localPosition = tCollider.transform.parent.parent.localPosition + new Vector3(0f, 0f, -0.5f);
                            if (name.Contains("refinery_room_large_x_2200x2000x2000_ha_03") && name.Contains("corner") && tCollider.transform.parent.localPosition == new Vector3(10.104f, -5f, -10.03f))
                                tCollider.transform.parent.localScale = new Vector3(1.1035f, 1f, 1.1035f);
                            if (name.Contains("mining_dig_site_large_wall_1000x2200x1000_v01"))
                            {
                                if (tCollider.transform.gameObject.layer == LAYER_DEFAULT_BLOCKGRAPH)
                                    tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                                enablecolloff = false;
                            }
                            if (name.Contains("pipe_metal_cluster"))
                            {
                                tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                                enablecolloff = false;
                            }
                            if (name.Contains("prop_generic_clothairvent_thin_tile_001"))
                            {
                                tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                                enablecolloff = false;
                            }
                            if (name.Contains("generic_airvent_corner_thin_45degrees"))
                            {
                                tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                                enablecolloff = false;
                            }
                            if (name.Contains("geo_64x64_mining_dig_site_ha_07"))
                            {
                                if (name.Contains("storagewall_rock_4x6"))
                                {
                                    tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                                    enablecolloff = false;
                                }
                                if (name.Contains("floor_2x2x2") && tCollider.transform.parent.parent.localPosition == new Vector3(-9.032f, -1.97f, -5.8f))
                                    enablecolloff = true;
                            }
                            if (name.Contains("geo_64x64_mining_refinery_i_ha_04") && name.Contains("marker (173)"))
                                enablecolloff = false;
                            if (name.Contains("submarker_mining_storage_mixed_120x120x120_d"))
                                enablecolloff = true;
                            if (name.Contains("geo_64x64_mining_dig_site_hub_ha_03") && name.Contains("floor_2x2x2") &&
                                tCollider.transform.parent.parent.localPosition == new Vector3(27.132f, 2.7427f, -26.635f))
                                enablecolloff = true;
                            if (name.Contains("mining_refinery_room_large_elev_2200x2200x2000_v02"))
                            {
                                if (name.Contains("floor corner_2x2") && tCollider.name == "Shdow_box_a" && tCollider.transform.parent.localPosition ==
                                    new Vector3(10f, -5f, -10.21f))
                                    tCollider.transform.parent.localScale += new Vector3(0.3f, 0f, 0f);
                                if (name.Contains("refineryflooredge") && tCollider.transform.parent.parent.localPosition == new Vector3(10f, -5f, -8.0757f))
                                    tCollider.transform.parent.parent.localScale += new Vector3(0f, 0f, 0.3f);
                                if (name.Contains("refineryfloorcenter") && tCollider.transform.parent.parent.localPosition == new Vector3(9.9001f, -5f, -5.92f))
                                    tCollider.transform.parent.parent.localScale += new Vector3(0.3f, 0f, 0f);
                                if (name.Contains("refineryfloorcenter") && tCollider.transform.parent.parent.localPosition == new Vector3(9.9001f, -5f, -3.92f))
                                    tCollider.transform.localScale += new Vector3(0.2f, 0f, 0f);
                            }
                            if (name.Contains("geo_64x64_tech_lab_ha_04") && name.Contains("area a") && name.Contains("generic_duct_e_4m"))
                                tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                            if (name.Contains("geo_64x64_tech_lab_ha_07") && name.Contains("area b") && name.Contains("generic_duct_e_4m"))
                                tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                            if (name.Contains("geo_64x64_tech_lab_ha_04") && name.Contains("area a") && name.Contains("industrial_ac_unit"))
                                enablecolloff = false;
                            if (name.Contains("geo_32x32_elevator_shaft_mining_02") && name.Contains("construction_pile_d") && tCollider.transform.parent.parent.localPosition == new Vector3(2.22f, 5.24f, -56.45f))
                                enablecolloff = true;
                            if (name.Contains("geo_64x64_service_floodways_dead_end_ha_01_r7d1") && tCollider.transform.parent.parent.localPosition == new Vector3(5.1f, -0.88f, -6.934f))
                                enablecolloff = true;
                            if (name.Contains("geo_64x64_mining_dig_site_ha_02") && name.Contains("area a") && name.Contains("random layout 2/alt 1"))
                            {
                                if (tCollider.transform.gameObject.layer == LAYER_DEFAULT_BLOCKGRAPH)
                                    tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                                enablecolloff = false;
                            }
                            if (name.Contains("geo_64x64_mining_dig_site_ha_02") && name.Contains("area a") && tCollider.name == "c_BuildingPart_StorageGround_Gravel_2x2_a" && tCollider.transform.parent.localPosition == new Vector3(-22.719f, -0.86f, 21.248f))
                            {
                                GameObject w2 = GameObject.CreatePrimitive(PrimitiveType.Cube);
                                w2.transform.localPosition = Vector3.zero;
                                w2.transform.parent = tCollider.transform.parent;
                                w2.transform.localPosition = new Vector3(0f, 0.6f, -0.022f);
                                w2.transform.localScale = new Vector3(1f, 0.6f, 1f);
                                w2.gameObject.layer = LayerManager.LAYER_NOCOLLISION_BLOCKGRAPH;
                                w2.name = "fd_was_here_lol";
                                deletelist.Add(w2);
                            }
                            if (name.Contains("mining_refinery_pillar_400x400x2000_v02"))
                                enablecolloff = true;
                            if (name.Contains("refinery_equipment_4x7x20_02"))
                                enablecolloff = true;
                            if (name.Contains("refinery_wall_1400x500x2000_v02") && name.Contains("tank"))
                                enablecolloff = true;
                            if (name.Contains("geo_64x64_mining_refinery_l_ha_01") && name.Contains("floor_2x2x2") &&
                                tCollider.transform.parent.parent.localPosition == new Vector3(-1.4468f, 0.417f, -7.03f))
                                tCollider.transform.parent.parent.localPosition = tCollider.transform.parent.parent.localPosition + new Vector3(0f, 0, 0.1f);
                            // Ordinal Contains on the lowercased path finds corridor wall pieces
                            // of type _6 and _2. Outside VS_01 and shadow pieces, each gets a low
                            // block-graph cube along its base.
                            if (name.Contains("servicecorridor_wall_6",
                                    StringComparison.Ordinal) || name.Contains("servicecorridor_wall_2",
                                    StringComparison.Ordinal))
                            {
                                // Excluded paths neither count nor get a cube.
                                if (!name.Contains("geo_64x64_service_floodways_vs_01") &&
                                    !name.Contains("shadow"))
                                {
                                    // Incremented before the tilt test, so tilted walls also use
                                    // up a number.
                                    fdwasherecounter++;
                                    // Unity reports eulerAngles in 0–360, so the absolute value
                                    // changes nothing. A grandparent tilt of -1 reads as 359 and
                                    // is also skipped. continue skips every remaining rule for
                                    // this collider, including the final layer change.
                                    if (Mathf.Abs(tCollider.transform.parent.parent.eulerAngles.x) > 5f)
                                        continue;
                                    // The cube is parented to the wall collider, so its local
                                    // scale is relative to the wall's scale.
                                    var cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
                                    cube.transform.localPosition = Vector3.zero;
                                    cube.transform.parent = tCollider.transform;
                                    cube.transform.localPosition = Vector3.zero;
                                    // Starts at the centre of the wall renderer's world bounds.
                                    // This assumes the collider's object has a MeshRenderer.
                                    cube.transform.position = tCollider.GetComponent<MeshRenderer>().bounds.center;
                                    // Centre y + 0.7 - extents.y puts the cube's centre 0.7 above
                                    // the bottom of the bounds. Bounds centred at y 2.5 with
                                    // extent 2.5 give a cube at y 0.7.
                                    cube.transform.position +=
                                        new Vector3(0, 0.7f - tCollider.GetComponent<MeshRenderer>().bounds.extents.y,
                                            0);
                                    cube.transform.localEulerAngles = Vector3.zero;
                                    // The local y scale is the bounds' vertical extent, and the
                                    // cube is 0.4 thick in local x.
                                    cube.transform.localScale = new Vector3(0.4f,
                                        tCollider.GetComponent<MeshRenderer>().bounds.extents.y, 1f);
                                    cube.gameObject.layer = LayerManager.LAYER_NOCOLLISION_BLOCKGRAPH;
                                    // The counter suffix makes each name unique, and CargoFix's
                                    // Contains still matches it.
                                    cube.name = $"fd_was_here_lol_{fdwasherecounter}";
                                    deletelist.Add(cube);
                                }
                            }
                            if (name.Contains("mining_refinery_jg_01") && name.Contains("electronics_kit_cableconnector"))
                                enablecolloff = false;
                            if (name.Contains("geo_64x64_tech_lab_hub_ha_", StringComparison.Ordinal) && name.Contains("electronics_kit_cableconnector"))
                                enablecolloff = false;
                            if (name.Contains("mining_refinery_jg_01") && name.Contains("marker (27)"))
                                enablecolloff = false;
                            if (name.Contains("mining_refinery_jg_01") && name.Contains("storageceilingbend_rock_8x4"))
                            {
                                tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                                enablecolloff = false;
                            }
                            if (name.Contains("geo_64x64_mining_hsu_exit_02") && name.Contains("cableconnector"))
                                enablecolloff = false;
                            if (name.Contains("geo_64x64_service_floodways_ha_01") && name.Contains("area a") && name.Contains("servicewalkway_tile_a") && tCollider.transform.parent.localPosition == new Vector3(17f, 0.122f, -13.85f))
                                tCollider.transform.localScale = tCollider.transform.localScale + new Vector3(0.3f, 0.0f, 0.0f);
                            if (name.Contains("geo_64x64_service_floodways_hub_sf_01_r8d1"))
                            {
                                if (name.Contains("marker (517)") || name.Contains("marker (314)") || name.Contains("marker (348)"))
                                    enablecolloff = false;
                            }
                            if (name.Contains("lab_large_l_2200x2200x800_v08") && name.Contains("watercube"))
                                tCollider.transform.localPosition = tCollider.transform.localPosition + new Vector3(0, 0.1f, 0);
                            if (name.Contains("storage_submarker_vehicle_600x400x600_ha_01"))
                                enablecolloff = true;
                            if (name.Contains("storage_room_large_t_4000x2000_ha_04") && name.Contains("storagepillar_conc_1x1x6"))
                                enablecolloff = true;
                            if (name.Contains("geo_64x64_mining_refinery_ha_03") && name.Contains("area c") && name.Contains("direct2xpipe_b") && tCollider.transform.parent.parent.localPosition == new Vector3(43.93f, 8.85f, 9.99f))
                                tCollider.transform.parent.parent.localScale += new Vector3(-0.06f, 0, 0);
                            if (name.Contains("geo_64x64_mining_reactor_open") && name.Contains("g_reactor_hexagon_plate"))
                                tCollider.transform.localScale = new Vector3(1.03f, 1, 1.03f);
                            if (name.Contains("storage_open_2500x2000x800_d_gh"))
                                enablecolloff = false;
                            if (name.Contains("geo_64x64_mining_hsu_exit_03") && name.Contains("pipe") && tCollider.transform.localPosition.y > 6.2f)
                            {
                                tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                                enablecolloff = false;
                            }
                            if (name.Contains("geo_64x64_mining_hsu_exit_02") && name.Contains("prop_generic_catwalk_platform") && tCollider.transform.parent.parent.localPosition.z > -7 && tCollider.transform.parent.parent.localPosition.x < -19 && (tCollider.transform.parent.parent.name != "GameObject"))
                                tCollider.transform.parent.parent.localScale += new Vector3(0.2f, 0f, 0f);
                            if (name.Contains("geo_64x64_service_floodways_hub_sf_01_r8d1") && name.Contains("servicewalkway_tile_a") && tCollider.transform.parent.localPosition == new Vector3(-18.55f, -20.398f, 20.06f))
                                enablecolloff = true;
                            if (name.Contains("geo_64x64_tech_lab_ha_0") && name.Contains("pipe"))
                            {
                                tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                                enablecolloff = false;
                            }
                            if (name.Contains("geo_64x64_tech_lab_ha_05") && name.Contains("duct"))
                            {
                                tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                                enablecolloff = false;
                            }
                            if (name.Contains("geo_64x64_mining_dig_site_ha_02") && name.Contains("buildingpart_storagewall_rock_4x6_a") && tCollider.transform.parent.parent.localPosition == new Vector3(-24.279f, -1.46f, 24.361f))
                            {
                                tCollider.transform.gameObject.layer = LAYER_DEFAULT;
                                enablecolloff = false;
                            }
                            if (name.Contains("geo_64x64_mining_dig_site_hub_ha_01") && name.Contains("cableconnector"))
                                enablecolloff = false;
                            if (name.Contains("geo_64x64_mining_refinery_ha_04") && name.Contains("area a") && name.Contains("marker (7)"))
                                enablecolloff = false;
                            if (name.Contains("geo_64x64_mining_refinery_dead_end_ha_01") && name.Contains("cableconnector"))
                                enablecolloff = false;
                            // In the desert dune camp, middle cliff cylinders on the no-graph
                            // layer go to default, and two cliff pieces at exact positions are
                            // marked.
                            if (name.Contains("dimension_desert_dune_camp_03"))
                            {
                                if (name.Contains("cliff_cylinder_mid_01") && tCollider.gameObject.layer == LAYER_DEFAULT_NOGRAPH)
                                    tCollider.gameObject.layer = LAYER_DEFAULT;
                                if (name.Contains("cliff_cylinder_mid_01") && tCollider.transform.parent.parent.localPosition == new Vector3(61.9f, 33.5f, 282.6f))
                                    enablecolloff = true;
                                if (name.Contains("cliff_wall_m") && tCollider.transform.parent.parent.localPosition == new Vector3(54.11f, 23.45f, 260.27f))
                                    enablecolloff = true;
                            }
                            if (name.Contains("datacenter_medium_i_1600x1600x800_ha_02") && name.Contains("floorplate"))
                            {
                                tCollider.transform.parent.localPosition = tCollider.transform.parent.localPosition + new Vector3(0f, 0f, 0.2f);
                                tCollider.transform.parent.localScale = tCollider.transform.parent.localScale + new Vector3(0f, 0.2f, 0f);
                            }
                            if (name.Contains("server_data_balls"))
                                enablecolloff = true;
                            if (name.Contains("datacenter_medium_i_1600x1600x800_ha_07") && name.Contains("pillar"))
                                enablecolloff = true;
                            if (name.Contains("geo_64x64_service_floodways_vs_01") && name.Contains("pillar") && tCollider.transform.parent.localPosition ==
                                new Vector3(-21.219f, -3.63f, 43.41f))
                                tCollider.transform.localScale = tCollider.transform.localScale + new Vector3(0.3f, 0f, 0f);
                            if (name.Contains("geo_64x64_lab_reactor_ha_01") && name.Contains("reactor_hexagon_plate") && tCollider.transform.parent.parent.localPosition == new Vector3(8.08f, -2.03f, 24.05f))
                                tCollider.transform.parent.parent.gameObject.active = false;
                            if (name.Contains("gardens_concrete_wall_400x50x400_v02"))
                                enablecolloff = false;
                            if (name.Contains("geo_64x64_tech_lab_ha_06") && name.Contains("area a") && tCollider.transform.parent.parent.localPosition.y < -3.5f && name.Contains("solidoutercorner"))
                            {
                                GameObject w2 = GameObject.CreatePrimitive(PrimitiveType.Cube);
                                w2.transform.localPosition = Vector3.zero;
                                w2.transform.parent = tCollider.transform.parent.parent;
                                w2.transform.localPosition = new Vector3(0f, 0.3f, 1.1f);
                                w2.transform.localScale = new Vector3(1.3f, 1f, 2.3f);
                                w2.gameObject.layer = LayerManager.LAYER_NOCOLLISION_BLOCKGRAPH;
                                w2.name = "fd_was_here_lol";
                                deletelist.Add(w2);
                            }
                            if (name.Contains("gate_4x4_cap_wall_datacenter_01") && name.Contains("datacenter_beam_a_straight"))
                                enablecolloff = true;
                            // Capsule colliders in this duct tile are reset to unit scale with
                            // radius 0.125 and height 1.1. This assumes the collider's object
                            // carries a CapsuleCollider.
                            if (name.Contains("generic_duct_e_2m_tile_001") && name.Contains("capsulecollider"))
                            {
                                tCollider.transform.localScale = Vector3.one;
                                tCollider.GetComponent<CapsuleCollider>().radius = 0.125f;
                                tCollider.GetComponent<CapsuleCollider>().height = 1.1f;
                            }
                            if (name.Contains("geo_64x64_mining_hsu_exit_r8e1") && name.Contains("cableconnector"))
                                enablecolloff = false;
                            if (name.Contains("geo_64x64_mining_hsu_exit_r8e1") && name.Contains("invwalls") && name.Contains("cube (1)"))
                                tCollider.transform.localScale += new Vector3(0f, 0f, 0.6f);
                            if (name.Contains("geo_64x64_mining_hsu_exit_03") && name.Contains("pipe") && tCollider.transform.parent.parent.localPosition.y == 0.27f)
                                enablecolloff = true;
                            if (name.Contains("lab_large_l_2200x2200x800_v01") && name.Contains("lab_floor_4x4_a") && tCollider.transform.parent.localPosition == new Vector3(7.826f, 0.993f, 9.925f))
                                tCollider.transform.parent.localPosition += new Vector3(0f, 0f, 0.05f);
                            if (name.Contains("lab_medium_open_1200x1200x800") && name.Contains("cableconnector"))
                                enablecolloff = false;
                            if (name.Contains("datacenter_medium_long_1600x3800x800_ha_08") && name.Contains("cube"))
                                enablecolloff = false;
                            if (name.Contains("hub_sf_01_r69b4"))
                                enablecolloff = false;
                            if (name.Contains("mining_dig_site_submarker_240x240x300_ha_15"))
                                enablecolloff = false;
                            if (name.Contains("geo_64x64_service_gardens_jg_02") && name.Contains("area a"))
                                enablecolloff = false;
                            if (name.Contains("geo_64x64_service_gardens_jg_01") && name.Contains("area c"))
                                enablecolloff = false;
                            // A decal collider on a renderer's object was lowered in the renderer pass.
                            if (name.Contains("geo_64x64_tech_lab_hub_sf_02") && name.Contains("blooddecal_02 (5)") && tCollider.GetComponent<MeshRenderer>() == null)
                                tCollider.transform.localPosition += new Vector3(0f, -0.2f, 0f);
                            if (name.Contains("geo_32x32_elevator_shaft_mining_03") && name.Contains("storagewall_conc_4x6_a") && tCollider.transform.parent.localPosition == new Vector3(5.359f, 0f, -1.83f))
                                tCollider.transform.parent.localScale += new Vector3(0.1f, 0f, 0f);
                            if (name.Contains("geo_64x64_service_gardens_sf_01"))
                                enablecolloff = false;
                            // Trolley colliders are disabled, not re-layered.
                            if (name.Contains("c_hsu_small_trolley"))
                                tCollider.enabled = false;
                            // This is the last override. Anything inside a plug segment (infront,
                            // behind or crossing) is excluded unless it is a concrete barrier
                            // cube, whatever the earlier rules decided.
                            if (name.Contains("infront") || name.Contains("behind") ||
                                name.Contains("crossing"))
                            {
                                if (!name.Contains("barrier_concrete_cube"))
                                    enablecolloff = false;
                            }
                            // The flag only acts on colliders still on LAYER_DEFAULT, so a
                            // collider that an earlier rule moved to another layer is left there.
                            if (enablecolloff == true)
                                if (tCollider.gameObject.layer == LAYER_DEFAULT)
                                {
                                    // Moving the collider to the block-graph layer keeps it solid
                                    // while making it count for graph blocking.
                                    tCollider.gameObject.layer = LAYER_DEFAULT_BLOCKGRAPH;
                                    // The suffix makes the check at the top of this pass skip the
                                    // collider.
                                    tCollider.name = $"{tCollider.name}_prop_bcgf_blockgraph";
                                }
                        }
                    }
                }

                // Cleanup pass. Each eligible tile's geomorph is probed for colliders that reach
                // past its edges, and those colliders and their renderers are destroyed.
                var objDeleted = 0;
                // Static dimensions are never cleaned.
                foreach (var dimension in Builder.CurrentFloor.m_dimensions)
                    if (!dimension.DimensionData.IsStaticDimension)
                        foreach (var tile in dimension.Tiles)
                        {
                            // The switch is checked inside the loop. When it is off, the method
                            // returns at the first eligible tile and the count log below is not
                            // written. With no non-static dimension, this message is not logged
                            // either.
                            if (!Plugin._cleanUp.Value)
                            {
                                L?.LogInfo("decorative object cleanup skipped as per config file");
                                return;
                            }

                            var meshes = new List<GameObject>();
                            // Tiles without a geomorph root are skipped. The names below exempt
                            // specific geomorphs from cleanup, compared case-insensitively.
                            if (tile.m_geoRoot == null) continue;
                            var geo = tile.m_geoRoot;
                            if (geo.transform.name.ToLower().Contains("geo_64x64_tech_data_center_hub_jg_02")) continue;
                            if (geo.transform.name.ToLower().Contains("geo_64x64_mining_dig_site_t_dak")) continue;
                            if (geo.transform.name.ToLower().Contains("geo_64x64_service_floodways_reactor_ds_02")) continue;
                            if (geo.transform.name.ToLower().Contains("abberation_exit_tile")) continue;
                            if (geo.transform.name.ToLower().Contains("geo_64x64_service_floodways_hub_sf_01")) continue;
                            if (geo.transform.name.ToLower().Contains("geo_64x64_service_floodways_vs_02_controlroom")) continue;
                            if (geo.transform.name.ToLower().Contains("floodways_x_tile_3")) continue;
                            if (geo.transform.name.ToLower().Contains("geo_64x64_mining_dig_site_ha_03")) continue;
                            if (geo.transform.name.ToLower().Contains("geo_64x64_service_floodways_vs_03_controlroom")) continue;
                            if (geo.transform.name.ToLower().Contains("geo_64x64_service_gardens_jg_01")) continue;
                            if (geo.transform.name.ToLower().Contains("geo_64x64_service_gardens_i_01")) continue;
                            if (geo.transform.name.ToLower().Contains("geo_64x64_mining_node_transition_r8a2_01")) continue;
                            if (geo.transform.name.ToLower().Contains("geo_64x64_tech_lab_hub_lf_01")) continue;
                            // Oversized geomorphs with a size override transform are also exempt,
                            // since their content extends past one cell by design.
                            if (geo.GetComponent<AIG_GeomorphNodeVolume>().m_sizeOverrideTransform != null) continue;

                            // The geomorph is moved 2000 units down in local space so that the
                            // probe boxes, which are centred on its new position, only catch this
                            // geomorph and not its neighbours.
                            var gPos = geo.gameObject.transform.localPosition;
                            geo.gameObject.transform.localPosition =
                                new Vector3(0, -2000, 0);
                            // The object is activated so that its colliders can be found by the
                            // physics query.
                            geo.gameObject.active = true;
                            // SyncTransforms pushes the moved transform to the physics scene,
                            // which the overlap queries need to see the new position.
                            Physics.SyncTransforms();

                            // Four boxes sit 50 units from the centre. The left box covers x from
                            // -66 to -34, y ±200 and z ±32. A 64-unit geomorph spans ±32, so only
                            // colliders reaching more than 2 units past an edge are caught.
                            var collidersl = Physics.OverlapBox(new Vector3(geo.transform.position.x - 50,
                                geo.transform.position.y, geo.transform.position.z),
                                new Vector3(16, 200, 32));
                            if (collidersl.Length != 0)
                                foreach (var collider in collidersl)
                                    meshes.Add(collider.gameObject);

                            var collidersr = Physics.OverlapBox(new Vector3(geo.transform.position.x + 50,
                                geo.transform.position.y, geo.transform.position.z),
                                new Vector3(16, 200, 32));
                            if (collidersr.Length != 0)
                                foreach (var collider in collidersr)
                                    meshes.Add(collider.gameObject);

                            var collidersf = Physics.OverlapBox(new Vector3(geo.transform.position.x,
                                geo.transform.position.y, geo.transform.position.z - 50),
                                new Vector3(32, 200, 16));
                            if (collidersf.Length != 0)
                                foreach (var collider in collidersf)
                                    meshes.Add(collider.gameObject);

                            var collidersb = Physics.OverlapBox(new Vector3(geo.transform.position.x,
                                geo.transform.position.y, geo.transform.position.z + 50),
                                new Vector3(32, 200, 16));
                            // Elevator geomorphs skip the back box. The non-short-circuit &
                            // evaluates both sides.
                            if (collidersb.Length != 0 & !geo.name.Contains("elevator"))
                                foreach (var collider in collidersb)
                                    meshes.Add(collider.gameObject);

                            // The original position is restored and physics synced again, so later
                            // queries see the geomorph in place.
                            geo.transform.localPosition = gPos;
                            Physics.SyncTransforms();

                            // A collider that overlaps two boxes appears twice in the list and is
                            // handled twice.
                            for (var i = 0; i < meshes.Count; i++)
                            {
                                var col = meshes[i];
                                // The path keeps the original case for the Contains tests without
                                // ToLower.
                                var path = string.Join("/", (from t in col.transform.GetComponentsInParent<Transform>() select t.name).Reverse().ToArray());
                                // Plug segments, interaction objects, map revealers, gates, doors
                                // and one floodways piece are kept.
                                if (!path.ToLower().Contains("infront") && !path.ToLower().Contains("behind") &&
                                    !path.ToLower().Contains("crossing") &&
                                    !(col.name.Contains("Interaction") | path.Contains("MapLookatRevealer") |
                                      col.name.Contains("Gate") | path.Contains("Door")) &&
                                    !col.name.Contains("Floodways_L_2000x2000x1000_V05"))
                                {
                                    // The renderer removed is the first one under the collider's
                                    // parent, which may be a sibling of the collider. With no
                                    // renderer, nothing is destroyed.
                                    var mesh = col.transform.parent.GetComponentInChildren<MeshRenderer>();
                                    if (mesh == null) continue;

                                    // The renderer is taken out of any area cull bucket that lists
                                    // it before it is destroyed.
                                    foreach (var areaa in geo.m_areas)
                                        if (areaa.CullBucket != null && areaa.CullBucket.Renderers.Contains(mesh))
                                            areaa.CullBucket.Renderers.Remove(mesh);

                                    // Unity's Destroy is deferred to the end of the frame, so both
                                    // objects still exist for the rest of this loop.
                                    if (col.gameObject != null) Destroy(col.gameObject);
                                    if (mesh.gameObject != null) Destroy(mesh.gameObject);
                                    // Counts loop passes that reach destruction, so an object
                                    // found by two boxes counts twice.
                                    objDeleted++;
                                }
                            }
                        }

                // The total across all tiles of all non-static dimensions.
                L?.LogInfo($"destroyed {objDeleted} oob objects");
            }

            /// <summary>
            /// Prefix on plug spawning, done once per build through plugsdone. For each non-arena,
            /// non-static dimension, it first gives oversized geomorphs every free grid cell their
            /// children cover. It then gives every tile its four free orthogonal neighbour cells.
            /// Exceptions from AddCell are swallowed.
            /// </summary>
            [HarmonyPatch(typeof(LG_BuildPlugBaseJob), "SpawnPlug")]
            [HarmonyPrefix]
            private static void FixCells(LG_BuildPlugBaseJob __instance)
            {
                // SpawnPlug runs repeatedly during a build, so only the first call does the
                // padding.
                if (plugsdone == true)
                    return;
                plugsdone = true;
                // The known-cell list is rebuilt for each dimension.
                foreach (var dimension in Builder.CurrentFloor.m_dimensions)
                {
                    // Stores (x, z) of cells already claimed, to avoid adding one twice in the
                    // first pass.
                    var list = new List<Vector2>();
                    // Arena and static dimensions are left unchanged.
                    if (dimension.IsArenaDimension == false && dimension.DimensionData.IsStaticDimension == false)
                    {
                        foreach (var tile in dimension.Tiles)
                        {
                            if (tile != null && tile.m_geoRoot != null && tile.m_cells != null && tile.m_cells.Count > 0)
                            {
                                // Each valid tile's first cell is recorded before its children are
                                // mapped.
                                list.Add(new Vector2(tile.m_cells[0].x, tile.m_cells[0].z));
                                // Only geomorphs with a size override transform reach past their
                                // own cell.
                                if (tile.m_geoRoot.GetComponent<AIG_GeomorphNodeVolume>().m_sizeOverrideTransform != null)
                                {
                                    foreach (var child in tile.m_geoRoot.GetComponentsInChildren<Transform>())
                                    {
                                        // The grid is centred on the origin. With m_sizeX = 10,
                                        // halfSize is 320, and a child at world x -300 maps to 20
                                        // / 64 ≈ 0.31, which rounds to cell 0. A child at x 100
                                        // maps to 420 / 64 ≈ 6.56, which rounds to 7. m_sizeX is
                                        // also used for the z range.
                                        var halfSize = dimension.Grid.m_sizeX * 64 * 0.5f;
                                        var gridPosition = new Vector3(halfSize, 0f, halfSize) + child.position;
                                        // Children that fall outside 0..m_sizeX-1 on either axis
                                        // are ignored.
                                        if (Mathf.RoundToInt(gridPosition.x / 64f) <= dimension.Grid.m_sizeX - 1 &&
                                            Mathf.RoundToInt(gridPosition.z / 64f) <= dimension.Grid.m_sizeX - 1 &&
                                            Mathf.RoundToInt(gridPosition.x / 64f) >= 0 &&
                                            Mathf.RoundToInt(gridPosition.z / 64f) >= 0)
                                        {
                                            // Every child transform is tested, so large geomorphs
                                            // trigger many lookups of the same cell. The list and
                                            // the grouping test keep that from adding duplicates.
                                            var cellPosition = new LevelGeneration.Core.LG_GridPosition(
                                                Mathf.RoundToInt(gridPosition.x / 64f), Mathf.RoundToInt(gridPosition.z / 64f));
                                            // Exceptions from the lookup or AddCell are caught and
                                            // ignored for this child.
                                            try
                                            {
                                                var isNew = true;
                                                var cell = dimension.Grid.GetCell(cellPosition);
                                                if (cell == null) continue;
                                                // Cells that already belong to a grouping are left
                                                // to their owner.
                                                if (cell.m_grouping != null) continue;
                                                // A linear scan over the cells recorded so far.
                                                foreach (var known in list)
                                                {
                                                    if (known.x == cell.x && known.y == cell.z)
                                                        isNew = false;
                                                }
                                                // continue inside try moves on to the next child.
                                                if (!isNew) continue;
                                                tile.AddCell(cell);
                                                list.Add(new Vector2(cell.x, cell.z));
                                                L?.LogInfo($"added a cell at {cell.x} {cell.z} to {tile.m_geoRoot.name}");
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The second pass runs after every oversized geomorph has claimed its
                        // cells, so those claims take priority over neighbour padding.
                        foreach (var tile in dimension.Tiles)
                        {
                            if (tile != null && tile.m_geoRoot != null && tile.m_cells != null && tile.m_cells.Count > 0)
                            {
                                var _x = tile.m_cells[0].x;
                                var _z = tile.m_cells[0].z;
                                // These are the left, right, back and front neighbours of the
                                // tile's first cell, and each is added only when it exists and has
                                // no grouping.
                                var cell1 = dimension.Grid.GetCell(_x - 1, _z);
                                var cell2 = dimension.Grid.GetCell(_x + 1, _z);
                                var cell3 = dimension.Grid.GetCell(_x, _z - 1);
                                var cell4 = dimension.Grid.GetCell(_x, _z + 1);
                                // Each AddCell is wrapped separately, so one failure does not stop
                                // the other three.
                                if (cell1 != null && cell1.m_grouping == null)
                                    try
                                    {
                                        tile.AddCell(cell1);
                                    }
                                    catch
                                    {
                                    }

                                if (cell2 != null && cell2.m_grouping == null)
                                    try
                                    {
                                        tile.AddCell(cell2);
                                    }
                                    catch
                                    {
                                    }

                                if (cell3 != null && cell3.m_grouping == null)
                                    try
                                    {
                                        tile.AddCell(cell3);
                                    }
                                    catch
                                    {
                                    }

                                if (cell4 != null && cell4.m_grouping == null)
                                    try
                                    {
                                        tile.AddCell(cell4);
                                    }
                                    catch
                                    {
                                    }
                            }
                        }

                        // Logged once for each dimension that was padded.
                        L?.LogInfo(
                            $"padded geomorphs in dim {dimension.DimensionIndex} with buffer cells (if skirting the void)");
                    }
                }
            }
        }
    }
}
