/*
 * Runs a two-mode merge panel: equipment mode casts five same-level items into one, and gene mode
 * fuses two copies of the same gene. Clicking a slot in addWuPin opens a picker, refreshUI lists
 * the inventory items that qualify, and clicking one runs showWpInfo and selectedWupin, which
 * stage the pick in tempSubmitDic under a slot index. enterClick copies staged picks into
 * submitDic and shows the coin cost. goHeCheng joins submitDic values into one encrypted form
 * field and posts it; the reply handler updates local inventory and plays an effect coroutine. The
 * mode flag, currentLv and currentJYId are shared filters, and reLoad resets them when the mode
 * switches or the panel is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class ZhuZao : MonoBehaviour
{


    public AudioClip datieAudio;
    /// <summary>
    /// Committed picks keyed by slot index, valued by the user item id (uWpId); goHeCheng sends
    /// these values and the reply handler removes them from local inventory.
    /// </summary>
    public Dictionary<int, string> submitDic = new Dictionary<int, string>();//正在提交的

    private Button castingBt;
    private Button fuseBt;
    private Text tipText;
    private Text submitBtText;
    private GameObject castingListPanel;
    private GameObject fuseListPanel;
    private Image resultJiYin;

    /// <summary>
    /// Picks staged in the picker, with the same shape as submitDic; it can hold entries that are
    /// not yet in submitDic until enterClick merges them.
    /// </summary>
    public Dictionary<int, string> tempSubmitDic = new Dictionary<int, string>();//选择的装备

    /// <summary>
    /// User item id of the last clicked list entry; reset to "-1" each time the picker opens.
    /// </summary>
    public string currentWpId = "-1";

    private Text ShuXing;

    private GameObject Effect;
    private GameObject effect2;
    private GameObject effectMask;

    public AudioClip successAudio;

    /// <summary>
    /// Level filter for equipment mode: -1 means no filter, otherwise refreshUI lists only items of
    /// this wpLevel; showWpInfo sets it from each clicked item.
    /// </summary>
    private int currentLv = -1;

    /// <summary>
    /// Gene filter for gene mode: empty means no filter, otherwise refreshUI lists only genes with
    /// this wpId, so both fused genes are the same kind.
    /// </summary>
    private string currentJYId = string.Empty;

    public Image[] addZBButtons;
    public Image[] addJYButtons;

    public Text needGodTxt;

    public GameObject selectZbGm;

    public Sprite defaultWpIcon;
    public Sprite defaultOverImg;
    public Image overImg;
    public Text nameTxt;
    public Text pingjiaTxt;
    public Text desTxt;
    public Transform wuPinParent;
    public WuPinGmselect wpItem;

    /// <summary>
    /// Widgets are found by fixed hierarchy paths, so a renamed child makes Find return null and
    /// GetComponent throw; the tab buttons only respond after this runs.
    /// </summary>
    void Start()
    {
        castingBt = transform.Find("Synthesis/castingBt").GetComponent<Button>();
        fuseBt = transform.Find("Synthesis/fuseBt").GetComponent<Button>();
        tipText = transform.Find("Synthesis/shuoming/shuoming").GetComponent<Text>();
        submitBtText = transform.Find("Synthesis/submit/Text").GetComponent<Text>();
        castingListPanel = transform.Find("Synthesis/castingList").gameObject;
        fuseListPanel = transform.Find("Synthesis/fuseList").gameObject;
        resultJiYin = fuseListPanel.transform.Find("result/zb2").GetComponent<Image>();
        castingBt.onClick.AddListener(Casting);
        fuseBt.onClick.AddListener(Fuse);

        ShuXing = transform.Find("Synthesis/ShuXing/ShuXing").GetComponent<Text>();
        Effect = transform.Find("Synthesis/Effect").gameObject;
        effect2 = transform.Find("Synthesis/Effect2").gameObject;
        effectMask = transform.Find("Synthesis/EffectMask").gameObject;
    }


    /// <summary>
    /// True is equipment casting and false is gene fusion; it selects the slot array, list filter,
    /// server action, cost text and effect coroutine.
    /// </summary>
    private bool isZhuangBei = true;

    private void Fuse()
    {

        isZhuangBei = false;
        // Brightens the active tab's label and dims the other over 0.25 s; Casting does the mirror
        // image.
        fuseBt.transform.Find("Text").GetComponent<Text>().DOColor(new Color(1, 235 / 255f, 173 / 255f, 1), 0.25f);
        castingBt.transform.Find("Text").GetComponent<Text>().DOColor(new Color(171 / 255f, 158 / 255f, 118 / 255f, 1), 0.25f);

        castingListPanel.SetActive(false);
        fuseListPanel.SetActive(true);
        submitBtText.text = "融合";
        tipText.text = "使用相同的兩個基因進行融合，可以合成一個新的同種基因，有概率出現新技能，且有低概率獲得雙技能(商店購買的基因無法融合)。";
        // Clears all picks and filters so items chosen in the other mode can't be submitted.
        reLoad();
    }
    void Casting()
    {

        isZhuangBei = true;
        fuseBt.transform.Find("Text").GetComponent<Text>().DOColor(new Color(171 / 255f, 158 / 255f, 118 / 255f, 1), 0.25f);

        castingBt.transform.Find("Text").GetComponent<Text>().DOColor(new Color(1, 235 / 255f, 173 / 255f, 1), 0.25f);

        castingListPanel.SetActive(true);
        fuseListPanel.SetActive(false);
        submitBtText.text = "鑄造";
        tipText.text = "使用5個同等級的裝備，可以合成一個隨機該等級裝備，有概率提升裝備等級(無法提升到SSS)。";
        reLoad();
    }
    public void goHeCheng()
    {
        if (isZhuangBei)
        {
            // Equipment casting needs five committed slots and gene fusion needs two; staged but
            // uncommitted picks don't count.
            if (submitDic.Count < 5)
            {
                AppGlobal.UM.messageRect.showMessage("請添加滿5個同等級材料");
                return;
            }
        }
        else
        {
            if (submitDic.Count < 2)
            {
                AppGlobal.UM.messageRect.showMessage("請添加2相同基因");
                return;
            }
        }
        string wupinJson = string.Empty;
        // Reads keys 0..Count-1 in order and appends a bar after each, e.g. {0:"a",1:"b"} gives
        // "a|b|".
        for (int i = 0; i < submitDic.Count; i++)
        {
            wupinJson += submitDic[i] + "|";
        }
        AppGlobal.UM.playAudio(datieAudio, false);
        AppGlobal.UM.loding.showLoding();
        HttpUtil h = new HttpUtil();
        WWWForm fd = new WWWForm();
        // Both branches send the same encrypted field and share one reply handler; only the server
        // action differs.
        if (isZhuangBei)
        {
            fd.AddField("wpInfo", JHCodeUtil.Encrypt(wupinJson, AppGlobal.MMKey));
            h.resultHandler += new HttpUtil.ResultEvent(rongLian_resultHandler);
            h.post(AppGlobal.SERVER_IP + ServerAction.rongLian, fd);
        }
        else
        {
            fd.AddField("wpInfo", JHCodeUtil.Encrypt(wupinJson, AppGlobal.MMKey));
            h.resultHandler += new HttpUtil.ResultEvent(rongLian_resultHandler);
            h.post(AppGlobal.SERVER_IP + ServerAction.rongLianJy, fd);
        }
    }
    // 铸造
    void rongLian_resultHandler(WWW www, JsonData jd)
    {
        // The loading overlay closes first so it disappears on every outcome, network errors
        // included.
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
        // The server message is shown for any state, but inventory changes only when state is "1".
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            // Removes one unit of each committed item locally, then adds the server's wpData, so
            // local inventory tracks the server without a full reload.
            foreach (string id in submitDic.Values)
            {
                JHDataTools.removeUserWuPin(id, 1);
            }
            JHDataTools.addUserWuPin(jd["wpData"]);

            // The mask stays on until the effect coroutine hides it, about 2.2 s later (0.5 + 0.7
            // + 1).
            effectMask.SetActive(true);
            if (isZhuangBei)
            {
                StartCoroutine(CastingEffect(jd["wpData"]));
            }
            else
            {
                StartCoroutine(FuseEffect(jd["wpData"]));
            }

            AppGlobal.UM.jinBi.text = jd["jinbi"].ToString();

            AppGlobal.UM.playAudio(successAudio, false);
        }
    }
    /// <summary>
    /// Timed reveal: after 0.5 s reLoad clears the slots, after another 0.7 s the result icon and
    /// stats appear, and 1 s later the effect and mask hide. The stats are read from userWupinList
    /// by the reply's id, so addUserWuPin has to run before the coroutine starts.
    /// </summary>
    IEnumerator CastingEffect(JsonData wuPinId)
    {
        Effect.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        reLoad();
        yield return new WaitForSeconds(0.7f);
        overImg.overrideSprite = JhUtils.getWuPiIcon(wuPinId["wupinId"].ToString(), false);
        WupinData wd = UserInfoJH.userWupinList[wuPinId["id"].ToString()];
        ShuXing.text = "<color=yellow>" + wd.name + "【" + JhDataInfo.getZhuangBeiPinJi(wd.wpLevel) + "】</color>\n" + JHDataTools.getZhuangBeiShuXing(wd);
        yield return new WaitForSeconds(1f);
        Effect.SetActive(false);
        effectMask.SetActive(false);
    }
    /// <summary>
    /// Same timing as CastingEffect, but the icon goes into the fusion result slot and the grade
    /// label is left out.
    /// </summary>
    IEnumerator FuseEffect(JsonData wuPinId)
    {
        effect2.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        reLoad();
        yield return new WaitForSeconds(0.7f);
        resultJiYin.overrideSprite = JhUtils.getWuPiIcon(wuPinId["wupinId"].ToString(), false);
        WupinData wd = UserInfoJH.userWupinList[wuPinId["id"].ToString()];
        ShuXing.text = "<color=yellow>" + wd.name + "</color>\n" + JHDataTools.getZhuangBeiShuXing(wd);
        yield return new WaitForSeconds(1f);
        effect2.SetActive(false);
        effectMask.SetActive(false);
    }

    /// <summary>
    /// Slot button handler that toggles: a filled slot is emptied in both dictionaries and its icon
    /// reset, while an empty slot opens the picker aimed at it. Emptying the last committed slot
    /// lifts the level and gene filters.
    /// </summary>
    public void addWuPin(int index)
    {
        overImg.overrideSprite = defaultOverImg;
        resultJiYin.overrideSprite = defaultOverImg;
        ShuXing.text = string.Empty;
        if (submitDic.ContainsKey(index))
        {
            submitDic.Remove(index);
            tempSubmitDic.Remove(index);
            if (isZhuangBei)
            {
                addZBButtons[index].overrideSprite = defaultWpIcon;
            }
            else
            {
                addJYButtons[index].overrideSprite = defaultWpIcon;
            }
            if (submitDic.Count == 0)
            {
                currentLv = -1;
                currentJYId = string.Empty;
            }
        }
        else
        {
            // temp_Index records the clicked slot so the next staged pick lands there; if that
            // slot already has a staged pick, the previous target is kept.
            if (!tempSubmitDic.ContainsKey(index))
            {
                temp_Index = index;
            }
            initSelectZb();
        }
    }

    /// <summary>
    /// Leaving the panel discards every pick.
    /// </summary>
    void OnDisable()
    {
        reLoad();
    }
    /// <summary>
    /// Returns every slot icon, both pick dictionaries, both filters, temp_Index, the cost text and
    /// the info labels to their defaults.
    /// </summary>
    public void reLoad()
    {
        needGodTxt.text = "需要：-金幣";
        currentLv = -1;
        currentJYId = string.Empty;
        submitDic.Clear();
        for (int i = 0; i < addZBButtons.Length; i++)
        {
            addZBButtons[i].overrideSprite = defaultWpIcon;
        }
        for (int i = 0; i < addJYButtons.Length; i++)
        {
            addJYButtons[i].overrideSprite = defaultWpIcon;
        }
        overImg.overrideSprite = defaultOverImg;
        resultJiYin.overrideSprite = defaultOverImg;
        ShuXing.text = string.Empty;
        tempSubmitDic.Clear();
        temp_Index = -1;
        nameTxt.text = "名稱";
        desTxt.text = "描述";
        pingjiaTxt.text = "-";
        tempSubmitDic.Clear();
    }

    /// <summary>
    /// Opens the picker with no current item; existing picks and filters are kept, so the list
    /// still reflects them.
    /// </summary>
    private void initSelectZb()
    {
        AppGlobal.UM.setActiveForAnim(selectZbGm, true);
        currentWpId = "-1";
        refreshUI();
    }

    //选中装备
    private void selectedWupin(string WuPinId)
    {
        // Clicking an item that is already staged unstages it, so list clicks toggle.
        if (tempSubmitDic.ContainsValue(WuPinId))
        {
            // Linear search for the slot that holds this id; the ContainsValue check above ensures
            // there is a match.
            int key = 0;
            foreach (int tkey in tempSubmitDic.Keys)
            {
                if (tempSubmitDic[tkey].Equals(WuPinId))
                {
                    key = tkey;
                    break;
                }
            }
            tempSubmitDic.Remove(key);
            // Unstaging the last pick lifts the filters that showWpInfo just set.
            if (tempSubmitDic.Count == 0)
            {
                currentLv = -1;
                currentJYId = string.Empty;
            }
        }
        else
        {
            if (isZhuangBei)
            {
                // Capacity comes from the slot array length, while the message text says five.
                if (tempSubmitDic.Count >= addZBButtons.Length)
                {
                    AppGlobal.UM.messageRect.showMessage("不能超過5個材料!");
                    return;
                }

                if (tempSubmitDic.Count < addZBButtons.Length)
                {
                    // Steps temp_Index forward with wrap-around until it reaches a free key,
                    // taking at most 5 steps; e.g. with 5 slots, keys {2,3} staged and temp_Index
                    // 2, it moves to 3 and then 4.
                    for (int i = 0; tempSubmitDic.ContainsKey(temp_Index) && i < 5; i++)
                    {
                        temp_Index++;
                        if (temp_Index >= addZBButtons.Length)
                        {
                            temp_Index = 0;
                        }
                    }
                }
            }
            else
            {
                if (tempSubmitDic.Count >= addJYButtons.Length)
                {
                    AppGlobal.UM.messageRect.showMessage("不能超過2個基因!");
                    return;
                }
                if (tempSubmitDic.Count < addJYButtons.Length)
                {
                    // Same free-slot search for the gene slots, taking at most 2 steps.
                    for (int i = 0; tempSubmitDic.ContainsKey(temp_Index) && i < 2; i++)
                    {
                        temp_Index++;
                        if (temp_Index >= addJYButtons.Length)
                        {
                            temp_Index = 0;
                        }
                    }
                }
            }
            // Stages the pick under the chosen slot index.
            tempSubmitDic.Add(temp_Index, WuPinId);
        }
        // Rebuilds the list so selection marks and filters reflect the change.
        refreshUI();
    }
    private void refreshUI()
    {
        // Every call destroys the list entries and creates them again.
        JhDataInfo.clearAllGm(wuPinParent);
        if (isZhuangBei)
        {
            foreach (WupinData wd in UserInfoJH.userWupinList.Values)
            {
                // Equipment entries must match the level filter, be of equipment type with
                // guaiWuId "0", and not already be committed.
                if (currentLv != -1 && currentLv != wd.wpLevel) continue;
                if (wd.type == "裝備" && wd.guaiWuId == "0" && !submitDic.ContainsValue(wd.uWpId))
                {
                    WuPinGmselect wuPinGm = GameObject.Instantiate(wpItem);
                    wuPinGm.transform.SetParent(wuPinParent, false);
                    wuPinGm.wpNum.text = JhDataInfo.getZhuangBeiPinJi(wd.wpLevel);
                    wuPinGm.wpBt.image.sprite = JhUtils.getWuPiIcon(wd.wpId, false);
                    // Staged items show their selection mark.
                    if (tempSubmitDic.ContainsValue(wd.uWpId)) wuPinGm.selected.gameObject.SetActive(true);
                    else wuPinGm.selected.gameObject.SetActive(false);
                    // Each click closure captures its own item through this local.
                    WupinData wdData = wd;
                    wuPinGm.wpBt.onClick.AddListener(delegate
                    () {
                        this.showWpInfo(wdData);
                    });
                }
            }
        }
        else
        {
            foreach (WupinData wd in UserInfoJH.userWupinList.Values)
            {
                // Gene entries must match the gene filter, be of gene type with guaiWuId "0", and
                // not already be committed.
                if (currentJYId != string.Empty && currentJYId != wd.wpId) continue;
                if (wd.type == "基因" && wd.guaiWuId == "0" && !submitDic.ContainsValue(wd.uWpId))
                {
                    WuPinGmselect wuPinGm = GameObject.Instantiate(wpItem);
                    wuPinGm.transform.SetParent(wuPinParent, false);
                    wuPinGm.wpNum.text = string.Empty;
                    wuPinGm.jYname.gameObject.SetActive(true);
                    wuPinGm.jYname.text = wd.name;
                    wuPinGm.wpBt.image.sprite = JhUtils.getWuPiIcon(wd.wpId, false);
                    if (tempSubmitDic.ContainsValue(wd.uWpId)) wuPinGm.selected.gameObject.SetActive(true);
                    else wuPinGm.selected.gameObject.SetActive(false);
                    WupinData wdData = wd;
                    wuPinGm.wpBt.onClick.AddListener(delegate
                    () {
                        // Genes bought with coins (gouMaiGod > 0) are refused before any filter or
                        // pick changes.
                        if (wdData.gouMaiGod > 0)
                        {
                            AppGlobal.UM.messageRect.showMessage("該基因為商店購買的基因，無法參與合成操作!");
                            return;
                        }
                        this.showWpInfo(wdData);
                    });
                }
            }
        }

    }

    /// <summary>
    /// Fills the detail labels for the clicked item, sets both filters from it, then toggles its
    /// staged state through selectedWupin.
    /// </summary>
    void showWpInfo(WupinData wdd)
    {
        currentWpId = wdd.uWpId;
        currentJYId = wdd.wpId;
        nameTxt.text = wdd.name;
        if (isZhuangBei)
        {
            pingjiaTxt.text = JhDataInfo.getZhuangBeiPinJi(wdd.wpLevel);
        }
        else pingjiaTxt.text = string.Empty;
        string shuxingStr = JHDataTools.getZhuangBeiShuXing(wdd);
        desTxt.text = "\n<color=#0EFF00FF>" + shuxingStr + "</color>";
        // The level filter is read back from userWupinList by the user item id.
        currentLv = UserInfoJH.userWupinList[currentWpId].wpLevel;
        selectedWupin(currentWpId);
    }
    /// <summary>
    /// Cancel closes the picker and resets everything, committed slots included.
    /// </summary>
    public void closeSelectZb()
    {
        selectZbGm.SetActive(false);
        JhDataInfo.clearAllGm(wuPinParent);
        reLoad();
    }
    /// <summary>
    /// Commits staged picks; keys already in submitDic are skipped, so only newly filled slots get
    /// icons.
    /// </summary>
    public void enterClick()
    {
        if (tempSubmitDic.Count == 0)
        {
            AppGlobal.UM.messageRect.showMessage("請選擇要添加的裝備");
            return;
        }
        foreach (KeyValuePair<int, string> kvp in tempSubmitDic)
        {
            if (!submitDic.ContainsKey(kvp.Key))
            {
                submitDic.Add(kvp.Key, kvp.Value);

                if (isZhuangBei)
                {
                    addZBButtons[kvp.Key].overrideSprite = JhUtils.getWuPiIcon(UserInfoJH.userWupinList[kvp.Value].wpId, false);
                }
                else
                {
                    addJYButtons[kvp.Key].overrideSprite = JhUtils.getWuPiIcon(UserInfoJH.userWupinList[kvp.Value].wpId, false);
                }
            }
        }
        if (isZhuangBei)
        {
            // Casting cost is indexed by currentLv - 1: level 1 costs 500, level 2 costs 5000,
            // level 3 costs 50000, and levels 4 to 6 cost 100000; gene fusion costs a flat 10000.
            int[] lvNeedGod = new int[] { 500, 5000, 50000, 100000, 100000, 100000 };
            needGodTxt.text = "需要:" + lvNeedGod[(currentLv - 1)] + "金幣";
        }
        else
        {
            needGodTxt.text = "需要:" + 10000 + "金幣";
        }
        selectZbGm.SetActive(false);
        JhDataInfo.clearAllGm(wuPinParent);
    }
    /// <summary>
    /// Slot index that the next staged pick goes to; -1 when none is set.
    /// </summary>
    private int temp_Index = -1;
}
