/*
 * Plays the maze as a logged-in player by tapping numbered map tiles, then checks printed screen
 * text, server request names and positions. The script pieces build on each other. Open reaches
 * the chapter panel, Enter picks chapter 1 and a monster and loads layer 1, Layer1 clears layer 1
 * up to the transfer, and ToTheEnd walks layer 2 to its exit, so each test appends only its own
 * steps. On layer 1, tile n sits at column n mod 5 and row 4 minus n div 5, counted from the
 * bottom: tile 7 is 2,3 and tile 16 is 1,1, as the position asserts show. Overlays swap in refused
 * or failed server answers.
 */
using System.IO;
using Xunit;

/// <summary>F. Explore (the maze), from the player's start: the shipped map 1 (layer 1: 5x5, layer 2: 3x4; positions show column, row from the bottom).</summary>
public class ExploreTests
{
    /// <summary>
    /// Path prefixes to which tile numbers or child names are appended; L1 + "2" names the tile
    /// air2 on layer 1, and L2 does the same for layer 2.
    /// </summary>
    const string Ui = "ExploreScence(Clone)/UILayer/";
    const string L1 = "ExploreScence(Clone)/map1_1/bgLayer/air";
    const string L2 = "ExploreScence(Clone)/map1_2/bgLayer/air";
    /// <summary>
    /// The yes/no dialog: btn1 confirms, and btn2 takes the second choice, which the tests use to
    /// drop an item or to reload.
    /// </summary>
    const string Dialog = "ExploreScence(Clone)/UILayer/dialogOkLayer(Clone)";

    /// <summary>Opens the chapter panel (the main window's explore button).</summary>
    const string Open = PlayerRun.Login
        + "click Window/ScenceWinowMain/itemScroll/tanSuo\nwait 30\n";

    /// <summary>Chapter 1, the second monster (石巨人), into the maze.</summary>
    const string Enter = Open
        + "click Window/ExploreChooseUI(Clone)/chapter/bg2/content/ExploreOption/begin\nwait 5\nshow Window/ExploreChooseUI(Clone)/selectMo(Clone)\n"
        + "click Window/ExploreChooseUI(Clone)/selectMo(Clone)/selectMo/mask/content/item(Clone)[1]/head\n"
        + "click Window/ExploreChooseUI(Clone)/selectMo(Clone)/selectMo/ok\nwait 40\n";

    /// <summary>
    /// A tap followed by a wait. Each test picks the frames so the walk, and any event the tap
    /// starts, finish before the next command.
    /// </summary>
    static string Tap(string tile, int frames) { return "tap " + tile + "\nwait " + frames + "\n"; }
    /// <summary>
    /// Waits 30 frames, then advances the maze dialogue box by one line; tests repeat it once for
    /// each line of a talk.
    /// </summary>
    const string Next = "wait 30\ncall ExploreScence(Clone)/UILayer/dialogBox DialogMZGBox.nextTk\n";
    /// <summary>
    /// Confirms the open yes/no dialog, for example to open a box, accept a transfer or use an
    /// item.
    /// </summary>
    const string Sure = "click " + Dialog + "/ButtonGroup/btn1\n";

    /// <summary>Layer 1: red potions, the key, the fight with 毒牙狼, the trap, the key box; then on to layer 2.</summary>
    static readonly string Layer1 = Enter + Tap(L1 + "2", 90) + Tap(L1 + "3", 60) + Tap(L1 + "8", 150) + "wait 150\n"
        + "call Window/PkEvent PKControl.ClosePk True\nwait 60\n"
        + Tap(L1 + "13", 120) + Tap(L1 + "12", 90) + Sure + "wait 60\n";

