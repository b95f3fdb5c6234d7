// The start: it does the host's part and no more. It loads the plugin as the mod loader does, then plays
// the game's part on one small level built through the stand-ins in stubs/, calling the game methods that
// the plugin patches in the game's order. The plugin's log goes to standard output.
using System;
using System.Linq;
using AIGraph;
using AssetShards;
using BorkenCellGeoFix;
using ChainedPuzzles;
using Decals;
using Enemies;
using GTFO.API;
using LevelGeneration;
using Player;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Experimental.AI;

var plugin = new Plugin();
plugin.Load();

// The level: one floor with one procedural dimension of one 64 m tile in the middle of a 3 x 3 grid.
var floor = Builder.CurrentFloor = new GameObject("Floor").AddComponent<LG_Floor>();
var dimension = new LG_Dimension { Grid = new LG_Grid(3) };
floor.m_dimensions.Add(dimension);
var zone = new LG_Zone();
floor.allZones.Add(zone);
var geomorph = new GameObject("geo_64x64_mining_dig_site_HA_01").AddComponent<LG_Geomorph>();
geomorph.transform.parent = floor.transform;
geomorph.m_zone = zone;
geomorph.gameObject.AddComponent<AIG_GeomorphNodeVolume>();
var nodeVolume = geomorph.gameObject.AddComponent<AIG_VoxelNodeVolume>();
var area = new GameObject("Area A").AddComponent<LG_Area>();
area.transform.parent = geomorph.transform;
area.m_courseNode = new AIG_CourseNode { m_area = area, m_zone = zone, m_cullNode = new LG_CullNode() };
area.CullBucket = new LG_CullBucket();
geomorph.m_areas.Add(area);
zone.m_areas.Add(area);
var tile = new LG_Tile { m_geoRoot = geomorph };
tile.AddCell(dimension.Grid.GetCell(1, 1));
dimension.Tiles.Add(tile);
var pillar = new GameObject("Pillar").AddComponent<LG_Pillar>();
pillar.transform.parent = area.transform;
new GameObject("c_pillar").AddComponent<BoxCollider>().transform.parent = pillar.transform;
new GameObject("Ladder").AddComponent<LG_Ladder>().transform.parent = area.transform;
var node = new GameObject("Ladder Node").AddComponent<AIG_SpecialTraversalNode>();
node.transform.parent = area.transform;
new GameObject("infested_blood_decal").AddComponent<Decal>().transform.parent = area.transform;
var crate = new GameObject("prop_crate").AddComponent<BoxCollider>();
crate.transform.parent = area.transform;
var ground = new GameObject("Area_Mesh_F_Ground").AddComponent<BoxCollider>();
ground.transform.parent = area.transform;

// Past the tile's west edge: a rock, culled with the area, and a door.
var props = new GameObject("Props");
props.transform.parent = geomorph.transform;
var rock = new GameObject("prop_rock");
rock.transform.parent = props.transform;
rock.transform.localPosition = new Vector3(-40f, 0f, 0f);
rock.AddComponent<BoxCollider>();
area.CullBucket.Renderers.Add(rock.AddComponent<MeshRenderer>());
var door = new GameObject("Door_01");
door.transform.parent = geomorph.transform;
door.transform.localPosition = new Vector3(-40f, 0f, 10f);
door.AddComponent<BoxCollider>();

// The elevator's cargo cage, holding an item, and a bioscan whose zone ring is a pentagon.
var cage = new GameObject("ElevatorCargoCage").AddComponent<ElevatorCargoCage>();
cage.transform.position = new Vector3(3f, 0f, -20f);
var item = new GameObject("Item").AddComponent<ItemCuller>();
item.transform.parent = cage.transform;
var bioscan = new GameObject("Bioscan").AddComponent<CP_Bioscan_Graphics>();
bioscan.transform.parent = area.transform;
var ring = new GameObject("Zone_Ring").AddComponent<MeshRenderer>();
ring.transform.parent = bioscan.transform;
ring.material.name = "Bioscan_Pentagon";

// A tall geomorph whose node volume stands over two floors, at 10 m and 20 m, and over nothing at x 3.
var tall = new GameObject("geo_64x64_example_tall").AddComponent<LG_Geomorph>();
tall.transform.parent = floor.transform;
tall.gameObject.AddComponent<AIG_GeomorphNodeVolume>().m_sizeOverrideTransform = tall.transform;
var tallVolume = tall.gameObject.AddComponent<AIG_VoxelNodeVolume>();
(tallVolume.m_maxY, tallVolume.m_countX, tallVolume.m_countZ) = (40f, 4, 2);
var walkable = new NavMeshQuery(new Bounds(new Vector3(1f, 10f, 1f), new Vector3(2f, 0f, 2f)),
    new Bounds(new Vector3(2.5f, 20f, 1f), new Vector3(1f, 0f, 2f)));

// The loaded mining complex, with one prefab that the floor setup edits.
AssetShardManager.s_loadedManifests["Complex_Mining"] = new UnityEngine.Object { name = "Complex_Mining" };
var refinery = new GameObject("geo_64x64_mining_refinery_JG_02");
AssetShardManager.s_loadedAssetsLookup[
    "ASSETS/ASSETPREFABS/COMPLEX/MINING/GEOMORPHS/REFINERY/GEO_64X64_MINING_REFINERY_JG_02.PREFAB"] = refinery;
var marker = new GameObject("LG_PrefabSpawner_env_refinery_marker_ground_large_shallow_01 (63)")
    .AddComponent<LG_PrefabSpawner>();
