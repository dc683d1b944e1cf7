/*
 * Drives the monster screens (stats, equipment, creation, training, spores, handbook guides,
 * formations, talents and capture) through scripts run by PlayerRun.Run, and checks the returned
 * text. Each test starts with PlayerRun.Login plus a panel-opening constant, then chains calls,
 * clicks, types and waits, and usually answers confirm dialogs with the shared Ok step. Overlays
 * such as Monsters, MonsterRefuse, Adventure30 and TrainingWait pick the starting state or the
 * refusals each case needs. Several tests run twice in one method, once below a level gate and
 * once above it. Regex counts and Substring after markers limit a check to the number of requests
 * made or to output after a given command.
 */
using Xunit;

/// <summary>Section C: the monster screens (jobs C1–C9), from the player's start.</summary>
public class MonsterTests
{
    // Every run logs in with an overlay login of this section's own (tests/data/*/Command): two monsters, the items the jobs use.
    // a main-window button opens a panel the scene holds closed
    const string Show = "call MainCameraUM/showGmScritp ShowGameObject.showGM ";
    /// <summary>
    /// Opens the monster screen. Most tests here start with this step or with one of the openers
    /// built on it.
    /// </summary>
    const string Open = Show + "Window/dialog/Monsters\nwait 5\n";
    /// <summary>
    /// Confirms the shared dialog, then waits so that the confirmed action's output appears before
    /// the next command.
    /// </summary>
    const string Ok = "call MainCameraUM/dialogisOK DialogisOK.okClick\nwait 3\n";
    /// <summary>
    /// Ends in a dot so that callers add the MonsterSelect method name and any argument.
    /// </summary>
    const string MS = "call Window/dialog/Monsters/bg/monsterSelect MonsterSelect.";

    [Fact]
    public void C1_MonsterScreenShowsStatsAndAppliesEachAction()
    {
        // The two clicks select monster 0 and then monster 1. The following actions (personality
        // change, talent points, binding, re-roll, rename, rebirth and sacrifice) all apply to the
        // second monster.
        string o = PlayerRun.Run(PlayerRun.Login + Open
            + "click Window/dialog/Monsters/bg/monsterSelect/monsItemParent/monsterItem(Clone)[0]\n"
            + "click Window/dialog/Monsters/bg/monsterSelect/monsItemParent/monsterItem(Clone)[1]\n"
            + "click Window/dialog/Monsters/bg/monsterSelect/skParent/skParent_0\n"
            + MS + "xingGeConvet\n" + Ok
            + "call Window/dialog/Monsters/bg/monsterSelect/xingGeLabel MonCanXingGe.skillClick\n"
            + MS + "showHuiGenDia\n" + MS + "huigenClickAdd 0\n" + MS + "huigenClickAdd 0\n" + MS + "feiPeiClick\nwait 3\n"
            + MS + "bangDingSKillClick\nclick Window/dialog/Monsters/bg/monsterSelect/bangDingSkillDg/bg/sks/sks_0\n" + Ok
            + MS + "reloadAttClick\n" + Ok + MS + "doNewAtt\n" + Ok
            + MS + "gaiMingClick\ntype Window/dialog/Monsters/bg/monsterSelect/MGM/newNickName 小火\ncall Window/dialog/Monsters/bg/monsterSelect/MGM MonGaiMing.submit\nwait 3\n"
            + MS + "zhuanSheng\n" + Ok
            + MS + "xianjiMos\n" + Ok + "quit\n", overlay: "Monsters");
        Assert.Contains("Window/dialog/Monsters/bg/monsterSelect/nameJh: 石巨人", o);
        Assert.Contains("monsterSelect/SkillDescription/Text: <size=30><color=#FFF800FF>堅甲</color>", o);   // its skill button tapped
        Assert.Contains("Window/dialog/Monsters/bg/monsterSelect/JiaCheng/Text: 生命值+10%", o);
        Assert.Contains("成功轉換為：【膽小】性格", o);
        Assert.Contains("Window/dialog/Monsters/bg/monsterSelect/xingGe: 膽小", o);
        Assert.Contains("descriptionGm: 【膽小】\\n速度提高", o);
        // Two calls to huigenClickAdd 0 put two points into strength before feiPeiClick, so
        // strength reads 2.
        Assert.Contains("Window/dialog/Monsters/bg/monsterSelect/hgLiLiang: 力量:2", o);
        Assert.Contains("Window/dialog/Monsters/bg/monsterSelect/hgHuiGen: 當前慧根:1", o);
        Assert.Contains("Window/dialog/Monsters/bg/monsterSelect/huigenTxt: 0", o);
        Assert.Contains("是否確定綁定【堅甲】", o);
        Assert.Contains("綁定成功", o);
        Assert.Contains("strengthInfo/cg: (<color=#38F94AFF>↑0.3</color>)", o);
        Assert.Contains("quickInfo/cg: (<color=#DF7171FF>↓0.2</color>)", o);
        Assert.Contains("Window/dialog/Monsters/bg/monsterSelect/minji: 30 (<color='#FFFFFFFF'>+0.2</color>)", o);
        Assert.Contains("Window/dialog/Monsters/bg/monsterSelect/nameJh: 小火", o);
        // After the rebirth, the monster is back at level 1 with 0 of 100 experience.
        Assert.Contains("Window/dialog/Monsters/bg/monsterSelect/level: 1(<size=20>0/100</size>)", o);
        Assert.Contains("wpGmItem(Clone)/name: 生命藥水", o);
        // The sacrifice leaves 1 monster of the capacity of 22.
        Assert.Contains("Window/dialog/Monsters/bg/monsterSelect/shengWuTxt: 生物<size=30><color=#9FD7FFFF>(1/22)</color></size>", o);
        Assert.DoesNotContain("Exception", o);   // the answers name the monster the user picked (the second), not the first
    }

