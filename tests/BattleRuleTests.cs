/*
 * Tests the battle rules of the sandbox: how a unit picks its target, the distance at which it
 * starts attacking, how a unit is removed from its team's lists, and the totals shown at the end
 * of a battle. Each test starts a fresh game, opens the sandbox and places armies. It then either
 * calls NPCManager directly or presses Play and steps frames until a condition holds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleRuleTests
{
    [Fact]
    public void FindNearestNPCPicksTheNearestLiveEnemyOnly()
    {
        Game.Start();
        Game.Sandbox();
        BattleJobTests.Army("GridA", 0, 7, 1, 11);
        BattleJobTests.Army("GridB", 0, 7, 2, 8, 3, 15);
        NPCManager m = NPCManager.Instance;
        // The attacker is on TeamA, so the first argument of FindNearestNPC is the searcher's own
        // team and the search runs over the other team's units.
        NPCBehaviour attacker = BattleJobTests.Unit(NPCTeams.TeamA, "Swordsman");
        NPCBehaviour near = BattleJobTests.Unit(NPCTeams.TeamB, "Knight");
        NPCBehaviour far = BattleJobTests.Unit(NPCTeams.TeamB, "Tank");

        Assert.Same(near.transform, m.FindNearestNPC(NPCTeams.TeamA, attacker.transform, attacker, false));
        // Besides returning the nearest transform, the lookup also stores the chosen unit on the
        // attacker as TargetAI_B.
        Assert.Same(near, attacker.TargetAI_B);
        Assert.Same(BattleJobTests.Unit(NPCTeams.TeamA, "Archer").transform, m.FindNearestNPC(NPCTeams.TeamB, near.transform, near, false));

        // Unity defers Object.Destroy to the end of the frame, so the Host.Frame calls below are
        // what let the manager see these units as dead before the next search.
        Object.Destroy(near.gameObject);
        Object.Destroy(BattleJobTests.Unit(NPCTeams.TeamB, "Swordsman").gameObject);
        Host.Frame();
        Assert.Same(far.transform, m.FindNearestNPC(NPCTeams.TeamA, attacker.transform, attacker, false));
        Object.Destroy(far.gameObject);
        Host.Frame();
        // Once no live enemy is left, the search returns null rather than a stale or destroyed
        // transform.
        Assert.Null(m.FindNearestNPC(NPCTeams.TeamA, attacker.transform, attacker, false));
    }

    [Fact]
    public void AttackStartsAtTheSquareRootOfAttackRange()
    {
        Game.Start();
        Game.Sandbox();
        BattleJobTests.Army("GridA", 1, 0, 3, 4, 0, 8);
        Game.Place(7, "GridB", 15);
        List<NPCBehaviour> units = Game.Units(NPCTeams.TeamA).Concat(Game.Units(NPCTeams.TeamB)).ToList();
        // A zero entry means that unit has not yet been seen in Attack state, so only the distance
        // at its first attacking frame is kept.
        float[] reach = new float[units.Count];
        Game.Do("click Canvas/Army/Play");
        Game.WaitFor(() =>
        {
            for (int i = 0; i < units.Count; i++)
            {
                // The null test skips units that Unity has already destroyed, so a dead unit is
                // never dereferenced while polling.
                if (reach[i] == 0f && units[i] != null && units[i].GetStateMachine().State == NPCStates.Attack)
                {
                    reach[i] = Vector3.Distance(units[i].TargetAI_T.position, units[i].transform.position);
                }
            }
            return reach.All(r => r > 0f);
        }, 20f);

        for (int i = 0; i < units.Count; i++)
        {
            // AttackRange is compared with a squared distance, so attacking starts near its square
            // root; for example, AttackRange 4 gives an allowed reach of 1.5 to 2.01.
            Assert.InRange(reach[i], Mathf.Sqrt(units[i].AttackRange) - 0.5f, Mathf.Sqrt(units[i].AttackRange) + 0.01f);
        }
    }

    [Fact]
    public void RemoveFromNPCListKeepsListsAndCountAligned()
    {
        Game.Start();
        Game.Sandbox();
        BattleJobTests.Army("GridA", 0, 4, 1, 5, 2, 6);
        Game.Place(0, "GridB", 4);
        NPCManager m = NPCManager.Instance;
        NPCBehaviour archer = BattleJobTests.Unit(NPCTeams.TeamA, "Archer");

        // The archer is removed twice on purpose; the second call must change nothing, so TeamA
        // keeps 2 of its 3 units.
        m.RemoveFromNPCList(NPCTeams.TeamA, archer, archer.transform);
        m.RemoveFromNPCList(NPCTeams.TeamA, archer, archer.transform);
        Assert.Equal(2, m.TeamA_NPC.Count);
        Assert.Equal(m.TeamA_NPC.Count, m.TeamACount);
        // The state-machine list must stay in the same order as the NPC list after removal, entry
        // for entry.
        Assert.Equal(m.TeamA_NPC.Select(n => n.AI.GetStateMachine()), m.TeamA_NPCManager);
        Assert.DoesNotContain(archer, m.TeamA_NPC.Select(n => n.AI));
        Assert.Equal(1, m.TeamBCount);
        Assert.Single(m.TeamB_NPCManager);

        // A second of battle after the manual removal checks that no update still reaches the
        // removed unit and logs an error.
        Game.Do("click Canvas/Army/Play", "wait 1");
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EndTotalsCountFromTheFirstPlayEvenIfPressedAgain()
    {
        Game.Start();
        Game.Sandbox();
        BattleJobTests.Army("GridA", 0, 5, 0, 9, 1, 4);
        BattleJobTests.Army("GridB", 0, 5, 0, 9, 1, 4);
        // The units are captured before the battle; when one dies, its reference compares equal to
        // null, which is how the dead counts below are taken.
        List<NPCBehaviour> a = Game.Units(NPCTeams.TeamA), b = Game.Units(NPCTeams.TeamB);
        NPCManager m = NPCManager.Instance;
        Game.Do("click Canvas/Army/Play");
        Assert.True(Game.WaitFor(() => m.TeamACount + m.TeamBCount < 6, 30f));
        // Pressing Play again mid-battle must not restart the totals, so each total stays at the 3
        // units placed when Play was first pressed.
        Game.Do("click Canvas/Army/Play");
        Assert.True(Game.WaitFor(() => Game.Find("Canvas/Won") != null, 60f));

        string deadA = a.Count(u => u == null).ToString(), deadB = b.Count(u => u == null).ToString();
        // One side's kills must equal the other side's dead, so the expected values are crossed
        // between the teams.
        Assert.Equal(new[] { "3", deadB, deadA, "3", deadA, deadB },
            new[] { m.CompleteGameTotalTeamA, m.CompleteGameKilledTeamA, m.CompleteGameDeadTeamA, m.CompleteGameTotalTeamB, m.CompleteGameKilledTeamB, m.CompleteGameDeadTeamB }.Select(t => t.text));
    }
}
