/*
 * runs the activity and reward panels in PlayerRun.Run scripts that start from PlayerRun.Login,
 * checking echoed screen text, request paths such as FuLi/getWishWp and the absence of
 * "Exception". The welfare tests build on Fuli, which opens the welfare panel at page 0, and on
 * Page(k), which taps the k-th left button. Pages and ChongZhiOpened are shared expected strings.
 * Each overlay picks the player state a test needs, such as a higher food chain, all welfare pages
 * open or a refused exchange.
 */
using Xunit;

/// <summary>H: activities and rewards, from the player's start.</summary>
public class ActivityTests
{
    [Fact]
    public void MainQuestRewardIsTakenThenTheNextQuestExplainsItself()
    {
        // makes the main-quest panel and taps submit twice: the first takes the finished quest's
        // reward, the second acts on the next quest, whose button is a help button that opens a
        // dialog.
        string o = PlayerRun.Run(PlayerRun.Login + "call MainCameraUM UIUtilManager.instenceGm dialog/mainTask\nwait 5\n"
            + "click mainTask(Clone)/bg/sumbit\nwait 5\nclick mainTask(Clone)/bg/sumbit\nwait 5\nquit\n");
        Assert.DoesNotContain("Exception", o);
        Assert.Contains("[screen] mainTask(Clone)/bg/title: 初入魔谷", o);
        Assert.Contains("[screen] mainTask(Clone)/bg/jindu: 進度:5/5", o);
        Assert.Contains("[screen] mainTask(Clone)/bg/sumbit/sumbit_0: 可領取", o);
        Assert.Contains("messageRect/txt: 主線獎勵領取成功", o);
        Assert.Contains("wpGmItem(Clone)/name: 生命藥水", o);
        Assert.Contains("wpGmItem(Clone)/nm: ×3", o);   // the quest's three potions
        // the achievement it earned pops up (H4's toast)
        Assert.Contains("[screen] MainCameraUM/chengJiuDg/nameTxt: 主線先鋒", o);
        // the next quest reads 10/11 with its button set to help (說明), and that tap opens a dialog
        // naming the food-chain goal of 11.
        Assert.Contains("[screen] mainTask(Clone)/bg/jindu: 進度:10/11", o);
        Assert.Contains("[screen] mainTask(Clone)/bg/sumbit/sumbit_0: 說明", o);
        Assert.Contains("[screen] MainCameraUM/dialogisOK/titleTxt: 食物鏈達到11段", o);
    }

    [Fact]
    public void AllMainQuestsDoneClosesThePanel()
    {
        // with the QuestsDone overlay the panel shows the all-done message and never fills its
        // title.
        string o = PlayerRun.Run(PlayerRun.Login + "call MainCameraUM UIUtilManager.instenceGm dialog/mainTask\nwait 5\nquit\n", overlay: "QuestsDone");
        Assert.Contains("你暫時已經完成了全部主線任務", o);
        Assert.DoesNotContain("mainTask(Clone)/bg/title", o);
    }

    [Fact]
    public void AchievementsListAndTheReachedOneIsClaimed()
    {
        const string Row = "Window/dialog/chengJiu/itemParent/item(Clone)";
        // opens achievements, claims row [0], then shows the panel again for the last check.
        string o = PlayerRun.Run(PlayerRun.Login + "click Window/ScenceWinowMain/chengJiu\nwait 5\n"
            + "click " + Row + "[0]/bt\nwait 5\nshow Window/dialog/chengJiu\nquit\n");
        Assert.DoesNotContain("Exception", o);
        // the achievement value 350 and the reached row's date and name come from the default
        // login's data.
        Assert.Contains("[screen] Window/dialog/chengJiu/cvalTxt: 350", o);
        Assert.Contains(Row + "/dc: 達成時間\\n2026-12-01", o);
        Assert.Contains(Row + "/name: 冒險家", o);
        Assert.Contains("messageRect/txt: 成就獎勵領取成功", o);
        Assert.Contains("wpGmItem(Clone)/name: 鐵劍", o);
        // after claiming, no row offers a claim button any more
        Assert.DoesNotContain(Row + "/bt [button]", o.Substring(o.LastIndexOf("> show")));
    }

