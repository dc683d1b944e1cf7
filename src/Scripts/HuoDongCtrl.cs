/*
 * Builds an activity panel. On Start it fetches the activity list, creates one left-side button
 * per open entry, and opens the right-hand page for a type id. Every page switch goes through
 * doClick: it hides the pages under rightMask, clears list containers where the page has one,
 * posts a request, and binds a result handler that instantiates row prefabs and wires claim
 * buttons. A claim posts an encrypted id through HttpUtil; on state "1" the button is greyed, its
 * listeners are removed and the returned items are shown. The wish and timed-capture pages keep
 * shared state in fields that a coroutine and a repeating invoke read, so their result handlers
 * must run before those timers start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using LitJson;

public class HuoDongCtrl : MonoBehaviour {
    public Button panelColseButton;

    /// <summary>
    /// Container of the left-side activity buttons. updateContent reads its child order and first
    /// child, and ReshLeftBtImage tints every child, so it should hold only those buttons.
    /// </summary>
    public Transform leftParent;
    /// <summary>
    /// Parent of the right-hand pages. HideRightPanels deactivates each direct child, and
    /// getWishResult reparents the wish page here so it is hidden along with the others.
    /// </summary>
    public Transform rightMask;

    /// <summary>
    /// Right-hand page roots, one per type id handled in getRightInfoMessageByAcName. The handlers
    /// find their parts by relative child paths such as scrollRect/content, GameObject/content or
    /// Explain/shuom, so renaming those children breaks the lookups.
    /// </summary>
    public Transform rightLunchUI;
    public Transform rightChargeUI;
    public Transform xianShiChonZhiUI;
    public Transform rightExchangeUI;
    public Transform rightWishUI;
    public Transform aggUI;
    public Transform huiShouUI;
    public Transform danBiUI;
    public Transform LJXHUI;
    public Transform SWLUI;
    public Transform MXUI;
    public Transform XSBZUI;
    public Transform duiHuanPanel;

    private AssetManager aManager;

    /// <summary>
    /// Row prefabs instantiated by the handlers. Most must contain children named 1 to 5 with
    /// Image/num inside, a czbg/Text label and a Button. hd_SWLItem uses qmjl and jzjl groups of
    /// two slots instead, and hd_DuiHuanItem uses TargetBg/targetIcon and DemandObject.
    /// </summary>
    public GameObject hd_leftButton;
    public GameObject hd_rightChargeItem;
    public GameObject hd_DanBiCZItem;
    public GameObject hd_LJXHItem;
    public GameObject hd_SWLItem;
    public GameObject hd_MXItem;
    public GameObject hd_DuiHuanItem;

    /// <summary>
    /// Chooses the first page. 0 opens the first open activity. Any other value is passed to
    /// doClick as a type id, and huoDongNum - 1 is used as the position in the server list whose
    /// button is highlighted.
    /// </summary>
    public int huoDongNum;

    /// <summary>
    /// Type ids of the open activities in server order. Only element 0 is read, when huoDongNum is
    /// 0. Nothing shown clears this list, so ids from every updateContent call stay in it.
    /// </summary>
    private List<string> huoDongIds = new List<string>();

    /// <summary>
    /// Assigned from outside and hidden in the Inspector. Its CZJM object is activated to send the
    /// player to the recharge screen, and its goldSp sprite marks gold-priced exchange slots.
    /// </summary>
    [HideInInspector]public ShowFuli showFuli;

    /// <summary>
    /// Wish-page widgets cached by getWishResult and reused by DoWish, getWishPrizeResult and
    /// showTime. They stay null until the wish page has loaded once.
    /// </summary>
    private Image wishImage1;
    private Image wishImage2;
    /// <summary>
    /// True when a new wish can be made for free. The wish button listener reads it at click time
    /// to choose between a new wish and a paid refresh.
    /// </summary>
    private bool isLingQu;
    private Text WishButtonText;
    private Text leftTimeText;
    private Text diamondNumText;
    /// <summary>
    /// Wish countdown in whole minutes. showTime decrements it once every 60 seconds, and DoWish
    /// and getWishResult reset it from the server.
    /// </summary>
    private int minute;
    /// <summary>
    /// Capture-page texts assigned by getXSBZResult. updateTime writes nothing until XSBZShowTxt2
    /// has been set.
    /// </summary>
    private Text XSBZShowTxt;
    private Text XSBZShowTxt2;
    /// <summary>
    /// Start and end of the daily capture window as fractional hours, where 12.5 means 12:30.
    /// updateTime compares them in seconds as st1 * 3600 and end1 * 3600.
    /// </summary>
    private float st1;
    private float end1;
    private static Dictionary<string, int> aar;

    void Start()
    {
        // Cached before the request. initPanel builds the panel only when this is non-null.
        aManager = AssetManager.instance;
        // The request runs in a coroutine so it can wait 0.1 seconds after Start before posting.
        StartCoroutine(getActivity());
    }

    void show(JsonData jd)
    {
        // Building is handed to a coroutine that yields once before calling updateContent.
        StartCoroutine(initPanel(jd));
    }

    IEnumerator getActivity()
    {
        yield return new WaitForSeconds(0.1f);
        HttpUtil activityMsg = new HttpUtil();
        // The handler is attached before post, so the reply reaches activityMsg_resultHandler.
        activityMsg.resultHandler += new HttpUtil.ResultEvent(activityMsg_resultHandler);
        WWWForm wf = new WWWForm();
        AppGlobal.UM.loding.showLoding();
        activityMsg.post(AppGlobal.SERVER_IP + ServerAction.getActivity, wf);
    }

    void activityMsg_resultHandler(WWW www, JsonData jd)
    {
        // Checks run in order: transport error, then a null body, then the server's state field.
        // Only state "1" builds the panel; any other state shows the server's msg text.
        if(www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() == "1")
        {
            show(jd);

        }
        else
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        }
    }

    IEnumerator initPanel(JsonData jd)
    {
        // WaitForSeconds(0) still suspends the coroutine, so updateContent runs on a later frame
        // than the reply.
        yield return new WaitForSeconds(0);
        // Nothing is built if the AssetManager instance was not available when Start ran.
        if (aManager != null)
        {
            updateContent(jd);
        }
    }

    public void ExitPanel()
    {
        // Empties the hDResult list in the shared red-point data held by Window/dialog/getMsg,
        // then destroys the panel. When the panel is built again, no red marker matches any
        // activity id.
        JsonData jd = JHJsonUtils.optionJson(GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().getRedPointData, "hDResult");
        if (jd != null)
        {
            jd.Clear();
            GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().getRedPointData["hDResult"] = jd;
        }

        AppGlobal.UM.destroyGm(this.gameObject);
    }
    /// <summary>
    /// Rebuilds the left list from jd["data"]. Each entry with isOpen "1" gets a button labelled
    /// with its huodong text and an icon from Resources Fuli/&lt;type&gt;; a click opens that
    /// type's page and highlights the button. It then opens the initial page chosen by huoDongNum,
    /// and during the guide step it forces page "1".
    /// </summary>
    void updateContent(JsonData jd)
    {
        // Destroy takes effect only at the end of the frame, so the old buttons are still children
        // of leftParent while the new ones are added in this call.
        deleLeftPanels();
        JsonData data = jd["data"];
        JsonData hDResultJd = JHJsonUtils.optionJson(GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().getRedPointData, "hDResult");
        for(int i = 0;i < data.Count; i++)
        {
            JsonData dataIt = data[i];
            string itName = dataIt["huodong"].ToString();
            string isOpen = dataIt["isOpen"].ToString();
            // The type field is the activity id. It selects the page in doClick, names the icon
            // resource and is compared with the red-point keys.
            string id = dataIt["type"].ToString();

            if (isOpen.Equals("1"))
            {
                GameObject leftButtonIt = Instantiate(hd_leftButton);
                leftButtonIt.transform.SetParent(leftParent, false);
                Text leftButtonText = leftButtonIt.transform.Find("Text").GetComponent<Text>();
                leftButtonText.text = itName;
                Image img = leftButtonIt.transform.Find("Image").GetComponent<Image>();
                // Resources.Load looks for a sprite named after the type id under Fuli.
                img.overrideSprite = Resources.Load<Sprite>("Fuli/" + id);

                Button btn = leftButtonIt.GetComponent<Button>();
                // id, btn and tempName are declared inside the loop body, so each listener keeps
                // its own entry's values instead of the last iteration's.
                string tempName = itName;
                huoDongIds.Add(id);
                btn.onClick.AddListener(() =>
                {
                    doClick(id);
                    ReshLeftBtImage(btn);
                    print("ItName="+tempName);
                });
                // i counts every server entry, closed ones included. With entries [closed, open,
                // open] and huoDongNum 3, i == 2 matches and the third entry's button is tinted.
                if(huoDongNum!=0 && huoDongNum - 1 == i)
                {
                    ReshLeftBtImage(btn);
                }

                if (hDResultJd != null)
                {
                    // Every hDResult entry whose key equals this type id adds a red marker and a
                    // listener that removes it on click. Repeated keys add more than one marker
                    // and listener.
                    for (int m = 0; m < hDResultJd.Count; m++)
                    {
                        if (JHJsonUtils.optionString(hDResultJd[m], "key") == id)
                        {
                            // The marker is placed at a fixed local offset of (105, -27) and
                            // scaled to 0.9 on the button.
                            AppGlobal.UM.ShowTipsHas(leftButtonIt.transform, new Vector3(105, -27.0f, 0), new Vector3(0.9f, 0.9f, 1));
                            btn.onClick.AddListener(() =>
                            {
                                AppGlobal.UM.DestoryTipsHas(btn.transform);
                            });
                        }
                        else
                        {
                        }
                    }
                }

            }
        }
        // With huoDongNum 0, the first open activity's page is opened and leftParent's first child
        // is highlighted. At least one open entry is needed, because huoDongIds[0] is read.
        if (huoDongNum == 0)
        {
            doClick(huoDongIds[huoDongNum]);
            ReshLeftBtImage(leftParent.GetChild(0).GetComponent<Button>());
        }
        else
        {
            // The number is passed as the type string. For example, huoDongNum 6 opens the case
            // "6" page.
            doClick(huoDongNum.ToString());
        }
        // Guide step (adventure level 22 with newToEat set): page "1" is requested after the
        // initial page. Its left button is found by comparing each label with a fixed text, not by
        // id, so changing that label stops the highlight.
        if(AppGlobal.UM.maoxianLevel == 22 && AppGlobal.UM.newPlayerGuide.newToEat)
        {
            doClick("1");
            AppGlobal.UM.newPlayerGuide.TalkInFistFuLi();
            for (int i = 0; i < leftParent.childCount; i++)
            {
                if (leftParent.GetChild(i).Find("Text").GetComponent<Text>().text == "免費大餐")
                {
                    ReshLeftBtImage(leftParent.GetChild(i).GetComponent<Button>());
                }
                else
                {

                }
            }
        }
    }
    /// <summary>
    /// Sets every left button's Image to white, then tints the given button to 173/255 (about 0.68)
    /// grey to mark it selected. A null button only clears the selection.
    /// </summary>
    void ReshLeftBtImage(Button bt)
    {
        for (int i = 0; i < leftParent.childCount; i++)
        {
            leftParent.GetChild(i).GetComponent<Image>().color = new Color(1, 1, 1, 1);
        }
        if (bt != null)
        {
            bt.image.color = new Color(173f / 255f, 173f / 255f, 173f / 255f, 1);
        }
    }

    /// <summary>
    /// Public entry point for switching pages; the type id arrives as a string, such as "3".
    /// </summary>
    public void doClick(string hdId)
    {
        getRightInfoMessageByAcName(hdId);
    }

    /// <summary>
    /// Shows the loading overlay and hides all pages under rightMask. For a known id it clears that
    /// page's rows, binds the page's handler, posts to its endpoint and activates the page. Cases
    /// 5, 11 and 12 send no request and close the overlay at once; 11 and 12 open separate sign-in
    /// dialogs under Window/dialog instead of a right page.
    /// </summary>
    void getRightInfoMessageByAcName(string hdId)
    {
        WWWForm wf = new WWWForm();
        AppGlobal.UM.loding.showLoding();
        HttpUtil hdHu = new HttpUtil();
        HideRightPanels();
        switch (hdId)
        {
            /* 每日充值 */
            case "3":
                Transform rightChargContent3 = rightChargeUI.Find("scrollRect/content");
                // Old rows are destroyed before posting, so the handler's new rows are not mixed
                // with a previous load of this page.
                foreach (Transform child in rightChargContent3)
                {
                    Destroy(child.gameObject);
                }
                hdHu.resultHandler += new HttpUtil.ResultEvent(TotalChargeRightInfoResult);
                hdHu.post(AppGlobal.SERVER_IP + ServerAction.getLJCZActivity, wf);
                // The page becomes visible at once, before the reply. Its rows appear when
                // TotalChargeRightInfoResult runs.
                rightChargeUI.gameObject.SetActive(true);
                break;

            /* 食物兑换 */
            case ("4"):
                hdHu.resultHandler += new HttpUtil.ResultEvent(ExchangInTimeRightInfoResult);
                hdHu.post(AppGlobal.SERVER_IP + ServerAction.getExchangeActivity, wf);
                rightExchangeUI.gameObject.SetActive(true);
                break;

            /* 免费大餐 */
            case ("1"):
                hdHu.resultHandler += new HttpUtil.ResultEvent(getFreeLunchResult);
                hdHu.post(AppGlobal.SERVER_IP + ServerAction.getLunchInfoUrl, wf);
                rightLunchUI.gameObject.SetActive(true);
                break;

            /* 怪物回收 */
            case ("15"):
                hdHu.resultHandler += new HttpUtil.ResultEvent(MonsterHuiShouResult);
                hdHu.post(AppGlobal.SERVER_IP + ServerAction.getMonsterHuiShou, wf);
                // The page is shown now; initHuiShouData fills its texts when MonsterHuiShouResult
                // receives the reply.
                huiShouUI.gameObject.SetActive(true);
                break;
            /* 许愿 */
            case ("2"):
                hdHu.resultHandler += new HttpUtil.ResultEvent(getWishResult);
                hdHu.post(AppGlobal.SERVER_IP + ServerAction.getWishInfoUrl, wf);
                rightWishUI.gameObject.SetActive(true);
                break;
            case ("5"):
                // Only shows the page and closes the overlay; this case posts nothing.
                aggUI.gameObject.SetActive(true);
                AppGlobal.UM.loding.closeLoding();
                break;
            //单笔充值
            case ("6"):

                Transform rightChargContent1 = danBiUI.Find("GameObject/content");
                foreach (Transform child in rightChargContent1)
                {
                    Destroy(child.gameObject);
                }
                hdHu.resultHandler += new HttpUtil.ResultEvent(getDanBiResult);
                hdHu.post(AppGlobal.SERVER_IP + ServerAction.getDailyCZ, wf);
                danBiUI.gameObject.SetActive(true);
                break;
            //累计消耗
            case ("7"):

                Transform rightChargContent2 = LJXHUI.Find("GameObject/content");
                foreach (Transform child in rightChargContent2)
                {
                    Destroy(child.gameObject);
                }
                hdHu.resultHandler += new HttpUtil.ResultEvent(getLJXHResult);
                hdHu.post(AppGlobal.SERVER_IP + ServerAction.getHdXhzs, wf);
                LJXHUI.gameObject.SetActive(true);
                break;
            //食物链
            case ("8"):
                Transform rightChargContent4 = SWLUI.Find("GameObject/content");
                foreach (Transform child in rightChargContent4)
                {
                    Destroy(child.gameObject);
                }
                hdHu.resultHandler += new HttpUtil.ResultEvent(getSWLResult);
                hdHu.post(AppGlobal.SERVER_IP + ServerAction.getSWL, wf);
                SWLUI.gameObject.SetActive(true);
                break;
            //冒险度奖励
            case ("9"):
                Transform rightChargContent5 = MXUI.Find("GameObject/content");
                foreach (Transform child in rightChargContent5)
                {
                    Destroy(child.gameObject);
                }
                hdHu.resultHandler += new HttpUtil.ResultEvent(getMXResult);
                hdHu.post(AppGlobal.SERVER_IP + ServerAction.getMx, wf);
                MXUI.gameObject.SetActive(true);
                break;
            //限时捕捉
            case ("10"):
                hdHu.resultHandler += new HttpUtil.ResultEvent(getXSBZResult);
                hdHu.post(AppGlobal.SERVER_IP + ServerAction.getXSBZ, wf);
                XSBZUI.gameObject.SetActive(true);
                break;
            //签到系统
            case ("11"):
                AppGlobal.UM.loding.closeLoding();
                // Loaded from Resources and opened with openSign(false) under the dialog root. It
                // is not parented to rightMask, so HideRightPanels does not hide it.
                SignSystem SignSystemIt = Instantiate(Resources.Load<SignSystem>("dialog/SignSystem"));
                SignSystemIt.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
                SignSystemIt.openSign(false);
                break;
            //开服签到
            case ("12"):
                AppGlobal.UM.loding.closeLoding();
                KaiFuSignSys KFSignSystemIt = Instantiate(Resources.Load<KaiFuSignSys>("dialog/KaiFuSignSystem"));
                KFSignSystemIt.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
                KFSignSystemIt.openSign(false);
                break;

            /* 装备兑换 */
            case ("13"):
                Transform ObjContent = duiHuanPanel.Find("GameObject/content");
                foreach (Transform child in ObjContent)
                {
                    Destroy(child.gameObject);
                }
                hdHu.resultHandler += new HttpUtil.ResultEvent(getDuiHuanResult);
                hdHu.post(AppGlobal.SERVER_IP + ServerAction.getBzdhInfo, wf);
                // refreshBZUI also destroys this container's children before rebuilding, so the
                // clearing runs both before the request and after it.
                duiHuanPanel.gameObject.SetActive(true);
                break;

            /* 限时充值 */
            case ("14"):
                Transform rightChargContent7 = xianShiChonZhiUI.Find("scrollRect/content");
                foreach (Transform child in rightChargContent7)
                {
                    Destroy(child.gameObject);
                }
                hdHu.resultHandler += new HttpUtil.ResultEvent(xianShiChongZhiResult);
                hdHu.post(AppGlobal.SERVER_IP + ServerAction.getXianShiChongZhi, wf);
                xianShiChonZhiUI.gameObject.SetActive(true);
                break;
        }
    }

    public void reXiTongHuiShou()
    {
        // Asks the player to confirm before the paid refresh. Only the confirm button runs
        // reXiTongHuiShou2; the cancel action is null.
        AppGlobal.UM.dialogisOK.openDialog("刷新需要10鑽石!", "刷新", "取消", reXiTongHuiShou2, null);
    }

    void reXiTongHuiShou2()
    {
        WWWForm wf = new WWWForm();
        AppGlobal.UM.loding.showLoding();
        HttpUtil reMonsterHuiShouHp = new HttpUtil();
        // The refresh reply goes to the same MonsterHuiShouResult handler as the first load.
        // initHuiShouData tells them apart by jd["type"].
        reMonsterHuiShouHp.resultHandler += new HttpUtil.ResultEvent(MonsterHuiShouResult);
        reMonsterHuiShouHp.post(AppGlobal.SERVER_IP + ServerAction.reMonsterHuiShou, wf);
    }

    public void lqHuiShou()
    {
        // Opens a creature picker. Its callback closes the picker and posts the chosen id as
        // usMid, encrypted with AppGlobal.MMKey. The trailing "-1" is passed straight through to
        // showComSelectUI.
        CoMonSelectUI comSelectUI = Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        comSelectUI.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
        comSelectUI.showComSelectUI((usMid) =>
        {
            comSelectUI.close();
            WWWForm wf = new WWWForm();
            AppGlobal.UM.loding.showLoding();
            HttpUtil receiveMonsterHuiShouHp = new HttpUtil();
            wf.AddField("usMid", JHCodeUtil.Encrypt(usMid, AppGlobal.MMKey));
            receiveMonsterHuiShouHp.resultHandler += new HttpUtil.ResultEvent(receiveMonsterHuiShou_resultHandler);
            receiveMonsterHuiShouHp.post(AppGlobal.SERVER_IP + ServerAction.receiveMonsterHuiShou, wf);
        }, null, "選擇提交的生物", "-1");
    }

    /// <summary>
    /// On success it shows the message, plays a sound, removes the submitted creature jd["rmMid"]
    /// from the local userMonsters cache and redraws the page from the same reply.
    /// </summary>
    void receiveMonsterHuiShou_resultHandler(WWW www, JsonData jd)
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
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_ding, false);
        // Keeps the local creature cache in step with the server, so pickers opened later no
        // longer offer the submitted creature.
        UserInfoJH.userMonsters.Remove(jd["rmMid"].ToString());

        initHuiShouData(jd);

    }
    void MonsterHuiShouResult(WWW www, JsonData jd)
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

        initHuiShouData(jd);

    }

    /// <summary>
    /// Fills the page from a reply. Type "2" marks a refresh reply: the diamond balance is updated
    /// and the remaining-time text is left as it was. Any other type recomputes that text from
    /// timeData.lastTime.
    /// </summary>
    void initHuiShouData(JsonData jd)
    {
        JsonData data = jd["data"];
        if (jd["type"].ToString() == "2")
        {
            AppGlobal.UM.zuanShi.text = jd["zuanshi"].ToString();
        }
        else
        {
            Text hdTime = huiShouUI.transform.Find("hdTime").GetComponent<Text>();
            // Remaining time is lastTime minus the device's local clock. Spans of 365 days or more
            // show the long-term text instead of days, hours and minutes.
            TimeSpan _time = DateTime.Parse(jd["timeData"]["lastTime"].ToString()) - DateTime.Now;
            if (_time.Days < 365)
            {
                hdTime.text = "活動還剩:" + _time.Days + "天" + _time.Hours + "小時" + _time.Minutes + "分鐘";
            }
            else
            {
                hdTime.text = "活動長期有效";
            }
        }

        Image headImage = huiShouUI.transform.Find("headBj/headImage").GetComponent<Image>();

        // The head image shows the model sprite for data["mid"] and is resized to that sprite's
        // native size.
        headImage.overrideSprite = JhUtils.getMonseterModel(data["mid"].ToString());
        headImage.SetNativeSize();

        huiShouUI.transform.Find("shengyu").GetComponent<Text>().text = "今日剩余:" + data["syCt"];

        string jl = "魔票";
        // jl has the form prefix&amount. Prefix z selects the diamond label and anything else
        // keeps the default currency label; for example "z&50" shows the diamond label followed by
        // 50.
        if (data["jl"].ToString().Split('&')[0] == "z")
        {
            jl = "鑽石";
        }
        huiShouUI.transform.Find("needBg/jlTxt").GetComponent<Text>().text = "獎勵:" + jl + data["jl"].ToString().Split('&')[1];

        string skName = string.Empty;
        string[] skArr = data["skills"].ToString().Split('|');
        // skills is split on '|' and element 0 is skipped, so "|a|b" lists the names of a and b.
        // Every later element must be a key of UserInfoJH.Skills, because the indexer is used
        // directly.
        for (int i = 1; i < skArr.Length; i++)
        {
            skName += "【" + UserInfoJH.Skills[skArr[i]].name + "】";
        }



        string isBy = "否";

        // The marker is hidden first and shown again only for isby "1", so a marker from an
        // earlier load does not stay visible.
        huiShouUI.transform.Find("headBj/by").gameObject.SetActive(false);
        if (data["isby"].ToString() == "1")
        {
            isBy = "<color=red>是</color>";
            huiShouUI.transform.Find("headBj/by").gameObject.SetActive(true);
        }

        // The requirement text combines the creature type, the listed skill names, the marker
        // answer and the minimum level, using rich-text colour tags.
        huiShouUI.transform.Find("needBg/need").GetComponent<Text>().text = "需求:\n類型：<color=yellow>" + data["mName"] + "</color>\n技能：<color=yellow>" + skName + "</color>\n是否為異形："+isBy+"\n等級大于：" + data["lv"];


    }

    /// <summary>
    /// Builds one row per sumChongZhiData entry, comparing the recharge total rechargeRMB with each
    /// entry's tagetRmb. Reached and unclaimed rows can be claimed through getXianShiChongZhiLQ.
    /// Reached and claimed rows are greyed and kept at the bottom. Unreached rows send the player
    /// to the recharge screen.
    /// </summary>
    void xianShiChongZhiResult(WWW www, JsonData jd)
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

         Transform topParent = xianShiChonZhiUI.Find("scrollRect/content");

        // Parsed with the invariant culture, so a decimal point reads the same on every device
        // locale. The header shows it with no decimals through {0:F0}.
        float totalRechargeMoney = float.Parse(jd["rechargeRMB"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
        Text chongZhiText = xianShiChonZhiUI.Find("Image/chongzhiTxt").GetComponent<Text>();
        chongZhiText.text = "當前儲值:" + string.Format("{0:F0}", totalRechargeMoney) + "NT$";

        Text dayLimit = xianShiChonZhiUI.Find("hdTime").GetComponent<Text>();

        // Same countdown rule as the other pages: under 365 days shows days, hours and minutes,
        // otherwise the long-term text.
        TimeSpan _time = DateTime.Parse(jd["time"]["lastTime"].ToString())- DateTime.Now;
        if(_time.Days < 365)
        {
            dayLimit.text = "活動還剩:" + _time.Days + "天" + _time.Hours + "小時" + _time.Minutes + "分鐘";
        }
        else
        {
            dayLimit.text = "活動長期有效";
        }


        JsonData data = jd["sumChongZhiData"]; 
        
        List<GameObject> tempItems = new List<GameObject>();
        
        for (int i = 0; i < data.Count; i++)
        {
            JsonData dataIt = data[i];

            int hdid = JHJsonUtils.optionInt(dataIt, "id");
            float tagetRmb = float.Parse(dataIt["tagetRmb"].ToString(), System.Globalization.CultureInfo.InvariantCulture);

            int jlIconId1 = 0;
            int jlNum1 = 0;
            // Each jlN field has the form itemId*count. A missing field leaves id 0, which hides
            // that slot; for example "1001*5" shows the 1001 icon with ×5.
            if (JHJsonUtils.optionString(dataIt, "jl1") != null)
            {
                jlIconId1 = int.Parse(JHJsonUtils.optionString(dataIt, "jl1").Split('*')[0]);
                jlNum1 = int.Parse(JHJsonUtils.optionString(dataIt, "jl1").Split('*')[1]);
            }

            int jlIconId2 = 0;
            int jlNum2 = 0;
            if (JHJsonUtils.optionString(dataIt, "jl2") != null)
            {
                jlIconId2 = int.Parse(JHJsonUtils.optionString(dataIt, "jl2").Split('*')[0]);
                jlNum2 = int.Parse(JHJsonUtils.optionString(dataIt, "jl2").Split('*')[1]);
            }

            int jlIconId3 = 0;
            int jlNum3 = 0;
            if (JHJsonUtils.optionString(dataIt, "jl3") != null)
            {
                jlIconId3 = int.Parse(JHJsonUtils.optionString(dataIt, "jl3").Split('*')[0]);
                jlNum3 = int.Parse(JHJsonUtils.optionString(dataIt, "jl3").Split('*')[1]);
            }

            int jlIconId4 = 0;
            int jlNum4 = 0;
            if (JHJsonUtils.optionString(dataIt, "jl4") != null)
            {
                jlIconId4 = int.Parse(JHJsonUtils.optionString(dataIt, "jl4").Split('*')[0]);
                jlNum4 = int.Parse(JHJsonUtils.optionString(dataIt, "jl4").Split('*')[1]);
            }

            // No field feeds the fifth slot, so its id stays 0 and the branch below hides it.
            int jlIconId5 = 0;
            int isLq = JHJsonUtils.optionInt(dataIt, "isLq");

            GameObject chongZhiIt = Instantiate(hd_rightChargeItem);
            chongZhiIt.transform.SetParent(topParent, false);

            Image icon1 = chongZhiIt.transform.Find("1/Image").GetComponent<Image>();

            if (jlIconId1 != 0)
            {
                icon1.overrideSprite = JhUtils.getWuPiIcon(jlIconId1.ToString(), false);
                // The id is captured per row, so each icon opens its own item description.
                icon1.GetComponent<Button>().onClick.AddListener(() =>
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId1.ToString());
                });

                Text num1 = icon1.transform.Find("num").GetComponent<Text>();
                num1.text = "×" + jlNum1.ToString();
            }
            else
            {
                icon1.transform.parent.gameObject.SetActive(false);
            }

            Image icon2 = chongZhiIt.transform.Find("2/Image").GetComponent<Image>();
            if (jlIconId2 != 0)
            {
                icon2.overrideSprite = JhUtils.getWuPiIcon(jlIconId2.ToString(), false);
                icon2.GetComponent<Button>().onClick.AddListener(() =>
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId2.ToString());
                });

                Text num2 = icon2.transform.Find("num").GetComponent<Text>();
                num2.text = "×" + jlNum2.ToString();
            }
            else
            {
                icon2.transform.parent.gameObject.SetActive(false);
            }

            Image icon3 = chongZhiIt.transform.Find("3/Image").GetComponent<Image>();
            if (jlIconId3 != 0)
            {
                icon3.overrideSprite = JhUtils.getWuPiIcon(jlIconId3.ToString(), false);
                icon3.GetComponent<Button>().onClick.AddListener(() =>
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId3.ToString());
                });

                Text num3 = icon3.transform.Find("num").GetComponent<Text>();
                num3.text = "×" + jlNum3.ToString();
            }
            else
            {
                icon3.transform.parent.gameObject.SetActive(false);
            }

            Image icon4 = chongZhiIt.transform.Find("4/Image").GetComponent<Image>();
            if (jlIconId4 != 0)
            {
                icon4.overrideSprite = JhUtils.getWuPiIcon(jlIconId4.ToString(), false);
                icon4.GetComponent<Button>().onClick.AddListener(() =>
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId4.ToString());
                });

                Text num4 = icon4.transform.Find("num").GetComponent<Text>();
                num4.text = "×" + jlNum4.ToString();
            }
            else
            {
                icon4.transform.parent.gameObject.SetActive(false);
            }

            Image icon5 = chongZhiIt.transform.Find("5/Image").GetComponent<Image>();
            if (jlIconId5 != 0)
            {
                icon5.overrideSprite = JhUtils.getWuPiIcon(jlIconId5.ToString(), false);
                icon5.GetComponent<Button>().onClick.AddListener(() =>
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId5.ToString());
                });
            }
            else
            {
                icon5.transform.parent.gameObject.SetActive(false);
            }

            Text danBiTitle = chongZhiIt.transform.Find("czbg/Text").GetComponent<Text>();
            danBiTitle.text = tagetRmb.ToString() + "NT$";

            Button czBtn = chongZhiIt.transform.Find("Button").GetComponent<Button>();
            Text btnDes = czBtn.GetComponentInChildren<Text>();
            Image btnImg = chongZhiIt.transform.Find("Button").GetComponent<Image>();

            // Only reached rows get a label here. Unreached rows keep the prefab's button text and
            // colour.
            if (totalRechargeMoney >= tagetRmb)
            {
                if (isLq == 0)
                {
                    btnDes.text = "可領取";
                }
                else
                {
                    btnDes.text = "已領取";
                    btnImg.color = Color.gray;
                    // Collected so the reordering below can move claimed rows behind the unclaimed
                    // ones.
                    tempItems.Add(chongZhiIt);
                }
            }

            // isLq and totalRechargeMoney are captured when the row is built. After a successful
            // claim the listeners are removed instead of updating those values.
            czBtn.onClick.AddListener(() =>
            {
                if (totalRechargeMoney >= tagetRmb)
                {
                    if (isLq == 0)
                    {
                        print("領取");
                        WWWForm wf = new WWWForm();
                        AppGlobal.UM.loding.showLoding();
                        // The tier id is sent as hid, encrypted with AppGlobal.MMKey.
                        wf.AddField("hid", JHCodeUtil.Encrypt(hdid.ToString(), AppGlobal.MMKey));
                        HttpUtil hupData = new HttpUtil();
                        hupData.resultHandler += (WWW tempWWW, JsonData tempJd) =>
                        {
                            AppGlobal.UM.loding.closeLoding();
                            if (tempWWW.error != null)
                            {
                                AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
                                return;
                            }
                            if (jd == null)
                            {
                                Debug.Log("json空的");
                                return;
                            }

                            if (tempJd["state"].ToString() != "1")
                            {
                                AppGlobal.UM.messageRect.showMessage(tempJd["msg"].ToString());
                                return;
                            }


                            // Shows the returned items before the row is marked as claimed.
                            AppGlobal.UM.wuPinJLDig.showWuPin(tempJd["wuPins"]);


                            btnDes.text = "已領取";
                            btnImg.color = Color.gray;
                            // czBtn is the row's Button child, so this reorders it among the row's
                            // own children. The row itself keeps its place in the list until the
                            // page reloads.
                            czBtn.transform.SetAsLastSibling();
                            czBtn.onClick.RemoveAllListeners();
                        };

                        hupData.post(AppGlobal.SERVER_IP + ServerAction.getXianShiChongZhiLQ, wf);

                    }
                    else
                    {
                        print("不能夠領取");
                    }
                }
                else
                {
                    // An unreached tier opens the recharge screen through showFuli and destroys
                    // this panel.
                    showFuli.CZJM.SetActive(true);
                    Destroy(this.gameObject);
                }
            });

            // This loop runs after each row is built, so every claimed row is moved behind each
            // newly added row. Claimed rows end up at the bottom in their original relative order.
            foreach (GameObject it in tempItems)
            {
                it.transform.SetAsLastSibling();
            }
        }
    }

    /// <summary>
    /// Posts fuHuaAgg with an empty form; agg_result handles the reply.
    /// </summary>
    public void fuHuaEggClick()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        hu.resultHandler += new HttpUtil.ResultEvent(agg_result);
        WWWForm wf = new WWWForm();
        hu.post(AppGlobal.SERVER_IP + ServerAction.fuHuaAgg, wf);
    }

    void agg_result(WWW www, JsonData jd)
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
        // The server message is shown before the state check, so it appears for both success and
        // failure. Only state "1" adds the returned newMos to the local creature data.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());

        if (jd["state"].ToString() != "1")
        {
            return;
        }
        JHDataTools.addUsMonster(jd["newMos"]);
    }


    /// <summary>
    /// Same row layout and claim flow as xianShiChongZhiResult, but claims post to getLqLJCZ and
    /// building stops after three unreached tiers.
    /// </summary>
    void TotalChargeRightInfoResult(WWW www, JsonData jd)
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

         Transform topParent = rightChargeUI.Find("scrollRect/content");

        float totalRechargeMoney = float.Parse(jd["rechargeRMB"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
        Text chongZhiText = rightChargeUI.Find("Image/chongzhiTxt").GetComponent<Text>();
        chongZhiText.text = "當前儲值:" + string.Format("{0:F0}", totalRechargeMoney) + "NT$";


        JsonData data = jd["sumChongZhiData"];

        List<GameObject> tempItems = new List<GameObject>();
        // Counts tiers whose target is above the current total. The loop breaks at the start of
        // the iteration after the third one. With total 500 and targets 100, 300, 600, 1000, 2000
        // and 3000, rows up to 2000 are built and 3000 is skipped.
        int notOnlyOneTrue = 0;
        for (int i = 0; i < data.Count; i++)
        {
            if(notOnlyOneTrue >= 3)
            {
                break;
            }
            JsonData dataIt = data[i];
            int isLq = JHJsonUtils.optionInt(dataIt, "isLq");
            int hdid = JHJsonUtils.optionInt(dataIt, "id");
            float tagetRmb = float.Parse(dataIt["tagetRmb"].ToString(), System.Globalization.CultureInfo.InvariantCulture);

            int jlIconId1 = 0;
            int jlNum1 = 0;
            if (JHJsonUtils.optionString(dataIt, "jl1") != null)
            {
                jlIconId1 = int.Parse(JHJsonUtils.optionString(dataIt, "jl1").Split('*')[0]);
                jlNum1 = int.Parse(JHJsonUtils.optionString(dataIt, "jl1").Split('*')[1]);
            }

            int jlIconId2 = 0;
            int jlNum2 = 0;
            if (JHJsonUtils.optionString(dataIt, "jl2") != null)
            {
                jlIconId2 = int.Parse(JHJsonUtils.optionString(dataIt, "jl2").Split('*')[0]);
                jlNum2 = int.Parse(JHJsonUtils.optionString(dataIt, "jl2").Split('*')[1]);
            }

            int jlIconId3 = 0;
            int jlNum3 = 0;
            if (JHJsonUtils.optionString(dataIt, "jl3") != null)
            {
                jlIconId3 = int.Parse(JHJsonUtils.optionString(dataIt, "jl3").Split('*')[0]);
                jlNum3 = int.Parse(JHJsonUtils.optionString(dataIt, "jl3").Split('*')[1]);
            }

            int jlIconId4 = 0;
            int jlNum4 = 0;
            if (JHJsonUtils.optionString(dataIt, "jl4") != null)
            {
                jlIconId4 = int.Parse(JHJsonUtils.optionString(dataIt, "jl4").Split('*')[0]);
                jlNum4 = int.Parse(JHJsonUtils.optionString(dataIt, "jl4").Split('*')[1]);
            }

            int jlIconId5 = 0;

            GameObject chongZhiIt = Instantiate(hd_rightChargeItem);
            chongZhiIt.transform.SetParent(topParent, false);

            Image icon1 = chongZhiIt.transform.Find("1/Image").GetComponent<Image>();

            if (jlIconId1 != 0)
            {
                icon1.overrideSprite = JhUtils.getWuPiIcon(jlIconId1.ToString(), false);
                icon1.GetComponent<Button>().onClick.AddListener(() =>
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId1.ToString());
                });

                Text num1 = icon1.transform.Find("num").GetComponent<Text>();
                num1.text = "×" + jlNum1.ToString();
            }
            else
            {
                icon1.transform.parent.gameObject.SetActive(false);
            }

            Image icon2 = chongZhiIt.transform.Find("2/Image").GetComponent<Image>();
            if (jlIconId2 != 0)
            {
                icon2.overrideSprite = JhUtils.getWuPiIcon(jlIconId2.ToString(), false);
                icon2.GetComponent<Button>().onClick.AddListener(() =>
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId2.ToString());
                });

                Text num2 = icon2.transform.Find("num").GetComponent<Text>();
                num2.text = "×" + jlNum2.ToString();
            }
            else
            {
                icon2.transform.parent.gameObject.SetActive(false);
            }

            Image icon3 = chongZhiIt.transform.Find("3/Image").GetComponent<Image>();
            if (jlIconId3 != 0)
            {
                icon3.overrideSprite = JhUtils.getWuPiIcon(jlIconId3.ToString(), false);
                icon3.GetComponent<Button>().onClick.AddListener(() =>
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId3.ToString());
                });

                Text num3 = icon3.transform.Find("num").GetComponent<Text>();
                num3.text = "×" + jlNum3.ToString();
            }
            else
            {
                icon3.transform.parent.gameObject.SetActive(false);
            }

            Image icon4 = chongZhiIt.transform.Find("4/Image").GetComponent<Image>();
            if (jlIconId4 != 0)
            {
                icon4.overrideSprite = JhUtils.getWuPiIcon(jlIconId4.ToString(), false);
                icon4.GetComponent<Button>().onClick.AddListener(() =>
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId4.ToString());
                });

                Text num4 = icon4.transform.Find("num").GetComponent<Text>();
                num4.text = "×" + jlNum4.ToString();
            }
            else
            {
                icon4.transform.parent.gameObject.SetActive(false);
            }

            Image icon5 = chongZhiIt.transform.Find("5/Image").GetComponent<Image>();
            if (jlIconId5 != 0)
            {
                icon5.overrideSprite = JhUtils.getWuPiIcon(jlIconId5.ToString(), false);
                icon5.GetComponent<Button>().onClick.AddListener(() =>
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId5.ToString());
                });
            }
            else
            {
                icon5.transform.parent.gameObject.SetActive(false);
            }

            Text danBiTitle = chongZhiIt.transform.Find("czbg/Text").GetComponent<Text>();
            danBiTitle.text = tagetRmb.ToString() + "NT$";

            Button czBtn = chongZhiIt.transform.Find("Button").GetComponent<Button>();
            Text btnDes = czBtn.GetComponentInChildren<Text>();
            Image btnImg = chongZhiIt.transform.Find("Button").GetComponent<Image>();

            if (totalRechargeMoney >= tagetRmb)
            {
                if (isLq == 0)
                {
                    btnDes.text = "可領取";
                }
                else
                {
                    btnDes.text = "已領取";
                    btnImg.color = Color.gray;
                    tempItems.Add(chongZhiIt);
                }
            }
            else
            {
                // Only unreached tiers increment the counter; reached rows, claimed or not, never
                // stop the loop.
                notOnlyOneTrue++;
            }

            czBtn.onClick.AddListener(() =>
            {
                if (totalRechargeMoney >= tagetRmb)
                {
                    if (isLq == 0)
                    {
                        print("領取");
                        WWWForm wf = new WWWForm();
                        AppGlobal.UM.loding.showLoding();
                        wf.AddField("hid", JHCodeUtil.Encrypt(hdid.ToString(), AppGlobal.MMKey));
                        HttpUtil hupData = new HttpUtil();
                        hupData.resultHandler += (WWW tempWWW, JsonData tempJd) =>
                        {
                            AppGlobal.UM.loding.closeLoding();
                            if (tempWWW.error != null)
                            {
                                AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
                                return;
                            }
                            if (jd == null)
                            {
                                Debug.Log("json空的");
                                return;
                            }

                            if (tempJd["state"].ToString() != "1")
                            {
                                AppGlobal.UM.messageRect.showMessage(tempJd["msg"].ToString());
                                return;
                            }


                            AppGlobal.UM.wuPinJLDig.showWuPin(tempJd["wuPins"]);


                            btnDes.text = "已領取";
                            btnImg.color = Color.gray;
                            czBtn.transform.SetAsLastSibling();
                            czBtn.onClick.RemoveAllListeners();
                        };

                        hupData.post(AppGlobal.SERVER_IP + ServerAction.getLqLJCZ, wf);

                    }
                    else
                    {
                        print("不能夠領取");
                    }
                }
                else
                {
                    showFuli.CZJM.SetActive(true);
                    Destroy(this.gameObject);
                }
            });

            foreach (GameObject it in tempItems)
            {
                it.transform.SetAsLastSibling();
            }
        }
    }

    /// <summary>
    /// Fills the fixed slots Item1 to ItemN of the exchange page, where N is data.Count. data has
    /// keys w1 to wN, and each value is either "-1" for sold out or wpId|price|currency|title.
    /// </summary>
    void ExchangInTimeRightInfoResult(WWW www, JsonData jd)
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

        GameObject exchangRightUI = rightExchangeUI.gameObject;
        Text leftTopDiamondNum = exchangRightUI.transform.Find("Diamond/Button/Text").GetComponent<Text>();
        // Copies the current diamond and gold balances from the global UI into this page's header.
        leftTopDiamondNum.text = AppGlobal.UM.zuanShi.text;
        Text leftTopGoldNum = exchangRightUI.transform.Find("Gold/Button/Text").GetComponent<Text>();
        leftTopGoldNum.text = AppGlobal.UM.jinBi.text;

        JsonData data = jd["data"];

        // The loop runs from 1 to Count inclusive to match the 1-based w keys and the Item child
        // names.
        for (int i = 1; i <= data.Count; i++)
        {
            string value = data["w" + i].ToString();
            string itemName = string.Format("Item{0}", i);
            string diamondNumName = itemName + "/diamondNum";
            Text diamondTxt = exchangRightUI.transform.Find(diamondNumName).GetComponent<Text>();

            // A sold-out slot only gets the sold-out price text; the rest of this iteration is
            // skipped for it.
            if (value == "-1")
            {
                diamondTxt.text = "已經售完";
            }
            else
            {
                string[] valueArray = value.Split('|');
                // The slot number is captured as the id sent to the server, so the slot order must
                // match the server's w numbering.
                int id = i;
                string wpId = valueArray[0];
                string diamondNum = valueArray[1];
                string jinbiOrZuanShi = valueArray[2];
                string itemNameStr = valueArray[3];

                string btnName = itemName + "/Button";
                Button itemBtn = exchangRightUI.transform.Find(btnName).GetComponent<Button>();
                // These slot buttons live on the page and persist across reloads, so old listeners
                // are removed before one is added.
                itemBtn.onClick.RemoveAllListeners();
                itemBtn.onClick.AddListener(()=>
                {
                    WWWForm wf = new WWWForm();
                    AppGlobal.UM.loding.showLoding();
                    wf.AddField("id", JHCodeUtil.Encrypt(id.ToString(), AppGlobal.MMKey));
                    HttpUtil hu = new HttpUtil();
                    hu.resultHandler += (WWW tempWWW, JsonData tempJd) =>
                    {
                        AppGlobal.UM.loding.closeLoding();
                        if (tempWWW.error != null)
                        {
                            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
                            return;
                        }
                        if (jd == null)
                        {
                            Debug.Log("json空的");
                            return;
                        }

                        if (tempJd["state"].ToString() != "1")
                        {
                            AppGlobal.UM.messageRect.showMessage(tempJd["msg"].ToString());
                            return;
                        }

                        // On success the slot is marked sold out, the items are shown, and both
                        // balances are refreshed from the reply in the global UI and in this
                        // page's header.
                        diamondTxt.text = "已經售完";

                        AppGlobal.UM.wuPinJLDig.showWuPin(tempJd["wuPins"]);

                        AppGlobal.UM.zuanShi.text = tempJd["zuanShi"].ToString();
                        AppGlobal.UM.jinBi.text = tempJd["jinbi"].ToString();

                        leftTopDiamondNum.text = AppGlobal.UM.zuanShi.text;
                        leftTopGoldNum.text = AppGlobal.UM.jinBi.text;
                    };

                    hu.post(AppGlobal.SERVER_IP + ServerAction.getExchangeUrl, wf);
                });

                string itemTitleName = itemName + "/title";
                Text itemTitle = exchangRightUI.transform.Find(itemTitleName).GetComponent<Text>();
                itemTitle.text = itemNameStr;

                string diamondImgName = itemName + "/diamond";
                Image diamondImg =exchangRightUI.transform.Find(diamondImgName).GetComponent<Image>();
                // Only the literal "price" switches the currency icon to gold. Other values keep
                // whatever sprite the slot already shows.
                if (jinbiOrZuanShi == "price")
                {
                    diamondImg.overrideSprite = showFuli.goldSp;
                }

                diamondTxt.text = diamondNum;

                string iconName = itemName + "/Image/Icon";
                Image icon = exchangRightUI.transform.Find(iconName).GetComponent<Image>();
                icon.overrideSprite = JhUtils.getWuPiIcon(wpId, false);
                icon.GetComponent<Button>().onClick.RemoveAllListeners();
                icon.GetComponent<Button>().onClick.AddListener(() =>
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo(wpId);
                });
            }
        }
    }

    /// <summary>
    /// 免费大餐界面
    /// </summary>
    /// <param name="www"></param>
    /// <param name="jd"></param>
    void getFreeLunchResult(WWW www, JsonData jd)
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

        // canEat 1 means the meal can be claimed now. Any other value shows the claimed text and
        // greys the button.
        int canEat = JHJsonUtils.optionInt(jd, "canEat");

        GameObject lunchUI = rightLunchUI.gameObject;

        //大餐上的CG
        Button getLunch = lunchUI.transform.Find("GetLunch").GetComponent<Button>();
        // The button persists across loads, so earlier listeners are removed before a new one is
        // added.
        getLunch.onClick.RemoveAllListeners();

        if (canEat != 1)
        {
            getLunch.GetComponentInChildren<Text>().text = "已經領取";
            getLunch.GetComponent<Image>().color = Color.gray;
        }
        else
        {
            getLunch.GetComponentInChildren<Text>().text = "領取食物";
            getLunch.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        }

        getLunch.onClick.AddListener(() =>
        {
            // canEat is the value from when the page loaded. The listener does not see later
            // changes to it.
            if (canEat != 1)
            {
                AppGlobal.UM.messageRect.showMessage("你這個點已經領取過體力了噢！");
                return;
            }
            WWWForm wf = new WWWForm();
            AppGlobal.UM.loding.showLoding();
            HttpUtil hupData = new HttpUtil();
            hupData.resultHandler += (WWW tempWWW, JsonData tempJd) =>
            {
                AppGlobal.UM.loding.closeLoding();
                if (tempWWW.error != null)
                {
                    AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
                    return;
                }
                if (jd == null)
                {
                    Debug.Log("json空的");
                    return;
                }

                if (tempJd["state"].ToString() != "1")
                {
                    AppGlobal.UM.messageRect.showMessage(tempJd["msg"].ToString());

                    return;
                }
                getLunch.GetComponentInChildren<Text>().text = "已經領取";
                getLunch.GetComponent<Image>().color = Color.gray;
                // On success the stamina value from the reply replaces the global TiLi, and a
                // dialog shows the server message.
                AppGlobal.UM.TiLi = tempJd["tiLi"].ToString();
                AppGlobal.UM.dialogisOK.openDialog(tempJd["msg"].ToString(), "好的", "退出", null, null);

            };

            hupData.post(AppGlobal.SERVER_IP + ServerAction.getLunch, wf);
        });
    }

    /// <summary>
    /// 许愿界面
    /// </summary>
    /// <param name="www"></param>
    /// <param name="jd"></param>
    void getWishResult(WWW www, JsonData jd)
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

        GameObject wishUI = this.rightWishUI.gameObject;
        // Moving the wish page under rightMask lets HideRightPanels hide it together with the
        // other pages.
        wishUI.transform.SetParent(rightMask, false);

        // These lookups run before the state check, so the cached fields are set even when the
        // server reports state "0".
        diamondNumText = wishUI.transform.Find("GetWishUI/info").GetComponent<Text>();

        wishImage1 = wishUI.transform.Find("GetWishUI/Wish1/WishImage1").GetComponent<Image>();
        wishImage2 = wishUI.transform.Find("GetWishUI/Wish2/WishImage2").GetComponent<Image>();
        leftTimeText = wishUI.transform.Find("GetWishUI/OutTime").GetComponent<Text>();

        Button wishButton = wishUI.transform.Find("GetWishUI/WishButton").GetComponent<Button>();
        WishButtonText = wishButton.GetComponentInChildren<Text>();

        // state "0" is an error with a message. "1" is a running wish with t minutes left. "2"
        // means a free wish is available. The button listeners below are bound for "1" and "2".
        if (jd["state"].ToString() == "0")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        if (jd["state"].ToString() == "1")
        {
            JsonData data = jd["data"];

            string wpAr_1 = JHJsonUtils.optionString(data, "wpId1");
            string wpAr_2 = JHJsonUtils.optionString(data, "wpId2");
            wishImage1.overrideSprite = JhUtils.getWuPiIcon(wpAr_1, false);

            wishImage1.GetComponent<Button>().onClick.RemoveAllListeners();
            wishImage1.GetComponent<Button>().onClick.AddListener(() =>
            {
                AppGlobal.UM.zhuangBeiDes.openZbInfo(wpAr_1);
            });

            wishImage2.overrideSprite = JhUtils.getWuPiIcon(wpAr_2, false);
            wishImage2.GetComponent<Button>().onClick.RemoveAllListeners();
            wishImage2.GetComponent<Button>().onClick.AddListener(() =>
            {
                AppGlobal.UM.zhuangBeiDes.openZbInfo(wpAr_2);
            });

            // t is first shown as a plain number, then replaced by showTime's formatted countdown
            // when it is positive.
            leftTimeText.text = JHJsonUtils.optionInt(data, "t").ToString();

            minute = JHJsonUtils.optionInt(data, "t");
            isLingQu = false;
            WishButtonText.text = "刷新愿望";
            diamondNumText.text = "刷新愿望需花費20鑽石";

            if (minute > 0)
            {
                // Started by name so StopCoroutine("showTime") can stop a countdown left running
                // from an earlier load before a new one starts.
                StopCoroutine("showTime");
                StartCoroutine("showTime");
            }
            else
            {
                leftTimeText.text = string.Format("可以領取愿望了");
            }
        }

        if (jd["state"].ToString() == "2")
        {
            isLingQu = true;
            WishButtonText.text = "立即許愿";
            // With a free wish available, the countdown shows 00:00 and both wish slots show the
            // default icon.
            leftTimeText.text = string.Format("剩余時間{0:D2}:{1:D2}", 0, 0);
            diamondNumText.text = "當前可以免費許愿";
            wishImage1.overrideSprite = AppGlobal.UM.defaultSkIcon;
            wishImage2.overrideSprite = AppGlobal.UM.defaultSkIcon;
        }

        wishButton.onClick.RemoveAllListeners();
        wishButton.onClick.AddListener(() =>
        {
            // isLingQu is read at click time, so DoWish and getWishPrizeResult change what this
            // button does without rebinding it.
            if (isLingQu == true)
            {
                WWWForm wf = new WWWForm();
                AppGlobal.UM.loding.showLoding();
                HttpUtil hopData = new HttpUtil();
                hopData.resultHandler += DoWish;
                hopData.post(AppGlobal.SERVER_IP + ServerAction.getWishImgsUrl, wf);
            }
            else
            {
                // While a wish is running, the button asks the player to confirm a paid refresh,
                // which calls refreshWish.
                AppGlobal.UM.dialogisOK.openDialog("正在許愿中,刷新許愿需要20鑽石!", "刷新愿望", "取消", refreshWish, null);
            }
        });
        Button getWishButton = wishUI.transform.Find("GetWishUI/GetWishButton").GetComponent<Button>();
        getWishButton.onClick.RemoveAllListeners();
        // The prize button posts getWishPrize on every click; getWishPrizeResult handles the
        // reply.
        getWishButton.onClick.AddListener(() =>
        {
            WWWForm wf = new WWWForm();
            AppGlobal.UM.loding.showLoding();
            HttpUtil hbData = new HttpUtil();
            hbData.resultHandler += getWishPrizeResult;
            hbData.post(AppGlobal.SERVER_IP + ServerAction.getWishPrize, wf);
        });
    }

    /// <summary>
    /// Posts to the same endpoint as a new wish, so DoWish handles both replies the same way.
    /// </summary>
    void refreshWish()
    {
        WWWForm wf = new WWWForm();
        AppGlobal.UM.loding.showLoding();
        HttpUtil hlData = new HttpUtil();
        hlData.resultHandler += DoWish;
        hlData.post(AppGlobal.SERVER_IP + ServerAction.getWishImgsUrl, wf);
    }

    /// <summary>
    /// Shows the item ids from the first two wpArr entries, updates the diamond balance, sets
    /// minute from the reply and restarts showTime. wpArr must hold at least two entries, and the
    /// widgets cached by getWishResult must already be set.
    /// </summary>
    void DoWish(WWW tempWWW, JsonData tempJd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (tempWWW.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }

        if (tempJd == null)
        {
            Debug.Log("json空的");
            return;
        }

        if (tempJd["state"].ToString() == "0")
        {
            AppGlobal.UM.messageRect.showMessage(tempJd["msg"].ToString());
            return;
        }
        JsonData wpArr = tempJd["wpArr"];


        string wpAr1 = JHJsonUtils.optionString(wpArr[0], "wpId");
        string wpAr2 = JHJsonUtils.optionString(wpArr[1], "wpId");

        wishImage1.overrideSprite = JhUtils.getWuPiIcon(wpAr1, false);
        wishImage1.GetComponent<Button>().onClick.RemoveAllListeners();

        wishImage1.GetComponent<Button>().onClick.AddListener(() =>
        {
            AppGlobal.UM.zhuangBeiDes.openZbInfo(wpAr1);
        });

        wishImage2.overrideSprite = JhUtils.getWuPiIcon(wpAr2, false);
        wishImage2.GetComponent<Button>().onClick.RemoveAllListeners();
        wishImage2.GetComponent<Button>().onClick.AddListener(() =>
        {
            AppGlobal.UM.zhuangBeiDes.openZbInfo(wpAr2);
        });

        // The reply carries the new diamond balance after the wish or refresh.
        AppGlobal.UM.zuanShi.text = tempJd["zuanshi"].ToString();

        isLingQu = false;
        minute = JHJsonUtils.optionInt(tempJd, "minute");
        isLingQu = false;
        diamondNumText.text = "刷新愿望需花費20鑽石";
        WishButtonText.text = "刷新許愿";

        StopCoroutine("showTime");
        StartCoroutine("showTime");
    }
    /// <summary>
    /// On success it shows the items in wpData, marks a free wish as available and reloads the wish
    /// page through doClick("2").
    /// </summary>
    void getWishPrizeResult(WWW www, JsonData tempJd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (tempJd == null)
        {
            Debug.Log("json空的");
            return;
        }

        if (tempJd["state"].ToString() == "0")
        {
            AppGlobal.UM.messageRect.showMessage(tempJd["msg"].ToString());
            return;
        }
        isLingQu = true;
        WishButtonText.text = "立即許愿";

        AppGlobal.UM.wuPinJLDig.showWuPin(tempJd["wpData"]);
        diamondNumText.text = "當前可以免費許愿";
        doClick("2");

    }

    //左边清楚
    void deleLeftPanels()
    {
        // Destroy is deferred to the end of the frame, so childCount still includes these buttons
        // until then.
        foreach (Transform child in leftParent)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Deactivates each direct child of rightMask. Dialogs opened elsewhere, such as the sign-in
    /// ones, are not affected.
    /// </summary>
    void HideRightPanels()
    {
        foreach (Transform child in rightMask)
        {
            child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Counts minute down by one every 60 seconds while it is zero or more, shown as hours and
    /// minutes. Minute 125 shows 02 and 05; after the 00:00 display and one more minute, the loop
    /// ends with the ready text. Does nothing if leftTimeText is not set.
    /// </summary>
    IEnumerator showTime()
    {
        if (leftTimeText)
        {
            while (minute >= 0)
            {
                int h = minute / 60;
                int min = minute % 60;
                leftTimeText.text = string.Format("領取愿望倒計時{0:D2}時{1:D2}分", h, min);
                yield return new WaitForSeconds(60);
                minute--;
            }
            leftTimeText.text = string.Format("可以領取愿望了");
        }
    }

    /// <summary>
    /// Builds one row per data1 entry: a recharge amount money with up to five rewards from czjl.
    /// user_id 0 means that amount has not been recharged, so the button leads to the recharge
    /// screen. Otherwise WhetherLqczByid checks data2 to decide between claimable and already
    /// claimed.
    /// </summary>
    void getDanBiResult(WWW www, JsonData jd)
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

        Transform topParent = danBiUI.Find("GameObject/content");

        //读取活动时间
        if (JHJsonUtils.optionString(jd["timeData"][0], "starttime") != null && JHJsonUtils.optionString(jd["timeData"][0], "lastTime") != null)
        {
            // The countdown is written only when timeData[0] has both starttime and lastTime;
            // otherwise the text keeps its previous value.
            Text hdTimeTxt = danBiUI.Find("Explain/shuom").GetComponent<Text>();
            TimeSpan _time = DateTime.Parse(jd["timeData"][0]["lastTime"].ToString()) - DateTime.Now;
            if (_time.Days < 365)
            {
                hdTimeTxt.text = "活動還剩:" + _time.Days + "天" + _time.Hours + "小時" + _time.Minutes + "分鐘";
            }
            else
            {
                hdTimeTxt.text = "活動長期有效";
            }
        }



        JsonData data = jd["data1"];
        JsonData dataJian = jd["data2"];

        List<GameObject> tempItems = new List<GameObject>();


        for (int i = 0; i < data.Count; i++)
        {
            JsonData dataIt = data[i];
            int money = JHJsonUtils.optionInt(dataIt, "money");

            // czjl is a list of itemId*count entries joined by '|'. For example "7*2|9*1" fills
            // slots 1 and 2 and hides slots 3 to 5. Each entry needs its '*' part.
            string[] jlIcons = JHJsonUtils.optionString(dataIt, "czjl").Split('|');

            int uid = JHJsonUtils.optionInt(dataIt, "user_id");

            // Claimed state is matched by the recharge amount, not by a row id.
            int whetherLQ = WhetherLqczByid(money, jd["data2"]);


            GameObject chongZhiIt = Instantiate(hd_DanBiCZItem);
            chongZhiIt.transform.SetParent(topParent, false);

            // The prefab has exactly five slots, so entries after the fifth are not shown.
            for (int k = 0; k < 5; k++)
            {
                Image icon = chongZhiIt.transform.Find((k + 1) + "/Image").GetComponent<Image>();
                Text num = icon.transform.Find("num").GetComponent<Text>();
                num.text = "";
                if (k < jlIcons.Length)
                {
                    string jlIconIdStr = jlIcons[k].Split('*')[0];
                    string jlNum = jlIcons[k].Split('*')[1];
                    int jlIconId = int.Parse(jlIconIdStr);
                    num.text = "×"+jlNum;

                    if (jlIconId != 0)
                    {
                        icon.overrideSprite = JhUtils.getWuPiIcon(jlIconId.ToString(), false);
                        icon.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId.ToString());
                        });
                    }
                }
                else
                {
                    icon.transform.parent.gameObject.SetActive(false);
                }
            }

            Text danBiTitle = chongZhiIt.transform.Find("czbg/Text").GetComponent<Text>();
            danBiTitle.text = money + "NT$";

            Button czBtn = chongZhiIt.transform.Find("Button").GetComponent<Button>();
            Text btnDes = czBtn.GetComponentInChildren<Text>();
            Image btnImg = chongZhiIt.transform.Find("Button").GetComponent<Image>();

            // uid 0 is checked before the claimed state, so an amount that has not been recharged
            // shows the recharge button whatever data2 says.
            if (uid == 0)
            {
                btnDes.text = "儲值";
                czBtn.onClick.AddListener(() =>
                {
                    showFuli.CZJM.SetActive(true);
                    Destroy(this.gameObject);
                    AppGlobal.UM.messageRect.showMessage("儲值該筆訂單才能領取獎勵!");
                });
            }
            else if (whetherLQ == 0)
            {
                // Claimable rows are moved to the top of the list as they are built.
                chongZhiIt.transform.SetAsFirstSibling();
                btnDes.text = "領取";
                czBtn.onClick.AddListener(() =>
                {
                    WWWForm wf = new WWWForm();
                AppGlobal.UM.loding.showLoding();
                // The recharge amount itself is sent as hid, encrypted with AppGlobal.MMKey.
                wf.AddField("hid", JHCodeUtil.Encrypt(money.ToString(), AppGlobal.MMKey));
                HttpUtil hupData = new HttpUtil();
                hupData.resultHandler += (WWW tempWWW, JsonData tempJd) =>
                {
                    AppGlobal.UM.loding.closeLoding();
                    if (tempWWW.error != null)
                    {
                        AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
                        return;
                    }
                    if (jd == null)
                    {
                        Debug.Log("json空的");
                        return;
                    }

                    if (tempJd["state"].ToString() != "1")
                    {
                        AppGlobal.UM.messageRect.showMessage(tempJd["msg"].ToString());

                        return;
                    }
                    
                    btnDes.text = "已領取";
                    btnImg.color = Color.gray;
                    czBtn.transform.SetAsLastSibling();
                    czBtn.onClick.RemoveAllListeners();
                    AppGlobal.UM.wuPinJLDig.showWuPin(tempJd["wuPins"]);

                    };

                    hupData.post(AppGlobal.SERVER_IP + ServerAction.getDailyCZLq, wf);
                });
            }
            else
            {
                btnDes.text = "已領取";
                btnImg.color = Color.gray;
                tempItems.Add(chongZhiIt);
            }
        }

        // Runs once after all rows exist, moving claimed rows to the bottom in their original
        // order.
        foreach (GameObject it in tempItems)
        {
            it.transform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Returns 1 when any entry of json has czMoney equal to id, otherwise 0; an empty array
    /// returns 0. For example, id 300 with entries of czMoney 100 and 300 returns 1.
    /// </summary>
    int WhetherLqczByid(int id, JsonData json)
    {
        int len = json.Count;
        if (len <= 0)
        {
            return 0;
        }
        for (int i = 0; i < len; i++)
        {
            JsonData jd = json[i];
            int tempId = JHJsonUtils.optionInt(jd, "czMoney");
            if (tempId == id)
            {
                return 1;
            }
        }
        return 0;
    }



    /// <summary>
    /// Same row layout as the single-recharge page, but driven by total spending. xiaoHao is
    /// compared with each row's xiaohaozuanshi. Rows below it are greyed. Rows whose id appears in
    /// data2 are claimed and moved to the bottom.
    /// </summary>
    void getLJXHResult(WWW www, JsonData jd)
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

        Transform topParent = LJXHUI.Find("GameObject/content");

        //读取活动时间
        if (JHJsonUtils.optionString(jd["timeData"][0], "starttime") != null && JHJsonUtils.optionString(jd["timeData"][0], "lastTime") != null)
        {
            Text hdTimeTxt = LJXHUI.Find("Explain/shuom").GetComponent<Text>();
            TimeSpan _time = DateTime.Parse(jd["timeData"][0]["lastTime"].ToString()) - DateTime.Now;
            if (_time.Days < 365)
            {
                hdTimeTxt.text = "活動還剩:" + _time.Days + "天" + _time.Hours + "小時" + _time.Minutes + "分鐘";
            }
            else
            {
                hdTimeTxt.text = "活動長期有效";
            }
        }

        JsonData data = jd["data1"];
        // Abs makes a negative spending total count as its positive value, so -300 becomes 300 for
        // the comparisons below.
        int xiaoHao = Mathf.Abs(JHJsonUtils.optionInt(jd, "xiaoHao"));
        Text xiaoHaoTxt = LJXHUI.Find("Explain/dia/Button/Text").GetComponent<Text>();
        xiaoHaoTxt.text = xiaoHao.ToString();

        List<GameObject> tempItems = new List<GameObject>();

        for (int i = 0; i < data.Count; i++)
        {
            JsonData dataIt = data[i];
            int _id = JHJsonUtils.optionInt(dataIt, "id");
            string[] jlArr = JHJsonUtils.optionString(dataIt, "xhzsjl").Split('|');
            int needMoney = JHJsonUtils.optionInt(dataIt, "xiaohaozuanshi");
            // Claimed state is looked up by row id against the type field of the data2 entries.
            int whetherLq = WhetherLqxhByid(_id, jd["data2"]);
            GameObject chongZhiIt = Instantiate(hd_LJXHItem);
            chongZhiIt.transform.SetParent(topParent, false);

            for (int k = 0; k < 5; k++)
            {
                Image icon = chongZhiIt.transform.Find((k + 1) + "/Image").GetComponent<Image>();
                Text num = icon.transform.Find("num").GetComponent<Text>();
                num.text = "";
                if (k < jlArr.Length)
                {
                    string jlIconIdStr = jlArr[k].Split('*')[0];
                    string jlNum = jlArr[k].Split('*')[1];
                    int jlIconId = int.Parse(jlIconIdStr);
                    num.text = "×" + jlNum;

                    if (jlIconId != 0)
                    {
                        icon.overrideSprite = JhUtils.getWuPiIcon(jlIconId.ToString(), false);
                        icon.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId.ToString());
                        });
                    }
                }
                else
                {
                    icon.transform.parent.gameObject.SetActive(false);
                }
            }

            Text needNum = chongZhiIt.transform.Find("czbg/Text").GetComponent<Text>();
            // The row label shows the spending needed, with no currency suffix.
            needNum.text = needMoney.ToString();

            Button czBtn = chongZhiIt.transform.Find("Button").GetComponent<Button>();
            Text btnDes = czBtn.GetComponentInChildren<Text>();
            Image btnImg = chongZhiIt.transform.Find("Button").GetComponent<Image>();

            // Rows below the spending target get no listener, so clicking them does nothing, and
            // they are not moved down.
            if (xiaoHao < needMoney)
            {
                btnDes.text = "消耗不夠";
                btnImg.color = Color.gray;
            }
            else if (whetherLq == 0)
            {
                btnDes.text = "領取";
                czBtn.onClick.AddListener(() =>
                {
                    WWWForm wf = new WWWForm();
                    AppGlobal.UM.loding.showLoding();
                    wf.AddField("hid", JHCodeUtil.Encrypt(_id.ToString(), AppGlobal.MMKey));
                    HttpUtil hupData = new HttpUtil();
                    hupData.resultHandler += (WWW tempWWW, JsonData tempJd) =>
                    {
                        AppGlobal.UM.loding.closeLoding();
                        if (tempWWW.error != null)
                        {
                            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
                            return;
                        }
                        if (jd == null)
                        {
                            Debug.Log("json空的");
                            return;
                        }

                        if (tempJd["state"].ToString() != "1")
                        {
                            AppGlobal.UM.messageRect.showMessage(tempJd["msg"].ToString());

                            return;
                        }

                        btnDes.text = "已領取";
                        btnImg.color = Color.gray;
                        czBtn.transform.SetAsLastSibling();
                        czBtn.onClick.RemoveAllListeners();
                        AppGlobal.UM.wuPinJLDig.showWuPin(tempJd["wuPins"]);

                    };

                    hupData.post(AppGlobal.SERVER_IP + ServerAction.getHdXhzsLq, wf);
                });
            }
            else
            {
                btnDes.text = "已領取";
                btnImg.color = Color.gray;
                tempItems.Add(chongZhiIt);
            }
        }

        foreach (GameObject it in tempItems)
        {
            it.transform.SetAsLastSibling();
        }

    }

    /// <summary>
    /// Like WhetherLqczByid, but matches the row id against each entry's type field. An empty array
    /// returns 0.
    /// </summary>
    int WhetherLqxhByid(int id, JsonData json)
    {
        int len = json.Count;
        if (len <= 0)
        {
            return 0;
        }
        for (int i = 0; i < len; i++)
        {
            JsonData jd = json[i];
            int tempId = JHJsonUtils.optionInt(jd, "type");
            if (tempId == id)
            {
                return 1;
            }
        }
        return 0;
    }



    /// <summary>
    /// Builds rows per level from data1, each with two reward groups of two slots from allJl and
    /// jls. data2 gives the claimed count per level, and the remaining count shown is maxCt minus
    /// that. The claim path depends on the remaining count and on whether any recharge exists.
    /// </summary>
    void getSWLResult(WWW www, JsonData jd)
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

        Transform topParent = SWLUI.Find("GameObject/content");

        //读取活动时间
        if (JHJsonUtils.optionString(jd["timeData"][0], "starttime") != null && JHJsonUtils.optionString(jd["timeData"][0], "lastTime") != null)
        {
            Text hdTimeTxt = SWLUI.Find("Explain/shuom").GetComponent<Text>();
            TimeSpan _time = DateTime.Parse(jd["timeData"][0]["lastTime"].ToString()) - DateTime.Now;
            if (_time.Days < 365)
            {
                hdTimeTxt.text = "活動還剩:" + _time.Days + "天" + _time.Hours + "小時" + _time.Minutes + "分鐘";
            }
            else
            {
                hdTimeTxt.text = "活動長期有效";
            }
        }

        JsonData data = jd["data1"];
        JsonData data2 = jd["data2"];
        // The recharge total is truncated to an int, so 0.5 becomes 0 and counts as no recharge in
        // the claim dialog below.
        int rechageRMB = (int)float.Parse(jd["rechargeRMB"].ToString(), System.Globalization.CultureInfo.InvariantCulture);

        List<GameObject> tempItems = new List<GameObject>();

        // Maps lvType to its claimed count. This local dictionary hides the static field of the
        // same name, and Add throws if data2 repeats a lvType.
        Dictionary<string, int> aar = new Dictionary<string, int>();
        for (int i = 0; i < data2.Count; i++)
        {
            JsonData jdataIt = data2[i];
            string lv = JHJsonUtils.optionString(jdataIt, "lvType");
            int ct = JHJsonUtils.optionInt(jdataIt, "ct"); 
            aar.Add(lv, ct);
        }

        for (int i = 0; i < data.Count; i++)
        {
            JsonData dataIt = data[i];

            //积分排名奖励
            string[] qmjlArr = JHJsonUtils.optionString(dataIt, "allJl").Split('|');

            //竞争排名奖励

            string[] jzjlArr = JHJsonUtils.optionString(dataIt, "jls").Split('|');


            int lqqm = JHJsonUtils.optionInt(dataIt, "lqqm");
            int lqjz = JHJsonUtils.optionInt(dataIt, "lqjz");


            GameObject swlItem = Instantiate(hd_SWLItem);
            swlItem.transform.SetParent(topParent, false);

            string lvName = JHJsonUtils.optionString(dataIt, "lv");

            int maxC = JHJsonUtils.optionInt(dataIt, "maxCt");

            Text czbgTxt = swlItem.transform.Find("czbg/Text").GetComponent<Text>();
            czbgTxt.text = lvName;

            Text SWLLNumTxt = swlItem.transform.Find("num/Text").GetComponent<Text>();

            int c_out = 0;
            // Levels missing from data2 count as 0 claimed.
            if (aar.ContainsKey(lvName)) {
                aar.TryGetValue(lvName,out c_out);
            }

            int xishu = 0;
            // The remaining count never goes below 0. maxCt 10 with 7 claimed shows 3; with 12
            // claimed it shows 0.
            if (c_out < maxC) {
                xishu = maxC - c_out;
            }

            SWLLNumTxt.text = xishu.ToString();


            // qmjl and jzjl each have two slots, so entries after the second in allJl or jls are
            // ignored.
            for (int k = 0; k < 2; k++)
            {
                Image icon = swlItem.transform.Find("qmjl/"+(k+1)+"/Image").GetComponent<Image>();
                Text num = icon.transform.Find("num").GetComponent<Text>();
                num.text = "";
                if (k < qmjlArr.Length)
                {
                    string jlIconIdStr = qmjlArr[k].Split('*')[0];
                    string jlNum = qmjlArr[k].Split('*')[1];
                    int jlIconId = int.Parse(jlIconIdStr);
                    num.text = "×" + jlNum;

                    if (jlIconId != 0)
                    {
                        icon.overrideSprite = JhUtils.getWuPiIcon(jlIconId.ToString(), false);
                        icon.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId.ToString());
                        });
                    }
                }
                else
                {
                    icon.transform.parent.gameObject.SetActive(false);
                }
            }


            for (int k = 0; k < 2; k++)
            {
                Image icon = swlItem.transform.Find("jzjl/" + (k + 1) + "/Image").GetComponent<Image>();
                Text num = icon.transform.Find("num").GetComponent<Text>();
                num.text = "";
                if (k < jzjlArr.Length)
                {
                    string jlIconIdStr = jzjlArr[k].Split('*')[0];
                    string jlNum = jzjlArr[k].Split('*')[1];
                    int jlIconId = int.Parse(jlIconIdStr);
                    num.text = "×" + jlNum;

                    if (jlIconId != 0)
                    {
                        icon.overrideSprite = JhUtils.getWuPiIcon(jlIconId.ToString(), false);
                        icon.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId.ToString());
                        });
                    }
                }
                else
                {
                    icon.transform.parent.gameObject.SetActive(false);
                }
            }

            Button czBtn = swlItem.transform.Find("Button").GetComponent<Button>();
            Text btnDes = czBtn.GetComponentInChildren<Text>();
            Image btnImg = swlItem.transform.Find("Button").GetComponent<Image>();

            // Both values use int.Parse, so the global level text and the lv field must be plain
            // integers or the row build throws.
            int swlLv = int.Parse(AppGlobal.UM.level.text);
            int needLv = int.Parse(lvName);

            // A row is claimable only if neither reward group (lqqm, lqjz) has been taken. Rows
            // under the required level are greyed and moved down.
            if (lqqm == 0 && lqjz == 0)
            {
                if (swlLv < needLv)
                {
                    btnDes.text = "食物鏈不足";
                    btnImg.color = Color.gray;
                    tempItems.Add(swlItem);
                }
                else
                {
                    btnDes.text = "領取獎勵";

                    czBtn.onClick.AddListener(() =>
                        {
                            if (swlLv < needLv)
                            {
                                AppGlobal.UM.messageRect.showMessage("食物鏈等級不夠!");
                                return;
                            }
                           

                                // With a positive remaining count and some recharge, the claim
                                // goes straight through. With a positive count and no recharge, a
                                // dialog offers the ordinary reward or the recharge screen. With
                                // none remaining, it claims directly.
                                if ((maxC - c_out) > 0)
                                {
                                    if (rechageRMB > 0)
                                    {
                                        LQSWL(needLv, jd, btnDes, btnImg, czBtn, SWLLNumTxt, maxC, c_out);
                                    }
                                    else
                                    {
                                        // The first dialog action claims the ordinary reward; the
                                        // second opens the recharge screen and destroys this
                                        // panel.
                                        AppGlobal.UM.dialogisOK.openDialog("儲值任意金額可以領取更好的競爭獎勵,是否儲值？(領取普通獎勵后無法領取競爭獎勵)", "領取普通獎勵", "儲值", () =>
                                        {

                                           LQSWL(needLv, jd, btnDes, btnImg, czBtn, SWLLNumTxt, maxC, c_out);

                                        }, () =>
                                        {
                                            showFuli.CZJM.SetActive(true);
                                            Destroy(this.gameObject);
                                        });

                                        
                                    }
                                }
                                else
                                {
                                    LQSWL(needLv, jd, btnDes, btnImg, czBtn, SWLLNumTxt, maxC, c_out);
                                }
                            

                        });
                }
            }
            else
            {
                btnDes.text = "已領取";
                btnImg.color = Color.gray;
                tempItems.Add(swlItem);
            }
        }

        foreach (GameObject it in tempItems)
        {
            it.transform.SetAsLastSibling();
        }

    }

    /// <summary>
    /// Posts the level number as an encrypted hid to getSWLLq. On success it greys the button,
    /// moves it within its row, removes its listeners and shows the returned items.
    /// </summary>
    void LQSWL(int needLv, JsonData jd, Text btnDes, Image btnImg, Button czBtn, Text SWLLNumTxt, int maxC, int c_out)
    {
        WWWForm wf = new WWWForm();
        AppGlobal.UM.loding.showLoding();
        wf.AddField("hid", JHCodeUtil.Encrypt(needLv.ToString(), AppGlobal.MMKey));
        HttpUtil hupData = new HttpUtil();
        hupData.resultHandler += (WWW tempWWW, JsonData tempJd) =>
        {
            AppGlobal.UM.loding.closeLoding();
            if (tempWWW.error != null)
            {
                AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
                return;
            }
            if (jd == null)
            {
                Debug.Log("json空的");
                return;
            }

            if (tempJd["state"].ToString() != "1")
            {
                AppGlobal.UM.messageRect.showMessage(tempJd["msg"].ToString());

                return;
            }

            btnDes.text = "已領取";
            btnImg.color = Color.gray;
            czBtn.transform.SetAsLastSibling();
            czBtn.onClick.RemoveAllListeners();
            AppGlobal.UM.wuPinJLDig.showWuPin(tempJd["wuPins"]);
        };

        hupData.post(AppGlobal.SERVER_IP + ServerAction.getSWLLq, wf);
    }

    /// <summary>
    /// Rows per mxLv with up to five rewards from mxJl. uid 0 means unclaimed, and such a row
    /// becomes claimable once AppGlobal.UM.maoxianLevel is at least mxLv. The claim sends mxLv as
    /// an encrypted hid to getMxLq.
    /// </summary>
    void getMXResult(WWW www, JsonData jd)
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

        Transform topParent = MXUI.Find("GameObject/content");

        //读取活动时间
        if (JHJsonUtils.optionString(jd["timeData"][0], "starttime") != null && JHJsonUtils.optionString(jd["timeData"][0], "lastTime") != null)
        {
            Text hdTimeTxt = MXUI.Find("Explain/shuom").GetComponent<Text>();
            TimeSpan _time = DateTime.Parse(jd["timeData"][0]["lastTime"].ToString()) - DateTime.Now;
            if (_time.Days < 365)
            {
                hdTimeTxt.text = "活動還剩:" + _time.Days + "天" + _time.Hours + "小時" + _time.Minutes + "分鐘";
            }
            else
            {
                hdTimeTxt.text = "活動長期有效";
            }
        }

        JsonData data = jd["data"];

        List<GameObject> tempItems = new List<GameObject>();

        for (int i = 0; i < data.Count; i++)
        {
            JsonData dataIt = data[i];

            int mxLv = JHJsonUtils.optionInt(dataIt, "mxLv");

            string[] jlArr = JHJsonUtils.optionString(dataIt, "mxJl").Split('|');

            int uid = JHJsonUtils.optionInt(dataIt, "uid");

            GameObject mxItem = Instantiate(hd_MXItem);
            mxItem.transform.SetParent(topParent, false);

            for (int k = 0; k < 5; k++)
            {
                Image icon = mxItem.transform.Find((k + 1) + "/Image").GetComponent<Image>();
                Text num = icon.transform.Find("num").GetComponent<Text>();
                num.text = "";
                if (k < jlArr.Length)
                {
                    string jlIconIdStr = jlArr[k].Split('*')[0];
                    string jlNum = jlArr[k].Split('*')[1];
                    int jlIconId = int.Parse(jlIconIdStr);
                    num.text = "×" + jlNum;

                    if (jlIconId != 0)
                    {
                        icon.overrideSprite = JhUtils.getWuPiIcon(jlIconId.ToString(), false);
                        icon.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId.ToString());
                        });
                    }
                }
                else
                {
                    icon.transform.parent.gameObject.SetActive(false);
                }
            }

            Text mxLvTxt = mxItem.transform.Find("czbg/Text").GetComponent<Text>();
            mxLvTxt.text = mxLv.ToString();

            Button czBtn = mxItem.transform.Find("Button").GetComponent<Button>();
            Text btnDes = czBtn.GetComponentInChildren<Text>();
            Image btnImg = mxItem.transform.Find("Button").GetComponent<Image>();

            if (uid == 0)
            {
                // Unclaimed rows under the required level are greyed with no listener and stay
                // where they were built.
                if (AppGlobal.UM.maoxianLevel >= mxLv)
                {
                    btnDes.text = "領取獎勵";
                    czBtn.onClick.AddListener(() =>
                    {

                        WWWForm wf = new WWWForm();
                        AppGlobal.UM.loding.showLoding();
                        wf.AddField("hid", JHCodeUtil.Encrypt(mxLv.ToString(), AppGlobal.MMKey));
                        HttpUtil hupData = new HttpUtil();
                        hupData.resultHandler += (WWW tempWWW, JsonData tempJd) =>
                        {
                            AppGlobal.UM.loding.closeLoding();
                            if (tempWWW.error != null)
                            {
                                AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
                                return;
                            }
                            if (jd == null)
                            {
                                Debug.Log("json空的");
                                return;
                            }

                            if (tempJd["state"].ToString() != "1")
                            {
                                AppGlobal.UM.messageRect.showMessage(tempJd["msg"].ToString());

                                return;
                            }

                            btnDes.text = "已領取";
                            btnImg.color = Color.gray;
                            czBtn.transform.SetAsLastSibling();
                            czBtn.onClick.RemoveAllListeners();
                            AppGlobal.UM.wuPinJLDig.showWuPin(tempJd["wuPins"]);

                            };

                            hupData.post(AppGlobal.SERVER_IP + ServerAction.getMxLq, wf);
                        });
                }
                else
                {
                    btnDes.text = "冒險不足";
                    btnImg.color = Color.gray;
                }
            }
            else
            {
                btnDes.text = "已領取";
                btnImg.color = Color.gray;
                tempItems.Add(mxItem);
            }
        }

        foreach (GameObject it in tempItems)
        {
            it.transform.SetAsLastSibling();
        }

    }

    /// <summary>
    /// Shows the activity's date range and daily window, caches the texts that updateTime writes,
    /// wires the close button, and restarts a one-second repeating updateTime.
    /// </summary>
    void getXSBZResult(WWW www, JsonData jd)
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
        //time Explain/Days
        Text acDays = XSBZUI.Find("Explain/Days").GetComponent<Text>();
        // Both timeData dates are reformatted as yyyy-MM-dd. DateTime.Parse without a format uses
        // the device's current culture.
        acDays.text = DateTime.Parse(jd["timeData"][0]["starttime"].ToString()).ToString("yyyy-MM-dd") + "日-" + DateTime.Parse(jd["timeData"][0]["lastTime"].ToString()).ToString("yyyy-MM-dd") + "日";

        Text tipsTime = XSBZUI.Find("Explain/TipsTime").GetComponent<Text>();

        JsonData data = jd["data"];

        // Parsed with the invariant culture and kept in fields because updateTime reads them on
        // every tick.
        st1 = float.Parse(data["start1"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
        int star1hour = (int)st1;
        // The fraction of the hour becomes minutes: 12.5 gives 12 and 30, and 9.25 gives 9 and 15.
        // The cast truncates, so 9.999 gives 59.
        int star1Min = (int)((st1 - star1hour) * 60);

        end1 = float.Parse(data["end1"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
        int end1hour = (int)end1;
        int end1Min = (int)((end1 - end1hour) * 60);


        tipsTime.text = "(每天" + star1hour + "點" + star1Min.ToString("D2") + "分—" + end1hour + "點" + end1Min.ToString("D2") + "分）";
        XSBZShowTxt = XSBZUI.Find("Explain/Tips2").GetComponent<Text>();
        XSBZShowTxt2 = XSBZUI.Find("Explain/leftTime").GetComponent<Text>();

        Button MxBt = XSBZUI.transform.Find("MXBtn").GetComponent<Button>();
        MxBt.onClick.RemoveAllListeners();
        MxBt.onClick.AddListener(() =>
        {
            // This button only destroys the activity panel.
            Destroy(this.gameObject);
        });

        // Cancelling first keeps a single repeating updateTime when the page loads again.
        CancelInvoke("updateTime");
        InvokeRepeating("updateTime", 0.0f, 1.0f);
    }

    void getDuiHuanResult(WWW www, JsonData jd)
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
        refreshBZUI(jd);
    }

    /// <summary>
    /// Rebuilds the equipment exchange list. Each data entry gives a target item tagWpid and up to
    /// four requirements wp1 to wp4, each as itemId|count, checked against
    /// UserInfoJH.userWupinList. The exchange button is bound only when every listed requirement is
    /// met.
    /// </summary>
    void refreshBZUI(JsonData jd)
    {
        Transform Content = duiHuanPanel.Find("GameObject/content");
        foreach (Transform child in Content)
        {
            Destroy(child.gameObject);
        }
        JsonData data = jd["data"];
        List<string> needWps = new List<string>();
        List<string> needCts = new List<string>();
        for (int i = 0; i < data.Count; i++)
        {
            // The two lists are shared across rows, so they are emptied at the start of each row.
            needCts.Clear();
            needWps.Clear();
            JsonData dataIt = data[i];
            string targetObjectId = JHJsonUtils.optionString(dataIt, "tagWpid");
            string id = JHJsonUtils.optionString(dataIt, "id");
            GameObject wpItem = Instantiate(hd_DuiHuanItem);
            wpItem.transform.SetParent(Content, false);
            Image tarObjImg = wpItem.transform.Find("TargetBg/targetIcon").GetComponent<Image>();
            tarObjImg.overrideSprite = JhUtils.getWuPiIcon(targetObjectId, false);
            tarObjImg.GetComponent<Button>().onClick.AddListener(()=>
            {
                AppGlobal.UM.zhuangBeiDes.openZbInfo(targetObjectId);
            });

            // Four entries to match wp1 to wp4, filled from the DemandObject children.
            Button[] needIconBtn = new Button[4];
            for (int j = 0; j < wpItem.transform.Find("DemandObject").childCount; j++)
            {
                needIconBtn[j] = wpItem.transform.Find("DemandObject").GetChild(j).GetComponent<Button>();
            }
            

            Button DuiHuanBtn = wpItem.transform.Find("Button").GetComponent<Button>();

            int tempLen = 0;
            for (int m = 0; m < 4; m++)
            {
                string wpss = JHJsonUtils.optionString(dataIt, "wp" + (m + 1));
                if (wpss != null)
                {
                    string[] wps = wpss.Split('|');
                    // Fields without a '|' are ignored and do not count as requirements.
                    if(wps.Length >= 2)
                    {

                        needWps.Add(wps[0]);
                        needCts.Add(wps[1]);
                        needIconBtn[m].image.overrideSprite = JhUtils.getWuPiIcon(wps[0],false);
                        needIconBtn[m].GetComponent<Button>().onClick.AddListener(()=>
                        {
                            AppGlobal.UM.zhuangBeiDes.openZbInfo(wps[0]);
                        });
                        needIconBtn[m].gameObject.SetActive(true);
                        // Starts at 0.6 grey with the required count. It turns white when the
                        // owned stack has enough, or 0.4 grey when the item is owned but short;
                        // items not owned at all keep the 0.6 tint.
                        needIconBtn[m].image.color = new Color(3/5f,3/5f,3/5f,1);
                        needIconBtn[m].transform.Find("num").GetComponent<Text>().text = "<color=#F0FF00FF>需"+wps[1]+"</color>";
                        foreach (WupinData wp in UserInfoJH.userWupinList.Values)
                        {
                            if(wp.wpId == wps[0])
                            {
                                if(wp.count >= int.Parse(wps[1]))
                                {
                                    needIconBtn[m].image.color = new Color(1, 1, 1, 1);
                                    needIconBtn[m].transform.Find("num").GetComponent<Text>().text = "<color=#08FF00FF>滿足"+int.Parse(wps[1])+"個</color>";
                                    tempLen++;
                                }
                                else
                                {
                                    needIconBtn[m].image.color = new Color(2/5f, 2/5f, 2/5f, 1);
                                    needIconBtn[m].transform.Find("num").GetComponent<Text>().text = "<color=#F0FF00FF>需" + int.Parse(wps[1]) + "</color>";
                                }
                                // Stops at the first owned entry with this item id, so only that
                                // entry's count is compared.
                                break;
                            }
                        }
                    }
                }
            }

            int needWpCts = needWps.Count;
            // tempLen counts met requirements. wp1 A|3 and wp2 B|1 with 5 of A and none of B gives
            // 1 of 2, so the button shows the not-enough text. A row with no requirements gives 0
            // of 0 and is enabled.
            if(tempLen == needWpCts)
            {
                DuiHuanBtn.onClick.AddListener(() =>
                {
                    // Asks for confirmation before exchanging, since the dialog warns that all
                    // materials are lost.
                    AppGlobal.UM.dialogisOK.openDialog("是否兌換裝備，你將會失去所有兌換材料", "兌換", "不兌換", () =>
                    {
                        ExchangeObj(id);
                    }, null);
                });
            }
            else
            {
                // GetComponentInChildren returns the button's own Image first, so the button
                // itself is greyed. No listener is added in this branch.
                DuiHuanBtn.GetComponentInChildren<Text>().text = "材料不足";
                DuiHuanBtn.GetComponentInChildren<Image>().color = Color.gray;
            }
        }
    }

    /// <summary>
    /// Posts the row id, encrypted with AppGlobal.MMKey, as id to sureBzdh; maichu_resultHandler
    /// handles the reply.
    /// </summary>
    void ExchangeObj(string id)
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil mcHUtil = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("id", JHCodeUtil.Encrypt((id).ToString(), AppGlobal.MMKey));
        mcHUtil.resultHandler += maichu_resultHandler;
        mcHUtil.post(AppGlobal.SERVER_IP + ServerAction.sureBzdh, wf);
    }
    void maichu_resultHandler(WWW www, JsonData jd)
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

        
        // Each consumed item (id, ct) is removed from the local inventory before the redraw, so
        // refreshBZUI checks requirements against the updated counts.
        JsonData deleWps = jd["dele"];
        for (int i = 0; i < deleWps.Count; i++)
        {
            string deleId = JHJsonUtils.optionString(deleWps[i], "id");
            int deleCt = JHJsonUtils.optionInt(deleWps[i], "ct");
            JHDataTools.removeUserWuPin(deleId, deleCt);
        }
        AppGlobal.UM.wuPinJLDig.showWuPin(jd["wuPins"]);
        // The rebuild reads jd["data"] from this same reply, so the exchange reply must carry the
        // refreshed list.
        refreshBZUI(jd);
    }

    /// <summary>
    /// Runs every second. It turns AppGlobal.loginTime, parsed as whole seconds, into seconds since
    /// midnight after an eight-hour shift, then checks whether that lies between st1 and end1
    /// hours. Inside the window it shows the time left until end1; outside it hides the countdown.
    /// </summary>
    void updateTime()
    {
        if (XSBZShowTxt2 != null)
        {
            long currtenTimeLocked = long.Parse(AppGlobal.loginTime);
            currtenTimeLocked += 8 * 3600;
            // Adds eight hours and keeps the remainder of a day (86400 seconds). For example, a
            // result of 45600 is 12:40:00.
            currtenTimeLocked %= 24 * 3600;
            if (st1 * 3600 <= currtenTimeLocked && currtenTimeLocked <= end1 * 3600)
            {
                XSBZShowTxt.text = "限時捕捉已經開始！本輪剩余時間：";
                // With end1 13 (46800 seconds) and 45600 now, 1200 seconds remain, shown as
                // 00:20:00.
                currtenTimeLocked = (long)(end1 * 3600 - currtenTimeLocked);

                int currHours = (int)(currtenTimeLocked / 3600);
                long currMins = (currtenTimeLocked % 3600);
                int currMin = (int)(currMins / 60);
                int currSec = (int)(currMins % 60);
                // The countdown text is activated only when it was hidden, so each in-window tick
                // after the first just updates the text.
                if (!XSBZShowTxt2.gameObject.activeSelf)
                {
                    XSBZShowTxt2.gameObject.SetActive(true);
                }
                XSBZShowTxt2.text = "本輪活動剩余時間" + "<color=green>:</color>" + currHours.ToString("D2") + "<color=green>:</color>" + currMin.ToString("D2") + "<color=green>:</color>" + currSec.ToString("D2");
            }
            else
            {
                if (XSBZShowTxt2.gameObject.activeSelf)
                {
                    XSBZShowTxt2.gameObject.SetActive(false);
                }
                XSBZShowTxt.text = "活動尚未開始";
            }
        }
    }

}
