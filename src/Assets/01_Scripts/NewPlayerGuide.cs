/*
 * Runs a scripted tutorial on top of the existing UI. Each step finds a target button by its scene
 * path and lifts it into the AppGlobal.UM.newPlayerView overlay, either as a clone (addEvent) or
 * by moving the real button (addEvent2, addEvent3). The step then marks the button with selectTf
 * and attaches the next step as its click listener. The next step calls clearClick first, which
 * destroys the clone or puts the moved button back, and then highlights its own target. All steps
 * share tempButton, tempParent and HierarchyNum, so only one highlight can be pending at a time.
 * Dialogue comes from AppGlobal.UM.TK.startTk, and its callback usually holds the next step.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

/**
 * 新手教程指引
 * 什么时候触发，通过什么条件触发，触发后做什么
 * */
public class NewPlayerGuide : MonoBehaviour
{
    /// <summary>
    /// Holds the pointing-hand objects made by ShowHand. Callers remove a hand by destroying
    /// element 0 and then clearing the list, so each hand has to be removed before the next
    /// ShowHand for element 0 to be the hand currently on screen.
    /// </summary>
    private List<GameObject> handGoInScence = new List<GameObject>();
    /// <summary>
    /// ShowHand sets this as the overrideSprite of each hand Image, and SetNativeSize then sizes
    /// the hand to it.
    /// </summary>
    public Sprite handImage;
    
    public AudioSource audioSource;
    
    /// <summary>
    /// 用于首次探索引导的判断
    /// </summary>
    public bool isFirstToExplore = false;//第一次进去探索
    /// <summary>
    /// 用于检测是否是研究所的第一次跳转
    /// </summary>
    public bool isFirstToYanJiu = false;
    /// <summary>
    /// 用于检测提取是第几次点击
    /// </summary>
    public bool firstTiQu = false;
    /// <summary>
    /// Continuation stored by CloseLuoSenDe and attached by CloseMaps to the map close button. A
    /// second CloseLuoSenDe call before CloseMaps runs replaces the first one's action.
    /// </summary>
    private UnityEngine.Events.UnityAction normalCloseMapEvent;

    //生物创造 点击次数
    private int count2 = 0;
    //分配生物的开始点击事件容器
    public Transform createMoesterGo;

    /// <summary>
    /// 红龙
    /// </summary>
    public bool isFirstRedLoong = false;
    /// <summary>
    /// 已经探索过了的
    /// </summary>
    public bool isSecondExplore = false;
    /// <summary>
    /// 用于检测新手在做布阵操作
    /// </summary>
    private bool isNewPlayerInBuZhen = false;
    /// <summary>
    /// 用于检查是否已经进入过试吃
    /// </summary>
    public bool newToEat = false;

    #region 日常活动变量
    /// <summary>
    /// Child name under riChang/bg/content that goHuoDongClick uses to find the activity item to
    /// highlight, for example "daomu" or "husong".
    /// </summary>
    private string huodong_name;
    /// <summary>
    /// Optional dialogue played before the activity item is highlighted. When it is null,
    /// goHuoDongClick highlights the item at once. Each goHuoDong call overwrites it.
    /// </summary>
    private List<TalkContentModel> m_talk;
    /// <summary>
    /// Callback run by removeHuodongClick after the activity item is clicked. When it is null, the
    /// chain simply ends there. Like the two fields above, each goHuoDong call overwrites it, so
    /// only the latest activity guide's values are kept.
    /// </summary>
    private UnityEngine.Events.UnityAction m_action;
    #endregion

    #region 主线任务判断
    /// <summary>
    /// In this class it is set true by GoRenWu and FinishRenWu and set false by zhuXianRenWu.
    /// </summary>
    public bool zhuXianYinDao = false;
    #endregion
    #region
    /// <summary>
    /// Set by CloseSWLToBuLuo. shenQingBuLuo plays its explanation only while this is true and
    /// clears it first, so the explanation plays once per setting.
    /// </summary>
    private bool isFirstBuLuoYinDao = false;//是否是第一次进入部落
    #endregion

    #region 单挑之王判断
    /// <summary>
    /// One-shot gate set by OverSWLToDanTiao. DantiaoClick_Click1 returns at once while it is
    /// false, and clears it after starting its dialogue.
    /// </summary>
    private bool isNewDanTiao = false;
    #endregion


    /// <summary>
    /// 布阵的游戏物体，用于预先载入
    /// </summary>
    public GameObject buZhenGm = null;
    /// <summary>
    /// 布阵教程界面，用于新手教程的指引
    /// </summary>
    public GameObject buZhenNewPlayer = null;

    /// <summary>
    /// 试炼
    /// </summary>
    public GameObject shiWuLianGo = null;
    /// <summary>
    /// 临时容器
    /// </summary>
    private Transform tempParent;
    /// <summary>
    /// 弹板指引界面中间层当前选中容器
    /// </summary>
    [HideInInspector]
    public Button tempButton;
    /// <summary>
    /// 冒险地图（Clone）
    /// </summary>
    public Adventure AV;
    /// <summary>
    /// toFirstMaoLv3 deactivates this when the formation dialogue ends. It is a separate field from
    /// buZhenGm, which ShowBuZhenNewPlayer shows.
    /// </summary>
    public GameObject buzhenGm;
    /// <summary>
    /// shopItemBt is only used to reach its siblings "xibao" and "pangushi" through its parent.
    /// huodongBt is the button goHuoDong moves into the overlay.
    /// </summary>
    public Button shopItemBt, huodongBt, monsterItemBt;//冒险地图的按钮点击
    /// <summary>
    /// goHuoDong, goitemScrollBtn and goitemScenceWinowMainBtn deactivate every entry before
    /// highlighting anything, so each entry must be assigned.
    /// </summary>
    public GameObject[] shiwulianNeedCloses;//试炼进来以后需要关闭的ui
    /// <summary>
    /// 搬迁按钮原来的层级位置
    /// </summary>
    private int HierarchyNum;
    /// <summary>
    /// 考古引导进行中
    /// </summary>
    public bool isKaoGuGoing;

    /// <summary>
    /// Public entry point for the first guide; it only forwards to FirstToExplore.
    /// </summary>
    public void firstGuideTalk()
    {
        FirstToExplore();
    }

    #region 以下是第一次探索引导
    private void FirstToExplore()
    {
        // Builds the per-server, per-user path of the exploration progress file under
        // VersionUpdate.DataPath.
        string path = VersionUpdate.DataPath + AppGlobal.serverId + "/" + AppGlobal.USER_ID + "/ExploreMap/ExploreMap.txt";
        // When the file is missing, control falls through to the code that opens exploration
        // below.
        if (File.Exists(path) == true)//存在
        {
            // Turns any backslashes into forward slashes before reading, so paths built with
            // either separator resolve the same way.
            string oNewFile = path.Replace('\\', '/');

            string str = File.ReadAllText(oNewFile, Encoding.UTF8);
            // Only a positive number counts as exploration already done. For example, "2" gives 2
            // and takes this branch, while "0", "-1", "abc" or an empty file all fall through,
            // because IsNumberic returns 0 for unparsable text.
            if (IsNumberic(str) > 0)
            {
                // Skips the exploration steps. With no dialogue, goitemScrollBtn highlights the
                // createMonster button at once, and clicking it runs FirstOpenYanJiu.
                goitemScrollBtn("createMonster", null, FirstOpenYanJiu);//引导研究所
                isFirstToYanJiu = true;
                Debug.Log("當前探索關" + IsNumberic(str));
                return;
            }
        }
        // Presses the explore button in code. onClick.Invoke runs its listeners exactly as a real
        // click would, so the exploration UI opens without a highlight. GameObject.Find needs that
        // whole path to be active.
        Button toExploreBt = GameObject.Find("Window/ScenceWinowMain/itemScroll/tanSuo").GetComponent<Button>();
        toExploreBt.onClick.Invoke();
        // Set only on this branch, after the programmatic click.
        isFirstToExplore = true;
    }

    /**
     * 檢查是不是數字
     * */
    private int IsNumberic(string oText)
    {
        try
        {
            // Convert.ToInt32(string) returns 0 for null and throws for empty, non-numeric or
            // out-of-range text. The catch turns each of those failures into 0. For example, "12"
            // gives 12, "12a" gives 0 and "99999999999" gives 0.
            int var = Convert.ToInt32(oText);
            return var;
        }
        catch
        {
            return 0;
        }
    }

    /// <summary>
    /// 這里開啟一次探索
    /// </summary>
    public void InExplore1()
    {
        // Starts the chapter-begin highlight first, then clears both exploration flags.
        ToExplore1();
        isFirstToExplore = false;
        isSecondExplore = false;
    }

    /// <summary>
    /// 進入探索界面，點擊章節
    /// </summary>
    private void ToExplore1()
    {
        // The "(Clone)" path only resolves while the instantiated explore window is active,
        // because GameObject.Find skips inactive objects. The begin button is moved into the
        // overlay after 0.1 s, and clicking it runs SelectMo.
        Button begin = GameObject.Find("Window/ExploreChooseUI(Clone)/chapter/bg2/content/ExploreOption/begin").GetComponent<Button>();
        addEvent2(begin, SelectMo, 0.1f);
    }

    /// <summary>
    /// 探索界面的選對
    /// </summary>
    private void SelectMo()
    {
        // Steps start with clearClick. It puts the previously moved button back under its old
        // parent at its old sibling index, removes this step from its listeners and hides the
        // overlay and marker. destroy=false matches buttons moved by addEvent2, and destroy=true
        // matches clones made by addEvent.
        clearClick(SelectMo, false);
        // Highlights the head of the first item in the selectMo list. The list must have at least
        // one "item(Clone)" for Find to succeed.
        GameObject selectMo = GameObject.Find("Window/ExploreChooseUI(Clone)/selectMo(Clone)/selectMo/mask/content/item(Clone)/head");
        Button selectMoBt = selectMo.GetComponent<Button>();
        addEvent2(selectMoBt, EnterExplore);
    }

    /// <summary>
    /// 進入探索
    /// </summary>
    private void EnterExplore()
    {
        // Restores the selected item before the confirm button is lifted.
        clearClick(EnterExplore, false);
        GameObject confirm = GameObject.Find("Window/ExploreChooseUI(Clone)/selectMo(Clone)/selectMo/ok");
        Button confirmBt = confirm.GetComponent<Button>();
        // Confirming ends this chain through CleanEvent2, which only tidies up.
        addEvent2(confirmBt, CleanEvent2);
    }

    /// <summary>
    /// 直接清理指引組件
    /// </summary>
    public void CleanEvent2()
    {
        // Shared final step of several chains. It adds no new highlight, so after it runs the
        // overlay and marker stay hidden.
        clearClick(CleanEvent2, false);
    }

    /// <summary>
    /// 第一次探索結束，再弹出隊伍編輯界面
    /// </summary>
    public void OverFirstExplore()
    {
        // Lifts the exploration window's close button. Closing the window continues into
        // FirstToYanJiu.
        GameObject close = GameObject.Find("Window/ExploreChooseUI(Clone)/close");
        Button closeBt = close.GetComponent<Button>();
        addEvent2(closeBt, FirstToYanJiu);
    }