    [Fact]
    public void F1_ChapterFromTheMapDataThenTheChosenMonsterEntersTheMaze()
    {
        // Covers entry only: the chapter and monster lists come from the map data, getMapBoxInfo
        // is sent, and layer 1 loads with no boxes opened yet.
        string o = PlayerRun.Run(Enter + "quit\n");
        Assert.Contains("Window/ExploreChooseUI(Clone)/chapter/bg2/content/ExploreOption/ChapterName: 1.迷霧森林", o);
        Assert.Contains("content/item(Clone)/moName: 火龍", o);
        Assert.Contains("content/item(Clone)/moName: 石巨人", o);
        Assert.Contains("index.php/Explore/getMapBoxInfo: {", o);
        Assert.Contains(Ui + "mapName/mapName: 迷霧森林", o);
        Assert.Contains(Ui + "mapName/layer: 1/2層", o);
        Assert.Contains(Ui + "boxAmount: 0/2", o);
        Assert.Contains("bgLayer/air8/mon/Name: 毒牙狼", o);   // the server's monster on the map's monster tile
    }

    [Fact]
    public void F1_NextChapterNotMadeAndNoMonsterChosenAreRefused()
    {
        // After ChoiceOption False, begin must answer with the not-made message, and ok with no
        // monster picked is refused. Neither step may send getMapBoxInfo.
        string o = PlayerRun.Run(Open
            + "call Window/ExploreChooseUI(Clone) ExploreChooseUI.ChoiceOption False\n"
            + "click Window/ExploreChooseUI(Clone)/chapter/bg2/content/ExploreOption/begin\nwait 5\n"
            + "click Window/ExploreChooseUI(Clone)/selectMo(Clone)/selectMo/ok\nwait 5\nquit\n");
        Assert.Contains("新章節正在制作中，敬請期待", o);
        Assert.Contains("請先選擇寵物!", o);
        Assert.DoesNotContain("getMapBoxInfo", o);
    }

    [Fact]
    public void F1_RefusedEntryStaysOnTheChapterPanel()
    {
        // The ExploreEntryRefused overlay refuses entry for today, so no maze scene is made, and
        // the last show still finds the chapter panel's begin button.
        string o = PlayerRun.Run(Enter + "show Window/ExploreChooseUI(Clone)\nquit\n", overlay: "ExploreEntryRefused");
        Assert.Contains("今日探索次數已用完", o);
        Assert.DoesNotContain("ExploreScence(Clone)", o);
        Assert.Contains("Window/ExploreChooseUI(Clone)/chapter/bg2/content/ExploreOption/begin [button]", o.Substring(o.LastIndexOf("> show")));
    }

    [Fact]
    public void F2_TapsWalkAroundWallsAndPickUpProps()
    {
        // Tile 2 is column 2, row 4 from the bottom, and its pickup fills slot 0 with 2 potions;
        // the tap on tile 13 then tests walking around walls.
        string o = PlayerRun.Run(Enter + Tap(L1 + "2", 90) + Tap(L1 + "13", 120) + "show " + Ui + "playerInfo\nquit\n");
        Assert.Contains(Ui + "playerInfo/playerPos: 位置: 2,4", o);
        Assert.Contains(Ui + "UIPropCtrl/grid/slot0/num_text: 2", o);
        Assert.Contains("你獲得了道具<color=#FBFF00FF>紅藥水</color>", o);
        Assert.Contains("真實路徑無法到達!", o);   // 13 is shut in by the monster, the box and the stone
        string after = o.Substring(o.LastIndexOf("> show"));
        Assert.Contains(Ui + "playerInfo/playerPos: 位置: 2,3", after);   // as near as it gets (tile 7)
    }

    [Fact]
    public void F2_LeavingSavesTheMazeAndEnteringAgainReadsTheSave()
    {
        // Walks to tile 7, leaves, and confirms the save. It then repeats Enter without the login
        // part, because Substring cuts the Open prefix. Replace shortens the wait after ok to 5
        // frames, so the load-save question can be answered with okClick; it only works while the
        // text matches Enter exactly.
        string o = PlayerRun.Run(Enter + Tap(L1 + "2", 90) + Tap(L1 + "7", 60)
            + "call ExploreScence(Clone) Explore.ExitGameBt\n" + Sure + "wait 60\n"
            + Enter.Substring(Open.Length).Replace("selectMo/ok\nwait 40\n", "selectMo/ok\nwait 5\n")
            + "call MainCameraUM/dialogisOK DialogisOK.okClick\nwait 60\nshow ExploreScence(Clone)/UILayer\nquit\n");
        Assert.Contains(Dialog + "/exText: 是否退出冒險？系統將為你保存當前進度", o);
        Assert.Contains("MainCameraUM/dialogisOK/titleTxt: 系統檢測到你有存檔，是否讀取上次存檔？", o);
        Assert.Contains("讀取地圖", o);
        string after = o.Substring(o.LastIndexOf("> show"));
        Assert.Contains(Ui + "playerInfo/playerPos: 位置: 2,3", after);   // where it was left
        Assert.Contains(Ui + "UIPropCtrl/grid/slot0/num_text: 2", after);  // with the potions picked up
    }

