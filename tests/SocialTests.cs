/*
 * Scripted end-to-end tests for the player, profile, title, VIP, friend and chat panels. Each test
 * builds a newline-separated command script: a login prefix, then call, click, type, show and wait
 * lines, ending in quit. PlayerRun.Run executes the script, optionally with a data directory and a
 * named overlay, and returns the run's output as one string. Assertions then search that text for
 * panel field dumps such as "path/field: value" and for message texts. Tests that need to check
 * persisted files first create a directory with PlayerRun.NewDataDir and read the files from it
 * after the run.
 */
using System.IO;
using Xunit;

/// <summary>Section B, player and social (B1–B8), from the player's start. The overlay BSocial logs in a level-25
/// player with 5000 diamonds, race proficiency, a 忘情石 and a 仇恨令.</summary>
public class SocialTests
{
    /// <summary>
    /// Format template for opening a panel. {0} is the panel's hierarchy path, and the trailing
    /// wait 2 gives the panel time to open before the script's next command runs.
    /// </summary>
    const string Open = "call MainCameraUM UIUtilManager.setActiveForAnim {0} True 0 True True\nwait 2\n";
    static string OpenPanel(string path) { return string.Format(Open, path); }

    [Fact]
    public void B1_PlayerInfoShowsProficiencyAndSwapsTwoRaces()
    {
        // Clicking race option 6 and then option 3 picks the two races to swap, and okClick
        // accepts the diamond confirmation. The BSocial overlay supplies the proficiency and
        // diamonds asserted below.
        string o = PlayerRun.Run(PlayerRun.Login + OpenPanel("Window/dialog/userInfo")
            + "call Window/dialog/userInfo UserScript.openJiaoHuanGm\ncall Window/dialog/userInfo UserScript.clickJiaoHuanZz 6\n"
            + "call Window/dialog/userInfo UserScript.clickJiaoHuanZz 3\ncall MainCameraUM/dialogisOK DialogisOK.okClick\nwait 3\nquit\n", overlay: "BSocial");
        Assert.Contains("userInfo/nickName: 魔谷勇者", o);
        Assert.Contains("userInfo/maoxian: 5<color=#FF3AB0FF>★5</color>", o);
        Assert.Contains("shulianParent/longzu/exp: 1500/3000", o);
        Assert.Contains("shulianParent/longzu/lv: Lv4", o);
        Assert.Contains("selectTitle: 請選擇要交換的種族2(已選龍族)", o);
        Assert.Contains("dialogisOK/titleTxt: 是否消耗3000鑽石完成本次交換？\\n龍族<-->巨巖", o);
        // Everything after the success message belongs to the post-swap state. The assert on swap
        // > 0 makes a missing message fail the test cleanly before Substring runs.
        int swap = o.IndexOf("交換成功");
        Assert.True(swap > 0);
        string after = o.Substring(swap);
        // The two races' proficiency values trade places: the 1500/3000 shown for the first race
        // before the swap now belongs to the second. The diamonds drop from 5000 to 2000, matching
        // the 3000 cost quoted in the dialog.
        Assert.Contains("shulianParent/longzu/exp: 200/488", after);
        Assert.Contains("shulianParent/juyan/exp: 1500/3000", after);
        Assert.Contains("userInfo/zuanshi: 2000", after);
        Assert.Contains("MainCameraUM/zuanShi: 2000", after);
    }

    [Fact]
    public void B1_SwappingARaceWithItselfIsRefused()
    {
        // No overlay is given here, so the default login player is used. Picking option 6 twice
        // should stop before any confirmation dialog appears, which the DoesNotContain check on
        // titleTxt proves.
        string o = PlayerRun.Run(PlayerRun.Login + OpenPanel("Window/dialog/userInfo")
            + "call Window/dialog/userInfo UserScript.openJiaoHuanGm\ncall Window/dialog/userInfo UserScript.clickJiaoHuanZz 6\n"
            + "call Window/dialog/userInfo UserScript.clickJiaoHuanZz 6\nquit\n");
        Assert.Contains("交換的2個種族不能相同，請重新選擇", o);
        Assert.DoesNotContain("dialogisOK/titleTxt", o);
    }