    [Fact]
    public void ClosingTheOpeningPopupLeadsToDailyThenOpeningSignIn()
    {
        // the opening sign-in clone's path.
        const string K = "Window/dialog/KaiFuSignSystem(Clone)";
        // a player past adventure level 18 (overlay login); the opening-activities popup comes up at login
        string o = PlayerRun.Run(PlayerRun.Login + "call Window/dialog/openServiceActivities(Clone) openServiceActivities.DestoryGm\nwait 10\n"
            + "call Window/dialog/SignSystem(Clone) SignSystem.sign\nwait 20\nclick " + K + "/signs2\nclick " + K + "/signs1\nwait 10\nquit\n", overlay: "GuideLevel");
        Assert.DoesNotContain("Exception", o);
        Assert.Contains("openServiceActivities(Clone)/infoPanel/Info: 開服七天每天登錄都有好禮！", o);
        // the daily sign-in's seventh slot reads ×7; signing there gives the potions checked next.
        Assert.Contains("[screen] Window/dialog/SignSystem(Clone)/signItemLists6/signedText: ×7", o);
        Assert.Contains("wpGmItem(Clone)/name: 生命藥水", o);
        // the daily sign-in's reward closes it and opens the opening sign-in: day 1 taken, day 2 today, day 7 a rare monster
        Assert.Contains(K + "/signs0/signs0_0: 已領取", o);
        Assert.Contains(K + "/signs1/signs1_0: 領取", o);
        Assert.Contains(K + "/signItemLists6/signedName: 異形火龍", o);
        // signs2 is tapped before signs1: the day-3 slot is refused with a toast, and then day 1's
        // slot is taken through FuLi/getKaiFuQianDaoJiangLi and gives a sword.
        Assert.Contains("messageRect/txt: 簽到還沒有到第3天!", o);
        Assert.Contains("FuLi/getKaiFuQianDaoJiangLi", o);
        Assert.Contains("wpGmItem(Clone)/name: 鐵劍", o);
    }

    [Fact]
    public void DailyHubActivityRowChestAndIdleReward()
    {
        // the activity panel's path.
        const string H = "Window/dialog/huoyue";
        // from the daily hub, the tower (qianCengTa) is refused for a low food chain; then the
        // activity panel opens, row [0] is claimed, chests box0 and box1 are tried, and the idle
        // reward is taken with GetReward 1.
        string o = PlayerRun.Run(PlayerRun.Login + "click Window/ScenceWinowMain/richang\nwait 5\n"
            + "click Window/dialog/riChang/bg/content/qianCengTa/Image\ncall MainCameraUM/showGmScritp ShowGameObject.showGM " + H + "\nwait 10\n"
            + "click " + H + "/itemParent/item(Clone)[0]/bt\nwait 5\n"
            + "click " + H + "/bg/heshuo/box0\nwait 5\nclick " + H + "/bg/BoxRewardShow/bg/close\nwait 10\n"
            + "click " + H + "/bg/heshuo/box1\nwait 5\nclick " + H + "/bg/BoxRewardShow/bg/close\nwait 10\n"
            + "call MainCameraUM/showGmScritp ShowGameObject.showGM " + H + "/guaJi\nwait 10\ncall " + H + "/guaJi MZG_GuaJi.GetReward 1\nwait 10\nquit\n");
        Assert.DoesNotContain("Exception", o);
        Assert.Contains("開啟千層塔，需要食物鏈達到26段哦！", o);
        // activity points: two done tasks of 20 each
        Assert.Contains("[screen] " + H + "/titleTxt: 40", o);
        // the slider is 40 of 150, five chests at 30 points each.
        Assert.Contains("[screen] " + H + "/sl: [slider] 40/150", o);   // five chests of 30 points
        Assert.Contains(H + "/itemParent/item(Clone)/bt/bt_0: 已領取", o);
        Assert.Contains("messageRect/txt: 活躍獎勵領取成功", o);
        // gold reads 5500 after claiming the first row.
        Assert.Contains("[screen] MainCameraUM/jinBi: 5500", o);
        // 30 points open the first chest; the second needs 60
        Assert.Contains(H + "/bg/BoxRewardShow/bg/Tip: 30活躍度寶箱獎勵", o);
        Assert.Contains("wpGmItem(Clone)/nm: ×5", o);
        Assert.Contains(H + "/bg/BoxRewardShow/bg/Tip: 60活躍度寶箱獎勵", o);
        // box1 wants 60 points and the player has 40, so its reward view comes with the shortage
        // toast.
        Assert.Contains("對不起，你的活躍度不足，趕緊去完成任務吧！", o);
        // idle reward: 95 minutes, taken at the higher rate for 20 diamonds
        Assert.Contains(H + "/guaJi/bg/TimeTips: 距離上次掛機你一共累計1小時35分鐘收益：", o);
        Assert.Contains("你獲得了掛機獎勵：金幣 1200 名望 30上陣怪物經驗+300", o);
        // diamonds at 100 after the 20-diamond rate; gold rises from 5500 to 6700, which is the
        // 1200 gold of the reward.
        Assert.Contains("[screen] MainCameraUM/zuanShi: 100", o);
        Assert.Contains("[screen] MainCameraUM/jinBi: 6700", o);
    }

