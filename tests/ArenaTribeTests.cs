/*
 * Drives the game client through scripted player sessions and checks the logged text for the
 * leaderboard, arena, co-op activities and tribe screens. Each test builds a command script from
 * shared path and opener constants, passes it with an optional overlay to PlayerRun.Run, and
 * asserts on the single string that comes back. The openers join by string concatenation, so a
 * script is the login, an opener, then the test's own steps, ending in quit. Each feature has two
 * tests: a full run under the IJ overlay, and a second run that is refused. That run either has no
 * overlay, uses IJRefuse, or uses IJ with a choice left out.
 */
using Xunit;

/// <summary>Section I (arena, ranking, co-op) and J (tribe), from the player's start. Overlay "IJ" logs in at adventure level 40.</summary>
public class ArenaTribeTests
{
    /// <summary>
    /// Opens the leaderboard by calling OpenTools.openPaiHang directly rather than clicking a
    /// button, then waits 5 so the panel can fill before the next step.
    /// </summary>
    const string OpenPaiHang = "call Window/dialog/tools OpenTools.openPaiHang\nwait 5\n";

    /// <summary>
    /// Opens the leaderboard, closes it through CloseGameObject.closeGM, opens it again and clicks
    /// the first left button. This checks that a reopened panel still loads and that the switch
    /// retitles it for tribes.
    /// </summary>
    [Fact]
    public void I4_LeaderboardOpensTwiceAndSwitchesToTribes()
    {
        // The two OpenPaiHang uses bracket the close call, so the second open runs against a panel
        // that was already built once and then closed.
        string o = PlayerRun.Run(PlayerRun.Login + OpenPaiHang +
            "call MainCameraUM/closeGmScritp CloseGameObject.closeGM Window/dialog/tools/paihangGm\nwait 10\n" +
            OpenPaiHang + "click Window/dialog/tools/paihangGm/firstLeftBts1\nwait 3\nquit\n", overlay: "IJ");
        // A blanket check: any logged line containing the word Exception fails the run, whatever
        // panel produced it.
        Assert.DoesNotContain("Exception", o);
        // Expected only from the first open; it shows the ranking rows arrived before the close.
        Assert.Contains("paihangGm/itemParent/item(Clone)/val2: 小明", o);
        Assert.Contains("paihangGm/titleTxt: 部落", o);
        Assert.Contains("paihangGm/t1: 建設度", o);
        Assert.Contains("scondBtParent/leftBtItem(Clone)/Text: 部落戰爭", o);
    }

    /// <summary>
    /// Runs with no overlay, which these tests use as the below-level case, and expects the
    /// level-15 refusal instead of a data request.
    /// </summary>
    [Fact]
    public void I4_LeaderboardNeedsAdventureLevel15()
    {
        string o = PlayerRun.Run(PlayerRun.Login + OpenPaiHang + "quit\n");
        Assert.Contains("冒險等級到15級，才可以查看排行數據", o);
        // Checks that the refusal comes before any getPaiHangData request, so the gate is enforced
        // on the client before anything is sent.
        Assert.DoesNotContain("getPaiHangData", o);
    }

    /// <summary>
    /// Opens the arena from the main window's item scroll; callers add the steps that follow.
    /// </summary>
    const string OpenArena = "click Window/ScenceWinowMain/itemScroll/jingjichang\nwait 5\n";
    /// <summary>
    /// Path of the cloned defence panel, which JinJiChang.showDefendUI places under Window/dialog.
    /// </summary>
    const string Defend = "Window/dialog/defendUI(Clone)";

    /// <summary>
    /// One session covers a challenge on slot 4, a points-shop exchange and setting the defence
    /// line-up through slot 2. Each step waits so its reply can be logged before the next step.
    /// </summary>
    [Fact]
    public void I1_ArenaFightShopAndDefenceLineUp()
    {
        // JjDefend.battle 2 picks the slot before showChoose opens the picker. The picked item and
        // ok then fill that slot, which is why the order of the two calls matters.
        string o = PlayerRun.Run(PlayerRun.Login + OpenArena +
            "click Window/dialog/jingjichang/tiaoZhanParent/tiaoZhanParent_4/headBt\nwait 5\n" +
            "call Window/dialog/jingjichang JinJiChang.openShop\nwait 5\n" +
            "click Window/dialog/jiFenShop(Clone)/shopItemParent/shopItem(Clone)\nwait 5\nclick Window/dialog/jiFenShop(Clone)/exchangeBt\nwait 5\n" +
            "call Window/dialog/jingjichang JinJiChang.showDefendUI Window/dialog\nwait 5\n" +
            "call " + Defend + " JjDefend.battle 2\ncall " + Defend + " JjDefend.showChoose\nwait 5\n" +
            "click " + Defend + "/selectMo(Clone)/selectMo/mask/content/item(Clone)[1]/head\nclick " + Defend + "/selectMo(Clone)/selectMo/ok\nwait 5\nquit\n", overlay: "IJ");
        Assert.DoesNotContain("Exception", o);
        Assert.Contains("tiaoZhanParent_4/nameTxt: 小明", o);
        Assert.Contains("Window/PkEvent/pkView/nameTxts1/left: 小明", o);
        // After one challenge the remaining-count text is expected to read 4.
        Assert.Contains("jingjichang/pkCount: 本日剩余挑戰次數：4", o);
        Assert.Contains("MainCameraUM/jinBi: 5150", o);
        // The exchange cost of 50 and the remaining 70 are both expected in the shop panel's texts
        // after the exchange.
        Assert.Contains("jiFenShop(Clone)/exchangeIntegral: 消耗50魔票", o);
        Assert.Contains("jiFenShop(Clone)/keYonJiFenTxt: 可用魔票:70", o);
        Assert.Contains("wpGmItem(Clone)/name: 鐵劍", o);
        // The defence rows are indexed from 0. Row 0 holds the level-10 dragon and row 1 holds the
        // level-8 golem chosen through slot 2.
        Assert.Contains("selectRoomParent_0/name: <10>火龍", o);
        Assert.Contains("zfText: 鋒矢陣", o);
        Assert.Contains("selectRoomParent_1/name: <8>石巨人", o);
    }

