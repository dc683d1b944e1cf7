using Xunit;

/// <summary>E: battles and adventure, from the player's start.</summary>
public class BattleTests
{
    /// <summary>Opens the region map and the first map's level panel, as the main window's and the map's buttons do.</summary>
    const string OpenAdventure = "call MainCameraUM/showGmScritp ShowGameObject.showGM Window/maps\nwait 10\ncall Window/Adventure Adventure.openLevel 1\nwait 10\n";

    static string Waits(int n) { return string.Concat(System.Linq.Enumerable.Repeat("wait 30\n", n)); }

    [Fact]
    public void AdventureBattleReplaysBothRoundsToTheResult()
    {
        string o = PlayerRun.Run(PlayerRun.Login + OpenAdventure + "call Window/Adventure LevelControl.goLevel 4\n" + Waits(14)
            + "show MainCameraUM/PC\ncall MainCameraUM/PC PKControl.ClosePk True\nwait 5\nquit\n");
        Assert.DoesNotContain("Exception", o);
        // both teams of the fight record on the field, with the names and formations
        Assert.Contains("MainCameraUM/PC/nameTxts0/left2: 鋒矢陣", o);
        Assert.Contains("MainCameraUM/PC/nameTxts1/left: 冒險:4", o);
        Assert.Contains("MainCameraUM/PC/MC/rightParent/rightParent_1/gw/info/nameTxt: 狼人", o);
        // round two's skill name, then the round counter past the last round
        Assert.Contains("skillNameGm(Clone)/skName: 火球", o);
        Assert.Contains("[screen] MainCameraUM/PC/huiheTxt: 第 3 回合", o);
        // result: level stars summed again (3 + 2 from login, 3 for level 4), rewards, the two monsters' experience rows
        Assert.Contains("[screen] Window/Adventure/TitleBg/AllStart: 8", o);
        Assert.Contains("MainCameraUM/PC/JL/expTxt: 經驗+50", o);
        Assert.Contains("MainCameraUM/PC/JL/wpTxt: 生命藥水×2", o);
        Assert.Contains("monsterExpItem(Clone)/mName: 火龍", o);
        Assert.Contains("monsterExpItem(Clone)/lv: 9", o);
        Assert.Contains("MainCameraUM/jinBi: 5230", o);
    }
}