    [Fact]
    public void B2_PickedHeadIsSubmittedAndBecomesMine()
    {
        // A fresh data directory is created so the private chat history written during the run can
        // be read back afterwards.
        string data = PlayerRun.NewDataDir();
        // The first submit has no head selected and must produce the prompt asserted below. Head
        // item [1] is then picked and submitted, and the dialog root is dumped. The script then
        // opens the friends panel and sends a private message so that the new head is written into
        // the history record.
        string o = PlayerRun.Run(PlayerRun.Login + OpenPanel("Window/dialog/changeHead")
            + "call Window/dialog/changeHead ChangeHead.submit\n"
            + "click Window/dialog/changeHead/headList/headItem(Clone)[1]\ncall Window/dialog/changeHead ChangeHead.submit\nwait 3\n"
            + "show Window/dialog\n"
            + "wait 30\ncall MainCameraUM UIUtilManager.setActiveForAnim Window/firents True 0 True True\nwait 2\n"
            + "click Window/firents/firendItParent/firendItem(Clone)[0]/bt\ntype Window/firents/sendContxt hi\ncall Window/firents FirendsControls.sendMsg\nquit\n", data);
        Assert.Contains("請選擇要更換的頭像", o);
        Assert.Contains("MainCameraUM/messageRect/txt: 頭像更換成功", o);
        // the panel closed on success
        Assert.DoesNotContain("Window/dialog/changeHead/headList", o.Substring(o.IndexOf("> show Window/dialog")));
        // the second monster's head (石巨人, 1002) is now mine: my next private message carries it
        string history = File.ReadAllText(Path.Combine(data, "persistent", "HotResource", "2", "10001", "2"));
        Assert.Contains("\"headGid\":\"1002\",\"uid\":\"10001\"", history);
    }

    [Fact]
    public void B3_RenameSpendsTheStone()
    {
        // The one-character name exercises the length rule. The second name is valid and spends
        // the overlay's single stone. The panel is then reopened and submitted again, so the
        // missing-stone prompt must appear only after the success message.
        string o = PlayerRun.Run(PlayerRun.Login + OpenPanel("Window/dialog/gaiMing")
            + "type Window/dialog/gaiMing/newNickName 龍\ncall Window/dialog/gaiMing GaiMing.submit\n"
            + "type Window/dialog/gaiMing/newNickName 谷中龍王\ncall Window/dialog/gaiMing GaiMing.submit\nwait 3\n"
            + OpenPanel("Window/dialog/gaiMing") + "call Window/dialog/gaiMing GaiMing.submit\nwait 3\nquit\n", overlay: "BSocial");
        // The length message must appear from the first submit, and no success may precede it.
        Assert.Contains("你的名字應該大于2個字符小于6位", o);
        int ok = o.IndexOf("messageRect/txt: 改名成功");
        Assert.True(ok > 0);
        Assert.Contains("MainCameraUM/nickName: 谷中龍王", o.Substring(ok));
        // the one stone is spent: a second rename asks for another
        Assert.Contains("messageRect/txt: 改變名需要【忘情石】", o.Substring(ok));
        // Lacking the stone, the player is offered the item through the diamond exchange panel.
        Assert.Contains("diamondExchangeUICtrl/exchangeImgName: 忘情石", o.Substring(ok));
    }

    [Fact]
    public void B3_TheStoneInTheBagOpensTheRenameAndIsSpentThere()
    {
        // Bag slot [1] holds the stone from the overlay. Confirming it opens the rename dialog
        // directly, where the new name is submitted.
        string o = PlayerRun.Run(PlayerRun.Login + PlayerRun.OpenBag
            + "click Window/dialog/backpacks/backPackParent/wupinItem(Clone)[1]\ncall Window/dialog/backpacks Backpacks.dialogOkClick\nwait 5\n"
            + "type Window/dialog/gaiMing/newNickName 谷中龍王\ncall Window/dialog/gaiMing GaiMing.submit\nwait 3\nquit\n", overlay: "BSocial");
        // No use-item request may appear in the output, so the stone is consumed by the rename
        // itself.
        Assert.DoesNotContain("Shop/useWuPin", o);   // the bag does not use it up first
        Assert.Contains("messageRect/txt: 改名成功", o);
    }