    /// <summary>
    /// Two runs. The run with no overlay must hit the 18-stage arena gate and send no
    /// getJinJiChangInfo. The IJ run tries an empty slot and then confirms without choosing a
    /// monster.
    /// </summary>
    [Fact]
    public void I1_ArenaChecksLevelEmptySlotAndNoMonsterChosen()
    {
        string low = PlayerRun.Run(PlayerRun.Login + OpenArena + "quit\n");
        Assert.Contains("冒險通過18關后開啟競技場！", low);
        Assert.DoesNotContain("getJinJiChangInfo", low);
        // JjDefend.battle 3 followed by downBattleEnter targets a slot with no monster. The later
        // ok with no item clicked must give the not-chosen message.
        string o = PlayerRun.Run(PlayerRun.Login + OpenArena + "call Window/dialog/jingjichang JinJiChang.showDefendUI Window/dialog\nwait 5\n" +
            "call " + Defend + " JjDefend.battle 3\ncall " + Defend + " JjDefend.downBattleEnter\nwait 2\n" +
            "call " + Defend + " JjDefend.showChoose\nwait 2\nclick " + Defend + "/selectMo(Clone)/selectMo/ok\nwait 2\nquit\n", overlay: "IJ");
        Assert.Contains("該位置沒有生物!", o);
        Assert.Contains("您還未選擇出戰生物！", o);
        // Neither refusal may reach the server, so no downBattle or defendBattle request may be
        // logged.
        Assert.DoesNotContain("PkInfo/downBattle", o);
        Assert.DoesNotContain("PkInfo/defendBattle", o);
    }

    const string Tower = "Window/dialog/qianCengTa";
    const string Hub = "click Window/ScenceWinowMain/richang\nwait 5\nclick Window/dialog/riChang/bg/content/";   // the daily hub, then an activity's tile
    /// <summary>
    /// Composes with Hub by plain concatenation. For example, Hub + "qianCengTa/Image\nwait 5\n"
    /// clicks the daily hub and then Window/dialog/riChang/bg/content/qianCengTa/Image.
    /// </summary>
    const string OpenTower = Hub + "qianCengTa/Image\nwait 5\n";

    /// <summary>
    /// Picks a champion for the tower, fights with QianChengTa.pkGo True, then collects the prize
    /// with getJiangLi.
    /// </summary>
    [Fact]
    public void I6_TowerChampionQuickFightAndPrize()
    {
        string o = PlayerRun.Run(PlayerRun.Login + OpenTower + "click " + Tower + "/modelInfo/head\nwait 3\n" +
            "click " + Tower + "/selectMo(Clone)/selectMo/mask/content/item(Clone)[1]/head\nclick " + Tower + "/selectMo(Clone)/selectMo/ok\nwait 5\n" +
            "call " + Tower + " QianChengTa.pkGo True\nwait 5\ncall " + Tower + " QianChengTa.getJiangLi\nwait 5\nquit\n", overlay: "IJ");
        Assert.DoesNotContain("Exception", o);
        // The doubled backslashes make the expected text contain a literal backslash-n. The match
        // therefore needs the log to print the panel's line breaks as that two-character sequence.
        Assert.Contains("qianCengTa/infoTxt: 當前關卡:7\\n當前獎金:1400\\n最高記錄:12", o);
        Assert.Contains("qianCengTa/shengyuTxt: 今日剩余次數:3", o);
        Assert.Contains("qianCengTa/modelInfo/moName: 石巨人", o);
        Assert.Contains("QianCengTa/topMonsterForQianCeng", o);
        Assert.Contains("dialogisOK/titleTxt: 挑戰成功！獎金+200;生命藥水×2", o);
        // The gold bar is checked after the prize was collected.
        Assert.Contains("MainCameraUM/jinBi: 6400", o);
    }

    /// <summary>
    /// The run with no overlay must stop at the food-chain-26 gate without asking for tower info.
    /// The IJ run confirms an empty pick and must not send the champion to the server.
    /// </summary>
    [Fact]
    public void I6_TowerNeedsFoodChain26AndAChampion()
    {
        string low = PlayerRun.Run(PlayerRun.Login + OpenTower + "quit\n");
        Assert.Contains("開啟千層塔，需要食物鏈達到26段哦！", low);
        Assert.DoesNotContain("getQianChengInfo", low);
        string o = PlayerRun.Run(PlayerRun.Login + OpenTower + "click " + Tower + "/modelInfo/head\nwait 2\n" +
            "click " + Tower + "/selectMo(Clone)/selectMo/ok\nwait 2\nquit\n", overlay: "IJ");
        Assert.Contains("您還未選擇出戰生物！", o);
        Assert.DoesNotContain("QianCengTa/topMonsterForQianCeng", o);
    }

    /// <summary>
    /// Has no trailing wait, so each user appends its own. OpenStore and OpenWar add wait 5 before
    /// calling into the panel.
    /// </summary>
    const string OpenTribe = "click Window/ScenceWinowMain/itemScroll/buluo\n";
    /// <summary>
    /// The part of the tribe panel that is shown while the player belongs to no tribe.
    /// </summary>
    const string NotBl = "Window/dialog/buluo(Clone)/bg/notBuluo";

    /// <summary>
    /// Runs with no overlay. The player lists tribes, applies to one, names a new tribe, picks a
    /// race, creates it, exits, then reopens the tribe panel to see it.
    /// </summary>
    [Fact]
    public void J1_TribeListApplyAndCreate()
    {
        // The show step lists the rows under itemParent before any row is clicked. The "wait 20"
        // after BuLuo.exit gives the exit time to finish before OpenTribe runs again.
        string o = PlayerRun.Run(PlayerRun.Login + OpenTribe + "wait 5\nshow " + NotBl + "/itemParent\n" +
            "click " + NotBl + "/itemParent/item(Clone)[1]/val3\nwait 5\ntype " + NotBl + "/blNameTxt 我的部落\n" +
            "click " + NotBl + "/zhongzu/longzu\ncall " + NotBl + " NotBuluo.createBl\nwait 5\n" +
            "call Window/dialog/buluo(Clone) BuLuo.exit\nwait 20\n" + OpenTribe + "wait 5\nquit\n");
        Assert.DoesNotContain("Exception", o);
        Assert.Contains("item(Clone)/mingci: 龍族", o);
        Assert.Contains("item(Clone)/val1: 巨岩堡", o);
        Assert.Contains("申請已發送，請等待審核", o);
        Assert.Contains("部落創建成功", o);
        Assert.Contains("MainCameraUM/zuanShi: 20", o);
        Assert.Contains("inbuluo/dg/buLuoInfo/buLuoInfoTxt: 部落：龍之谷", o);   // the new tribe's panel, again when reopened
        // Counts occurrences by splitting, since n matches split the text into n+1 pieces; "a|b|c"
        // split on "|" gives 3 pieces, so 2 matches. Exactly two tribe-info lines are expected,
        // one after creation and one on reopening.
        Assert.Equal(2, o.Split("Option/buLuoInfo:").Length - 1);
    }

