// Stand-in for the game's own assemblies (level generation, node graph, enemy AI and the rest that the
// plugin reaches): a plain stand-in, not the game. The game's side (the example, the tests) builds the
// level and the enemies from these types and calls the methods that the plugin patches, in the game's
// order; those methods do only the plain work that the plugin's patches rest on.
using System.Runtime.CompilerServices;
using AIGraph;
using Assets.Scripts.GameData;
using Il2CppSystem.Collections.Generic;
using Player;
using StateMachines;
using UnityEngine;
using UnityEngine.Experimental.AI;

public static class LayerManager
{
    public const int LAYER_DEFAULT = 0;
    public const int LAYER_MOVER_HELPER = 21;
    public const int LAYER_DEFAULT_NOGRAPH = 22;
    public const int LAYER_DEFAULT_BLOCKGRAPH = 23;
    public const int LAYER_NOCOLLISION_BLOCKGRAPH = 24;
    public const int MASK_NODE_LINKING = 1 << LAYER_DEFAULT;
}

namespace Assets.Scripts.GameData
{
    public class DimensionData
    {
        public bool IsStaticDimension;
    }
}

namespace AssetShards
{
    public static class AssetShardManager
    {
        /// <summary>Loaded assets, keyed by their asset path upper-cased.</summary>
        public static readonly Dictionary<string, Object> s_loadedAssetsLookup = new();

        /// <summary>Loaded manifests, keyed by name (Complex_Mining, ...).</summary>
        public static readonly Dictionary<string, Object> s_loadedManifests = new();
    }
}

namespace ChainedPuzzles
{
    public class CP_Bioscan_Graphics : Component
    {
    }
}

namespace Decals
{
    public class Decal : Component
    {
    }
}

namespace Player
{
    public class PlayerAgent
    {
        public Vector3 Position;
        public AIG_CourseNode CourseNode;
    }
}

namespace LevelGeneration.Core
{
    public struct LG_GridPosition
    {
        public int x;
        public int z;

        public LG_GridPosition(int x, int z)
        {
            this.x = x;
            this.z = z;
        }
    }
}

namespace LevelGeneration
{
    public static class Builder
    {
        public static LG_Floor CurrentFloor;
    }

    public static class Clock
    {
        public static float Time;
    }

    public class LG_Floor : Component
    {
        public List<LG_Dimension> m_dimensions = new();
        public List<LG_Zone> allZones = new();
    }

    public class LG_Dimension
    {
        public int DimensionIndex;
        public bool IsArenaDimension;
        public DimensionData DimensionData = new();
        public List<LG_Tile> Tiles = new();
        public LG_Grid Grid;
    }

    public class LG_Zone
    {
        public int m_dimensionIndex;
        public List<LG_Area> m_areas = new();
        public LG_Gate m_sourceGate;
    }

    public class LG_Gate
    {
        public Vector3 m_position;
    }

    public class LG_Geomorph : Component
    {
        public LG_Zone m_zone;
        public List<LG_Area> m_areas = new();
    }

    public class LG_Area : Component
    {
        public AIG_CourseNode m_courseNode;
        public LG_CullBucket CullBucket;
    }

    public class LG_CullBucket
    {
        public List<Renderer> Renderers = new();
    }

    public class LG_CullNode
    {
    }

    public class LG_Tile
    {
        public LG_Geomorph m_geoRoot;
        public List<LG_Cell> m_cells = new();

        /// <summary>The cell joins this tile.</summary>
        public void AddCell(LG_Cell cell)
        {
            m_cells.Add(cell);
            cell.m_grouping = this;
        }
    }

    public class LG_Cell
    {
        public int x;
        public int z;
        public LG_Tile m_grouping;
    }

    /// <summary>A square grid of m_sizeX by m_sizeX cells.</summary>
    public class LG_Grid
    {
        public int m_sizeX;
        private readonly LG_Cell[,] m_cells;

        public LG_Grid(int sizeX)
        {
            m_sizeX = sizeX;
            m_cells = new LG_Cell[sizeX, sizeX];
            for (var x = 0; x < sizeX; x++)
                for (var z = 0; z < sizeX; z++)
                    m_cells[x, z] = new LG_Cell { x = x, z = z };
        }

        public LG_Cell GetCell(Core.LG_GridPosition position) => GetCell(position.x, position.z);

