/*
 * Runs a tribe window with tabs for tribe info, members, construction, a contribution shop, join
 * applications and resource raids, plus buttons that open faction-fight and boss dialogs. Tab
 * buttons call click, which shows one panel at a time through currentGm and starts that panel's
 * server request. Each request encrypts its form fields with JHCodeUtil.Encrypt and
 * AppGlobal.MMKey and posts through HttpUtil. Its handler closes the loading overlay, then stops
 * on a network error, a null reply or a state other than "1" before filling the UI. Rows chosen in
 * the member and application lists store uids in fields that the later kick, appoint, inspect and
 * approve calls read.
 */
using LitJson;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class InBuLuo : MonoBehaviour
{
    /// <summary>
    /// Titles indexed by a member's zhiweiLv from the server, so that value must stay within 0..4.
    /// Levels 1 and 2 also unlock notice editing and an extra bonus share in
    /// buLuoInfo_resultHandler.
    /// </summary>
    public static readonly string[] zhiweiLevel = { "無", "酋長", "小酋長", "勇者", "村民" };

    public Image zhongZuIcon;
    private GameObject lqgzGameObj;
    private InputField inputField;
    private Text noticeText;
    private HttpGetMsg HGM;
    private GameObject noticeUI;
    private GameObject btns;
    /// <summary>
    /// Raw notice text from the server, which can still contain the '∮' separator before the author
    /// signature. bianJiNotice cuts the editable part out of it.
    /// </summary>
    private string ggTxt = string.Empty;
    public RectTransform selectImage;
    public GameObject chengyuanGm;
    public GameObject jianSheGm;
    public GameObject shenQingGm;
    public GameObject shopGm;
    public GameObject ziyuanQiangDuo;
    public GameObject seleShuLianZZ;
    /// <summary>
    /// The tab panel now on screen. click hides it before swapping, so it must never be null once
    /// click runs.
    /// </summary>
    private GameObject currentGm;
    private UIUtilManager UM;
    public Text buLuoInfoTxt;
    public Text blNameTxt;
    public Transform itemParent;
    public GameObject item;
    /// <summary>
    /// Uid of the member row last clicked. tiChuBuLuo, renMing and chengyuanInfoClcik all act on
    /// this member, and it stays null until a row is clicked.
    /// </summary>
    private string currentBlUid;
    public GameObject zhuChuGM;
    public Text zhuChuText;
    public GameObject shuLianDuGm;
    public Transform addItemParent;
    public GameObject shenQingItem;
    public GameObject shenQingDig;
    public Text shenQingItemTitle;
    /// <summary>
    /// Applicant uid and tribe id from the application row last clicked. optShenQing refuses to
    /// send while either one is null.
    /// </summary>
    private string currentShenQinUid;
    private string currentBlId;
    /// <summary>
    /// Construction type saved by jianShe and sent later by goJianShe once a race is picked.
    /// </summary>
    private int currentJianSheType;
    /// <summary>
    /// Arming flag for the two-click confirmation on chieftain transfer. wtime clears it again.
    /// </summary>
    private bool isZhuanQiuZHang;
    public GameObject renMingP1;
    public GameObject renMingP2;
    public Text currentGongXianTxt;
    public Transform qiangduoItemParent;
    public GameObject qiangduoItem;
    public Text blQiangTitleTxt;

    private void Awake()
    {
        // Finds the message poller by its scene path. OnEnable reads its red-point data, so this
        // object must exist before the window is enabled.
        UM = AppGlobal.UM;
        HGM = GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>();
        Transform t = currentGongXianTxt.transform.parent.Find("content");
        // Item ids matched to the shop's "content" children by position. The first child gets
        // "2003", the second "21", and so on, so that container must not have more than eight
        // children or the index runs past the array.
        string[] wupinid = { "2003", "21", "25", "28", "12", "1004", "7100", "2001" };
        int j = 0;
        foreach (Transform t2 in t)
        {
            t2.Find("Image/border").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(wupinid[j++], false);
        }
        // These lookups depend on the prefab layout, and several of them walk up from this
        // transform to its parent. Moving the window in the hierarchy breaks them.
        lqgzGameObj = transform.Find("dg/buLuoInfo/Button").gameObject;
        noticeUI = transform.parent.Find("nociteUI").gameObject;
        noticeText = noticeUI.transform.Find("notice").GetComponent<Text>();
        inputField = noticeText.transform.Find("InputField").GetComponent<InputField>();
        btns = noticeUI.transform.Find("btns").gameObject;
    }

    public void showWZCK(Transform t)
    {
        // Sets the parent for the next instantiated dialog before instenceGm creates "dialog/blck"
        // under t.
        AppGlobal.UM.setParent(t);
        AppGlobal.UM.instenceGm("dialog/blck");
    }

    private void OnEnable()
    {
        // Points currentGm at the info panel first, because click(0) starts by hiding currentGm
        // and needs an object to work on.
        currentGm = buLuoInfoTxt.transform.parent.parent.gameObject;
        click(0);
        startShowNotice();
        // Each red-point key above zero shows a tip badge on its button. Otherwise any old badge
        // is removed, so the badges match the poller's latest data every time the window opens.
        if (JHJsonUtils.optionInt(HGM.getRedPointData, "blzzResult") > 0)
        {
            AppGlobal.UM.ShowTipsHas(transform.Find("blPk"), new Vector3(78, 0, 1), new Vector3(0.9f, 0.9f, 1f));
        }
        else
        {
            AppGlobal.UM.DestoryTipsHas(transform.Find("blPk"));
        }

        if (JHJsonUtils.optionInt(HGM.getRedPointData, "blbsResult") > 0)
        {
            AppGlobal.UM.ShowTipsHas(transform.Find("blBoss"), new Vector3(78, 0, 1), new Vector3(0.9f, 0.9f, 1f));
        }
        else
        {
            AppGlobal.UM.DestoryTipsHas(transform.Find("blBoss"));
        }

        if (JHJsonUtils.optionInt(HGM.getRedPointData, "blgzResult") > 0)
        {
            AppGlobal.UM.ShowTipsHas(transform.Find("dg/buLuoInfo/Button"), new Vector3(70, 16, 1), new Vector3(0.9f, 0.9f, 1f));
        }
        else
        {
            AppGlobal.UM.DestoryTipsHas(transform.Find("dg/buLuoInfo/Button"));
        }
    }

    public void SetSelectImage(RectTransform tf)
    {
        if (tf != null)
        {
            // Re-parents the selection highlight under the chosen tab and zeroes its anchored
            // position, so it sits centred on that tab.
            selectImage.SetParent(tf);
            selectImage.anchoredPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Cases 0–5 swap the visible panel and, except for case 2 which only shows the construction
    /// panel, fetch fresh data for it. Case 6 opens the faction fight with the tribe id and shown
    /// name, then destroys this window's grandparent, which closes the whole tribe UI. Case 7 adds
    /// the boss dialog as a child of this window. Any other value only closes the proficiency
    /// picker.
    /// </summary>
    public void click(int typeId)
    {
        if (seleShuLianZZ.activeSelf)
        {
            seleShuLianZZ.SetActive(false);
        }
        switch (typeId)
        {
            case 0:
                currentGm.SetActive(false);
                currentGm = buLuoInfoTxt.transform.parent.parent.gameObject;
                currentGm.SetActive(true);
                getBuLuoInFo();
                break;
            case 1:
                currentGm.SetActive(false);
                currentGm = chengyuanGm;
                currentGm.SetActive(true);
                getBuLuoChengYuan();
                break;
            case 2:
                currentGm.SetActive(false);
                currentGm = jianSheGm;
                currentGm.SetActive(true);
                break;
            case 3:
                currentGm.SetActive(false);
                currentGm = shopGm;
                currentGm.SetActive(true);
                selectCanGongXian();
                break;
            case 4:
                currentGm.SetActive(false);
                currentGm = shenQingGm;
                currentGm.SetActive(true);
                getShenQing();
                break;
            case 5:
                currentGm.SetActive(false);
                currentGm = ziyuanQiangDuo;
                currentGm.SetActive(true);
                getQiangDuoList();
                break;
            case 6:
                GameObject bpff = Instantiate(Resources.Load<GameObject>("dialog/banpaiFight"));
                bpff.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
                FightOfFaction fof = bpff.GetComponent<FightOfFaction>();
                fof.buluoId = UM.blId;
                // Takes the name from the label filled by the info reply, so it is empty if that
                // reply has not arrived yet.
                fof.buluoName = blNameTxt.text;
                Destroy(transform.parent.parent.gameObject);
                break;
            case 7:
                GameObject bpBOSS = Instantiate(Resources.Load<GameObject>("dialog/buluoboss"));
                bpBOSS.transform.SetParent(transform, false);
                break;
        }
    }

    private void OnDisable()
    {
        // Hides the active panel, so the next OnEnable starts with no tab left visible before
        // click(0).
        currentGm.SetActive(false);
    }

    private void getBuLuoInFo()
    {
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm w = new WWWForm();
        w.AddField("blId", JHCodeUtil.Encrypt(UM.blId, AppGlobal.MMKey));
        hu.resultHandler += buLuoInfo_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.buLuoInfo, w);
    }

    private void buLuoInfo_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // Reads the bonus array before jd is replaced by its "data" node, which would make the
        // array unreachable.
        JsonData jiacheng = jd["jiachengArr"];
        jd = jd["data"];
        string zhongzuStr = JhDataInfo.getZhongzu(jd["zhongzu"].ToString());
        zhongZuIcon.overrideSprite = Resources.Load<Sprite>("zhongzu/" + zhongzuStr);
        blNameTxt.text = jd["blName"].ToString();
        int level = int.Parse(jd["lv"].ToString());
        // Member cap grows by 10 per level from a base of 40. For example, level 3 gives 40 + 2 ×
        // 10 = 60.
        int maxChengYuan = 40 + (level - 1) * 10;
        // Parsed with the invariant culture so a decimal point reads the same on every device
        // locale.
        float jiachengBei = float.Parse(jiacheng["vals"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
        int zhiweiLevel = int.Parse(jd["zhiweiLv"].ToString());
        // The bonus is the level times the per-level value, plus one more share for a viewer with
        // title level 1 or 2. For example, at level 3 with vals 0.5 it is 1.5, or 2.0 for those
        // titles.
        float allVals = level * jiachengBei;
        if (zhiweiLevel == 1 || zhiweiLevel == 2)
        {
            allVals += jiachengBei;
            // The notice edit and submit buttons are visible only for title levels 1 and 2.
            btns.SetActive(true);
        }
        else
        {
            btns.SetActive(false);
        }
        // Shows the salary button when isLq is "0". This code only ever hides it again in
        // lqxs_resultHandler.
        if (jd["isLq"].ToString() == "0")
        {
            lqgzGameObj.SetActive(true);
        }
        buLuoInfoTxt.text = "部落：" + jd["blName"] + "\n酋長:" + jd["nickName"] + "\n種族:" + zhongzuStr
            + "\n等級:" + level + "(" + jd["exp"] + "/" + jd["needExp"] + ")" + "\n成員數量:" + jd["ct"] +
            "/" + maxChengYuan + "\n當前加成：" + jiacheng["name"] + "+" + allVals + "\n資源:" + jd["ziyuan"];
    }

    private void getBuLuoChengYuan()
    {
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm w = new WWWForm();
        w.AddField("blId", JHCodeUtil.Encrypt(UM.blId, AppGlobal.MMKey));
        hu.resultHandler += buLuoChengYuan_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.buLuoChengYuan, w);
    }

    private void buLuoChengYuan_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // Clears the old rows before rebuilding. Destroy takes effect at the end of the frame, so
        // childCount stays stable while this loop runs.
        for (int i = 0; i < itemParent.childCount; i++)
        {
            Destroy(itemParent.GetChild(i).gameObject);
        }
        if (jd["state"].ToString() == "1")
        {
            JsonData cyJd = jd["data"];
            for (int i = 0; i < cyJd.Count; i++)
            {
                GameObject gm = Instantiate<GameObject>(item);
                gm.transform.SetParent(itemParent, false);
                Text mingci = gm.transform.Find("mingci").GetComponent<Text>();
                mingci.text = cyJd[i]["level"].ToString();
                Text val1 = gm.transform.Find("val1").GetComponent<Text>();
                string ncName = cyJd[i]["nickName"].ToString();
                val1.text = ncName;
                // Maps the numeric title level to its label through the static zhiweiLevel table,
                // not through the local int of the same name in buLuoInfo_resultHandler.
                string val2Str = zhiweiLevel[int.Parse(cyJd[i]["zhiweiLv"].ToString())];
                Text val2 = gm.transform.Find("val2").GetComponent<Text>();
                val2.text = val2Str;
                Text val3 = gm.transform.Find("val3").GetComponent<Text>();
                val3.text = cyJd[i]["gongxian"].ToString();
                Text val4 = gm.transform.Find("val4").GetComponent<Text>();
                val4.text = cyJd[i]["zhouGongXian"].ToString();
                Text val5 = gm.transform.Find("val5").GetComponent<Text>();
                // Parses the server timestamp and keeps only the date part for display.
                val5.text = System.DateTime.Parse(cyJd[i]["lastTime"].ToString()).ToString("yyyy-MM-dd");
                // These are copied into per-iteration locals so each row's click handler captures
                // its own member and not the last one in the loop.
                string crurruid = cyJd[i]["uid"].ToString();
                gm.GetComponent<Button>().onClick.AddListener(() =>
                {
                    currentBlUid = crurruid;
                    zhuChuText.text = ncName;
                    UM.setActiveForAnim(zhuChuGM, true, 0, true, true);
                });
            }
        }
    }

    public void startShowNotice()
    {
        AppGlobal.UM.showGmScritp.showGM(noticeUI);
        getNotice();
    }

    public void tiChuBuLuo()
    {
        // Closes the kick-confirm dialog before validating, so it is dismissed even when no member
        // is selected.
        UM.setActiveForAnim(zhuChuGM, false, 0, true, true);
        if (currentBlUid == null)
        {
            UM.messageRect.showMessage("你還未選擇");
            return;
        }
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm w = new WWWForm();
        w.AddField("tiChuUid", JHCodeUtil.Encrypt(currentBlUid, AppGlobal.MMKey));
        hu.resultHandler += tiChuBuLuo_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.tiChuBuLuo, w);
    }

    private void tiChuBuLuo_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        zhuChuGM.SetActive(false);
        // On success this reloads the member tab, so the removed member disappears from the list.
        click(1);
    }

    public void jianShe(int jianSheType)
    {
        // Only saves the type and opens the race picker. The request goes out when goJianShe is
        // called with the chosen race.
        currentJianSheType = jianSheType;
        UM.setActiveForAnim(shuLianDuGm, true, 0, true, true);
    }

    public void goJianShe(string zhongzu)
    {
        // The picker closes itself only for type 0. For other types it stays open across requests.
        if (currentJianSheType == 0)
        {
            UM.setActiveForAnim(shuLianDuGm, false, 0, true, true);
        }
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm w = new WWWForm();
        w.AddField("jianSheType", JHCodeUtil.Encrypt(currentJianSheType.ToString(), AppGlobal.MMKey));
        w.AddField("zhongzu", JHCodeUtil.Encrypt(zhongzu, AppGlobal.MMKey));
        hu.resultHandler += jianShe_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.jianShe, w);
    }

    private void jianShe_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        UM.jinBi.text = jd["jinbi"].ToString();
        UM.zuanShi.text = jd["zuanshi"].ToString();
        // Replaces the stored proficiency data with the server's array after a successful build,
        // along with gold and diamonds.
        UserInfoJH.ShuLianDus = jd["shulianArr"];
    }

    private void getShenQing()
    {
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm w = new WWWForm();
        w.AddField("blId", JHCodeUtil.Encrypt(UM.blId, AppGlobal.MMKey));
        hu.resultHandler += buLuoShenQing_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.buLuoShenQing, w);
    }

    private void buLuoShenQing_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        for (int i = 0; i < addItemParent.childCount; i++)
        {
            Destroy(addItemParent.GetChild(i).gameObject);
        }
        if (jd["state"].ToString() == "1")
        {
            JsonData cyJd = jd["data"];
            for (int i = 0; i < cyJd.Count; i++)
            {
                GameObject gm = Instantiate<GameObject>(shenQingItem);
                gm.transform.SetParent(addItemParent, false);
                Text mingci = gm.transform.Find("mingci").GetComponent<Text>();
                mingci.text = cyJd[i]["level"].ToString();
                Text val1 = gm.transform.Find("val1").GetComponent<Text>();
                string ncName = cyJd[i]["nickName"].ToString();
                val1.text = ncName;
                string val2Str = cyJd[i]["vipLevel"].ToString();
                Text val2 = gm.transform.Find("val2").GetComponent<Text>();
                val2.text = val2Str;
                Text val3 = gm.transform.Find("val3").GetComponent<Text>();
                val3.text = cyJd[i]["mingWang"].ToString();
                string crurruid = cyJd[i]["uid"].ToString();
                // Each application row carries its own tribe id, and approval sends that id rather
                // than UM.blId.
                string cbid = cyJd[i]["blid"].ToString();
                gm.GetComponent<Button>().onClick.AddListener(() =>
                {
                    currentShenQinUid = crurruid;
                    currentBlId = cbid;
                    shenQingItemTitle.text = ncName;
                    UM.setActiveForAnim(shenQingDig, true, 0, true, true);
                });
            }
        }
    }

    public void optShenQing(int opType)
    {
        // Hides the application dialog first. opType comes straight from the calling button and is
        // sent unchanged.
        UM.setActiveForAnim(shenQingDig, false, 0, true, true);
        if (currentShenQinUid == null || currentBlId == null)
        {
            UM.messageRect.showMessage("你還未選擇");
            return;
        }
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm w = new WWWForm();
        w.AddField("sqUid", JHCodeUtil.Encrypt(currentShenQinUid, AppGlobal.MMKey));
        w.AddField("blId", JHCodeUtil.Encrypt(currentBlId, AppGlobal.MMKey));
        w.AddField("opType", JHCodeUtil.Encrypt(opType.ToString(), AppGlobal.MMKey));
        hu.resultHandler += optShenQing_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.optShenQing, w);
    }

    private void optShenQing_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
        // Reloads the application tab whether or not the server accepted the action, so the list
        // always reflects the server.
        click(4);
        if (jd["state"].ToString() != "1")
        {
            return;
        }
    }

    /// <summary>
    /// Asks for confirmation first, and exitBuLuo only runs when the confirm button is pressed.
    /// </summary>
    private void exitBuLuoClick()
    {
        UM.dialogisOK.openDialog("確定退出部落？", "確定", "取消", exitBuLuo, null);
    }

    public void exitBuLuo()
    {
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm w = new WWWForm();
        hu.resultHandler += exitBuLuo_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.exitBuLuo, w);
    }

    private void exitBuLuo_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        // Setting the tribe id to "0" marks the player as having no tribe before the window tree
        // is destroyed.
        UM.blId = "0";
        Destroy(transform.parent.parent.gameObject);
    }

    /// <summary>
    /// Keeps the transfer arm open for 1.2 seconds, a little longer than the one second the prompt
    /// mentions.
    /// </summary>
    private IEnumerator wtime()
    {
        yield return new WaitForSeconds(1.2f);
        isZhuanQiuZHang = false;
    }

    /// <summary>
    /// Type 1 is the chieftain transfer and needs a second call while isZhuanQiuZHang is still set.
    /// The first call only arms the flag and shows a prompt. Other types send right away, with the
    /// target taken from currentBlUid.
    /// </summary>
    public void renMing(int type)
    {
        if (type == 1 && !isZhuanQiuZHang)
        {
            isZhuanQiuZHang = true;
            StartCoroutine(wtime());
            UM.messageRect.showMessage("你確定要轉讓酋長之位？，在1秒內再次點擊以確定");
            return;
        }
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm w = new WWWForm();
        w.AddField("type", JHCodeUtil.Encrypt(type.ToString(), AppGlobal.MMKey));
        w.AddField("taUid", JHCodeUtil.Encrypt(currentBlUid, AppGlobal.MMKey));
        hu.resultHandler += renMingBuLuo_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.renMingBuLuo, w);
    }

    private void renMingBuLuo_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        // On success this closes the appointment panel's container, resets it to its first page
        // for next time and reloads the member list.
        renMingP2.transform.parent.gameObject.SetActive(false);
        renMingP1.SetActive(true);
        renMingP2.SetActive(false);
        click(1);
    }

    public void selectCanGongXian()
    {
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm w = new WWWForm();
        hu.resultHandler += selectCanGongXian_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.selectCanGongXian, w);
    }

    private void selectCanGongXian_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        currentGongXianTxt.text = "當前可用貢獻度：<color=white>"+jd["canGongXian"].ToString()+"</color>";
    }

    public void buyGoods(int type)
    {
        // The exchange request is sent only when the confirm button runs the lambda, which passes
        // along the captured type.
        AppGlobal.UM.dialogisOK.openDialog("是否確定兌換該物品?", "確定", "取消", () =>
        {
            ExchangeGood(type);
        }, null);
    }

    private void ExchangeGood(int type)
    {
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm w = new WWWForm();
        w.AddField("type", JHCodeUtil.Encrypt(type.ToString(), AppGlobal.MMKey));
        hu.resultHandler += buyGoods_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.buyGoods, w);
    }

    private void buyGoods_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        // Adds the received items to the local inventory from the same reply, then shows the
        // remaining contribution from its "gongxian" field.
        JHDataTools.addUserWuPin(jd);
        UM.playAudio(UM.audioManager.b_god, false);
        currentGongXianTxt.text = "當前可用貢獻度：<color=white>" + jd["gongxian"].ToString() + "</color>";
    }

    public void getQiangDuoList()
    {
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm w = new WWWForm();
        w.AddField("blId", JHCodeUtil.Encrypt(UM.blId, AppGlobal.MMKey));
        hu.resultHandler += getQiangDuoList_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getQiangDuoList, w);
    }

    private void getQiangDuoList_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        for (int i = 0; i < qiangduoItemParent.childCount; i++)
        {
            Destroy(qiangduoItemParent.GetChild(i).gameObject);
        }
        if (jd["state"].ToString() == "1")
        {
            // The header shows the player's own tribe resources. Each row below is a raid target
            // whose button sends that row's "id" as tuid.
            blQiangTitleTxt.text = "當前部落資源:\n" + jd["ziyuan"].ToString();
            JsonData cyJd = jd["data"];
            for (int i = 0; i < cyJd.Count; i++)
            {
                GameObject gm = Instantiate<GameObject>(qiangduoItem);
                gm.transform.SetParent(qiangduoItemParent, false);
                Text val1 = gm.transform.Find("nickName").GetComponent<Text>();
                val1.text = cyJd[i]["nickName"].ToString();
                Text val2 = gm.transform.Find("val1").GetComponent<Text>();
                val2.text = cyJd[i]["blName"].ToString();
                Text val4 = gm.transform.Find("val2").GetComponent<Text>();
                val4.text = cyJd[i]["level"].ToString();
                Button but = gm.transform.Find("val3").GetComponent<Button>();
                string tuid = cyJd[i]["id"].ToString();
                but.onClick.AddListener(() =>
                {
                    blQiangDuo(tuid);
                });
            }
        }
    }

    public void blQiangDuo(string tuid)
    {
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm w = new WWWForm();
        w.AddField("tuid", JHCodeUtil.Encrypt(tuid, AppGlobal.MMKey));
        hu.resultHandler += blQiangDuo_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.blQiangDuo, w);
    }

    private void blQiangDuo_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // Battle labels are the player's own nickname and the opponent's nickname from the reply,
        // in that order.
        string[] names = { UM.nickName.text, jd["nickName"].ToString() };
        // Sets the adventure level to 1 before the fight starts. The callback reloads the raid
        // list after the fight, so the targets and resources shown are current.
        UM.PC.currentMaoXianLv = 1;
        UM.PC.startPK(jd, names, () =>
        {
            getQiangDuoList();
        }, -1, 0, null);
        // Only a win fills and shows the reward panel, with the contribution and resources the
        // server granted.
        if (jd["shengli"].ToString() == "1")
        {
            UM.PC.JL.gameObject.SetActive(true);
            UM.PC.JL.expTxt.text = "貢獻+" + jd["gongxian"].ToString();
            UM.PC.JL.jinbiTxt.text = "資源+" + jd["ziyuan"].ToString();
        }
    }

    public void chengyuanInfoClcik()
    {
        // Opens the profile of the member row last clicked. currentBlUid is null until a row is
        // picked.
        UM.SUI.showUsInfo(currentBlUid);
    }

    public void clearAllSq()
    {
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm w = new WWWForm();
        hu.resultHandler += clearsq_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.clearAllSq, w);
    }

    private void clearsq_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
        // Reloads the application tab whatever the result, so a cleared list shows up at once.
        click(4);
        if (jd["state"].ToString() != "1")
        {
            return;
        }
    }

    public void lqxs()
    {
        // Confirms before claiming, and lqxsOk sends the request only if the claim button is
        // pressed.
        UM.dialogisOK.openDialog("確定領取今日工資？(建議在21:00后領取,部落資源越多薪水越高噢！)", "領取", "取消", lqxsOk, null);
    }

    public void lqxsOk()
    {
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm w = new WWWForm();
        hu.resultHandler += lqxs_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.lqblgz, w);
    }

    private void lqxs_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            AppGlobal.UM.jinBi.text = jd["jinbi"].ToString();
            // After a successful claim this hides the button, drops its badge and resets the
            // poller's "blgzResult" to "0", so the next OnEnable does not show the badge again.
            lqgzGameObj.SetActive(false);
            AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_god, false);
            AppGlobal.UM.DestoryTipsHas(transform.Find("dg/buLuoInfo/Button"));
            GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().setRedPointData("blgzResult", "0");
        }
    }

    private void getNotice()
    {
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm w = new WWWForm();
        w.AddField("blId", JHCodeUtil.Encrypt(UM.blId, AppGlobal.MMKey));
        hu.resultHandler += getNotice_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getNotice, w);
    }

    private void getNotice_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() == "1")
        {
            ggTxt = jd["notice"].ToString();
            // Shows the whole stored notice, author line included, with only the '∮' separator
            // removed.
            noticeText.text = ggTxt.Replace("∮", string.Empty);
        }
        else
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
        }
    }

    public void bianJiNotice()
    {
        noticeText.enabled = false;
        inputField.gameObject.SetActive(true);
        // Loads only the text before the first '∮' into the editor and removes newlines, which
        // leaves out the signature. An empty notice gives an empty editor.
        inputField.text = ggTxt.Split('∮')[0].Replace("\n", string.Empty);
    }

    public void tiJiaoNotice()
    {
        // The first press opens the editor and stops, so the notice is only sent after the user
        // has had a chance to edit it.
        if (!inputField.gameObject.activeSelf)
        {
            bianJiNotice();
            AppGlobal.UM.messageRect.showMessage("請先編輯公告！");
            return;
        }
        // Rejects 128 characters or more, so the longest allowed body is 127 characters before the
        // signature is added.
        if (inputField.text.Length >= 128)
        {
            AppGlobal.UM.messageRect.showMessage("不能超過128個字符");
            return;
        }
        // A '∮' typed by the user becomes '*', so the only separator left in the notice is the one
        // placed before the author signature.
        string content = inputField.text.Replace("∮", "*");
        content = content + "\n∮             -" + AppGlobal.UM.nickName.text;
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm w = new WWWForm();
        w.AddField("notice", JHCodeUtil.Encrypt(content, AppGlobal.MMKey));
        w.AddField("blId", JHCodeUtil.Encrypt(UM.blId, AppGlobal.MMKey));
        hu.resultHandler += tjnotice_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.tjBlNotice, w);
    }

    private void tjnotice_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            // Stores the edited body without the signature line that was sent, and shows the part
            // before any '∮' before closing the editor.
            ggTxt = inputField.text;
            noticeText.text = inputField.text.Split('∮')[0];
            noticeText.enabled = true;
            inputField.gameObject.SetActive(false);
        }
    }
}