    /// <summary>
    /// The first createBl has no name and gets the name-length message. The second has a name but
    /// no race and gets the race message. Neither may send a createBl request.
    /// </summary>
    [Fact]
    public void J1_CreateTribeNeedsANameAndARace()
    {
        string o = PlayerRun.Run(PlayerRun.Login + OpenTribe + "wait 5\ncall " + NotBl + " NotBuluo.createBl\n" +
            "type " + NotBl + "/blNameTxt 我的部落\ncall " + NotBl + " NotBuluo.createBl\nwait 2\nquit\n");
        Assert.Contains("部落的名字應該大于1個字符小于6位", o);
        Assert.Contains("請選擇你部落的種族", o);
        Assert.DoesNotContain("Option/createBl", o);
    }

    const string InBl = "Window/dialog/buluo(Clone)/bg/inbuluo";

    /// <summary>
    /// Walks the in-tribe tabs through InBuLuo.click. From the paths touched next, 1 is members, 2
    /// is construction and proficiency, 3 is the shop, 4 is applications and 5 is raids. Each tab
    /// is followed by its action: appointing and kicking a member, donating, buying, accepting an
    /// applicant, the lqxsOk step and editing the notice.
    /// </summary>
    [Fact]
    public void J2_TribePanelInfoMembersDonateShopApplicationsRaidsWagesNotice()
    {
        // A member row is clicked before both renMing 2 and tiChuBuLuo, because each of these acts
        // on the selected member. The shop purchase is confirmed through DialogisOK.okClick.
        string o = PlayerRun.Run(PlayerRun.Login + OpenTribe + "wait 5\n" +
            "call " + InBl + " InBuLuo.click 1\nwait 5\nshow " + InBl + "/chengyuanGm/itemParent\nclick " + InBl + "/chengyuanGm/itemParent/item(Clone)[1]\ncall " + InBl + " InBuLuo.renMing 2\nwait 5\n" +
            "click " + InBl + "/chengyuanGm/itemParent/item(Clone)[1]\ncall " + InBl + " InBuLuo.tiChuBuLuo\nwait 5\n" +
            "call " + InBl + " InBuLuo.click 2\nwait 3\nclick " + InBl + "/jianSheGm/jianShe1\nwait 3\nclick " + InBl + "/shuLianDuGm/longzu\nwait 5\n" +
            "call " + InBl + " InBuLuo.click 3\nwait 3\nclick " + InBl + "/shopGm/content/2\ncall MainCameraUM/dialogisOK DialogisOK.okClick\nwait 5\n" +
            "call " + InBl + " InBuLuo.click 4\nwait 5\nclick " + InBl + "/shenQingGm/addItemParent/shenQingItem(Clone)[1]\ncall " + InBl + " InBuLuo.optShenQing 1\nwait 5\n" +
            "call " + InBl + " InBuLuo.click 5\nwait 5\nshow " + InBl + "\n" +
            "call " + InBl + " InBuLuo.lqxsOk\nwait 5\n" +
            "call " + InBl + " InBuLuo.bianJiNotice\ntype Window/dialog/buluo(Clone)/bg/nociteUI/notice/InputField 明天集合\ncall " + InBl + " InBuLuo.tiJiaoNotice\nwait 5\nquit\n", overlay: "IJ");
        Assert.DoesNotContain("Exception", o);
        // The whole info panel is matched as one string, with literal backslash-n between its
        // lines.
        Assert.Contains("buLuoInfoTxt: 部落：龍之谷\\n酋長:魔谷勇者\\n種族:龍族\\n等級:3(120/500)\\n成員數量:2/60\\n當前加成：經驗+2\\n資源:3000", o);
        Assert.Contains("nociteUI/notice: 今晚八點部落戰", o);
        Assert.Contains("item(Clone)/val2: 酋長", o);
        Assert.Contains("inbuluo/zhuChuText: 小明", o);
        Assert.Contains("任命成功", o);
        Assert.Contains("已將該成員踢出部落", o);
        // Both gold values must appear somewhere in the output; Contains does not check their
        // order.
        Assert.Contains("MainCameraUM/jinBi: 4000", o);
        Assert.Contains("currentGongXianTxt: 當前可用貢獻度：<color=white>160</color>", o);
        Assert.Contains("shenQingItemTitle: 阿強", o);
        Assert.Contains("已同意加入", o);
        // Keeps only the output after the last show command, which is the one issued on the raid
        // tab. If no show were logged, LastIndexOf would return -1 and Substring would throw.
        string raids = o.Substring(o.LastIndexOf("> show"));   // the raid tab alone: the other tabs' lists are hidden
        Assert.Contains("ziyuanQiangDuo/qiangduoItemParent/qiangduoItem(Clone)/val1: 火焰部落", raids);
        Assert.DoesNotContain("chengyuanGm/itemParent", raids);
        Assert.DoesNotContain("shenQingGm/addItemParent", raids);
        Assert.Contains("MainCameraUM/jinBi: 5600", o);
        Assert.Contains("nociteUI/notice: 明天集合", o);
    }