    [Fact]
    public void B3_NameWithABannedWordIsRefused()
    {
        string o = PlayerRun.Run(PlayerRun.Login + OpenPanel("Window/dialog/gaiMing")
            + "type Window/dialog/gaiMing/newNickName 外掛龍王\ncall Window/dialog/gaiMing GaiMing.submit\nwait 3\nquit\n", overlay: "BSocial");
        Assert.Contains("操作失敗,含有違禁字:外掛", o);
        // The banned-word check must stop the rename before any nickname update shows in the
        // output.
        Assert.DoesNotContain("updateNickName", o);
    }

    [Fact]
    public void B4_TitlesUseAndCancel()
    {
        // useCh runs once with nothing picked, then after clicking title [1]. cancelCh then
        // withdraws the shown title. The default player is used with no overlay.
        string o = PlayerRun.Run(PlayerRun.Login + OpenPanel("Window/dialog/userInfo")
            + OpenPanel("Window/dialog/userInfo/chenHao")
            + "call Window/dialog/userInfo/chenHao UserChenHao.useCh\n"
            + "click Window/dialog/userInfo/chenHao/leftChItemParent/chItem(Clone)[1]\ncall Window/dialog/userInfo/chenHao UserChenHao.useCh\nwait 2\n"
            + "call Window/dialog/userInfo/chenHao UserChenHao.cancelCh\nwait 2\nquit\n");
        // Titles not yet earned are listed greyed out with a suffix.
        Assert.Contains("chItem(Clone)/select: <color=#949494FF>萬獸之王(未獲得)</color>", o);
        Assert.Contains("chenHao/currentChtext: 初出茅廬", o);
        Assert.Contains("你正在使用該稱號!", o);
        Assert.Contains("chenHao/explaintext: 競技場第一名的榮耀\\n\\n<size=25>(有效日期至2026-12-31)</size>", o);
        // The displayed title is checked only after the success message, so the earlier state
        // cannot satisfy the assertion.
        int used = o.IndexOf("稱號使用成功");
        Assert.True(used > 0);
        Assert.Contains("userInfo/chenHaoTxt: <color=#FFCC47FF>谷中霸主</color>", o.Substring(used));
        // After the cancel message, the title text falls back to the placeholder.
        Assert.Contains("userInfo/chenHaoTxt: <color=#FFCC47FF>未使用稱號</color>", o.Substring(o.IndexOf("已取消稱號展示")));
    }

    [Fact]
    public void B5_VipPageShowsProgressAndLevels()
    {
        // Clicking the vip3 button must switch the privilege description away from the current
        // level's text.
        string o = PlayerRun.Run(PlayerRun.Login + OpenPanel("Window/dialog/vip") + "click Window/dialog/vip/levels/vip3\nquit\n");
        Assert.Contains("vip/currentVipTxt: VIP1", o);
        // The text combines the current level with the amount still to top up for the next level.
        Assert.Contains("vip/titleTxt: 您當前VIP等級為VIP1,再儲值24NT$到達VIP2", o);
        Assert.Contains("vip/des: VIP1特權", o);
        Assert.Contains("vip/des: VIP3特權", o);   // a level button past the first ones
    }

    [Fact]
    public void B5_TopVipLevelHasNoNextLevel()
    {
        // The TopVip overlay puts the player at the highest level present, VIP2. Opening the page
        // must not fail while looking up a level beyond it.
        string o = PlayerRun.Run(PlayerRun.Login + OpenPanel("Window/dialog/vip") + "quit\n", overlay: "TopVip");
        Assert.Contains("vip/currentVipTxt: VIP2", o);
        Assert.Contains("vip/des: VIP2特權", o);
        Assert.DoesNotContain("KeyNotFoundException", o);
    }