        /// <summary>The cell at x, z, or null outside the grid.</summary>
        public LG_Cell GetCell(int x, int z) =>
            x >= 0 && z >= 0 && x < m_sizeX && z < m_sizeX ? m_cells[x, z] : null;
    }

    public class LG_Plug : Component
    {
    }

    public class LG_PrefabSpawner : Component
    {
        public GameObject m_prefab;
        public bool m_disableCollision;
        public bool m_forceShadowsOff;
    }

    public class LG_AreaAIGraphSource : Component
    {
    }

    public class LG_Ladder : Component
    {
        public Transform m_topFloor;
        public bool m_enemyClimbingOnly;

        /// <summary>Builds the ladder on its own object: its mesh and its collider.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnBuild()
        {
            gameObject.AddComponent<MeshRenderer>();
            gameObject.AddComponent<BoxCollider>();
        }
    }

    public class LG_Pillar : Component
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnBuild()
        {
        }
    }

    public class ElevatorCargoCage : Component
    {
    }

    public class ItemCuller : Component
    {
        public LG_CullNode m_node;
        public Vector3 m_position;

        /// <summary>Keeps the node and the position that the item is culled with.</summary>
        public void MoveToNode(LG_CullNode node, Vector3 position)
        {
            m_node = node;
            m_position = position;
        }
    }

    public class LG_FactoryJob
    {
    }

    public static class LG_Factory
    {
        public enum BatchName
        {
            m_navMeshData_SpecialNodeLinks,
            m_nodeVolumeSet_SpecialNodeLinks
        }

        /// <summary>The injected jobs, queued under their batch for the game's side to run.</summary>
        public static readonly System.Collections.Generic.Dictionary<BatchName, System.Collections.Generic.List<LG_FactoryJob>> s_injectedJobs = new();

        public static void InjectJob(LG_FactoryJob job, BatchName batch)
        {
            if (!s_injectedJobs.ContainsKey(batch))
                s_injectedJobs[batch] = new();
            s_injectedJobs[batch].Add(job);
        }
    }

    public class LG_SpecialNodeFindSourceJob : LG_FactoryJob
    {
        public readonly AIG_SpecialTraversalNode m_node;
        public readonly AIG_VoxelNodeVolume m_nodeVolume;
        public readonly int m_dimensionIndex;

        public LG_SpecialNodeFindSourceJob(AIG_SpecialTraversalNode node, AIG_VoxelNodeVolume nodeVolume,
            int dimensionIndex)
        {
            m_node = node;
            m_nodeVolume = nodeVolume;
            m_dimensionIndex = dimensionIndex;
        }
    }

    public class LG_SpecialNodeLinkIntoVolumeJob : LG_FactoryJob
    {
        public readonly AIG_SpecialTraversalNode m_node;
        public readonly AIG_VoxelNodeVolume m_nodeVolume;

        public LG_SpecialNodeLinkIntoVolumeJob(AIG_SpecialTraversalNode node, AIG_VoxelNodeVolume nodeVolume)
        {
            m_node = node;
            m_nodeVolume = nodeVolume;
        }
    }

    public class LG_LoadComplexDataSetResourcesJob : LG_FactoryJob
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Build()
        {
        }
    }

    public class LG_SetupFloor : LG_FactoryJob
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Build()
        {
        }
    }

    public class LG_BuildPlugBaseJob : LG_FactoryJob
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SpawnPlug()
        {
        }
    }

    public class LG_LateGeomorphScanJob : LG_FactoryJob
    {
        public bool m_specialNodesDone;
        public int m_dimensionIndex;
        public AIG_VoxelNodeVolume m_nodeVolume;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Build()
        {
        }
    }
}

namespace AIGraph
{
    public class AIG_CourseNode
    {
        public LevelGeneration.LG_Area m_area;
        public LevelGeneration.LG_Zone m_zone;
        public LevelGeneration.LG_CullNode m_cullNode;
    }

    public class AIG_GeomorphNodeVolume : Component
    {
        public Transform m_sizeOverrideTransform;
    }

    public class AIG_SpecialTraversalNode : Component
    {
    }