    /// <summary>
    /// With nothing selected, kicking and accepting must give the not-chosen message. Submitting an
    /// unedited notice must give the edit-first message. None of the three may send an Option
    /// request.
    /// </summary>
    [Fact]
    public void J2_KickOrAcceptWithNoOneChosenAndNoticeUnedited()
    {
        string o = PlayerRun.Run(PlayerRun.Login + OpenTribe + "wait 5\ncall " + InBl + " InBuLuo.tiChuBuLuo\nwait 2\n" +
            "call " + InBl + " InBuLuo.optShenQing 1\nwait 2\ncall " + InBl + " InBuLuo.tiJiaoNotice\nwait 2\nquit\n", overlay: "IJ");
        Assert.Contains("你還未選擇", o);
        Assert.Contains("請先編輯公告！", o);
        Assert.DoesNotContain("Option/tjNotice", o);
        Assert.DoesNotContain("Option/tiChuBuLuo", o);
        Assert.DoesNotContain("Option/optShenQing", o);
    }

    const string Rank = "Window/dialog/paiwei";
    const string OpenRank = Hub + "paiwei/Image\nwait 5\n";

    /// <summary>
    /// Fills ranked slot pa2, starts matching with PaiWei.piPei, waits 60 for the match to play
    /// out, then claims the tier reward.
    /// </summary>
    [Fact]
    public void I2_RankedTierLineUpMatchAndTierReward()
    {
        string o = PlayerRun.Run(PlayerRun.Login + OpenRank + "click " + Rank + "/pa2/head\nwait 3\n" +
            "click " + Rank + "/selectMo(Clone)/selectMo/mask/content/item(Clone)[1]/head\nclick " + Rank + "/selectMo(Clone)/selectMo/ok\nwait 5\n" +
            "call " + Rank + " PaiWei.piPei\nwait 60\ncall " + Rank + " PaiWei.lingQuJLClick\nwait 5\nquit\n", overlay: "IJ");
        Assert.DoesNotContain("Exception", o);
        // The current tier, best tier and win rate are read from the panel when it opens, before
        // any match.
        Assert.Contains("paiwei/duanWeiTxt: 當前段位:白銀3", o);
        Assert.Contains("paiwei/lishiZuiGaoTxt: 歷史最高:黃金3", o);
        Assert.Contains("paiwei/shengLvTxt: 勝率:75%", o);
        Assert.Contains("JhActivitys/upPaiweMons", o);
        Assert.Contains("paiwei/pa2/moName: 石巨人", o);
        Assert.Contains("MainCameraUM/jinBi: 5300", o);
        Assert.Contains("MainCameraUM/zuanShi: 150", o);
    }

    /// <summary>
    /// Opening slot pa1 and confirming with nothing picked must be refused on the client, so no
    /// upPaiweMons request is sent.
    /// </summary>
    [Fact]
    public void I2_RankedLineUpNeedsAMonster()
    {
        string o = PlayerRun.Run(PlayerRun.Login + OpenRank + "click " + Rank + "/pa1/head\nwait 3\n" +
            "click " + Rank + "/selectMo(Clone)/selectMo/ok\nwait 2\nquit\n", overlay: "IJ");
        Assert.Contains("您還未選擇出戰生物！", o);
        Assert.DoesNotContain("JhActivitys/upPaiweMons", o);
    }

    const string Duel = "Window/dialog/DanTiao(Clone)";
    const string OpenDuel = Hub + "danTiao/Image\nwait 5\n";

    /// <summary>
    /// Sets the duel champion and then calls DanTiao.Fight. The 30-second wait lets the danTiaoPk
    /// request appear in the output.
    /// </summary>
    [Fact]
    public void I3_DuelInfoChampionAndFight()
    {
        string o = PlayerRun.Run(PlayerRun.Login + OpenDuel + "click " + Duel + "/modelInfo/head\nwait 3\n" +
            "click " + Duel + "/selectMo(Clone)/selectMo/mask/content/item(Clone)[1]/head\nclick " + Duel + "/selectMo(Clone)/selectMo/ok\nwait 5\n" +
            "call " + Duel + " DanTiao.Fight\nwait 30\nquit\n", overlay: "IJ");
        Assert.DoesNotContain("Exception", o);
        // Remaining count and points share one text field, so both numbers must match together.
        Assert.Contains("DanTiao(Clone)/shengyuTxt: 今日剩余:4(勝點:2)", o);
        Assert.Contains("DanTiao(Clone)/zhongzuTxt: 今日種族:longzu", o);
        Assert.Contains("DanTiao(Clone)/modelInfo/moName: 石巨人", o);
        Assert.Contains("JhActivitys/topMonsterForDanTiao", o);
        Assert.Contains("JhActivitys/danTiaoPk", o);
    }

    /// <summary>
    /// With no overlay the duel tile must stop at the food-chain-30 gate, and the info request must
    /// not be sent.
    /// </summary>
    [Fact]
    public void I3_DuelNeedsFoodChain30()
    {
        string o = PlayerRun.Run(PlayerRun.Login + OpenDuel + "quit\n");
        Assert.Contains("開啟單挑之王，需要食物鏈達到30段哦！", o);
        Assert.DoesNotContain("getDanTiaoZhiWangInfo", o);
    }

    const string Boss = "Window/dialog/ranShaoJunTuan";
    const string OpenBoss = Hub + "ransaojuntuan/Image\nwait 5\n";

    /// <summary>
    /// A single attack on the world boss, followed by a wait of 100 so the result lines are logged
    /// before quit.
    /// </summary>
    [Fact]
    public void I7_WorldBossRankingAndAttack()
    {
        string o = PlayerRun.Run(PlayerRun.Login + OpenBoss + "call " + Boss + " RanShaoJunTuan.tzYanMo\nwait 100\nquit\n", overlay: "IJ");
        Assert.DoesNotContain("Exception", o);
        // The expected rows pair child pN with the rank shown as N+1: p1 carries "2." and p9
        // carries "10.". An empty row keeps its rank and shows only a dash.
        Assert.Contains("itemParent/p1: <size=32><color=#FF8E00FF>2.</color></size>小紅  <color=#FB4848FF>31000</color>", o);
        Assert.Contains("itemParent/p9: <size=32><color=#FF8E00FF>10.</color></size>  -", o);
        Assert.Contains("ranShaoJunTuan/shengMing: 炎魔剩余生命值:880000", o);
        Assert.Contains("ranShaoJunTuan/gjCount: 挑戰次數:3", o);
        Assert.Contains("MainCameraUM/jinBi: 5400", o);
    }

