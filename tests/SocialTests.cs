using System.IO;
using Xunit;

/// <summary>Section B, player and social (B1–B8), from the player's start. The overlay BSocial logs in a level-25
/// player with 5000 diamonds, race proficiency, a 忘情石 and a 仇恨令.</summary>
public class SocialTests
{
    const string Open = "call MainCameraUM UIUtilManager.setActiveForAnim {0} True 0 True True\nwait 2\n";
    static string OpenPanel(string path) { return string.Format(Open, path); }

    [Fact]
    public void B1_PlayerInfoShowsProficiencyAndSwapsTwoRaces()
    {
        string o = PlayerRun.Run(PlayerRun.Login
            + "add Window/dialog/userInfo/shulianParent/longzu/exp Text\nadd Window/dialog/userInfo/shulianParent/juyan/exp Text\n"
            + OpenPanel("Window/dialog/userInfo")
            + "call Window/dialog/userInfo UserScript.openJiaoHuanGm\ncall Window/dialog/userInfo UserScript.clickJiaoHuanZz 6\n"
            + "call Window/dialog/userInfo UserScript.clickJiaoHuanZz 3\ncall MainCameraUM/dialogisOK DialogisOK.okClick\nwait 3\nquit\n", overlay: "BSocial");
        Assert.Contains("userInfo/nickName: 魔谷勇者", o);
        Assert.Contains("userInfo/maoxian: 5<color=#FF3AB0FF>★5</color>", o);
        Assert.Contains("shulianParent/longzu/exp: 1500/3000", o);
        Assert.Contains("shulianParent/longzu/lv: Lv4", o);
        Assert.Contains("selectTitle: 請選擇要交換的種族2(已選龍族)", o);
        Assert.Contains("dialogisOK/titleTxt: 是否消耗3000鑽石完成本次交換？\\n龍族<-->巨巖", o);
        int swap = o.IndexOf("交換成功");
        Assert.True(swap > 0);
        string after = o.Substring(swap);
        Assert.Contains("shulianParent/longzu/exp: 200/488", after);
        Assert.Contains("shulianParent/juyan/exp: 1500/3000", after);
        Assert.Contains("userInfo/zuanshi: 2000", after);
        Assert.Contains("MainCameraUM/zuanShi: 2000", after);
    }

    [Fact]
    public void B1_SwappingARaceWithItselfIsRefused()
    {
        string o = PlayerRun.Run(PlayerRun.Login + OpenPanel("Window/dialog/userInfo")
            + "call Window/dialog/userInfo UserScript.openJiaoHuanGm\ncall Window/dialog/userInfo UserScript.clickJiaoHuanZz 6\n"
            + "call Window/dialog/userInfo UserScript.clickJiaoHuanZz 6\nquit\n");
        Assert.Contains("交換的2個種族不能相同，請重新選擇", o);
        Assert.DoesNotContain("dialogisOK/titleTxt", o);
    }

    [Fact]
    public void B2_PickedHeadIsSubmitted()
    {
        string o = PlayerRun.Run(PlayerRun.Login + "add Window/dialog/changeHead ChangeHead\nwait 2\n"
            + "call Window/dialog/changeHead ChangeHead.submit\n"
            + "click Window/dialog/changeHead/headList/headItem(Clone)[1]\ncall Window/dialog/changeHead ChangeHead.submit\nwait 3\n"
            + "show Window/dialog\nquit\n");
        Assert.Contains("請選擇要更換的頭像", o);
        Assert.Contains("MainCameraUM/messageRect/txt: 頭像更換成功", o);
        // the panel closed on success
        Assert.DoesNotContain("Window/dialog/changeHead/headList", o.Substring(o.IndexOf("> show Window/dialog")));
    }

    [Fact]
    public void B3_RenameSpendsTheStone()
    {
        string o = PlayerRun.Run(PlayerRun.Login + "add Window/dialog/gaiMing GaiMing\n"
            + "type Window/dialog/gaiMing/newNickName 龍\ncall Window/dialog/gaiMing GaiMing.submit\n"
            + "type Window/dialog/gaiMing/newNickName 谷中龍王\ncall Window/dialog/gaiMing GaiMing.submit\nwait 3\n"
            + OpenPanel("Window/dialog/gaiMing") + "call Window/dialog/gaiMing GaiMing.submit\nwait 3\nquit\n", overlay: "BSocial");
        Assert.Contains("你的名字應該大于2個字符小于6位", o);
        int ok = o.IndexOf("messageRect/txt: 改名成功");
        Assert.True(ok > 0);
        Assert.Contains("MainCameraUM/nickName: 谷中龍王", o.Substring(ok));
        // the one stone is spent: a second rename asks for another
        Assert.Contains("messageRect/txt: 改變名需要【忘情石】", o.Substring(ok));
        Assert.Contains("diamondExchangeUICtrl/exchangeImgName: 忘情石", o.Substring(ok));
    }

    [Fact]
    public void B3_NameWithABannedWordIsRefused()
    {
        string o = PlayerRun.Run(PlayerRun.Login + "add Window/dialog/gaiMing GaiMing\n"
            + "type Window/dialog/gaiMing/newNickName 外掛龍王\ncall Window/dialog/gaiMing GaiMing.submit\nwait 3\nquit\n", overlay: "BSocial");
        Assert.Contains("操作失敗,含有違禁字:外掛", o);
        Assert.DoesNotContain("updateNickName", o);
    }

    [Fact]
    public void B4_TitlesUseAndCancel()
    {
        string o = PlayerRun.Run(PlayerRun.Login + OpenPanel("Window/dialog/userInfo")
            + "add Window/dialog/userInfo/chenHao UserChenHao\nwait 2\n"
            + "call Window/dialog/userInfo/chenHao UserChenHao.useCh\n"
            + "click Window/dialog/userInfo/chenHao/leftChItemParent/chItem(Clone)[1]\ncall Window/dialog/userInfo/chenHao UserChenHao.useCh\nwait 2\n"
            + "call Window/dialog/userInfo/chenHao UserChenHao.cancelCh\nwait 2\nquit\n");
        Assert.Contains("chItem(Clone)/select: <color=#949494FF>萬獸之王(未獲得)</color>", o);
        Assert.Contains("chenHao/currentChtext: 初出茅廬", o);
        Assert.Contains("你正在使用該稱號!", o);
        Assert.Contains("chenHao/explaintext: 競技場第一名的榮耀\\n\\n<size=25>(有效日期至2026-12-31)</size>", o);
        int used = o.IndexOf("稱號使用成功");
        Assert.True(used > 0);
        Assert.Contains("userInfo/chenHaoTxt: <color=#FFCC47FF>谷中霸主</color>", o.Substring(used));
        Assert.Contains("userInfo/chenHaoTxt: <color=#FFCC47FF>未使用稱號</color>", o.Substring(o.IndexOf("已取消稱號展示")));
    }

    [Fact]
    public void B5_VipPageShowsProgressAndLevels()
    {
        string o = PlayerRun.Run(PlayerRun.Login + "add Window/dialog/vip VipDescription\n"
            + "call Window/dialog/vip VipDescription.vipClick 2\nquit\n");
        Assert.Contains("vip/currentVipTxt: VIP1", o);
        Assert.Contains("vip/titleTxt: 您當前VIP等級為VIP1,再儲值24NT$到達VIP2", o);
        Assert.Contains("vip/des: VIP1特權", o);
        Assert.Contains("vip/des: VIP2特權", o);
    }
}