    [Fact]
    public void AnUnfinishedActivityTaskGoesToItsPanelWithNoRewardPending()
    {
        // no red point (overlay): the activity panel stays open; the dig task's "go" reaches the closed daily hub,
        // the escort task's "go" opens the scene's escort panel (food chain 10 of the 7 it needs)
        const string Open = "call MainCameraUM/showGmScritp ShowGameObject.showGM Window/dialog/huoyue\nwait 10\n";
        // Open runs again before each row tap, and rows [1] and [3] are the dig task and the
        // escort task the comment names.
        string o = PlayerRun.Run(PlayerRun.Login + Open + "click Window/dialog/huoyue/itemParent/item(Clone)[1]/bt\nwait 5\n"
            + Open + "click Window/dialog/huoyue/itemParent/item(Clone)[3]/bt\nwait 10\nquit\n", overlay: "NoRedPoints");
        Assert.DoesNotContain("Exception", o);
        Assert.Contains("[screen] Window/dialog/huoyue/titleTxt: 40", o);
        // the dig task's go is refused for adventure level 9, and the escort task's go requests
        // JhActivitys/getHuSongList and fills the escort panel.
        Assert.Contains("messageRect/txt: 開啟考古，需要冒險等級達到9級哦！", o);
        Assert.Contains("JhActivitys/getHuSongList", o);
        Assert.Contains("[screen] Window/dialog/escort/timeTxt: 您還未開始護送", o);
        Assert.Contains("[screen] Window/dialog/escort/parentContent/item(Clone)/name: [8]小紅", o);
    }

    [Fact]
    public void WelfarePanelFreeLunchAndExchange()
    {
        // the welfare panel clone's path.
        const string P = "Window/dialog/HuoDongPanel(Clone)";
        // page 0 opens on free lunch, whose button is taken; page [1] opens the exchange, where
        // Item1 is bought, and then the close button is tapped.
        string o = PlayerRun.Run(PlayerRun.Login + "call Window/ScenceWinowMain/fuLi ShowFuli.showFuliPanel 0\nwait 10\n"
            + "click " + P + "/rightMask/rightLunchUI/GetLunch\nwait 5\nclick " + P + "/leftParent/hd_leftButton(Clone)[1]\nwait 10\n"
            + "click " + P + "/rightMask/rightExchangeUI/Item1/Button\nwait 10\nclick " + P + "/panelColseButton\nwait 5\nshow Window/dialog\nquit\n");
        Assert.DoesNotContain("Exception", o);
        // three open activities of four; the first (free lunch) opens at once
        Assert.Contains(P + "/leftParent/hd_leftButton(Clone)/Text: 生物回收", o);
        Assert.DoesNotContain("hd_leftButton(Clone)/Text: 累計充值", o);
        Assert.Contains(P + "/rightMask/rightLunchUI/GetLunch: 領取食物", o);
        Assert.Contains(P + "/rightMask/rightLunchUI/GetLunch: 已經領取", o);
        // stamina reads 110/70 after the +30 meal, so the value may go above the cap.
        Assert.Contains("[screen] MainCameraUM/tiliTxt: 110/70", o);
        Assert.Contains("dialogisOK/titleTxt: 享用了免費大餐，體力+30", o);
        // the exchange page: header from the player's purse, one item sold out, one bought
        Assert.Contains(P + "/rightMask/rightExchangeUI/Diamond/Button/Text: 120", o);
        Assert.Contains(P + "/rightMask/rightExchangeUI/Item1/title: 生命藥水禮包", o);
        Assert.Contains(P + "/rightMask/rightExchangeUI/Item2/diamondNum: 已經售完", o);
        Assert.Contains("[screen] " + P + "/rightMask/rightExchangeUI/Item1/diamondNum: 已經售完", o);
        // diamonds drop from the header's 120 to 70, a drop of 50, and Item1 then reads sold out.
        Assert.Contains("[screen] MainCameraUM/zuanShi: 70", o);
        Assert.DoesNotContain("HuoDongPanel", o.Substring(o.LastIndexOf("> show")));   // its close button closes it
    }