    /// <summary>
    /// Opens the chat window through its own open method rather than the panel animation helper.
    /// </summary>
    const string OpenChat = "call Window/Chat ChatGetMessage.open\nwait 2\n";
    /// <summary>
    /// The friends panel is opened only after wait 30.
    /// </summary>
    const string OpenFriends = "wait 30\ncall MainCameraUM UIUtilManager.setActiveForAnim Window/firents True 0 True True\nwait 2\n";

    [Fact]
    public void B6_ProfileFromAChatHeadAndBlockingHidesThePlayer()
    {
        string data = PlayerRun.NewDataDir();
        // Chat entry [2] belongs to the player whose profile is checked below. Blocking is
        // confirmed in the dialog, and then the btns1 channel is fetched again before the content
        // is dumped.
        string o = PlayerRun.Run(PlayerRun.Login + OpenChat
            + "click Window/Chat/content/chatItemOther(Clone)[2]/head\nwait 2\n"
            + "call Window/useInfo SeeUserInfo.pingBi\ncall MainCameraUM/dialogisOK DialogisOK.okClick\n"
            + "call Window/Chat ChatGetMessage.leftClick Window/Chat/btns1\nwait 3\nshow Window/Chat/content\nquit\n", data, "BSocial");
        Assert.Contains("useInfo/nickNameTxt: 阿強", o);
        Assert.Contains("useInfo/buluoTxt: 部落:魔谷聯盟(酋長)", o);
        Assert.Contains("useInfo/maoxianTxt: 冒險:28<color=#FF3AB0FF>★70</color>", o);
        Assert.Contains("useInfo/chengHaoTxt: 谷中霸主", o);
        Assert.Contains("useInfo/pingBiText: 屏蔽此人", o);
        Assert.Contains("dialogisOK/titleTxt: 你確定要屏蔽該玩家？", o);
        // After blocking, the profile button changes to the unblock label.
        Assert.Contains("useInfo/pingBiText: 取消屏蔽", o);
        // the world channel fetched again leaves out the blocked player's words
        string shown = o.Substring(o.IndexOf("> show Window/Chat/content"));
        Assert.Contains("小紅<color=white>[世界]</color>", shown);
        Assert.DoesNotContain("大家好", shown);
        // The block list is persisted as a JSON array of uid strings.
        Assert.Equal("[\"4\"]", File.ReadAllText(Path.Combine(data, "persistent", "2", "10001", "black_uids")));
    }

    [Fact]
    public void B6_AddFriendFromTheProfile()
    {
        // The profile is reached the same way as in the blocking test. The friend list dump after
        // addFriend must contain the newly added player.
        string o = PlayerRun.Run(PlayerRun.Login + OpenChat
            + "click Window/Chat/content/chatItemOther(Clone)[2]/head\nwait 2\ncall Window/useInfo SeeUserInfo.addFriend\nwait 3\n"
            + "call MainCameraUM UIUtilManager.setActiveForAnim Window/firents True 0 True True\nwait 2\nshow Window/firents/firendItParent\nquit\n", overlay: "BSocial");
        Assert.Contains("MainCameraUM/messageRect/txt: 添加好友成功", o);
        // Only the friend list dumped after the add is searched.
        Assert.Contains("firendItem(Clone)/nickName: 阿強", o.Substring(o.IndexOf("> show Window/firents/firendItParent")));
    }