    /// <summary>
    /// Under IJRefuse the attack must be refused with the no-attacks-left message. The gold value
    /// and an attempt count of 1 are then expected in that run's output.
    /// </summary>
    [Fact]
    public void I7_WorldBossRefusedWhenNoAttacksLeft()
    {
        string o = PlayerRun.Run(PlayerRun.Login + OpenBoss + "call " + Boss + " RanShaoJunTuan.tzYanMo\nwait 5\nquit\n", overlay: "IJRefuse");
        Assert.Contains("今日挑戰次數已用完，花費金幣增加次數", o);
        Assert.Contains("MainCameraUM/jinBi: 4900", o);
        Assert.Contains("ranShaoJunTuan/gjCount: 挑戰次數:1", o);
    }

    /// <summary>The main window's button for a prefab panel: it opens under Window/dialog.</summary>
    static string Open(string prefab) { return "call MainCameraUM UIUtilManager.setParent Window/dialog\ncall MainCameraUM UIUtilManager.instenceGm dialog/" + prefab + "\nwait 5\n"; }
    /// <summary>
    /// Both panels are clones that the Open helper creates under Window/dialog. The first test
    /// instead reaches kof from the daily hub's pk3v3 tile.
    /// </summary>
    const string Kuafu = "Window/dialog/kuafu(Clone)", Kof = "Window/dialog/kof(Clone)";

    /// <summary>
    /// Joins two separate sessions' outputs into one string before asserting. A Contains check can
    /// therefore pass on either run's lines without saying which run produced them.
    /// </summary>
    [Fact]
    public void I5_CrossServerTop5AndKofLineUpMatchAndLastFight()
    {
        // The kof half clicks the slot-2 picker, then accepts both the pick and the confirm
        // dialog. ClickMatch is then given 200 seconds, enough for the match and the fight lines
        // to be logged.
        string o = PlayerRun.Run(PlayerRun.Login + Open("kuafu") +
            "call " + Kuafu + " KuaFuZhan.worldPk 1\nwait 10\nquit\n", overlay: "IJ") + PlayerRun.Run(PlayerRun.Login +
            Hub + "pk3v3/Image\nwait 5\n" +
            "call " + Kof + " KofFifger.modelClick 2\nwait 2\nclick " + Kof + "/selectMo(Clone)/selectMo/mask/content/item(Clone)[1]/head\n" +
            "click " + Kof + "/selectMo(Clone)/selectMo/ok\ncall MainCameraUM/dialogisOK DialogisOK.okClick\nwait 5\n" +
            "call " + Kof + " KofFifger.ClickMatch\nwait 200\nquit\n", overlay: "IJ");
        Assert.DoesNotContain("Exception", o);
        Assert.Contains("kuafu(Clone)/itemParent/t2/name: <color=#48FF00FF>二區</color>\\n阿強", o);
        Assert.Contains("kuafu(Clone)/shengDianTxt: <size=38>12</size>\\n勝點", o);
        Assert.Contains("kuafu(Clone)/ctTxt: 挑戰次數:5", o);
        Assert.Contains("WorldSynPk/startWorldPk", o);
        Assert.Contains("kof(Clone)/RoomContent/r1/name: [10]火龍", o);
        Assert.Contains("RemainingNumber: 剩余 3 次", o);
        Assert.Contains("kof(Clone)/RoomContent/r2/name: [8]石巨人", o);
        Assert.Contains("匹配成功，對手：二區 阿強", o);
        Assert.Contains("RemainingNumber: 剩余 2 次", o);
    }

    /// <summary>
    /// Runs with no overlay. The cross-server call must stop at the food-chain-45 gate. Filling kof
    /// slot 1 must give the line-up-locked message, and no kofBattle request may appear.
    /// </summary>
    [Fact]
    public void I5_CrossServerNeedsFoodChain45AndKofSlotsStayFilled()
    {
        // Here kof opens through Open("kof") in the same session, right after the refused
        // cross-server call.
        string o = PlayerRun.Run(PlayerRun.Login + Open("kuafu") + "call " + Kuafu + " KuaFuZhan.worldPk 1\nwait 2\n" +
            Open("kof") +
            "call " + Kof + " KofFifger.modelClick 1\nwait 2\nclick " + Kof + "/selectMo(Clone)/selectMo/mask/content/item(Clone)[1]/head\n" +
            "click " + Kof + "/selectMo(Clone)/selectMo/ok\ncall MainCameraUM/dialogisOK DialogisOK.okClick\nwait 2\nquit\n");
        Assert.Contains("食物鏈45才可以參加榮耀的跨服戰！", o);
        Assert.DoesNotContain("WorldSynPk/startWorldPk", o);
        Assert.Contains("上陣完畢后不能更換生物，每日零點重置陣容", o);
        Assert.DoesNotContain("Kof/kofBattle", o);
    }

    /// <summary>
    /// Escort panel path, followed by the tile opener built on Hub.
    /// </summary>
    const string Escort = "Window/dialog/escort";
    const string OpenEscort = Hub + "husong/Image\nwait 5\n";

    /// <summary>
    /// Lists escorts, starts escort option 2, collects the reward, then clicks another player's
    /// model, which the test name calls robbing. The final wait 60 lets that fight's result lines
    /// be logged.
    /// </summary>
    [Fact]
    public void I10_EscortListStartRewardAndRob()
    {
        string o = PlayerRun.Run(PlayerRun.Login + OpenEscort + "show " + Escort + "/parentContent\n" +
            "call " + Escort + " Escort.husong 2\nwait 3\ncall " + Escort + " Escort.getJiangLi\nwait 3\n" +
            "click " + Escort + "/parentContent/item(Clone)[1]/model\nwait 60\nquit\n", overlay: "IJ");
        Assert.DoesNotContain("Exception", o);
        Assert.Contains("item(Clone)/name: [12]小明", o);
        Assert.Contains("escort/timeTxt: 您還未開始護送", o);
        Assert.Contains("dialogisOK/titleTxt: 開始護送，60分鐘后可領取獎勵", o);
        Assert.Contains("escort/timeTxt: 護送時間:0分鐘", o);
        // The two gold snapshots, 5800 and 5250, differ by 550; both only need to appear somewhere
        // in the output.
        Assert.Contains("MainCameraUM/jinBi: 5800", o);
        Assert.Contains("MainCameraUM/tiliTxt: 75/70", o);
        Assert.Contains("MainCameraUM/jinBi: 5250", o);
    }