    [Fact]
    public void LevelTwentyCardDrawGivesTheSCard()
    {
        // a food chain of 20 (overlay login): shuffle, then the chosen card turns up the S-grade sword
        string o = PlayerRun.Run(PlayerRun.Login + "call MainCameraUM UIUtilManager.instenceGm dialog/pumpingCard\nwait 30\n"
            + "call pumpingCard(Clone) PumpingCard.Begin\nwait 120\nclick pumpingCard(Clone)/cards2/back\nwait 120\nquit\n", overlay: "CardLevel");
        Assert.DoesNotContain("Exception", o);
        Assert.Contains("[screen] pumpingCard(Clone)/cards2/grade: S級裝備", o);
        Assert.Contains("FuLi/getLv20Wp", o);
        Assert.Contains("[screen] pumpingCard(Clone)/clickText: 恭喜你獲得了S級裝備【霜劍】！！", o);
    }

    [Fact]
    public void CardDrawBelowFoodChainTwentyIsRefused()
    {
        // the default login is below food chain 20, so Begin is refused and no clickText line is
        // ever printed.
        string o = PlayerRun.Run(PlayerRun.Login + "call MainCameraUM UIUtilManager.instenceGm dialog/pumpingCard\nwait 30\ncall pumpingCard(Clone) PumpingCard.Begin\nwait 30\nquit\n");
        Assert.Contains("進行開服大禮包抽獎需要食物鏈到達20級，快去提升食物鏈吧！！", o);
        Assert.DoesNotContain("clickText", o);
    }

    [Fact]
    public void WelfareMonsterRecycleRefreshesThenTakesAMonster()
    {
        // the welfare panel clone's path.
        const string P = "Window/dialog/HuoDongPanel(Clone)";
        // page [2] is monster recycling: reXiTongHuiShou asks for a 10-diamond refresh that
        // okClick confirms, then lqHuiShou opens the monster picker, where item [0] is picked and
        // sent with ok.
        string o = PlayerRun.Run(PlayerRun.Login + "call Window/ScenceWinowMain/fuLi ShowFuli.showFuliPanel 0\nwait 10\n"
            + "click " + P + "/leftParent/hd_leftButton(Clone)[2]\nwait 10\ncall " + P + " HuoDongCtrl.reXiTongHuiShou\ncall MainCameraUM/dialogisOK DialogisOK.okClick\nwait 10\n"
            + "call " + P + " HuoDongCtrl.lqHuiShou\nwait 5\nclick Window/dialog/selectMo(Clone)/selectMo/mask/content/item(Clone)[0]/head\n"
            + "click Window/dialog/selectMo(Clone)/selectMo/ok\nwait 10\nquit\n");
        Assert.DoesNotContain("Exception", o);
        // the wanted monster's skills are named from the player's skill list
        Assert.Contains(P + "/rightMask/huiShouUI/needBg/need: 需求:\\n類型：<color=yellow>石巨人</color>\\n技能：<color=yellow>【火球】【堅甲】</color>\\n是否為異形：否\\n等級大于：5", o);
        Assert.Contains(P + "/rightMask/huiShouUI/needBg/jlTxt: 獎勵:鑽石20", o);
        Assert.Contains("dialogisOK/titleTxt: 刷新需要10鑽石!", o);
        Assert.Contains(P + "/rightMask/huiShouUI/needBg/jlTxt: 獎勵:魔票50", o);
        // 110 diamonds after the 10-diamond refresh; the hand-in then leaves two for today.
        Assert.Contains("[screen] MainCameraUM/zuanShi: 110", o);
        Assert.Contains("selectMo(Clone)/titleText: 選擇提交的生物", o);
        Assert.Contains("messageRect/txt: 回收成功，獲得魔票50", o);
        Assert.Contains(P + "/rightMask/huiShouUI/shengyu: 今日剩余:2", o);
    }

