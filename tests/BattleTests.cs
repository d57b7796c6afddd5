/*
 * Runs a one-against-one melee between two copies of the first character and checks the win panel.
 * It checks the unit counts, the total, killed and dead texts and the winner banner against
 * whichever side survived.
 */
using UnityEngine;
using Xunit;

public class BattleTests
{
    [Fact]
    public void MeleeDuelEndsWithTheWinPanelAndItsCounts()
    {
        Game.Start();
        Game.Sandbox();
        Game.Place(0, "GridA", 5);
        Game.Place(0, "GridB", 5);
        Game.Do("click Canvas/Army/Play");
        Assert.True(GameManager.Instance.BattleStarted);

        Assert.True(Game.WaitFor(() => Game.Find("Canvas/Won") != null, 60f));
        NPCManager manager = NPCManager.Instance;
        // The winner is not fixed in advance, so every expected value is derived from whether
        // TeamA kept its single unit.
        bool aWon = manager.TeamACount == 1;
        Assert.Equal(aWon ? 0 : 1, manager.TeamBCount);
        Assert.Equal("1", manager.CompleteGameTotalTeamA.text);
        Assert.Equal(aWon ? "1" : "0", manager.CompleteGameKilledTeamA.text);
        Assert.Equal(aWon ? "0" : "1", manager.CompleteGameDeadTeamA.text);
        Assert.Equal(aWon ? "我方队伍胜利" : "敌方队伍胜利", manager.SandBoxWinText.text);
        Assert.Empty(Host.Errors);
    }
}
