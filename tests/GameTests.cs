/*
 * Plays the mini-games and daily activities end to end. Each test joins PlayerRun.Login with an
 * opening prefix (the adventure map's mini-game buttons, the daily hub, the activity panel or the
 * test launcher), adds clicks, calls, drags, key presses and waits, and checks the transcript that
 * PlayerRun.Run returns. Launcher games open through Gm, which calls the handler on the level-list
 * button matching the game's position in Games. Most game tests end with the start/exit button and
 * a final show, then check that the part after the last '> show Window/dialog' no longer holds the
 * game. Overlays select the refused or exhausted server cases.
 */
using System;
using System.Text;
using Xunit;

/// <summary>G0 launcher and score upload, G1–G10 mini-games, from the player's start.</summary>
public class GameTests
{
    /// <summary>The region map and the first map's levels, whose mini-game button (gm) holds the launcher.</summary>
    const string Launcher = PlayerRun.OpenAdventure;
    /// <summary>
    /// Order matters: each name's index is the level list whose gm button carries it, so
    /// openShouHuGame is levelList0 and openBom is levelList6. Gm("openSanXiao") yields 'call
    /// Window/Adventure/levelList5/gm OtherGameManager.openSanXiao'. A name not in the list gets
    /// index -1 and a levelList-1 path.
    /// </summary>
    static readonly string[] Games = { "openShouHuGame", "openShiZheShengCun", "openFlyGame", "openYingXiongWuDi", "openTanChiShe", "openSanXiao", "openBom" };
    /// <summary>The handler the map's mini-game button (levelList i/gm) is wired to.</summary>
    static string Gm(string game) { return "call Window/Adventure/levelList" + Array.IndexOf(Games, game) + "/gm OtherGameManager." + game + "\n"; }

    /// <summary>Swipes every diamond of the match-3 board to the right, <paramref name="rounds"/> times over.</summary>
    static string Swipes(int rounds)
    {
        // Builds 36 drag lines per round, one for each board cell from [0] to [35]. Each drag
        // moves 110 across and 0 down, followed by a wait of 20. Swipes(3) gives 108 drags, and
        // Swipes(0) gives an empty string.
        var sb = new StringBuilder();
        for (int r = 0; r < rounds; r++)
            for (int k = 0; k < 36; k++)
                sb.Append("drag Window/dialog/clearScene(Clone)/itemPre(Clone)[" + k + "] 110 0\nwait 20\n");
        return sb.ToString();
    }

    [Fact]
    public void MatchThreeIsPaidPlayedToTimeOutAndItsScoreUploaded()
    {
        // Pays one coin on opening and starts with startAndExitBtn. The script swipes the board
        // three times, then waits 900 more so the timer runs out before the same button is clicked
        // to leave.
        string o = PlayerRun.Run(PlayerRun.Login + Launcher
            + Gm("openSanXiao") + "wait 10\n"
            + "click Window/dialog/clearScene(Clone)/startAndExitBtn\nwait 60\n"
            + Swipes(3) + "wait 900\n"
            + "click Window/dialog/clearScene(Clone)/startAndExitBtn\nwait 30\nshow Window/dialog\nquit\n");
        Assert.Contains("MainCameraUM/messageRect/txt: 消耗遊戲幣1枚", o);
        // The regex needs a first digit from 1 to 9 and at least one more digit, so only scores of
        // 10 or above match.
        Assert.Matches(@"clearScene\(Clone\)/scoreText: [1-9]\d+", o);
        Assert.Contains("clearScene(Clone)/leftTimeShow: 0", o);
        // Captures the final score. Assert.True is given the whole transcript as its message, so a
        // failure prints it.
        var end = System.Text.RegularExpressions.Regex.Match(o, @"遊戲結束，你的得分是(\d+)");
        Assert.True(end.Success && int.Parse(end.Groups[1].Value) > 0, o);
        // The score text must show the same number the end message reports.
        Assert.Contains("clearScene(Clone)/scoreText: " + end.Groups[1].Value, o);
        Assert.Contains("index.php/OtherGames/updateLoadScore", o);
        // A total of 5150 coins is expected after every uploaded game in this file. The
        // refused-upload test checks that this total never appears.
        Assert.Contains("MainCameraUM/jinBi: 5150", o);
        Assert.Contains("wpGmItem(Clone)/name: 生命藥水", o);
        Assert.Contains("wpGmItem(Clone)/nm: ×2", o);   // the bag's potion stack: 3 + 2
        // Searched only after the final '> show Window/dialog', so the board must be gone once the
        // game is left, even though it appeared earlier.
        Assert.DoesNotContain("Window/dialog/clearScene(Clone)", o.Substring(o.LastIndexOf("> show Window/dialog")));
        Assert.DoesNotContain("Exception", o);
    }