    /// <summary>
    /// opens the welfare panel at page 0; Page(k) then changes page.
    /// </summary>
    const string Fuli = "call Window/ScenceWinowMain/fuLi ShowFuli.showFuliPanel 0\nwait 10\n";

    [Fact]
    public void WelfareWishIsMadeThenItsGiftTaken()
    {
        // the wish page's path.
        const string W = "Window/dialog/HuoDongPanel(Clone)/rightMask/rightWishUI/GetWishUI";
        // page [4]: the first WishButton tap makes a free wish, the second only brings the
        // 20-diamond refresh dialog (not confirmed), then GetWishButton takes the gift.
        string o = PlayerRun.Run(PlayerRun.Login + Fuli + "click Window/dialog/HuoDongPanel(Clone)/leftParent/hd_leftButton(Clone)[4]\nwait 10\n"
            + "click " + W + "/WishButton\nwait 10\nclick " + W + "/WishButton\nwait 5\nclick " + W + "/GetWishButton\nwait 10\nquit\n", overlay: "WelfarePages");
        Assert.DoesNotContain("Exception", o);
        Assert.Contains(W + "/WishButton: 立即許愿", o);
        Assert.Contains(W + "/info: 當前可以免費許愿", o);
        // the wish made: 90 minutes to wait, and a second tap asks to pay for a new wish
        Assert.Contains(W + "/OutTime: 領取愿望倒計時01時30分", o);
        Assert.Contains(W + "/WishButton: 刷新許愿", o);
        Assert.Contains("dialogisOK/titleTxt: 正在許愿中,刷新許愿需要20鑽石!", o);
        // the gift: five potions where the player held three
        Assert.Contains("wpGmItem(Clone)/name: 生命藥水", o);
        Assert.Contains("wpGmItem(Clone)/nm: ×2", o);
        // checked only after the FuLi/getWishWp request, so the button must be back to a new wish
        // once the gift is taken.
        Assert.Contains("[screen] " + W + "/WishButton: 立即許愿", o.Substring(o.IndexOf("FuLi/getWishWp")));
    }

    /// <summary>
    /// the recharge panel's title head; three tests use it to prove that a reward out of reach
    /// opened the recharge panel.
    /// </summary>
    const string ChongZhiOpened = "[screen] Window/dialog/chongzhi/titleTxt: 再儲值24NT$就可以到達";

    [Fact]
    public void WelfareCumulativeRechargeRewardIsTakenAndAHigherOneLeadsToTheUnpaidRechargePanel()
    {
        // the cumulative recharge page and the clone path of its rows.
        const string C = "Window/dialog/HuoDongPanel(Clone)/rightMask/rightChargeUI";
        const string Row = C + "/scrollRect/content/hd_rightChargeItem(Clone)";
        // all welfare pages are open (overlay list); 100 NT$ paid so far: 30 taken, 60 to take, 300 out of reach
        string o = PlayerRun.Run(PlayerRun.Login + Fuli + "click Window/dialog/HuoDongPanel(Clone)/leftParent/hd_leftButton(Clone)[3]\nwait 10\n"
            + "click " + Row + "[0]/Button\nwait 10\nclick " + Row + "[1]/Button\nwait 10\nquit\n", overlay: "WelfarePages");
        Assert.DoesNotContain("Exception", o);
        Assert.Contains(C + "/Image/chongzhiTxt: 當前儲值:100NT$", o);
        Assert.Contains(Row + "/Button: 已領取", o);
        Assert.Contains("FuLi/getSumChongZhiJl", o);
        Assert.Contains("wpGmItem(Clone)/name: 鐵劍", o);
        // the 300 NT$ row opens the recharge panel, which stays unpaid
        Assert.Contains(ChongZhiOpened, o);
        // no createOrder request, so nothing was paid; after the claim no diamond line follows
        // either.
        Assert.DoesNotContain("createOrder", o);
        Assert.DoesNotContain("MainCameraUM/zuanShi:", o.Substring(o.IndexOf("FuLi/getSumChongZhiJl")));
    }