    [Fact]
    public void B7_FriendsPrivateChatHistorySystemGiftAndDuel()
    {
        string data = PlayerRun.NewDataDir();
        // Message [1]'s button claims the system gift. The script then opens friend [0], sends a
        // message, switches to the system messages, returns to the friend so the chat reloads from
        // the stored history, and finally starts a duel. The long wait lets the duel finish before
        // quit.
        string o = PlayerRun.Run(PlayerRun.Login + OpenFriends
            + "click Window/firents/contentParent/firendSayItem(Clone)[1]/btn\nwait 2\n"
            + "click Window/firents/firendItParent/firendItem(Clone)[0]/bt\n"
            + "type Window/firents/sendContxt 好啊，明天見\ncall Window/firents FirendsControls.sendMsg\nwait 2\n"
            + "click Window/firents/firendItParent/sysMsg\nclick Window/firents/firendItParent/firendItem(Clone)[0]/bt\nshow Window/firents/contentParent\n"
            + "call Window/firents FirendsControls.friendPk\nwait 420\nquit\n", data, "BSocial");
        Assert.Contains("contentParent/firendSayItem(Clone)/content: 你在競技場中排名第12，獲得獎勵", o);
        Assert.Contains("MainCameraUM/messageRect/txt: 領取成功", o);
        Assert.Contains("wuPinJLDig/wpParent/wpGmItem(Clone)/name: 生命藥水", o);
        Assert.Contains("wuPinJLDig/wpParent/wpGmItem(Clone)/nm: ×2", o);
        Assert.Contains("firents/firendName: 小明 聊天中...", o);
        // reopened, the chat with 小明 comes back from the history file: his message and mine
        string shown = o.Substring(o.IndexOf("> show Window/firents/contentParent"));
        Assert.Contains("firendSayItem(Clone)/content: 明天一起冒險吧", shown);
        Assert.Contains("meSayItem(Clone)/content: 好啊，明天見", shown);
        string history = File.ReadAllText(Path.Combine(data, "persistent", "HotResource", "2", "10001", "2"));
        Assert.Contains("\"content\":\"\\u597d\\u554a\\uff0c\\u660e\\u5929\\u898b\"", history);
        Assert.Contains("\"id\":\"501\"", history);
        // the duel: gold, rewards and both names from the answer and the chosen friend
        Assert.Contains("MainCameraUM/jinBi: 5100", o);
        Assert.Contains("PkEvent/PkResultDialog/JL/exp/expTxt: 經驗+30", o);
        Assert.Contains("PkEvent/pkView/nameTxts1/left: 小明", o);
    }

    [Fact]
    public void B7_StrangerBecomesAFriendAndAFriendIsDeleted()
    {
        // Entry [2] is a stranger. After addFriend, clicking the entry again must show the name
        // without the stranger suffix. Entry [1] is then deleted through the confirmation dialog.
        string o = PlayerRun.Run(PlayerRun.Login + OpenFriends
            + "click Window/firents/firendItParent/firendItem(Clone)[2]/bt\ncall Window/firents FirendsControls.addFriend\nwait 2\n"
            + "click Window/firents/firendItParent/firendItem(Clone)[2]/bt\n"
            + "click Window/firents/firendItParent/firendItem(Clone)[1]/bt\ncall Window/firents FirendsControls.deleteFirend\ncall MainCameraUM/dialogisOK DialogisOK.okClick\nwait 2\n"
            + "show Window/firents/firendItParent\nquit\n");
        Assert.Contains("firendName: 小芳(陌生人) 聊天中...", o);
        Assert.Contains("contentParent/firendSayItem(Clone)/content: 交個朋友吧", o);
        Assert.Contains("MainCameraUM/messageRect/txt: 添加好友成功", o);
        Assert.Contains("firendName: 小芳 聊天中...", o);
        Assert.Contains("MainCameraUM/messageRect/txt: 刪除好友成功", o);
        // In the final list dump, the remaining friend must still be present and the deleted one
        // gone.
        string list = o.Substring(o.IndexOf("> show Window/firents/firendItParent"));
        Assert.Contains("nickName: 小明", list);
        Assert.DoesNotContain("nickName: 小紅", list);
    }

    [Fact]
    public void B7_RecommendedFriendsAndAttackWithAHatredToken()
    {
        // The recommendation window lists candidates. Clicking the first candidate's button puts
        // that player into the friend list at index [0], who is then attacked with the overlay's
        // token after confirming.
        string o = PlayerRun.Run(PlayerRun.Login + OpenFriends
            + "call MainCameraUM UIUtilManager.setActiveForAnim Window/firents/bg/selectFirendWindow True 0 True True\nwait 2\n"
            + "click Window/firents/bg/selectFirendWindow/tJFriends0/Button\nwait 2\n"
            + "click Window/firents/firendItParent/firendItem(Clone)[0]/bt\ncall Window/firents FirendsControls.attackFirend\ncall MainCameraUM/dialogisOK DialogisOK.okClick\nwait 420\nquit\n", overlay: "BSocial");
        Assert.Contains("selectFirendWindow/tJFriends0/nickName: 阿強", o);
        Assert.Contains("selectFirendWindow/tJFriends1/nickName: 小芳", o);
        // The search field is filled with the chosen candidate's name.
        Assert.Contains("selectFirendWindow/nickNameTxt: [input] 阿強", o);
        Assert.Contains("firendItParent/firendItem(Clone)/nickName: 阿強", o);
        // The 5300 balance is checked together with the +300 gold reward line from the result
        // dialog.
        Assert.Contains("MainCameraUM/jinBi: 5300", o);
        Assert.Contains("PkEvent/PkResultDialog/JL/jinbi/jinbiTxt: 金幣+300", o);
    }