    [Fact]
    public void F5_PlotTileGuidesThePlayerToPushTheStoneOntoThePlate()
    {
        // Tile 16 (1,1) starts the plot. While guided, a tap on 12 must leave the player on 1,1.
        // Only the guided tile 17 with GuideBt moves the stone, after which tile 15 (0,1) offers
        // the transfer.
        string o = PlayerRun.Run(Enter + Tap(L1 + "16", 250) + Next + "wait 30\n"
            + Tap(L1 + "12", 60) + "show ExploreScence(Clone)/UILayer\n"   // any other tile is ignored while guided
            + "tap " + L1 + "17\nclick " + Ui + "Plot(Clone)/GuidePanel/GuideBt\nwait 80\n"
            + Next + "wait 30\n" + Tap(L1 + "15", 90) + "quit\n");
        Assert.Contains(Ui + "dialogBox/showTextUP: 這塊石頭好像推得動，點它試試", o);
        // Cut from the first show onward, so the guide button and the unchanged position are read
        // at that moment.
        string guided = o.Substring(o.IndexOf("> show ExploreScence(Clone)/UILayer"));
        Assert.Contains(Ui + "Plot(Clone)/GuidePanel/GuideBt [button]", guided);
        Assert.Contains(Ui + "playerInfo/playerPos: 位置: 1,1", guided);
        Assert.Contains("引導目標17", o);
        Assert.Contains("點擊到石頭", o);
        Assert.Contains(Ui + "playerInfo/playerPos: 位置: 2,1", o);   // pushed the stone on and stepped into its place
        Assert.Contains(Ui + "dialogBox/showTextUP: 石頭壓下了機關，身後出現了傳送陣", o);   // the stone on the pressure plate
        Assert.Contains(Ui + "playerInfo/playerPos: 位置: 0,1", o);   // free to walk again
        Assert.Contains(Dialog + "/exText: 是否傳送至第2層地圖", o);   // the plate's transfer on tile 15
    }

    [Fact]
    public void F3_FightTrapKeyBoxSpringLayerChangeAndTransfer()
    {
        // After Layer1 the script goes to tile 6 twice: the spring heals, then it is dry. Then
        // come one dialogue line, tile 14 with a confirm for the transfer, and tile 7 on layer 2.
        // Health goes 78 after the fight, 68 after the trap (-10), and 88 after the spring (+20).
        string o = PlayerRun.Run(Layer1 + Tap(L1 + "6", 120) + Tap(L1 + "6", 30) + Next + "wait 30\n"
            + Tap(L1 + "14", 150) + Tap(L1 + "14", 60) + Sure + "wait 90\n" + Tap(L2 + "7", 120) + "quit\n");   // the trap on 13 stops the walk
        Assert.Contains("index.php/Explore/goPkWithMon: {", o);
        Assert.Contains("Window/PkEvent/pkView/nameTxts1/left: 怪物:毒牙狼", o);
        Assert.Contains(Ui + "playerInfo/hpText: 78%", o);   // 100 - 20 (tagHp) - 2
        Assert.Contains(Ui + "playerInfo/mpText: 95%", o);
        Assert.Contains(Ui + "playerInfo/hpText: 68%", o);   // the trap
        // The key box asks before it uses the key; once it is opened, boxAmount reads 1/2.
        Assert.Contains("是否使用1個鑰匙開啟寶箱？", o);
        Assert.Contains(Ui + "boxAmount: 1/2", o);
        Assert.Contains(Ui + "playerInfo/hpText: 88%", o);   // the spring: +20
        Assert.Contains(Ui + "dialogBox/showTextUP: 泉水已枯竭", o);   // and only once
        Assert.Contains("是否傳送至第2層地圖", o);
        Assert.Contains(Ui + "mapName/layer: 2/2層", o);
        Assert.Contains("bgLayer/air5/mon/Name: 石甲熊", o);
        Assert.Contains("飛到9", o);
    }