    [Fact]
    public void C1_RecolourAndFateOfALevel50VariantMonster()
    {
        // Fate is viewed and reset. Recolour is then submitted twice: once with the slider
        // untouched and once after setting it to 120.
        string o = PlayerRun.Run(PlayerRun.Login + Open
            + MS + "yuanFenClick\nwait 2\n" + MS + "reloadYuanFenClick\n" + Ok
            + MS + "OpenBianSe\nclick Window/dialog/Monsters/bg/BianSe/sumbitBt\n" + Ok + "wait 20\n"   // the colour it has, slider untouched
            + MS + "OpenBianSe\ncall Window/dialog/Monsters/bg/BianSe/bianSeSlider Slider.set_value 120\n"
            + "click Window/dialog/Monsters/bg/BianSe/sumbitBt\n" + Ok + "wait 20\nshow Window/dialog\nquit\n", overlay: "MonsterLv50");
        Assert.Contains("yuanFenGm_0/des: 火龍與鐵劍", o);
        Assert.Contains("yuanFenGm_1/att: 生命+50", o);
        Assert.Contains("緣分已重置", o);
        Assert.Contains("yuanFenGm_0/att: 敏捷+8", o);
        // The slider opens at the monster's own colour, 30, which is why the first submit keeps
        // that colour.
        Assert.Contains("Window/dialog/Monsters/bg/BianSe/colorText: 顏色值:30", o);   // the slider runs to 360: it opens at the monster's colour
        Assert.Contains("Window/dialog/Monsters/bg/BianSe/colorText: 顏色值:120", o);
        // Both submits send a recolour request, including the one where the slider was not moved,
        // so exactly two appear.
        Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(o, "index.php/Monster/bianSe:").Count);
        Assert.Contains("變色成功", o);
        Assert.DoesNotContain("Exception", o);
        // The final show of Window/dialog lists no submit button, so the recolour panel is closed
        // after the last confirm.
        Assert.DoesNotContain("Window/dialog/Monsters/bg/BianSe/sumbitBt", o.Substring(o.LastIndexOf("> show")));
    }

    /// <summary>
    /// Uses the Monsters overlay, whose monsters are not variants and are below level 50, and no
    /// talent points have been assigned. Each action is refused.
    /// </summary>
    [Fact]
    public void C1_MistakesTheMonsterScreenChecks()
    {
        // The names tried are one character long (too short) and one that contains a banned word.
        string o = PlayerRun.Run(PlayerRun.Login + Open
            + MS + "OpenBianSe\n" + MS + "yuanFenClick\n"
            + MS + "showHuiGenDia\n" + MS + "feiPeiClick\n"
            + MS + "gaiMingClick\ntype Window/dialog/Monsters/bg/monsterSelect/MGM/newNickName 火\ncall Window/dialog/Monsters/bg/monsterSelect/MGM MonGaiMing.submit\n"
            + "type Window/dialog/Monsters/bg/monsterSelect/MGM/newNickName 官方客服\ncall Window/dialog/Monsters/bg/monsterSelect/MGM MonGaiMing.submit\n"
            + MS + "zhuanSheng\n" + Ok + MS + "zhuanSheng\nquit\n", overlay: "Monsters");
        Assert.Contains("該生物不是異形不能變色", o);
        Assert.Contains("怪物等級達到50級解鎖緣分", o);
        Assert.Contains("您還未分配屬性", o);
        Assert.Contains("名字應該大于2個字符小于6位", o);
        Assert.Contains("操作失敗,含有違禁字:", o);   // a word of the dirty_words list
        // the one compass is used up: the second rebirth asks no server, it opens the diamond exchange for item 2002
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(o, "index.php/Monster/zhuanSheng:"));
        // LastIndexOf finds the last echoed rebirth call, so only the output after the second
        // rebirth is searched.
        Assert.Contains("index.php/Shop/getPriceZuanShi", o.Substring(o.LastIndexOf("MonsterSelect.zhuanSheng")));
        // Both rename attempts are refused before any request, so changeMonName never appears.
        Assert.DoesNotContain("changeMonName", o);
    }

    /// <summary>
    /// Ends in a dot so that callers add the WupinSelect method name and any argument.
    /// </summary>
    const string WS = "call Window/dialog/Monsters/bg/rightZhuangBei WupinSelect.";
    /// <summary>
    /// Ends in a slash so that callers add the slot's index, as in Slot + "0".
    /// </summary>
    const string Slot = "click Window/dialog/Monsters/bg/rightZhuangBei/selectWupin/";   // the picker's item slots

    /// <summary>
    /// Equips slot 0, unequips it, opens the gene list, then uses bag item 7, a skill stone, which
    /// sends the player to the learning list.
    /// </summary>
    [Fact]
    public void C2_EquipUnequipGeneListAndSkillStone()
    {
        string o = PlayerRun.Run(PlayerRun.Login + Open
            + WS + "OpenZhuangbeiPanel 0\nwait 5\n" + Slot + "0\n" + WS + "zhuangbeiZb\nwait 3\n"
            + WS + "zhuangbeiUP 0\n" + WS + "zhuangbeiZb\nwait 3\n"
            + WS + "OpenZhuangbeiPanel 1\nwait 5\n"
            + Show + "Window/dialog/backpacks\nwait 5\nclick Window/dialog/backpacks/backPackParent/wupinItem(Clone)[7]\ncall Window/dialog/backpacks Backpacks.dialogOkClick\nwait 5\n" + Slot + "0\n" + WS + "zhuangbeiZb\n" + Ok + "quit\n", overlay: "Monsters");
        Assert.Contains("selectWupin/0/name: 鐵劍", o);
        Assert.Contains("rightZhuangBei/pageTxt: 1/1", o);
        Assert.Contains("rightZhuangBei/zbShuxing: 攻擊力+5\\n護甲+3", o);
        Assert.Contains("裝備成功", o);
        Assert.Contains("Window/dialog/Monsters/bg/monsterSelect/ack: 86", o);
        Assert.Contains("rightZhuangBei/dialogSuTxt: 卸下", o);
        Assert.Contains("操作成功", o);
        Assert.Contains("Window/dialog/Monsters/bg/monsterSelect/ack: 81", o);
        Assert.Contains("selectWupin/0/name: 火焰基因", o);
        Assert.Contains("請在技能面板進行學習！", o);   // the bag's stone opens the monster screen's stone list
        Assert.Contains("rightZhuangBei/dialogSuTxt: 學習", o);
        Assert.Contains("<color=#00AAFFFF>【火球】</color><color=#CCF6FFFF>(longzu)</color>\\n噴出火球", o);
        Assert.Contains("恭喜你,你的火龍聰慧的學會了火球", o);
    }

    [Fact]
    public void C2_EmptySlotAndServerRefusals()
    {
        // In order: slot 3 is empty, there is nothing to take off, the level is too low to equip
        // slot 0, and a skill stone for a skill already known.
        string o = PlayerRun.Run(PlayerRun.Login + Open
            + WS + "OpenZhuangbeiPanel 0\nwait 5\n" + Slot + "3\n" + WS + "zhuangbeiUP 0\n"
            + Slot + "0\n" + WS + "zhuangbeiZb\nwait 3\n"
            + WS + "OpenPanGuShi\nwait 5\n" + Slot + "0\n" + WS + "zhuangbeiZb\n" + Ok + "quit\n", overlay: "MonsterRefuse");
        Assert.Contains("空", o);
        Assert.Contains("沒有裝備", o);
        Assert.Contains("生物等級不足,不能裝備", o);
        // The refused equip leaves attack unchanged, so the value it would reach never shows.
        Assert.DoesNotContain("Window/dialog/Monsters/bg/monsterSelect/ack: 86", o);
        Assert.Contains("已學會該技能", o);
        Assert.DoesNotContain("學會了", o);
    }

    /// <summary>
    /// Ends in a dot so that callers add the CreateMoester method name and any argument.
    /// </summary>
    const string CM = "call Window/dialog/createMoester/xibaoMons CreateMoester.";
    /// <summary>
    /// The lab opens from the main window, and the creation panel's paths are only valid after this
    /// step.
    /// </summary>
    const string OpenCreate = "click Window/ScenceWinowMain/itemScroll/createMonster\nwait 5\n";   // the main window's lab button

    /// <summary>
    /// Views the two cell sources, adds cell 0 twice and cell 1 once, creates a monster, then
    /// sacrifices the result from the monster screen.
    /// </summary>
    [Fact]
    public void C3_CreateAMonsterFromThreeCellsThenSacrificeIt()
    {
        string o = PlayerRun.Run(PlayerRun.Login + OpenCreate
            + "press Window/dialog/createMoester/xibaoMons/source/0 25\npress Window/dialog/createMoester/xibaoMons/source/1 25\n"
            + CM + "addYs 0\n" + CM + "addYs 0\n" + CM + "addYs 1\n" + CM + "submit\nwait 200\n"
            + Open + "call Window/dialog/createMoester/xibaoMons/resultGm CreateMoResult.xianjiMos\n" + Ok
            + "show Window/dialog/createMoester\nquit\n", overlay: "Monsters");
        Assert.Contains("xibaoMons/txtCount0: 5", o);
        Assert.Contains("xibaoMons/txtCount1: 3", o);
        Assert.Contains("source/0/txt: 普通細胞\\n普通的細胞", o);
        Assert.Contains("source/1/txt: 獸族細胞\\n獸族的細胞", o);
        // Traced: cell 0 goes from 5 to 3 after two adds, and cell 1 goes from 3 to 2 after one.
        Assert.Contains("xibaoMons/txtCount0: 3", o);
        Assert.Contains("xibaoMons/txtCount1: 2", o);
        Assert.Contains("xibaoMons/pjTxt: SSS", o);
        Assert.Contains("resultTitle: 恭喜創造出萬中無一的異形寵  <color=#00FF0CFF>幽靈貓</color>", o);
        Assert.Contains("resultSuxin: 力量:27(<color=#FFED00FF>+4.2</color>)", o);
        Assert.Contains("resultDesTxt: \\n單屬性大于4(強力)\\n總屬性大于10(稀有)\\n異形！！！(超級極品)", o);
        // The created monster brings the count to 3 before the sacrifice.
        Assert.Contains("Window/dialog/Monsters/bg/monsterSelect/shengWuTxt: 生物<size=30><color=#9FD7FFFF>(3/22)</color></size>", o);
        Assert.Contains("獻祭成功", o);
        // After the final show, the result panel's description is gone, so the sacrifice closed
        // it.
        Assert.DoesNotContain("resultDesTxt", o.Substring(o.LastIndexOf("> show")));
    }

    [Fact]
    public void C3_TooFewCellsFullTrayAndLockedTrainingAndFusion()
    {
        // One cell, then submit, is refused. Three more adds make four, and the fourth is refused
        // because the tray is full at three.
        string o = PlayerRun.Run(PlayerRun.Login + OpenCreate
            + CM + "addYs 0\n" + CM + "submit\n" + CM + "addYs 0\n" + CM + "addYs 0\n" + CM + "addYs 0\n"
            + CM + "OpenXunLian\n" + CM + "OpenRongHe\nquit\n", overlay: "Monsters");
        Assert.Contains("請先添加3個細胞", o);
        Assert.Contains("材料已滿，請創造", o);
        Assert.Contains("xunLianBt_0: 訓練\\n<size=25>冒險等級22解鎖</size>", o);
        Assert.Contains("開啟訓練功能，需要冒險等級到達22級！", o);
        Assert.Contains("開啟融合功能，需食物鏈到達29級！", o);
        // None of these steps reaches the server, so no createMonster request appears.
        Assert.DoesNotContain("Monster/createMonster", o);
    }

    const string JP = "Window/dialog/jiaoPei(Clone)";
    /// <summary>
    /// Opens the lab, then the training panel. Whether the panel loads depends on the overlay's
    /// adventure level.
    /// </summary>
    const string OpenTraining = OpenCreate + CM + "OpenXunLian\nwait 5\n";
    /// <summary>
    /// Answers the "hang a monster?" dialog, picks the first monster and confirms it. The wait lets
    /// the posting finish.
    /// </summary>
    const string HangUp = Ok + "click " + JP + "/selectMo(Clone)/selectMo/mask/content/item(Clone)[0]/head\nclick " + JP + "/selectMo(Clone)/selectMo/ok\nwait 20\n";

    /// <summary>
    /// The first run hangs a monster up, pairs it with partner 1, waits, and collects the growth.
    /// The second run hangs up and then takes the monster back.
    /// </summary>
    [Fact]
    public void C4_TrainingHangUpPairCollectAndTakeBack()
    {
        string o = PlayerRun.Run(PlayerRun.Login + OpenTraining + HangUp
            + "click " + JP + "/jpParent/jiaoPeiItem(Clone)[1]/jiaoPei\nwait 35\ncall " + JP + " JiaoPei.lQSW\nwait 3\nquit\n", overlay: "Adventure30");
        Assert.Contains(JP + "/jpParent/jiaoPeiItem(Clone)/name: 小紅的冰狐", o);
        Assert.Contains("你暫未選擇生物訓練，是否掛上生物選擇訓練對象？", o);
        Assert.Contains("content/item(Clone)/moName: 石巨人\\n(評分:15)", o);
        Assert.Contains("發布成功", o);
        Assert.Contains(JP + "/bg/playerMon/li: 力量成長:0.5", o);
        Assert.Contains(JP + "/bg/jiaopeitu/title: 等待訓練", o);
        Assert.Contains(JP + "/bg/jiaopeitu/title: 訓練中", o);
        Assert.Contains(JP + "/bg/jiaopeitu/Text: 剩余時間\\n00時59分59秒", o);
        Assert.Contains("領取成功", o);
        Assert.Contains("strengthInfo/cg: (<color=#38F94AFF>↑1.4</color>)", o);
        Assert.Contains("quickInfo/cg: (<color=#38F94AFF>↑0.8</color>)", o);

        o = PlayerRun.Run(PlayerRun.Login + OpenTraining + HangUp + "call " + JP + " JiaoPei.getBackSW\nwait 3\nquit\n", overlay: "Adventure30");
        Assert.Contains("已取回生物", o);
        // The search starts at the last getBackSW echo so that the "vacant" title is the one
        // written after the take-back.
        Assert.Contains(JP + "/bg/jiaopeitu/title: 空缺", o.Substring(o.LastIndexOf("JiaoPei.getBackSW")));   // after the take-back (screen lines of one command come in scene order)
    }

    [Fact]
    public void C4_TrainingLockedNothingPostedNothingChosenAndTooEarly()
    {
        // Under Monsters, the adventure level is below 22, so the panel refuses and never asks for
        // the training list.
        string o = PlayerRun.Run(PlayerRun.Login + OpenTraining + "quit\n", overlay: "Monsters");
        Assert.Contains("開啟訓練功能，需要冒險等級到達22級！", o);
        Assert.DoesNotContain("selectJiaoPeiInfo", o);

        // In order: collect, take back and next page with nothing posted; OK with no monster
        // chosen; a real pick; pairing with the system, confirmed at a cost of 10; then collecting
        // too early.
        o = PlayerRun.Run(PlayerRun.Login + OpenTraining + "call " + JP + " JiaoPei.lQSW\ncall " + JP + " JiaoPei.getBackSW\ncall " + JP + " JiaoPei.nextPage\nwait 3\n"
            + Ok + "click " + JP + "/selectMo(Clone)/selectMo/ok\n" + "click " + JP + "/selectMo(Clone)/selectMo/mask/content/item(Clone)[0]/head\nclick " + JP + "/selectMo(Clone)/selectMo/ok\nwait 20\n"
            + "call " + JP + " JiaoPei.jpWithMonIdIsOk\n" + Ok + "call " + JP + " JiaoPei.lQSW\nwait 3\nquit\n", overlay: "TrainingWait");
        Assert.Contains("沒有發布生物,無法領取生物!", o);
        Assert.Contains("沒有發布生物,無法取回生物!", o);
        Assert.Contains("已經沒有更多了", o);
        Assert.Contains("您還未選擇訓練生物！", o);
        Assert.Contains("系統很強大，你想和系統訓練需要\\n支付10 鑽石的。你確定？", o);
        Assert.Contains("MainCameraUM/zuanShi: 110", o);
        Assert.Contains("還差1時30分才能領取新生物,是否花費50鑽石立即領取生物(對方也可以立即領取)!", o);
        // The early-collect offer is left unconfirmed, so nothing is collected.
        Assert.DoesNotContain("領取成功", o);
    }

    const string BZ = "call Window/dialog/Monsters/baozi BaoZi.";
    /// <summary>
    /// Opens the monster screen, then the spore view.
    /// </summary>
    const string OpenSpores = Open + BZ + "showBaoZi\nwait 3\n";

    [Fact]
    public void C5_SporesShowImplantUpgradeDestroy()
    {
        // Slot 2 gets spore 3001, which is confirmed. Slot 0 is upgraded and then destroyed, each
        // after a confirm.
        string o = PlayerRun.Run(PlayerRun.Login + OpenSpores
            + BZ + "baoziClick 2\n" + BZ + "selectBaoZi 3001\n" + BZ + "selectBaoZiEnter\n" + Ok
            + BZ + "baoziClick 0\n" + BZ + "updateBaoZi\n" + Ok + BZ + "removeBaoZi\n" + Ok + "quit\n", overlay: "Monsters");
        Assert.Contains("baozi/p1/p1_1: Lv2", o);
        Assert.Contains("baozi/p1/att: 攻擊+60", o);
        Assert.Contains("baozi/p2/att: 防御+40", o);
        Assert.Contains("selectBaoZiParent_0_0: 攻擊×2", o);
        Assert.Contains("selectBaoZiParent_1_0: 防御×1", o);
        Assert.Contains("植入成功", o);
        // The implanted spore raises armour, shown right after the implant.
        Assert.Contains("Window/dialog/Monsters/bg/monsterSelect/huJia: 41", o);
        Assert.Contains("baozi/baoziTitle: 攻擊孢子", o);
        Assert.Contains("是否升級攻擊孢子？", o);
        Assert.Contains("升級成功", o);
        Assert.Contains("Window/dialog/Monsters/bg/monsterSelect/ack: 84", o);
        Assert.Contains("是否【銷毀】！！！攻擊孢子？", o);
        Assert.Contains("孢子已銷毀", o);
    }

    [Fact]
    public void C5_NoSporeChosenAndUpgradeRefused()
    {
        // Slot 2's entry is pressed twice without choosing a spore. Slot 1's upgrade is refused by
        // the MonsterRefuse overlay.
        string o = PlayerRun.Run(PlayerRun.Login + OpenSpores
            + BZ + "baoziClick 2\n" + BZ + "selectBaoZiEnter\n" + BZ + "BaoZiEnterOK\n"
            + BZ + "baoziClick 1\n" + BZ + "updateBaoZi\n" + Ok + "quit\n", overlay: "MonsterRefuse");
        Assert.Contains("請選擇需要移植的孢子！", o);
        Assert.DoesNotContain("addBaoZi", o);
        Assert.Contains("是否升級防御孢子？", o);
        Assert.Contains("孢子已達最高等級", o);
        // Nothing after the refusal rewrites attack, which shows that the refused upgrade changed
        // no stats.
        Assert.DoesNotContain("Window/dialog/Monsters/bg/monsterSelect/ack:", o.Substring(o.IndexOf("孢子已達最高等級")));
    }

    const string HB = "Window/dialog/handbook";
    const string GL = "Window/dialog/MoGongLv(Clone)";
    /// <summary>
    /// Opens the handbook, selects its first monster, then opens that monster's strategy panel, GL.
    /// </summary>
    const string OpenGuide = Show + HB + "\nwait 3\nclick " + HB + "/monParent/monItem(Clone)[0]\nwait 3\ncall " + HB + " HandBook.ShowMonRecommend\nwait 3\n";

    [Fact]
    public void C6_HandbookEntryCommentsAndWrittenStrategy()
    {
        // Taps a skill, likes comment 1, writes a strategy for the first monster, posts it, then
        // calls checkDm.
        string o = PlayerRun.Run(PlayerRun.Login + OpenGuide
            + "call " + HB + "/skPrentGm/skPrentGm_0/Image PKCanMoInfoDown.skillClick\n"
            + "click " + GL + "/parentContent/playersItem(Clone)[1]\ncall " + GL + " MonGongLve.doGood\nwait 2\n"
            + "call " + GL + " MonGongLve.editGongLv\nclick " + GL + "/selectMo(Clone)/selectMo/mask/content/item(Clone)[0]/head\nclick " + GL + "/selectMo(Clone)/selectMo/ok\nwait 20\n"
            + "type " + GL + "/contentTxt 先放火球再用堅甲\ncall " + GL + " MonGongLve.upGongLv\nwait 5\n"
            + "call " + HB + " HandBook.checkDm\nquit\n", overlay: "Adventure30");
        // The handbook totals come from the Adventure30 overlay's collection.
        Assert.Contains(HB + "/sumPfTxt: 圖鑒評分:14.5", o);
        Assert.Contains(HB + "/sumCountTxt: 總收集數量:2", o);
        Assert.Contains(HB + "/monParent/monItem(Clone)/name: 幽靈貓", o);
        Assert.Contains(HB + "/infoDes: 棲息在火山口的幼龍", o);
        Assert.Contains("食物鏈>12</color>\\n1.細胞合成</color></color>\\n成長率：1.2\\n力量：20(0.5)", o);
        Assert.Contains("barrage(Clone)/content: 火球開局很強", o);
        Assert.Contains("Image/descriptionGm: <size=30><color=#FFF800FF>火球</color></size>(<color=#CACACAFF>主動</color>)", o);
        // The like count of comment 1 is checked with the others.
        Assert.Contains(GL + "/parentContent/playersItem(Clone)/good/zan: ×3", o);
        Assert.Contains(GL + "/currentTxt: 火球開局很強", o);
        Assert.Contains(GL + "/currentTxt: 堅甲保命", o);
        Assert.Contains("點贊成功", o);
        Assert.Contains("selectMo(Clone)/titleText: 選擇技能推薦生物", o);
        Assert.Contains("攻略發布成功", o);
        Assert.Contains("關閉成功", o);
    }

    [Fact]
    public void C6_StrategyNeedsLevelAChosenMonsterAndFiveCharacters()
    {
        string o = PlayerRun.Run(PlayerRun.Login + OpenGuide + "call " + GL + " MonGongLve.editGongLv\nquit\n", overlay: "Monsters");
        Assert.Contains("食物鏈達到24并擁有該生物才能寫攻略", o);
        Assert.DoesNotContain("selectMo(Clone)", o);

        // OK is pressed before a monster is picked, then the two-character text "火球" is posted,
        // which is below the five-character minimum.
        o = PlayerRun.Run(PlayerRun.Login + OpenGuide + "call " + GL + " MonGongLve.editGongLv\nclick " + GL + "/selectMo(Clone)/selectMo/ok\n"
            + "click " + GL + "/selectMo(Clone)/selectMo/mask/content/item(Clone)[0]/head\nclick " + GL + "/selectMo(Clone)/selectMo/ok\nwait 20\n"
            + "type " + GL + "/contentTxt 火球\ncall " + GL + " MonGongLve.upGongLv\nquit\n", overlay: "Adventure30");
        Assert.Contains("請選擇你要推薦的技能搭配生物", o);
        Assert.Contains("攻略至少需要5個字符,當前：2", o);
        // Both refusals come before any request, so upMonsterRaiders is absent.
        Assert.DoesNotContain("upMonsterRaiders", o);
    }

    const string BZN = "Window/dialog/buZhens";

    /// <summary>
    /// Opens the formation panel, BZN.
    /// </summary>
    const string OpenFormation = Show + BZN + "\nwait 3\n";

    [Fact]
    public void C7_FormationDragOntoASlotRemoveAndSwitchFormations()
    {
        const string D = "Window/dialog/defendUI(Clone)";
        // Shows monster 1, drags the monster in select slot s1/1 onto position 3, removes position
        // 1, selects formation 2 twice, then switches formation from the separate defence panel.
        string o = PlayerRun.Run(PlayerRun.Login + OpenFormation
            + "call " + BZN + "/select BuZhenSelectMonster.showMonsterInfo 1\n"
            + "drag " + BZN + "/select/parentGw/s1/1 " + BZN + "/pk/3\nwait 3\n"
            + "click " + BZN + "/pk/1/btn\nwait 3\n"
            + "click " + BZN + "/pk/zFContent/zfBtn(Clone)[2]\nwait 3\nclick " + BZN + "/pk/zFContent/zfBtn(Clone)[2]\n"
            + "call MainCameraUM UIUtilManager.setParent Window/dialog\ncall MainCameraUM UIUtilManager.instenceGm dialog/defendUI\nwait 3\ncall " + D + " JjDefend.openComZfUI\nwait 3\n"
            + "click " + D + "/zhenfaChoose(Clone)/zFContent/zfBtn(Clone)[0]\nwait 2\nclick " + D + "/zhenfaChoose(Clone)/zFContent/zfBtn(Clone)[2]\nwait 2\nquit\n", overlay: "Monsters");
        Assert.Contains(BZN + "/pk/1/name: 火龍", o);
        Assert.Contains(BZN + "/pk/1/des: (暴擊+10%)", o);
        Assert.Contains(BZN + "/pk/shangzhenTxt: 2/5", o);
        Assert.Contains("panParentTrs_2_0: 3\\n<color=#FBFBFBFF><size=24>(初始攻擊力-5%)</size></color>", o);
        Assert.Contains(BZN + "/pk/zFContent/zfBtn(Clone): 方圓陣", o);
        Assert.Contains(BZN + "/select/nameJh: 石巨人  <color=red>S</color>", o);
        Assert.Contains(BZN + "/select/skills: 堅甲 ", o);
        Assert.Contains("上陣成功", o);
        Assert.Contains(BZN + "/pk/3/name: 石巨人", o);
        Assert.Contains(BZN + "/pk/3/des: (初始攻擊力-5%)", o);
        Assert.Contains("已下陣", o);
        Assert.Contains(BZN + "/pk/shangzhenTxt: 1/5", o);
        Assert.Contains("陣法切換成功", o);
        Assert.Contains("panParentTrs_4_0: 5\\n<color=#FBFBFBFF><size=24>(初始護甲+20%)</size></color>", o);
        // The second click on formation 2 finds it already active and is refused.
        Assert.Contains("你已經切換為當前陣法了!", o);
        Assert.Contains(D + "/zhenfaChoose(Clone)/zFContent/zfBtn(Clone): 方圓陣", o);
        Assert.Contains("陣法已更換", o);
        Assert.Contains(D + "/zfText: 方圓陣\\n<size=25>(點擊切換陣法)</size>", o);
    }

    [Fact]
    public void C7_EmptyPickEmptySlotAndLockedFormation()
    {
        // Drags an empty select slot onto position 4, removes position 6 (empty), shows monster 5
        // (which does not exist), and tries locked formation 2.
        string o = PlayerRun.Run(PlayerRun.Login + OpenFormation
            + "drag " + BZN + "/select/parentGw/s5/5 " + BZN + "/pk/4\nclick " + BZN + "/pk/6/btn\n"
            + "call " + BZN + "/select BuZhenSelectMonster.showMonsterInfo 5\n"
            + "click " + BZN + "/pk/zFContent/zfBtn(Clone)[2]\nwait 3\nquit\n", overlay: "MonsterRefuse");
        Assert.Contains("該位置沒有怪物", o);
        // The search starts 7 characters after the found message (the length of "該位置沒有怪物"), so
        // "沒有" must appear again later and cannot match inside that message.
        Assert.Contains("沒有", o.Substring(o.IndexOf("該位置沒有怪物") + 7));
        Assert.DoesNotContain("addPkPostion", o);
        Assert.DoesNotContain("removePkPostion", o);
        Assert.Contains("陣法尚未解鎖", o);
        // The locked formation never applies, so its armour bonus text never appears.
        Assert.DoesNotContain("初始護甲+20%", o);
    }

    const string TS = "Window/dialog/TalentSystem";
    /// <summary>
    /// The talent panel opens by a call and a wait of 20; whether it loads depends on the adventure
    /// level.
    /// </summary>
    const string OpenTalents = "call " + TS + " TalentSystem.OpenTalentSystem\nwait 20\n";

    [Fact]
    public void C8_TalentsShowAndLevelUp()
    {
        // upLv 0 raises the first talent (atk) once under Adventure30.
        string o = PlayerRun.Run(PlayerRun.Login + OpenTalents + "call " + TS + " TalentSystem.upLv 0\nwait 3\nquit\n", overlay: "Adventure30");
        Assert.Contains(TS + "/itemParent/atk/lvTxt: 2", o);
        Assert.Contains(TS + "/itemParent/atk/desTxt: 攻擊+10", o);
        Assert.Contains(TS + "/itemParent/atk/expText: 所需金幣:48", o);
        Assert.Contains(TS + "/itemParent/def/desTxt: 防禦+0", o);
        Assert.Contains(TS + "/itemParent/def/expText: 所需金幣:20", o);
        Assert.Contains("天賦升級成功", o);
        Assert.Contains("MainCameraUM/jinBi: 4920", o);
        // One level takes attack from +10 to +15 and the cost from 48 to 68.
        Assert.Contains(TS + "/itemParent/atk/desTxt: 攻擊+15", o);
        Assert.Contains(TS + "/itemParent/atk/expText: 所需金幣:68", o);
    }

    [Fact]
    public void C8_TalentsLockedBelowLevel9AndUpgradeRefused()
    {
        // Under Monsters, the level is below 9, so the panel makes no getTianFuInfo request.
        string o = PlayerRun.Run(PlayerRun.Login + OpenTalents + "quit\n", overlay: "Monsters");
        Assert.Contains("開啟天賦功能需要達到冒險等級9", o);
        Assert.DoesNotContain("getTianFuInfo", o);

        // The TalentRefuse overlay makes the server refuse for lack of gold.
        o = PlayerRun.Run(PlayerRun.Login + OpenTalents + "call " + TS + " TalentSystem.upLv 0\nwait 3\nquit\n", overlay: "TalentRefuse");
        Assert.Contains("金幣不足,無法升級天賦", o);
        Assert.DoesNotContain("MainCameraUM/jinBi: 4920", o);
        Assert.DoesNotContain("攻擊+15", o);
    }

    /// <summary>
    /// The capture dialog opens over the battle view after the fight ends.
    /// </summary>
    const string BZD = "Window/PkEvent/pkView/buzhuaDG(Clone)";
    // an adventure level's fight, whose answer (PkInfo/maoxian) carries a monster to capture ("buzhuo"), plays to its end
    static readonly string FightOver = PlayerRun.OpenAdventure
        + "call Window/Adventure LevelControl.goLevel 4\n" + string.Concat(System.Linq.Enumerable.Repeat("wait 30\n", 14));

    /// <summary>
    /// Tries to leave the capture and declines, captures, then opens the monster screen to count
    /// the monsters.
    /// </summary>
    [Fact]
    public void C9_CaptureAfterABattleAddsTheMonster()
    {
        // closeClick asks whether to give up, and noClick keeps the capture going before buzhuo is
        // called.
        string o = PlayerRun.Run(PlayerRun.Login + FightOver
            + "call " + BZD + " BuZhuo.closeClick\ncall MainCameraUM/dialogisOK DialogisOK.noClick\n"
            + "call " + BZD + " BuZhuo.buzhuo\nwait 150\n" + Ok + "wait 20\n" + Open + "quit\n", overlay: "Monsters");
        Assert.Contains("Window/PkEvent/PkResultDialog/JL/exp/expTxt: 經驗+50", o);
        Assert.Contains("確定要放棄這么可愛的生物？", o);
        Assert.Contains("MainCameraUM/dialogisOK/bt2Txt: 繼續捕捉", o);
        Assert.Contains("MainCameraUM/dialogisOK/titleTxt: 恭喜你捕抓成功", o);
        Assert.Contains("MainCameraUM/messageRect/txt: 捕捉到了冰狐", o);
        // The captured monster takes the count from 2 to 3.
        Assert.Contains("Window/dialog/Monsters/bg/monsterSelect/shengWuTxt: 生物<size=30><color=#9FD7FFFF>(3/22)</color></size>", o);
    }

    [Fact]
    public void C9_TheMonsterBreaksFree()
    {
        // Under MonsterRefuse, the capture fails, so the count stays at 2.
        string o = PlayerRun.Run(PlayerRun.Login + FightOver + "call " + BZD + " BuZhuo.buzhuo\nwait 150\n" + Ok + Open + "quit\n", overlay: "MonsterRefuse");
        Assert.Contains("MainCameraUM/dialogisOK/titleTxt: 冰狐掙脫了鎖鏈逃跑了", o);
        Assert.DoesNotContain("恭喜你捕抓成功", o);
        Assert.Contains("Window/dialog/Monsters/bg/monsterSelect/shengWuTxt: 生物<size=30><color=#9FD7FFFF>(2/22)</color></size>", o);
    }

    [Fact]
    public void C1_AdvancementAnimationAfterAnElementItem()
    {
        // This local constant hides the class's Slot (the picker's click prefix) and holds the
        // bag's slot path instead.
        const string Slot = "Window/dialog/backpacks/backPackParent/wupinItem(Clone)";
        const string Evo = "Window/dialog/EnhancedAnim(Clone)";
        // Uses bag item 1, picks the first monster, waits for the animation, shows it, closes it,
        // then shows Window/dialog.
        string o = PlayerRun.Run(PlayerRun.Login + Show + "Window/dialog/backpacks\nwait 5\n"
            + "click " + Slot + "[1]\ncall Window/dialog/backpacks Backpacks.dialogOkClick\nwait 5\n"
            + "click Window/dialog/backpacks/selectMo(Clone)/selectMo/mask/content/item(Clone)[0]/head\nclick Window/dialog/backpacks/selectMo(Clone)/selectMo/ok\nwait 150\n"
            + "show " + Evo + "\nclick " + Evo + "/Close\nwait 2\nshow Window/dialog\nquit\n", overlay: "Evolve");
        Assert.Contains("播放進階動畫 怪物1001 物品7001 技能1", o);
        Assert.Contains(Evo + "/resultTxt: 火龍進階成功,習得火球", o);
        Assert.Contains(Evo + "/Close [button]", o);
        // After the last show, no EnhancedAnim path is listed, so Close removed the animation
        // panel.
        Assert.DoesNotContain("EnhancedAnim", o.Substring(o.LastIndexOf("> show")));
    }
}