    [Fact]
    public void WelfareDailyRechargeTakesThePaidOrderAndSendsTheUnpaidOneToRecharge()
    {
        // the daily recharge page's row path.
        const string Row = "Window/dialog/HuoDongPanel(Clone)/rightMask/danBiUI/GameObject/content/hd_DanBiCZItem(Clone)";
        // page [5]; row [0] is the paid order and is claimed, shown, then row [1] is refused and
        // sends the player to recharge.
        string o = PlayerRun.Run(PlayerRun.Login + Fuli + "click Window/dialog/HuoDongPanel(Clone)/leftParent/hd_leftButton(Clone)[5]\nwait 10\n"
            + "click " + Row + "[0]/Button\nwait 10\nshow " + Row + "[0]\nclick " + Row + "[1]/Button\nwait 10\nquit\n", overlay: "WelfarePages");
        Assert.DoesNotContain("Exception", o);
        Assert.Contains("danBiUI/Explain/shuom: 活動長期有效", o);
        Assert.Contains(Row + "/czbg/Text: 30NT$", o);
        Assert.Contains(Row + "/Button: 儲值", o);
        // the paid 6 NT$ order comes first and is taken: three potions more
        Assert.Contains(Row + "/Button [button]: 已領取", o);
        Assert.Contains("wpGmItem(Clone)/nm: ×3", o);
        Assert.Contains("messageRect/txt: 儲值該筆訂單才能領取獎勵!", o);
        Assert.Contains(ChongZhiOpened, o);
    }

    [Fact]
    public void WelfareLimitedRechargeRewardWithinReachIsTaken()
    {
        // the limited recharge page and the clone path of its rows.
        const string X = "Window/dialog/HuoDongPanel(Clone)/rightMask/xianShiChonZhiUI";
        const string Row = X + "/scrollRect/content/hd_rightChargeItem(Clone)";
        // page [6]; with 50 NT$ paid, row [0] is claimed through FuLi/getXianShiChongZhiLQ and row
        // [1], at 100 NT$, opens recharge.
        string o = PlayerRun.Run(PlayerRun.Login + Fuli + "click Window/dialog/HuoDongPanel(Clone)/leftParent/hd_leftButton(Clone)[6]\nwait 10\n"
            + "click " + Row + "[0]/Button\nwait 10\nclick " + Row + "[1]/Button\nwait 10\nquit\n", overlay: "WelfarePages");
        Assert.DoesNotContain("Exception", o);
        Assert.Contains(X + "/Image/chongzhiTxt: 當前儲值:50NT$", o);
        Assert.Contains(X + "/hdTime: 活動長期有效", o);
        Assert.Contains(Row + "/czbg/Text: 100NT$", o);
        Assert.Contains("FuLi/getXianShiChongZhiLQ", o);
        Assert.Contains("[screen] " + Row + "/Button: 已領取", o);
        Assert.Contains("wpGmItem(Clone)/nm: ×3", o);
        // 100 NT$ is out of reach at 50: the recharge panel
        Assert.Contains(ChongZhiOpened, o);
        Assert.DoesNotContain("createOrder", o);
    }

    [Fact]
    public void WelfareExchangeShowsItsLastItemAndARefusedBuyChangesNothing()
    {
        // the exchange page's path.
        const string E = "Window/dialog/HuoDongPanel(Clone)/rightMask/rightExchangeUI";
        // page [1] with the ExchangeRefused overlay: Item3 costs 800 gold, the buy gets the
        // too-little-gold toast, and Item3 never turns sold out.
        string o = PlayerRun.Run(PlayerRun.Login + Fuli + "click Window/dialog/HuoDongPanel(Clone)/leftParent/hd_leftButton(Clone)[1]\nwait 10\n"
            + "click " + E + "/Item3/Button\nwait 10\nquit\n", overlay: "ExchangeRefused");
        Assert.DoesNotContain("Exception", o);
        // the third of three items, priced in gold
        Assert.Contains(E + "/Item3/title: 鐵劍", o);
        Assert.Contains(E + "/Item3/diamondNum: 800", o);
        Assert.Contains("messageRect/txt: 金幣不足，無法兌換", o);
        Assert.DoesNotContain("[screen] " + E + "/Item3/diamondNum: 已經售完", o);
    }

    /// <summary>
    /// the welfare panel's page root, shared by the last two tests.
    /// </summary>
    const string Pages = "Window/dialog/HuoDongPanel(Clone)/rightMask";
    /// <summary>
    /// taps the k-th left button (a zero-based clone index) and waits; a tap in one script switches
    /// the shown page.
    /// </summary>
    static string Page(int k) { return "click Window/dialog/HuoDongPanel(Clone)/leftParent/hd_leftButton(Clone)[" + k + "]\nwait 10\n"; }

