/*
 * Drives the adventure and food-chain battles end to end. Each test builds one command script,
 * starting with PlayerRun.Login and usually a window-opening prefix, hands it to PlayerRun.Run,
 * and asserts on the text transcript that comes back. Script lines are click, call (an object
 * path, a Type.method and an optional argument), wait, show, type and quit, and every script ends
 * with quit. Where a test needs a server state other than the default, it names one through the
 * overlay argument. Some assertions search only the part after the last echoed '> show' command,
 * so that what a later show prints can be told apart from what was on screen earlier.
 */
using Xunit;

/// <summary>E: battles and adventure, from the player's start.</summary>
public class BattleTests
{
    /// <summary>
    /// Builds n lines of 'wait 30', so Waits(14) gives 14 waits, 420 in all, which the fight tests
    /// allow a replay to run before they read or close it. An n of 0 gives an empty string.
    /// </summary>
    static string Waits(int n) { return string.Concat(System.Linq.Enumerable.Repeat("wait 30\n", n)); }

    [Fact]
    public void AdventureBattleReplaysBothRoundsToTheResult()
    {
        // Starts level 4 directly through LevelControl.goLevel rather than a click and lets the
        // replay run. It then shows the fight window, closes it with ClosePk(True) and shows it
        // again, so the second show can be checked for the closed state.
        string o = PlayerRun.Run(PlayerRun.Login + PlayerRun.OpenAdventure + "call Window/Adventure LevelControl.goLevel 4\n" + Waits(14)
            + "show Window/PkEvent\ncall Window/PkEvent PKControl.ClosePk True\nwait 5\nshow Window/PkEvent\nquit\n");
        // Any exception text anywhere in the transcript fails the run, whatever the other
        // assertions find.
        Assert.DoesNotContain("Exception", o);
        // both teams of the fight record on the field, with the names and formations
        Assert.Contains("Window/PkEvent/pkView/nameTxts0/left2: 鋒矢陣", o);
        // The right-side team label carries the adventure level the fight was started for, 4 here,
        // so a wrong goLevel argument shows up in this line.
        Assert.Contains("Window/PkEvent/pkView/nameTxts1/left: 冒險:4", o);
        Assert.Contains("Window/PkEvent/pkView/MC/rightParent/rightParent_1/gw/info/nameTxt: 狼人", o);
        // round two's skill name, then the round counter past the last round
        Assert.Contains("skillNameGm(Clone)/skName: 火球", o);
        Assert.Contains("[screen] Window/PkEvent/pkView/huiheTxt: 第 3 回合", o);
        // the first hit of the record: 70 damage as digit art, the right monster's HP bar 150 -> 80
        Assert.Contains("MC/rightParent/rightParent_0/gw/shengming: [slider] 150/150", o);
        // Worked number: 150 - 70 = 80, so the bar must move by exactly the damage the digit art
        // shows. The '[screen]' prefix is part of the matched text.
        Assert.Contains("[screen] Window/PkEvent/pkView/MC/rightParent/rightParent_0/gw/shengming: [slider] 80/150", o);
        // The damage is drawn one sprite per digit, so 70 appears as the sprite for 7, then the
        // one for 0, separated by a space.
        Assert.Contains("[screen] Window/PkEvent/pkView/MC/skillsView/shanghaiTxt(Clone)/numImg(Clone): [image] shNumbers7 shNumbers0", o);
        // result: level stars summed again (3 + 2 from login, 3 for level 4), rewards, the two monsters' experience rows
        Assert.Contains("[screen] Window/Adventure/TitleBg/AllStart: 8", o);
        Assert.Contains("Window/PkEvent/PkResultDialog/JL/exp/expTxt: 經驗+50", o);
        Assert.Contains("Window/PkEvent/PkResultDialog/JL/wp/wpTxt: 生命藥水×2", o);
        Assert.Contains("monsterExpItem(Clone)/mName: 火龍", o);
        Assert.Contains("monsterExpItem(Clone)/lv: 9", o);
        Assert.Contains("MainCameraUM/jinBi: 5230", o);
        // Only the transcript after the last '> show' is searched, which is what the second show
        // printed after ClosePk. If that marker were missing, Substring(-1) would throw and fail
        // the test.
        Assert.DoesNotContain("pkView", o.Substring(o.LastIndexOf("> show")));   // closed: the field, round and names are gone
    }