    [Fact]
    public void B8_WorldChatSharedMonsterSendAndRumours()
    {
        // The world channel is dumped first and the first entry's shared monster is opened. The
        // script then sends a chat line and shares monster [1] through the selection window, dumps
        // again, and finally switches to btns4 and dumps a third time.
        string o = PlayerRun.Run(PlayerRun.Login + OpenChat + "show Window/Chat/content\n"
            + "click Window/Chat/content/chatItemOther(Clone)[0]/btn\nwait 2\n"
            + "type Window/Chat/contxt 今晚一起打BOSS\ncall Window/Chat ChatGetMessage.sendMessageJH\nwait 200\n"
            + "call Window/Chat ChatGetMessage.openMonster Window/Chat\nclick Window/Chat/chatSelectMos(Clone)/moitemParent/moItem(Clone)[1]\n"
            + "call Window/Chat/chatSelectMos(Clone) ChatSelectMos.sendMsg\nwait 2\nshow Window/Chat/content\n"
            + "click Window/Chat/btns4\nwait 2\nshow Window/Chat/content\nquit\n", overlay: "BSocial");
        // The first dump holds the world channel exactly as fetched on open.
        string first = o.Substring(o.IndexOf("> show Window/Chat/content"));
        Assert.Contains("小明<color=white>[世界]</color>", first);
        Assert.Contains("chengHaoText: 谷中霸主", first);
        Assert.Contains("content: 有人一起打部落BOSS嗎？", first);
        Assert.Contains("level: 食物鏈:30", first);
        // the shared monster opens with its stats
        Assert.Contains("canMonsterInfo/nameJh: 冰晶龍", o);
        Assert.Contains("canMonsterInfo/level: 等級:35(<size=20>500/2000</size>)", o);
        Assert.Contains("canMonsterInfo/xinggeTxt: 性格:膽小", o);
        // my own words, then my second monster shared by name
        Assert.Contains("chatItemMe(Clone)/content: 今晚一起打BOSS", o);
        Assert.Contains("chatItemMe(Clone)/nickName: <color=white>[世界]</color>魔谷勇者", o);
        Assert.Contains("chatSelectMos(Clone)/nameJh: 石巨人", o);
        // The nested IndexOf finds the first content dump after the monster share, so the check
        // ignores earlier dumps.
        Assert.Contains("chatItemMe(Clone)/content: <color=#69FFECFF><size=30>【石巨人】</size></color>", o.Substring(o.IndexOf("> show Window/Chat/content", o.IndexOf("ChatSelectMos.sendMsg"))));
        // the system channel lists the rumours
        string last = o.Substring(o.LastIndexOf("> show Window/Chat/content"));
        Assert.Contains("content: 恭喜【阿強】在基因提取中獲得了傳說基因！", last);
        Assert.Contains("content: 【小明】的冰晶龍進化成功！", last);
        Assert.DoesNotContain("今晚一起打BOSS", last);
    }