marker.transform.parent = refinery.transform;

// The loaded tech complex, with a plug prefab that the floor setup gives a helper ladder.
AssetShardManager.s_loadedManifests["Complex_Tech"] = new UnityEngine.Object { name = "Complex_Tech" };
var plug = new GameObject("env_plug_8mheight_elev3m_tech_02");
AssetShardManager.s_loadedAssetsLookup["ASSETS/ASSETPREFABS/COMPLEX/TECH/PLUGS/ENV_PLUG_8MHEIGHT_ELEV3M_TECH_02.PREFAB"] = plug;
new GameObject("infront").transform.parent = plug.transform;

// The game builds the level.
new LG_LoadComplexDataSetResourcesJob().Build();
new LG_SetupFloor().Build();
var navMesh = new NavMeshData();
NavMeshBuilder.UpdateNavMeshDataAsync(navMesh, new NavMeshBuildSettings(), new(), new Bounds());
new LG_BuildPlugBaseJob().SpawnPlug();
plug.transform.parent = area.transform;
pillar.OnBuild();
foreach (var each in floor.GetComponentsInChildren<LG_Ladder>())
    each.OnBuild();
Console.WriteLine($"refinery marker scale: {marker.transform.localScale}");
var built = navMesh.lastBuildSettings;
Console.WriteLine($"navmesh built with agent radius {built.agentRadius}, climb {built.agentClimb}, slope " +
                  $"{built.agentSlope}, voxel size {built.voxelSize}, tile size {built.tileSize}");
foreach (var each in dimension.Tiles)
    Console.WriteLine($"{each.m_geoRoot.name} holds cells {string.Join(" ", each.m_cells.Select(c => $"({c.x}, {c.z})"))}");
Console.WriteLine($"pillar collider on the block-graph layer: " +
                  $"{pillar.GetComponentInChildren<Collider>().gameObject.layer == LayerManager.LAYER_DEFAULT_BLOCKGRAPH}");
new LG_LateGeomorphScanJob { m_nodeVolume = nodeVolume }.Build();
foreach (var (batch, jobs) in LG_Factory.s_injectedJobs)
    Console.WriteLine($"queued in {batch}: {string.Join(", ", jobs.Select(j => j.GetType().Name))}");
Console.WriteLine($"graph blocker: layer {crate.gameObject.layer}, name {crate.name}");
Console.WriteLine($"past the tile's edge: rock destroyed {rock == null}, door kept {door != null}, " +
                  $"rock left the cull bucket {area.CullBucket.Renderers.Count == 0}");
var jobData = new LG_BuildNodeVolumeJobData
{
    vnv = tallVolume, nmQuerys = new[] { walkable }, nodeDatas = new NavMeshLocation[8 * 12],
    nodeCounts = new byte[8], nodeLinks = new float[8 * 12 * 4]
};
new LG_BuildNodeCluster().ConvertData(ref jobData);
Console.WriteLine($"node counts per column: {string.Join(" ", jobData.nodeCounts)}");
foreach (var column in new[] { 0, 2 })
    Console.WriteLine($"links of column {column}'s node at {jobData.nodeDatas[column * 12].position.y} m: " +
                      string.Join(" ", jobData.nodeLinks[(column * 48)..(column * 48 + 4)]
                          .Select(l => l == float.MinValue ? "none" : $"{l} m")));

// The expedition starts.
EventAPI.InvokeExpeditionStarted();
Console.WriteLine($"item culled with Area A: {item.m_node == area.m_courseNode.m_cullNode}, at {item.m_position}");
foreach (var helper in floor.GetComponentsInChildren<Transform>(true))
    if (helper.name.StartsWith("fd_was_here_lol") || helper.name == "bcgf_destroy_me")
        Console.WriteLine($"helper {helper.name} under {helper.parent.name} active: {helper.gameObject.active}");

// One enemy chases a player 30 m away, and a pouncer dashes at a player two course nodes away.
Clock.Time = 100f;
var enemy = new EnemyAI();
enemy.Target = new AgentTarget { m_agent = new PlayerAgent { Position = new Vector3(0f, 0f, 30f), CourseNode = area.m_courseNode } };
enemy.m_enemyAgent.CourseNode = area.m_courseNode;
enemy.m_behaviour.AddState(EB_States.InCombat_MoveToTarget, new EB_InCombat_MoveToTarget { m_ai = enemy });
enemy.m_behaviour.ChangeState(EB_States.InCombat_MoveToTarget);
enemy.m_behaviour.m_currentState.UpdateBehaviour();
Console.WriteLine($"chaser: goal {enemy.NavmeshAgentGoal}, timer {enemy.m_behaviourData.m_mov_Timer} s, " +
                  $"state {enemy.m_behaviour.m_currentState.GetType().Name}");
var pouncer = new EnemyAI();
pouncer.m_behaviour.AddState(EB_States.IdleOutCombat, new EB_StateBase { m_ai = pouncer });
pouncer.m_behaviour.AddState(EB_States.InCombat_MoveToTarget, new EB_InCombat_MoveToTarget { m_ai = pouncer });
pouncer.m_behaviour.ChangeState(EB_States.IdleOutCombat);
pouncer.m_courseNavigation.m_lastTargetNodeDistance = 2;
pouncer.m_behaviour.ChangeState(new EB_Dash_Pouncer { m_ai = pouncer, m_machine = pouncer.m_behaviour });
Console.WriteLine($"pouncer: state after the dash {pouncer.m_behaviour.m_currentState.GetType().Name}");