    [Fact]
    public void WelfareSpendingFoodChainAndAdventurePagesEachGiveTheirReward()
    {
        // pages 8, 9 and 10 each claim their row [0]; the final show lists only the last page.
        string o = PlayerRun.Run(PlayerRun.Login + Fuli + Page(8) + "click " + Pages + "/LJXHUI/GameObject/content/hd_LJXHItem(Clone)[0]/Button\nwait 10\n"
            + Page(9) + "click " + Pages + "/SWLUI/GameObject/content/hd_SWLItem(Clone)[0]/Button\nwait 10\n"
            + Page(10) + "click " + Pages + "/MXUI/GameObject/content/hd_MXItem(Clone)[0]/Button\nwait 10\nshow " + Pages + "\nquit\n", overlay: "WelfarePages");
        Assert.DoesNotContain("Exception", o);
        Assert.DoesNotContain("服務器連接失敗", o);
        // 150 diamonds spent: the 100 reward taken, the 500 one out of reach
        Assert.Contains(Pages + "/LJXHUI/Explain/dia/Button/Text: 150", o);
        Assert.Contains(Pages + "/LJXHUI/GameObject/content/hd_LJXHItem(Clone)/Button: 消耗不夠", o);
        Assert.Contains("FuLi/getHdXhzsLq", o);
        // food chain 10: rank 5 taken, rank 20 out of reach; adventure 5 taken, 20 out of reach
        Assert.Contains(Pages + "/SWLUI/GameObject/content/hd_SWLItem(Clone)/Button: 食物鏈不足", o);
        Assert.Contains("FuLi/getSWLLq", o);
        Assert.Contains(Pages + "/MXUI/GameObject/content/hd_MXItem(Clone)/Button: 冒險不足", o);
        Assert.Contains("wpGmItem(Clone)/name: 鐵劍", o);
        // only the output of the final show, where the adventure row must be claimed and the
        // spending and food-chain pages must be gone.
        string shown = o.Substring(o.LastIndexOf("> show"));
        Assert.Contains(Pages + "/MXUI/GameObject/content/hd_MXItem(Clone)/Button [button]: 已領取", shown);
        // one page shows at a time
        Assert.Contains("/MXUI/", shown);
        Assert.DoesNotContain("/LJXHUI/", shown);
        Assert.DoesNotContain("/SWLUI/", shown);
    }

    [Fact]
    public void WelfareEggCatchTimeAndEquipmentExchange()
    {
        // the equipment exchange rows under duiHuanPanel.
        const string Row = Pages + "/duiHuanPanel/GameObject/content/hd_DuiHuanItem(Clone)";
        // page [7] hatches an egg through fuHuaEggClick, page [11] shows the timed catch, page
        // [12] exchanges row [0] after the dialog's ok.
        string o = PlayerRun.Run(PlayerRun.Login + Fuli + Page(7) + "call Window/dialog/HuoDongPanel(Clone) HuoDongCtrl.fuHuaEggClick\nwait 5\n"
            + Page(11) + "wait 30\n" + Page(12) + "click " + Row + "[0]/Button\nwait 5\ncall MainCameraUM/dialogisOK DialogisOK.okClick\nwait 10\nquit\n", overlay: "WelfarePages");
        Assert.DoesNotContain("Exception", o);
        Assert.Contains("messageRect/txt: 孵化成功，獲得了火龍", o);
        // the catch runs 23:00-24:00; the login's clock is 23:20
        Assert.Contains(Pages + "/XSBZUI/Explain/TipsTime: (每天23點00分—24點00分）", o);
        Assert.Contains(Pages + "/XSBZUI/Explain/leftTime: 本輪活動剩余時間<color=green>:</color>00<color=green>:</color>39", o);
        // the helmet for two potions and three blue cells, which the bag holds; the shield wants three of an item held once
        Assert.Contains(Row + "/DemandObject/2/num: <color=#08FF00FF>滿足3個</color>", o);
        Assert.Contains(Row + "/Button: 材料不足", o);
        Assert.Contains("dialogisOK/titleTxt: 是否兌換裝備，你將會失去所有兌換材料", o);
        Assert.Contains("FuLi/sureBzdh", o);
        Assert.Contains("wpGmItem(Clone)/name: 鋼盔", o);
        Assert.Contains("[screen] " + Row + "/DemandObject/2/num: <color=#F0FF00FF>需3</color>", o);
    }
}