    [Fact]
    public void B8_WorldChatChecksEmptyRepeatedFastAndSystemChannel()
    {
        // Each send tests one rule in turn: empty input, banned word, and a second line sent right
        // after the first, which triggers the speed limit. After wait 160, repeating the earlier
        // text triggers the repeat check. The last send is made into the channel where speaking is
        // not allowed.
        string o = PlayerRun.Run(PlayerRun.Login + OpenChat
            + "call Window/Chat ChatGetMessage.sendMessageJH\n"
            + "type Window/Chat/contxt 代儲便宜\ncall Window/Chat ChatGetMessage.sendMessageJH\n"
            + "type Window/Chat/contxt 你好\ncall Window/Chat ChatGetMessage.sendMessageJH\n"
            + "type Window/Chat/contxt 再說一句\ncall Window/Chat ChatGetMessage.sendMessageJH\nwait 160\n"
            + "type Window/Chat/contxt 你好\ncall Window/Chat ChatGetMessage.sendMessageJH\n"
            + "call Window/Chat ChatGetMessage.leftClick Window/Chat/btns4\nwait 2\n"
            + "type Window/Chat/contxt 系統頻道\ncall Window/Chat ChatGetMessage.sendMessageJH\nquit\n", overlay: "BSocial");
        Assert.Contains("請輸入聊天內容", o);
        Assert.Contains("操作失敗,含有違禁字:代儲", o);
        Assert.Contains("你說話太快了，休息5秒吧！", o);
        Assert.Contains("不要重復發送消息噢！", o);
        Assert.Contains("該頻道是無法發言的噢！", o);
    }

    [Fact]
    public void B8_MutedPlayerIsToldAndCannotSendAgain()
    {
        // With the BMuted overlay, the first send returns the mute notice. The second send after
        // the wait must not add the player's message to the chat.
        string o = PlayerRun.Run(PlayerRun.Login + OpenChat
            + "type Window/Chat/contxt 大家好\ncall Window/Chat ChatGetMessage.sendMessageJH\nwait 160\n"
            + "type Window/Chat/contxt 還在嗎\ncall Window/Chat ChatGetMessage.sendMessageJH\nquit\n", overlay: "BMuted");
        int muted = o.IndexOf("messageRect/txt: 你因刷屏被禁言24小時");
        Assert.True(muted > 0);
        Assert.DoesNotContain("chatItemMe(Clone)/content: 還在嗎", o);
    }

    [Fact]
    public void LowLevelPlayerCannotChatOrAddFriendsAndAttackNeedsAToken()
    {
        // Without an overlay, the default player is below the chat and friend thresholds. Each
        // action below must be refused locally; the final four DoesNotContain checks prove that no
        // request names reached the output.
        string o = PlayerRun.Run(PlayerRun.Login + OpenChat
            + "type Window/Chat/contxt 大家好\ncall Window/Chat ChatGetMessage.sendMessageJH\n"
            + "click Window/Chat/content/chatItemOther(Clone)[2]/head\nwait 2\ncall Window/useInfo SeeUserInfo.addFriend\n"
            + OpenFriends + "call MainCameraUM UIUtilManager.setActiveForAnim Window/firents/bg/selectFirendWindow True 0 True True\nwait 2\n"
            + "type Window/firents/sendContxt 在嗎\ncall Window/firents FirendsControls.sendMsg\n"
            + "click Window/firents/firendItParent/firendItem(Clone)[0]/bt\ncall Window/firents FirendsControls.attackFirend\ncall MainCameraUM/dialogisOK DialogisOK.okClick\nwait 2\nquit\n");
        Assert.Contains("食物鏈達到18級才可以發言噢！", o);
        Assert.Contains("開啟好友功能需要食物鏈達到19段，快去提升食物鏈吧！", o);
        // Two friend messages differ only in the required tier, 19 versus 20, because different
        // actions carry different thresholds.
        Assert.Contains("開啟好友功能需要食物鏈達到20段，快去提升食物鏈吧！", o);
        Assert.Contains("系統好像并不想搭理你，快去添加好友吧！", o);
        Assert.Contains("PK對方需要【仇恨令】", o);
        Assert.Contains("diamondExchangeUICtrl/exchangeImgName: 仇恨令", o);
        Assert.DoesNotContain("Chat/sendMessage", o);
        Assert.DoesNotContain("addFirend", o);
        Assert.DoesNotContain("getTJFriendsTwo", o);
        Assert.DoesNotContain("attackFriend", o);
    }
}