    [Fact]
    public void F3_BoxWithoutKeyAndRefusedFightLeaveTheMapAsItWas()
    {
        // The ExploreFightRefused overlay refuses the fight on tile 8, so health stays 100% and
        // the wolf stays on the map. Before that, dropping the key in slot 1 through btn2 is
        // refused.
        string o = PlayerRun.Run(Enter + Tap(L1 + "2", 90) + Tap(L1 + "3", 60)
            + "call " + Ui + "UIPropCtrl/grid/slot1 PropItem.itemClick\n"   // the key cannot be used, so drop it
            + "click " + Dialog + "/ButtonGroup/btn2\n"
            + Tap(L1 + "8", 150) + "show " + Ui + "playerInfo\nquit\n", overlay: "ExploreFightRefused");
        Assert.Contains("鑰匙是重要道具不能丟棄", o);
        Assert.Contains("今日探索戰斗次數已用完", o);
        Assert.Contains(Ui + "playerInfo/hpText: 100%", o);
        Assert.Contains("bgLayer/air8/mon/Name: 毒牙狼", o);
    }

    [Fact]
    public void F3_NpcGivesATaskTheKnifeKillCountsAndTheNpcRewards()
    {
        string data = PlayerRun.NewDataDir();
        // Uses its own data folder, so the map.json read at the end is the save this run wrote on
        // exit.
        string o = PlayerRun.Run(Layer1 + Tap(L1 + "14", 60) + Sure + "wait 90\n"
            + Tap(L2 + "3", 120) + Next + "wait 30\n"
            + Tap(L2 + "1", 90) + "call " + Ui + "UIPropCtrl/grid/slot1 PropItem.itemClick\n" + Sure + "wait 2\n"
            + "click " + Ui + "AttackfwCtrl(Clone)/downBt\nwait 60\n"
            + Tap(L2 + "3", 120) + Next + Next + "wait 30\n"
            + "call ExploreScence(Clone) Explore.ExitGameBt\n" + Sure + "wait 60\nquit\n", data);
        // The task is given by the hunter on layer-2 tile 3. The knife in slot 1 is used downward
        // on the bear, then two lines of reward talk follow on tile 3, and the exit saves the map.
        Assert.Contains("map1_2/bgLayer/air3/npc/Name: 老獵人", o);
        Assert.Contains(Ui + "dialogBox/showTextUP: 森林裡的石甲熊很兇，幫我打倒牠吧", o);
        Assert.Contains("增加進度", o);   // 石甲熊 carried the task
        Assert.Contains(Ui + "dialogBox/showTextUP: 謝謝你，這瓶藍藥水送給你", o);
        Assert.Contains(Ui + "dialogBox/showTextUP: 不客氣", o);
        Assert.Contains("你獲得了道具<color=#FBFF00FF>藍藥水</color>", o);
        // Searches the run's data folder at any depth and takes the first map.json; the index
        // throws if the exit saved none.
        string save = File.ReadAllText(Directory.GetFiles(data, "map.json", SearchOption.AllDirectories)[0]);
        Assert.Contains("\"tasks\":[]", save);   // the rewarded task is done with, not saved as still open
    }

    [Fact]
    public void F3_GamblerWantsADice()
    {
        // Goes to layer-2 tile 8 twice, each time answering the gambler with yes, which must fail
        // because there is no dice.
        string o = PlayerRun.Run(Layer1 + Tap(L1 + "14", 60) + Sure + "wait 90\n" + Tap(L2 + "8", 150) + Sure + Tap(L2 + "8", 60) + Sure + "quit\n");
        Assert.Contains("bgLayer/air8/gambler/Name: 賭徒", o);
        Assert.Contains(Dialog + "/exText: 要來一局嗎？", o);
        // Splitting on the message gives one more piece than there are occurrences, so 3 pieces
        // mean it appeared exactly twice.
        Assert.Equal(2, o.Split("你沒有骰子,不能進行賭博!").Length - 1);   // refused, the gambler asks again
    }

