/*
 * Drives a monster detail panel. On enable it builds one list button per entry in
 * UserInfoJH.userMonsters and selects the first. On disable it destroys those buttons again.
 * Selecting an entry runs moSelect, which redraws every stat label and the ten skill icons from
 * the cached Monsters object and stores currentUserMosId, the key each server request here sends
 * encrypted with AppGlobal.MMKey. Actions such as bianse, xingGe conversion and zhuanSheng follow
 * one sequence: a checkWuPin item check, a confirm dialog, an HttpUtil post, then a result handler
 * that on state "1" removes the spent item, replaces the cached Monsters entry and calls moSelect
 * to redraw.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

/// <summary>
/// 怪獸信息選擇界面腳本
/// </summary>
public class MonsterSelect : MonoBehaviour {
    //當前選擇的生物id
    public static string currentUserMosId = string.Empty;
    //戰力
    public Text pkValueTxt;
    //守護聖物選擇
    public WupinSelect wpSelect;
    //怪獸選項預製體
    public GameObject monsterItem;
    //怪獸列表父節點
    public Transform monsItemParent;
    public UIUtilManager UM;
    //技能列表父節點
    public Transform skParent;
    //性格文字
    public Text xingGe;
    /// <summary>
    /// Written by initSelectMos as the owned count over the limit taken from the maxs table.
    /// </summary>
    public Text shengWuTxt;
    //當前選中怪獸對應的怪獸等級選項UIText
    [HideInInspector]
    public Text currentNameTxt;
    /// <summary>
    /// currentNameTxt, currentLevelTxt and currentHeadImg point at the labels of the list item last
    /// selected; addMonsterItem sets them, and zhuanSheng_resultHandler and bianSe_resultHandler
    /// update the list item through them, since moSelect redraws only the detail side.
    /// </summary>
    [HideInInspector]
    public Text currentLevelTxt;
    //當前選中怪頭像
    private Image currentHeadImg;
    //怪物模型
    public Image head;
    //慧根文字
    public Text huigenTxt;
    //怪物簡要信息
    public Text nameJh;
    //種族
    public Text zhongzu;
    //等級
    public Text level;
    //主要屬性
    public Text liliang;
    public Text moli;
    public Text minji;
    public Text ack;
    public Text shengMing;
    public Text huJia;
    public Text fakang;
    public Text teGong;
    //沒有技能的情況下默認sprite
    public Sprite defaultSkIcon;
    //怪獸性格
    public MonCanXingGe monCanXingGe;
    /// <summary>
    /// Copy of the selected monster's huiGen from moSelect; showHuiGenDia seeds the pool with it
    /// and huigenClickAdd uses it as the cap for any single stat.
    /// </summary>
    private int huiGenInt;
    //評價和評分
    public Text mosPinZhi;
    //為怪獸改名
    public MonGaiMing MGM;
    //隱藏屬性父節點
    public Transform attParent;

    /// <summary>
    /// Slot i holds the id of skill token i+1 from the split Skills string; moSelect fills only
    /// indices 0 to 9, and an empty string marks a free slot, which skillClick treats as a request
    /// to open wpSelect.
    /// </summary>
    private string[] skillIds = new string[11];
    public string currentUserMosZhongzu=string.Empty;
    //散慧根
    //0=liliang,1=minjie,2=mofa
    private float[] currentSanWeis = new float[3];
    /// <summary>
    /// Raw Skills string of the selected monster, kept so bangDingSKillClick can split it again
    /// without going back to the cache.
    /// </summary>
    private string currentSkills = string.Empty;
    /// <summary>
    /// Index 0 to 2 of the largest Add value, chosen in moSelect; tuiJianHuiGen hands it to
    /// maxHuiGen as the huiGenTxts index that receives every point.
    /// </summary>
    private int currentMaxIndex;
    /// <summary>
    /// 當前怪物等級
    /// </summary>
    private int currMonLv = 0;
    /// <summary>
    /// 怪物技能詳情
    /// </summary>
    public Image SkillDescription;
    /// <summary>
    /// 技能BTS
    /// </summary>
    private Button[] sksBt;
    /// <summary>
    /// Caches the first ten children of skParent as skill buttons once; skParent needs at least ten
    /// children, each with a Button, because moSelect indexes sksBt 0 to 9 on every selection.
    /// </summary>
    void Awake()
    {
        sksBt = new Button[10];
        for (int i = 0; i < 10; i++)
            sksBt[i] = skParent.GetChild(i).GetComponent<Button>();
    }
    /// <summary>
    /// 打开聖物界面
    /// </summary>
    public void OpenPanGuShi()
    {
        // Hands off to wpSelect.OpenPanGuShi, then switches the tabs to the skill page (mask 1)
        // through ShowMonJiNeng.
        wpSelect.OpenPanGuShi();
        ShowMonJiNeng();
    }
    private void initSelectMos()
    {
        // Only the first monster enumerated gets isFirst, so addMonsterItem selects it at once;
        // which one that is depends on the order UserInfoJH.userMonsters.Values yields.
        bool isFirst = true;
        foreach (Monsters m in UserInfoJH.userMonsters.Values)
        {
            addMonsterItem(m, isFirst);
            isFirst = false;
        }
        // Highlights the first list item's "In" child to match that automatic selection; this
        // needs at least one child under monsItemParent.
        monsItemParent.GetChild(0).Find("In").gameObject.SetActive(true);

        // Limit table indexed by AppGlobal.UM.vipLevel, so that value must lie in 0 to 15; for
        // example vipLevel 3 with 5 monsters shows "(5/26)".
        int[] maxs = { 20, 22, 24, 26, 28, 30, 32, 34, 36, 38, 40, 42, 44, 46, 60, 80 };
        shengWuTxt.text = "生物<size=30><color=#9FD7FFFF>(" +
            UserInfoJH.userMonsters.Count + "/" + (maxs[AppGlobal.UM.vipLevel]) + ")</color></size>";
    }
    /// <summary>
    /// 变色
    /// </summary>
    public void OpenBianSe()
    {
        // Only the value "0" is rejected here.
        if (UserInfoJH.userMonsters[currentUserMosId].isBY == "0")
        {
            UM.messageRect.showMessage("該生物不是異形不能變色");
            return;
        }
        // The dialog is loaded from Resources and named "BianSe" so bianSe_resultHandler can find
        // and close it under the same parent; it receives this instance before Init runs.
        BianSe bs = Object.Instantiate(Resources.Load<BianSe>("dialog/BianSe"));
        bs.name = "BianSe";
        bs.transform.SetParent(transform.parent, false);
        AppGlobal.UM.showGmScritp.showGM(bs.gameObject);
        bs.monSel = this;
        bs.Init(currentUserMosId);
    }
    /// <summary>
    /// 變色顏色選擇
    /// </summary>
    public void bianseClick(string value)
    {
        // The item check comes before the confirm dialog, so a missing item opens the exchange
        // dialog for that id instead; value is captured by the delegate and reaches bianse only if
        // the user confirms.
        if (!JHDataTools.checkWuPin("2004", 1))
        {
            UM.messageRect.showMessage("改變顏色需要【彩虹之淚】");
            UM.diamondExchangeUICtrl.openDialog("2004");
            return;
        }
        UM.dialogisOK.openDialog("確定消耗彩虹之淚來改變顏色？", "變色", "取消", delegate
        {
            bianse(value);
        });
    }

    /// <summary>
    /// 變色
    /// </summary>
    /// <param name="bianSeValue"></param>
    private void bianse(string bianSeValue)
    {
        // The loading overlay opened here is closed as the first step of bianSe_resultHandler, on
        // every path including network errors.
        UM.loding.showLoding();
        // Each request builds its own HttpUtil, so resultHandler subscriptions don't pile up
        // across calls.
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("userMid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
        wf.AddField("color", JHCodeUtil.Encrypt(bianSeValue, AppGlobal.MMKey));
        hu.resultHandler += bianSe_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.bianSe, wf);
    }

    private void bianSe_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
        }
        else
        {
            if (jd == null)
            {
                Debug.Log("json空的");
                return;
            }
            // The server message is shown whatever the state; only state "1" goes on to remove the
            // spent rWpId item and replace the cached monster with newMons.
            UM.messageRect.showMessage(jd["msg"].ToString());
            if (jd["state"].ToString() == "1")
            {
                JHDataTools.removeUserWuPin(jd["rWpId"].ToString(), 1);
                AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_jiangLi);
                Monsters m = JHDataTools.getMonster(jd["newMons"]);
                // The list icon is tinted only when the new monster's isBY is "1" and a list item
                // has been selected, because moSelect recolors only the large model image.
                if(m.isBY=="1" && currentHeadImg != null)
                {
                    JhDataInfo.setByColor(m.byColor, currentHeadImg);
                }
                UserInfoJH.userMonsters[currentUserMosId] = m;
                moSelect(currentUserMosId);
                // Closes the color dialog by the name OpenBianSe gave it.
                var bs = transform.parent.Find("BianSe").gameObject;
                if (bs != null)
                {
                    AppGlobal.UM.destroyGm(bs);
                }
            }
        }
    }
    //獻祭生物
    public void xianjiMos()
    {
        // Only the confirm button runs goXianJi, which sends the request.
        UM.dialogisOK.openDialog("獻祭后生物消失，你將獲得該生物圖鑒和熟練度", "獻祭", "取消", goXianJi);
    }

    private void goXianJi()
    {
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("userMid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
        hu.resultHandler += xinjiHttp_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.xianjiMos, wf);
    }

    private void xinjiHttp_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
        }
        else
        {
            if (jd == null)
            {
                Debug.Log("json空的");
                return;
            }
            UM.messageRect.showMessage(jd["msg"].ToString());
            // On success, the shulianArr data replaces UserInfoJH.ShuLianDus wholesale and the
            // monster is removed by the id the server returns. OnDisable then destroys every list
            // item, and initSelectMos rebuilds the list, auto-selecting the first remaining
            // monster, which moves currentUserMosId off the removed one.
            if (jd["state"].ToString() == "1")
            {
                AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_jiangLi);
                //更新圖鑒
                UserInfoJH.ShuLianDus = jd["shulianArr"];
                //刪除該生物
                UserInfoJH.userMonsters.Remove(jd["userMid"].ToString());
                //刷新生物列表
                OnDisable();
                initSelectMos();
                //打开物品界面
                AppGlobal.UM.wuPinJLDig.showWuPin(jd["wpData"]);
            }
        }
    }

    public void addMonsterItem(Monsters m,bool isFirst=false)
    {
        // Values read here are copied into locals so each button's delegates close over this
        // monster's id and labels rather than over shared fields.
        Button tgm =Instantiate(monsterItem).GetComponent<Button>();
        string tempM = m.userMoId;
        MonsterItemScript monItem = tgm.gameObject.GetComponent<MonsterItemScript>();
        Sprite spr = JhUtils.getMonseterIcon(m.mid);
        monItem.headImg.overrideSprite = spr;
        if (m.isBY == "1")
        {
            JhDataInfo.setByColor(m.byColor, monItem.headImg);
        }
        monItem.nameTxt.text = m.name;
        Text ntxt = monItem.nameTxt;

        monItem.levelTxt.text = m.level.ToString();
        Text crLevelTxt = monItem.levelTxt;
        Image hd = monItem.headImg;

        // Monsters with pkPostion above 0 show the isChuZhan marker and, when huiGen is above 0, a
        // tip badge; the first item gets no badge here, since moSelect places its tip on huigenTxt
        // instead.
        if (m.pkPostion > 0)
        {
            monItem.isChuZhan.SetActive(true);
            if(m.huiGen>0 && !isFirst)
            {
                AppGlobal.UM.ShowTipsHas(tgm.transform, new Vector3(-113.5f,30f,0f), new Vector3(0.9f, 0.9f, 1f));
                // Added before the selection listener, so on the first click the badge is removed
                // before moSelect runs; later clicks call DestoryTipsHas again on the same
                // transform.
                tgm.onClick.AddListener(delegate {
                    AppGlobal.UM.DestoryTipsHas(tgm.transform);
                });
            }
        }
        tgm.transform.SetParent(monsItemParent, false);
        // The first item is selected directly, without a click, so the panel opens already showing
        // it.
        if (isFirst)
        {
            currentNameTxt = ntxt;
            currentLevelTxt = crLevelTxt;
            currentHeadImg = hd;
            moSelect(tempM);
        }
        tgm.onClick.AddListener(delegate
        {
            currentNameTxt = ntxt;
            currentLevelTxt = crLevelTxt;
            currentHeadImg = hd;
            moSelect(tempM);
            // Clears the "In" highlight on every sibling before setting it on this button; each
            // item prefab must contain an "In" child.
            for (int i=0; i < monsItemParent.childCount; i++)
            {
                monsItemParent.GetChild(i).Find("In").gameObject.SetActive(false);
            }
            tgm.transform.Find("In").gameObject.SetActive(true);
        });
    }

    /// <summary>
    /// Destroying the items here pairs with OnEnable rebuilding them, so reopening the panel
    /// reflects changes to UserInfoJH.userMonsters. GameObject.Find sees only active objects, so
    /// the "Window/NamalTools/Tools/Monster" path must be active at that moment.
    /// </summary>
    void OnDisable()
    {
        for (int i = 0; i < monsItemParent.childCount; i++)
        {
            Destroy(monsItemParent.GetChild(i).gameObject);
        }
        AppGlobal.UM.DestoryTipsHas(GameObject.Find("Window/NamalTools/Tools/Monster").transform);
    }
    void OnEnable()
    {
        initSelectMos();
    }
    void Start()
    {
        // Starts the idle tween once; it keeps running across selections because moSelect changes
        // only the sprite, not the scale.
        animAdle(head.rectTransform);
    }
    /// <summary>
    /// 生物改名
    /// </summary>
    public void gaiMingClick()
    {
        // Item "10" is required before the rename dialog opens; MGM receives the current id and
        // this panel.
        if (!JHDataTools.checkWuPin("10", 1))
        {
            UM.messageRect.showMessage("生物改名需要生物忘情石!");
            UM.diamondExchangeUICtrl.openDialog("10");
            return;
        }
        MGM.showGaiMing(currentUserMosId, this);
    }
    /// <summary>
    /// 模型待機動畫
    /// </summary>
    /// <param name="img"></param>
    public void animAdle(RectTransform img)
    {
        // Picks a duration between 0.8 and 1.2 seconds per call, so separate images pulse at
        // different rates; a loop count of -1 with Yoyo scales Y down to 0.98 and back forever,
        // e.g. 1.0 seconds down and 1.0 seconds up.
        float duration = Random.Range(0.8f, 1.2f);
        img.DOScaleY(0.98f, duration).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }
    /// <summary>
    /// 生物選擇
    /// </summary>
    /// <param name="usermMid"></param>
    public void moSelect(string usermMid)
    {
        // When the skill page is closed, the info page shows and the yuanFen page hides; when the
        // skill page is open, switching monsters keeps it open.
        if (!skPanelGm.activeSelf)
        {
            infoDataGm.SetActive(true);
            yuanFenGm.SetActive(false);
            ShowInfoOpenMask(0);
        }
        // lockGm stays hidden until checkSkillBd's response shows it again for this monster.
        lockGm.SetActive(false);
        // usermMid must be present in UserInfoJH.userMonsters; callers pass an id taken from that
        // collection or currentUserMosId.
        Monsters m = UserInfoJH.userMonsters[usermMid];
        SkillDescription.gameObject.SetActive(false);
        // wpSelect is told of the selection before the labels redraw.
        wpSelect.selectMonsterToZBChange(m.userMoId);
        //生物模型
        Sprite mosSpr = JhUtils.getMonseterModel(m.mid);
        head.sprite = mosSpr;
        head.SetNativeSize();
        // The model image is shared by every selection, so the else branch clears its material to
        // drop a tint left by a previous monster.
        if (m.isBY == "1")
        {
            nameJh.transform.GetChild(0).gameObject.SetActive(true);
            JhDataInfo.setByColor(m.byColor, head);
        }
        else
        {
            nameJh.transform.GetChild(0).gameObject.SetActive(false);
            head.material = null;
        }
        //名稱
        nameJh.text = m.name;

        //綁定狀態
        if (m.canJY == 0)
        {
            // The lock marker is shown when canJY is 0 and hidden otherwise.
            nameJh.transform.parent.Find("lock").gameObject.SetActive(true);
        }
        else
        {
            nameJh.transform.parent.Find("lock").gameObject.SetActive(false);
        }
        //==等級
        currMonLv = m.level;
        nameJh.transform.parent.Find("dengJi").GetComponent<Text>().text = m.level.ToString();
        //性格
        xingGe.text = UserInfoJH.XingGes[m.xingGeId]["xname"];
        monCanXingGe.xinggeId = m.xingGeId;
        //種族
        zhongzu.text = m.zhongzu;
        zhongzu.transform.parent.Find("JiaCheng/Text").GetComponent<Text>().text = ZhongZuJiaCheng(m.zhongzu);
        //等級
        level.text = m.level + "(<size=20>" + m.exp + "/" + m.needExp + "</size>)";
        // xianZhi appears when the monster's level is at least twice the number parsed from
        // AppGlobal.UM.level.text; a display of 15 flags monsters from level 30 up. That text must
        // hold a plain integer for int.Parse.
        if (m.level >= int.Parse(AppGlobal.UM.level.text) * 2)
        {
            level.transform.parent.Find("xianZhi").gameObject.SetActive(true);
        }
        else
        {
            level.transform.parent.Find("xianZhi").gameObject.SetActive(false);
        }
        //力量
        liliang.text = m.liliang + " (<color='#"+ JhDataInfo.getMonsterAttColor(m.liliangAdd) + "'>+"+m.liliangAdd.ToString("f1") + "</color>)";
        // Each stat line is the base value followed by its Add value to one decimal, colored by
        // getMonsterAttColor; moli 80 with moliAdd 1.24 reads "80 (+1.2)" inside the color tag.
        moli.text = m.moli + " (<color='#"+ JhDataInfo.getMonsterAttColor(m.moliAdd) + "'>+" + m.moliAdd.ToString("f1") + "</color>)";
        minji.text = m.minjie + " (<color='#"+JhDataInfo.getMonsterAttColor(m.minjieAdd) + "'>+" + m.minjieAdd.ToString("f1") + "</color>)";

        // This order (liliangAdd, minjieAdd, moliAdd) is the same one reloadAtt_resultHandler
        // builds for the new values, so showSureRefresh compares like with like.
        currentSanWeis[0] = m.liliangAdd;
        currentSanWeis[1] = m.minjieAdd;
        currentSanWeis[2] = m.moliAdd;
        //生命
        shengMing.text = m.shengming.ToString();
        huJia.text = m.sHujia.ToString();
        fakang.text = m.sFakang.ToString();
        ack.text = m.sAttack.ToString();
        pkValueTxt.text = "戰力:" + m.pkValue;
        // Starts at 0 and moves to 1 or 2 only on a strict maximum. For example, 1.1/1.4/1.2
        // (liliangAdd/minjieAdd/moliAdd) gives 1, while a tie at the top such as 1.0/1.4/1.4
        // passes neither test and stays 0.
        currentMaxIndex = 0;
        if (m.liliangAdd < m.minjieAdd && m.moliAdd < m.minjieAdd)
        {
            currentMaxIndex = 1;
        }
        if (m.minjieAdd < m.moliAdd && m.liliangAdd < m.moliAdd)
        {
            currentMaxIndex = 2;
        }
        // The id is set after the labels are drawn but before checkSkillBd, which encrypts
        // currentUserMosId for its request.
        currentUserMosId = m.userMoId;
        currentUserMosZhongzu = m.zhongzu;
        teGong.text = m.teGong.ToString();
        // The remaining values are written into Text children found by path under attParent's "bg"
        // node, so those child names must exist.
        attParent.Find("bg/lingqi").GetComponent<Text>().text = "靈氣:" + m.lingQi.ToString();
        attParent.Find("bg/czLv").GetComponent<Text>().text = "成長率:" + m.czLv;
        attParent.Find("bg/baoji").GetComponent<Text>().text = "暴擊率:" + m.baoji + "%";
        attParent.Find("bg/baojiSh").GetComponent<Text>().text = "暴擊傷害:" + m.baojish;
        attParent.Find("bg/mofa").GetComponent<Text>().text = "魔法:" + m.mofa;
        attParent.Find("bg/sudu").GetComponent<Text>().text = "速度:" + m.speed;
        attParent.Find("bg/wuXing").GetComponent<Text>().text = "悟性:" + m.akJhValue;
        attParent.Find("bg/canJPCount").GetComponent<Text>().text = "可訓練次數:" + m.canJPCount;
        attParent.Find("bg/canShuaXin").GetComponent<Text>().text = "可刷新成長次數:" + m.canRest;
        attParent.Find("bg/jieWei").GetComponent<Text>().text = "進階:<color=red>" + m.jinJie + "</color>階";
        //慧根
        huigenTxt.text = m.huiGen.ToString();
        // The tip on huigenTxt appears for monsters with both huiGen and pkPostion above 0 and is
        // destroyed otherwise, so it follows the selection.
        if (m.huiGen > 0 && m.pkPostion > 0)
        {
            AppGlobal.UM.ShowTipsHas(huigenTxt.transform, new Vector3(27.5f, -31.5f, 0), new Vector3(0.6f, 0.6f, 1f));
        }
        else
        {
            AppGlobal.UM.DestoryTipsHas(huigenTxt.transform);
        }
        huiGenInt = m.huiGen;
        currentSkills = m.Skills;
        // Token 0 is skipped because the loop below reads from index 1, so "|101|205" fills slots
        // 0 and 1 with "101" and "205"; tokens past the eleventh are ignored.
        string[] skills = m.Skills.Split('|');
        mosPinZhi.text = JhDataInfo.getPingJia(m.pingJia);
        mosPinZhi.transform.Find("MonPingFen").GetComponent<Text>().text = m.pingJia.ToString();
        //重置技能
        for (int i = 0; i < 10; i++)
        {
            // All ten buttons are reset and hidden first, so icons of the previous monster don't
            // remain when this one has fewer skills.
            sksBt[i].image.overrideSprite = defaultSkIcon;
            sksBt[i].image.gameObject.SetActive(false);
            skillIds[i] = string.Empty;
        }
        //技能
        if (skills.Length > 1)
        {
            for (int i = 1; i < skills.Length; i++)
            {//始終讓下標等於索引+1,滿10次技能數
                if (i < 11)
                {
                    sksBt[i - 1].image.overrideSprite = JhUtils.getSkillIcon(skills[i]);
                    sksBt[i - 1].image.gameObject.SetActive(true);
                    skillIds[i - 1] = skills[i];
                }
            }
        }
        // Sent on every selection; the response is matched against currentUserMosId, so a late
        // reply for an earlier monster is dropped.
        checkSkillBd();
    }

    private string ZhongZuJiaCheng(string zu)
    {
        // Maps the zhongzu string to its bonus text; any value not listed falls to the default and
        // yields an empty label.
        switch (zu)
        {
            case "亡靈":
                return "魔法值+15";
            case "獸族":
                return "暴擊率+5%";
            case "娜迦":
                return "特攻+5%";
            case "巨巖":
                return "生命值+10%";
            case "普通":
                return "攻擊力+5%";
            case "精靈":
                return "觸發率+5%";
            case "龍族":
                return "靈氣+8%";

            default:
                break;
        }
        return string.Empty;
    }
    /// <summary>
    /// 技能BT
    /// </summary>
    /// <param name="index"></param>
    public void skillClick(int index)
    {
        // Tapping the same slot while its description is showing closes it instead of redrawing.
        if (lastIndex == index && SkillDescription.IsActive())
        {
            SkillDescription.gameObject.SetActive(false);
            bgCloseGm.SetActive(false);
            return;
        }
        lastIndex = index;
        // A filled slot opens the description; an empty one opens wpSelect.OpenPanGuShi instead.
        if (skillIds[index] != string.Empty)
        {
            bgCloseGm.SetActive(true);
            SkilsData skm = UserInfoJH.Skills[skillIds[index]];
            string tgz=string.Empty;
            // "+6%" is appended to the trigger chance only when the selected monster's zhongzu
            // equals the skill's zhongzu.
            if ((UserInfoJH.userMonsters[currentUserMosId]as Monsters).zhongzu ==  skm.zhongzu)
            {
                tgz = "+6%";
            }
            SkillDescription.transform.Find("Text").GetComponent<Text>().text = "<size=30><color=#FFF800FF>" + skm.name + "</color></size>(<color=#CECECEFF>" + (skm.isZhuDong) + "</color>)<color=#1038ACFF> " + skm.mp+"mp </color>" + "\n<size=28><color=#3EFF3FFF>發動機率:"+skm.jiLv+"%"+tgz+"\n發動時機:"+skm.shiji+"</color></size>" + "\n<size=26>\n" + skm.description + "</size>";
            // The icon is loaded from Resources under "zhongzu/" plus the skill's zhongzu, so each
            // zhongzu string needs a matching sprite there.
            zhongzuIconView.overrideSprite = Resources.Load<Sprite>("zhongzu/" + skm.zhongzu);
            AppGlobal.UM.showGmScritp.showGM(SkillDescription.gameObject);
        }
        else
        {
            wpSelect.OpenPanGuShi();
        }
    }

    public Image zhongzuIconView;

    public Text hgLiLiang;
    public Text hgMinJie;
    public Text ghMoLi;
    public Text hgHuiGen;

    public GameObject huigenDia;

    public Text[] huiGenTxts;
    public GameObject bangDingSkillDg;
    public GameObject lockGm;
    /// <summary>
    /// 技能描述框
    /// </summary>
    public GameObject bgCloseGm;
    public void CloseSkillDescription()
    {
        // Closes the backdrop and the description panel together, the pair skillClick opens.
        AppGlobal.UM.closeGmScritp.closeGM(bgCloseGm);
        AppGlobal.UM.closeGmScritp.closeGM(SkillDescription.gameObject);
    }
    public void showHuiGenDia()
    {
        // Resets the dialog: the pool label starts at huiGenInt and the three stat labels at 0.
        // Each keeps the "name:number" form with an ASCII colon, since the handlers below take the
        // text after ':' as their state.
        hgHuiGen.text = "當前慧根:" + huiGenInt;
        hgLiLiang.text = "力量:0";
        hgMinJie.text = "敏捷:0";
        ghMoLi.text = "魔力:0";
        UM.setActiveForAnim(huigenDia, true, 0.0f, true, true);
    }

    public void tuiJianHuiGen()
    {
        // Routes the recommended allocation to the stat with the largest Add value.
        maxHuiGen(currentMaxIndex);
    }
    /// <summary>
    /// 推荐分配慧根
    /// </summary>
    public void maxHuiGen(int index)
    {
        // Collects the pool plus what is already on each stat, zeroes all four, then puts the
        // whole sum on index. For example, pool 3 with stats 1, 0, 2 gives 6 on the chosen stat
        // and 0 in the pool. A sum below 1 returns with everything at 0.
        int humumb = int.Parse(hgHuiGen.text.Split(':')[1]);
        for (int i = 0; i < 3; i++)
        {
            string[] vs1 = huiGenTxts[i].text.Split(':');
            huiGenTxts[i].text = vs1[0] + ":0";
            humumb += int.Parse(vs1[1]);
        }
        hgHuiGen.text = "當前慧根:0";

        string[] vs = huiGenTxts[index].text.Split(':');
        if (humumb < 1)
        {
            Debug.Log("----回去了");
            return;
        }
        huiGenTxts[index].text = vs[0] + ":" + humumb;
    }

    /// <summary>
    /// 按+加入
    /// </summary>
    public void huigenClickAdd(int index)
    {
        string[] vs = huiGenTxts[index].text.Split(':');
        int hgm = int.Parse(vs[1]);
        // Stops once this stat equals huiGenInt or the pool is empty; for example huiGenInt 5,
        // pool 2 and stat 3 become pool 1 and stat 4.
        if (hgm >= huiGenInt)
        {
            return;
        }
        int n1 = int.Parse(hgHuiGen.text.Split(':')[1]);
        if (n1 < 1)
        {
            Debug.Log("----回去了");
            return;
        }
        n1--;
        hgHuiGen.text = "當前慧根:" + n1;
        hgm++;
        huiGenTxts[index].text = vs[0] + ":" + hgm;

    }
    /// <summary>
    /// 按下 -
    /// </summary>
    public void huigenClickJian(int index)
    {
        string[] vs = huiGenTxts[index].text.Split(':');
        int n1 = int.Parse(vs[1]);
        // Moves one point back to the pool; a stat already at 0 is left alone, so pool plus stats
        // stays equal to the starting huiGen.
        if (n1 < 1)
        {
            return;
        }
        int n2 = int.Parse(hgHuiGen.text.Split(':')[1]);
        n2++;
        hgHuiGen.text = "當前慧根:" + n2;
        n1--;
        huiGenTxts[index].text = vs[0] + ":" + n1;
    }
    /// <summary>
    /// 費配
    /// </summary>
    public void feiPeiClick()
    {
        // Totals are read from hgMinJie, hgLiLiang and ghMoLi while the +/- buttons edit
        // huiGenTxts, so those must be the same labels for the edits to be sent. A total below 1
        // closes the dialog without a request.
        int huigens = int.Parse(hgMinJie.text.Split(':')[1]);
        int huigens1 = int.Parse(hgLiLiang.text.Split(':')[1]);
        int huigens2 = int.Parse(ghMoLi.text.Split(':')[1]);
        if (huigens + huigens1 + huigens2 < 1)
        {
            UM.messageRect.showMessage("您還未分配屬性");
            huigenDia.SetActive(false);
            return;
        }
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("mid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));//生物usermid
        wf.AddField("min", JHCodeUtil.Encrypt(hgMinJie.text.Split(':')[1], AppGlobal.MMKey));//敏捷
        wf.AddField("li", JHCodeUtil.Encrypt(hgLiLiang.text.Split(':')[1], AppGlobal.MMKey));//力量
        wf.AddField("mo", JHCodeUtil.Encrypt(ghMoLi.text.Split(':')[1], AppGlobal.MMKey));//魔力
        hu.resultHandler += peiPeiClick_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.fenPeiShuXing, wf);
    }

    private void peiPeiClick_resultHandler(WWW www, JsonData jd)
    {
        // The dialog is closed before any branch, so it disappears on errors too.
        UM.setActiveForAnim(huigenDia, false, 0.0f, true, true);
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
        }
        else
        {
            if (jd == null)
            {
                Debug.Log("json空的");
                return;
            }
            UM.messageRect.showMessage(jd["msg"].ToString());
            if (jd["state"].ToString() == "1")
            {
                // The server returns the monster inside an array under "mos"; only element 0 is
                // used, and it is stored under its own userMoId.
                Monsters m = JHDataTools.getMonster(jd["mos"][0]);
                UserInfoJH.userMonsters[m.userMoId] = m;
                //刷新數據
                moSelect(currentUserMosId);

            }
        }
    }


    /// <summary>
    /// 性格轉換
    /// </summary>
    public void xingGeConvet()
    {
        // Item "2001" is checked before the confirm dialog; a missing item opens the exchange
        // dialog for that id.
        if (!JHDataTools.checkWuPin("2001", 1))
        {
            UM.messageRect.showMessage("轉換性格需要【性格寶石】");
            UM.diamondExchangeUICtrl.openDialog("2001");
            return;
        }
        UM.dialogisOK.openDialog("確定性格轉換？", "轉換", "取消", goConvertXingGe);
    }

    private void goConvertXingGe()
    {
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("usermid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
        hu.resultHandler += xingGeConvet_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.xingGeConver, wf);
    }

    private void xingGeConvet_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
        }
        else
        {
            if (jd == null)
            {
                Debug.Log("json空的");
                return;
            }
            // Unlike the other handlers, the server message is shown only on failure; success
            // instead shows the new xingGe name looked up from the returned monster.
            if (jd["state"].ToString() != "1")
            {
                //彈窗提示
                UM.messageRect.showMessage(jd["msg"].ToString());
                return;
            }
            JHDataTools.removeUserWuPin(jd["rWpId"].ToString(), 1);
            AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_jiangLi);
            Monsters m = JHDataTools.getMonster(jd["newMons"]);
            UM.messageRect.showMessage("成功轉換為：【" + UserInfoJH.XingGes[m.xingGeId]["xname"] + "】性格");
            UserInfoJH.userMonsters[currentUserMosId] = m;
            moSelect(currentUserMosId);
        }
    }

    /// <summary>
    /// 轉生
    /// </summary>
    public void zhuanSheng()
    {
        // Item "2002" is checked first; only the dialog's confirm calls goZhuanSheng.
        if (!JHDataTools.checkWuPin("2002", 1))
        {
            UM.messageRect.showMessage("轉生需要【轉生羅盤】");
            UM.diamondExchangeUICtrl.openDialog("2002");
            return;
        }
        UM.dialogisOK.openDialog("確定重置生物等級？", "轉生", "取消", goZhuanSheng);
    }

    private void goZhuanSheng()
    {
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("usermid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
        hu.resultHandler += zhuanSheng_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.zhuanSheng, wf);
    }

    private void zhuanSheng_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
        }
        else
        {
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
            AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_jiangLi);
            JHDataTools.removeUserWuPin(jd["rWpId"].ToString(), 1);
            // moSelect does not redraw the list item, so its level label is set to "1" here
            // directly.
            currentLevelTxt.text = "1";
            Monsters m = JHDataTools.getMonster(jd["newMons"]);
            UserInfoJH.userMonsters[currentUserMosId] = m;
            moSelect(currentUserMosId);
            // After the redraw, the wpData payload is shown through wuPinJLDig.
            AppGlobal.UM.wuPinJLDig.showWuPin(jd["wpData"]);
        }
    }

    /// <summary>
    /// 綁定技能
    /// </summary>
    public void bangDingSKillClick()
    {
        //獲取技能
        Transform sksParent = bangDingSkillDg.transform.Find("bg/sks");
        string[] skills = currentSkills.Split('|');
        // Fewer than two tokens means nothing follows token 0, so there is no skill to bind.
        if (skills.Length < 2)
        {
            UM.messageRect.showMessage("該生物沒有技能可以綁定噢！");
            return;
        }
        bangDingSkillDg.SetActive(true);
        for (int i = 0; i < sksParent.childCount; i++)
        {
            Button bt = sksParent.GetChild(i).GetComponent<Button>();
            // Listeners are cleared each time the dialog opens; otherwise the AddListener calls
            // below would stack one more handler per open.
            bt.onClick.RemoveAllListeners();
            bt.image.overrideSprite = defaultSkIcon;
        }
        if (skills.Length > 1)
        {
            for (int i = 1; i < skills.Length; i++)
            {//始終讓下標等於索引+1,滿10次技能數
                if (i < 11)
                {
                    //綁定
                    Button bt = sksParent.GetChild(i - 1).GetComponent<Button>();
                    bt.image.overrideSprite = JhUtils.getSkillIcon(skills[i]);
                    string skid = skills[i];
                    // i is copied into tempIndex because a C# for loop shares one i across
                    // iterations, so the delegate would otherwise see its final value; the value
                    // passed on is 1-based, matching the server's skIndex.
                    int tempIndex = i;
                    bt.onClick.AddListener(delegate
                    {
                        // The button only opens a confirm dialog; bangDingOk runs from that
                        // dialog's confirm.
                        UM.dialogisOK.openDialog("綁定技后下一次學習技能必定不會遺忘該技能(最多同時綁定一個)，是否確定綁定【" + UserInfoJH.Skills[skid].name + "】", "綁定技能", "取消", delegate
                        {
                            bangDingOk(tempIndex);
                        });
                    });
                }
            }
        }


    }
    /// <summary>
    /// 檢查選中怪物綁定的技能
    /// </summary>
    private void checkSkillBd()
    {
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("usermid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
        hu.resultHandler += checkMonSkilIsBd_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.checkMonSkilIsBd, wf);
    }

    private void checkMonSkilIsBd_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            // Network failure is only logged here; no message reaches the user for this check.
            Debug.Log("服務器連接失敗,請檢查網絡，檢查技能失敗");
        }
        else
        {
            if (jd == null)
            {
                Debug.Log("json空的");
                return;
            }
            if (jd["state"].ToString() != "1")
            {
                return;
            }
            // Replies for a monster other than the current one are ignored.
            if (currentUserMosId == jd["userMid"].ToString())
            {
                int icondex = int.Parse(jd["skIndex"].ToString());
                // skIndex is 1-based, with -1 for none; a value of 3 parents lockGm under
                // sksBt[2], the third icon.
                if (icondex != -1)
                {
                    lockGm.SetActive(true);
                    lockGm.transform.SetParent(sksBt[icondex - 1].transform, false);
                }
            }
        }
    }

    /// <summary>
    /// 綁定
    /// </summary>
    /// <param name="index"></param>
    private void bangDingOk(int index)
    {
        // The item check happens after the user has already confirmed in bangDingSKillClick's
        // dialog.
        if (!JHDataTools.checkWuPin("1013", 1))
        {
            UM.messageRect.showMessage("綁定技能需要【技能綁定石】");
            UM.diamondExchangeUICtrl.openDialog("1013");
            return;
        }
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("usermid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
        wf.AddField("index", JHCodeUtil.Encrypt(index.ToString(), AppGlobal.MMKey));
        hu.resultHandler += monSkBangDing_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.monSkBangDing, wf);
    }

    private void monSkBangDing_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
        }
        else
        {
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
            AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_jiangLi);
            JHDataTools.removeUserWuPin(jd["rWpId"].ToString(), 1);
            // The dialog closes; rather than placing lockGm locally, the bound slot is asked for
            // again through checkSkillBd.
            bangDingSkillDg.SetActive(false);
            //刷新一次數據
            checkSkillBd();
        }
    }
    public GameObject sureRefreshObj;
    /// <summary>
    /// 刷新成长
    /// </summary>
    public void reloadAttClick()
    {
        // reloadAtt is public and posts without asking; this entry point adds the confirm step.
        UM.dialogisOK.openDialog("確定刷新成長？", "刷新", "取消", reloadAtt);
    }
    public void reloadAtt()
    {
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("usermid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
        hu.resultHandler += reloadAtt_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.reloadAtt, wf);
    }

    private void reloadAtt_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
        }
        else
        {
            if (jd == null)
            {
                Debug.Log("json空的");
                return;
            }
            UM.messageRect.showMessage(jd["msg"].ToString());
            // State "3" opens the exchange dialog for item "2003" and stops; only state "1"
            // continues past the next check.
            if (jd["state"].ToString() == "3")
            {
                UM.diamondExchangeUICtrl.openDialog("2003");
                return;
            }
            if (jd["state"].ToString() != "1")
            {
                return;
            }
            AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_CLOSE);
            // The number of items removed comes from the server's rWpCt rather than a fixed 1.
            JHDataTools.removeUserWuPin(jd["rWpId"].ToString(), int.Parse( jd["rWpCt"].ToString()));
            // Parsed with the invariant culture so a "." decimal from the JSON reads correctly
            // under any device locale. The new values are only displayed; nothing is stored
            // locally until doNewAtt succeeds.
            float[] gs = { float.Parse(jd["liliangAdd"].ToString(), System.Globalization.CultureInfo.InvariantCulture),
                float.Parse(jd["minjieAdd"].ToString(), System.Globalization.CultureInfo.InvariantCulture),
                float.Parse(jd["moliAdd"].ToString(), System.Globalization.CultureInfo.InvariantCulture) };
            showSureRefresh(currentSanWeis, gs);
        }
    }

    /// <summary>
    /// 確定使用新成長值
    /// </summary>
    public void doNewAtt()
    {
        // The commit step after reloadAtt; doNewAttOk sends only the id, no values.
        UM.dialogisOK.openDialog("每只生物只能使用一次新的成長，請<color=red>慎重</color>選擇!確定使用本成長值作為新成長？", "刷新", "取消", doNewAttOk);
    }

    private void doNewAttOk()
    {
        UM.loding.showLoding();
        WWWForm wf = new WWWForm();
        wf.AddField("usermid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
        HttpUtil hu = new HttpUtil();
        hu.resultHandler += reloadAttToOk_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.reloadAttToOk, wf);
    }

    private void reloadAttToOk_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
        }
        else
        {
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
            //刷新
            Monsters m = JHDataTools.getMonster(jd["newMons"]);
            // Replacing the entry and redrawing also refreshes currentSanWeis, so the next
            // comparison starts from the committed values; the comparison panel then closes.
            UserInfoJH.userMonsters[currentUserMosId] = m;
            moSelect(currentUserMosId);
            sureRefreshObj.SetActive(false);
        }
    }

    /// <summary>
    /// 顯示刷新比較
    /// </summary>
    /// <param name="origi"></param>
    /// <param name="changed"></param>
    private void showSureRefresh(float[] origi, float[] changed)
    {
        // Animates in only when hidden, so a second refresh rewrites the open panel in place.
        if (!sureRefreshObj.activeSelf)
        {
            UM.setActiveForAnim(sureRefreshObj, true, 0.0f, true, true);
        }
        sureRefreshObj.transform.Find("bg/strengthInfo/strengthOri").GetComponent<Text>().text = "<color=#" + JhDataInfo.getMonsterAttColor(origi[0]) + ">" + origi[0].ToString("F1") + "</color>";
        sureRefreshObj.transform.Find("bg/quickInfo/quickInfoOri").GetComponent<Text>().text = "<color=#" + JhDataInfo.getMonsterAttColor(origi[1]) + ">" + origi[1].ToString("F1") + "</color>";
        sureRefreshObj.transform.Find("bg/magicInfo/magicOri").GetComponent<Text>().text = "<color=#" + JhDataInfo.getMonsterAttColor(origi[2]) + ">" + origi[2].ToString("F1") + "</color>";

        Text ch = sureRefreshObj.transform.Find("bg/strengthInfo/strengthChange").GetComponent<Text>();
        ch.text = "<color=#" + JhDataInfo.getMonsterAttColor(changed[0]) + ">" + changed[0].ToString("F1") + "</color>";
        // The difference is new minus old: 1.2 to 1.5 gives "↑0.3", and 1.5 to 1.2 gives -0.3,
        // shown as "↓0.3". Zero counts as up, and the same steps repeat for indices 1 and 2.
        float zjz = changed[0] - origi[0];
        string zjzStr = string.Empty;
        if (zjz >= 0)
        {
            zjzStr = "(<color=#38F94AFF>↑" + zjz.ToString("F1") + "</color>)";
        }
        else
        {
            zjz = Mathf.Abs(zjz);
            zjzStr = "(<color=#DF7171FF>↓" + zjz.ToString("F1") + "</color>)";
        }
        ch.transform.parent.Find("cg").GetComponent<Text>().text = zjzStr;

        ch = sureRefreshObj.transform.Find("bg/quickInfo/quickInfoChange").GetComponent<Text>();
        ch.text = "<color=#" + JhDataInfo.getMonsterAttColor(changed[1]) + ">" + changed[1].ToString("F1") + "</color>";
        zjz = changed[1] - origi[1];
        zjzStr = string.Empty;
        if (zjz >= 0)
        {
            zjzStr = "(<color=#38F94AFF>↑" + zjz.ToString("F1") + "</color>)";
        }
        else
        {
            zjz = Mathf.Abs(zjz);
            zjzStr = "(<color=#DF7171FF>↓" + zjz.ToString("F1") + "</color>)";
        }
        ch.transform.parent.Find("cg").GetComponent<Text>().text = zjzStr;

        ch = sureRefreshObj.transform.Find("bg/magicInfo/magicInfoChange").GetComponent<Text>();
        ch.text = "<color=#" + JhDataInfo.getMonsterAttColor(changed[2]) + ">" + changed[2].ToString("F1") + "</color>";
        zjz = changed[2] - origi[2];
        zjzStr = string.Empty;
        if (zjz >= 0)
        {
            zjzStr = "(<color=#38F94AFF>↑" + zjz.ToString("F1") + "</color>)";
        }
        else
        {
            zjz = Mathf.Abs(zjz);
            zjzStr = "(<color=#DF7171FF>↓" + zjz.ToString("F1") + "</color>)";
        }
        ch.transform.parent.Find("cg").GetComponent<Text>().text = zjzStr;
    }
    public GameObject infoDataGm;/*生物信息*/
    public Image[] InfoMasks;/*生物技能选中外框*/
    public Sprite clickSpYellow;//选中
    public Sprite noClickGray;//未选中
    /// <summary>
    /// 技能页标签遮罩
    /// </summary>
    /// <param name="Num"></param>
    public void ShowInfoOpenMask(int Num)
    {
        // Every mask goes gray, then index Num alone turns yellow; callers use 0 for info, 1 for
        // skills and 2 for yuanFen, and a Num out of range leaves all gray.
        for (int i = 0; i < InfoMasks.Length; i++)
        {
            InfoMasks[i].overrideSprite = noClickGray;
            if (i == Num)
                InfoMasks[i].overrideSprite = clickSpYellow;
        }
    }
    /// <summary>
    /// 緣分
    /// </summary>
    public void yuanFenClick()
    {
        // The tab switches only when the request succeeds, in selectYuanFenInfo_resultHandler.
        if(currMonLv<50)
        {
            AppGlobal.UM.messageRect.showMessage("怪物等級達到50級解鎖緣分");
            return;
        }
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("usermid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
        hu.resultHandler += selectYuanFenInfo_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.selectYuanFenInfo, wf);
    }
    /// <summary>
    /// 显示生物信息
    /// </summary>
    public void ShowInfoData()
    {
        infoDataGm.SetActive(true);
        skPanelGm.SetActive(false);
        yuanFenGm.SetActive(false);
        ShowInfoOpenMask(0);
    }
    /// <summary>
    /// 召唤技数据
    /// </summary>
    public void ShowMonJiNeng()
    {
        infoDataGm.SetActive(false);
        skPanelGm.SetActive(true);
        yuanFenGm.SetActive(false);
        ShowInfoOpenMask(1);
    }

    private void selectYuanFenInfo_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
        }
        else
        {
            if (jd == null)
            {
                Debug.Log("json空的");
                return;
            }
            // On failure only the server message shows and the current tab stays.
            if (jd["state"].ToString() == "1")
            {
                infoDataGm.SetActive(false);
                skPanelGm.SetActive(false);
                yuanFenGm.SetActive(true);
                ShowInfoOpenMask(2);
                JsonData json = jd["data"];
                // At most four entries are drawn, one per child of yuanFenGm. Each entry is a "|"
                // string read as 0 attribute text, 1 description, 2 kind and 3 id.
                for (int i = 0; i < json.Count; i++)
                {
                    if (i >= 4)
                    {
                        return;
                    }
                    yuanFenGm.transform.GetChild(i).gameObject.SetActive(true);
                    string[] zls = json[i].ToString().Split('|');
                    //名称加描述
                    Text des = yuanFenGm.transform.GetChild(i).Find("des").GetComponent<Text>();
                    //属性増加
                    Text att = yuanFenGm.transform.GetChild(i).Find("att").GetComponent<Text>();
                    // Kind "zb" compares the id with the first three wpSelect.zbnums; a match
                    // turns the attribute text green.
                    if (zls[2] == "zb")
                    {
                        //物品的
                        yuanFenGm.transform.GetChild(i).Find("Image").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(zls[3], false);
                        bool isZb = false;
                        for (int xy = 0; xy < 3; xy++)
                        {
                            if (wpSelect.zbnums[xy] == zls[3])
                            {
                                isZb = true;
                                break;
                            }
                        }
                        if (isZb)
                        {
                            att.color = Color.green;
                        }
                        else
                        {
                            att.color = new Color(0.7843137f, 0.7843137f, 0.7843137f);
                        }
                    }
                    else
                    {
                        //生物ID
                        yuanFenGm.transform.GetChild(i).Find("Image").GetComponent<Image>().overrideSprite = JhUtils.getMonseterIcon(zls[3]);
                        // For any other kind the id is a monster mid, met when another owned
                        // monster with that mid has pkPostion above 0; the selected monster itself
                        // does not count.
                        bool isFFok = false;
                        foreach (Monsters m in UserInfoJH.userMonsters.Values)
                        {
                            if (m.mid == zls[3] && m.pkPostion > 0 && m.userMoId != currentUserMosId)
                            {
                                isFFok = true;
                                break;
                            }
                        }
                        if (isFFok)
                        {
                            att.color = Color.green;
                        }
                        else
                        {
                            att.color = new Color(0.7843137f, 0.7843137f, 0.7843137f);
                        }
                    }
                    des.text = zls[1];
                    att.text = zls[0];
                }
            }
            else
            {
                UM.messageRect.showMessage(jd["msg"].ToString());
            }
        }
    }
    /// <summary>
    /// 緣分重置
    /// </summary>
    public void reloadYuanFenClick()
    {
        // Same level gate as yuanFenClick, then item "2005", then the confirm dialog.
        if (currMonLv < 50)
        {
            AppGlobal.UM.messageRect.showMessage("怪物等級達到50級解鎖緣分");
            return;
        }
        if (!JHDataTools.checkWuPin("2005", 1))
        {
            UM.messageRect.showMessage("重置緣分需要【緣分結】");
            UM.diamondExchangeUICtrl.openDialog("2005");
            return;
        }
        UM.dialogisOK.openDialog("確定重置緣分？", "刷新", "取消", reloadYuanFen);

    }
    /// <summary>
    /// 緣分重置
    /// </summary>
    private void reloadYuanFen()
    {
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("usermid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
        hu.resultHandler += reloadYuanFen_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.reloadYuanFen, wf);
    }

    private void reloadYuanFen_resultHandler(WWW www, JsonData jd)
    {
        // Reuses the view handler to redraw. On state "1" that handler shows no message, so it is
        // shown here, and the spent item is removed using the key "rmusWpId" rather than "rWpId".
        selectYuanFenInfo_resultHandler(www, jd);
        if (www.error == null && jd != null && jd["state"].ToString() == "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            JHDataTools.removeUserWuPin(jd["rmusWpId"].ToString(), 1);
        }
    }

    public void canClose(GameObject gm)
    {
        // Confirming only hides the given object; no request is sent.
        AppGlobal.UM.dialogisOK.openDialog("退出后視為<color=red>放棄</color>本次刷新結果！確定退出？", "放棄", "考慮一下", delegate
        {
            gm.SetActive(false);
        });
    }
    /// <summary>
    /// 怪获得技能详情页面
    /// </summary>
    public GameObject skPanelGm;
    /// <summary>
    /// 緣分页面
    /// </summary>
    public GameObject yuanFenGm;

    /// <summary>
    /// The last skill slot clicked; skillClick compares it with the new index to toggle the
    /// description.
    /// </summary>
    public int lastIndex = 0;
}