    /// <summary>
    /// Under IJRefuse, starting escort option 3 must be refused for lack of gold. No escort-time
    /// text may appear anywhere in the run.
    /// </summary>
    [Fact]
    public void I10_EscortRefusedWithoutGold()
    {
        string o = PlayerRun.Run(PlayerRun.Login + OpenEscort + "call " + Escort + " Escort.husong 3\nwait 3\nquit\n", overlay: "IJRefuse");
        Assert.Contains("MainCameraUM/messageRect/txt: 金幣不足，無法護送", o);
        Assert.DoesNotContain("護送時間", o);
    }

    const string Store = "Window/dialog/blck(Clone)";
    /// <summary>
    /// The warehouse is reached from the in-tribe panel through InBuLuo.showWZCK, which places the
    /// clone under Window/dialog.
    /// </summary>
    const string OpenStore = OpenTribe + "wait 5\ncall " + InBl + " InBuLuo.showWZCK Window/dialog\nwait 5\n";

    /// <summary>
    /// Selects warehouse slot c1, opens the member list and gives the item to a member after the
    /// confirm dialog. It then selects c1 again and destroys it after a second confirm.
    /// </summary>
    [Fact]
    public void J3_TribeWarehouseViewGiveDestroy()
    {
        // Slot c1 is clicked a second time before destroy, because destroy acts on the current
        // selection.
        string o = PlayerRun.Run(PlayerRun.Login + OpenStore +
            "click " + Store + "/ckParent/c1/btn\nwait 5\ncall " + Store + " BlStore.showJlUI\nwait 5\n" +
            "click " + Store + "/itemParent/item(Clone)[1]\ncall MainCameraUM/dialogisOK DialogisOK.okClick\nwait 5\n" +
            "click " + Store + "/ckParent/c1/btn\nwait 5\ncall " + Store + " BlStore.destroy\ncall MainCameraUM/dialogisOK DialogisOK.okClick\nwait 5\nquit\n", overlay: "IJ");
        Assert.DoesNotContain("Exception", o);
        Assert.Contains("blck(Clone)/bInfo/_name: 鐵劍", o);
        Assert.Contains("blck(Clone)/bInfo/type: 類型:裝備", o);
        Assert.Contains("blck(Clone)/itemParent/item(Clone)/val1: 小明", o);
        Assert.Contains("dialogisOK/titleTxt: 確定將<color=red>【鐵劍】</color>贈予<color=Yellow>小明</color>?", o);
        Assert.Contains("贈送成功", o);
        Assert.Contains("物品已銷毀", o);
    }

    /// <summary>
    /// Calling destroy with no slot clicked must give the choose-first message and send no
    /// destroyCkwp request.
    /// </summary>
    [Fact]
    public void J3_DestroyNeedsAnItemChosen()
    {
        string o = PlayerRun.Run(PlayerRun.Login + OpenStore + "call " + Store + " BlStore.destroy\nwait 2\nquit\n", overlay: "IJ");
        Assert.Contains("請先選擇要銷毀的物品!", o);
        Assert.DoesNotContain("destroyCkwp", o);
    }

    /// <summary>
    /// The boss panel is cloned inside the in-tribe panel, so it is removed along with that panel.
    /// </summary>
    const string TribeBoss = InBl + "/buluoboss(Clone)";

    /// <summary>
    /// Opens the boss through tab 7, attacks once and closes. The final show of the in-tribe panel
    /// must no longer list the boss's health text.
    /// </summary>
    [Fact]
    public void J4_TribeBossInfoAttackAndClose()
    {
        string o = PlayerRun.Run(PlayerRun.Login + OpenTribe + "wait 5\ncall " + InBl + " InBuLuo.click 7\nwait 5\n" +
            "call " + TribeBoss + " TribalPeriphery.tzBoss\nwait 30\ncall " + TribeBoss + " TribalPeriphery.close\nwait 3\nshow " + InBl + "\nquit\n", overlay: "IJ");
        Assert.DoesNotContain("Exception", o);
        Assert.Contains("buluoboss(Clone)/shengMing: 當前生命值:45000", o);
        Assert.Contains("buluoboss(Clone)/coldText: 可挑戰次數：1", o);
        Assert.Contains("buluoboss(Clone)/ziYuanText: 3000", o);
        Assert.Contains("Option/pkBlBoss", o);
        // Looks only at output after the last show, so the health line printed while the panel was
        // open does not count.
        Assert.DoesNotContain(TribeBoss + "/shengMing", o.Substring(o.LastIndexOf("> show")));
    }

    /// <summary>
    /// Under IJRefuse the boss attack must be refused with the no-attacks-left message.
    /// </summary>
    [Fact]
    public void J4_TribeBossRefusedWhenAttacksUsed()
    {
        string o = PlayerRun.Run(PlayerRun.Login + OpenTribe + "wait 5\ncall " + InBl + " InBuLuo.click 7\nwait 5\n" +
            "call " + TribeBoss + " TribalPeriphery.tzBoss\nwait 3\nquit\n", overlay: "IJRefuse");
        Assert.Contains("MainCameraUM/messageRect/txt: 今日挑戰次數已用完", o);
    }

    const string Land = "Window/dialog/lingDi";
    const string OpenLand = Hub + "lingDi/Image\nwait 5\n";

    /// <summary>
    /// Lists territories, occupies parentTf_1, waits 20 for the result, then claims the reward
    /// through the confirm dialog.
    /// </summary>
    [Fact]
    public void J6_TerritoryListOccupyAndReward()
    {
        string o = PlayerRun.Run(PlayerRun.Login + OpenLand + "show " + Land + "/parentTf\nclick " + Land + "/parentTf/parentTf_1\nwait 20\n" +
            "call " + Land + " LingDi.getRewardClick\ncall MainCameraUM/dialogisOK DialogisOK.okClick\nwait 5\nquit\n", overlay: "IJ");
        Assert.DoesNotContain("Exception", o);
        Assert.Contains("parentTf/parentTf_0: 小明", o);
        Assert.Contains("parentTf/parentTf_2/shiwulian: 8", o);
        Assert.Contains("lingDi/infoTxt: 區域:2區\\n今日剩余占領次數：3\\n你還未占領領地", o);
        Assert.Contains("LingDi/occupyLingDi", o);
        Assert.Contains("MainCameraUM/jinBi: 5600", o);
        // Looks only at output before the first click on the territory panel. IndexOf returning -1
        // there would make Substring throw rather than fail the assert.
        Assert.Contains("parentTf/parentTf_1: 【點擊占領】", o.Substring(0, o.IndexOf("> click " + Land)));   // the free territory shows on the first open
    }