    [Fact]
    public void F3_MonsterTalksThenAsksBeforeTheFight()
    {
        // Layer-2 tile 5 starts the bear's talk. After one line the dialog offers challenge or
        // give up, and button 0 (challenge) opens the fight window.
        string o = PlayerRun.Run(Layer1 + Tap(L1 + "14", 60) + Sure + "wait 90\n" + Tap(L2 + "5", 120) + Next + "wait 30\n"
            + "show " + Dialog + "\nclick " + Dialog + "/parent/btnPre(Clone)[0]\nwait 60\nquit\n");
        Assert.Contains(Ui + "dialogBox/showTextUP: 吼！誰敢擋我的路", o);
        Assert.Contains(Dialog + "/msgText: 是否挑戰", o);   // the talk's action: EventType.BEFOREPK
        Assert.Contains(Dialog + "/parent/btnPre(Clone)/Text: 挑戰", o);
        Assert.Contains(Dialog + "/parent/btnPre(Clone)/Text: 放棄", o);
        Assert.Contains("Window/PkEvent/pkView/nameTxts1/left: 怪物:石甲熊", o);
    }

    [Fact]
    public void F3_MagicBallKillsTheMonsterInItsRowThenTurnedUpHitsThePlayer()
    {
        // Local helper: taps the magic ball on tile 20, picks button choice in its dialog, then
        // waits 30 frames. Choice 0 uses the ball and choice 1 turns its direction.
        string Use(int choice) { return Tap(L1 + "20", 30) + "click " + Dialog + "/parent/btnPre(Clone)[" + choice + "]\nwait 30\n"; }
        // The player first walks to tile 15. The first use hits the little monster on 22, two
        // columns right of 20 in the same row. Three turns point the ball up at tile 15, directly
        // above 20, so the last use costs 12 health: 100 to 88.
        string o = PlayerRun.Run(Enter + Tap(L1 + "15", 120) + Use(0) + "wait 120\nshow " + L1 + "22\n"
            + Use(1) + Use(1) + Use(1) + Use(0) + "wait 120\nquit\n");
        Assert.Contains(Dialog + "/msgText: 你要怎么使用它呢", o);
        Assert.Contains(Dialog + "/parent/btnPre(Clone)/Text: 旋轉攻擊方向", o);
        Assert.Contains(L1 + "22/mon/Name: 小怪", o);
        // Output from the show of tile 22 up to the next tap belongs to the first shot only, so
        // the missing monster name and the unchanged health there tell the two shots apart.
        string shot = o.Substring(o.IndexOf("> show " + L1 + "22"));
        Assert.DoesNotContain("/mon/Name", shot.Substring(0, shot.IndexOf("> tap")));   // the ball flew right along row 4 and killed it
        Assert.DoesNotContain("hpText: 88%", shot.Substring(0, shot.IndexOf("> tap")));
        Assert.Contains(Ui + "playerInfo/hpText: 88%", shot);   // turned three times to face up: it hits the player on 15 (damage 12)
    }

    [Fact]
    public void F3_AltarLightsUpAndOpensAnExit()
    {
        // Layer-2 tile 4 starts the altar talk. After one line, the tap on tile 6 walks to 2,1,
        // where the exit opened by the altar ends the map.
        string o = PlayerRun.Run(Layer1 + Tap(L1 + "14", 60) + Sure + "wait 90\n"
            + Tap(L2 + "4", 90) + Next + "wait 30\n" + Tap(L2 + "6", 180) + "quit\n");
        Assert.Contains(Ui + "dialogBox/showTextUP: 祭壇亮了起來，出口出現了", o);
        Assert.Contains(Ui + "playerInfo/playerPos: 位置: 2,1", o);
        Assert.Contains(Dialog + "/exText: 你已經到達地圖終點", o);   // the exit the altar made on tile 6
    }