    [Fact]
    public void WithoutAGameCoinNoGameOpensAndTheExchangeIsOffered()
    {
        // Under the GameNoCoin overlay, opening the match-3 game is refused, the exchange-price
        // request goes out, and no board is created.
        string o = PlayerRun.Run(PlayerRun.Login + Launcher
            + Gm("openSanXiao") + "wait 10\nshow Window/dialog\nquit\n", overlay: "GameNoCoin");
        Assert.Contains("MainCameraUM/messageRect/txt: 遊戲幣不足", o);
        Assert.Contains("index.php/Shop/getPriceZuanShi", o);
        Assert.DoesNotContain("clearScene(Clone)", o);
    }

    /// <summary>The daily hub, its mini-game challenge opened under the dialogs.</summary>
    const string RiskPanel = OpenHub + "click Window/dialog/riChang/bg/content/minGame/Image\nwait 10\n";
    /// <summary>
    /// Risk is the daily challenge panel's path. RiskPanel uses OpenHub, which is declared further
    /// down; C# constants may refer to each other in any order.
    /// </summary>
    const string Risk = "Window/dialog/everyDayGame(Clone)";

    [Fact]
    public void DailyChallengeShowsTheRankingPlaysTheDaysGameAndPostsItsScore()
    {
        // RiskGame.risk starts the day's game, the same clearScene board as the match-3 test. It
        // is played with one round of swipes and then a wait of 2400 for its timer.
        string o = PlayerRun.Run(PlayerRun.Login + RiskPanel
            + "call " + Risk + " RiskGame.risk\nwait 10\n"
            + "click Window/dialog/clearScene(Clone)/startAndExitBtn\nwait 60\n" + Swipes(1) + "wait 2400\n"
            + "click Window/dialog/clearScene(Clone)/startAndExitBtn\nwait 30\nshow Window/dialog\nquit\n", overlay: "Veteran");   // food chain 30
        // Ranking rows carry rich-text size and color tags verbatim. An empty slot shows its
        // number followed by a dash, as row p2 does.
        Assert.Contains("everyDayGame(Clone)/itemParent/p0: <size=30>1.小明</size><color=#31C3FFFF>2400</color>", o);
        Assert.Contains("everyDayGame(Clone)/itemParent/p2: <size=30>3.</size>  -", o);
        // The count reads 3 before play and 2 after, so one game used exactly one of the day's
        // attempts.
        Assert.Contains("everyDayGame(Clone)/leftTxt: 次數:3次", o);
        Assert.Contains("everyDayGame(Clone)/leftTxt: 次數:2次", o);
        var end = System.Text.RegularExpressions.Regex.Match(o, @"遊戲結束，你的得分是(\d+)");
        Assert.True(end.Success && int.Parse(end.Groups[1].Value) > 0, o);
        Assert.Contains("index.php/XiaoYouXi/postYXScore", o);
        // The challenge posts to its own endpoint, and the ordinary score upload must not fire as
        // well.
        Assert.DoesNotContain("updateLoadScore", o);
        Assert.Contains("MainCameraUM/messageRect/txt: 挑戰成績已提交", o);
        // The ranking is read again after the post, and its top row now differs from the first
        // listing.
        Assert.Contains("everyDayGame(Clone)/itemParent/p0: <size=30>1.魔谷勇者</size><color=#31C3FFFF>1500</color>", o);
        Assert.Contains("wpGmItem(Clone)/name: 鐵劍", o);
        Assert.DoesNotContain("clearScene(Clone)", o.Substring(o.LastIndexOf("> show Window/dialog")));
        Assert.DoesNotContain("Exception", o);
    }

    [Fact]
    public void DailyChallengeWithNoCountLeftStartsNoGame()
    {
        // Under the RiskNoCount overlay no attempts remain. risk refuses, no board opens, and the
        // count never drops to 2.
        string o = PlayerRun.Run(PlayerRun.Login + RiskPanel + "call " + Risk + " RiskGame.risk\nwait 10\nquit\n", overlay: "RiskNoCount");
        Assert.Contains("MainCameraUM/messageRect/txt: 今日挑戰次數已用完", o);
        Assert.DoesNotContain("clearScene(Clone)", o);
        Assert.DoesNotContain("次數:2次", o);
    }

