/*
 * Shows the selected monster's baozi slots and lets the player fill, upgrade or destroy them
 * through server calls, all keyed by MonsterSelect.currentUserMosId. showBaoZi fetches the slot
 * data, and its handler fills baoIdList and the slot images. baoziClick records the 1-based
 * baoIndex, then opens the item panel for a filled slot or the selection panel for an empty one.
 * In the selection panel, selectBaoZi sets currentBaoZiId and selectBaoZiEnter confirms before
 * BaoZiEnterOK posts it. Each successful add, upgrade or delete replaces the cached monster,
 * reselects it through MS and calls showBaoZi again, so baoIndex and currentBaoZiId must be set
 * before the request methods run.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;

public class BaoZi : MonoBehaviour {
    public Image[] baoziImgArr;
    public Sprite defaultPaoImg;
    /// <summary>
    /// Item id string per slot, or null for an empty slot; entry i matches baoziImgArr[i] and is
    /// read elsewhere as baoIdList[baoIndex - 1].
    /// </summary>
    string[] baoIdList;
    /// <summary>
    /// -1 means no item is picked in the selection panel; otherwise it is the item id passed to
    /// selectBaoZi.
    /// </summary>
    int currentBaoZiId = -1;
    /// <summary>
    /// While true, finding the second slot empty at maoxianLevel 20 starts the guide step once and
    /// then clears this flag.
    /// </summary>
    public bool isFirstBaoZi;
    public GameObject selectBaoZiGm;
    public GameObject baoziItem;
    /// <summary>
    /// 1-based slot number set by baoziClick and sent to the server as baoIndex.
    /// </summary>
    int baoIndex;
    public Text baoziTitle;
    public Transform selectBaoZiParent;
    public MonsterSelect MS;
    public void Awake()
    {
        baoIdList = new string[6];
    }
    public void showBaoZi()
    {
        gameObject.SetActive(true);
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm postParams = new WWWForm();
        // Every field posted from this class is encrypted with AppGlobal.MMKey.
        postParams.AddField("userMid",JHCodeUtil.Encrypt(MonsterSelect.currentUserMosId,AppGlobal.MMKey));

        hu.resultHandler += getMonBaoZi_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getMonBaoZi, postParams);
    }

    void getMonBaoZi_resultHandler(WWW www, JsonData jd)
    {

        // The loading overlay is closed first so it is hidden on every return path below.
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
        // Cleared so that slots missing from the new response read as empty in baoziClick and the
        // confirm dialogs.
        for (int i = 0; i < baoIdList.Length; i++)
        {
            baoIdList[i] = null;
        }
        // Per-level bonus for each item id; the shown bonus is this value times the slot level.
        Dictionary<string, int> baoziSet = new Dictionary<string, int>();
        //*****孢子加值*********
        baoziSet.Add("3000", 30);
        baoziSet.Add("3001", 40);
        baoziSet.Add("3002", 45);
        baoziSet.Add("3003", 200);
        baoziSet.Add("3004", 5);
        baoziSet.Add("3005", 35);
        baoziSet.Add("3006", 30);
        baoziSet.Add("3007", 9);
        baoziSet.Add("3008", 1);
        //*****孢子加值*********
        JsonData baoziData = jd["data"];
        for (int i = 0; i < baoziImgArr.Length; i++)
        {
            // Slot i is read from key "p" + (i + 1), with the value "id|level"; for example
            // "3002|4" stores "3002", shows "Lv4" and the name at index 2 with "+180", since 45 ×
            // 4 = 180.
            JsonData temp = baoziData["p" + (i + 1)];
            if (temp != null)
            {
                string[] infoArr = temp.ToString().Split('|');


                baoIdList[i] = infoArr[0];
                baoziImgArr[i].overrideSprite = JhUtils.getWuPiIcon(infoArr[0],false);
                // Child 1 of the slot's parent holds the level text, and the child named "att"
                // holds the bonus text.
                Text lvTxt = baoziImgArr[i].transform.parent.GetChild(1).GetComponent<Text>();
                lvTxt.text = "Lv" + infoArr[1];
                lvTxt.gameObject.SetActive(true);
                Text baoziAttTxt = baoziImgArr[i].transform.parent.Find("att").GetComponent<Text>();
                baoziAttTxt.gameObject.SetActive(true);
                string[] attName = { "攻擊", "防御", "法抗", "生命", "魔法", "特攻", "靈氣", "速度", "暴擊" };
                // Item ids 3000 to 3008 map to positions 0 to 8 of the nine-name array.
                baoziAttTxt.text = attName[int.Parse(infoArr[0]) - 3000] + "+" +(baoziSet[infoArr[0]] * int.Parse(infoArr[1])).ToString();
            }
            else
            {
                baoziImgArr[i].overrideSprite = defaultPaoImg;
                baoziImgArr[i].transform.parent.GetChild(1).gameObject.SetActive(false);
                baoziImgArr[i].transform.parent.Find("att").gameObject.SetActive(false);
                // The guide step is tied to the second slot (i == 1) only.
                if (i == 1 && AppGlobal.UM.maoxianLevel == 20 && isFirstBaoZi)
                {
                    AppGlobal.UM.newPlayerGuide.FirstOpenBaoZi();
                    isFirstBaoZi = false;

                }
            }
        }
    }
 /// <summary>
 /// Posts the slot number baoIndex together with currentBaoZiId as it stands; it runs only from the
 /// confirm dialog opened by updateBaoZi.
 /// </summary>
 private void upBaoZi()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm postParams = new WWWForm();
        postParams.AddField("userMid", JHCodeUtil.Encrypt(MonsterSelect.currentUserMosId, AppGlobal.MMKey));
        postParams.AddField("baoId", JHCodeUtil.Encrypt(currentBaoZiId.ToString(), AppGlobal.MMKey));
        postParams.AddField("baoIndex", JHCodeUtil.Encrypt(baoIndex.ToString(), AppGlobal.MMKey));
        hu.resultHandler += upBaoZi_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.upBaoZi, postParams);
    }
    void upBaoZi_resultHandler(WWW www, JsonData jd)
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
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        // The server message is already shown for every state; state "2" closes the selection
        // panel and opens the diamond exchange dialog for the slot's item id.
        if (jd["state"].ToString() == "2")
        {
            closeSelectBaoZi();
            AppGlobal.UM.diamondExchangeUICtrl.openDialog(baoIdList[baoIndex - 1], null, null);
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        // Removes rmWpCount units of item rmWpId from the local inventory before the monster is
        // refreshed.
        JHDataTools.removeUserWuPin(jd["rmWpId"].ToString(), JHJsonUtils.optionInt(jd, "rmWpCount"));

        Monsters m = JHDataTools.getMonster(jd["newMons"]);
        // The monster from the response replaces the cached entry under its userMoId, and the view
        // is then reselected and reloaded.
        UserInfoJH.userMonsters[m.userMoId]=m;
        MS.moSelect(MonsterSelect.currentUserMosId);
        showBaoZi();
    }
    /// <summary>
    /// Needs baoIndex to point at a filled slot, because the slot's item id is parsed to pick the
    /// name shown in the dialog.
    /// </summary>
    public void updateBaoZi() {
        string[] attName = { "攻擊", "防御", "法抗", "生命", "魔法", "特攻", "靈氣", "速度", "暴擊" };
        AppGlobal.UM.dialogisOK.openDialog("是否升級"+ attName[int.Parse(baoIdList[baoIndex - 1]) - 3000]+"孢子？","升級","取消",upBaoZi, null);
    }
    /// <summary>
    /// Asks for confirmation with the slot's item name, and deleteBaoZi runs only if the player
    /// confirms.
    /// </summary>
    public void removeBaoZi()
    {
        string[] attName = { "攻擊", "防御", "法抗", "生命", "魔法", "特攻", "靈氣", "速度", "暴擊" };
        AppGlobal.UM.dialogisOK.openDialog("是否【銷毀】！！！" + attName[int.Parse(baoIdList[baoIndex - 1]) - 3000] + "孢子？","銷毀","取消",deleteBaoZi, null);
    }

    void deleteBaoZi()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm postParams = new WWWForm();
        postParams.AddField("userMid", JHCodeUtil.Encrypt(MonsterSelect.currentUserMosId, AppGlobal.MMKey));
        postParams.AddField("baoId", JHCodeUtil.Encrypt(currentBaoZiId.ToString(), AppGlobal.MMKey));
        postParams.AddField("baoIndex", JHCodeUtil.Encrypt(baoIndex.ToString(), AppGlobal.MMKey));

        hu.resultHandler += deleteBaoZi_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.deleteBaoZi, postParams);
    }
    /// <summary>
    /// Unlike the add and upgrade handlers, this one has no state "2" branch and removes no
    /// inventory item.
    /// </summary>
    void deleteBaoZi_resultHandler(WWW www, JsonData jd)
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

        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        

        Monsters m = JHDataTools.getMonster(jd["newMons"]);
        UserInfoJH.userMonsters[m.userMoId] = m;
        MS.moSelect(MonsterSelect.currentUserMosId);
        showBaoZi();

    }
    /// <summary>
    /// index is 0-based, so baoIndex becomes index + 1.
    /// </summary>
    public void baoziClick(int index) {

        baoIndex = index + 1;
        if (baoIdList[index] != null)
        {
            AppGlobal.UM.setActiveForAnim(baoziItem, true, 0f, true, true);
            string[] attName = { "攻擊", "防御", "法抗", "生命", "魔法", "特攻", "靈氣", "速度", "暴擊" };
            baoziTitle.text = attName[int.Parse(baoIdList[baoIndex - 1]) - 3000] + "孢子";
        }
        else
        {
            // Reset so the selection panel opens with no item picked.
            currentBaoZiId = -1;

            initSelectBaoZi();
            AppGlobal.UM.setActiveForAnim(selectBaoZiGm, true, 0f, true, true);
        }
    }
    

    /// <summary>
    /// Child i of selectBaoZiParent stands for item id 3000 + i; every entry is first reset to a
    /// count of 0 with its icon, then overwritten for owned items in 3000 to 3008. For example,
    /// owning 2 of 3004 makes child 4 show the first two characters of the item name followed by
    /// "×2".
    /// </summary>
    void initSelectBaoZi() {
        string[] attArr = { "攻擊", "防御", "法抗", "生命", "魔法", "特攻", "靈氣", "速度", "暴擊" };
        for (int i = 0; i < selectBaoZiParent.childCount; i++)
        {
            selectBaoZiParent.GetChild(i).GetChild(0).GetComponent<Text>().text =attArr[i]+ "×0";
            selectBaoZiParent.GetChild(i).GetComponent<Button>().image.overrideSprite = JhUtils.getWuPiIcon("300" + i,false);
        }
        foreach (WupinData w in UserInfoJH.userWupinList.Values)
        {
            int id = int.Parse(w.wpId);
            if (id >= 3000 && id < 3009)
            {

                selectBaoZiParent.GetChild(id - 3000).GetChild(0).GetComponent<Text>().text = w.name.Substring(0, 2) + "×" + w.count;
            }
        }

    }
    /// <summary>
    /// index is an item id, not a child index; the marker moves over child index - 3000.
    /// </summary>
    public void selectBaoZi(int index) {
        currentBaoZiId = index;
        AppGlobal.UM.selectTf.gameObject.SetActive(true);
        AppGlobal.UM.selectTf.position = selectBaoZiParent.GetChild(index - 3000).transform.position;
        
    }
    public void BaoZiEnterOK()
    {
        // Checked again here because this method is public and can be reached without
        // selectBaoZiEnter.
        if (currentBaoZiId == -1)
        {
            AppGlobal.UM.messageRect.showMessage("請選擇需要移植的孢子！");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm postParams = new WWWForm();
        postParams.AddField("userMid", JHCodeUtil.Encrypt(MonsterSelect.currentUserMosId, AppGlobal.MMKey));
        postParams.AddField("baoId", JHCodeUtil.Encrypt(currentBaoZiId.ToString(), AppGlobal.MMKey));
        postParams.AddField("baoIndex", JHCodeUtil.Encrypt(baoIndex.ToString(), AppGlobal.MMKey));
        hu.resultHandler += addBaoZi_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.addBaoZi, postParams);
        // The panel closes as soon as the request is sent, without waiting for the response.
        closeSelectBaoZi();
    }
    public void selectBaoZiEnter() {
        if (currentBaoZiId != -1)
        {
            AppGlobal.UM.dialogisOK.openDialog("孢子植入后無法取下，是否植入？", "植入", "取消", BaoZiEnterOK, null);
        }
        else {
            AppGlobal.UM.messageRect.showMessage("請選擇需要移植的孢子！");
        }
    }

    void addBaoZi_resultHandler(WWW www, JsonData jd)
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
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "2")
        {
            closeSelectBaoZi();
            AppGlobal.UM.diamondExchangeUICtrl.openDialog(currentBaoZiId.ToString(), null, null);
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        // One unit of the implanted item is removed from the local inventory.
        JHDataTools.removeUserWuPin(jd["rmWpId"].ToString(), 1);

        Monsters m = JHDataTools.getMonster(jd["newMons"]);
        UserInfoJH.userMonsters[m.userMoId] = m;
        MS.moSelect(MonsterSelect.currentUserMosId);
        showBaoZi();
    }

    public void closeSelectBaoZi() {
        AppGlobal.UM.setActiveForAnim(selectBaoZiGm, false, 0f, true, true);
        AppGlobal.UM.selectTf.gameObject.SetActive(false);

    }
}