    /// <summary>
    /// Under IJRefuse, clicking a territory must be refused with the no-occupations-left message.
    /// </summary>
    [Fact]
    public void J6_OccupyRefusedWhenNoneLeft()
    {
        string o = PlayerRun.Run(PlayerRun.Login + OpenLand + "click " + Land + "/parentTf/parentTf_1\nwait 5\nquit\n", overlay: "IJRefuse");
        Assert.Contains("MainCameraUM/messageRect/txt: 今日占領次數已用完", o);
    }

    const string Temple = "Window/dialog/tongling(Clone)";
    const string OpenTemple = Hub + "tongling/Image\nwait 5\n";

    /// <summary>
    /// One run joins the listed room, fills slot 2, readies, waits 200 for the fight, opens the
    /// chest and leaves. A second run creates a room with createTl 2, and its title must read
    /// differently from the joined room's.
    /// </summary>
    [Fact]
    public void I8_TempleJoinRoomLineUpReadyFightChestAndLeave()
    {
        // closeRoomClick opens a confirm dialog, so DialogisOK.okClick must follow before the
        // final show of the panel.
        string o = PlayerRun.Run(PlayerRun.Login + OpenTemple + "show " + Temple + "/seleltRoomParent\n" +
            "click " + Temple + "/seleltRoomParent/seletRoomTtem(Clone)\nwait 5\ncall " + Temple + " TongLing.battle 2\ncall " + Temple + " TongLing.showChoose\nwait 2\n" +
            "click " + Temple + "/selectMo(Clone)/selectMo/mask/content/item(Clone)/head\nclick " + Temple + "/selectMo(Clone)/selectMo/ok\nwait 5\n" +
            "call " + Temple + " TongLing.ready\nwait 200\ncall " + Temple + " TongLing.openBaoXiang\nwait 5\ncall " + Temple + " TongLing.closeRoomClick\n" +
            "call MainCameraUM/dialogisOK DialogisOK.okClick\nwait 5\nshow " + Temple + "\nquit\n", overlay: "IJ");
        Assert.DoesNotContain("Exception", o);
        Assert.Contains("seletRoomTtem(Clone)/name: 小明的隊伍", o);
        Assert.Contains("tongling(Clone)/roomGm/roomTitle: 當前第1關(普通)", o);
        Assert.Contains("tongling(Clone)/roomGm/roomOwner: 小明", o);
        Assert.Contains("selectRoomParent_0/name: [12]小明", o);
        Assert.Contains("selectRoomParent_1/name: [10]魔谷勇者", o);
        Assert.Contains("tongling(Clone)/roomGm/readyText: 已準備", o);
        // The escaped quotes match the polled reload's JSON text, which must carry that state
        // value.
        Assert.Contains("TongLing/tlReLoad: {\"state\": \"3\"", o);
        Assert.Contains("MainCameraUM/jinBi: 5300", o);
        Assert.Contains("你打開終極寶箱獲得:生命藥水", o);
        Assert.Contains("已退出房間", o);
        Assert.DoesNotContain("roomGm/", o.Substring(o.LastIndexOf("> show")));   // the room's texts left with it
        string c = PlayerRun.Run(PlayerRun.Login + OpenTemple + "call " + Temple + " TongLing.createTl 2\nwait 5\nquit\n", overlay: "IJ");
        Assert.Contains("tongling(Clone)/roomGm/roomTitle: 當前第1關(困難)", c);
        Assert.Contains("tongling(Clone)/roomGm/roomOwner: 魔谷勇者", c);
        Assert.Contains("tongling(Clone)/roomGm/leftCountTxt: 剩余獎勵次數:3", c);
        // The room created in the second run must not log an owner-change message.
        Assert.DoesNotContain("房主變更", c);
    }

    /// <summary>
    /// Joins the room, opens the picker for slot 2 and confirms with nothing chosen. This must be
    /// refused without a tlBattle request.
    /// </summary>
    [Fact]
    public void I8_TempleLineUpNeedsAMonster()
    {
        string o = PlayerRun.Run(PlayerRun.Login + OpenTemple + "click " + Temple + "/seleltRoomParent/seletRoomTtem(Clone)\nwait 5\n" +
            "call " + Temple + " TongLing.battle 2\ncall " + Temple + " TongLing.showChoose\nwait 2\nclick " + Temple + "/selectMo(Clone)/selectMo/ok\nwait 2\nquit\n", overlay: "IJ");
        Assert.Contains("您還未選擇出戰生物！", o);
        Assert.DoesNotContain("TongLing/tlBattle", o);
    }

    const string Legion = "Window/dialog/sgjuntuan(Clone)";
    const string OpenLegion = Hub + "moShou/Image\nwait 5\n";

