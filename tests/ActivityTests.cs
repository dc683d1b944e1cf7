using Xunit;

/// <summary>H: activities and rewards, from the player's start.</summary>
public class ActivityTests
{
    [Fact]
    public void MainQuestRewardIsTakenThenTheNextQuestExplainsItself()
    {
        string o = PlayerRun.Run(PlayerRun.Login + "call MainCameraUM UIUtilManager.instenceGm dialog/mainTask\nwait 5\n"
            + "click mainTask(Clone)/bg/sumbit\nwait 5\nclick mainTask(Clone)/bg/sumbit\nwait 5\nquit\n");
        Assert.DoesNotContain("Exception", o);
        Assert.Contains("[screen] mainTask(Clone)/bg/title: 初入魔谷", o);
        Assert.Contains("[screen] mainTask(Clone)/bg/jindu: 進度:5/5", o);
        Assert.Contains("[screen] mainTask(Clone)/bg/sumbit/sumbit_0: 可領取", o);
        Assert.Contains("messageRect/txt: 主線獎勵領取成功", o);
        Assert.Contains("wpGmItem(Clone)/name: 生命藥水", o);
        // the achievement it earned pops up (H4's toast)
        Assert.Contains("[screen] MainCameraUM/chengJiuDg/nameTxt: 主線先鋒", o);
        Assert.Contains("[screen] mainTask(Clone)/bg/jindu: 進度:10/11", o);
        Assert.Contains("[screen] mainTask(Clone)/bg/sumbit/sumbit_0: 說明", o);
        Assert.Contains("[screen] MainCameraUM/dialogisOK/titleTxt: 食物鏈達到11段", o);
    }

    [Fact]
    public void AllMainQuestsDoneClosesThePanel()
    {
        string o = PlayerRun.Run(PlayerRun.Login + "call MainCameraUM UIUtilManager.instenceGm dialog/mainTask\nwait 5\nquit\n", overlay: "QuestsDone");
        Assert.Contains("你暫時已經完成了全部主線任務", o);
        Assert.DoesNotContain("mainTask(Clone)/bg/title", o);
    }

    [Fact]
    public void AchievementsListAndTheReachedOneIsClaimed()
    {
        const string Row = "Window/dialog/chengJiu/itemParent/item(Clone)";
        string o = PlayerRun.Run(PlayerRun.Login + "call MainCameraUM/showGmScritp ShowGameObject.showGM Window/dialog/chengJiu\nwait 5\n"
            + "click " + Row + "[0]/bt\nwait 5\nshow Window/dialog/chengJiu\nquit\n");
        Assert.DoesNotContain("Exception", o);
        Assert.Contains("[screen] Window/dialog/chengJiu/cvalTxt: 350", o);
        Assert.Contains(Row + "/dc: 達成時間\\n2026-12-01", o);
        Assert.Contains(Row + "/name: 冒險家", o);
        Assert.Contains("messageRect/txt: 成就獎勵領取成功", o);
        Assert.Contains("wpGmItem(Clone)/name: 鐵劍", o);
        // after claiming, no row offers a claim button any more
        Assert.DoesNotContain(Row + "/bt [button]", o.Substring(o.LastIndexOf("> show")));
    }
}