    /// <summary>
    /// 第一次探索結束，開啟研究所物質，讓玩家跳到研究所
    /// </summary>
    private void FirstToYanJiu()//G直接找到研究所創造界面
    {
        // Restores the close button before the dialogue starts.
        clearClick(FirstToYanJiu, false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "初次見面，請多指教！我叫洛怡。以后就由我帶你來了解這個世界噢！", headId = "141", isLeft = false, Dubbing = "vo_ly01" });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "請跟我來，我先帶你認識一下這個世界最重要的組成\n <color=yellow>-【細胞】</color>", headId = "141", isLeft = false, Dubbing = "vo_ly02" });
        // The createMonster highlight appears only after the two dialogue lines end, and clicking
        // it runs FirstOpenYanJiu.
        goitemScrollBtn("createMonster", talk, FirstOpenYanJiu);
    }

    /// <summary>
    /// 引導打開研究所細胞界面
    /// </summary>
    private void FirstOpenYanJiu()
    {
        // When reached through goitemScrollBtn, the clone has already been destroyed and
        // tempButton set to null, so this call only hides the overlay and marker.
        clearClick(FirstOpenYanJiu, false);
        GameObject yanJiu = GameObject.Find("Window/dialog/createMoester/xibaoMons/yanjiu");
        Button yanJiuBt = yanJiu.GetComponent<Button>();
        // Moves the yanjiu button. Clicking it ends this chain, and InYanJiu1 continues the guide.
        addEvent2(yanJiuBt, CleanEvent2);
        // Set again here because both entry paths (FirstToExplore's shortcut and FirstToYanJiu)
        // reach this step. InYanJiu1 clears it when its dialogue ends.
        isFirstToYanJiu = true;
    }

    /// <summary>
    /// 點擊細胞前的對話
    /// </summary>
    public void InYanJiu1()//開啟開車引導
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "這里是我們的細胞研究所，可以產出神奇的道具物品", headId = "141", isLeft = false, Dubbing = "vo_ly03" });
        // The callback passed to startTk runs the next highlight and clears isFirstToYanJiu only
        // after this line of dialogue.
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            ChoiceJiYinInYanJiu();
            isFirstToYanJiu = false;
        });
    }

    /// <summary>
    /// 玩家點擊隨機的小的細胞開始玩法
    /// </summary>
    private void ChoiceJiYinInYanJiu()
    {
        // Highlights the cell named "1" in xibaoPanel after 0.2 s. Clicking it ends the chain with
        // CleanEvent2.
        GameObject xibao = GameObject.Find("Window/dialog/xiBaoResearch(Clone)/bg/xibaoPanel/1");
        Button xibaoBt = xibao.GetComponent<Button>();
        addEvent2(xibaoBt, CleanEvent2, 0.2f);
    }

    /// <summary>
    /// 細胞研究的結束，指引彈出細胞研究的界面了
    /// </summary>
    public void OverYanJiu()
    {
        // Called while no step of its own is attached, so this only restores whatever tempButton
        // is and hides the overlay.
        clearClick(OverYanJiu, false);
        GameObject close = GameObject.Find("Window/dialog/createMoester/xibaoMons/close (1)");
        Button closeBt = close.GetComponent<Button>();
        // Closing the createMoester cell view leads to jiyinChouBtOver3.
        addEvent2(closeBt, jiyinChouBtOver3);
    }

    /// <summary>
    /// 第一次提取最后，經過一輪對話后指引創造
    /// </summary>
    public void FirstTiQu()
    {
        // Waits for the shiWuLian close button, then continues with OverSWLToTiQu.
        NormalOverShiWuLian(OverSWLToTiQu);
    }
    private void OverSWLToTiQu()
    {
        // Restores the shiWuLian close button before the dialogue.
        clearClick(OverSWLToTiQu, false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "你解鎖了提取功能，似乎有什么寶貝在那兒等著我們，過去看看吧", headId = "141", isLeft = false, Dubbing = "vo_ly87" });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            // Runs inside the dialogue callback, so the tiqu button is looked up only when the
            // dialogue ends.
            GameObject tiQu = GameObject.Find("Window/ScenceWinowMain/itemScroll/tiqu");
            Button tiQuBt = tiQu.GetComponent<Button>();
            addEvent2(tiQuBt, OverTiQuClick);
        });
        // Set as soon as this step runs, before the dialogue has finished.
        firstTiQu = true;
    }
    private void OverTiQuClick()
    {
        clearClick(OverTiQuClick, false);
    }

    /// <summary>
    /// 第一次提取前的對話
    /// </summary>
    public void jiyinChouQuOver()
    {
        // Restores any moved button before the dialogue starts.
        clearClick(jiyinChouQuOver, false);
        List<TalkContentModel> talk1 = new List<TalkContentModel>();
        talk1.Add(new TalkContentModel { nickName = "洛怡", content = "這里可以進行基因及裝備的提取，若獲得好的基因或裝備會對你有極大的提升！", headId = "141", isLeft = false });
        AppGlobal.UM.TK.startTk(talk1, () =>
        {
            // Runs after the dialogue. The fightBtn lookup needs the jiYinTiQu window instance to
            // be active.
            GameObject fightyes = GameObject.Find("Window/dialog/jiYinTiQu(Clone)/firstLayer/jiYin/fightBtn");
            Button fightyesBt = fightyes.GetComponent<Button>();
            // Uses a 0.7 s wait before the button's position is captured and it is moved, which is
            // longer than the usual 0.13 s.
            addEvent2(fightyesBt, jiyinChouBtOver, 0.7f);
        });
    }

    /// <summary>
    /// 提取是個異步操作，所以要延遲進行
    /// </summary>
    private void jiyinChouBtOver()
    {
        // Ends the extraction chain by restoring fightBtn.
        clearClick(jiyinChouBtOver, false);
    }

    /// <summary>
    /// 首次抽出基因后的對話
    /// </summary>
    private void jiyinChouBtOver3()
    {
        // Reached from OverYanJiu's close button. This restores that button before the gene
        // dialogue.
        clearClick(jiyinChouBtOver3, false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "哇哦，好厲害！你獲得了一顆<color=yellow>基因</color>也！你可以為生物植入", headId = "141", isLeft = false, Dubbing = "vo_ly04" });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "植入<color=yellow>基因</color>后在戰斗中能<color=yellow>進化</color>為該基因生物，并獲得其<color=yellow>能力</color>", headId = "141", isLeft = false, Dubbing = "vo_ly05" });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            // checkPan chooses the route. When it is true, the Monster tool button is highlighted
            // and the equipment steps follow. When it is false, those steps are skipped and
            // mapClick runs directly.
            if (checkPan())
            {
                GameObject gameObject = GameObject.Find("Window/NamalTools/Tools/Monster");
                Button monsterBt = gameObject.GetComponent<Button>();
                addEvent2(monsterBt, OpenZhuangBeiLan);
            }
            else
            {
                mapClick();//直接到裝備界面
            }
        });
    }

    /// <summary>
    /// 檢測裝備欄是否還有空位
    /// </summary>
    /// <returns></returns>
    private bool checkPan()
    {
        // Returns true at the first stored item whose wpId is "11" and whose guaiWuId is "0". An
        // empty dictionary or no match returns false.
        foreach (WupinData item in UserInfoJH.userWupinList.Values)
        {
            if (item.wpId == "11" && item.guaiWuId == "0")
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 首次使用裝備，指引對應界面打開
    /// </summary>
    private void OpenZhuangBeiLan()
    {
        // Restores the Monster tool button before moving the jiyin tab.
        clearClick(OpenZhuangBeiLan, false);
        GameObject gameObject = GameObject.Find("Window/dialog/Monsters/bg/infoPage/jiyin");
        Button zhuangBeiLan = gameObject.GetComponent<Button>();
        // Waits 0.3 s before moving the jiyin tab. Clicking it leads to monWpClick2.
        addEvent2(zhuangBeiLan, monWpClick2, 0.3f);
    }
    private void monWpClick2()
    {
        // Restores the jiyin tab.
        clearClick(monWpClick2, false);
        // Assigns tempButton before addEvent as well. The clone variant overwrites it with the
        // clone once its wait ends.
        tempButton = GameObject.Find("Window/dialog/Monsters/bg/rightZhuangBei/selectWupin/0").GetComponent<Button>();
        // Clone variant. Clicking the clone runs monWpClick3 plus any listeners set in the
        // inspector; listeners the original got at runtime through AddListener are not copied by
        // Instantiate.
        addEvent(tempButton, monWpClick3, 0.3f);
    }

    /// <summary>
    /// 選擇裝備彈窗的確認鍵
    /// </summary>
    public void monWpClick3()
    {
        // destroy=true, so the clone made in monWpClick2 is destroyed and tempButton becomes null.
        clearClick(monWpClick3);
        GameObject gameObject = GameObject.Find("Window/dialog/Monsters/bg/OkOrNoDialog/yes");
        Button monWpBt = gameObject.GetComponent<Button>();
        // The yes button is cloned too, so monWpClick3Over destroys it in the same way.
        addEvent(monWpBt, monWpClick3Over);
    }
    public void monWpClick3Over()
    {
        clearClick(monWpClick3Over);
        GameObject gameObject = GameObject.Find("Window/dialog/Monsters/bg/close");
        Button monWpBt = gameObject.GetComponent<Button>();
        // Closing the Monsters window leads to mapClick, which also ends the checkPan-false route.
        addEvent2(monWpBt, mapClick);
    }

    /// <summary>
    /// 指引到地圖界面
    /// </summary>
    public void mapClick()
    {
        // Reached from several chains, so it first restores whichever moved button is still
        // pending.
        clearClick(mapClick, false);
        // transform.Find can reach "Adventure" even when it is inactive, unlike GameObject.Find,
        // so activeSelf can be read in both states. When the adventure panel is already open, the
        // maps button and region title steps are skipped.
        if (GameObject.Find("Window").transform.Find("Adventure").gameObject.activeSelf)
        {
            luoSenDePointClick();
            return;
        }
        // Otherwise the maps button on the main scroll bar is moved, and clicking it continues
        // with luoSenDeClick.
        addEvent2(GameObject.Find("Window/ScenceWinowMain/itemScroll/maps").GetComponent<Button>(), luoSenDeClick);
    }

    /// <summary>
    /// 地圖彈出來時會點擊洛森德
    /// </summary>
    public void luoSenDeClick()
    {
        clearClick(luoSenDeClick, false);
        // Highlights the luoSenDe region title in the opened maps window.
        GameObject gameObject = GameObject.Find("Window/maps/luoSenDe/title");
        Button huoDongBt = gameObject.GetComponent<Button>();
        // Waits 0.16 s before capturing the title's position, then continues to the level point.
        addEvent2(huoDongBt, luoSenDePointClick, 0.16f);
    }

    /// <summary>
    /// 正式點擊到冒險進度0的第一關
    /// </summary>
    public void luoSenDePointClick()
    {
        clearClick(luoSenDePointClick, false);
        // The level point is the child named after maoxianLevel. For example, maoxianLevel 3 gives
        // "Window/Adventure/luosende/3". If no child has that name, Find returns null and
        // GetComponent throws.
        GameObject gameObject = GameObject.Find("Window/Adventure/luosende/" + AppGlobal.UM.maoxianLevel);
        Button huoDongBt = gameObject.GetComponent<Button>();
        // Clicking the level point ends the chain with luoSenDePoint1Over.
        addEvent2(huoDongBt, luoSenDePoint1Over, 0.16f);
    }
    public void luoSenDePoint1Over()
    {
        // Final step of the map chain; it only restores the level point button.
        clearClick(luoSenDePoint1Over, false);
    }
    #endregion

    /// <summary>
    /// 指引進化值相關要求
    /// </summary>
    public void ShowJinHuaZhi()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();

        // Pauses the battle by clearing isGoPkAnim. BeginPK, reached through JinHuaOver, sets it
        // back.
        AppGlobal.UM.PC.isGoPkAnim = false;//讓戰斗暫停

        talk.Add(new TalkContentModel { nickName = "洛怡", content = "你的生物每一次行動，都會增加與<color=yellow>【悟性】</color>等量的<color=yellow>進化值</color>（悟性可以在戰斗中，點擊你的生物查看）", headId = "141", isLeft = false, Dubbing = "vo_ly86_1" });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "每殺死一只怪物進化值增加50。當進化值達到<color=yellow>100</color>，怪物就會<color=yellow>進化</color>", headId = "141", isLeft = false, Dubbing = "vo_ly86_2" });
        // The hand points at the shengming/jh child of lefts[1], so lefts needs at least two
        // entries.
        Transform myMohster = AppGlobal.UM.PC.MC.lefts[1].transform.Find("shengming/jh");
        // Places the hand 80 local units above that target.
        ShowHand(myMohster, 80f);
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            // Invoke finds JinHuaOver by its string name, 1 s after the dialogue ends, so renaming
            // the method means changing this string as well.
            Invoke("JinHuaOver", 1f);
        });
    }
    public void JinHuaOver()
    {
        // Removes the single hand made in ShowJinHuaZhi, then resumes the battle.
        Destroy(handGoInScence[0]);
        handGoInScence.Clear();
        BeginPK();
    }


    #region 第一次進戰斗的引導
    /// <summary>
    /// 關閉洛森德的界面
    /// </summary>
    /// <param name="evt"></param>
    public void CloseLuoSenDe(UnityAction evt)
    {
        // Stores the continuation first, because CloseMaps reads it only after the player clicks.
        normalCloseMapEvent = evt;
        GameObject adventure = GameObject.Find("Window/Adventure/maps");
        Button adventureBt = adventure.GetComponent<Button>();
        // Clones the Adventure maps button. CloseMaps destroys the clone, then moves maps/close,
        // whose click runs the stored action.
        addEvent(adventureBt, CloseMaps);
    }
    #endregion

    #region 第一次進訓練的引導
    
    /// <summary>
    /// 點擊生物界面
    /// </summary>
    private void FirstToXunLian()
    {
        // Restores the map close button moved by CloseMaps before the dialogue.
        clearClick(FirstToXunLian, false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "你解鎖了生物【訓練】功能，去看看吧", headId = "141", isLeft = false, Dubbing = "vo_ly77" });
        AppGlobal.UM.TK.startTk(talk, () => {
            // After the dialogue, highlights createMonster. Clicking it destroys the clone and
            // runs createMonsterToXunLian.
            goitemScrollBtn("createMonster", null, createMonsterToXunLian);
        });
    }

    private void createMonsterToXunLian()
    {
        // No clearClick is needed here, because goitemScrollBtn's click handler already destroyed
        // the clone and hid the overlay. This moves the jiaoPei button.
        addEvent2(GameObject.Find("Window/dialog/createMoester/xibaoMons/jiaoPei").GetComponent<Button>(), TalkInXunLian);
    }

    /// <summary>
    /// 點擊到界面觸發的對話
    /// </summary>
    private void TalkInXunLian()
    {
        // Restores the jiaoPei button before the dialogue.
        clearClick(TalkInXunLian, false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "如果你覺得你的生物不夠強大，你可以對它進行訓練", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "在這里發布需要訓練的生物，尋找相同的生物進行配對訓練", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "或者等待其他支配者主動配對訓練", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "訓練結束后的生物會獲得各主屬性<color=yellow>0.1~0.5成長值</color>提升，有概率學習到對方自己所沒有的技能", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "每只生物一共可以訓練3次，這是重要的生物強化途徑！", headId = "141", isLeft = false });
        // startTk is given no callback, so the dialogue is the last step of this chain.
        AppGlobal.UM.TK.startTk(talk);
    }
    #endregion

    /// <summary>
    /// 關閉洛森德
    /// </summary>
    public void CloseMaps()
    {
        // Default destroy=true removes the Adventure maps clone made by CloseLuoSenDe.
        clearClick(CloseMaps);
        GameObject gameObject = GameObject.Find("Window/maps/close");
        Button close = gameObject.GetComponent<Button>();
        // The continuation stored by CloseLuoSenDe becomes the listener of the real maps/close
        // button.
        addEvent2(close, normalCloseMapEvent);
    }

    #region 創造生物的引導
    /// <summary>
    /// 第一次跳轉商店并到細胞交易
    /// </summary>
    private void OpenShop()
    {
        // Restores any pending button before the jiaoyi tool button is moved.
        clearClick(OpenShop);
        GameObject gameObject = GameObject.Find("Window/NamalTools/Tools/jiaoyi");
        Button infoBt = gameObject.GetComponent<Button>();
        // Clicking jiaoyi opens the shop and continues with shopItemClick1.
        addEvent2(infoBt, shopItemClick1);
    }
    private void shopItemClick1()
    {
        // Restores the jiaoyi button before the dialogue.
        clearClick(shopItemClick1, false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "這里是魔之谷的商店，道具購買，生物交易等操作都在這里完成", headId = "141", isLeft = false, Dubbing = "vo_ly42" });
        AppGlobal.UM.TK.startTk(talk, delegate ()
        {
            // The xibao entry is found as a sibling of shopItemBt, through its parent.
            GameObject itemClick1 = shopItemBt.transform.parent.Find("xibao").gameObject;
            Button bt = itemClick1.GetComponent<Button>();
            // Clicking xibao ends this chain. ChoiceNormalXiBao continues from there.
            addEvent2(bt, OverXiBaoClick);
        });
    }
    private void OverXiBaoClick()
    {
        clearClick(OverXiBaoClick, false);
    }
    /// <summary>
    /// 第一次玩家點擊了普通細胞
    /// </summary>
    public void ChoiceNormalXiBao()
    {
        // Restores the xibao entry before the two dialogue lines.
        clearClick(ChoiceNormalXiBao, false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "<color=yellow>【細胞】</color>：這里出售八大種族的細胞，是你們支配者最常來的地方。", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "<color=yellow>【細胞】</color>：想要擁有更多的生物搭配，那就購買細胞去研究出更為強大的生物吧！", headId = "141", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            // The overlay is shown at once to cover the 0.1 s gap before ShopBtDelay highlights an
            // item.
            AppGlobal.UM.newPlayerView.gameObject.SetActive(true);
            // Disables the grid so that moving its first child into the overlay does not make the
            // layout reposition the remaining items. BuyXiBao1 turns it back on.
            GameObject.Find("Window").transform.Find("dialog/shops/List/title/listBg/shop/content").GetComponent<GridLayoutGroup>().enabled = false;
            // Invoke finds ShopBtDelay by name, 0.1 s after the dialogue ends.
            Invoke("ShopBtDelay", 0.1f);
        });
    }
    private void ShopBtDelay()
    {
        // transform.Find from Window can reach inactive parts of the path, and the first child of
        // the shop content is the item highlighted.
        GameObject itemClick1 = GameObject.Find("Window").transform.Find("dialog/shops/List/title/listBg/shop/content").GetChild(0).gameObject;
        Button bt = itemClick1.GetComponent<Button>();
        // Waits 0.2 s before moving that item, and clicking it runs BuyXiBao1.
        addEvent2(bt, BuyXiBao1, 0.2f);
    }
    private void BuyXiBao1()
    {
        // Re-enables the grid before clearClick returns the item, so the item is laid out again at
        // its restored index.
        GameObject.Find("Window").transform.Find("dialog/shops/List/title/listBg/shop/content").GetComponent<GridLayoutGroup>().enabled = true;
        clearClick(BuyXiBao1, false);
        // Reads the gold amount from the main screen label. int.Parse needs it to be a plain
        // integer. For example, "4199" shows the message and stops the chain, while "4200"
        // continues.
        if (int.Parse(GameObject.Find("Window/ScenceWinowMain/info/jinbi/jinbi").GetComponent<Text>().text) < 4200)
        {
            AppGlobal.UM.messageRect.showMessage("你的金幣數量不足");
            // clearClick has already hidden the overlay and no new step is attached, so the guide
            // stops here.
            return;
        }
        GameObject gma = GameObject.Find("Window/dialog/shops/infoPage/bg/submit");
        Button bt = gma.GetComponent<Button>();
        // Clicking the shop's submit button leads to CloseXiBaoShop.
        addEvent2(bt, CloseXiBaoShop);
        // Runs before addEvent2's delayed coroutine replaces tempButton, so tempButton still
        // refers to the shop item just restored, and that item is moved to the first position.
        tempButton.transform.SetAsFirstSibling();
    }
    private void CloseXiBaoShop()
    {
        // Restores the submit button before the close button is lifted.
        clearClick(CloseXiBaoShop, false);
        GameObject gameObject = GameObject.Find("Window/dialog/shops/close");
        Button close = gameObject.GetComponent<Button>();
        // Closing the shop leads to SecondToCreateMonster.
        addEvent2(close, SecondToCreateMonster);
        // Sets isNewPlayer10 on CreateMoester as soon as the close button is highlighted, not when
        // it is clicked.
        GameObject.Find("Window/dialog/createMoester/xibaoMons").GetComponent<CreateMoester>().isNewPlayer10 = true;
    }

    /// <summary>
    /// 首次點擊創造生物，指引到創造界面
    /// </summary>
    private void FirstOpenChuangZhao()
    {
        // Restores the pending button. The map close button has already run this as its stored
        // action.
        clearClick(FirstOpenChuangZhao, false);
        // Clicking createMonster destroys the clone and continues with UpXiBao.
        goitemScrollBtn("createMonster", null, UpXiBao);
    }

    private void SecondToCreateMonster()
    {
        // Restores the shop close button.
        clearClick(SecondToCreateMonster, false);
        // Leaves the map first through CloseLuoSenDe. ToCreateMonster2 runs once maps/close is
        // clicked.
        CloseLuoSenDe(ToCreateMonster2);
    }

    private void ToCreateMonster2()
    {
        // Restores maps/close before the createMonster highlight.
        clearClick(ToCreateMonster2, false);
        goitemScrollBtn("createMonster", null, UpXiBao);
    }

    private void UpXiBao()
    {
        // Tidies up after goitemScrollBtn. The clone is already gone, so this only hides the
        // overlay.
        clearClick(UpXiBao, false);
        // The count label of the first cell source must read at least 3. For example, "2" shows
        // the shortage message and stops the guide, while "3" continues.
        if (int.Parse(GameObject.Find("Window/dialog/createMoester/xibaoMons/source/0/Text").GetComponent<Text>().text) < 3)
        {
            AppGlobal.UM.messageRect.showMessage("你的細胞數量不足，請去購買細胞后進行創造操作");
            return;
        }
        GameObject xibao = GameObject.Find("Window/dialog/createMoester/xibaoMons/source/0");
        Button bt = xibao.GetComponent<Button>();
        // Moves source/0 and attaches Up3XiBao, which needs three clicks before the guide
        // advances.
        addEvent2(bt, Up3XiBao);
    }

    //細胞填充完畢，卡片出現彈窗
    private void Up3XiBao()
    {
        // Counts clicks on source/0. On clicks 1 and 2, count2 becomes 1 and 2 and the method
        // returns with the listener still attached. On click 3, count2 reaches 3 and the code
        // continues.
        count2 += 1;
        if (count2 < 3)
        {
            return;
        }
        clearClick(Up3XiBao, false);
        // Resets the counter so a later run of this chain again needs three clicks.
        count2 = 0;
        // Clones the submit bt after 0.15 s. Its imagePath "bt" equals the button's own name, so
        // the sprite of the passed Image is copied onto the clone's root Image.
        addEvent(GameObject.Find("Window/dialog/createMoester/xibaoMons/submit/bt").GetComponent<Button>(),
            ChuangZhaoNormalShengWu, 0.15f, "bt", GameObject.Find("Window/dialog/createMoester/xibaoMons/submit/bt").GetComponent<Image>());
    }
    /// <summary>
    /// 點擊創造生物
    /// </summary>
    private void ChuangZhaoNormalShengWu()
    {
        // Destroys the submit clone; there is no next step in this method.
        clearClick(ChuangZhaoNormalShengWu);
        // Hides the marker again explicitly. OverFirstChuangZhao continues the guide later.
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
    }

    /// <summary>
    /// 游戏内創造生物第一次，彈出生物的結果窗口
    /// </summary>
    public void OverFirstChuangZhao()
    {
        // Public step for the first creation result. It clones the result window's ok button.
        GameObject gm = GameObject.Find("Window/dialog/createMoester/result/ok/ok");
        Button bt = gm.GetComponent<Button>();
        // Clicking the clone runs overFirstCreateMoester, which destroys it.
        addEvent(bt, overFirstCreateMoester);
    }
    #endregion

    /// <summary>
    /// 換成紅龍
    /// </summary>
    private void ToRedLoong()
    {
        // Runs only when vipLevel is 0. For any other level, nothing happens and isFirstRedLoong
        // keeps its value.
        if (AppGlobal.UM.vipLevel == 0)
        {
            List<TalkContentModel> talk = new List<TalkContentModel>();
            talk.Add(new TalkContentModel { nickName = "炎龍", content = "我仿佛聽到了智慧者的召喚，年輕的冒險者，我只屬于儲滿智慧的強者", headId = "40", isLeft = false, Dubbing = "vo_yl01" });
            AppGlobal.UM.TK.startTk(talk, () =>
            {
                // The parent is set to Window/dialog before instenceGm creates "dialog/shouChong",
                // and both calls wait for the dialogue to end.
                AppGlobal.UM.setParent(GameObject.Find("Window/dialog").transform);
                AppGlobal.UM.instenceGm("dialog/shouChong");
            });
            // Set as soon as the dialogue starts, not when it ends.
            isFirstRedLoong = true;
        }
    }

    /// <summary>
    /// 再次探索，指引到探索的按鈕
    /// </summary>
    public void ScendToExplore()
    {
        // Restores any pending button, then marks the second exploration.
        clearClick(ScendToExplore, false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "長者", content = "支配者，請過來", headId = "82", isLeft = false, Dubbing = "vo_zz01" });
        // isSecondExplore stays true until ToExplore2 or InExplore1 clears it.
        isSecondExplore = true;
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            // After the dialogue, waits for the shiWuLian close button and then continues with
            // GoSecondToExplore.
            NormalOverShiWuLian(GoSecondToExplore);
        });
    }
    private void GoSecondToExplore()
    {
        // Restores the shiWuLian close button.
        clearClick(GoSecondToExplore, false);
        // Passes no callback, so clicking the tanSuo clone only destroys it, and ToExplore2 takes
        // over from there.
        goitemScrollBtn("tanSuo", null, null);
    }

    /// <summary>
    /// 第二次探索，已經進入了探索界面
    /// </summary>
    private void ScendInExplore()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "長者", content = "請協助我們尋找造物神，讓這片大地重回秩序", headId = "82", isLeft = false, Dubbing = "vo_zz02" });
        // ToExplore1 is the dialogue's end callback, so the begin button is lifted only after this
        // line.
        AppGlobal.UM.TK.startTk(talk, ToExplore1);
    }

    /// <summary>
    /// 到探索界面
    /// </summary>
    public void ToExplore2()
    {
        // Clears the flag before the dialogue starts.
        isSecondExplore = false;
        ScendInExplore();
    }

    /// <summary>
    /// 探索界面關閉，回到主界面指引冒險地圖
    /// </summary>
    public void SecondOverExplore()
    {
        // Lifts the exploration close button. Clicking it continues with OverExploreToMaoXian.
        Button exploreClose = GameObject.Find("Window/ExploreChooseUI(Clone)/close").GetComponent<Button>();
        addEvent2(exploreClose, OverExploreToMaoXian);
    }
    private void OverExploreToMaoXian()
    {
        clearClick(OverExploreToMaoXian, false);
        // Goes straight to the same shiWuLian entry used after the first creation.
        FirstToShiWuLian();
    }

    /// <summary>
    /// 新手創造生物結束的對話，并指引到試煉
    /// </summary>
    public void overFirstCreateMoester()
    {
        // destroy=true removes the result ok clone made by OverFirstChuangZhao.
        clearClick(overFirstCreateMoester, true);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "恭喜你成功創造出了你第一只生物！除了使用細胞創造，在野外還有可能捕抓到稀有生物噢。有許多野生的生物，是無法使用細胞創造的！", headId = "141", isLeft = false, Dubbing = "vo_ly10" });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "但是現在你還不能上陣你的新生物", headId = "141", isLeft = false, Dubbing = "vo_ly11" });
        // A line with isLeft true and no nickName or headId is the player's own line.
        talk.Add(new TalkContentModel { content = "為什么呢？", isLeft = true });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "因為必須達到指定的<color=yellow>食物鏈等級</color>才能同時召喚2只生物上場", headId = "141", isLeft = false, Dubbing = "vo_ly12" });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "為了出戰你的第二個伙伴，我們要先去挑戰<color=yellow>食物鏈</color>增加自己的出戰數量！", headId = "141", isLeft = false, Dubbing = "vo_ly13" });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            // Runs after the last dialogue line.
            ReadyToShiWuLian();
        });
    }
    private void ReadyToShiWuLian()
    {
        // Restores any pending button; ShiWuLian2Talk also reaches this step.
        clearClick(ReadyToShiWuLian, false);
        GameObject exploreClose = GameObject.Find("Window/dialog/createMoester/xibaoMons/close (1)");
        Button bt = exploreClose.GetComponent<Button>();
        // Closing the createMoester cell view leads to FirstToShiWuLian.
        addEvent2(bt, FirstToShiWuLian);
    }

    #region 第一次挑战食物链
    private void FirstToShiWuLian()
    {

        // Restores the close (1) button before the shiwulian scroll button is cloned.
        clearClick(FirstToShiWuLian, false);
        // Clicking the shiwulian clone destroys it and runs OpenShiWuLian.
        goitemScrollBtn("shiwulian", null, OpenShiWuLian);
    }
    private void OpenShiWuLian()
    {
        // Every call here comes through goitemScrollBtn, where tempButton has already been
        // destroyed and set to null, so this only hides the overlay.
        clearClick(OpenShiWuLian, true);
        GameObject ShiWuLian = GameObject.Find("Window/dialog/shiWuLian/tiaozhan");
        Button shiWuLianBt = ShiWuLian.GetComponent<Button>();
        // Moves the tiaozhan button. Clicking it runs OpenShiWuLianEnd.
        addEvent2(shiWuLianBt, OpenShiWuLianEnd);
    }

    /// <summary>
    /// 這里因為時序問題，所以這里做強制性的隱藏點擊
    /// </summary>
    private void OpenShiWuLianEnd()
    {
        // Restores tiaozhan to its parent and index.
        clearClick(OpenShiWuLianEnd, false);
        // Hides the marker again right after clearClick has hidden it.
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
    }

    /// <summary>
    /// 第一次結束試煉后，指引到布陣
    /// 
    /// </summary>
    public void firstOverShiWuLian()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "你已經達到了食物鏈2級，可以同時上陣2只生物了，趕緊試一試吧", headId = "141", isLeft = false, Dubbing = "vo_ly14" });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            // After the dialogue, waits for shiWuLian close and then continues with
            // CloseSWLToBuZhen.
            NormalOverShiWuLian(CloseSWLToBuZhen);
        });
    }
    private void CloseSWLToBuZhen()
    {
        // Restores shiWuLian close.
        clearClick(CloseSWLToBuZhen, false);
        GameObject buZhenBt = GameObject.Find("Window/NamalTools/Tools/buZhen");
        Button bt = buZhenBt.GetComponent<Button>();
        // Clicking the buZhen tool button runs ShowBuZhenNewPlayer.
        addEvent2(bt, ShowBuZhenNewPlayer);
    }
    public void ShowBuZhenNewPlayer()
    {
        // Restores the buZhen tool button, then shows buZhenGm through setActiveForAnim.
        clearClick(ShowBuZhenNewPlayer, false);
        AppGlobal.UM.setActiveForAnim(buZhenGm, true);

        // At least two monsters are needed. With fewer, the message is shown, no slot is
        // highlighted, and buZhenNewPlayer stays hidden.
        if (UserInfoJH.userMonsters.Values.Count < 2)
        {
            AppGlobal.UM.messageRect.showMessage("你的生物數量不足，請去創造生物后再來進行布陣操作");
            return;
        }
        // Moves the slot "1" under "0 (1)" in the left selection list. Clicking it runs
        // CloseBuZhenNewPlayer.
        GameObject buZhen = GameObject.Find("Window/dialog/buZhens/bg/leftSelect/selectMonsters/0 (1)/1");
        Button bt = buZhen.GetComponent<Button>();
        addEvent2(bt, CloseBuZhenNewPlayer);
        buZhenNewPlayer.SetActive(true);
        // Records that the guided formation step is active, which CloseBuZhenNewPlayer checks.
        isNewPlayerInBuZhen = true;
    }
    public void CloseBuZhenNewPlayer()
    {
        // The panel is always hidden, even when this is called outside the guided step.
        buZhenNewPlayer.SetActive(false);
        // Only the guided call restores the moved slot and resets the flag. Other calls leave
        // tempButton alone.
        if (isNewPlayerInBuZhen)
        {
            clearClick(CloseBuZhenNewPlayer, false);
            isNewPlayerInBuZhen = false;
        }
    }
    

    /// <summary>
    /// 布阵结束对话，进入地图完成布阵
    /// </summary>
    public void toFirstMaoLv3()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "超棒噢，不過布陣也是十分注重策略的！", headId = "141", isLeft = false, Dubbing = "vo_ly15" });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "如果你仔細觀察，敵人的攻擊順序，你會發現，敵人是優先攻擊你前排的。", headId = "141", isLeft = false, Dubbing = "vo_ly16" });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "所以一般情況下，支配者們都會把力量成長比較高的生物放在第一列", headId = "141", isLeft = false, Dubbing = "vo_ly17" });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "這樣普通攻擊都不會傷害到你后排的小伙伴了！你記住了嗎？", headId = "141", isLeft = false, Dubbing = "vo_ly18" });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "當然，這個島上也有很多神奇的生物可以無視這個規矩", headId = "141", isLeft = false, Dubbing = "vo_ly19" });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            // Hides buzhenGm only after all five dialogue lines.
            buzhenGm.SetActive(false);
            // Continues with the map chain, which goes straight to the level point when the
            // adventure panel is already open.
            mapClick();
        });
    }
    #endregion

    #region 冒险3-1
    /// <summary>
    /// 介绍行动顺序
    /// </summary>
    private void IntoMaoXian3()
    {
        // Pauses the battle for the sequence of explanations that follows. MaoXian3LookSkill
        // resumes it through BeginPK.
        AppGlobal.UM.PC.isGoPkAnim = false;
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "現在給你說明魔之谷的<color=yellow>攻擊機制</color>，還有如何查看敵人<color=yellow>生物信息</color>", headId = "141", isLeft = false, Dubbing = "vo_ly21" });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            // The explanation steps run one after another through dialogue callbacks.
            IntoMaoXian3Talk2();
        });
    }

    private void IntoMaoXian3Talk2()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        // The hand is placed 200 local units above the enemy slot "right/2".
        ShowHand(GameObject.Find("Window/PK/right/2").transform, 200);
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "生物的普通攻擊會優先針對位于<color=yellow>前排</color>，<color=yellow>同一行</color>的敵人", headId = "141", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            // Removes this hand before the next step adds its own, so element 0 is always the
            // current hand.
            Destroy(handGoInScence[0]);
            handGoInScence.Clear();
            IntoMaoXian3Talk3();
        });
    }
    private void IntoMaoXian3Talk3()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        // The hand moves to slot "right/1" at 150 units.
        ShowHand(GameObject.Find("Window/PK/right/1").transform, 150);
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "當敵人死亡或者前排同一行沒有敵人時會優先攻擊<color=yellow>前排</color>，<color=yellow>相近一行</color>的敵人", headId = "141", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            Destroy(handGoInScence[0]);
            handGoInScence.Clear();
            IntoMaoXian3Talk4();
        });
    }
    private void IntoMaoXian3Talk4()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        // The hand moves to slot "right/5" at 200 units.
        ShowHand(GameObject.Find("Window/PK/right/5").transform, 200);
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "只有敵方前排沒有生物存在時，才會對<color=yellow>下一排</color>的敵人進行普通攻擊。有一些技能可以直接對后排敵人進行輸出", headId = "141", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            Destroy(handGoInScence[0]);
            handGoInScence.Clear();
            InMaoXian3Talk();
        });
    }
    /// <summary>
    /// 属性克制介绍
    /// </summary>
    private void InMaoXian3Talk()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();

        // Two enemy lines with their own nickName and headId; they end in InMaoXian3Click.
        talk.Add(new TalkContentModel { nickName = "怪娃", content = " <color=yellow>魔法攻擊</color>對我來說就是撓癢癢~", headId = "47", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "惡犬", content = "<color=yellow>護甲</color>低可是會被我消滅的喲~", headId = "6", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            InMaoXian3Click();//直接点击界面
        });
    }

    /// <summary>
    /// 点击新怪物，这个方法给上一个方法使用
    /// </summary>
    private void InMaoXian3Click()
    {
        // Takes the transform of rights[1]. GetComponent<Transform> returns the same object's
        // transform.
        Transform tf = AppGlobal.UM.PC.MC.rights[1].GetComponent<Transform>();
        Button bt = tf.GetComponent<Button>();
        // Clone variant. The clone's handler runs IntoMaoXian3Massage, which destroys the clone,
        // and then sets the original slot active.
        addEvent(bt, () =>
        {
            IntoMaoXian3Massage();
            tf.gameObject.SetActive(true);
        });
    }
    /// <summary>
    /// 点击查看技能
    /// </summary>
    private void IntoMaoXian3Massage()
    {
        // destroy=true removes the clone of the rights[1] slot.
        clearClick(IntoMaoXian3Massage, true);

        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "你可以在戰斗中查看生物的戰斗屬性、技能。如果戰斗吃力，可以根據敵人的屬性進行<color=yellow>克制</color>布陣", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "<color=yellow>魔法傷害</color>克制<color=red>護甲</color>高的敵人，良好的<color=yellow>魔抗</color>陣容能克制<color=red>特攻</color>高(魔法傷害)的敵人。還有更多克制方式需要你自己尋找發現", headId = "141", isLeft = false });
        // Adds a Button at runtime to skill entry "1", so the entry can be moved into the overlay
        // and clicked.
        Button skillBt = GameObject.Find("Window/PK/info/skills/1").AddComponent<Button>();
        // PKCanMoInfoDown is taken from the same object that received the Button.
        PKCanMoInfoDown skillInfo = skillBt.GetComponent<PKCanMoInfoDown>();
        // The added Button's own listener opens the skill description and activates the
        // description's parent.
        skillBt.onClick.AddListener(delegate ()
        {
            skillInfo.skillClick();
            skillInfo.descriptionGm.transform.parent.gameObject.SetActive(true);
        });
        
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            // GetComponent returns the Button added above. Clicking it runs MaoXian3LookSkill
            // after the description opens.
            addEvent2(GameObject.Find("Window/PK/info/skills/1").GetComponent<Button>(), MaoXian3LookSkill);
        });
    }
    /// <summary>
    /// 引导查看技能
    /// </summary>
    private void MaoXian3LookSkill()
    {
        // Restores the skill entry to its parent and index.
        clearClick(MaoXian3LookSkill, false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "這是生物所擁有的技能，每次使用技能都消耗對應的<color=yellow>魔法值</color>，當魔法值不足時將無法觸發技能", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "技能也能相互<color=yellow>克制</color>，當然，這需要你在此生存一段時間之后才能學會", headId = "141", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            // Resumes the battle first, then closes the skill description, removes the runtime
            // Button and closes the monster info.
            BeginPK();
            //主要是把生物技能界面關掉，所以容易報錯
            GameObject.Find("Window/PK/info/skills/1").GetComponent<PKCanMoInfoDown>().descriptionGm.transform.parent.gameObject.SetActive(false);
            // Destroys only the Button component added in IntoMaoXian3Massage; the skill entry
            // object stays.
            Destroy(GameObject.Find("Window/PK/info/skills/1").GetComponent<Button>());
            GameObject.Find("Window/PkEvent").GetComponent<PKControl>().closeMosInfoGm();
        });
    }

    private void ReadyToAddQianLi()
    {
        // Moves the Monster tool button. Clicking it runs openMonsterAddQIanLi.
        GameObject gameObject = GameObject.Find("Window/NamalTools/Tools/Monster");
        Button monsterBt = gameObject.GetComponent<Button>();
        addEvent2(monsterBt, openMonsterAddQIanLi);
    }
    private void openMonsterAddQIanLi()
    {
        // Restores the Monster tool button.
        clearClick(openMonsterAddQIanLi, false);
        GameObject gameObject = GameObject.Find("Window/dialog/Monsters/bg/infoPage/InfoPanel/huigen");
        Button Bt = gameObject.GetComponent<Button>();
        // Clicking huigen continues with openMonsterAddQIanLiClick.
        addEvent2(Bt, openMonsterAddQIanLiClick);

        // With huigenDia's Animator turned off, the next line sets the scale to one directly, so
        // the dialog is full size when it opens.
        GameObject.Find("Window/dialog/Monsters/bg/huigenDia").GetComponent<Animator>().enabled = false;
        // transform.Find from Window reaches huigenDia even while it is inactive.
        GameObject.Find("Window").transform.Find("dialog/Monsters/bg/huigenDia").localScale = Vector3.one;
    }
    private void openMonsterAddQIanLiClick()//点击进入慧根分配向导
    {
        // Restores huigen to its recorded index first.
        clearClick(openMonsterAddQIanLiClick, false);
        // Then moves huigen to sibling index 12. tempButton still refers to huigen, because no new
        // highlight has been started yet.
        tempButton.transform.SetSiblingIndex(12);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "你可以在這里使用<color=yellow>慧根</color>為生物的主屬性加點。生物的主屬性有三種，分別是<color=yellow>力量</color>、<color=yellow>敏捷</color>、<color=yellow>魔力</color>", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "<color=yellow>力量</color>影響生命值\n<color=yellow>魔力</color>影響魔法值、法抗、特攻\n<color=yellow>敏捷</color>影響護甲、速度、攻擊", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "最高值的屬性影響攻擊，具體規則可以在生物界面右上角的問號內查看", headId = "141", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            // After the three lines, goes to the recommended-points step.
            TuiJianClick();
        });
    }
    private void OpenMonsterCaption()//點擊加號會彈出說明，
    {
        // Restores the pending button before this alternative explanation.
        clearClick(OpenMonsterCaption, false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "<color=yellow>力量</color>影響生命值、護甲\n<color=yellow>魔力</color>影響魔法值、法抗、特攻、生命值\n<color=yellow>敏捷</color>影響護甲、速度、攻擊、生命值", headId = "141", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            // Hides needGm of the OnDownScript on maxadd, then destroys that object's Button
            // before moving on to TuiJianClick.
            GameObject.Find("Window/dialog/Monsters/bg/huigenDia/maxadd").GetComponent<OnDownScript>().needGm.SetActive(false);
            Destroy(GameObject.Find("Window/dialog/Monsters/bg/huigenDia/maxadd").GetComponent<Button>());
            TuiJianClick();
        });
    }
    private void TuiJianClick()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "如果你不清楚該如何分配點數，可以選擇<color=yellow>推薦加點</color>", headId = "141", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            // Moves tuiJian after the dialogue. Clicking it runs JiaDianOk.
            addEvent2(GameObject.Find("Window/dialog/Monsters/bg/huigenDia/huiGenbg/tuiJian").GetComponent<Button>(), JiaDianOk);
        });
    }
    private void JiaDianOk()
    {
        // Restores tuiJian.
        clearClick(JiaDianOk, false);
        GameObject gm = GameObject.Find("Window/dialog/Monsters/bg/huigenDia/huiGenbg/ok");
        Button bt = gm.GetComponent<Button>();
        // Clicking huigenDia's ok button runs CloseMonster.
        addEvent2(bt, CloseMonster);
    }
    private void CloseMonster()
    {
        clearClick(CloseMonster, false);
        GameObject gm = GameObject.Find("Window/dialog/Monsters/bg/close");
        Button bt = gm.GetComponent<Button>();
        // Closing the Monsters window goes back to the current level point through
        // luoSenDePointClick.
        addEvent2(bt, luoSenDePointClick);
    }

    private void MonsterOpenForFirstZhuangBei()
    {
        // The Monster button is looked up before the dialogue and captured by the callback.
        Button biologicalBtn = GameObject.Find("Window/NamalTools/Tools/Monster").GetComponent<Button>();
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "你獲得了一個裝備，現在去使用它吧", headId = "141", isLeft = false, Dubbing = "vo_ly22" });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            // Moved only after the dialogue line ends.
            addEvent2(biologicalBtn, OpenZhuangBeiLan2);
        });
    }
    private void OpenZhuangBeiLan2()
    {
        // Restores the Monster tool button.
        clearClick(OpenZhuangBeiLan2, false);
        GameObject gameObject = GameObject.Find("Window/dialog/Monsters/bg/infoPage/zb1");
        Button zhuangBeiLan = gameObject.GetComponent<Button>();
        // Waits 0.3 s before moving the zb1 slot, and clicking it runs FirstZhuangBei.
        addEvent2(zhuangBeiLan, FirstZhuangBei, 0.3f);
    }
    private void FirstZhuangBei()
    {
        // Restores zb1.
        clearClick(FirstZhuangBei, false);
        GameObject gameObject = GameObject.Find("Window/dialog/Monsters/bg/rightZhuangBei/selectWupin/0");
        Button zhuangBeiLan = gameObject.GetComponent<Button>();
        // Moves the first entry of selectWupin after 0.3 s.
        addEvent2(zhuangBeiLan, ZhuangBeiOkClick, 0.3f);
    }
    private void ZhuangBeiOkClick()
    {
        // Restores the selectWupin entry to its recorded index.
        clearClick(ZhuangBeiOkClick, false);
        // Then moves that entry to index 0. tempButton still refers to it, because no new
        // highlight has been started yet.
        tempButton.transform.SetSiblingIndex(0);
        GameObject gameObject = GameObject.Find("Window/dialog/Monsters/bg/OkOrNoDialog/yes");
        Button yesBtn = gameObject.GetComponent<Button>();
        // Clone variant. The yes clone is destroyed by zhuangBeiClick2.
        addEvent(yesBtn, zhuangBeiClick2);
    }
    private void zhuangBeiClick2()
    {
        // destroy=true removes the yes clone.
        clearClick(zhuangBeiClick2, true);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "現在你已經通過冒險地圖獲得了強大的提升，那么繼續開始探索神秘的世界。", headId = "141", isLeft = false, Dubbing = "vo_ly23" });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "記住，如果打不過了，一定要回來通過冒險<color=yellow>提升等級</color>！", headId = "141", isLeft = false, Dubbing = "vo_ly24" });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            // After the dialogue, deactivates the Monsters window directly and then highlights
            // shiwulian.
            GameObject.Find("Window/dialog/Monsters").SetActive(false);
            goitemScrollBtn("shiwulian", null, OpenShiWuLian);
        });
    }

    /// <summary>
    /// 查看等級限制
    /// </summary>
    private void WatchMonGrade()
    {
        // Default destroy=true: the pending highlight is treated as a clone.
        clearClick(WatchMonGrade);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "請注意你生物的<color=yellow>生物等級</color>，生物等級到達等級上限后將<color=yellow>不再獲得經驗</color>，需要提升食物鏈等級", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "生物的等級<color=yellow>上限</color>是你食物鏈等級的<color=yellow>2倍</color>  ", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "<color=yellow>食物鏈</color>沒有提高，生物將無法提升等級的喲！", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "現在我們就去挑戰食物鏈，提升生物等級上限", headId = "141", isLeft = false });
        // The hand sits 60 units above the level label in the monster info title bar.
        Transform myMohster = GameObject.Find("Window/dialog/Monsters/bg/infoPage/titleTools/infoData/leve").transform;
        ShowHand(myMohster, 60);
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            // Removes the hand before the close button is moved.
            Destroy(handGoInScence[0]);
            handGoInScence.Clear();
            // Closing the Monsters window continues with CloseLuoSenDeToShiWuLian2.
            addEvent2(GameObject.Find("Window/dialog/Monsters/bg/close").GetComponent<Button>(), CloseLuoSenDeToShiWuLian2);
        });
    }

    private void CloseLuoSenDeToShiWuLian2()
    {
        // Restores the Monsters close button.
        clearClick(CloseLuoSenDeToShiWuLian2, false);
        // Leaves the map first. SecendToShiWuLian runs when maps/close is clicked.
        CloseLuoSenDe(SecendToShiWuLian);//關閉地圖引導一個空白對話，然后與下面合并否則對話顯示太快了
    }
    private void SecendToShiWuLian()
    {
        // Restores maps/close.
        clearClick(SecendToShiWuLian, false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "咦，前面好像有兩撥人在戰斗，我們躲一邊看看吧", headId = "141", isLeft = false });
        // The dialogue plays before the shiwulian clone appears, and OpenShiWuLian follows its
        // click.
        goitemScrollBtn("shiwulian", talk, OpenShiWuLian);//布陣完成后試煉狀態
    }

    /// <summary>
    /// 进入布陣試煉，并提供每個固定的講解
    /// </summary>
    private void ShiWuLian2Talk()
    {
        // destroy=true: a pending clone is removed before the dialogue.
        clearClick(ShiWuLian2Talk, true);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "(該關卡為劇情關卡)\n想要通過更高等級的食物鏈需要一定技巧。接下來的戰斗將會為你展示，戰斗中布陣<color=yellow>站位</color>的重要性", headId = "141", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            // Reuses the close (1) step, which leads to FirstToShiWuLian.
            ReadyToShiWuLian();
        });
    }
    /// <summary>
    /// 戰斗開始后，延遲進入對話
    /// </summary>
    public void TalkInShiWuLian2Begin()
    {
        // Invoke finds TalkInSW2Begin by name 0.5 s later, so the battle has started before it
        // pauses.
        Invoke("TalkInSW2Begin", 0.5f);
    }
    private void TalkInSW2Begin()
    {
        // Pauses the battle during the exchange of lines. BeginPK resumes it when they end.
        AppGlobal.UM.PC.isGoPkAnim = false;
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "獸人戰士", content = "屠夫你死定了！我帶了兩個小弟來圍毆你", headId = "1", isLeft = true, Dubbing = "vo_srzs01" });
        talk.Add(new TalkContentModel { nickName = "憎惡屠夫", content = "哈哈哈，看你們這群蠢貨的<color=yellow>站位</color>，我用技能<color=yellow>【橫掃】</color>兩下就能把你們干掉！！", headId = "36", isLeft = false, Dubbing = "vo_srtf01" });
        talk.Add(new TalkContentModel { nickName = "獸人戰士", content = "小的們，上！", headId = "1", isLeft = true, Dubbing = "vo_srzs02" });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            BeginPK();
        });

    }
    /// <summary>
    /// 試煉第一關結束對話
    /// </summary>
    public void Over2ToShiWuLian3()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "憎惡屠夫", content = "弱者，<color=yellow>站位</color>都不會是沒辦法在魔之谷生存下去的", headId = "36", isLeft = false, Dubbing = "vo_srtf02" });
        talk.Add(new TalkContentModel { nickName = "獸人戰士", content = "你給我等著，我們還會回來的！ ", headId = "1", isLeft = true, Dubbing = "vo_srzs03" });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            // Clones the tiaozhan button after 0.13 s. IntoShiWuLian3 destroys the clone.
            addEvent(GameObject.Find("Window/dialog/shiWuLian/tiaozhan").GetComponent<Button>(), IntoShiWuLian3, 0.13f);
        });
    }

    private void IntoShiWuLian3()
    {
        // destroy=true, so only the clone goes away; the clicked original's listeners from the
        // inspector have already run.
        clearClick(IntoShiWuLian3);
    }

    /// <summary>
    /// 戰斗開始后，延遲進入對話
    /// </summary>
    public void TalkInShiWuLian3Begin()
    {
        // Same pattern as TalkInShiWuLian2Begin: TalkInSW3Begin runs by name after 0.5 s.
        Invoke("TalkInSW3Begin", 0.5f);
    }

    private void TalkInSW3Begin()
    {
        // Pauses the battle until the three lines end.
        AppGlobal.UM.PC.isGoPkAnim = false;
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "憎惡屠夫", content = "又是你們，看來上次給你們的教訓不夠深刻啊", headId = "36", isLeft = false, Dubbing = "vo_srtf03" });
        talk.Add(new TalkContentModel { nickName = "獸人戰士", content = "沒發現我們已經調整好<color=yellow>站位</color>了嗎，小屠夫~我們要蹂躪你了喲，嘻嘻嘻嘻", headId = "1", isLeft = true, Dubbing = "vo_srzs04" });
        talk.Add(new TalkContentModel { nickName = "憎惡屠夫", content = "啊啊啊啊啊！", headId = "36", isLeft = false, Dubbing = "vo_srtf04" });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            BeginPK();
        });
    }

    /// <summary>
    /// 试炼第二关结束，进入技能部分介绍
    /// </summary>
    public void Over3ToShiWuLian4()//第3次战斗结束
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "根據敵人的屬性技能來進行<color=yellow>站位調整</color>，可以獲得更好的戰斗效果", headId = "141", isLeft = false, Dubbing = "vo_ly78" });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "你的生物等級上限已經提升了。", headId = "141", isLeft = false, Dubbing = "vo_ly79" });
        // ScendToExplore is the end callback, so the second exploration guide starts right after
        // these lines.
        AppGlobal.UM.TK.startTk(talk, ScendToExplore);
    }

    #region 食物链第四次战斗引导
    private void IntoShiWuLian4()
    {
        // Restores tiaozhan, which ToShiWuLian5 moved.
        clearClick(IntoShiWuLian4, false);
        // Then puts it first among its siblings. tempButton still refers to tiaozhan here.
        tempButton.transform.SetAsFirstSibling();
    }
    /// <summary>
    /// 战斗开始延迟进入演示对话
    /// </summary>
    public void TalkInShiWuLian4Begin()
    {
        // ShiWuLian4YanShi runs by name after 1.2 s, a longer delay than the other battle
        // openings.
        Invoke("ShiWuLian4YanShi", 1.2f);
    }
    /// <summary>
    /// 战斗演示开始
    /// </summary>
    private void ShiWuLian4YanShi()
    {
        // Stops the battle until the demonstration ends in ShiWuLian4YanShi2.
        AppGlobal.UM.PC.isGoPkAnim = false;//停止战斗进度
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "一般前排的敵人會是肉盾型生物，我方生物的普通攻擊也只會優先攻擊前排的敵人", headId = "141", isLeft = false });
        // Shows the hand 200 units above slot "right/2" while the line plays.
        ShowHand(GameObject.Find("Window/PK/right/2").transform, 200);
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            // Removes that hand before the next demonstration adds one above "right/8".
            Destroy(handGoInScence[0]);
            handGoInScence.Clear();
            ShiWuLian4YanShi2();
        });
    }
    /// <summary>
    /// 戰斗演示继续
    /// </summary>
    private void ShiWuLian4YanShi2()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "如果敵方<color=yellow>后排</color>生物擁有<color=yellow>高傷害</color>或者<color=yellow>群體攻擊</color>的技能，敵方前排生物會給后排生物爭取到大量輸出時間，給我方造成大量傷害", headId = "141", isLeft = false });
        // The hand is added while the dialogue list is being built, so it shows for all three
        // lines.
        ShowHand(GameObject.Find("Window/PK/right/8").transform, 200);
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "因此需要把<color=yellow>后排</color>敵人作為首要打擊<color=yellow>目標</color>", headId = "141", isLeft = false});
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "此時，我方生物是否擁有<color=yellow>暗殺</color>或者對<color=yellow>后排</color>生物進行打擊效果的技能，對戰斗有決定<color=yellow>勝負</color>的影響", headId = "141", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            Destroy(handGoInScence[0]);
            handGoInScence.Clear();
            // Resumes the battle once the last line ends.
            BeginPK();
        });
    }

    /// <summary>
    /// 食物鏈 第四次戰斗結束後的對話
    /// </summary>
    public void OverShiWuLian4()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "掌握好生物與技能之間的搭配是支配者的基本素質", headId = "141", isLeft = false, Dubbing = "vo_ly80" });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "現在想了解你怪物的<color=yellow>技能</color>了嗎？跟我來吧", headId = "141", isLeft = false, Dubbing = "vo_ly81" });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            // Clones the shiWuLian close button. OpenMonsterForSkill destroys that clone.
            addEvent(GameObject.Find("Window/dialog/shiWuLian/close").GetComponent<Button>(), OpenMonsterForSkill);
        });
    }

    /// <summary>
    /// 食物鏈第四次戰斗結束后，指引了解生物技能
    /// </summary>
    private void OpenMonsterForSkill()
    {
        // destroy=true removes the close clone.
        clearClick(OpenMonsterForSkill, true);
        // The Monster tool button is cloned too, and LookSkillInMonster destroys it.
        addEvent(GameObject.Find("Window/NamalTools/Tools/Monster").GetComponent<Button>(), LookSkillInMonster);
    }
    /// <summary>
    /// 隨著指引到怪物界面后，再次進入技能指引
    /// </summary>
    private void LookSkillInMonster()
    {
        // destroy=true removes the Monster tool clone.
        clearClick(LookSkillInMonster, true);
        // Moves the Skills tab text button. Clicking it runs SkillClick.
        addEvent2(GameObject.Find("Window/dialog/Monsters/bg/infoPage/titleTools/Skills/Text (1)").GetComponent<Button>(), SkillClick);
    }
    /// <summary>
    /// 技能点击引导
    /// </summary>
    private void SkillClick()
    {
        // Restores the Skills tab.
        clearClick(SkillClick, false);
        // Moves the first jiNengInfo entry. Clicking it runs SkillClickTalk.
        addEvent2(GameObject.Find("Window/dialog/Monsters/bg/infoPage/titleTools/jiNengInfo/0").GetComponent<Button>(), SkillClickTalk);
    }
    /// <summary>
    /// 技能第一级介绍
    /// </summary>
    private void SkillClickTalk()
    {
        // Restores the first skill entry to index 0.
        clearClick(SkillClickTalk, false);
        // Then moves it to index 1. tempButton still refers to it.
        tempButton.transform.SetSiblingIndex(1);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "在這里可以查看你生物的技能信息，對生物技能的儲分認識是成為魔之谷強者的重要一步", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "當你無法擊敗敵人時，不一定是你的生物不夠強大，而是你需要選擇能<color=yellow>反制</color>對方技能的生物上陣", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "該如何選擇？這就需要你從戰斗中探索學習了", headId = "141", isLeft = false });
        // The empty callback makes this dialogue the end of the chain.
        AppGlobal.UM.TK.startTk(talk, () => { });
    }
    #endregion
    private void ShowChengJiu()
    {
        // Default destroy=true before the chengJiu button is cloned.
        clearClick(ShowChengJiu);
        GameObject zhanji = GameObject.Find("Window/ScenceWinowMain/chengJiu");
        Button bt = zhanji.GetComponent<Button>();
        // Clones the chengJiu button after 0.13 s. ChengJiuIsFirstShow destroys the clone.
        addEvent(bt, ChengJiuIsFirstShow, 0.13f);
    }
    private void ChengJiuIsFirstShow()
    {
        clearClick(ChengJiuIsFirstShow);
    }
    /// <summary>
    /// 获得首次奖励引导
    /// </summary>
    /// <returns></returns>
    public IEnumerator GetFirstChengJiu()
    {
        // Waits one frame before looking up the first achievement entry.
        yield return null;
        // Takes the "bt" child of the first entry in the achievement list. An empty list makes
        // GetChild(0) throw.
        Button chengJiubt = GameObject.Find("Window/dialog/chengJiu/bg/mask (1)/content").transform.GetChild(0).Find("bt").GetComponent<Button>();
        // When the first entry's button is inactive, the coroutine ends without a highlight.
        if (!chengJiubt.gameObject.activeSelf)
        {
            yield break;
        }
        // Moves the button. Clicking it runs OverFirstChengJiu.
        addEvent2(chengJiubt, OverFirstChengJiu);
    }
    private void OverFirstChengJiu()
    {
        clearClick(OverFirstChengJiu, false);
        // Closing the achievement window leads back into the map chain.
        addEvent2(GameObject.Find("Window/dialog/chengJiu/bg/close").GetComponent<Button>(), mapClick);
    }
    #endregion

    /// <summary>
    /// 根据参数选择等级的介绍
    /// </summary>
    /// <param name="lev"></param>
    public void BeginLev(int lev)
    {
        // Only levels 1 and 3 start a delayed explanation; any other value does nothing.
        switch (lev)
        {
            case 1://进化说明
                // Invoke finds ShowJinHuaZhi by name 11 s later.
                Invoke("ShowJinHuaZhi", 11f);
                break;
            case 3://行动顺序
                // IntoMaoXian3 starts 1.5 s later.
                Invoke("IntoMaoXian3", 1.5f);
                break;
        }
    }

    /// <summary>
    /// 打开战斗
    /// </summary>
    public void BeginPK()
    {
        // Turns the battle animation back on. It is cleared by every explanation that pauses a
        // battle.
        AppGlobal.UM.PC.isGoPkAnim = true;//开启战斗动画
        // When the battle has stopped (pkStop), clears the flag and calls animOver so it
        // continues. Otherwise setting isGoPkAnim is enough.
        if (AppGlobal.UM.PC.pkStop)
        {
            AppGlobal.UM.PC.pkStop = false;//打开战斗开关
            AppGlobal.UM.PC.animOver();
        }
    }

    #region 点击手的演示
    /// <summary>
    /// 展示一次点击的按钮
    /// </summary>
    /// <param name="TF"></param>
    private void ShowHand(Transform TF, float place)
    {
        // Builds a new object holding only an Image that shows handImage at its native size.
        GameObject gameObjectHand = new GameObject();
        gameObjectHand.name = "HandShow";
        Image imageHand = gameObjectHand.AddComponent<Image>();
        imageHand.overrideSprite = handImage;
        imageHand.SetNativeSize();
        // worldPositionStays false keeps the new object's local values relative to TF, so the
        // position set below is local to the target.
        gameObjectHand.transform.SetParent(TF, false);

        // The negative Y scale flips the hand vertically, and 0.7 shrinks it.
        gameObjectHand.transform.localScale = new Vector3(0.7f, -0.7f, 1f);
        // place is an offset in local Y. For example, 200 puts the hand 200 units above the
        // target's pivot.
        gameObjectHand.transform.localPosition = new Vector3(0f, place, 0f);
        // Moves the hand 30 units up and back every 0.5 s. SetLoops(-1) repeats this with no end.
        gameObjectHand.transform.DOLocalMoveY(gameObjectHand.transform.localPosition.y + 30, 0.5f).SetLoops(-1, LoopType.Yoyo);
        // Recorded so the caller can destroy it through element 0.
        handGoInScence.Add(gameObjectHand);
    }
    #endregion

    #region 创建生物
    /// <summary>
    /// 生物系统引导
    /// </summary>
    private void ReadyToOpenHandBook()
    {
        List<TalkContentModel> talk_over = new List<TalkContentModel>();
        talk_over.Add(new TalkContentModel { content = "挑戰冒險關卡除了獲得生物經驗還有其他什么重要的作用嗎？", isLeft = true });
        talk_over.Add(new TalkContentModel { nickName = "洛怡", content = "魔之谷中很多稀有的<color=yellow>高級生物</color>需要在一定的<color=yellow>食物鏈等級</color>以后才能遇到或者創造", headId = "141", isLeft = false, Dubbing = "vo_ly33" });
        talk_over.Add(new TalkContentModel { nickName = "洛怡", content = "想要獲得強大的生物,可以打開<color=yellow>【圖鑒】</color>查看，里面擁有魔之谷生物的詳細信息", headId = "141", isLeft = false, Dubbing = "vo_ly34" });
        // Sets isFirstBook on the handbook before its tool button is highlighted.
        GameObject.Find("Window/dialog/handbook").GetComponent<HandBook>().isFirstBook = true;
        // goToNormalToolBtn plays the three lines, then clones the tujian tool button. No callback
        // follows its click.
        StartCoroutine(goToNormalToolBtn("tujian", talk_over));
    }
    public void clickTuJian2(string mid, HandBook hd)
    {
        // Shows the overlay to cover the 0.22 s wait before the first handbook entry is
        // highlighted.
        AppGlobal.UM.newPlayerView.gameObject.SetActive(true);
        Sequence seq = DOTween.Sequence();
        // Waits 0.22 s before capturing the item.
        seq.AppendInterval(.22f);//時間需要和gidLayoutGroup的演示時間一致
        seq.OnComplete(delegate ()
        {
            // Hides the overlay again right before addEvent2 shows it.
            AppGlobal.UM.newPlayerView.gameObject.SetActive(false);
            Transform mons = GameObject.Find("Window/dialog/handbook/bg/monstersMask/monsters").transform.GetChild(0);
            Button item = mons.GetComponent<Button>();
            // Disables the grid so moving its first child does not reposition the others.
            // removeClickTujian2 enables it again.
            mons.parent.GetComponent<GridLayoutGroup>().enabled = false;
            // Moves the first handbook entry after another 0.3 s. Clicking it runs
            // removeClickTujian2.
            addEvent2(item, removeClickTujian2, 0.3f);
        });
    }
    private void TuJianImage()
    {
        // Copies the overrideSprite of the handbook item's head image onto the head image of the
        // current tempButton.
        tempButton.transform.Find("head").GetComponent<Image>().overrideSprite =
            GameObject.Find("Window/dialog/handbook/monstersMask/monsters/item(Clone)/head").GetComponent<Image>().overrideSprite;
    }
    private void removeClickTujian2()
    {
        // Re-enables the grid before the entry is put back.
        GameObject.Find("Window/dialog/handbook/bg/monstersMask/monsters").GetComponent<GridLayoutGroup>().enabled = true;
        clearClick(removeClickTujian2, false);
        // Shows the hand 70 units above the monster info attribute text while the line plays.
        ShowHand(GameObject.Find("Window/dialog/handbook/monsterInfo/monsterInofo/att/Text").transform, 70);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "圖鑒上顯示怪物的<color=yellow>獲得方式</color>，一些強大的生物需要你達到一定食物鏈等級才能<color=yellow>解鎖</color>獲取，憑借它你能尋找到你想要的強大生物", headId = "141", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            Destroy(handGoInScence[0]);
            handGoInScence.Clear();
            removeClickTujian3();
        });
        // Runs right after startTk has started the dialogue. tempButton is still the handbook
        // entry, so it is moved to the first position.
        tempButton.transform.SetAsFirstSibling();
    }

    private void removeClickTujian3()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "當你收集到生物并把它轉成圖鑒后，你能更加詳細的看到怪物的<color=yellow>技能</color>和<color=yellow>成長潛力</color>", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { content = "有趣，我要收集滿這個圖鑒，成為獨一無二的存在", isLeft = true });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "你盡可試試...", headId = "141", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            GameObject handBook = GameObject.Find("Window/dialog/handbook");
            // Closes the handbook through setActiveForAnim when the last line ends.
            AppGlobal.UM.setActiveForAnim(handBook, false);
        });
    }
    #endregion

    /// <summary>
    /// 跳轉到煉金石戰斗到時候對話
    /// </summary>
    private void ToShiWuLian5()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "(該關卡為劇情關卡)\n接下來的戰斗會為你展示如何克制擁有<color=yellow>復活效果</color>技能的生物", headId = "141", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            // Moves tiaozhan after the dialogue. Clicking it runs IntoShiWuLian4.
            addEvent2(GameObject.Find("Window/dialog/shiWuLian/tiaozhan").GetComponent<Button>(), IntoShiWuLian4);
        });
    }

    /// <summary>
    /// 隨著戰斗的開始，發起一次對話
    /// </summary>
    public void InShiWuLian5Begin()
    {
        // TalkInShiWuLian5Begin runs by name after 2 s.
        Invoke("TalkInShiWuLian5Begin", 2f);
    }
    private void TalkInShiWuLian5Begin()
    {
        // Pauses the battle until both lines end.
        AppGlobal.UM.PC.isGoPkAnim = false;
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "敵方前排皆為擁有<color=yellow>【不死尸魂】</color>主動復活技能的亡靈生物。在魔法消耗完以前，敵人可以<color=yellow>無限復活</color>", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "克制復活技能的方法是使用<color=yellow>毒系技能</color>(中毒毒死后無法主動復活)、<color=yellow>【追魂】</color>(被該技能擊殺無法主動復活)、<color=yellow>反擊技能</color>(被反擊類技能殺死無法主動復活)", headId = "141", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            BeginPK();
        });
    }
    /// <summary>
    /// 完成冒險關卡5的對話后，進入主界面指引
    /// </summary>
    public void OverShiWuLian5()
    {
    }
    private void FirstIntoSmallGame()
    {
        // Uses tempButton as maoXianOverTalk's cases 11, 21 and 31 set it: the "gm" button of a
        // level list entry. It is moved, and game_smallGame ends the chain.
        addEvent2(tempButton, game_smallGame);
    }
    /// <summary>
    /// 地圖引導完成后
    /// </summary>
    public void OverLuoSenDeGround()
    {


        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "新的冒險場景《達拉然》已經解鎖，趕快探索吧！", headId = "141", isLeft = false, Dubbing = "vo_ly46" });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            Button close = GameObject.Find("Window/Adventure/maps").GetComponent<Button>();
            // Moves the Adventure maps button. Clicking it leads to ToBaiYangGuGround.
            addEvent2(close, ToBaiYangGuGround);

        });
    }
    private void ToBaiYangGuGround()
    {
        // Restores the maps button.
        clearClick(ToBaiYangGuGround, false);
        GameObject gameObject = GameObject.Find("Window/maps/daLaRan/title");
        Button huoDongBt = gameObject.GetComponent<Button>();
        // Waits 0.13 s before moving the daLaRan title. Clicking it runs ToBaiYangGuToint.
        addEvent2(huoDongBt, ToBaiYangGuToint, 0.13f);
    }
    private void ToBaiYangGuToint()
    {
        // Restores the daLaRan title.
        clearClick(ToBaiYangGuToint, false);
        // This region's points are numbered from maoxianLevel minus 10. For example, maoxianLevel
        // 11 gives "Window/Adventure/dalaran/1".
        GameObject g = GameObject.Find("Window/Adventure/dalaran/" + (AppGlobal.UM.maoxianLevel - 10));
        Button bt = g.GetComponent<Button>();
        addEvent2(bt, OverBaiYangGuToint, .25f);//因为这里会出现格式报错，所以要延迟一会触发事件
    }
    private void OverBaiYangGuToint()
    {
        // Final step; it only restores the level point.
        clearClick(OverBaiYangGuToint, false);
    }

    /// <summary>
    /// 小助手介紹
    /// </summary>
    private void ToSmallAssistant()
    {
        // Leaves the map first. MapToSmallAssistant runs on the close click.
        CloseLuoSenDe(MapToSmallAssistant);
    }

    /// <summary>
    /// 关闭地图
    /// </summary>
    private void MapToSmallAssistant()
    {
        // Restores maps/close.
        clearClick(MapToSmallAssistant, false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "如果在遊戲中迷失了方向，可以求助主菜單的<color=yellow>小助手</color>", headId = "141", isLeft = false, Dubbing = "vo_ly52" });
        // Uses the move variant for the zhuShou button on the main screen. FirstInSmallAssistant
        // runs after the click.
        goitemScenceWinowMainBtn("zhuShou", talk, FirstInSmallAssistant);
    }
    /// <summary>
    /// 初进小助手介绍 1
    /// </summary>
    private void FirstInSmallAssistant()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "小助手會告訴你怎么去提升能力，獲取資源，為你指明前進的方向", headId = "141", isLeft = false });
        // Adds a Button at runtime to the "select" child of all4, so it can be highlighted and
        // clicked.
        Button Bt = GameObject.Find("Window/dialog/assistant(Clone)/bg/LeftButtonScrollView/LeftToggleGroup/all4/select").AddComponent<Button>();
        // The added button switches the all4 Toggle on when clicked.
        Bt.onClick.AddListener(delegate () { GameObject.Find("Window/dialog/assistant(Clone)/bg/LeftButtonScrollView/LeftToggleGroup/all4").GetComponent<Toggle>().isOn = true; });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            // After the line, moves the added button. Clicking it continues with
            // SmallAssistantTalkShengWu.
            addEvent2(Bt, SmallAssistantTalkShengWu);
        });
    }
    /// <summary>
    /// 初进小助手介绍
    /// </summary>
    private void SmallAssistantTalkShengWu()
    {
        // Restores the select object to its parent and index.
        clearClick(SmallAssistantTalkShengWu, false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "例如你想獲得生物，這里會推薦你獲得生物的<color=yellow>途徑</color>，并且可以讓你馬上前往目的地，這樣你就再也不會迷茫了", headId = "141", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            // Removes the runtime Button once the last line ends, leaving the select object as it
            // was before.
            Destroy(GameObject.Find("Window/dialog/assistant(Clone)/bg/LeftButtonScrollView/LeftToggleGroup/all4/select").GetComponent<Button>());
        });
    }
    /// <summary>
    /// 初次打开孢子界面
    /// </summary>
    private void FirstToBaoZi()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "你獲得了一個新孢子，現在去裝備它吧", headId = "141", isLeft = false, Dubbing = "vo_ly71" });
        // Plays the line, then clones the Monster tool button. BaoZiChaoZuoClick runs after the
        // clone's click.
        StartCoroutine(goToNormalToolBtn("Monster", talk, BaoZiChaoZuoClick));
    }
    private void BaoZiChaoZuoClick()
    {
        // No clearClick is needed here, because goToNormalToolBtn's handler already destroyed the
        // clone.
        addEvent2(GameObject.Find("Window/dialog/Monsters/bg/infoPage/InfoPanel/CaoZuoButton").GetComponent<Button>(), BaoZiInChaoZuoClick);
    }
    private void BaoZiInChaoZuoClick()
    {
        // Restores CaoZuoButton.
        clearClick(BaoZiInChaoZuoClick, false);
        // Waits 0.3 s before moving the baozi item.
        addEvent2(GameObject.Find("Window/dialog/Monsters/item/Anim/baozi").GetComponent<Button>(), OverBaoZiClick, 0.3f);
        // Sets isFirstBaoZi on the BaoZi component right away, before the item is clicked.
        GameObject.Find("Window/dialog/Monsters/baozi").GetComponent<BaoZi>().isFirstBaoZi = true;
    }
    private void OverBaoZiClick()
    {
        // Final step; it only restores the baozi item.
        clearClick(OverBaoZiClick, false);
    }
    /// <summary>
    /// 第一次打开孢子
    /// </summary>
    public void FirstOpenBaoZi()
    {
        // Public entry point. It moves the zb2 slot of gaiMing/2 after 0.3 s, and TalkInFirstBaoZi
        // follows its click.
        addEvent2(GameObject.Find("Window/dialog/Monsters/baozi/gaiMing/2/zb2").GetComponent<Button>(), TalkInFirstBaoZi, 0.3f);
    }

    /// <summary>
    /// 第一次打开孢子界面的对话
    /// </summary>
    private void TalkInFirstBaoZi()
    {
        // Restores zb2 before the four lines.
        clearClick(TalkInFirstBaoZi, false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "在這里你可以為你的生物裝備你所擁有的<color=yellow>孢子</color>，可以對生物直接增加孢子的屬性", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "孢子是增強生物的重要手段，裝備后<color=yellow>不能取下</color>，只能<color=yellow>銷毀</color>。所以使用前需要慎重考慮", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "<color=yellow>相同屬性</color>的孢子同時只能裝備<color=yellow>兩個</color>，若要繼續加強同一屬性，只能在已裝備的孢子上進行<color=yellow>升級</color>", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "現在裝上你的第一個孢子吧", headId = "141", isLeft = false });
        // SetFirstBaoZi runs when the last line ends.
        AppGlobal.UM.TK.startTk(talk, SetFirstBaoZi);
    }

    /// <summary>
    /// 指引装备孢子的对话
    /// </summary>
    private void SetFirstBaoZi()
    {
        // Clones the first spore model after 0.2 s. imagePath "Image" differs from the button name
        // "0", so the sprite goes onto the clone's "Image" child.
        addEvent(GameObject.Find("Window/dialog/Monsters/baozi/gaiMing/selectBaoZi/model/0").GetComponent<Button>(), SetFirstBaoZiOk, 0.2f, "Image", GameObject.Find("Window/dialog/Monsters/baozi/gaiMing/selectBaoZi/model/0/Image").GetComponent<Image>());
    }
    /// <summary>
    /// 指引装备孢子的ok
    /// </summary>
    private void SetFirstBaoZiOk()
    {
        // destroy=true removes the spore model clone.
        clearClick(SetFirstBaoZiOk, true);
        // Moves selectBaoZi's ok button. Clicking it ends the chain with OverFirstBaoZi.
        addEvent2(GameObject.Find("Window/dialog/Monsters/baozi/gaiMing/selectBaoZi/ok").GetComponent<Button>(), OverFirstBaoZi);
    }
    private void OverFirstBaoZi()
    {
        clearClick(OverFirstBaoZi, false);
    }
    /// <summary>
    /// 福利
    /// </summary>
    private void FirstFuLi()
    {
        // Restores maps/close when this runs as a CloseLuoSenDe action.
        clearClick(FirstFuLi, false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "如果覺得體力不夠，可以到<color=yellow>獎勵界面</color>領取<color=yellow>免費大餐</color>的40體力", headId = "141", isLeft = false, Dubbing = "vo_ly75" });
        // Highlights the fuLi button on the main screen after the line. No callback is attached.
        goitemScenceWinowMainBtn("fuLi", talk);
        // Set immediately. TalkInFistFuLi clears it again.
        newToEat = true;
    }
    /// <summary>
    /// 进来后介绍
    /// </summary>
    public void TalkInFistFuLi()
    {
        // Cleared before the dialogue, so this explanation runs once for each time the flag is
        // set.
        newToEat = false;//关闭一次性触发
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "在這里你不但可以<color=yellow>免費</color>獲取體力，還能領取豐厚的資源獎勵哦！福利多多，現在由你來體驗吧", headId = "141", isLeft = false, Dubbing = "vo_ly76" });
        AppGlobal.UM.TK.startTk(talk);
    }
    /// <summary>
    /// 跳轉到商店
    /// </summary>
    private void FirstToShopOverMaoXian9()
    {
        // Clones the jiaoyi tool button. Its click runs shopItemClick1, the same step used by the
        // first shop visit.
        StartCoroutine(goToNormalToolBtn("jiaoyi",null,shopItemClick1));
        // Sets isSecendXiBao on ShopManager right away, before the shop is opened.
        GameObject.Find("Window/dialog/shops").GetComponent<ShopManager>().isSecendXiBao = true;
    }

    /// <summary>
    /// 第二次创造细胞完毕第二次创造细胞完成
    /// </summary>
    public void OverSecendChuangZhao()
    {
        GameObject gm = GameObject.Find("Window/dialog/createMoester/result/ok/ok");
        Button bt = gm.GetComponent<Button>();
        // The result ok button is moved, not cloned as in OverFirstChuangZhao.
        // overSecendCreateMoester follows.
        addEvent2(bt, overSecendCreateMoester);
    }

    /// <summary>
    /// 创造细胞二次结束
    /// </summary>
    private void overSecendCreateMoester()
    {
        // Restores the result ok button.
        clearClick(overSecendCreateMoester, false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "還有許多神秘生物，需要特殊的途徑或者條件才能遇到！", headId = "141", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            // Closes the parent of createMoesterGo through setActiveForAnim, then runs the
            // vipLevel check in ToRedLoong.
            AppGlobal.UM.setActiveForAnim(createMoesterGo.parent.gameObject, false);
            ToRedLoong();
        });
    }

    /// <summary>
    /// 第一次到签到
    /// </summary>
    private void FirstSign()
    {
        // Loads the SignSystem prefab from Resources and instantiates it. A missing resource makes
        // Instantiate throw.
        SignSystem sss = Instantiate(Resources.Load<SignSystem>("dialog/SignSystem"));
        // worldPositionStays false keeps the prefab's own local layout under Window/dialog.
        sss.transform.SetParent(GameObject.Find("Window/dialog").transform,false);
        // Opens the sign window with the argument true.
        sss.openSign(true);
    }

    /// <summary>
    /// 祝贺话语取代单独的对话
    /// </summary>
    public void WordTalk()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "去給這個世界打聲招呼吧！", headId = "141", isLeft = false, Dubbing = "vo_ly88" });
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            // After the line, waits for shiWuLian close and then continues with
            // CloseSWLToWordTalk.
            NormalOverShiWuLian(CloseSWLToWordTalk);
        });
    }
    private void CloseSWLToWordTalk()
    {
        // Restores shiWuLian close.
        clearClick(CloseSWLToWordTalk, false);
        GameObject buZhenBt = GameObject.Find("Window/NamalTools/chatBtn/chats/dialogBg").gameObject;
        Button bt = buZhenBt.GetComponent<Button>();
        // Moves the chat bubble background. Clicking it runs FirstOpenChat.
        addEvent2(bt, FirstOpenChat);
    }
    /// <summary>
    ///当第一次玩家点击的时候
    /// </summary>
    private void FirstOpenChat()
    {
        // Restores the chat bubble.
        clearClick(FirstOpenChat, false);
        // Fills the chat input with a greeting that includes the player's nickname from
        // AppGlobal.UM.nickName.
        GameObject.Find("Window/Chat/Winodow/bg/InputField").GetComponent<InputField>().text = "萌新一枚，不服的可以加好友挑戰我！我叫【"+AppGlobal.UM.nickName.text+"】";
        GameObject buZhenBt = GameObject.Find("Window/Chat/Winodow/bg/send").gameObject;
        Button bt = buZhenBt.GetComponent<Button>();
        // Moves the send button. Clicking it ends the chain with OpenChatReturn.
        addEvent2(bt, OpenChatReturn);
    }

    /// <summary>
    /// 結束這次聊天引導
    /// </summary>
    private void OpenChatReturn()
    {
        // Final step; it restores the send button.
        clearClick(OpenChatReturn, false);
    }

    /// <summary>
    /// 一次性试练
    /// </summary>
    /// <param name="evt"></param>
    private void NormalOverShiWuLian(UnityAction evt)//第一次通过
    {
        // Common first step for features unlocked after a shiWuLian win. It moves the shiWuLian
        // close button, and evt runs on its click.
        addEvent2(GameObject.Find("Window/dialog/shiWuLian/close").GetComponent<Button>(), evt);
    }
    #region 日常活动
    /// <summary>
    /// 日常活动触发
    /// </summary>
    /// <param name="huoDongName"></param>
    /// <param name="talk"></param>
    /// <param name="evt"></param>
    public void goHuoDong(string huoDongName, List<TalkContentModel> talk = null, UnityEngine.Events.UnityAction evt = null)
    {
        // Stores the guide's values in fields, because goHuoDongClick and removeHuodongClick run
        // later as click listeners and take no arguments.
        huodong_name = huoDongName;
        m_talk = talk;
        m_action = evt;
        for (int i = 0; i < shiwulianNeedCloses.Length; i++)
        {
            shiwulianNeedCloses[i].SetActive(false);
        }
        // Moves huodongBt. Clicking it runs goHuoDongClick.
        addEvent2(huodongBt, goHuoDongClick);
    }
    private void goHuoDongClick()
    {
        // Restores huodongBt.
        clearClick(goHuoDongClick, false);
        // With dialogue, the activity item is highlighted only after the lines end. Without it,
        // the item is highlighted at once.
        if (m_talk != null)
        {
            AppGlobal.UM.TK.startTk(m_talk, () =>
            {
                // The item path uses huodong_name. For example, "husong" gives
                // "Window/dialog/riChang/bg/content/husong/Image".
                GameObject gameObject2 = GameObject.Find("Window/dialog/riChang/bg/content/" + huodong_name + "/Image");
                Button bt = gameObject2.GetComponent<Button>();
                addEvent2(bt, removeHuodongClick);
            });
        }
        else
        {
            GameObject gameObject2 = GameObject.Find("Window/dialog/riChang/bg/content/" + huodong_name + "/Image");
            Button bt = gameObject2.GetComponent<Button>();
            addEvent2(bt, removeHuodongClick);
        }
    }
    private void removeHuodongClick()
    {
        // Restores the activity item.
        clearClick(removeHuodongClick, false);
        if (m_action != null)
        {
            // The callback runs after the item's own click listeners; that order is decided by
            // when this listener was added.
            m_action.Invoke();//触发回调
            return;
        }

    }
    #endregion
    #region 常用工具需要对话

    private IEnumerator goToNormalToolBtn(string btnName, List<TalkContentModel> talk = null, UnityAction evt = null)
    {
        // Waits until the end of the current frame before looking up the tool bar.
        yield return new WaitForEndOfFrame();
        Transform ani = GameObject.Find("Window/NamalTools/Tools").transform;
        if (talk != null)
        {
            AppGlobal.UM.TK.startTk(talk, () =>
            {
                // The tool button is looked up by name under Window/NamalTools/Tools only after
                // the dialogue.
                Button bt = ani.transform.Find(btnName).GetComponent<Button>();
                addEvent(bt, () =>
                {
                    // clearClick(null) with the default destroy=true removes the clone, so no
                    // listener has to be matched and removed.
                    clearClick(null);
                    if (evt != null)
                    {
                        // evt is optional; without it, the click only removes the highlight.
                        evt.Invoke();
                    }
                }, 0.13f);
            });
        }
        else
        {
            // The same cloning path, without dialogue.
            Button bt = ani.transform.Find(btnName).GetComponent<Button>();
            addEvent(bt, () =>
            {
                clearClick(null);
                if (evt != null)
                {
                    evt.Invoke();
                }
            }, 0.13f);
        }
    }

    /// <summary>
    /// 指引主界面滚动栏中的按钮（克隆方式）
    /// </summary>
    /// <param name="itemName"></param>
    /// <param name="talk"></param>
    /// <param name="evt"></param>
    public void goitemScrollBtn(string itemName, List<TalkContentModel> talk = null, UnityAction evt = null)
    {
        // Hides each object listed in shiwulianNeedCloses before the scroll bar button is used.
        for (int i = 0; i < shiwulianNeedCloses.Length; i++)
        {
            shiwulianNeedCloses[i].SetActive(false);
        }
        // Both branches share this highlight. It clones the named button from the main scroll bar
        // after 0.13 s.
        UnityAction showItem = () =>
        {
            Button bt = GameObject.Find("Window/ScenceWinowMain/itemScroll/" + itemName).GetComponent<Button>();
            addEvent(bt, () =>
            {
                // Destroys the clone and hides the overlay before running the follow-up, so the
                // follow-up can start its own highlight at once.
                clearClick(null);
                if (evt != null)
                {
                    evt.Invoke();
                }
            }, 0.13f);
        };
        if (talk != null)
        {
            // The highlight waits for the dialogue to end.
            AppGlobal.UM.TK.startTk(talk, () =>
            {
                showItem();
            });
        }
        else
        {
            showItem();
        }
    }

    /// <summary>
    /// 指引主界面上的按钮（搬迁方式）
    /// </summary>
    /// <param name="itemName"></param>
    /// <param name="talk"></param>
    /// <param name="evt"></param>
    public void goitemScenceWinowMainBtn(string itemName, List<TalkContentModel> talk = null, UnityAction evt = null)
    {
        // Hides each object in shiwulianNeedCloses first, as goitemScrollBtn does.
        for (int i = 0; i < shiwulianNeedCloses.Length; i++)
        {
            shiwulianNeedCloses[i].SetActive(false);
        }
        UnityAction showItem = () =>
        {
            // Looks the button up directly under ScenceWinowMain, not in itemScroll.
            Button bt = GameObject.Find("Window/ScenceWinowMain/" + itemName).GetComponent<Button>();
            // The local variable is declared first so the lambda can refer to itself.
            // RemoveListener matches the target and method of the delegate passed to it, so only
            // this same instance removes the listener added below.
            UnityAction tempEvt = null;
            tempEvt = () =>
            {
                // Restores the moved button and detaches this handler before running the
                // follow-up.
                clearClick(tempEvt, false);
                if (evt != null)
                {
                    evt.Invoke();
                }
            };
            // Moves the real button instead of cloning it.
            addEvent2(bt, tempEvt);
        };
        if (talk != null)
        {
            AppGlobal.UM.TK.startTk(talk, () =>
            {
                showItem();
            });
        }
        else
        {
            showItem();
        }
    }
    #endregion

    
    #region 活动界面后续，新系统
    /// <summary>
    /// 第一次进行考古挖宝
    /// </summary>
    private void FirstKaoGu()
    {
        // Restores maps/close when this runs as a CloseLuoSenDe action.
        clearClick(FirstKaoGu, false);
        // Starts the daomu activity guide with no dialogue and no callback.
        goHuoDong("daomu");
        // Set as soon as the guide starts.
        isKaoGuGoing = true;
    }

    /// <summary>
    /// 点击挖宝界面的第一个关闭按钮
    /// </summary>
    public void KaoGuClick()
    {
        // Restores any pending button. This public method is the next entry point in the kaoGu
        // window.
        clearClick(KaoGuClick, false);
        GameObject gameObject2 = GameObject.Find("Window/dialog/kaoGu/bg/close");
        Button bt = gameObject2.GetComponent<Button>();
        // Clones the kaoGu close button. KaoGuCloseClick destroys the clone.
        addEvent(bt, KaoGuCloseClick);
    }

    /// <summary>
    /// 点击确认关闭界面
    /// </summary>
    private void KaoGuCloseClick()
    {
        // destroy=true removes the close clone.
        clearClick(KaoGuCloseClick, true);
        // Hides pingBi before highlighting the tianfu tool button.
        AppGlobal.UM.pingBi.SetActive(false);
        tianfuClick();
    }
    private void tianfuClick()
    {
        // Sets isFirstToTalent on TalentSystem before its tool button is cloned.
        GameObject.Find("Window/dialog/TalentSystem").GetComponent<TalentSystem>().isFirstToTalent = true;
        // No dialogue and no callback: clicking the tianfu clone only removes it.
        StartCoroutine(goToNormalToolBtn("tianfu"));
    }
    public void clickAtkTF1()
    {
        // Captures the current tempButton before addEvent's coroutine replaces it.
        Button BT = tempButton;
        // Clones AttackTal's button after 0.1 s.
        addEvent(GameObject.Find("Window/dialog/TalentSystem/bg/Viewport/Content/AttackTal/Button").GetComponent<Button>(),
          () =>
          {
              // Destroys the AttackTal clone, then clones the TalentSystem close button. A click
              // on that second clone only destroys it.
              clearClick(null, true);
              GameObject GM = GameObject.Find("Window/dialog/TalentSystem/bg/close");
              Button bt = GM.GetComponent<Button>();
              addEvent(bt, () =>
              {
                  clearClick(null, true);
              });
          }, 0.1f
            );
        // Destroys the object that was tempButton when this method was called, right away, while
        // the new clone is still waiting to be made.
        GameObject.Destroy(BT.gameObject);

    }

    /// <summary>
    /// 第一次挖沙
    /// </summary>
    private void game_smallGame()
    {
        // Final step of the small game entry; it restores the gm button.
        clearClick(game_smallGame, false);
    }
    #endregion
    /// <summary>
    /// 任務系統
    /// </summary>
    private void GoRenWu()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "快速獲得資源來成長是魔之谷中重要的生存之道", headId = "141", isLeft = false, Dubbing = "vo_ly54" });
        // Set before the dialogue, so it is already true while the line plays.
        zhuXianYinDao = true;
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            // Clones the "main" tool button after the line. No callback follows.
            StartCoroutine(goToNormalToolBtn("main"));
        });
    }

    /// <summary>
    /// 任务系统完成主线任务时
    /// </summary>
    private void FinishRenWu()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "你完成了第一個主線任務，去領取你的獎勵吧", headId = "141", isLeft = false, Dubbing = "vo_ly57" });
        // Also set here. zhuXianRenWu is the only place in this class that clears it.
        zhuXianYinDao = true;
        AppGlobal.UM.TK.startTk(talk, () =>
        {
            StartCoroutine(goToNormalToolBtn("main"));
        });
    }

    /// <summary>
    /// 領取第一個第二個任務時
    /// </summary>
    public void RenWu2Nd()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "主線任務的獎勵極為豐富，要努力完成喲!", headId = "141", isLeft = false, Dubbing = "vo_ly56" });
        // zhuXianRenWu runs when the line ends.
        AppGlobal.UM.TK.startTk(talk, zhuXianRenWu);
    }
    /// <summary>
    /// 領取第三個任務時
    /// </summary>
    public void RenWu3rd()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "完成主線任務的獎勵比每日任務要豐厚，但是需要領取獎勵才能繼續下一步任務，所以要經常留意你的任務完成情況喲。", headId = "141", isLeft = false, Dubbing = "vo_ly58" });
        AppGlobal.UM.TK.startTk(talk, zhuXianRenWu);
    }

    /// <summary>
    /// 主线任务走完
    /// </summary>
    private void zhuXianRenWu()
    {
        // Cleared when the submit highlight starts, before the player clicks.
        zhuXianYinDao = false;
        Button btn = GameObject.Find("Window/dialog/mainTask(Clone)/bg/sumbit").GetComponent<Button>();
        // The listener is a lambda that calls clearRenWu, which restores the sumbit button and
        // hides the overlay.
        addEvent2(btn, () => {
            clearRenWu();
        });
    }
    private void clearRenWu()
    {
        clearClick(clearRenWu, false);
    }

    /// <summary>
    /// 活跃度系统
    /// </summary>
    private void goToHuoYue()
    {
        // Sets haveYinDao on HuoYue; transform.Find from Window reaches huoyue even while it is
        // inactive.
        GameObject.Find("Window").transform.Find("dialog/huoyue").GetComponent<HuoYue>().haveYinDao = true;
        // Clones the huoyue tool button, with no dialogue and no callback.
        StartCoroutine(goToNormalToolBtn("huoyue"));
    }

    /// <summary>
    /// 活跃度容器打开后的通知
    /// </summary>
    public void huoYueStart()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "活動這么多，如果不清楚哪些活動<color=yellow>獎勵豐厚</color>，就打開任務面板，里面都是不容錯過的高回報任務", headId = "141", isLeft = false, Dubbing = "vo_ly49" });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "完成任務能增加<color=yellow>活躍度</color>，活躍度達到一定數值可以領取<color=yellow>寶箱獎勵</color>。", headId = "141", isLeft = false, Dubbing = "vo_ly50_1" });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "除了寶箱獎勵外，每日活躍度到達<color=yellow>120</color>可以在<color=yellow>福利面板</color>中孵化<color=yellow>寵物蛋</color>，獲得一只<color=yellow>隨機寵物</color>", headId = "141", isLeft = false, Dubbing = "vo_ly50_2" });
        // The empty callback makes the three lines the end of this notice.
        AppGlobal.UM.TK.startTk(talk, () => {

        });
    }
    /// <summary>
    /// 活动第一个宝箱被点击后
    /// </summary>
    private void clickBox1()
    {
        // Waits 0.3 s before moving the heshuo image. GetBox1Reward follows its click.
        GameObject GM = GameObject.Find("Window/dialog/huoyue/heshuo/Image");
        Button bt = GM.GetComponent<Button>();
        addEvent2(bt, GetBox1Reward, 0.3f);
        // Turns off the BoxRewardShow Animator and sets its scale to one, so the reward panel is
        // full size. CloseHuoYue turns the Animator back on.
        GameObject.Find("Window/dialog/huoyue/BoxRewardShow").GetComponent<Animator>().enabled = false;
        GameObject.Find("Window").transform.Find("dialog/huoyue/BoxRewardShow").localScale = Vector3.one;
    }
    /// <summary>
    /// 第一个宝箱获得点击后
    /// </summary>
    private void GetBox1Reward()
    {
        // Restores the heshuo image.
        clearClick(GetBox1Reward, false);
        // Moves the reward panel's close button after 0.2 s.
        addEvent2(GameObject.Find("Window/dialog/huoyue/BoxRewardShow/bg/close").GetComponent<Button>(), CloseHuoYue, 0.2f);
    }
    /// <summary>
    /// 活动通知，关闭后指引试炼
    /// </summary>
    private void CloseHuoYue()
    {
        clearClick(CloseHuoYue, false);
        // Turns the Animator back on before the huoyue window is closed.
        GameObject.Find("Window/dialog/huoyue/BoxRewardShow").GetComponent<Animator>().enabled = true;
        // Clones the huoyue close button. Its handler destroys the clone, then highlights
        // shiwulian, and ShiWuLian6 follows that click.
        addEvent(GameObject.Find("Window/dialog/huoyue/close").GetComponent<Button>(), () =>
        {
            clearClick(null, true);
            goitemScrollBtn("shiwulian", null, ShiWuLian6);
        }, 0.13f);
    }
    /// <summary>
    /// 活动通知关闭后，进入食物链
    /// </summary>
    private void ShiWuLian6()
    {
        // Moves tiaozhan. OverShiWuLian6 restores it.
        addEvent2(GameObject.Find("Window/dialog/shiWuLian/tiaozhan").GetComponent<Button>(), OverShiWuLian6);
    }
    private void OverShiWuLian6()
    {
        clearClick(OverShiWuLian6,false);
        // tempButton is still tiaozhan after clearClick, so it is moved to the first position.
        tempButton.transform.SetAsFirstSibling();
    }

    /// <summary>
    /// 跳过以下指引加入部落
    /// </summary>
    public void ReadyToBuLuo()
    {
        // The tribe guide starts once shiWuLian close is clicked.
        NormalOverShiWuLian(CloseSWLToBuLuo);
    }
    private void CloseSWLToBuLuo()
    {
        // Restores shiWuLian close.
        clearClick(CloseSWLToBuLuo, false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "現在可以加入部落，加入部落后可以獲得<color=yellow>部落屬性加成</color>", headId = "141", isLeft = false, Dubbing = "vo_ly83" });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "完成部落任務能獲得部落<color=yellow>貢獻度</color>，貢獻度可以在部落商店換取珍貴物品", headId = "141", isLeft = false, Dubbing = "vo_ly84" });
        // Armed before the dialogue, so the first shenQingBuLuo call after this shows the
        // explanation.
        isFirstBuLuoYinDao = true;
        AppGlobal.UM.TK.startTk(talk, () => {
            // Highlights the buluo scroll bar button with no follow-up.
            goitemScrollBtn("buluo");
        });
    }
    /// <summary>
    /// 点击申请按钮
    /// </summary>
    public void shenQingBuLuo()
    {
        if (isFirstBuLuoYinDao)
        {
            // Cleared before the dialogue starts, so a second call in the meantime shows nothing.
            isFirstBuLuoYinDao = false;
            List<TalkContentModel> talk = new List<TalkContentModel>();
            talk.Add(new TalkContentModel { nickName = "洛怡", content = "<color=yellow>點擊申請</color>就可以申請進入該部落了，等待部落酋長同意你的申請，你就是部落其中一員。", headId = "141", isLeft = false });
            talk.Add(new TalkContentModel { nickName = "洛怡", content = "如果想快速加入部落，可以<color=yellow>一鍵申請</color>加入最多十個未滿員的部落", headId = "141", isLeft = false });
            AppGlobal.UM.TK.startTk(talk, null);
        }
    }

    /// <summary>
    /// 进入盘古教程1
    /// </summary>
    private void goShop3()
    {
        GameObject go = GameObject.Find("Window/NamalTools/Tools/jiaoyi");
        Button bt = go.GetComponent<Button>();
        // Clones jiaoyi. inShop3 destroys the clone.
        addEvent(bt, inShop3);
        // Sets isSecendXiBao on ShopManager when the button is highlighted.
        GameObject.Find("Window/dialog/shops").GetComponent<ShopManager>().isSecendXiBao = true;
    }

    private void inShop3()
    {
        // destroy=true removes the jiaoyi clone.
        clearClick(inShop3, true);
        // pangushi is reached as a sibling of shopItemBt through its parent.
        GameObject gm = shopItemBt.transform.parent.Find("pangushi").gameObject;
        Button bt = gm.GetComponent<Button>();
        addEvent2(bt,OverPanGuClick);
    }
    private void OverPanGuClick()
    {
        // Final step; it restores pangushi.
        clearClick(OverPanGuClick,false);
    }

    /// <summary>
    /// 第一次盘古石的讲解
    /// </summary>
    public void ShowPanGuPanel()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "這里出售的是一些比較常用的技能盤古石，可以讓生物學習新的技能，【普通】族技能可以給任意種族學習", headId = "141", isLeft = false, Dubbing = "vo_ly63" });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "傳聞還有80%左右的神秘技能無法通過盤古石學習！", headId = "141", isLeft = false, Dubbing = "vo_ly64" });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "那些神秘技能都是各種稀有生物的專屬技能噢！怎么樣，激情澎湃了吧 ?！ ", headId = "141", isLeft = false, Dubbing = "vo_ly65" });
        // startTk with null: no step follows the dialogue.
        AppGlobal.UM.TK.startTk(talk, null);
    }

    /// <summary>
    /// 点击排行榜
    /// </summary>
    private void paihangClick()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "在排行榜，你可以看見<color=yellow>玩家的數據排行</color>。比如食物鏈等級、異域擊殺數、生物評分等級等排行，可以不出門而知天下事", headId = "141", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, null);
    }

    /// <summary>
    /// 第一次介绍竞技场
    /// </summary>
    private void goToJingJiChang()
    {
        // Restores maps/close, because this runs as a CloseLuoSenDe action.
        clearClick(goToJingJiChang, false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "現在差不多可以去挑戰競技場了，與不同的玩家戰斗，參考對手的陣容和技能搭配，從中找出適合自己的生物搭配。遊戲中最長的路，就是深不可測的套路。", headId = "141", isLeft = false, Dubbing = "vo_ly69" });
        AppGlobal.UM.TK.startTk(talk, () => {
            // After the line, highlights the jingjichang scroll bar button with no follow-up.
            goitemScrollBtn("jingjichang");
        });
        // Sets haveYinDao on JinJiChang right away; transform.Find reaches it even while it is
        // inactive.
        GameObject.Find("Window").transform.Find("dialog/jingjichang").GetComponent<JinJiChang>().haveYinDao = true;
    }

    /// <summary>
    /// 护送财宝
    /// </summary>
    public void huSongCaiBao()
    {
        NormalOverShiWuLian(CloseSWLToCaiBao);
    }
    private void CloseSWLToCaiBao()
    {
        // Restores shiWuLian close.
        clearClick(CloseSWLToCaiBao, false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "你解鎖了日常活動<color=yellow>【護送財寶】</color>，它是你在魔之谷中重要的經濟來源，過去看看吧", headId = "141", isLeft = false, Dubbing = "vo_ly82" });
        AppGlobal.UM.TK.startTk(talk, () => {
            // After the line, starts the husong activity guide. husonClick runs after its item is
            // clicked.
            goHuoDong("husong", null, husonClick);
        });
    }
    private void husonClick()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "<color=yellow>【護送財寶】</color>中，護送分為3個等級，等級越高，獎勵越多", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "以你現在的實力，可以選擇護送1級的財寶。護送1小時后就可以來領取獎勵！如果被其他玩家<color=yellow>打劫</color>，那么護送獎勵會相應減少", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "當然你也可以去打劫其他的支配者，點擊地圖中生物即可發起挑戰", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "打劫成功將獲得金幣獎勵，被打劫者會損失金幣", headId = "141", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, () => {
            // After the four lines, clones husong1. Clicking the clone only destroys it.
            addEvent(GameObject.Find("Window/dialog/escort/bg/husong1").GetComponent<Button>(), () => {
                clearClick(null);
            });
        });
    }
    /// <summary>
    /// 千层塔初介绍
    /// </summary>
    public void qianCengTa()
    {
        NormalOverShiWuLian(CloseSWLToQianCeng);
    }
    private void CloseSWLToQianCeng()
    {
        // Restores shiWuLian close.
        clearClick(CloseSWLToQianCeng, false);
        // No dialogue before the activity button; qianCengTa_Click plays after the item is
        // clicked.
        goHuoDong("qianCengTa", null, qianCengTa_Click);
    }
    public void qianCengTa_Click()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "現在你可以去挑戰令人畏懼的千層塔了！每次勝利都會獲得<color=yellow>大量的獎金</color>，你可以選擇領獎走人，也可以選擇繼續挑戰。當你被打敗的時候，獎勵會<color=yellow>減半</color>，所以別太貪心噢！", headId = "141", isLeft = false, Dubbing = "vo_ly93" });
        AppGlobal.UM.TK.startTk(talk);
    }
    /// <summary>
    /// 上古魔兽
    /// </summary>
    public void ShangGuMoShou()
    {
        NormalOverShiWuLian(OverSWLToMoShou);
    }
    private void OverSWLToMoShou()
    {
        // Restores shiWuLian close.
        clearClick(OverSWLToMoShou, false);
        // The moShou item's click leads to shangGuMoShou_Click.
        goHuoDong("moShou", null, shangGuMoShou_Click);
    }
    public void shangGuMoShou_Click()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "傳聞有人在這里挖掘出了上古遺跡，還發現了上古魔獸的蹤跡", headId = "141", isLeft = false, Dubbing = "vo_ly97" });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "現在可以叫上你的伙伴們，一起尋覓那傳說中魔獸，聽說打敗他們就能獲得他們守護至今的寶物", headId = "141", isLeft = false, Dubbing = "vo_ly98" });
        AppGlobal.UM.TK.startTk(talk, null);
    }
    /// <summary>
    /// 战斗到底
    /// </summary>
    public void zhanDouDaoDi()
    {
        NormalOverShiWuLian(OverSWLTo3v3);
    }
    private void OverSWLTo3v3()
    {
        // Restores shiWuLian close.
        clearClick(OverSWLTo3v3, false);
        // The pk3v3 item's click leads to zhanDouDaoDi_Click.
        goHuoDong("pk3v3", null, zhanDouDaoDi_Click);
    }
    public void zhanDouDaoDi_Click()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "現在你可以去挑戰《戰斗到底》了！", headId = "141", isLeft = false, Dubbing = "vo_ly92" });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "《戰斗到底》活動中需要你上陣3只生物與敵人進行車輪戰，每次戰斗雙方一輪只上陣一只生物", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "一方生物戰死后，由后一位迎戰，直到其中一方生物全部戰敗", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "每次最終勝利都會獲得<color=yellow>魔票獎勵</color>，能在魔票商店中換取珍貴道具喲！", headId = "141", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, null);
    }
    /// <summary>
    /// 领地之战
    /// </summary>
    public void lingdiZhiZheng()
    {
        NormalOverShiWuLian(OverSWLToLingDi);
    }
    private void OverSWLToLingDi()
    {
        // Restores shiWuLian close.
        clearClick(OverSWLToLingDi, false);
        // The lingDi item's click leads to lingdiZhiZheng_Click.
        goHuoDong("lingDi", null, lingdiZhiZheng_Click);
    }
    public void lingdiZhiZheng_Click()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "恭喜你，現在開始可以占領你的<color=yellow>領地</color>了。占領滿120分鐘，必定獲得一個隨機<color=yellow>【孢子】</color>。裝備<color=yellow>【孢子】</color>可以大幅度提升生物戰斗力", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "每5級食物鏈分配為一個領地區域，你現在處于的是最低級的領地區域。所以不用擔心其他高級的支配者來騷擾你噢！", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "成功占領其他支配者的領地，還可以獲得額外的獎勵！", headId = "141", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, null);
    }
    /// <summary>
    /// 麦迪文的考验
    /// </summary>
    public void DaTi()
    {
        NormalOverShiWuLian(OverSWLToDaTi);
    }
    private void OverSWLToDaTi()
    {
        // Restores shiWuLian close.
        clearClick(OverSWLToDaTi, false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "你解鎖了<color=yellow>【麥迪文考驗】</color>，只要通過考驗就能獲得豐厚的獎品噢", headId = "141", isLeft = false, Dubbing = "vo_ly85" });
        AppGlobal.UM.TK.startTk(talk, () => {
            // The dati activity guide starts only after the line, and daTiClick follows the item
            // click.
            goHuoDong("dati", null, daTiClick);
        });
    }
    private void daTiClick()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "答對題目可以快速獲得經驗和裝備等道具", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "完成所有題目更會贈送<color=yellow>麥迪文的禮物</color>，打開禮物將隨機獲得珍寶！", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "每日零點和12點刷新答題機會，不要錯過喲！", headId = "141", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, null);
    }
    /// <summary>
    /// 排位赛
    /// </summary>
    public void paiWei()
    {
        NormalOverShiWuLian(OverSWLToPaiWei);
    }
    private void OverSWLToPaiWei()
    {
        // Restores shiWuLian close.
        clearClick(OverSWLToPaiWei, false);
        // The paiwei item's click leads to paiWei_Click.
        goHuoDong("paiwei", null, paiWei_Click);
    }
    public void paiWei_Click()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "在這里，你可以匹配到各地的支配者，派遣兩只生物去爭奪王者寶座。每個賽季都會有大量的獎勵噢，千萬不要錯過！", headId = "141", isLeft = false, Dubbing = "vo_ly91" });
        AppGlobal.UM.TK.startTk(talk, null);
    }
    /// <summary>
    /// 通靈神殿
    /// </summary>
    public void tongLing()
    {
        NormalOverShiWuLian(OverSWLToTongLing);
    }
    private void OverSWLToTongLing()
    {
        // Restores shiWuLian close.
        clearClick(OverSWLToTongLing, false);
        // The tongling item's click leads to tongLing_Click.
        goHuoDong("tongling", null, tongLing_Click);
    }
    public void tongLing_Click()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "哇，你現在可以去參加<color=yellow>【通靈神殿】</color>多人副本了！", headId = "141", isLeft = false, Dubbing = "vo_ly90" });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "要進入'通靈神殿'你可以選擇創建房間，也可以加入其他人的房間。", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "每一名玩家只可以上陣<color=yellow>一只生物</color>，一個房間最多5名玩家同時上陣！", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "每成功通過一關，都會有豐厚的寶箱獎勵，據說里面全是極稀有的道具噢！當你通關時候，還會獎勵一個<color=yellow>額外</color>的寶箱，里面的道具更加珍貴！趕緊叫上小伙伴去試一試吧！！", headId = "141", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, null);
    }
    /// <summary>
    /// 焚烧军团
    /// </summary>
    public void ranShaoJunTuan()
    {
        NormalOverShiWuLian(OverSWLToRanShao);
    }

    private void OverSWLToRanShao()
    {
        // Restores shiWuLian close.
        clearClick(OverSWLToRanShao, false);
        // The ransaojuntuan item's click leads to ranShaoJunTuan_Click.
        goHuoDong("ransaojuntuan", null, ranShaoJunTuan_Click);
    }
    public void ranShaoJunTuan_Click()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "炎魔之王，很多人聽到這個名字都已經畏懼三尺了！然而還是有無數的勇士去挑戰他！他會把無盡的寶藏贈送給他所欣賞的支配者！", headId = "141", isLeft = false, Dubbing = "vo_ly94" });
        AppGlobal.UM.TK.startTk(talk, null);
    }
    /// <summary>
    /// 融合系统第一次进入
    /// </summary>
    public void FirstToRongHe()
    {
        NormalOverShiWuLian(OverSWLToRongHe);
    }
    private void OverSWLToRongHe()
    {
        // Restores shiWuLian close.
        clearClick(OverSWLToRongHe, false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "你解鎖了生物融合功能，去看看吧", headId = "141", isLeft = false, Dubbing = "vo_ly95" });
        // The createMonster highlight waits for the line. CMToRongHe runs after its clone is
        // clicked.
        goitemScrollBtn("createMonster", talk, CMToRongHe);
    }
    private void CMToRongHe()
    {
        // No clearClick is needed, because goitemScrollBtn already removed the clone. fanzhi is
        // moved and InRongHe follows.
        addEvent2(GameObject.Find("Window/dialog/createMoester/xibaoMons/fanzhi").GetComponent<Button>(), InRongHe);
    }
    private void InRongHe()
    {
        // Restores fanzhi before the three lines.
        clearClick(InRongHe, false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "在這里你能使用<color=yellow>【上古魔環】</color>把兩只生物融合成一只新生物，有概率<color=yellow>繼承</color>兩者的<color=yellow>屬性與技能</color>", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "新的生物物種必然是繼承對象的其中一種", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "有許多不可思議的生物都是從這里誕生！！", headId = "141", isLeft = false });
        AppGlobal.UM.TK.startTk(talk);
    }
    /// <summary>
    /// 第一次单挑之王
    /// </summary>
    public void DanTiaoZhiWang()
    {
        NormalOverShiWuLian(OverSWLToDanTiao);
    }
    private void OverSWLToDanTiao()
    {
        // Restores shiWuLian close.
        clearClick(OverSWLToDanTiao, false);
        // Starts the danTiao activity guide with no callback; the next explanation depends on the
        // flag set below.
        goHuoDong("danTiao");
        // Arms DantiaoClick_Click1 for its next call.
        isNewDanTiao = true;
    }
    public void DantiaoClick_Click1(PaiWeiModel pai)
    {
        // Does nothing unless OverSWLToDanTiao has armed the flag.
        if (!isNewDanTiao)
        {
            return;
        }
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "<color=yellow>【單挑之王】</color>需要選取一只生物與其他支配者的生物進行一對一戰斗，上陣的生物至少需要<color=yellow>擁有4個技能</color>", headId = "141", isLeft = false, Dubbing = "vo_ly96" });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "雙方生物屬性一致，比拼的是生物擁有的技能組合效果。<color=yellow>每天單挑次數最大為10次</color>", headId = "141", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "上陣的生物種族受限于當天的要求種族。單挑勝利后獲得可以兌換<color=yellow>強力道具</color>的<color=yellow>魔票</color>", headId = "141", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, () => {
            // Goes through AppGlobal.UM.newPlayerGuide instead of this instance. The clone gets
            // its "model" child's sprite from pai.model, unless pai's name is "model", in which
            // case the root Image gets it.
            AppGlobal.UM.newPlayerGuide.addEvent(pai.GetComponent<Button>(), () =>
            {
                // Destroys the pai clone before the closing line.
                AppGlobal.UM.newPlayerGuide.clearClick(null, true);
                AppGlobal.UM.newPlayerGuide.DantiaoClick_Click();
            }, 0.13f, "model", pai.model);
        });
        // Cleared right after the dialogue starts, before the player reaches the clone.
        isNewDanTiao = false;
    }
    private void DantiaoClick_Click()
    {
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "現在可以選擇符合活動當天要求的生物上陣了，去體檢技能組合碾壓的快感吧！", headId = "141", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, null);
    }
    /// <summary>
    /// 挑战好友
    /// </summary>
    public void ChallengeGoodFreind()
    {
        NormalOverShiWuLian(OverSWLToFriend);
    }
    private void OverSWLToFriend()
    {
        // Restores shiWuLian close.
        clearClick(OverSWLToFriend, false);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "果然是不凡的冒險者，食物鏈已經達到20級了。現在你可以去嘗試挑戰好友，每日前10次挑戰可是有<color=yellow>金幣</color>和<color=yellow>經驗</color>獎勵的喲！", headId = "141", isLeft = false, Dubbing = "vo_ly89" });
        talk.Add(new TalkContentModel { nickName = "洛怡", content = "那么請跟著指引，讓我來教你怎么挑戰好友吧！", headId = "141", isLeft = false });
        // Plays the two lines, then clones the firends tool button. Clicking it only removes the
        // clone.
        StartCoroutine(goToNormalToolBtn("firends", talk));

        // Sets haveYinDao on FirendsControls and AddFriend; transform.Find from Window reaches
        // them even while they are inactive.
        GameObject.Find("Window/").transform.Find("firents").GetComponent<FirendsControls>().haveYinDao = true;
        GameObject.Find("Window/").transform.Find("firents/bg/selectFirendWindow").GetComponent<AddFriend>().haveYinDao = true;
    }
    public void goTochallengeClick(FirendsControls fc)//点击挑战
    {
        // Declared before assignment so the lambda can pass itself to clearClick3. Only that same
        // delegate instance removes the listener added in addEvent3.
        UnityAction ev = null;
        ev = () => {
            clearClick3(ev);
        };
        Button pk_bt = fc.transform.Find("item/content/pk").GetComponent<Button>();
        // Uses the third variant, which moves pk_bt after 0.2 s. It records no sibling index, so
        // clearClick3 only puts the button back under its parent.
        addEvent3(pk_bt, ev, 0.2f);
    }

    #region 卡儿的冒险引导
    /// <summary>
    /// 冒险地图引导对话
    /// </summary>
    /// <param name="Lv"></param>
    public void maoXianOverTalk(int Lv)
    {
        // The finishing dialogue is chosen by the previous level. For example, maoxianLevel 4 asks
        // getOverTak for 3.
        List<TalkContentModel> t = MaoXianTalkInit.getOverTak((AppGlobal.UM.maoxianLevel - 1));
        AppGlobal.UM.TK.startTk(t, () =>
        {
            // The follow-up guide is chosen by Lv once the finishing dialogue ends. Levels 1, 5
            // and 16, and any level not listed, add nothing.
            switch (Lv)
            {
                case 1:
                    break;
                case 2://冒险2-1
                    // Level 2 leaves the map and then runs the creation guide.
                    CloseLuoSenDe(FirstOpenChuangZhao);
                    break;
                case 3://冒险3-1
                    List<TalkContentModel> talk3 = new List<TalkContentModel>();
                    talk3.Add(new TalkContentModel { nickName = "洛怡", content = "恭喜，你的生物等級提升了，我們可以為生物自由分配潛能點，讓他變得更強大！", headId = "141", isLeft = false, Dubbing = "vo_ly20" });
                    AppGlobal.UM.TK.startTk(talk3, () => {
                        // Level 3 plays its line, then starts the point allocation chain.
                        ReadyToAddQianLi();
                    });
                    break;
                case 4://冒险4-1
                    // Level 4 starts the first equipment guide.
                    MonsterOpenForFirstZhuangBei();//弹出装备界面
                    break;
                case 5://冒险5-1
                    break;
                case 8://冒险8-1
                    // Level 8 starts the handbook guide.
                    ReadyToOpenHandBook();
                    break;
                case 9://冒险9-1
                    List<TalkContentModel> talk_over = new List<TalkContentModel>();
                    talk_over.Add(new TalkContentModel { nickName = "洛怡", content = "剛剛竟然得到一張藏寶圖，藏寶圖需要在<color=yellow>【考古】</color>活動中使用。", headId = "141", isLeft = false, Dubbing = "vo_ly35" });
                    talk_over.Add(new TalkContentModel { nickName = "洛怡", content = "考古活動中藏有各種寶藏，更有傳說中SS裝備。當挖寶產生的幸運值達到一定程度，還會大大增加極品寶藏的出現率！", headId = "141", isLeft = false, Dubbing = "vo_ly36" });
                    talk_over.Add(new TalkContentModel { nickName = "洛怡", content = "我們趕快去用藏寶圖挖寶藏吧！", headId = "141", isLeft = false, Dubbing = "vo_ly37" });
                    AppGlobal.UM.TK.startTk(talk_over, () =>
                    {
                        // Level 9 plays three lines, then leaves the map and starts the kaoGu
                        // guide.
                        CloseLuoSenDe(FirstKaoGu);
                    });
                    break;
                case 10://冒险10-1
                    // Level 10 starts the second shop visit.
                    FirstToShopOverMaoXian9();
                    break;
                case 11://冒险11-1
                    // tempButton is set directly to the "gm" button of levelList[0], so
                    // FirstIntoSmallGame can move it if the player confirms.
                    tempButton = AV.levelList[0].transform.Find("gm").GetComponent<Button>();
                    // The gm button is activated so it can be highlighted.
                    tempButton.gameObject.SetActive(true);// 这里要显示小游戏指引，只是隐藏了
                    List<TalkContentModel> talk_over2 = new List<TalkContentModel>();
                    talk_over2.Add(new TalkContentModel { nickName = "洛怡", content = "你剛剛獲得的遊戲幣，可以用于額外小遊戲玩法。", headId = "141", isLeft = false, Dubbing = "vo_ly44" });
                    talk_over2.Add(new TalkContentModel { nickName = "洛怡", content = "每通關10個冒險關卡會解鎖新的冒險場景和十分有趣的小遊戲副本", headId = "141", isLeft = false, Dubbing = "vo_ly45" });
                    talk_over2.Add(new TalkContentModel { nickName = "洛怡", content = "你剛剛已經解鎖了本關卡的小遊戲，要不要現在立即體驗呢？", headId = "141", isLeft = false, Dubbing = "vo_ly74" });
                    AppGlobal.UM.TK.startTk(talk_over2, () =>
                    {
                        // Confirm runs FirstIntoSmallGame. Cancel runs OverLuoSenDeGround, which
                        // leads to the next map region.
                        AppGlobal.UM.dialogisOK.openDialog("要進入小遊戲嗎", "確定", "取消",
                                    FirstIntoSmallGame, OverLuoSenDeGround);
                    });
                    break;
                case 12:
                    // Level 12 starts the huoyue guide.
                    goToHuoYue();
                    break;
                case 13:
                    // Level 13 starts the assistant guide, which leaves the map first.
                    ToSmallAssistant();
                    break;
                case 14://冒险14-1
                    // Level 14 starts the main task guide, and level 15 the task reward guide.
                    GoRenWu();
                    break;
                case 15://冒险15-1
                    FinishRenWu();
                    break;
                case 16:
                    break;
                case 17://冒险17-1
                    // Level 17 starts the shop guide for pangushi.
                    goShop3();
                    break;
                case 18://冒险18-1
                    // Level 18 opens the sign window.
                    FirstSign();
                    break;
                case 19:
                    // Level 19 leaves the map and starts the jingjichang guide.
                    CloseLuoSenDe(goToJingJiChang);
                    break;
                case 20://冒险20-1
                    // Level 20 starts the spore guide.
                    FirstToBaoZi();
                    break;
                case 21://冒险21-1
                    // Level 21 opens level list 2 first, then takes the gm button of levelList[1].
                    // Here cancel runs nothing.
                    AV.openLevel(2);
                    tempButton = AV.levelList[1].transform.Find("gm").GetComponent<Button>();
                    tempButton.gameObject.SetActive(true);
                    List<TalkContentModel> talk_over21 = new List<TalkContentModel>();
                    talk_over21.Add(new TalkContentModel { nickName = "洛怡", content = "你剛剛已經解鎖了本的關卡小遊戲，要不要現在立即體驗呢？", headId = "141", isLeft = false, Dubbing = "vo_ly74" });
                    AppGlobal.UM.TK.startTk(talk_over21, () =>
                    {
                        AppGlobal.UM.dialogisOK.openDialog("要進入小遊戲嗎", "確定", "取消",
                                    FirstIntoSmallGame, null);
                    });
                    break;
                case 22:
                    // Level 22 leaves the map and starts the fuLi guide. Level 23 leaves it and
                    // starts the training guide.
                    CloseLuoSenDe(FirstFuLi);
                    break;
                case 23://冒险23-1
                    CloseLuoSenDe(FirstToXunLian);
                    break;
                case 31://冒险31-1
                    // Level 31 opens level list 3 and takes the gm button of levelList[2], like
                    // level 21.
                    AV.openLevel(3);
                    tempButton = AV.levelList[2].transform.Find("gm").GetComponent<Button>();
                    tempButton.gameObject.SetActive(true);

                    List<TalkContentModel> talk_over31 = new List<TalkContentModel>();
                    talk_over31.Add(new TalkContentModel { nickName = "洛怡", content = "你剛剛已經解鎖了本關卡小遊戲，要不要現在立即體驗呢？", headId = "141" , isLeft = false});
                    AppGlobal.UM.TK.startTk(talk_over31, () =>
                    {
                        AppGlobal.UM.dialogisOK.openDialog("要進入小遊戲嗎", "確定", "取消", FirstIntoSmallGame, null);
                    });
                    break;
            }
            return;
        });
    }

    /// <summary>
    /// 游戏逻辑：清理按钮标识符
    /// </summary>
    public void clearClick(UnityAction ea, bool destroy = true)
    {
        // destroy=true is for clones: the clone is destroyed and tempButton set to null, so later
        // calls skip both branches.
        if (tempButton != null && destroy)
        {
            Destroy(tempButton.gameObject);
            tempButton = null;
        }
        else if (tempButton != null && tempParent != null)
        {
            // For moved buttons, puts the button back under the parent recorded when it was moved.
            tempButton.transform.SetParent(tempParent);
            // RemoveListener matches the delegate's target and method, so passing the same method
            // group removes the listener added for it. A null or different delegate removes
            // nothing.
            tempButton.onClick.RemoveListener(ea);
            // HierarchyNum is the index recorded by the latest addEvent2 call, so this index
            // belongs to the moved button only while no other addEvent2 has been started since.
            tempButton.transform.SetSiblingIndex(HierarchyNum);
        }
        // The marker and overlay are hidden in every case, including when there is no tempButton.
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
        AppGlobal.UM.newPlayerView.gameObject.SetActive(false);
    }

    /// <summary>
    /// 添加克隆方式事件
    /// </summary>
    /// <param name="bt"></param>
    /// <param name="evt"></param>
    public void addEvent(Button bt, UnityAction evt, float waitTime = .13f, string imagePath = "", Image img = null)//按钮克隆
    {
        // Shows the overlay at once, so the screen stays covered during the wait before the clone
        // appears.
        AppGlobal.UM.newPlayerView.gameObject.SetActive(true);
        StartCoroutine(AddEventTime1(bt, evt, waitTime, imagePath, img));
    }

    private IEnumerator AddEventTime1(Button bt, UnityAction evt, float waitTime, string imagePath, Image img)
    {
        // The button's position is read only after waitTime seconds.
        yield return new WaitForSeconds(waitTime);
        // Instantiate with worldPositionStays true places the clone under the overlay, and its
        // world position is then copied from the original. Runtime listeners of the original are
        // not copied, only the ones set in the inspector.
        GameObject g = Instantiate(bt.gameObject, AppGlobal.UM.newPlayerView, true);
        g.transform.position = bt.transform.position;
        // tempButton changes only when this wait ends. Code that runs in the meantime still sees
        // the previous tempButton.
        tempButton = g.GetComponent<Button>();
        if (imagePath != string.Empty)//人为设置图片
        {
            // When imagePath is the button's own name, the sprite goes onto the clone's root
            // Image. Otherwise it goes onto the child at that path.
            if (imagePath == bt.name)
            {
                tempButton.GetComponent<Image>().overrideSprite = img.overrideSprite;
            }
            else
            {
                tempButton.transform.Find(imagePath).GetComponent<Image>().overrideSprite = img.overrideSprite;
            }
        }
        else//自动克隆，但是上提的图片必须继承Button
        {
            // Without imagePath, the root Image's overrideSprite is copied from the original, so
            // the button needs an Image on its root.
            tempButton.GetComponent<Image>().overrideSprite = bt.GetComponent<Image>().overrideSprite;
        }
        AppGlobal.UM.selectTf.gameObject.SetActive(true);
        // tempParent is set to the overlay itself, so clearClick with destroy=false would leave
        // the clone under the overlay.
        tempParent = AppGlobal.UM.newPlayerView;
        AppGlobal.UM.selectTf.position = bt.transform.position;
        // The step listener is added to the clone only, so the original button is left unchanged.
        tempButton.onClick.AddListener(evt);
    }

    /// <summary>
    /// 添加搬迁方式事件
    /// </summary>
    /// <param name="bt"></param>
    /// <param name="evt"></param>
    public void addEvent2(Button bt, UnityAction evt, float waitTime = .13f)//按钮搬迁
    {
        AppGlobal.UM.newPlayerView.gameObject.SetActive(true);
        // The sibling index is recorded at call time, before the wait, while the button is still
        // in its own parent. clearClick restores this index.
        HierarchyNum = bt.transform.GetSiblingIndex();
        StartCoroutine(AddEventTime2(bt, evt, waitTime));
    }

    private IEnumerator AddEventTime2(Button bt, UnityAction evt, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        // From here on tempButton is the real button, and tempParent is its original parent.
        tempButton = bt;
        AppGlobal.UM.selectTf.gameObject.SetActive(true);
        tempParent = bt.transform.parent;
        // SetParent keeps the world position by default, so the button stays where it was on
        // screen but is drawn inside the overlay.
        bt.transform.SetParent(AppGlobal.UM.newPlayerView);
        AppGlobal.UM.selectTf.position = bt.transform.position;
        // The step is added alongside the button's own listeners, so the button's normal action
        // still happens on click.
        bt.onClick.AddListener(evt);
    }

    /// <summary>
    /// 添加action方式事件
    /// </summary>
    /// <param name="bt"></param>
    /// <param name="evt"></param>
    public void addEvent3(Button bt, UnityAction evt, float time=0f)//按钮搬迁
    {
        StartCoroutine(addEvent3Go(bt , evt,time));
    }

    private IEnumerator addEvent3Go(Button bt, UnityAction evt, float time)
    {
        // Shows the overlay before the wait and again after it.
        AppGlobal.UM.newPlayerView.gameObject.SetActive(true);
        yield return new WaitForSeconds(time);
        AppGlobal.UM.newPlayerView.gameObject.SetActive(true);
        tempButton = bt;
        // Records the parent but no sibling index, unlike addEvent2.
        tempParent = bt.transform.parent;
        AppGlobal.UM.selectTf.gameObject.SetActive(true);
        AppGlobal.UM.selectTf.position = tempButton.transform.position;
        tempButton.onClick.AddListener(evt);
        // The button is reparented last, after its position has been given to the marker.
        tempButton.transform.SetParent(AppGlobal.UM.newPlayerView);
    }

    /// <summary>
    /// 清理action方式事件
    /// </summary>
    /// <param name="evt"></param>
    public void clearClick3(UnityAction evt)
    {
        // Uses tempButton without a null check, so it must still be the button moved by addEvent3.
        tempButton.transform.SetParent(tempParent);
        tempButton.onClick.RemoveListener(evt);
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
        AppGlobal.UM.newPlayerView.gameObject.SetActive(false);
    }
    #endregion
}