    [Fact]
    public void I9_LegionCreateRoomLineUpReadyMapTargetAndPolledFight()
    {
        // Creates a room, fills slot 1, readies and waits 130. It then opens the map, shows it and
        // clicks a monster button. The 200-second wait lets the polled fight lines arrive.
        string o = PlayerRun.Run(PlayerRun.Login + OpenLegion + "show " + Legion + "/seleltRoomParent\ncall " + Legion + " OldLegion.createJT\nwait 5\n" +
            "call " + Legion + " OldLegion.battle 1\ncall " + Legion + " OldLegion.showChoose\nwait 2\nclick " + Legion + "/selectMo(Clone)/selectMo/mask/content/item(Clone)/head\n" +
            "click " + Legion + "/selectMo(Clone)/selectMo/ok\nwait 5\ncall " + Legion + " OldLegion.ready\nwait 130\n" +
            "call " + Legion + " OldLegion.openMap\nwait 5\nshow " + Legion + "/roomGm/monMap\nclick " + Legion + "/roomGm/monMap/mapContent/monBtn(Clone)\nwait 200\nquit\n", overlay: "IJ");
        Assert.DoesNotContain("Exception", o);
        Assert.Contains("seletRoomTtem(Clone)/name: 小明的軍團", o);
        Assert.Contains("sgjuntuan(Clone)/roomGm/roomTitle: 魔谷勇者", o);
        Assert.Contains("sgjuntuan(Clone)/roomGm/leftCountTxt: 剩余獎勵次數:3", o);
        Assert.Contains("RoomContent_0/name: [10]魔谷勇者", o);
        Assert.Contains("RoomContent_1/name: [12]小明", o);
        Assert.Contains("sgjuntuan(Clone)/roomGm/readyText: 已準備", o);
        // Expected against row 0, whose name line is the room owner's.
        Assert.Contains("RoomContent_0/des: <size=30>(攻擊+10%)</size>", o);
        Assert.Contains("monBtn(Clone) [button]: 狼人首領<color=yellow>(2星)</color>", o);
        Assert.Contains("隊長選定目標,即將開始戰斗!", o);
        Assert.Contains("JunTuan/jtReLoad: {\"state\": \"3\"", o);
        Assert.Contains("MainCameraUM/jinBi: 5350", o);
    }

    /// <summary>
    /// Joins someone else's room, where the title names another owner, so picking a map target must
    /// be refused and no goJTPK request sent.
    /// </summary>
    [Fact]
    public void I9_LegionMapTargetIsForTheLeaderOnly()
    {
        string o = PlayerRun.Run(PlayerRun.Login + OpenLegion + "click " + Legion + "/seleltRoomParent/seletRoomTtem(Clone)\nwait 5\n" +
            "call " + Legion + " OldLegion.openMap\nwait 5\nclick " + Legion + "/roomGm/monMap/mapContent/monBtn(Clone)\nwait 2\nquit\n", overlay: "IJ");
        Assert.Contains("sgjuntuan(Clone)/roomGm/roomTitle: 小明", o);
        Assert.Contains("你不是隊長,無法進行該操作!", o);
        Assert.DoesNotContain("JunTuan/goJTPK", o);
    }

    const string War = "Window/dialog/banpaiFight(Clone)";
    /// <summary>
    /// The tribe war is tab 6 of the in-tribe panel; every war test starts from this opener.
    /// </summary>
    const string OpenWar = OpenTribe + "wait 5\ncall " + InBl + " InBuLuo.click 6\nwait 5\n";

    /// <summary>
    /// Opens the room list, creates a room, fills slot 1, readies and waits 130. It then opens the
    /// faction map and challenges the listed tribe, waiting 300 for the fight lines.
    /// </summary>
    [Fact]
    public void J5_TribeWarCreateRoomLineUpReadyMapChallengeAndPolledFight()
    {
        string o = PlayerRun.Run(PlayerRun.Login + OpenWar + "call " + War + " FightOfFaction.selectRoom\nwait 5\nshow " + War + "/selectRoomGm/seleltRoomParent\n" +
            "call " + War + " FightOfFaction.createRoom\nwait 5\ncall " + War + " FightOfFaction.battle 1\ncall " + War + " FightOfFaction.showChoose\nwait 2\n" +
            "click " + War + "/selectMo(Clone)/selectMo/mask/content/item(Clone)/head\nclick " + War + "/selectMo(Clone)/selectMo/ok\nwait 5\n" +
            "call " + War + " FightOfFaction.ready\nwait 130\ncall " + War + " FightOfFaction.OpenMap\nwait 5\nshow " + War + "/facMap\n" +
            "click " + War + "/facMap/mapContent/facMonBtn(Clone)\nwait 300\nquit\n", overlay: "IJ");
        Assert.DoesNotContain("Exception", o);
        Assert.Contains("seletRoomTtem(Clone)/name: 小明", o);
        Assert.Contains("banpaiFight(Clone)/buluoNameText: 龍之谷", o);
        Assert.Contains("banpaiFight(Clone)/fightRoom/roomTxt: 魔谷勇者", o);
        Assert.Contains("banpaiFight(Clone)/bljf: 120", o);
        Assert.Contains("banpaiFight(Clone)/blzyText: 3000", o);
        Assert.Contains("RoomContent_1/name: [12]小明", o);
        Assert.Contains("banpaiFight(Clone)/fightRoom/readyText: 已準備", o);
        // The button text puts the tribe line and the team size on separate lines, joined by a
        // literal backslash-n.
        Assert.Contains("facMonBtn(Clone) [button]: 火焰部落(小酋長)\\n<color=yellow>(3人隊伍)</color>", o);
        Assert.Contains("banpaiFight(Clone)/daoshijiText: 已向火焰部落發起挑戰", o);
        Assert.Contains("banpaiFight(Clone)/daoshijiText: 即將開始戰斗!", o);
    }

    /// <summary>
    /// Joins the listed room rather than creating one, so the player is not leader. The challenge
    /// must then be refused without a goBlPK request.
    /// </summary>
    [Fact]
    public void J5_TribeWarChallengeIsForTheLeaderOnly()
    {
        string o = PlayerRun.Run(PlayerRun.Login + OpenWar + "call " + War + " FightOfFaction.selectRoom\nwait 5\n" +
            "click " + War + "/selectRoomGm/seleltRoomParent/seletRoomTtem(Clone)\nwait 5\ncall " + War + " FightOfFaction.OpenMap\nwait 5\n" +
            "click " + War + "/facMap/mapContent/facMonBtn(Clone)\nwait 2\nshow " + War + "\nquit\n", overlay: "IJ");
        Assert.Contains("banpaiFight(Clone)/fightRoom/roomTxt: 小明", o);
        // Only output after the last show counts; the room list must be absent once the player is
        // inside a room.
        Assert.DoesNotContain("seleltRoomParent", o.Substring(o.LastIndexOf("> show")));   // the room list closed on joining
        Assert.Contains("你不是隊長,無法進行該操作!", o);
        Assert.DoesNotContain("FactionFight/goBlPK", o);
    }
}