    const string OpenHub = "click Window/ScenceWinowMain/richang\nwait 5\n";   // the main window's daily hub button
    /// <summary>
    /// Chains OpenHub with the quiz button and waits 30 for the first question to arrive.
    /// </summary>
    const string OpenQuiz = OpenHub + "click Window/dialog/riChang/bg/content/dati/Image\nwait 30\n";

    [Fact]
    public void DailyQuizAnswersTwoQuestionsAndAddsTheRewards()
    {
        // huida takes the chosen answer's number. Answers 1 and 2 are accepted for the two
        // questions under the default state.
        string o = PlayerRun.Run(PlayerRun.Login + OpenQuiz + "call Window/dialog/dati DaTi.huida 1\nwait 30\ncall Window/dialog/dati DaTi.huida 2\nwait 30\nquit\n");
        Assert.Contains("Window/dialog/dati/timu: 魔之谷中噴火的生物是？", o);
        Assert.Contains("Window/dialog/dati/d1: 火龍", o);
        // tiCount moves from 1/10 to 2/10, one step per answered question.
        Assert.Contains("Window/dialog/dati/tiCount: 1/10", o);
        Assert.Contains("MainCameraUM/messageRect/txt: 回答正確", o);
        Assert.Contains("Window/dialog/dati/timu: 石巨人屬於哪個種族？", o);
        Assert.Contains("Window/dialog/dati/tiCount: 2/10", o);
        Assert.Contains("JL(Clone)/jinbi/jinbiTxt: 金幣+200", o);
        Assert.Contains("JL(Clone)/exp/expTxt: 生物經驗+30", o);
        Assert.Contains("JL(Clone)/wp/wpTxt: 生命藥水×1", o);
        Assert.Contains("JL(Clone)/mingWang/mingWangTxt: 名望+5", o);
        // The coins go from 5200 to 5400: each correct answer adds the 200 gold shown on the JL
        // panel.
        Assert.Contains("MainCameraUM/jinBi: 5200", o);
        Assert.Contains("MainCameraUM/jinBi: 5400", o);
        Assert.DoesNotContain("Exception", o);
    }

    [Fact]
    public void DailyQuizWrongAnswerGivesNothingAndKeepsTheQuestion()
    {
        // Under the QuizWrong overlay answer 3 is rejected. No reward panel opens, the coins never
        // reach 5200, and the final show still reads question 1 of 10.
        string o = PlayerRun.Run(PlayerRun.Login + OpenQuiz + "call Window/dialog/dati DaTi.huida 3\nwait 5\nshow Window/dialog/dati\nquit\n", overlay: "QuizWrong");
        Assert.Contains("MainCameraUM/messageRect/txt: 回答錯誤", o);
        Assert.Contains("Window/dialog/dati/tiCount: 1/10", o.Substring(o.LastIndexOf("> show")));
        Assert.DoesNotContain("JL(Clone)", o);
        Assert.DoesNotContain("MainCameraUM/jinBi: 5200", o);
    }

    const string OpenKaoGu = OpenHub + "click Window/dialog/riChang/bg/content/daomu/Image\nwait 60\n";

