using Xunit;

/// <summary>Section D: items, shop and recharge, from the player's start.</summary>
public class ItemsShopTests
{
    // The bag is a scene panel: its item template (a prefab) and the panel itself are put where the scene holds them.
    const string Bag = "add Window/dialog/beibao/wupinItem WuPinGmselect\nadd Window/dialog/beibao Backpacks\nwait 5\n";
    const string Slot = "Window/dialog/beibao/backPackParent/wupinItem(Clone)";

    [Fact]
    public void D1_BagUsesAndSellsItems()
    {
        string o = PlayerRun.Run(PlayerRun.Login + Bag +
            "click " + Slot + "[2]\ncall Window/dialog/beibao Backpacks.dialogOkClick\n" +
            "type Window/dialog/beibao/useCtNumTxt 5\ncall Window/dialog/beibao Backpacks.dialogOkClickOk\n" +
            "type Window/dialog/beibao/useCtNumTxt 1\ncall Window/dialog/beibao Backpacks.dialogOkClickOk\nwait 5\n" +
            "click " + Slot + "[0]\ncall Window/dialog/beibao Backpacks.chushou\nwait 5\n" +
            "call Window/dialog/beibao Backpacks.sellOutAllForC\nquit\n");
        Assert.Contains("useCtTitle: 請設置要使用<color=yellow>體力藥水</color>的數量", o);
        Assert.Contains("你沒有這么多道具噢！", o);           // 5 asked, 3 owned
        Assert.Contains("useCtNumTxt: [input] 3", o);
        Assert.Contains("MainCameraUM/tiliTxt: 100/", o);
        Assert.Contains("wupinItem(Clone)/wpNum: 2", o);     // one potion used
        Assert.Contains("desName: 生命藥水", o);
        Assert.Contains("MainCameraUM/jinBi: 5050", o);
        Assert.Contains("食物鏈30開啟該功能", o);            // level 10 < 30
        Assert.DoesNotContain("sellOutAllForC:", o);
    }

    [Fact]
    public void D1_RacePickerUsesThePotionOnTheChosenRace()
    {
        string o = PlayerRun.Run(PlayerRun.Login + Bag +
            "click " + Slot + "[3]\ncall Window/dialog/beibao Backpacks.dialogOkClick\nwait 5\n" +
            "call Window/dialog/beibao/selectShuLianGm SelectShuLianDu.click 6\nwait 5\nquit\n", overlay: "UseShuLian");
        Assert.Contains("selectShuLianGm/titleTxt: 選擇你需要增加熟練度的種族", o);
        Assert.Contains("龍族熟練度+100", o);
    }
}
