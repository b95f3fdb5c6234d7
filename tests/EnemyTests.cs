/*
 * Checks how enemies pick a chase goal and a move timer, and when pouncers keep their state. Node
 * builds a named geomorph holding an area and a zone whose source gate sits at Gate. Chaser sets
 * up an enemy whose machine has entered the move-to-target state, and Chase runs one update of the
 * current state. The pouncer helpers first put the machine in a given state, then switch to a
 * pouncer state and report which state the machine is in afterwards. The constructor fixes
 * Clock.Time so timers can be asserted as absolute values.
 */
using AIGraph;
using Enemies;
using LevelGeneration;
using Player;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace BorkenCellGeoFix.Tests
{
    public class EnemyTests : SceneTest
    {
        /// <summary>
        /// Every zone's source gate is placed here; an enemy below its target in the floodways hub
        /// is expected to be sent to it.
        /// </summary>
        private static readonly Vector3 Gate = new(0f, 0f, 0f);

        /// <summary>
        /// Pins the clock at 100, so the expected timers 102, 105 and 120 are this value plus 2, 5
        /// and 20.
        /// </summary>
        public EnemyTests() => Clock.Time = 100f;

        /// <summary>A course node in an area of a geomorph of that name at that position.</summary>
        private AIG_CourseNode Node(string geomorphName, Vector3 geomorphAt)
        {
            // The geomorph's name and position are the inputs the chase reads, so each test
            // chooses them.
            var geomorph = Root(geomorphName).AddComponent<LG_Geomorph>();
            geomorph.transform.position = geomorphAt;
            var area = Child(geomorph.gameObject, "Area A").AddComponent<LG_Area>();
            // The node carries both the area and a zone with a source gate, which is where the hub
            // case sends its goal.
            return new AIG_CourseNode { m_area = area, m_zone = new LG_Zone { m_sourceGate = new LG_Gate { m_position = Gate } } };
        }

        /// <summary>An enemy chasing, in the node, with a player there as its target (or none).</summary>
        private static EnemyAI Chaser(AIG_CourseNode node, Vector3 enemyAt, Vector3? targetAt)
        {
            var ai = new EnemyAI();
            // Enemy and target share one course node, so only distance and height tell the cases
            // apart.
            ai.m_enemyAgent.Position = enemyAt;
            ai.m_enemyAgent.CourseNode = node;
            if (targetAt != null)
                ai.Target = new AgentTarget { m_agent = new PlayerAgent { Position = targetAt.Value, CourseNode = node } };
            // An idle state is registered so the chase has somewhere to go when there is no
            // target.
            ai.m_behaviour.AddState(EB_States.IdleOutCombat, new EB_StateBase { m_ai = ai });
            ai.m_behaviour.AddState(EB_States.InCombat_MoveToTarget, new EB_InCombat_MoveToTarget { m_ai = ai });
            // Entering the chase state here makes it the current state that Chase updates.
            ai.m_behaviour.ChangeState(EB_States.InCombat_MoveToTarget);
            return ai;
        }

        private static EnemyAI Chase(EnemyAI ai)
        {
            ai.m_behaviour.m_currentState.UpdateBehaviour();
            return ai;
        }

        [Fact]
        public void FarTargetsAreChasedToTheirPositionOnATimer()
        {
            var node = Node("geo_64x64_test", Vector3.zero);

            var far = Chase(Chaser(node, Vector3.zero, new Vector3(0f, 0f, 30f)));
            var farther = Chase(Chaser(node, Vector3.zero, new Vector3(0f, 0f, 60f)));

            // A target 30 units away becomes the goal and sets the timer to 102; at 60 units the
            // timer is 105.
            Assert.Equal((new Vector3(0f, 0f, 30f), 102f), (far.NavmeshAgentGoal, far.m_behaviourData.m_mov_Timer));
            Assert.Equal((new Vector3(0f, 0f, 60f), 105f), (farther.NavmeshAgentGoal, farther.m_behaviourData.m_mov_Timer));
        }

        [Fact]
        public void AnUnexpiredTimerKeepsTheGoalAndSkipsTheStockChase()
        {
            var ai = Chaser(Node("geo_64x64_test", Vector3.zero), Vector3.zero, new Vector3(0f, 0f, 30f));
            ai.NavmeshAgentGoal = new Vector3(1f, 2f, 3f);
            // A timer of 101 is still ahead of the clock's 100, so the goal set above must survive
            // the update.
            ai.m_behaviourData.m_mov_Timer = 101f;

            Chase(ai);

            Assert.Equal(new Vector3(1f, 2f, 3f), ai.NavmeshAgentGoal);
        }

        [Fact]
        public void NearTargetsAndFlyersGetTheStockChaseAndThePathfindingBudgetIsRaised()
        {
            var node = Node("geo_64x64_test", Vector3.zero);
            // The budget starts low so the assertion below can only pass if the chase raised it to
            // 2000.
            NavMesh.pathfindingIterationsPerFrame = 100;
            var near = Chaser(node, Vector3.zero, new Vector3(0f, 0f, 10f));
            var flyer = Chaser(node, Vector3.zero, new Vector3(0f, 0f, 30f));
            flyer.m_enemyAgent.EnemyBehaviorData.IsFlyer = true;
            // A flyer's stock chase uses the navigation position, so it is set to the same point
            // as the target.
            flyer.Target.m_navigationPosition = new Vector3(0f, 0f, 30f);

            Chase(near);
            Chase(flyer);

            // A timer still at 0 shows that neither the 10-unit target nor the flyer took the
            // timed path.
            Assert.Equal((new Vector3(0f, 0f, 10f), 0f), (near.NavmeshAgentGoal, near.m_behaviourData.m_mov_Timer));
            Assert.Equal((new Vector3(0f, 0f, 30f), 0f), (flyer.NavmeshAgentGoal, flyer.m_behaviourData.m_mov_Timer));
            Assert.Equal(2000, NavMesh.pathfindingIterationsPerFrame);
        }

        [Fact]
        public void WithoutATargetTheEnemyGoesIdle()
        {
            var ai = Chase(Chaser(Node("geo_64x64_test", Vector3.zero), Vector3.zero, null));

            // With a null target, one update leaves the machine in the idle state.
            Assert.Same(ai.m_behaviour.GetState(EB_States.IdleOutCombat), ai.m_behaviour.m_currentState);
        }

        [Fact]
        public void InTheFloodwaysHubEnemiesAcrossFloorsAreSentUpOrDown()
        {
            var hub = Node("geo_64x64_service_floodways_hub_SF_01", new Vector3(10f, 5f, 0f));

            // The enemy stands 20 units below its target, and the second enemy is the reverse.
            var below = Chase(Chaser(hub, new Vector3(0f, -20f, 30f), new Vector3(0f, 0f, 5f)));
            var above = Chase(Chaser(hub, new Vector3(0f, 0f, 5f), new Vector3(0f, -20f, 30f)));

            Assert.Equal((Gate, 120f), (below.NavmeshAgentGoal, below.m_behaviourData.m_mov_Timer));
            // The lower enemy heads for the gate. The upper one gets the hub's x and z and a y
            // below the target's floor; both timers are 120.
            Assert.Equal((new Vector3(10f, -22.5f, 0f), 120f), (above.NavmeshAgentGoal, above.m_behaviourData.m_mov_Timer));
        }

        /// <summary>A pouncer that has been in the state before, its target that many course nodes away.</summary>
        private static EnemyAI Pouncer(EB_StateBase before, int nodeDistance = 2, bool flees = false)
        {
            // The chase state is registered so a pouncer state has a state to hand back to.
            var ai = new EnemyAI();
            ai.m_behaviour.AddState(EB_States.InCombat_MoveToTarget, new EB_InCombat_MoveToTarget { m_ai = ai });
            (before.m_ai, before.m_machine) = (ai, ai.m_behaviour);
            ai.m_behaviour.ChangeState(before);
            // The default of 2 places the target out of the enemy's node; a value of 0 means they
            // share a node.
            ai.m_courseNavigation.m_lastTargetNodeDistance = nodeDistance;
            ai.m_behaviourData.WantsToFlee = flees;
            return ai;
        }

        private static EB_StateBase HeldBased(EnemyAI ai)
        {
            var held = new EB_InCombat_Pouncer_HeldBased { m_ai = ai, m_machine = ai.m_behaviour };
            ai.m_behaviour.ChangeState(held);
            // The held state decides on update rather than on entry, so it is entered and then
            // updated once.
            held.UpdateBehaviour();
            return ai.m_behaviour.m_currentState;
        }

        private static EB_StateBase Dash(EnemyAI ai)
        {
            // Dash decides on entry, so no update is run.
            ai.m_behaviour.ChangeState(new EB_Dash_Pouncer { m_ai = ai, m_machine = ai.m_behaviour });
            return ai.m_behaviour.m_currentState;
        }

        [Fact]
        public void PouncersWithFarTargetsGoBackToChasing()
        {
            // From a plain earlier state, with the target two nodes away, both pouncer states fall
            // back to chasing.
            Assert.IsType<EB_InCombat_MoveToTarget>(HeldBased(Pouncer(new EB_StateBase())));
            Assert.IsType<EB_InCombat_MoveToTarget>(Dash(Pouncer(new EB_StateBase())));
        }

        [Fact]
        public void PouncersKeepTheirStateAfterListedStatesWhenFleeingOrInTheTargetsNode()
        {
            // Dash and held count as listed earlier states for each other, and fleeing or a shared
            // node also keeps the pouncer state.
            Assert.IsType<EB_InCombat_Pouncer_HeldBased>(HeldBased(Pouncer(new EB_Dash_Pouncer())));
            Assert.IsType<EB_Dash_Pouncer>(Dash(Pouncer(new EB_InCombat_Pouncer_HeldBased())));
            Assert.IsType<EB_InCombat_Pouncer_HeldBased>(HeldBased(Pouncer(new EB_StateBase(), flees: true)));
            Assert.IsType<EB_Dash_Pouncer>(Dash(Pouncer(new EB_StateBase(), nodeDistance: 0)));
        }
    }
}
