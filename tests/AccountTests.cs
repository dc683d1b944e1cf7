/*
 * Drives the player process through account and post-login flows and checks the text it prints.
 * Each test builds a newline-separated command script (wait, type, call, click, show, quit) from
 * shared pieces such as PlayerRun.Login, Reg and Fill, then runs it through PlayerRun.Run. The
 * asserts look for lines such as "[screen] path: text", or "no active object at path" when a shown
 * object is hidden. An overlay name picks a folder of server answer files, so the same script can
 * be replayed against a refused or changed reply. Every script here ends in quit; Run kills the
 * process and throws if it runs past two minutes.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Section A after login: register, create role, main window, guide, settings, small assistant.</summary>
public class AccountTests
{
    /// <summary>
    /// Waits 60 frames for the login scene, then opens the register panel through Login.ShowPanel,
    /// so the fields that Fill types into exist.
    /// </summary>
    const string Reg = "wait 60\ncall Window/login Login.ShowPanel Window/login/register\n";

    /// <summary>
    /// Builds one registration attempt: it types the name and both passwords, submits, and waits 10
    /// frames. Several calls can be chained in one script, and each one types over the fields
    /// again.
    /// </summary>
    static string Fill(string name, string pwd1, string pwd2)
    {
        return "type Window/login/register/uname " + name + "\ntype Window/login/register/pwd1 " + pwd1 + "\ntype Window/login/register/pwd2 " + pwd2 + "\ncall Window/login/register Register.submit\nwait 10\n";
    }

    [Fact]
    public void RegisterFillsTheLoginForm()
    {
        // Both passwords match, so registration should succeed and copy the name and password back
        // into the login form, as the three asserts check.
        string o = PlayerRun.Run(Reg + Fill("newbie01", "secret1", "secret1") + "quit\n");
        Assert.Contains("[screen] MainCameraUM/messageRect/txt: 註冊成功", o);
        Assert.Contains("[screen] Window/login/uname: [input] newbie01", o);
        Assert.Contains("[screen] Window/login/pwd: [input] secret1", o);
    }

    [Fact]
    public void RegisterRefusesMismatchDirtyWordsAndATakenName()
    {
        // Two attempts in one run: first the passwords differ (secret1 against secret2), then the
        // name admin7 contains the banned word admin. The text xingRegister must not appear
        // anywhere in the output.
        string o = PlayerRun.Run(Reg + Fill("newbie01", "secret1", "secret2") + Fill("admin7", "secret1", "secret1") + "quit\n");
        Assert.Contains("2次密碼輸入不一致", o);
        Assert.Contains("操作失敗,含有違禁字:admin", o);
        Assert.DoesNotContain("xingRegister", o);
        // Same valid input as the success test, but the RegisterTaken overlay answers that the
        // account exists, so the login form must stay unfilled.
        o = PlayerRun.Run(Reg + Fill("newbie01", "secret1", "secret1") + "quit\n", overlay: "RegisterTaken");
        Assert.Contains("[screen] MainCameraUM/messageRect/txt: 賬號已存在", o);
        Assert.DoesNotContain("Window/login/uname: [input] newbie01", o);
    }

    /// <summary>
    /// Logs in without closing the notice first, unlike PlayerRun.Login, and waits 100 frames; it
    /// is used with the FirstLogin overlay, where the cutscene and role creation follow.
    /// </summary>
    const string FirstLogin = "wait 60\ntype Window/login/uname tester\ntype Window/login/pwd secret\ncall Window/login Login.LoginGo\nwait 100\n";

    [Fact]
    public void FirstLoginPlaysTheCutsceneThenCreatesTheRole()
    {
        // Seventeen taps on the cutscene's dialogue button, each followed by 200 frames, take it
        // from its first line to its last; both lines are asserted below.
        string clicks = string.Concat(Enumerable.Repeat("click Window/login/firstAnim(Clone)/diaLogBt\nwait 200\n", 17));
        // After the cutscene, the script picks race 3 (the asserts expect 娜迦) and submits the
        // one-character name 阿 to get the length message. It then lets decideRandomName fill a
        // name and submits that.
        string o = PlayerRun.Run(FirstLogin + clicks
            + "wait 30\n"
            + "call Window/login/selectMonsterNew FirstLogin.selectMon 3\nwait 30\n"
            + "type Window/login/selectMonsterNew/nickNameTxt 阿\ncall Window/login/selectMonsterNew FirstLogin.submitNickName\n"
            + "call Window/login/selectMonsterNew FirstLogin.decideRandomName\ncall Window/login/selectMonsterNew FirstLogin.submitNickName\nwait 30\nquit\n", overlay: "FirstLogin");
        Assert.Contains("diaLog/Walk: 在古老的澄海遺跡,有一片神秘群島....", o);
        Assert.Contains("diaLog/Walk: 這里就是<size=45>【魔之谷】</size>！！", o);
        Assert.Contains("selectMonsterNew/raceText: 娜迦", o);
        Assert.Contains("勇士，你的名字應該大于2個字符小于6位", o);
        // A random name is one of four prefixes joined to one of four suffixes, 16 names in all.
        // Group 1 captures the whole name as typed into the field, so it can be checked again on
        // the main camera's name label.
        Match m = Regex.Match(o, @"nickNameTxt: \[input\] ((勇敢|神秘|快樂|沉默)(獵人|法師|騎士|旅者))");
        Assert.True(m.Success);
        Assert.Contains("[screen] MainCameraUM/nickName: " + m.Groups[1].Value, o);
        // the new player's guide then opens the explore screen by itself
        Assert.Contains("Window/ExploreChooseUI(Clone)/chapter/bg2/content/ExploreOption/ChapterName: 1.迷霧森林", o);
        // Run returns stdout followed by stderr, so an exception printed on either stream fails
        // this check.
        Assert.DoesNotContain("Exception", o);
    }

    /// <summary>
    /// Shows the notice and taps its red packet, then shows each red-point badge. Each show prints
    /// either the object's contents or a no active object line, and the tests use that to tell
    /// visible from hidden.
    /// </summary>
    const string MainWindow = "wait 20\nshow Window/notify\nclick Window/notify/hongBaoBt\nwait 100\n"
        + "show Window/ScenceWinowMain/cardLiBao\nshow Window/ScenceWinowMain/chengJiu/tipsHas(Clone)\nshow Window/ScenceWinowMain/richang/tipsHas(Clone)\n"
        + "show Window/ScenceWinowMain/itemScroll/tiqu/tipsHas(Clone)\nquit\n";

    [Fact]
    public void MainWindowShowsChatTickerBannerRedPacketAndRedPoints()
    {
        // The closing quit is replaced by closing the red packet and showing it again, so the
        // later no active object check proves that HongBaoJh.closeHb hid it.
        string o = PlayerRun.Run(PlayerRun.Login + MainWindow.Replace("quit\n", "call Window/hongBao(Clone) HongBaoJh.closeHb\nwait 30\nshow Window/hongBao(Clone)\nquit\n"));
        // Two readings of the stamina timer, 00:40:00 and then 00:39:59, show that it counts down
        // one second while the script waits.
        Assert.Contains("Window/ScenceWinowMain/huifuTiLiTxt: 體力恢復:00<color=green>:</color>40<color=green>:</color>00", o);
        Assert.Contains("Window/ScenceWinowMain/huifuTiLiTxt: 體力恢復:00<color=green>:</color>39<color=green>:</color>59", o);
        // the two newest of getMessage: a shared monster shows its name, a long line is cut at 13 characters
        Assert.Contains("scrollDialog/scrollText: <color=#00F4FFFF>小明</color>:【冰晶龍】\\n<color=#00F4FFFF>小紅</color>:有人一起打部落BOSS嗎？.", o);
        Assert.Contains("openServiceActivities(Clone)/infoPanel/Info: 開服七天每天登錄都有好禮！", o);
        Assert.Contains("[screen] Window/notify/notIfyTxt: 小紅發出了一個紅包，快來搶！", o);
        Assert.Contains("[screen] Window/hongBao(Clone)/zuanShiTxt: ×20", o);
        Assert.Contains("[screen] MainCameraUM/zuanShi: 140", o);
        Assert.Contains("no active object at Window/hongBao(Clone)", o);
        // The gift card, achievement and daily badges must be visible, while the extraction badge
        // under tiqu must stay hidden.
        Assert.DoesNotContain("no active object at Window/ScenceWinowMain/cardLiBao", o);
        Assert.DoesNotContain("no active object at Window/ScenceWinowMain/chengJiu/tipsHas(Clone)", o);
        Assert.DoesNotContain("no active object at Window/ScenceWinowMain/richang/tipsHas(Clone)", o);
        Assert.Contains("no active object at Window/ScenceWinowMain/itemScroll/tiqu/tipsHas(Clone)", o);
    }

    [Fact]
    public void RedPacketGoneAndNoGiftCard()
    {
        // The HongBaoGone overlay answers that the packet is already taken, so no packet window is
        // made, and the gift-card button stays hidden.
        string o = PlayerRun.Run(PlayerRun.Login + MainWindow, overlay: "HongBaoGone");
        Assert.Contains("[screen] MainCameraUM/messageRect/txt: 紅包已被搶光了", o);
        Assert.DoesNotContain("hongBao(Clone)", o);
        Assert.Contains("no active object at Window/ScenceWinowMain/cardLiBao", o);
    }

    [Fact]
    public void FirstGuideAtAdventureLevelOneLeadsToTheLab()
    {
        // a new player at adventure level 1: the guide presses the explore button and lifts chapter 1's begin, then a monster and the picker's ok; back from the maze, the close, then the lab
        string o = PlayerRun.Run(PlayerRun.Login + "show MainCameraUM/newPlayerView\nclick MainCameraUM/newPlayerView/begin\nwait 10\n"
            + "show MainCameraUM/newPlayerView\nclick MainCameraUM/newPlayerView/head\nwait 10\nshow MainCameraUM/newPlayerView\nclick MainCameraUM/newPlayerView/ok\nwait 40\n"
            + "call ExploreScence(Clone) Explore.ExitGameBt\nclick ExploreScence(Clone)/UILayer/dialogOkLayer(Clone)/ButtonGroup/btn1\nwait 60\nshow MainCameraUM/newPlayerView\n"
            + "click MainCameraUM/newPlayerView/close\nwait 10\ncall MainCameraUM/TK Talk.nextTk\nwait 10\ncall MainCameraUM/TK Talk.nextTk\nwait 10\n"
            + "click MainCameraUM/newPlayerView/createMonster(Clone)\nwait 10\nshow MainCameraUM/newPlayerView\nquit\n", overlay: "NewPlayer");
        // The NewPlayer overlay puts the account at adventure level 1. Each show of newPlayerView
        // prints which guide button is lit, and the asserts follow them in script order: begin,
        // head, ok, close, then the lab.
        Assert.Contains("[screen] Window/ExploreChooseUI(Clone)/chapter/bg2/content/ExploreOption/ChapterName: 1.迷霧森林", o);
        Assert.Contains("MainCameraUM/newPlayerView/begin [button]", o);
        // The map request proves the guide really entered the maze before the exit and the dialog
        // click brought the player back.
        Assert.Contains("index.php/Explore/getMapBoxInfo", o);
        Assert.Contains("MainCameraUM/newPlayerView/head [button]", o);   // the guide lifts the first monster's head, then the picker's ok
        Assert.Contains("MainCameraUM/newPlayerView/ok [button]", o);
        Assert.DoesNotContain("Exception", o);
        Assert.Contains("MainCameraUM/newPlayerView/close [button]", o);
        Assert.Contains("Model/content: 初次見面，請多指教！我叫洛怡。以后就由我帶你來了解這個世界噢！", o);
        // Only the text after the last echoed show command counts, so the lab button must be the
        // one lit at the end. If no show had been echoed, LastIndexOf would give -1 and Substring
        // would throw.
        Assert.Contains("MainCameraUM/newPlayerView/yanjiu [button]", o.Substring(o.LastIndexOf("> show")));
    }

    [Fact]
    public void AdventureOverTalkSpeaksThenGuidesToTheMapsAndTheLab()
    {
        // the talk follows a won adventure level: the level panel is open; its back button (maps) opens the region map (Adventure.openMaps, wired in the scene)
        string o = PlayerRun.Run(PlayerRun.Login + PlayerRun.OpenAdventure
            + "call MainCameraUM/newPlayerGuide NewPlayerGuide.maoXianOverTalk 2\nwait 10\n"
            + "call MainCameraUM/TK Talk.nextTk\ncall MainCameraUM/TK Talk.nextTk\nshow MainCameraUM/newPlayerView\nwait 10\ncall MainCameraUM/TK Talk.nextTk\nwait 10\n"
            + "show MainCameraUM/newPlayerView\nclick MainCameraUM/newPlayerView/maps(Clone)\nwait 10\nclick MainCameraUM/newPlayerView/close\nwait 10\nshow MainCameraUM/newPlayerView\nquit\n", overlay: "NewPlayer2");
        // The NewPlayer2 overlay together with maoXianOverTalk 2 starts the talk after a won
        // level. The voice line, the speaker's name and both talk lines are checked in turn.
        Assert.Contains("播放配音vo_ly08", o);
        Assert.Contains("Model/nickName: 洛怡", o);
        Assert.Contains("Model/content: 哇噢！你獲得了3個細胞，現在就可以去組合<color=yellow>創造</color>出一只神奇的生物了", o);
        Assert.Contains("Model/content: 如果細胞搭配得當，還可能創造出萬中無一的<color=yellow>【異形生物】</color>噢！（成長上限增加15%，額外獲得一個隨機技能）", o);
        // the double tap went to the second line only: the guide starts after the next tap
        Assert.True(o.IndexOf("newPlayerView/maps(Clone) [button]") > o.LastIndexOf("> call MainCameraUM/TK Talk.nextTk"));
        // After the maps guide and the close, the final show must light the create-monster button.
        Assert.Contains("MainCameraUM/newPlayerView/createMonster(Clone) [button]", o);
    }

    const string OpenSettings = "call MainCameraUM UIUtilManager.setActiveForAnim MainCameraUM/JS true 0 true true\nwait 10\n";

    [Fact]
    public void SettingsKeepTheTogglesRedeemAGiftCodeAndLogOut()
    {
        // Both runs share one folder, so the second run reads the settings the first one saved.
        string data = PlayerRun.NewDataDir();
        // Calls three toggle handlers, tries the one-letter code A, which must be refused, then
        // VIP2026, whose rewards show in wuPinJLDig. It then logs out through the confirm dialog.
        string o = PlayerRun.Run(PlayerRun.Login + OpenSettings
            + "call MainCameraUM/JS JhSetting.toggleAudio\ncall MainCameraUM/JS JhSetting.BGMSetting\ncall MainCameraUM/JS JhSetting.VoiceSetting\n"
            + "type MainCameraUM/JS/cdInputTxt A\ncall MainCameraUM/JS JhSetting.exchangeCdKey\n"
            + "type MainCameraUM/JS/cdInputTxt VIP2026\ncall MainCameraUM/JS JhSetting.exchangeCdKey\nwait 10\nshow MainCameraUM/wuPinJLDig\n"
            + "call MainCameraUM/JS JhSetting.loginOut\ncall MainCameraUM/dialogisOK DialogisOK.okClick\nwait 30\nquit\n", data);
        // After the toggles, background music and voice read off; the second run below also finds
        // effects still on.
        Assert.Contains("[screen] MainCameraUM/JS/audioText: 背景音效：關", o);
        Assert.Contains("[screen] MainCameraUM/JS/voiceAudioText: 配音音效：關", o);
        Assert.Contains("[screen] MainCameraUM/messageRect/txt: 請輸入正確的禮包碼", o);
        Assert.Contains("wpGmItem(Clone)/name: 生命藥水\nMainCameraUM/wuPinJLDig/wpParent/wpGmItem(Clone)/nm: ×2", o);
        Assert.Contains("wpGmItem(Clone)/name: 經驗藥水\nMainCameraUM/wuPinJLDig/wpParent/wpGmItem(Clone)/nm: ×1", o);
        Assert.Contains("[screen] MainCameraUM/dialogisOK/titleTxt: 確定注銷賬/切換號?", o);
        // Only output after the last loaded main scene is checked, so this is the login form after
        // logout, still holding the account name.
        Assert.Contains("[screen] Window/login/uname: [input] tester", o.Substring(o.LastIndexOf("[scene] main")));
        // A second login with the same data folder and nothing else: the settings panel must come
        // up in the saved states.
        o = PlayerRun.Run(PlayerRun.Login + OpenSettings + "quit\n", data);
        Assert.Contains("[screen] MainCameraUM/JS/audioText: 背景音效：關", o);
        Assert.Contains("[screen] MainCameraUM/JS/effectAudioText: 效果音效：開", o);
        Assert.Contains("[screen] MainCameraUM/JS/voiceAudioText: 配音音效：關", o);
    }

    [Fact]
    public void UsedGiftCodeIsRefused()
    {
        // The CdKeyUsed overlay answers that the code was already used, so no reward item list is
        // built.
        string o = PlayerRun.Run(PlayerRun.Login + OpenSettings + "type MainCameraUM/JS/cdInputTxt VIP2026\ncall MainCameraUM/JS JhSetting.exchangeCdKey\nwait 10\nquit\n", overlay: "CdKeyUsed");
        Assert.Contains("[screen] MainCameraUM/messageRect/txt: 該禮包碼已被使用", o);
        Assert.DoesNotContain("wpGmItem(Clone)", o);
    }

    // the assistant is opened from the daily hub (riChang), which it looks up open
    const string OpenAssistant = "call MainCameraUM/showGmScritp ShowGameObject.showGM Window/dialog/riChang\nwait 5\ncall MainCameraUM UIUtilManager.setParent Window/dialog\ncall MainCameraUM UIUtilManager.instenceGm dialog/assistant\nwait 5\n";
    /// <summary>
    /// Path prefix of the assistant clone, shared by the clicks and asserts below.
    /// </summary>
    const string A = "Window/dialog/assistant(Clone)";

    [Fact]
    public void SmallAssistantTabsListWaysAndOpenTheirPanels()
    {
        // a tab's toggle starts off (as Unity's): the first tap turns it on and lists its ways, the second turns it off again
        string o = PlayerRun.Run(PlayerRun.Login + OpenAssistant + "show " + A + "/itemGrid\n"
            + "click " + A + "/itemGrid/itemPre(Clone)[5]/Button\nwait 30\nshow Window/dialog/Monsters\n"
            + OpenAssistant + "click " + A + "/togZhongZu\nclick " + A + "/togZhongZu\nwait 5\n"
            + "click " + A + "/TogList3\nclick " + A + "/TogList3\nwait 5\nshow " + A + "/itemGrid\n"
            + "click " + A + "/itemGrid/itemPre(Clone)[1]/Button\nwait 30\nshow Window/dialog/jiYinTiQu(Clone)\nshow " + A + "\nquit\n", overlay: "Adventure30");   // extraction opens from food chain 17
        // The assistant's first list names ways to grow. Its entry at index 5 opens the monster
        // panel with the guide's equipment line, and the assistant is then opened again for the
        // tab checks.
        Assert.Contains(A + "/itemGrid/itemPre(Clone)/Name: 挑戰冒險關卡升級", o);
        Assert.Contains(A + "/itemGrid/itemPre(Clone)/Name: 穿戴裝備", o);
        Assert.Contains("Model/content: 在右側物品欄選擇一件裝備，為你的生物裝上合適的裝備可以極大提升生物的戰斗屬性", o);
        Assert.DoesNotContain("no active object at Window/dialog/Monsters", o);
        // After togZhongZu's double tap, the race info describes the dragons. After TogList3's
        // double tap the list shows extraction, whose entry opens jiYinTiQu, and the assistant is
        // hidden afterwards.
        Assert.Contains(A + "/itemGrid/zhongZuItemPre(Clone)/Info: 龍族是魔之谷上強大的種族", o);
        Assert.Contains(A + "/itemGrid/itemPre(Clone)/Name: 裝備提取", o);
        Assert.Contains("Model/content: 使用鑽石進行裝備提取，有大概率獲得極品裝備", o);
        Assert.DoesNotContain("no active object at Window/dialog/jiYinTiQu(Clone)", o);
        Assert.Contains("no active object at " + A, o);
    }
}