    [Fact]
    public void F3_MedicineHealsAndTheHammerBreaksTheRock()
    {
        // After Layer1 the path is tile 9, then tile 18 (the trap again, 68 to 58), then tile 19,
        // where the rock talk plays. The hammer in slot 1, used to the right, breaks the rock, and
        // the next tap on 19 reaches column 4, row 1. The medicine adds 15: 58 to 73.
        string o = PlayerRun.Run(Layer1 + Tap(L1 + "9", 120) + Tap(L1 + "18", 90) + Tap(L1 + "19", 60) + Next + "wait 30\n"
            + "call " + Ui + "UIPropCtrl/grid/slot1 PropItem.itemClick\n" + Sure + "wait 2\n"
            + "click " + Ui + "AttackfwCtrl(Clone)/rightBt\nwait 30\n" + Tap(L1 + "19", 60) + "quit\n");
        Assert.Contains(Dialog + "/wpName: 毀石錘", o);
        Assert.Contains(Ui + "playerInfo/hpText: 58%", o);   // the trap once more on the way
        Assert.Contains(Ui + "playerInfo/hpText: 73%", o);   // the medicine: +15
        Assert.Contains(Ui + "dialogBox/showTextUP: 這巖石似乎可以用某種工具砸碎", o);
        Assert.Contains(Ui + "playerInfo/playerPos: 位置: 4,1", o);   // onto the broken rock's tile
    }

    [Fact]
    public void F4_PotionHealsKnifeKillsTheMonsterInTheChosenDirectionPotionDropped()
    {
        // The potion in slot 0 is used first: 68 + 30 = 98, with one potion left. On layer 2 the
        // knife in slot 1, pointed up, finds nothing and stays. Pointed down, it kills 石甲熊 on tile
        // 5 and is used up, and the last potion is then dropped with btn2 and confirmed.
        string o = PlayerRun.Run(Layer1 + "call " + Ui + "UIPropCtrl/grid/slot0 PropItem.itemClick\n" + Sure + "wait 30\n"
            + Tap(L1 + "14", 60) + Sure + "wait 90\n" + Tap(L2 + "2", 90) + Tap(L2 + "1", 60)
            + "call " + Ui + "UIPropCtrl/grid/slot1 PropItem.itemClick\n" + Sure + "wait 2\nshow ExploreScence(Clone)/UILayer\n"
            + "click " + Ui + "AttackfwCtrl(Clone)/upBt\nwait 2\n"   // nothing up there: the knife stays
            + "call " + Ui + "UIPropCtrl/grid/slot1 PropItem.itemClick\n" + Sure + "wait 2\n"
            + "click " + Ui + "AttackfwCtrl(Clone)/downBt\nwait 60\n"
            + "call " + Ui + "UIPropCtrl/grid/slot0 PropItem.itemClick\nclick " + Dialog + "/ButtonGroup/btn2\n" + Sure
            + "show ExploreScence(Clone)\nquit\n");
        Assert.Contains(Dialog + "/wpName: 紅藥水", o);
        Assert.Contains(Ui + "playerInfo/hpText: 98%", o);   // 68 + 30
        Assert.Contains(Ui + "UIPropCtrl/grid/slot0/num_text: 1", o);
        Assert.Contains(Dialog + "/wpName: 單向輪刀", o);
        Assert.Contains(Ui + "AttackfwCtrl(Clone)/downBt [button]", o);
        Assert.Contains("那個方向沒有可以擊殺的怪物", o);
        // Checks only the last show of the scene, taken after the kill and the drop.
        string after = o.Substring(o.LastIndexOf("> show ExploreScence(Clone)"));
        Assert.DoesNotContain("air5/mon/Name", after);   // 石甲熊 is gone
        Assert.DoesNotContain("slot1/num_text", after);  // the knife was used up
        Assert.Contains(Dialog + "/exText: 確定丟棄此道具？", o);
        Assert.DoesNotContain("slot0/num_text", after);  // the last potion dropped
    }

