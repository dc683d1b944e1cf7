/*
 * Backpacks lists the player's items from UserInfoJH.userWupinList in a fixed grid of 96 reusable
 * slots, split between two tabs: daoju holds items whose type is neither "裝備" nor "基因", and
 * zhuangbei holds those two types when guaiWuId is "0". Clicking a slot stores the item's uWpId
 * and wpId in currentUsWpId and currentWpId and opens the description dialog. The use button then
 * routes by wpId or type: it redirects to another panel, opens a monster picker, or posts a
 * request to the server. Replies come back through hu_resultHandler, which updates local item and
 * monster data and rebuilds the open tab. selectedUsMid carries the picked monster from the picker
 * to the request and returns to "-1" afterwards.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using DG.Tweening;
using System.Linq;

public class Backpacks : MonoBehaviour
{
    public GameObject gaiMingGm;
    public UIUtilManager UM;
    public Scrollbar scrollbar;
    public Text desTxtbt,desChuShouBt;
    public Text desTypt;
    public Text desDescript;
    public Text desName, desGod;
    public Image desWpTitleImage;
    public GameObject desDialog;
    public Transform backPackParent;
    public Image propBtImage;
    public Image equipmentBtImage;
    public GameObject createMoester;
    public GameObject monsterDG;
    public SelectShuLianDu selectShuLianGm;
    public WuPinGmselect wupinItemGm;
    public GameObject daomuGM;
    public GameObject chongzhiGm;
    public GameObject useCtGm;
    public Text useCtTitle;
    public InputField useCtNumTxt;

    /// <summary>
    /// Slot objects are created once in Awake and reused; ShowItem fills only the first N of them,
    /// so at most 96 items are ever reachable.
    /// </summary>
    private WuPinGmselect[] backpacks = new WuPinGmselect[96];
    /// <summary>
    /// Type of the last clicked item; dialogOkClickOk branches on it after the wpId checks.
    /// </summary>
    private string zbType = "道具";
    /// <summary>
    /// Both dictionaries are keyed by uWpId, rebuilt on each initBackPacks and emptied in
    /// OnDisable.
    /// </summary>
    private Dictionary<string, WupinData>
        daoju = new Dictionary<string, WupinData>(),
        zhuangbei = new Dictionary<string, WupinData>();
    /// <summary>
    /// Records the open tab so the result handlers rebuild the same tab after a change.
    /// </summary>
    private bool isDaoju = true;
    private string currentUsWpId, currentWpId;
    /// <summary>
    /// "-1" means no monster is chosen; dialogOkClickOk uses it to decide whether to open the
    /// picker first.
    /// </summary>
    private string selectedUsMid = "-1";

    public Text zbPinZhiTxt;
    public Sprite wupDefault;
    CoMonSelectUI comSelectUI;

    private evolution evolutionAnim;
    /// <summary>
    /// Runs before Start, so the 96 instances already sit under backPackParent when Start attaches
    /// their click listeners.
    /// </summary>
    void Awake()
    {

        for (int i = 0; i < 96; i++)
        {
            WuPinGmselect item = Instantiate(wupinItemGm);
            backpacks[i] = item;
            item.usWpId = null;
            item.transform.SetParent(backPackParent, false);
        }
    }
    //init
    IEnumerator initBackPacks(bool isOpenDJ = false, bool isScorll = false)
    {
        yield return null;
        zhuangbei.Clear();
        daoju.Clear();
        foreach (WuPinGmselect wuPinGmselect in backpacks)
        {
            wuPinGmselect.wpNum.gameObject.SetActive(false);
        }
        foreach (WupinData item in UserInfoJH.userWupinList.Values)
        {
            //判断物品类型
            if (item.type == "裝備" || item.type == "基因")
            {
                if (item.guaiWuId == "0")
                {
                    zhuangbei.Add(item.uWpId, (WupinData)item);
                }
            }
            else
            {
                daoju.Add(item.uWpId, (WupinData)item);
            }
        }
        if (isOpenDJ)
        {
            openDaoju();
        }
        else
        {
            openZhuangbei();
        }
        yield return null;
        //是否滚动至底部
        if (isScorll)
        {
            scrollbar.value = 1f;
        }
    }
    /// <summary>
    /// Opening the panel always shows the daoju tab.
    /// </summary>
    void OnEnable()
    {

        //装备当前页的装备
        StartCoroutine(initBackPacks(true,true));

    }
    /// <summary>
    /// Only the cached dictionaries are cleared; the slots keep their usWpId until openDaoju or
    /// openZhuangbei resets them.
    /// </summary>
    void OnDisable()
    {
        //初始化缓存数据
        zhuangbei.Clear();
        daoju.Clear();
        
    }
    // Use this for initialization
    void Start()
    {
        // wuPinClick indexes backpacks by child index, so a slot and its button line up only while
        // the children of backPackParent are these instances in creation order.
        for (int i = 0; i < backPackParent.childCount; i++)
        {
            Button bt = backPackParent.GetChild(i).GetComponent<Button>();
            // Copying i gives each closure its own value; capturing i directly would make every
            // button pass the final loop value.
            int index = i;
            bt.onClick.AddListener(() =>
            {
                wuPinClick(index);
            });
        }

    }


    //点击使用物品
    public void dialogOkClick()
    {
        AppGlobal.UM.closeGmScritp.closeGM(desDialog);
        List<string> wps = new List<string>();
        wps.Add("1014");
        wps.Add("12");
        wps.Add("1004");
        wps.Add("13");
        wps.Add("1006");
        wps.Add("1000");
        wps.Add("1001");
        wps.Add("1002");
        wps.Add("1003");
        wps.Add("1008");
        wps.Add("1016");
        wps.Add("1100");
        //可以使用多个的物品
        if (wps.Contains(currentWpId) && UserInfoJH.userWupinList[currentUsWpId].count > 1)
        {
            useCtNumTxt.text = "1";
            useCtTitle.text = "請設置要使用<color=yellow>" + UserInfoJH.userWupinList[currentUsWpId].name + "</color>的數量";
            useCtGm.SetActive(true);
        }
        else {
            useCtNumTxt.text = "1";
            dialogOkClickOk();
        }
        
    }

    public void maxCt()
    {
        useCtNumTxt.text = UserInfoJH.userWupinList[currentUsWpId].count.ToString();
    }

    /// <summary>
    /// Runs the checks first, then one dispatch chain in which specific wpIds come before the type
    /// checks. An item whose wpId matches, such as "10", takes that branch whatever its type is.
    /// int.Parse needs the quantity field to hold an integer.
    /// </summary>
    public void dialogOkClickOk()
    {
        if (!UserInfoJH.userWupinList.ContainsKey(currentUsWpId))
        {
            AppGlobal.UM.messageRect.showMessage("該物品已經用完！");
            return;
        }
        // For example, with a count of 3 and an input of "5", the field is reset to "3" and the
        // quantity dialog stays open, because it is hidden only after this check passes.
        if (int.Parse(useCtNumTxt.text) > UserInfoJH.userWupinList[currentUsWpId].count)
        {
            UM.messageRect.showMessage("你沒有這么多道具噢！");
            useCtNumTxt.text = UserInfoJH.userWupinList[currentUsWpId].count.ToString();
            return;
        }

        useCtGm.SetActive(false);
        //友谊勋章
        if (currentWpId == "1010")
        {
            UM.messageRect.showMessage("使用方法：打開好友列表->點擊好友頭像->強行PK");
            return;
        }
        if (currentWpId == "1021")
        {
            gameObject.SetActive(false);
            AppGlobal.UM.setParent(transform.parent);
            AppGlobal.UM.instenceGm("dialog/zhuangBeiXiLian");
            return;
        }
        //斗地主游戏
        if (currentWpId == "1009")
        {
            UM.messageRect.showMessage("該道具不能直接使用，請在冒險關卡進行小遊戲時自動使用");
            return;
        }
        //技能学习书
        if (currentWpId == "1013")
        {
            UM.messageRect.showMessage("該道具不能直接使用，請在技能面板點擊綁定技能");
            UM.setActiveForAnim(monsterDG, true, 0, true, true);
            gameObject.SetActive(false);
            return;
        }
        if (currentWpId == "2004")
        {
            UM.messageRect.showMessage("該道具不能直接使用，請在生物面板點擊生物模型，選擇換個顏色");
            UM.setActiveForAnim(monsterDG, true, 0, true, true);
            gameObject.SetActive(false);
            return;
        }
        if (currentWpId == "2005")
        {
            UM.messageRect.showMessage("該道具不能直接使用，請在生物面板點擊生物模型，選擇重置緣分");
            UM.setActiveForAnim(monsterDG, true, 0, true, true);
            gameObject.SetActive(false);
            return;
        }
        if (currentWpId == "2003")
        {
            UM.messageRect.showMessage("該道具不能直接使用，請在生物面板點擊生物模型，選擇刷新成長");
            UM.setActiveForAnim(monsterDG, true, 0, true, true);
            gameObject.SetActive(false);
            return;
        }
        if (currentWpId == "2002")
        {
            UM.messageRect.showMessage("該道具不能直接使用，請在生物面板點擊生物模型，選擇轉生");
            UM.setActiveForAnim(monsterDG, true, 0, true, true);
            gameObject.SetActive(false);
            return;
        }
        if (currentWpId == "2000")
        {
            UM.messageRect.showMessage("這個物品儲滿了神秘力量，只有當碰到與之有緣的生物時才會展現它的效果（野外碰到生物時，可以捕捉）");
            return;
        }


        if (currentWpId == "2001")
        {
            UM.messageRect.showMessage("該道具不能直接使用，請在生物面板點擊生物模型，選擇轉換性格");
            UM.setActiveForAnim(monsterDG, true, 0, true, true);
            gameObject.SetActive(false);
            return;
        }
        //小喇叭
        if (currentWpId == "9")
        {
            gameObject.SetActive(false);
            UM.setActiveForAnim(gaiMingGm, true, 0, true, true);
            return;
        }
        if (currentWpId == "19")
        {
            UM.setActiveForAnim(daomuGM, true, 0, true, true);
            gameObject.SetActive(false);
            return;
        }
        //细胞
        if (zbType == "細胞")
        {
            //细胞融合系统
            UM.setActiveForAnim(createMoester, true, 0, true, true);
            gameObject.SetActive(false);
            return;
        }
        //盤古石
        if (zbType == "盤古石" || currentWpId == "10")
        {
            UM.messageRect.showMessage("請在技能面板進行學習！");
            monsterDG.SetActive(true);
            monsterDG.transform.Find("bg/monsterSelect").GetComponent<MonsterSelect>().OpenPanGuShi();
            gameObject.SetActive(false);
            return;

        }
        //孢子炸彈
        if (zbType == "孢子")
        {
            UM.setActiveForAnim(monsterDG, true, 0, true, true);
            gameObject.SetActive(false);
            UM.messageRect.showMessage("點擊生物模型,打開孢子頁面進行植入！");
            return;
        }

        //生物融合器
        if (currentWpId == "15")
        {
            UM.setActiveForAnim(createMoester, true, 0, true, true);
            createMoester.transform.Find("xibaoMons").GetComponent<CreateMoester>().OpenRongHe();
            gameObject.SetActive(false);
            return;
        }
        //异变药水
        if (currentWpId == "14")
        {
            selectShuLianGm.openSelect(currentUsWpId);
            return;
        }
        //超进化药水
        if (currentWpId == "1005")
        {
            selectShuLianGm.openSelect(currentUsWpId,1);
            return;
        }
        //萌猫1个
        if (currentWpId == "1015")
        {
            GameObject.Find("Window/ScenceWinowMain/fuLi").GetComponent<ShowFuli>().showFuliPanel(13);
            gameObject.SetActive(false);
            return;
        }
        //贞操药剂
        if (currentWpId == "1101")
        {
            // With no monster chosen this opens the picker and returns. battleEnter later sets
            // selectedUsMid and calls back into this method, which then skips this branch and
            // reaches the server request.
            if (selectedUsMid == "-1")
            {
                showSelectMons();
                return;

            }

        }
        //处女妖精
        if (currentWpId == "1102")
        {
            if (selectedUsMid == "-1")
            {
                showSelectMons();
                return;

            }
        }
        //葫蘆娃
        if (currentWpId == "1103")
        {
            if (selectedUsMid == "-1")
            {
                showSelectMons();
                return;

            }
        }
        //怪物绝育剂
        if (currentWpId=="1024")
        {
            // Asks for confirmation before the picker opens; declining leaves selectedUsMid at
            // "-1" and sends nothing.
            if (selectedUsMid == "-1")
            {
                AppGlobal.UM.dialogisOK.openDialog("該道具使用后會永久綁定，無法交易，融合，是否使用？", "使用", "取消", () =>
                {

                    showSelectMons();

                }, null);

                return;

            }
        }


        //转型药剂(元素转型剂！)
        if (int.Parse(currentWpId)>=7001&& int.Parse(currentWpId)<= 7007)
        {
            if (selectedUsMid == "-1")
            {
                showSelectMons();
                return;

            }

        }
        //传奇会无（转换物种）
        if (currentWpId == "5001")
        {
            showSelectMons();
            return;
        }
        // Sends the encrypted uwpId, useCt and usMid; usMid stays "-1" for items used without a
        // monster. The request is posted only when zbType is "道具".
        if (zbType == "道具")
        {
            HttpUtil post = new HttpUtil();
            WWWForm parm = new WWWForm();
            parm.AddField("uwpId", JHCodeUtil.Encrypt(currentUsWpId, AppGlobal.MMKey));
            parm.AddField("useCt", JHCodeUtil.Encrypt(useCtNumTxt.text, AppGlobal.MMKey));
            parm.AddField("usMid", JHCodeUtil.Encrypt(selectedUsMid, AppGlobal.MMKey));
            post.resultHandler += hu_resultHandler;
            post.post(AppGlobal.SERVER_IP + ServerAction.useWuPin, parm);
            UM.loding.showLoding();
        }
        // Items of these types are not sent from here; the monsterDG panel opens instead.
        if (zbType == "裝備"|| zbType == "基因")
        {
            UM.setActiveForAnim(monsterDG, true, 0, true, true);
            gameObject.SetActive(false);
            return;
        }







    }
    /// <summary>
    /// Handles replies for both dialogOkClickOk and convertChuanQiOK. The message is shown unless
    /// msg is "-1". The tab rebuild is started before the local removal below, but its one-frame
    /// delay means it reads the list after that removal.
    /// </summary>
    public void hu_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            UnityEngine.Debug.Log("json空的");
            return;
        }
        int state = JHJsonUtils.optionInt(jd, "state");
        if (jd["msg"].ToString() != "-1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
        }
       
        if (isDaoju)
        {
            StartCoroutine(initBackPacks(true,false));
        }
        else
        {
            StartCoroutine(initBackPacks(false,false));
        }
        // A positive state means the item was used: rCount units are removed locally, and the
        // state value selects which part of the display to update.
        if (state > 0)
        {
            int rCount = JHJsonUtils.optionInt(jd, "rCount");
            JHDataTools.removeUserWuPin(currentUsWpId, rCount);

            //增加体力
            if (state == 12 || state == 1004)
            {

                UM.TiLi = jd["tiLi"].ToString();
                return;
            }
            //神币祝福
            if (state == 13)
            {
                UM.playAudio(UM.audioManager.b_god, false);
                UM.jinBi.text = jd["jinbi"].ToString();
                return;
            }
            //获得钻石
            if (state == 1006|| state == 2012)
            {
                UM.zuanShi.text = jd["zuanshi"].ToString();
                return;
            }
            //强制进化
            if (state == 14)
            {
                UserInfoJH.ShuLianDus = jd["shulianArr"];
                return;
            }
            //属性记录表
            if (state == 1007)
            {
                JsonData datas = new JsonData();
                datas.Add(jd["wpData"]);
                UM.wuPinJLDig.showWuPin(datas);
                return;
            }
            //延长寿命
            if (state == 1008)
            {
                JHDataTools.updateMonExp(jd["newMos"]);
                return;
            }
            //自由斗士
            if (state == 1100 || state == 1020)
            {
                UM.playAudio(UM.audioManager.b_god, false);
                UM.mingWang = jd["mingWang"].ToString();
                return;
            }
            // For this state the selected monster is removed from the local list.
            if(state == 5001)
            {
                UserInfoJH.userMonsters.Remove(selectedUsMid);
            }
            if (currentWpId == "1101" || currentWpId == "1102" || currentWpId == "1103" ||currentWpId == "1024")
            {
               
                UserInfoJH.userMonsters.Remove(selectedUsMid);
                UM.playAudio(UM.audioManager.b_ding, false);
            }
            //转型性教材(元素转型剂！)
            if (int.Parse(currentWpId) >= 7001 && int.Parse(currentWpId) <= 7007)
            {
                ShowEvolution(UserInfoJH.userMonsters[selectedUsMid].mid,currentWpId, jd["newSkId"].ToString(),jd["remsg"].ToString());
                UserInfoJH.userMonsters.Remove(selectedUsMid);
                comSelectUI.noClick();
            }
            // Resets the selection so the next use of a picker item opens the picker again.
            selectedUsMid = "-1";
            // A returned wpData is shown as an item; otherwise a returned newMos is added as a new
            // monster. The state 1008 branch above uses newMos only to update experience.
            JsonData tempData = JHJsonUtils.optionJson(jd, "wpData");
            if (tempData != null)
            {
                JsonData datas = new JsonData();
                datas.Add(tempData);
                UM.wuPinJLDig.showWuPin(datas);
                
                return;
            }
            tempData = JHJsonUtils.optionJson(jd, "newMos");
            if (tempData != null)
            {
                JHDataTools.addUsMonster(tempData);
                return;
            }
            


        }
    }
    //点击物品
    public void wuPinClick(int index)
    {
        currentUsWpId = backpacks[index].usWpId;
        //判断是否存在该物品
        if (currentUsWpId == null)
        {
            UnityEngine.Debug.Log("該位置沒有物品");
            return;
        }
        WupinData wpdata = UserInfoJH.userWupinList[backpacks[index].usWpId];
        zbType = wpdata.type;
        currentWpId = wpdata.wpId;
        string des = JHDataTools.getZhuangBeiShuXing(wpdata);
        string zhuangbeiState = string.Empty;
        if (wpdata.guaiWuId != "0")
        {
            zhuangbeiState = "(已裝備)";
        }
        //设置文本信息
        desName.text = wpdata.name + zhuangbeiState;

        //取出购价
        if (wpdata.gouMaiGod == 0)
        {
            desGod.text = "購價:-";
        }
        else {
            desGod.text = "購價:" + wpdata.gouMaiGod;
        }
        //取出装备品级
        zbPinZhiTxt.text = JhDataInfo.getZhuangBeiPinJi(wpdata.wpLevel);


        desTypt.text = "類型:" + wpdata.type;
        desDescript.text = wpdata.description + "\n<color=#0EFF00FF>" + des + "</color>";
        // skils is split on '|', and its second part is looked up as a skill id, with "-1" meaning
        // none. For example, "x|305" appends the race and description of UserInfoJH.Skills["305"].
        // The string must contain at least one '|'.
        if (wpdata.type == "盤古石")
        {
            string[] ss = wpdata.skils.Split('|');
            if (ss[1] != "-1")
            {
                desDescript.text += "(" + UserInfoJH.Skills[ss[1]].race + ")" + "\n" + UserInfoJH.Skills[ss[1]].description;
            }
        }
        // Takes the icon from the slot's wuPinIcon child so the dialog shows the same sprite as
        // the grid.
        desWpTitleImage.overrideSprite = backPackParent.GetChild(index).Find("wuPinIcon").GetComponent<Image>().sprite;

        //显示物品信息
        AppGlobal.UM.showGmScritp.showGM(desDialog);

    }
    //打开道具
    public void openDaoju()
    {

        desTxtbt.text = "使用";
        isDaoju = true;
        propBtImage.rectTransform.DOScale(new Vector3(1.3f, 1.1f, 1f), 0.15f);
        equipmentBtImage.rectTransform.DOScale(Vector3.one, 0.15f);
        for (int i = 0; i < 96; i++)
        {
            if (backpacks[i].wpBt.image.sprite != wupDefault)
            {
                backpacks[i].wpBt.image.sprite = wupDefault;
            }
            backpacks[i].wpNum.gameObject.SetActive(false);
            backpacks[i].usWpId = null;
            backpacks[i].wpName.text = string.Empty;

        }
        ShowItem(daoju);
    }
    /// <summary>
    /// Copies up to 96 values in the dictionary's enumeration order; item i goes to slot i. For
    /// example, 100 items fill all 96 slots and the last 4 are not shown.
    /// </summary>
    void ShowItem(Dictionary<string, WupinData> wpDatas)
    {
        List<WupinData> wpDatasList = new List<WupinData>();
        int ct = 0;
        foreach (WupinData item in wpDatas.Values)
        {
            if (ct >= 96)
            {
                break;
            }
            wpDatasList.Add(item);
            ct++;
        }
        for (int i = 0; i < wpDatasList.Count; i++)
        {
            backpacks[i].wpBt.image.sprite = JhUtils.getWuPiIcon(wpDatasList[i].wpId, false);
            backpacks[i].wpName.text = wpDatasList[i].name;
            backpacks[i].usWpId = wpDatasList[i].uWpId;
            if (wpDatasList[i].count > 1)
            {
                backpacks[i].wpNum.text = wpDatasList[i].count.ToString();
                backpacks[i].wpNum.gameObject.SetActive(true);
            }
        }
    }
    //打开装备
    public void openZhuangbei()
    {
        isDaoju = false;
        desTxtbt.text = "裝備";
        propBtImage.rectTransform.DOScale(Vector3.one, 0.15f);
        equipmentBtImage.rectTransform.DOScale(new Vector3(1.3f, 1.1f, 1f), 0.15f);
        for (int i = 0; i < 96; i++)
        {
            if (backpacks[i].wpBt.image.sprite != wupDefault)
            {
                backpacks[i].wpBt.image.sprite = wupDefault;
            }
            backpacks[i].wpNum.gameObject.SetActive(false);
            backpacks[i].usWpId = null;
            backpacks[i].wpName.text = string.Empty;
        }
        ShowItem(zhuangbei);
    }
    //一键售出全部C级装备
    public void sellOutAllForC()
    {
        if (int.Parse(AppGlobal.UM.level.text)<30)
        {
            AppGlobal.UM.messageRect.showMessage("該功能可以一鍵賣出全部C級裝備，食物鏈30開啟該功能");
            return;
        }

        UM.dialogisOK.openDialog("該功能可以一件賣出C級裝備,確定全部賣出嗎？", "全部賣出", "取消", () =>
        {
            UM.loding.showLoding();
            HttpUtil post = new HttpUtil();
            WWWForm parm = new WWWForm();
            post.resultHandler += sellOutAllForC_resultHandler;
            post.post(AppGlobal.SERVER_IP + ServerAction.sellOutAllForC, parm);
        }, null);


    }
    //卖出装备响应方法
    void sellOutAllForC_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            UnityEngine.Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            UM.playAudio(UM.audioManager.b_god,false);
            JsonData sellArr = jd["deleteArr"];
            for (int i = 0; i < sellArr.Count; i++)
            {
                JHDataTools.removeUserWuPin(sellArr[i]["id"].ToString(), 1);
            }
            if (isDaoju)
            {
                StartCoroutine(initBackPacks(true, false));
            }
            else
            {
                StartCoroutine(initBackPacks(false, false));
            }


            int jinbi = JHJsonUtils.optionInt(jd, "jinbi");
            UM.jinBi.text = (int.Parse(UM.jinBi.text) + jinbi).ToString();

        }

    }
    //出售物品
    public void chushou()
    {
        if (UserInfoJH.userWupinList[currentUsWpId].wpLevel > 3)
        {
            UM.dialogisOK.openDialog("該物品極其珍貴，確定賣出？", "賣出", "取消", goChuShou, null);
            return;
        }

        goChuShou();



    }
    /// <summary>
    /// Posts only the encrypted currentUsWpId; the reply is handled by maichu_resultHandler.
    /// </summary>
    void goChuShou()
    {
        UM.loding.showLoding();
        HttpUtil post = new HttpUtil();
        WWWForm pam = new WWWForm();
        pam.AddField("id", JHCodeUtil.Encrypt(currentUsWpId, AppGlobal.MMKey));
        post.resultHandler += maichu_resultHandler;
        post.post(AppGlobal.SERVER_IP + ServerAction.chuShou, pam);



    }
    /// <summary>
    /// On state "1", removes one unit and rebuilds the tab. Unlike the bulk sale handler, it
    /// replaces the displayed gold with the returned jinbi value instead of adding to it.
    /// </summary>
    void maichu_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            UnityEngine.Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            UM.playAudio(UM.audioManager.b_god, false);
            JHDataTools.removeUserWuPin(currentUsWpId, 1);
            if (isDaoju)
            {
                StartCoroutine(initBackPacks(true, false));
            }
            else
            {
                StartCoroutine(initBackPacks(false, false));
            }
            string diamond = jd["jinbi"].ToString();
            UM.jinBi.text = diamond;




        }
    }
    //选中生物道具用的
    void showSelectMons()
    {
        selectedUsMid = "-1";

        comSelectUI = Instantiate<CoMonSelectUI>(Resources.Load<CoMonSelectUI>("dialog/selectMo"));

        comSelectUI.transform.SetParent(transform, false);
        if (currentWpId == "5001") {
            comSelectUI.showComSelectUI(chuanQiHuiWubattleEnter, closeSelectMons, "選擇生物", "-1");
        }
        else
        {
            comSelectUI.showComSelectUI(battleEnter, closeSelectMons, "選擇生物", "-1");
        }
        
    }
    /**
* 展示进化动画
* monster_id : 移除的生物
* itemUr_id :消耗的道具
* get_skill : 习得的技能
* msg :提示信息
*/
    private void ShowEvolution(string monId, string wpId, string skillId, string msg)
    {

        evolutionAnim = Instantiate<evolution>(Resources.Load<evolution>("dialog/EnhancedAnim"));
        evolutionAnim.transform.SetParent(GameObject.Find("Window/dialog").transform, false);

        evolutionAnim.AnimBegin(monId, wpId, skillId, msg);

    }
    //物品选择界面OK时调用
    public void battleEnter(string selectId)
    {
        selectedUsMid = selectId;
        if (selectedUsMid == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("您還未選擇生物！");
            return;
        }
        dialogOkClickOk();
    }
    //传奇会ok按钮接调用
    public void chuanQiHuiWubattleEnter(string selectId)
    {
        if (selectId == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("您還未選擇生物！");
            return;
        }
        comSelectUI.close();
        SelectZhongZu zz = Instantiate<SelectZhongZu>(Resources.Load<SelectZhongZu>("dialog/selectZhonZu")) ;
        zz.transform.SetParent(transform, false);
        zz.openZhongZu("請選擇一個要轉換的目標種族！", (zzId) =>
        {
            string[] types= { "亡靈", "獸族", "娜迦", "巨巖", "普通", "精靈","龍族" };
            string typestr = types[zzId];
            AppGlobal.UM.dialogisOK.openDialog("確定要轉換傳奇生物嗎？目標種族:"+ typestr, "轉換", "取消", () =>
            {
                selectedUsMid = selectId;
                zz.close();
                convertChuanQiOK(zzId);

            },null);

        });
    }

    /// <summary>
    /// Sends the same fields as the regular use request plus pm1, the chosen index as plain text.
    /// The reply goes to hu_resultHandler, whose state 5001 branch removes the converted monster.
    /// </summary>
    void convertChuanQiOK(int zzId)
    {

            HttpUtil post = new HttpUtil();
            WWWForm parm = new WWWForm();
            parm.AddField("uwpId", JHCodeUtil.Encrypt(currentUsWpId, AppGlobal.MMKey));
            parm.AddField("useCt", JHCodeUtil.Encrypt(useCtNumTxt.text, AppGlobal.MMKey));
            parm.AddField("usMid", JHCodeUtil.Encrypt(selectedUsMid, AppGlobal.MMKey));
            parm.AddField("pm1", zzId.ToString());
            post.resultHandler += hu_resultHandler;
            post.post(AppGlobal.SERVER_IP + ServerAction.useWuPin, parm);
            UM.loding.showLoding();
    }
    //关闭时重置选择的生物ID
    public void closeSelectMons()
    {
        selectedUsMid = "-1";
    }
    private delegate void Sorting(List<WupinData> id);
}