    [Fact]
    public void AFightTheServerCallsInvalidLeavesTheNextFightFree()
    {
        // Clicks level 4 twice with the FightInvalid overlay. The first request is refused, and
        // the second click has to get through rather than be treated as a fight still running.
        string o = PlayerRun.Run(PlayerRun.Login + PlayerRun.OpenAdventure + "click Window/Adventure/levelList0/4\nwait 10\n"
            + "click Window/Adventure/levelList0/4\nwait 10\nquit\n", overlay: "FightInvalid");
        Assert.Contains("數據異常，戰斗失敗！", o);
        // Splitting on the request marker and subtracting one counts its occurrences. A count of 2
        // means both clicks sent a fight request, so the refusal did not swallow the second.
        Assert.Equal(2, o.Split("PkInfo/maoxian: ").Length - 1);
        Assert.DoesNotContain("戰斗中，請勿多次操作", o);   // the refused fight did not leave the field taken
    }

    [Fact]
    public void ARoundWithNothingAtItsEndPlaysOn()
    {
        // the record's end-of-round effects come after round 2 only
        string o = PlayerRun.Run(PlayerRun.Login + PlayerRun.OpenAdventure + "click Window/Adventure/levelList0/4\n" + Waits(14) + "quit\n", overlay: "RoundWithoutEnd");
        Assert.DoesNotContain("Exception", o);
        // Reaching round 3 under the RoundWithoutEnd overlay shows that round 1, which has no
        // end-of-round effects, did not stall or throw.
        Assert.Contains("[screen] Window/PkEvent/pkView/huiheTxt: 第 3 回合", o);
    }

    [Fact]
    public void AWonFightOnTheSecondMapStarsItsLevel()
    {
        // a player at adventure level 30 (overlay login) fights level 15 of the second map
        string o = PlayerRun.Run(PlayerRun.Login + PlayerRun.OpenMaps
            + "click Window/maps/daLaRan\nwait 10\nshow Window/Adventure\ncall Window/Adventure LevelControl.goLevel 15\n" + Waits(14)
            + "call Window/PkEvent PKControl.ClosePk True\nwait 5\nquit\n", overlay: "Adventure30");
        Assert.DoesNotContain("Exception", o);
        // With the Adventure30 overlay the second map's title first shows 0 stars, and a later
        // assertion expects 3 after level 15 is won. Contains does not check order, so these two
        // checks only prove that both values appeared.
        Assert.Contains("[screen] Window/Adventure/TitleBg/AllStart: 0", o);
        // the map shown is the one whose mini-game the level controls opened (past level 20)
        Assert.Contains("Window/Adventure/levelList1/gm [button]", o);
        Assert.DoesNotContain("Window/Adventure/levelList0/", o);   // the other maps' level lists stay closed
        Assert.Contains("Window/PkEvent/pkView/nameTxts1/left: 冒險:15", o);
        Assert.Contains("[screen] Window/Adventure/TitleBg/AllStart: 3", o);
    }

    /// <summary>
    /// Path of a reward row in the adventure reward panel. Tests append an index such as [0] to
    /// pick a row, or a child path such as /GetBt or /TipsBlack/tips to read its parts.
    /// </summary>
    const string RewardRow = "Window/Adventure/rewardPanel/Bg/Black/GetRewardItem/content/getRewardItem(Clone)";