    /// <summary>A geomorph's grid of node columns, m_countX by m_countZ, from m_minY to m_maxY.</summary>
    public class AIG_VoxelNodeVolume : Component
    {
        public float m_minY;
        public float m_maxY;
        public Vector3 m_cornerOffset;
        public int m_countX;
        public int m_countZ;
    }

    /// <summary>One volume's sampling: up to 12 nodes per column, 4 links per node.</summary>
    public struct LG_BuildNodeVolumeJobData
    {
        public AIG_VoxelNodeVolume vnv;
        public NavMeshQuery[] nmQuerys;
        public NavMeshLocation[] nodeDatas;
        public byte[] nodeCounts;
        public float[] nodeLinks;
    }

    public class LG_BuildNodeCluster
    {
        public struct Int2
        {
            public int x;
            public int y;

            public Int2(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ConvertData(ref LG_BuildNodeVolumeJobData jobdata)
        {
        }
    }
}

namespace StateMachines
{
    /// <summary>One enemy's states: the game's side registers them, and one is current.</summary>
    public class StateMachine
    {
        private readonly System.Collections.Generic.Dictionary<Enemies.EB_States, Enemies.EB_StateBase> m_states = new();

        public Enemies.EB_StateBase m_currentState;
        public Enemies.EB_StateBase m_lastState;

        public void AddState(Enemies.EB_States id, Enemies.EB_StateBase state)
        {
            state.m_machine = this;
            m_states[id] = state;
        }

        public Enemies.EB_StateBase GetState(Enemies.EB_States id) => m_states[id];

        public void ChangeState(Enemies.EB_StateBase state)
        {
            m_lastState = m_currentState;
            m_currentState = state;
            state.Enter();
        }

        public void ChangeState(Enemies.EB_States id) => ChangeState(GetState(id));
    }
}

namespace Enemies
{
    public enum EB_States
    {
        IdleOutCombat,
        InCombat_MoveToTarget
    }

    public class EB_StateBase : Il2CppSystem.Object
    {
        public EnemyAI m_ai;
        public StateMachine m_machine;

        public virtual void Enter()
        {
        }

        public virtual void UpdateBehaviour()
        {
        }
    }

    public class EB_InCombat_MoveToTarget : EB_StateBase
    {
        /// <summary>The stock chase: head for the target's navigation position.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void UpdateBehaviour() => m_ai.NavmeshAgentGoal = m_ai.Target.m_navigationPosition;
    }

    public class EB_InCombat_Pouncer_HeldBased : EB_StateBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void UpdateBehaviour()
        {
        }
    }

    public class EB_Dash_Pouncer : EB_StateBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Enter()
        {
        }
    }

    public class EnemyAI
    {
        public EnemyAgent m_enemyAgent = new();
        public EnemyDetection m_detection;
        public StateMachine m_behaviour = new();
        public EnemyBehaviourData m_behaviourData = new();
        public EnemyCourseNavigation m_courseNavigation = new();
        public AgentTarget Target;
        public Vector3 NavmeshAgentGoal;

        public EnemyAI() => m_detection = new EnemyDetection(this);

        public bool IsTargetValid => Target != null;
    }

    public class EnemyAgent
    {
        public EnemyBehaviorData EnemyBehaviorData = new();
        public Vector3 Position;
        public AIG_CourseNode CourseNode;
    }

    public class EnemyBehaviorData
    {
        public bool IsFlyer;
    }

    public class EnemyBehaviourData
    {
        public float m_mov_Timer;
        public bool WantsToFlee;
    }

    public class EnemyCourseNavigation
    {
        public int m_lastTargetNodeDistance;
    }

    public class AgentTarget
    {
        public PlayerAgent m_agent;
        public Vector3 m_position;
        public Vector3 m_navigationPosition;
        public float m_distance;
    }

    public class EnemyDetection
    {
        private readonly EnemyAI m_ai;

        public EnemyDetection(EnemyAI ai) => m_ai = ai;

        /// <summary>Refreshes the target's position and distance from where the agents stand.</summary>
        public void UpdateTargets()
        {
            if (m_ai.Target == null)
                return;
            m_ai.Target.m_position = m_ai.Target.m_navigationPosition = m_ai.Target.m_agent.Position;
            m_ai.Target.m_distance = Vector3.Distance(m_ai.m_enemyAgent.Position, m_ai.Target.m_agent.Position);
        }
    }
}
