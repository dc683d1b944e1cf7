/*
 * Runs a daily-activity panel that lists tasks, tracks activity points and hands out five tiered
 * boxes. On each enable it asks the server for the task list and builds one row per task. It sums
 * the earned points into a slider and a title, and marks which boxes are claimed or within reach.
 * A row button either jumps to that task's screen through goTask or claims a finished task through
 * lqHuoYueSinger. A box button opens a reward preview whose claim button goes through
 * GetBoxReward, which contacts the server only for the next unclaimed box within reach. A second
 * panel lists other pending rewards read from HGM.getRedPointData, and an idle-reward red dot is
 * set from a server minute count in Awake and from a local clock check three seconds after each
 * enable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class HuoYue : MonoBehaviour
{
    /// <summary>
    /// Holds the RiChang component that goTask and the reward tips use to open individual task
    /// screens.
    /// </summary>
    GameObject riChangPanel;
    GameObject rewardTipsPanel;
    public Transform TipsList;
    public Transform canGetEffect;
    Transform window;
    HttpGetMsg HGM;
    /// <summary>
    /// Awake turns each child, in sibling order, into box index 0, 1, 2 and so on, so this object
    /// must have at most five children to fit boxList.
    /// </summary>
    Transform boxParent;//宝箱父物体我这个小游戏的所有宝箱都在这个物体下
    Transform[] boxList = new Transform[5];//宝箱物体容器
    /// <summary>
    /// The "huoYueList" array from the list response, where element n maps item ids to amounts for
    /// box n. openBox reads it, so a box can only be previewed after hu_resultHandler has stored
    /// it.
    /// </summary>
    JsonData boxDataList;
    GameObject boxRewardShowPanel;
    Transform rewardParent;
    public Button wpItem;
    Text rewardText;
    Button getRewardBt;
    [HideInInspector]
    public GameObject guaJiTipImage;
    public Sprite[] opendedImgs;//已完成的宝箱图片
    public Sprite[] notOpendedImgs;//未完成的宝箱图片
    public GameObject item;
    public GameObject getRewardItem;
    public Text rewardNum;
    public Transform itemParent;
    public Slider sl;
    /// <summary>
    /// Box i uses opendedImgs[i] once claimed and notOpendedImgs[i] otherwise, so both sprite
    /// arrays must be at least as long as this one.
    /// </summary>
    public Button[] baoXiangs;
    /// <summary>
    /// Number of boxes the current points reach, computed as points / 30 in hu_resultHandler.
    /// </summary>
    int maxBoxNum;
    /// <summary>
    /// Number of boxes already claimed, as reported by the server; the next claimable box index
    /// equals this value.
    /// </summary>
    int usLvNum;
    /// <summary>
    /// Row whose single claim is in flight; lQhuoYue sets it and lqHuoYueSinger_resultHandler
    /// updates it when the reply arrives.
    /// </summary>
    Transform currentBt;
    public bool haveYinDao;
    public Text titleTxt;
    public GameObject firendGm;
    public GameObject daoMuGm;
    public GameObject daTiGm;
    public GameObject huSongGm;
    public GameObject lingDiGm;
    public GameObject paiWeiGm;
    public GameObject qianCengTaGm;
    public GameObject ranshaoGm;
    public GameObject chuangZaoGm;
    public GameObject MapGm;
    public GameObject huSong;
    /// <summary>
    /// Once true, checkGuaJiLocal returns at once and leaves the idle red dot lit.
    /// </summary>
    public bool GuaJiRedOn;
    public JsonData data = new JsonData();
    /// <summary>
    /// Hour at [0] and minute at [1] of the last idle claim, rebuilt by hu_guaJiresultHandler from
    /// the server's minute count.
    /// </summary>
    public int[] oldGetGuaJiRewardTime = new int[2];
    // Use this for initialization
    void Awake()
    {
        // These path lookups run once, so every named object must already exist in the scene when
        // Awake runs.
        riChangPanel = GameObject.Find("Window/dialog").transform.Find("riChang").gameObject;
        rewardTipsPanel = transform.Find("bg/rewardTipsPanel").gameObject;
        window = GameObject.Find("Window").transform;
        boxParent = transform.Find("bg/heshuo");
        HGM = GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>();
        boxRewardShowPanel = transform.Find("bg/BoxRewardShow").gameObject;
        rewardParent = boxRewardShowPanel.transform.Find("bg/Black/content");
        rewardText = boxRewardShowPanel.transform.Find("bg/Tip").GetComponent<Text>();
        getRewardBt = boxRewardShowPanel.transform.Find("bg/close").GetComponent<Button>();
        guaJiTipImage = transform.Find("bg/guaJiTips/RedPoint").gameObject;
        for (int i = 0; i < boxParent.childCount; i++)
        {
            boxList[i] = boxParent.GetChild(i);
            // The lambda captures j rather than i because a for-loop variable is shared across
            // iterations; capturing i would give every box the final loop value.
            int j = i;
            boxList[i].GetComponent<Button>().onClick.AddListener(() => { openBox(j); });
        }
        // The idle-reward state is fetched only once per component lifetime; later opens rely on
        // checkGuaJiLocal.
        CheckGuaJi();
    }

    void OnEnable()
    {
        // Destroy takes effect at the end of the frame, so childCount stays stable during the
        // loop; this clears rows from the previous open before init adds new ones.
        for (int i = 0; i < itemParent.childCount; i++)
        {
            Destroy(itemParent.GetChild(i).gameObject);
        }
        init();
        // The badge shows the pending-reward count, and its parent is hidden when the count is
        // zero.
        rewardNum.text = ChackRewardNum().ToString();
        if (ChackRewardNum() <= 0)
        {
            rewardNum.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            rewardNum.transform.parent.gameObject.SetActive(true);
        }
        // Calls checkGuaJiLocal by name three seconds after every enable.
        Invoke("checkGuaJiLocal", 3);
    }
    void OnDisable()
    {
        for (int i = 0; i < itemParent.childCount; i++)
        {
            Destroy(itemParent.GetChild(i).gameObject);
        }
        // Resets every box to its unclaimed sprite; hu_resultHandler reapplies the claimed ones on
        // the next open.
        for (int i = 0; i < baoXiangs.Length; i++)
        {
            baoXiangs[i].image.overrideSprite = notOpendedImgs[i];
        }
    }
    void init()
    {
        // The loading overlay stays up until hu_resultHandler closes it.
        AppGlobal.UM.loding.showLoding();
        HttpUtil http1 = new HttpUtil();
        WWWForm formData1 = new WWWForm();
        http1.resultHandler += hu_resultHandler;
        http1.post(AppGlobal.SERVER_IP + ServerAction.getHuoYueList, formData1);
    }
    void hu_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        // A network error or unparsed reply hides the whole panel. A state other than "1" only
        // shows the server's msg and leaves the panel open with no rows.
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            gameObject.SetActive(false);
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            gameObject.SetActive(false);
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        JsonData data = jd["data"];
        JsonData lqArrs = jd["lqArrs"];
        int huoYue = 0;
        List<Transform> tempList = new List<Transform>();
        // Rows are built from the last task to the first. Claimable rows are then moved to the top
        // and claimed rows to the bottom, leaving unfinished ones in between.
        for (int i = data.Count - 1; i >= 0; i--)
        {
            Transform obj = (Instantiate(item) as GameObject).transform;
            obj.SetParent(itemParent, false);
            obj.Find("title").GetComponent<Text>().text = data[i]["des"].ToString();
            obj.Find("border/ct").GetComponent<Text>().text = "×" + data[i]["jinBi"].ToString();
            int ct = JHJsonUtils.optionInt(data[i], "ct");//已经完成的次数
            int maxCt = int.Parse(data[i]["maxCt"].ToString());//完成任务需要的次数
            // Points count every completion, for example ct 3 with addHuoYue 10 adds 30.
            huoYue += ct * JHJsonUtils.optionInt(data[i], "addHuoYue");
            obj.Find("jindu").GetComponent<Text>().text = data[i]["ct"] + "/" + data[i]["maxCt"];
            obj.Find("addHuoYue").GetComponent<Text>().text = data[i]["addHuoYue"].ToString();
            string type = data[i]["evtName"].ToString();
            // An unfinished task's button navigates to it; a finished one is either already
            // claimed or claimable.
            if (ct < maxCt)
            {
                Button bt = obj.Find("bt").GetComponent<Button>();
                bt.onClick.AddListener(() => { goTask(type); });
            }
            else
            {
                bool isHave = false;
                // A finished task counts as claimed when any lqArrs entry has an hyType equal to
                // its evtName.
                for (int j = 0; j < lqArrs.Count; j++)
                {
                    if (lqArrs[j]["hyType"].ToString() == type)
                    {
                        isHave = true;
                        break;
                    }
                }
                if (isHave)
                {
                    tempList.Add(obj);
                    // Claimed rows get a transparent button and a gray label, and no listener, so
                    // tapping them does nothing.
                    obj.Find("bt").GetComponent<Button>().image.color = new Color(1, 1, 1, 0);
                    obj.Find("bt").GetChild(0).GetComponent<Text>().text = "已領取";
                    obj.Find("bt").GetChild(0).GetComponent<Text>().color = Color.gray;
                }
                else
                {
                    obj.transform.SetAsFirstSibling();
                    Transform bt = obj.Find("bt");
                    bt.GetChild(0).GetComponent<Text>().text = "可領取";
                    // The button's second child is the claimable marker; it is hidden again after
                    // a successful claim.
                    bt.GetChild(1).gameObject.SetActive(true);
                    Button lqBt = obj.Find("bt").GetComponent<Button>();
                    lqBt.onClick.AddListener(() => { lQhuoYue(type, obj); });
                }
            }
        }
        for (int i = 0; i < tempList.Count; i++)
        {
            tempList[i].SetAsLastSibling();
        }
        sl.value = huoYue;
        titleTxt.text = huoYue.ToString();
        // usLv is the count of boxes already claimed, and the loop assumes it does not exceed
        // baoXiangs.Length.
        int usLv = int.Parse(jd["usLv"].ToString());
        boxDataList = jd["huoYueList"];
        for (int i = 0; i < usLv; i++)
        {
            baoXiangs[i].image.overrideSprite = opendedImgs[i];
        }
        // Integer division, so 95 points gives 3 reachable boxes at the 30, 60 and 90 thresholds.
        maxBoxNum = huoYue / 30;
        usLvNum = usLv;
        refreshEffect(usLv, maxBoxNum);
        // Each guide step fires only while haveYinDao is true, and clearing it means at most one
        // step runs per flag setting.
        if (AppGlobal.UM.maoxianLevel == 12 && haveYinDao)
        {
            haveYinDao = false;
            AppGlobal.UM.newPlayerGuide.huoYueStart();
        }
        if (AppGlobal.UM.maoxianLevel == 14 && haveYinDao)
        {
            haveYinDao = false;
            AppGlobal.UM.newPlayerGuide.RenWu2Nd();
        }
        if (AppGlobal.UM.maoxianLevel == 15 && haveYinDao)
        {
            haveYinDao = false;
            AppGlobal.UM.newPlayerGuide.RenWu3rd();
        }
    }
    //领取活跃度
    void lQhuoYue(string type, Transform t)
    {
        currentBt = t;
        AppGlobal.UM.loding.showLoding();
        HttpUtil http1 = new HttpUtil();
        WWWForm formData1 = new WWWForm();
        // The task type is encrypted with AppGlobal.MMKey before it is sent as typeId.
        formData1.AddField("typeId", JHCodeUtil.Encrypt(type, AppGlobal.MMKey));
        http1.resultHandler += lqHuoYueSinger_resultHandler;
        http1.post(AppGlobal.SERVER_IP + ServerAction.lqHuoYueSinger, formData1);
    }
    void lqHuoYueSinger_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // The server's msg is shown for both success and failure; only state "1" goes on to update
        // the row.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_god, false);
        // The row is restyled in place and moved to the bottom instead of reloading the whole
        // list.
        currentBt.Find("bt").GetComponent<Button>().image.color = new Color(1, 1, 1, 0);
        currentBt.Find("bt").GetChild(0).GetComponent<Text>().text = "已領取";
        currentBt.Find("bt").GetChild(1).gameObject.SetActive(false);
        currentBt.Find("bt").GetChild(0).GetComponent<Text>().color = Color.black;
        currentBt.SetAsLastSibling();
        // Adds adJb to the displayed gold text and admw to mingWang, parsing both current strings
        // as int.
        AppGlobal.UM.jinBi.text = (int.Parse(AppGlobal.UM.jinBi.text) + int.Parse(jd["adJb"].ToString())).ToString();
        AppGlobal.UM.mingWang = (int.Parse(AppGlobal.UM.mingWang) + int.Parse(jd["admw"].ToString())).ToString();
    }
    void goTask(string type)
    {
        // The panel is hidden before the target opens, so an unknown type just closes the panel.
        gameObject.SetActive(false);
        AppGlobal.UM.setParent(GameObject.Find("Window/dialog").transform);
        switch (type)
        {
            case "daoMu":
                riChangPanel.GetComponent<RiChang>().openDaoMu(daoMuGm);
                break;
            case "daTi":
                riChangPanel.GetComponent<RiChang>().openDaTi(daTiGm);
                break;
            case "huSong":
                riChangPanel.GetComponent<RiChang>().openHuSongCaiBao(huSongGm);
                break;
            case "lingDi":
                riChangPanel.GetComponent<RiChang>().openLingDi(lingDiGm);
                break;
            case "paiWei":
                riChangPanel.GetComponent<RiChang>().openPaiWei(paiWeiGm);
                break;
            case "qianCengTa":
                riChangPanel.GetComponent<RiChang>().openQianCeng(qianCengTaGm);
                break;
            case "ranShaoJunTuan":
                riChangPanel.GetComponent<RiChang>().opeRanShao(ranshaoGm);
                break;
            // Some cases pass a resource path string to RiChang instead of a scene object.
            case "tongLing":
                riChangPanel.GetComponent<RiChang>().opeTongLing("dialog/tongling");
                break;
            case "yiYu":
                AppGlobal.UM.messageRect.showMessage("每個整點會在隨機地圖刷新異域使者,擊敗他們即可獲得獎勵！");
                break;
            case "firendPk":
                AppGlobal.UM.setActiveForAnim(firendGm, true, 0, true, true);
                break;
            case "chuangZao":
                AppGlobal.UM.setActiveForAnim(chuangZaoGm, true, 0, true, true);
                break;
            case "maoXian":
                AppGlobal.UM.setActiveForAnim(MapGm, true, 0, true, true);
                break;
            case "moShou":
                riChangPanel.GetComponent<RiChang>().opeMoShou("dialog/sgjuntuan");
                break;
            case "qiangHuSong":
                riChangPanel.GetComponent<RiChang>().openHuSongCaiBao(huSong);
                break;
            // Each of the three tribe cases instantiates a new copy of "dialog/buluo" under
            // Window/dialog and shows a hint on which tab to use.
            case "qiangZiYuan":
                GameObject buLuo1 = Instantiate(Resources.Load<GameObject>("dialog/buluo"));
                buLuo1.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
                AppGlobal.UM.messageRect.showMessage("加入部落后,選擇【資源攻占】，搶奪其他部落玩家！從而完成任務！");
                break;
            case "juanXian":
                GameObject buLuo2 = Instantiate(Resources.Load<GameObject>("dialog/buluo"));
                buLuo2.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
                AppGlobal.UM.messageRect.showMessage("加入部落后,選擇【建設】，即可進入建設面板進行建設！從而完成任務！");
                break;
            case "blBoss":
                GameObject buLuo3 = Instantiate(Resources.Load<GameObject>("dialog/buluo"));
                buLuo3.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
                AppGlobal.UM.messageRect.showMessage("加入部落后,選擇【部落BOSS】，挑戰后！即可完成任務！");
                break;
            case "SmallGame":
                AppGlobal.UM.messageRect.showMessage("每個冒險地圖都有一款特別遊戲的小遊戲，去試一試吧！");
                break;
            case "yanJiu":
                GameObject xibao1 = Instantiate(Resources.Load<GameObject>("dialog/xiBaoResearch"));
                xibao1.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
                break;
            default:
                break;
        }
    }
    void refreshEffect(int haveLv, int maxLv)
    {
        // Both values are clamped to five boxes. With haveLv 2 and maxLv 3, the effect goes on box
        // 2, the next one to claim; with haveLv 5 it is always hidden.
        if (maxLv >= 5) maxLv = 5;
        if (haveLv >= 5) haveLv = 5;
        if (maxLv > haveLv)
        {
            canGetEffect.gameObject.SetActive(true);
            canGetEffect.SetParent(boxList[haveLv], false);
        }
        else
        {
            canGetEffect.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 打开宝箱
    /// </summary>
    /// <param name="num"></param>
    public void openBox(int num)
    {
        boxRewardShowPanel.SetActive(true);
        // When boxDataList is empty, the panel opens without filling its contents or rebinding the
        // claim button.
        if (boxDataList.Count > 0)
        {
            // The title shows the box's point threshold: box 0 shows 30 and box 4 shows 150.
            rewardText.text = ((num + 1) * 30) + "活躍度寶箱獎勵";
            JsonData wps = boxDataList[num];
            // Each entry of a box's object has an item id as its key and an amount as its value;
            // LitJson's JsonData exposes object members through IDictionary.
            IDictionary rewards = wps as IDictionary;
            foreach (object key in rewards.Keys)
            {
                // wpid is declared inside the loop, so each item's click listener opens its own
                // item.
                string wpid = key.ToString();
                string amt = rewards[key].ToString();
                Button wpItem_clone = Instantiate(wpItem);
                wpItem_clone.transform.SetParent(rewardParent, false);
                wpItem_clone.GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(wpid, false);
                wpItem_clone.transform.Find("Num").GetComponent<Text>().text = amt;
                wpItem_clone.onClick.AddListener(() => { AppGlobal.UM.zhuangBeiDes.openZbInfo(wpid); });
            }
            // Clearing the old listeners ensures the claim button acts only for the box opened
            // most recently.
            getRewardBt.onClick.RemoveAllListeners();
            getRewardBt.onClick.AddListener(() => { GetBoxReward(num); });
        }
    }
    void GetBoxReward(int BoxNum)
    {
        // With maxBoxNum 3 and usLvNum 1, boxes 3 and 4 lack points, box 1 is claimed, box 0 is
        // already taken, and box 2 waits on box 1. Every branch closes the preview.
        if (BoxNum > maxBoxNum - 1)
        {
            AppGlobal.UM.messageRect.showMessage("對不起，你的活躍度不足，趕緊去完成任務吧！");
            CloseBox();
        }
        else if (BoxNum <= maxBoxNum - 1 && BoxNum == usLvNum)
        {
            // The request carries no box index, so only the box whose index equals usLvNum is
            // sent.
            getHuoYueJl();
            CloseBox();
        }
        else if (BoxNum <= usLvNum - 1)
        {
            AppGlobal.UM.messageRect.showMessage("對不起，你已領取該寶箱物品，不能重復領取");
            CloseBox();
        }
        else if (BoxNum <= maxBoxNum - 1 && BoxNum > usLvNum)
        {
            AppGlobal.UM.messageRect.showMessage("你前面的寶箱還沒領取呢，快去領取吧！");
            CloseBox();
        }
    }
    /// <summary>
    /// 关闭宝箱
    /// </summary>
    public void CloseBox()
    {
        // Clearing the preview items lets the next openBox start from an empty list.
        for (int i = 0; i < rewardParent.childCount; i++)
        {
            Destroy(rewardParent.GetChild(i).gameObject);
        }
        AppGlobal.UM.closeGmScritp.closeGM(boxRewardShowPanel);
    }
    /// <summary>
    /// 领取活跃度宝箱
    /// </summary>
    public void getHuoYueJl()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil http1 = new HttpUtil();
        WWWForm formData1 = new WWWForm();
        http1.resultHandler += getHuoYueBaoXiang_resultHandler;
        http1.post(AppGlobal.SERVER_IP + ServerAction.getHuoYueBaoXiang, formData1);
    }
    void getHuoYueBaoXiang_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // The server's usLv replaces usLvNum. maxBoxNum is kept because claiming a box does not
        // change the points.
        AppGlobal.UM.wuPinJLDig.showWuPin(jd["wps"]);
        int usLv = int.Parse(jd["usLv"].ToString());
        usLvNum = usLv;
        for (int i = 0; i < usLv; i++)
        {
            baoXiangs[i].image.overrideSprite = opendedImgs[i];
        }
        refreshEffect(usLv, maxBoxNum);
    }
    public void ShowRewardTipsPanel()
    {
        rewardNum.text = ChackRewardNum().ToString();
        if (ChackRewardNum() <= 0)
        {
            rewardNum.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            rewardNum.transform.parent.gameObject.SetActive(true);
        }
        // The list is rebuilt on every call, and each of the seven checks below mirrors
        // ChackRewardNum, so the badge count matches the number of rows.
        for (int i = 0; i < TipsList.childCount; i++)
        {
            Destroy(TipsList.GetChild(i).gameObject);
        }
        if (JHJsonUtils.optionInt(HGM.getRedPointData, "cJResult") > 0)
        {
            Transform item1 = Instantiate(getRewardItem).transform;
            item1.transform.SetParent(TipsList, false);
            item1.Find("Place").GetComponent<Text>().text = "可領取成就獎勵";
            item1.Find("ReceiveBt").GetComponent<Button>().onClick.AddListener(() =>
            {
                CloseHuoYue();
                AppGlobal.UM.showGmScritp.showGM(window.Find("dialog/chengJiu").gameObject);
                RefreshReward("cJResult");
            });
        }
        // hDResult is a collection and counts as pending when it has any entries, unlike the
        // integer flags.
        if (JHJsonUtils.optionJson(HGM.getRedPointData, "hDResult") != null && HGM.getRedPointData["hDResult"].Count > 0)
        {
            Transform item2 = Instantiate(getRewardItem).transform;
            item2.transform.SetParent(TipsList, false);
            item2.Find("Place").GetComponent<Text>().text = "可領取福利活動獎勵";
            item2.Find("ReceiveBt").GetComponent<Button>().onClick.AddListener(() =>
            {
                CloseHuoYue();
                GameObject.Find("Window/ScenceWinowMain/fuLi").GetComponent<ShowFuli>().showFuliPanel(0);
            });
        }
        if (JHJsonUtils.optionInt(HGM.getRedPointData, "lDResult") > 0)
        {
            Transform item3 = Instantiate(getRewardItem).transform;
            item3.transform.SetParent(TipsList, false);
            item3.Find("Place").GetComponent<Text>().text = "可領取領地獎勵";
            item3.Find("ReceiveBt").GetComponent<Button>().onClick.AddListener(() =>
            {
                CloseHuoYue();
                riChangPanel.GetComponent<RiChang>().openLingDi(lingDiGm);
                RefreshReward("lDResult");
            });
        }
        if (JHJsonUtils.optionInt(HGM.getRedPointData, "hSResult") > 0)
        {
            Transform item4 = Instantiate(getRewardItem).transform;
            item4.transform.SetParent(TipsList, false);
            item4.Find("Place").GetComponent<Text>().text = "可領取護送財寶獎勵";
            item4.Find("ReceiveBt").GetComponent<Button>().onClick.AddListener(() =>
            {
                CloseHuoYue();
                riChangPanel.GetComponent<RiChang>().openHuSongCaiBao(huSongGm);
                RefreshReward("hSResult");
            });
        }
        if (JHJsonUtils.optionInt(HGM.getRedPointData, "xLResult") > 0)
        {
            Transform item5 = Instantiate(getRewardItem).transform;
            item5.transform.SetParent(TipsList, false);
            item5.Find("Place").GetComponent<Text>().text = "可領取新訓練寵物";
            item5.Find("ReceiveBt").GetComponent<Button>().onClick.AddListener(() =>
            {
                CloseHuoYue();
                AppGlobal.UM.setParent(GameObject.Find("Window/dialog").transform);
                AppGlobal.UM.instenceGm("dialog/jiaoPei");
                RefreshReward("xLResult");
            });
        }
        // The extraction reward is listed only when the displayed player level parses to 17 or
        // more.
        if (JHJsonUtils.optionInt(HGM.getRedPointData, "jYResult") > 0 && int.Parse(AppGlobal.UM.level.text) >= 17)
        {
            Transform item6 = Instantiate(getRewardItem).transform;
            item6.transform.SetParent(TipsList, false);
            item6.Find("Place").GetComponent<Text>().text = "可免費進行提取";
            item6.Find("ReceiveBt").GetComponent<Button>().onClick.AddListener(() =>
            {
                CloseHuoYue();
                AppGlobal.UM.setParent(GameObject.Find("Window/dialog").transform);
                AppGlobal.UM.instenceGm("dialog/jiYinTiQu");
                AppGlobal.UM.DestoryTipsHas(GameObject.Find("Window").transform.Find("ScenceWinowMain/itemScroll/tiqu").transform);
                RefreshReward("jYResult");
            });
        }
        if (JHJsonUtils.optionInt(HGM.getRedPointData, "blgzResult") > 0)
        {
            Transform item7 = Instantiate(getRewardItem).transform;
            item7.transform.SetParent(TipsList, false);
            item7.Find("Place").GetComponent<Text>().text = "可領取部落工資";
            // This row does not call RefreshReward, so its flag keeps its value until HGM next
            // updates it.
            item7.Find("ReceiveBt").GetComponent<Button>().onClick.AddListener(() =>
            {
                CloseHuoYue();
                AppGlobal.UM.setParent(GameObject.Find("Window/dialog").transform);
                AppGlobal.UM.instenceGm("dialog/buluo");
                AppGlobal.UM.DestoryTipsHas(GameObject.Find("Window").transform.Find("ScenceWinowMain/itemScroll/buluo").transform);
            });
        }
        AppGlobal.UM.showGmScritp.showGM(rewardTipsPanel);
    }
    void RefreshReward(string dataStr)
    {
        // Random.Range with ints excludes the upper bound, so rdNum is between 15 and 29.
        int rdNum = UnityEngine.Random.Range(15, 30);
        // The source is zeroed locally at once, and the coroutine held in HGM.cortine is stopped
        // before a new getRedPointMsg run starts.
        HGM.setRedPointData(dataStr, "0");
        HGM.StopCoroutine(HGM.cortine);
        HGM.StartCoroutine(HGM.getRedPointMsg(rdNum));
        AppGlobal.UM.DestoryTipsHas(GameObject.Find("Window/NamalTools/Tools/huoyue").transform);
    }
    void checkGuaJiLocal()
    {
        if (GuaJiRedOn)
        {
            return;
        }
        int hour = System.DateTime.Now.Hour;
        int minute = System.DateTime.Now.Minute;
        Debug.Log("現在時間：" + hour + "時" + minute + "分");
        Debug.Log("上次領取時間：" + oldGetGuaJiRewardTime[0] + "時" + oldGetGuaJiRewardTime[1] + "分");
        // The dot lights when the current hour differs from the stored hour and the stored minute
        // is below the current one: stored 9:20 lights at 10:35 but not at 10:10.
        if (oldGetGuaJiRewardTime[0] != hour && oldGetGuaJiRewardTime[1] < minute)
        {
            guaJiTipImage.SetActive(true);
            GuaJiRedOn = true;
        }
    }
    void CheckGuaJi()
    {
        HttpUtil http1 = new HttpUtil();
        WWWForm formData1 = new WWWForm();
        http1.resultHandler += hu_guaJiresultHandler;
        http1.post(AppGlobal.SERVER_IP + ServerAction.getGuaJiData, formData1);
    }
    void hu_guaJiresultHandler(WWW www, JsonData jd)
    {
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        else
        {
            // m is the minute count from the server; above 60 the dot lights immediately.
            if (int.Parse(jd["m"].ToString()) > 60)
            {
                guaJiTipImage.SetActive(true);
                GuaJiRedOn = true;
                return;
            }
            else
            {
                int m = int.Parse(jd["m"].ToString());
                int hour = System.DateTime.Now.Hour;
                int minute = System.DateTime.Now.Minute;
                // The last claim time is the current time minus m, borrowing an hour when needed:
                // at 10:05 with m 20, that gives 9:45.
                if ((minute - m) < 0)
                {
                    hour = hour - 1;
                    minute = 60 - (m - minute);
                }
                else
                {
                    minute = minute - m;
                }
                Debug.Log("上次領取時間：" + hour + "時" + minute + "分");
                oldGetGuaJiRewardTime[0] = hour;
                oldGetGuaJiRewardTime[1] = minute;
                guaJiTipImage.SetActive(false);
                GuaJiRedOn = false;
                return;
            }
        }
    }
    /// <summary>
    /// 关闭活动奖励领取弹窗
    /// </summary>
    void CloseHuoYue()
    {
        for (int i = 0; i < TipsList.childCount; i++)
        {
            Destroy(TipsList.GetChild(i).gameObject);
        }
        // The tips panel closes without animation, then the activity panel itself closes with
        // animation.
        AppGlobal.UM.closeGmScritp.closeGmNotAnim(rewardTipsPanel);
        AppGlobal.UM.closeGmScritp.closeGM(gameObject);
    }
    /// <summary>
    /// 查看可领的奖励数量
    /// </summary>
    /// <returns></returns>
    int ChackRewardNum()
    {
        // Each of the seven reward sources adds at most one, so the result ranges from 0 to 7.
        int RewardNum = 0;
        if (JHJsonUtils.optionInt(HGM.getRedPointData, "cJResult") > 0)
        {
            RewardNum += 1;
        }
        if (JHJsonUtils.optionJson(HGM.getRedPointData, "hDResult") != null && HGM.getRedPointData["hDResult"].Count > 0)
        {
            RewardNum += 1;
        }
        if (JHJsonUtils.optionInt(HGM.getRedPointData, "lDResult") > 0)
        {
            RewardNum += 1;
        }
        if (JHJsonUtils.optionInt(HGM.getRedPointData, "hSResult") > 0)
        {
            RewardNum += 1;
        }
        if (JHJsonUtils.optionInt(HGM.getRedPointData, "xLResult") > 0)
        {
            RewardNum += 1;
        }
        if (JHJsonUtils.optionInt(HGM.getRedPointData, "jYResult") > 0 && int.Parse(AppGlobal.UM.level.text) >= 17)
        {
            RewardNum += 1;
        }
        if (JHJsonUtils.optionInt(HGM.getRedPointData, "blgzResult") > 0)
        {
            RewardNum += 1;
        }
        return RewardNum;
    }
}