    [Fact]
    public void F4_LostFightEmptiesTheHealthAndReloadStartsTheMazeAgain()
    {
        // Same route to the wolf fight as Layer1, but the ExploreFightLost overlay makes it a
        // loss: health reaches 0, the failure dialog shows, and btn2 reloads.
        string o = PlayerRun.Run(Enter + Tap(L1 + "2", 90) + Tap(L1 + "3", 60) + Tap(L1 + "8", 150) + "wait 150\n"
            + "call Window/PkEvent PKControl.ClosePk True\nwait 30\n"
            + "click " + Dialog + "/ButtonGroup/btn2\nwait 60\nshow ExploreScence(Clone)\nquit\n", overlay: "ExploreFightLost");
        Assert.Contains(Ui + "playerInfo/hpText: 0%", o);
        Assert.Contains(Dialog + "/exText: 探索失敗！", o);
        Assert.Contains(Dialog + "/ButtonGroup/btn2/cancelBtnText: 讀檔重來", o);
        // The reload comes before any save, so the last show finds the start state: full health,
        // tile 0 and the wolf back on tile 8.
        string after = o.Substring(o.LastIndexOf("> show"));
        Assert.Contains(Ui + "playerInfo/hpText: 100%", after);
        Assert.Contains(Ui + "playerInfo/playerPos: 位置: 0,4", after);   // back at the start, no save yet
        Assert.Contains("bgLayer/air8/mon/Name: 毒牙狼", after);
    }

    [Fact]
    public void F4_PotionAtFullHealthAndAnEmptySlotAreRefused()
    {
        // Right after the potions on tile 2 are picked up at full health, using one is refused and
        // the count stays at 2. Slot 3 is empty, so using it is refused too.
        string o = PlayerRun.Run(Enter + Tap(L1 + "2", 90)
            + "call " + Ui + "UIPropCtrl/grid/slot0 PropItem.itemClick\n" + Sure
            + "call " + Ui + "UIPropCtrl/grid/slot3 PropItem.itemClick\nquit\n");
        Assert.Contains("你現在生命足夠，不需要使用紅藥水", o);
        Assert.Contains("沒有物品可以使用", o);
        Assert.Contains(Ui + "UIPropCtrl/grid/slot0/num_text: 2", o);
        Assert.DoesNotContain(Ui + "UIPropCtrl/grid/slot0/num_text: 1", o);
    }

    /// <summary>
    /// Layer1, then the transfer from tile 14, layer-2 tiles 10 and 11, and a confirm at the map's
    /// end that submits the boxes; both end-of-map tests share it.
    /// </summary>
    static readonly string ToTheEnd = Layer1 + Tap(L1 + "14", 60) + Sure + "wait 90\n" + Tap(L2 + "10", 150) + Tap(L2 + "11", 90) + Sure + "wait 30\n";

    [Fact]
    public void F5_EndOfTheMapSubmitsTheBoxesAndShowsTheRewards()
    {
        // Shows the settlement, leaves through its exit, closes the chapter panel and shows the
        // main window.
        string o = PlayerRun.Run(ToTheEnd + "show " + Ui + "Settlement\nclick " + Ui + "Settlement/exitBtn\nwait 30\n"
            + "click Window/ExploreChooseUI(Clone)/close\nwait 5\nshow Window/ScenceWinowMain\nquit\n");
        Assert.Contains("你已經到達地圖終點", o);
        Assert.Contains("index.php/Explore/sumbitBoxs: {", o);
        Assert.Contains(Ui + "boxAmount: 2/2", o);
        Assert.Contains(Ui + "Settlement/Bg/PanelName/Name: 完成", o);
        Assert.Contains(Ui + "Settlement/hasBox: 2/2", o);
        Assert.Contains("RewardItem(Clone)/wpName: 生命藥水", o);
        Assert.Contains("RewardItem(Clone)/count: 2", o);   // 5 now, 3 before
        Assert.Contains("RewardItem(Clone)/wpName: 金幣袋", o);
        Assert.Contains(Ui + "Settlement/Bg/rewardFrame/jiesuan: 名望+15", o);
        // its exit leaves the maze for the chapter panel, whose close shows the main window again
        Assert.Contains("Window/ScenceWinowMain/itemScroll/tanSuo [button]", o.Substring(o.LastIndexOf("> show")));
    }

    [Fact]
    public void F5_RefusedSubmitShowsNoSettlement()
    {
        // The ExploreSubmitRefused overlay rejects the box submit, so the box error shows and no
        // settlement panel name is printed.
        string o = PlayerRun.Run(ToTheEnd + "quit\n", overlay: "ExploreSubmitRefused");
        Assert.Contains("寶箱信息異常", o);
        Assert.DoesNotContain("Settlement/Bg/PanelName/Name", o);
    }
}