    [Fact]
    public void LevelsEarnStarsThatUnlockTheMapRewardAndTheHardDifficulty()
    {
        // The steps run in order: the reward panel first, then level 5 with two Talk.nextTk
        // advances through its guide talk, then level 4. After that the script claims reward row 0
        // and tries the hard-difficulty button.
        string o = PlayerRun.Run(PlayerRun.Login + PlayerRun.OpenAdventure
            + "click Window/Adventure/RewardBt\nwait 5\n"
            // the current level (5) opens with its guide talk, then the fight
            + "call Window/Adventure LevelControl.goLevel 5\nwait 10\ncall MainCameraUM/TK Talk.nextTk\nwait 10\ncall MainCameraUM/TK Talk.nextTk\n"
            + Waits(14) + "call Window/PkEvent PKControl.ClosePk True\nwait 10\n"
            + "call Window/Adventure LevelControl.goLevel 4\n" + Waits(14) + "call Window/PkEvent PKControl.ClosePk True\nwait 10\n"
            + "click " + RewardRow + "[0]/GetBt\nwait 10\nclick Window/Adventure/levelDifficulty/RightBt\nwait 60\nquit\n");
        Assert.DoesNotContain("Exception", o);
        // StarSum reads 5 on the panel before any fight. The later check for 11 is the same panel
        // after both wins: 5 + 3 + 3.
        Assert.Contains("[screen] Window/Adventure/rewardPanel/Bg/StarSum: 5", o);
        // The tip shows a 30-star threshold, which is still out of reach at 11 stars.
        Assert.Contains(RewardRow + "/TipsBlack/tips: 總星級達到30可領取", o);
        Assert.Contains(RewardRow + "/RewardImagePanel/0/Text: ×2", o);
        Assert.Contains("MainCameraUM/TK/leftModel/content: 你可以用智慧在這里創造出無限的可能性！", o);
        Assert.Contains("Window/PkEvent/pkView/nameTxts1/left: 冒險:5", o);
        // 5 stars from login, 3 each from levels 5 and 4
        Assert.Contains("[screen] Window/Adventure/TitleBg/AllStart: 8", o);
        Assert.Contains("[screen] Window/Adventure/TitleBg/AllStart: 11", o);
        Assert.Contains("[screen] Window/Adventure/rewardPanel/Bg/StarSum: 11", o);
        // Claiming row 0 puts its item into the item-reward popup with a count of one, and the
        // row's button then reads as claimed.
        Assert.Contains("MainCameraUM/wuPinJLDig/wpParent/wpGmItem(Clone)/nm: ×1", o);
        Assert.Contains(RewardRow + "/GetBt: 已領取", o);
        // After the two wins, the hard-difficulty refusal must not appear. In the locked test
        // below, the same click is refused.
        Assert.DoesNotContain("普通難度通關后才能開啟困難難度", o);
    }

    [Fact]
    public void LockedLevelsRewardsAndDifficultyAreRefused()
    {
        // Level 7 lies beyond the login player's progress, so goLevel is refused. The same script
        // then tries hard difficulty and reward row 0 while both are still locked, and each gets
        // its own message.
        string o = PlayerRun.Run(PlayerRun.Login + PlayerRun.OpenAdventure + "call Window/Adventure LevelControl.goLevel 7\n"
            + "click Window/Adventure/levelDifficulty/RightBt\nclick Window/Adventure/RewardBt\nwait 5\nclick " + RewardRow + "[0]/GetBt\nquit\n");
        Assert.Contains("年輕人，您前面關卡還未通過考驗噢。", o);
        Assert.Contains("普通難度通關后才能開啟困難難度", o);
        // The star shortfall message names 10, the number of stars needed for the row the script
        // tried to claim.
        Assert.Contains("對不起，你的星級數不足10", o);
        // No fight request may reach the server, and no request containing sureStarLq may appear,
        // so the refused claim never left the client.
        Assert.DoesNotContain("PkInfo/maoxian", o);
        Assert.DoesNotContain("sureStarLq", o);
    }