    [Fact]
    public void ArchaeologyShowsTheMapsDigsTwoTombsAndReloads()
    {
        // Under the KaoGuOpen overlay the panel opens. Bao.hideWp is called first, then tombs 2
        // and 5 are dug, which sends two DaoMuing requests, and then the tombs are reloaded.
        string o = PlayerRun.Run(PlayerRun.Login + OpenKaoGu + "call Window/dialog/kaoGu/anim Bao.hideWp\n"
            + "call Window/dialog/kaoGu KaoGu.openDaoMu 2\nwait 40\ncall Window/dialog/kaoGu KaoGu.openDaoMu 5\nwait 40\n"
            + "call Window/dialog/kaoGu KaoGu.reloadDaomu\nwait 60\nquit\n", overlay: "KaoGuOpen");
        Assert.Contains("Window/dialog/kaoGu/baoTuTxt: ×5", o);
        Assert.Contains("Window/dialog/kaoGu/xinYunTxt: 幸運值:20", o);
        Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(o, "index.php/Option/DaoMuing").Count);
        Assert.Contains("Window/dialog/kaoGu/daomuMsgTxt: 挖到了鐵劍", o);
        // After digging, the map label uses a different layout with spaces around the ×, and it is
        // matched exactly as printed. Luck rises from 20 to 25.
        Assert.Contains("Window/dialog/kaoGu/baoTuTxt:  × 4", o);
        Assert.Contains("Window/dialog/kaoGu/xinYunTxt: 幸運值:25", o);
        Assert.Contains("Window/dialog/kaoGu/daomuMsgTxt: 墓地已刷新", o);
        Assert.DoesNotContain("Exception", o);
    }

    [Fact]
    public void ArchaeologyNeedsAdventureLevelNine()
    {
        // The default login is below adventure level 9, so the panel refuses and never requests
        // its data.
        string o = PlayerRun.Run(PlayerRun.Login + OpenKaoGu + "quit\n");
        Assert.Contains("MainCameraUM/messageRect/txt: 開啟考古，需要冒險等級達到9級哦！", o);
        Assert.DoesNotContain("getDaoMuData", o);
    }

    /// <summary>The research window, opened by the activity panel's unfinished research task (its third row).</summary>
    const string OpenResearch = "call MainCameraUM/showGmScritp ShowGameObject.showGM Window/dialog/huoyue\nwait 10\nclick Window/dialog/huoyue/itemParent/item(Clone)[2]/bt\nwait 60\n";
    /// <summary>
    /// R is the research window that the activity panel's third row opens after
    /// ShowGameObject.showGM shows that panel.
    /// </summary>
    const string R = "Window/dialog/xiBaoResearch(Clone)";

    [Fact]
    public void CellResearchPicksACellFollowsTheShuffledBeakerAndGetsTheItem()
    {
        // the beaker the cell goes into is drawn at random (the stand-in's fixed seed makes it beaker 0): pick 1, 2, then 0
        string o = PlayerRun.Run(PlayerRun.Login + OpenResearch + "click " + R + "/bg/xibaoPanel/3\nwait 200\n"
            + "click " + R + "/beakers1\nwait 150\nclick " + R + "/beakers2\nwait 150\n"
            + "click " + R + "/beakers0\nwait 150\nquit\n");
        // The tip text covers each stage: choosing a cell, clicking a beaker, a wrong beaker after
        // picks 1 and 2, and the result. Contains checks only that each appeared, not their order.
        Assert.Contains("xiBaoResearch(Clone)/beakerTip: 請選擇今天要進行研究的細胞", o);
        Assert.Contains("xiBaoResearch(Clone)/beakerTip: 請點擊裝有細胞的試驗瓶進行研究", o);
        Assert.Contains("xiBaoResearch(Clone)/beakerTip: 選擇錯誤，請重新選取試驗瓶", o);
        Assert.Contains("MainCameraUM/messageRect/txt: 研究成功", o);
        Assert.Contains("xiBaoResearch(Clone)/beakerTip: 恭喜你研究出了【進化精華】×2", o);
        Assert.DoesNotContain("Exception", o);
    }

    [Fact]
    public void CellResearchOnceADay()
    {
        // Under the ResearchDone overlay today's research has been used. Picking a cell is
        // refused, and the beaker stage never begins.
        string o = PlayerRun.Run(PlayerRun.Login + OpenResearch + "click " + R + "/bg/xibaoPanel/3\nwait 200\nquit\n", overlay: "ResearchDone");
        Assert.Contains("MainCameraUM/messageRect/txt: 今日已研究", o);
        Assert.Contains("xiBaoResearch(Clone)/beakerTip: 你今天已經研究過了，明天再來吧", o);
        Assert.DoesNotContain("請點擊裝有細胞的試驗瓶進行研究", o);
    }

    [Fact]
    public void SnakeEatsFourApplesHitsItselfAndUploadsTheScore()
    {
        // steered with the arrow keys toward each apple (the stand-in's fixed seed places them), then turned into a tight loop
        const string play = "key UpArrow 1\nkey LeftArrow 1\nwait 29\nkey UpArrow 1\nwait 17\nkey RightArrow 1\nwait 65\nkey DownArrow 1\nwait 11\n"
            + "key LeftArrow 1\nwait 47\nkey DownArrow 1\nwait 47\nkey RightArrow 1\nwait 77\nkey UpArrow 1\nwait 11\nkey LeftArrow 1\nwait 5\n"
            + "key DownArrow 1\nwait 5\nkey RightArrow 1\nwait 5\nkey UpArrow 1\nwait 14\n";
        // The game opens from levelList4 through Gm and starts with BeginButton. The same button
        // leaves after the run.
        string o = PlayerRun.Run(PlayerRun.Login + Launcher + Gm("openTanChiShe") + "wait 10\n"
            + "click Window/dialog/SnakeGame(Clone)/startPanel/BeginButton\n" + play
            + "click Window/dialog/SnakeGame(Clone)/startPanel/BeginButton\nwait 30\nshow Window/dialog\nquit\n");
        Assert.Contains("SnakeGame(Clone)/scoreText: 當前得分:150", o);
        // Four apples at 150 each make 600, the figure the end tip reports and the upload carries.
        Assert.Contains("SnakeGame(Clone)/scoreText: 當前得分:600", o);
        Assert.Contains("SnakeGame(Clone)/startPanel/TipsText: 遊戲結束\\n本輪遊戲你獲得了600分", o);
        Assert.Contains("index.php/OtherGames/updateLoadScore", o);
        Assert.Contains("MainCameraUM/jinBi: 5150", o);
        Assert.DoesNotContain("SnakeGame(Clone)", o.Substring(o.LastIndexOf("> show Window/dialog")));
        Assert.DoesNotContain("Exception", o);
    }

    [Fact]
    public void TestLauncherOpensTheFlyEatAndTankGamesUnderItsWindow()
    {
        // Window/testGames opens three games directly through TestOpenSmallGame, without the
        // launcher or a coin.
        string o = PlayerRun.Run(PlayerRun.Login
            + "call Window/testGames TestOpenSmallGame.ShowFlyGame\nwait 10\ncall Window/testGames TestOpenSmallGame.ShowGame\nwait 10\n"
            + "call Window/testGames TestOpenSmallGame.ShowTankeGame\nwait 10\nshow Window/testGames\nquit\n");
        // Only the last show is checked, so all three games must still be open together under the
        // launcher's window at the end.
        string shown = o.Substring(o.LastIndexOf("> show Window/testGames"));
        Assert.Contains("Window/testGames/window/FlyGame(Clone)/startPanel/BeginButton [button]", shown);
        Assert.Contains("Window/testGames/window/EatEnemy(Clone)/StartPanel/BeginBt [button]", shown);
        Assert.Contains("Window/testGames/window/TankGame(Clone)/UILayer/BaseHpSlider/BaseHpText: 5/5", shown);
        // No request containing doGame may appear in the transcript.
        Assert.DoesNotContain("doGame", o);
        Assert.DoesNotContain("Exception", o);
    }

    [Fact]
    public void RefusedScoreUploadGivesNoRewardAndKeepsTheGameOpen()
    {
        // Under the UploadRefused overlay the game is started and left alone for 3000 so it ends
        // with 0 points. The upload is refused, so no coins or items arrive and the exit button
        // still shows.
        string o = PlayerRun.Run(PlayerRun.Login + Launcher + Gm("openSanXiao") + "wait 10\n"
            + "click Window/dialog/clearScene(Clone)/startAndExitBtn\nwait 3000\n"
            + "click Window/dialog/clearScene(Clone)/startAndExitBtn\nwait 30\nshow Window/dialog\nquit\n", overlay: "UploadRefused");
        Assert.Contains("clearScene(Clone)/startUI/TipsText: 遊戲結束，你的得分是0", o);
        Assert.Contains("MainCameraUM/messageRect/txt: 本日上傳次數已滿", o);
        Assert.DoesNotContain("MainCameraUM/jinBi: 5150", o);
        Assert.DoesNotContain("wpGmItem(Clone)", o);
        Assert.Contains("Window/dialog/clearScene(Clone)/startAndExitBtn [button]", o.Substring(o.LastIndexOf("> show Window/dialog")));
    }

    [Fact]
    public void FlyGameShootsOneEnemyIsHitByTheNextAndUploadsItsScore()
    {
        // the first enemy comes level with the player after 7 s: attack (K) just before it arrives, then fly on until hit
        string o = PlayerRun.Run(PlayerRun.Login + Launcher + Gm("openFlyGame") + "wait 10\n"
            + "click Window/dialog/FlyGame(Clone)/startPanel/BeginButton\nwait 211\nkey K 1\nwait 900\n"
            + "click Window/dialog/FlyGame(Clone)/startPanel/BeginButton\nwait 30\nshow Window/dialog\nquit\n");
        // A score of 20 for the one enemy shot down. The end tip repeats it after the hit ends the
        // game.
        Assert.Contains("FlyGame(Clone)/scoreText: 20", o);
        Assert.Contains("FlyGame(Clone)/startPanel/TipsText: 很遺憾,遊戲結束,你的得分是\\n20分", o);
        Assert.Contains("FlyGame(Clone)/startPanel/BeginButton/Text: 離開遊戲", o);
        Assert.Contains("index.php/OtherGames/updateLoadScore", o);
        Assert.Contains("MainCameraUM/jinBi: 5150", o);
        Assert.DoesNotContain("FlyGame(Clone)", o.Substring(o.LastIndexOf("> show Window/dialog")));
        Assert.DoesNotContain("Exception", o);
    }

    [Fact]
    public void BombGameBlowsUpAStoneThenDiesToTheMonstersAndUploadsItsScore()
    {
        // from the top-left corner: two cells down, one right, drop a bomb by the stone at row 3 col 3 (the fixed seed's map), step back out of its cross
        string o = PlayerRun.Run(PlayerRun.Login + Launcher + Gm("openBom") + "wait 10\n"
            + "click Window/dialog/BombGame(Clone)/startAndExitBtn\nwait 5\nkey S 13\nwait 2\nkey D 7\nwait 2\n"
            + "call Window/dialog/BombGame(Clone) BombGameCtrl.dropBomb\nkey A 7\nwait 2\nkey W 7\nwait 3000\n"
            + "click Window/dialog/BombGame(Clone)/startAndExitBtn\nwait 30\nshow Window/dialog\nquit\n");
        // The level mask's warning text, with its bomb and blast-range limits, is shown before
        // play.
        Assert.Contains("BombGame(Clone)/UILayer/ResetMask/Warnimg: 消滅所有的怪物可進入下一關\\n炸彈數量上限3\\n爆炸范圍上限2", o);
        // A score of 10 for the one stone destroyed. The death message and the upload carry the
        // same figure.
        Assert.Contains("BombGame(Clone)/scoreText: 10", o);
        Assert.Contains("playerPrefab(Clone)/slider: 0/3", o);
        Assert.Contains("BombGame(Clone)/startUI/TipsText: 角色死亡，遊戲結束，你的得分是10", o);
        Assert.Contains("index.php/OtherGames/updateLoadScore", o);
        Assert.Contains("MainCameraUM/jinBi: 5150", o);
        Assert.DoesNotContain("BombGame(Clone)", o.Substring(o.LastIndexOf("> show Window/dialog")));
        Assert.DoesNotContain("Exception", o);
    }

    [Fact]
    public void MonsterFightPlayerPicksUpAnItemShootsMonstersIsWornDownAndTheScoreUploaded()
    {
        var waits = new StringBuilder();
        // Fifteen waits of 100 each, 1500 in all, during which the player is worn down from 10
        // blood to 0.
        for (int i = 0; i < 15; i++) waits.Append("wait 100\n");
        string o = PlayerRun.Run(PlayerRun.Login + Launcher + Gm("openYingXiongWuDi") + "wait 10\n"
            // the arrow keys steer (the desktop branch): up, then right along a row into an item that arms the player
            + "click Window/dialog/MonsterFight(Clone)/startAndExitBtn\nwait 60\nkey UpArrow 1\nwait 40\nkey RightArrow 1\n" + waits
            + "click Window/dialog/MonsterFight(Clone)/startAndExitBtn\nwait 30\nshow Window/dialog\nquit\n");
        Assert.Contains("MonsterFight(Clone)/bloodText: 10/10", o);
        Assert.Contains("MonsterFight(Clone)/bloodText: 9/10", o);
        Assert.Contains("MonsterFight(Clone)/bloodText: 0/10", o);
        Assert.Contains("MonsterFight(Clone)/socreText: 190", o);
        Assert.Contains("MonsterFight(Clone)/startUI/TipsText: 遊戲結束，你的得分是190", o);
        Assert.Contains("MonsterFight(Clone)/startAndExitBtn: 退出遊戲", o);
        // Exactly one upload request. The game ends once, so a second request would mean the end
        // ran twice.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(o, "index.php/OtherGames/updateLoadScore"));
        Assert.Contains("MainCameraUM/jinBi: 5150", o);
        Assert.DoesNotContain("MonsterFight(Clone)", o.Substring(o.LastIndexOf("> show Window/dialog")));
        Assert.DoesNotContain("Exception", o);
    }

    [Fact]
    public void EatGameEatsASmallerCreatureIsEatenByABiggerOneAndUploadsTheTotal()
    {
        // the arrow keys steer (the desktop branch): left into the small creature coming from the left, then back right into the crowd
        string o = PlayerRun.Run(PlayerRun.Login + Launcher + Gm("openShiZheShengCun") + "wait 10\n"
            + "click Window/dialog/EatEnemy(Clone)/StartPanel/BeginBt\nwait 140\nkey LeftArrow 1\nwait 100\nkey RightArrow 1\nwait 200\nwait 200\n"
            + "click Window/dialog/EatEnemy(Clone)/StartPanel/BeginBt\nwait 30\nshow Window/dialog\nquit\n");
        Assert.Contains("EatEnemy(Clone)/bornLeft/enemy(Clone): Lv:1", o);
        Assert.Contains("EatEnemy(Clone)/bornLeft/enemy(Clone): Lv:3", o);
        // ScoreTemp reads 200 while SumScoreTemp and the end tip read 100. The total is checked
        // separately from the running score.
        Assert.Contains("EatEnemy(Clone)/numValuePanel/ScoreTemp: 200", o);
        Assert.Contains("EatEnemy(Clone)/numValuePanel/SumScoreTemp: 100", o);
        Assert.Contains("EatEnemy(Clone)/StartPanel/TipsText: 你堅持到了第1層食物鏈!\\n總分為100", o);
        Assert.Contains("EatEnemy(Clone)/StartPanel/BeginBt: 退出", o);
        Assert.Contains("index.php/OtherGames/updateLoadScore", o);
        Assert.Contains("MainCameraUM/jinBi: 5150", o);
        Assert.DoesNotContain("EatEnemy(Clone)", o.Substring(o.LastIndexOf("> show Window/dialog")));
        Assert.DoesNotContain("Exception", o);
    }

    [Fact]
    public void TankGamePlayerShootsMonstersDownUntilTheBaseFallsAndUploadsItsScore()
    {
        // Clicking the TankGame root starts play, and clicking it again at the end leaves the
        // game.
        string o = PlayerRun.Run(PlayerRun.Login + Launcher + Gm("openShouHuGame") + "wait 10\n"
            + "click Window/dialog/TankGame(Clone)\nwait 600\n"
            // the shoot button held a charge (its pointer down/up the scene wires to shootPointDown/Up), twelve times, then the base falls
            + string.Concat(System.Linq.Enumerable.Repeat("call Window/dialog/TankGame(Clone) TankGameCtrl.shootPointDown\nwait 70\ncall Window/dialog/TankGame(Clone) TankGameCtrl.shootPointUp\nwait 60\n", 12))
            + string.Concat(System.Linq.Enumerable.Repeat("wait 300\n", 3))
            + "click Window/dialog/TankGame(Clone)\nwait 30\nshow Window/dialog\nquit\n");
        Assert.Contains("TankGame(Clone)/UILayer/BaseHpSlider/BaseHpText: 5/5", o);
        Assert.Contains("TankGame(Clone)/UILayer/BaseHpSlider/BaseHpText: 4/5", o);
        Assert.Contains("TankGame(Clone)/UILayer/BaseHpSlider/BaseHpText: 0/5", o);
        // The live score shows 20 and the end tip 40. Each is matched on its own, so both must
        // appear.
        Assert.Contains("TankGame(Clone)/showScoreTxt: 20", o);
        Assert.Contains("TankGame(Clone)/startPanel/TipsText: 遊戲結束\\n本輪遊戲你獲得了40分", o);
        Assert.Contains("TankGame(Clone)/btnGm: 退出遊戲", o);
        Assert.Contains("index.php/OtherGames/updateLoadScore", o);
        Assert.Contains("MainCameraUM/jinBi: 5150", o);
        Assert.DoesNotContain("TankGame(Clone)", o.Substring(o.LastIndexOf("> show Window/dialog")));
        Assert.DoesNotContain("Exception", o);
    }
}