    [Fact]
    public void EnvoyBlocksTheLevelIsFoughtWithAChosenMonsterThenTheChestOpens()
    {
        // With the Envoy overlay, starting level 4 brings up the envoy choice instead of the
        // fight. The script picks envoy row 1, then monster row 1 in the selection dialog, and
        // confirms with ok, which starts a one-on-one fight against that envoy.
        string o = PlayerRun.Run(PlayerRun.Login + PlayerRun.OpenAdventure + "call Window/Adventure LevelControl.goLevel 4\nwait 5\n"
            + "click Window/Adventure/ChoiceYiYu/Bg/scrollRect/content/shiZheItem(Clone)[1]/GetBt\nwait 5\n"
            + "click Window/dialog/selectMo(Clone)/selectMo/mask/content/item(Clone)[1]/head\nclick Window/dialog/selectMo(Clone)/selectMo/ok\n"
            + Waits(14) + "call Window/PkEvent PKControl.ClosePk True\nwait 10\n"
            + "click MainCameraUM/baoXiang/baoxiangs1\nwait 10\nclick MainCameraUM/baoXiang/baoxiangs1\nquit\n", overlay: "Envoy");
        Assert.DoesNotContain("Exception", o);
        Assert.Contains("你正準備挑戰冒險，異域使者突然出現擋住去路，請選擇一個擊敗他們吧！", o);
        Assert.Contains("shiZheItem(Clone)/monFames/monImage/Text: 狼人使者", o);
        Assert.Contains("selectMo(Clone)/titleText: 選擇要出戰的生物", o);
        // A text field's newline appears in the transcript as the two characters backslash and n,
        // which is why the C# literal writes it as \\n.
        Assert.Contains("content/item(Clone)/moName: 水精靈\\n(評分:15)", o);
        Assert.Contains("Window/PkEvent/pkView/nameTxts1/left: 異域使者", o);
        Assert.Contains("異域挑戰者接受了你單挑的申請", o);
        Assert.Contains("Window/PkEvent/PkResultDialog/JL/exp/expTxt: 經驗+40", o);
        Assert.Contains("MainCameraUM/jinBi: 5300", o);
        Assert.Contains("[screen] Window/PkEvent/pkView/huiheTxt: 第 3 回合", o);
        // closing the won fight asks where the envoy stands now and shows the chest; the chosen chest holds item 201
        Assert.Contains("Option2/getYiYuPos", o);
        Assert.Contains("TongLing/openBaoXiang", o);
        // Unlike Contains, Assert.Matches takes a regex, so \\n here matches a real line break:
        // the chest's name and 201 are printed on consecutive lines.
        Assert.Matches("baoxiangs1\\n201\\n", o);
    }

    [Fact]
    public void LevelGuidesAreReadLikedAndWrittenFromTheFight()
    {
        // G is the guide panel that the fight window spawns. Both guide tests use this path.
        const string G = "Window/PkEvent/pkView/maoXianGongLv(Clone)";
        // a player past level 30 (overlay login) fights level 25, whose fight offers the guides
        string o = PlayerRun.Run(PlayerRun.Login + PlayerRun.OpenMaps
            + "call Window/Adventure Adventure.openLevel 3\nwait 10\ncall Window/Adventure LevelControl.goLevel 25\nwait 60\n"
            + "call Window/PkEvent PKControl.openGongLv\nwait 10\nclick " + G + "/parentContent/maoXianItem(Clone)[2]\nwait 5\n"
            + "call " + G + " MaoXianGongLv.doGood\nwait 5\ncall " + G + " MaoXianGongLv.editGongLv\n"
            + "type " + G + "/contentTxt 太短了\ncall " + G + " MaoXianGongLv.upGongLv\n"
            + "type " + G + "/contentTxt 第二十五關先上石巨人擋住，火龍在後排放火球。\ncall " + G + " MaoXianGongLv.upGongLv\nwait 5\nquit\n", overlay: "GuideLevel");
        Assert.DoesNotContain("Exception", o);
        Assert.Contains("Window/PkEvent/pkView/nameTxts1/left: 冒險:25", o);
        Assert.Contains(G + "/parentContent/maoXianItem(Clone)/Text: 新手丙", o);
        // Only the row's content is matched, not its index, so any listed guide with no likes
        // satisfies this check.
        Assert.Contains(G + "/parentContent/maoXianItem(Clone)/good/zan: ×0", o);
        Assert.Contains(G + "/currentTxt: 先用火龍的火球打毒蛙，再集中攻擊狼人。", o);
        Assert.Contains("messageRect/txt: 點贊成功", o);
        Assert.Contains("messageRect/txt: 攻略最少10個字噢", o);
        Assert.Contains("messageRect/txt: 攻略上傳成功，審核后展示", o);
        // Exactly one upload request is allowed. The short text is refused before any request goes
        // out, so a second upload request would mean the length check was skipped.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(o, "Option2/upGongLv"));
    }

    const string OpenFoodChain = "click Window/ScenceWinowMain/itemScroll/shiwulian\nwait 10\n";

    [Fact]
    public void FoodChainRankUpFightRaisesTheRankThenPracticeFights()
    {
        string o = PlayerRun.Run(PlayerRun.Login + PlayerRun.OpenAdventure + "call Window/Adventure LevelControl.goLevel 4\n" + Waits(14) + "call Window/PkEvent PKControl.ClosePk True\nwait 5\n"   // a fight with an item first
            + OpenFoodChain + "click Window/dialog/shiWuLian/tiaozhan\n" + Waits(14) + "show Window/PkEvent/PkResultDialog\n"
            + "call Window/PkEvent PKControl.ClosePk True\nwait 10\ncall Window/dialog/shiWuLian ShiWuLian.shiwulianStudy\n" + Waits(14)
            + "call Window/PkEvent PKControl.ClosePk True\nwait 10\nquit\n");
        Assert.DoesNotContain("Exception", o);
        // Fame of 112 against a need of 100 allows the challenge. After the rank-up the need
        // becomes 400 with the same 112, so a later check expects a refusal.
        Assert.Contains("shiWuLian/MWNSlider/MingWangText: 名望滿足 允許挑戰\\n112/100", o);
        Assert.Contains("Window/PkEvent/pkView/nameTxts1/left: 食物鏈Lv10", o);
        Assert.Contains("Window/PkEvent/PkResultDialog/JL/exp/expTxt: 經驗+60", o);
        Assert.DoesNotContain("wpTxt", o.Substring(o.IndexOf("> show Window/PkEvent/PkResultDialog")));   // the earlier fight's item row stays hidden
        // Level 11 on the main camera is the food-chain rank, raised from 10 by the won challenge.
        Assert.Contains("[screen] MainCameraUM/level: 11", o);
        // the rank-up result after the replay, and the next rank's needs
        Assert.Contains("dialogisOK/titleTxt: 恭喜你，成功達到食物鏈:11 ,生物等級上限+2   生物出戰數+1,可以上陣<color=yellow>6</color>只生物拉", o);
        // The rich-text color tags are part of the field's text and are matched verbatim.
        Assert.Contains("shiWuLian/currentShiwuLeve: 當前食物鏈:<color=yellow>11</color>段\\n下一段生物等級上限:24", o);
        Assert.Contains("shiWuLian/MWNSlider/MingWangText: 名望不足 無法挑戰\\n112/400", o);
        // practice against the rank's guard
        Assert.Contains("Window/PkEvent/pkView/nameTxts0/left: 食物鏈守衛", o);
        // Counts round-3 counters only from the food-chain click onward, so the earlier adventure
        // fight is left out. A count of 2 means both the rank-up fight and the practice fight
        // replayed past their last round.
        Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(o.Substring(o.IndexOf("> click Window/dialog/shiWuLian/tiaozhan")), "huiheTxt: 第 3 回合").Count);
    }

    [Fact]
    public void FoodChainFightWithoutEnoughFameIsRefused()
    {
        // Under the NoFame overlay the challenge is refused before any fight. No round counter
        // appears, and the rank never reaches 11.
        string o = PlayerRun.Run(PlayerRun.Login + OpenFoodChain + "click Window/dialog/shiWuLian/tiaozhan\nwait 10\nquit\n", overlay: "NoFame");
        Assert.Contains("messageRect/txt: 名望不足，無法挑戰", o);
        Assert.DoesNotContain("huiheTxt", o);
        Assert.DoesNotContain("[screen] MainCameraUM/level: 11", o);
    }

    [Fact]
    public void DuringTheFightAMonsterIsInspectedTheSpeedSetAndTheRestSkipped()
    {
        // A wait of 60 is far short of the 420 the other fights get, so the second goLevel arrives
        // while the first fight is still on and is refused.
        string o = PlayerRun.Run(PlayerRun.Login + PlayerRun.OpenAdventure + "call Window/Adventure LevelControl.goLevel 4\nwait 60\n"
            + "call Window/Adventure LevelControl.goLevel 4\n"   // a second start while fighting
            + "call Window/PkEvent PKControl.canMonInfoClick 10\nwait 5\ncall Window/PkEvent PKControl.closeMosInfoGm\n"
            + "call Window/PkEvent PKControl.jiaSu\ncall Window/PkEvent PKControl.tiaoGuo\nwait 90\nquit\n");
        Assert.DoesNotContain("Exception", o);
        Assert.Contains("messageRect/txt: 戰斗中，請勿多次操作", o);
        // the right team's second monster (slot 11 of 18)
        Assert.Contains("Window/PkEvent/moInfoGm/nameTxt: 狼人  <color=red>S</color>", o);
        Assert.Contains("Window/PkEvent/moInfoGm/hp: 生命:160", o);
        Assert.Contains("Window/PkEvent/moInfoGm/xixue: 吸血:10%", o);
        Assert.Contains("[screen] Window/PkEvent/pkView/jiaSuTxt: 加速×1", o);
        // a level already passed may be skipped: the result comes in round one
        Assert.Contains("[screen] Window/Adventure/TitleBg/AllStart: 8", o);
        Assert.DoesNotContain("huiheTxt: 第 2 回合", o);
    }

    [Fact]
    public void AnEnvoyAlreadyBeatenIsRefused()
    {
        // Under the EnvoyGone overlay the chosen envoy has already been beaten. Confirming the
        // monster is therefore refused, and neither the fight nor the acceptance message follows.
        string o = PlayerRun.Run(PlayerRun.Login + PlayerRun.OpenAdventure + "call Window/Adventure LevelControl.goLevel 4\nwait 5\n"
            + "click Window/Adventure/ChoiceYiYu/Bg/scrollRect/content/shiZheItem(Clone)[1]/GetBt\nwait 5\n"
            + "click Window/dialog/selectMo(Clone)/selectMo/mask/content/item(Clone)[0]/head\nclick Window/dialog/selectMo(Clone)/selectMo/ok\nwait 10\nquit\n", overlay: "EnvoyGone");
        Assert.Contains("messageRect/txt: 該使者已被其他人擊敗，請另選一位", o);
        Assert.DoesNotContain("huiheTxt", o);
        Assert.DoesNotContain("異域挑戰者接受了你單挑的申請", o);
    }

    [Fact]
    public void LevelGuideButtonShowsFromLevelTwentyFiveAndWritingWaitsForTheLevelPassed()
    {
        const string G = "Window/PkEvent/pkView/maoXianGongLv(Clone)";
        // a player at level 25 (overlay login) fights it: the guide button is there and opens the guides
        string o = PlayerRun.Run(PlayerRun.Login + PlayerRun.OpenMaps
            + "call Window/Adventure Adventure.openLevel 3\nwait 10\ncall Window/Adventure LevelControl.goLevel 25\nwait 60\n"
            + "click Window/PkEvent/pkView/gongLvBt\nwait 10\ncall " + G + " MaoXianGongLv.editGongLv\nwait 5\nquit\n", overlay: "Guide25");
        Assert.DoesNotContain("Exception", o);
        Assert.Contains("Option2/getMaoXianGlv", o);
        Assert.Contains(G + "/currentTxt: 先用火龍的火球打毒蛙，再集中攻擊狼人。", o);
        Assert.Contains("messageRect/txt: 通過本關卡，即可編寫該關卡攻略！", o);
        // below level 25 the fight has no guide button
        string low = PlayerRun.Run(PlayerRun.Login + PlayerRun.OpenAdventure + "call Window/Adventure LevelControl.goLevel 4\nwait 60\nclick Window/PkEvent/pkView/gongLvBt\nquit\n");
        // 'no active object at' is what the run prints when a click's path resolves to nothing
        // active.
        Assert.Contains("no active object at Window/PkEvent/pkView/gongLvBt", low);
        Assert.DoesNotContain("Option2/getMaoXianGlv", low);
    }
}
