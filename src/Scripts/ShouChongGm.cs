/*
 * Drives a tiered top-up reward panel whose tier comes from AppGlobal.shouChongLv. Awake caches
 * child UI references, starts a looping float tween on the dragon image and calls init, which
 * activates one tier panel (bg/6, bg/12, bg/36 or bg/88) and wires its four item buttons. A claim
 * goes from drawLibao to lingQu's POST and then to drawLiBao_resultHandler, which on success
 * stores the new tier and calls checkShouChong to show, hide or remove the shouChong entry in the
 * main window. showYanLong and DragonInfoResult both end in showFireDragonInfo, which renders
 * whatever yanLongData holds at that moment.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class ShouChongGm : MonoBehaviour {
    /// <summary>
    /// Recharge panel, found in Awake. It opens when vipLevel is below 1 or when the server answers
    /// state "0".
    /// </summary>
    private GameObject chongzhiGm;
    private GameObject monInfoGm;
    private Image yanLongImage;
    private Image infoModel;
    private Transform skPrentGm;
    private Text infoDes;
    private Text infoAtt;
    /// <summary>
    /// Stats read by showFireDragonInfo. It stays null unless init runs its tier-0 branch or
    /// DragonInfoResult finds an entry with id "40".
    /// </summary>
    private JsonData yanLongData = null;
    void Start() {
        // Moves this panel to the first sibling slot, so UGUI draws it behind siblings that come
        // later in the hierarchy.
        transform.SetSiblingIndex(0);
    }

    public void close() {
        // isFirstRedLoong is cleared on every close, so after the first close the flag stays
        // false.
        AppGlobal.UM.destroyGm(gameObject);
        if (AppGlobal.UM.newPlayerGuide.isFirstRedLoong) {
            AppGlobal.UM.newPlayerGuide.isFirstRedLoong = false;
        }
    }

    public void drawLibao() {
        // A vipLevel below 1 is refused locally and the recharge panel opens instead, so no
        // request is sent.
        if (AppGlobal.UM.vipLevel < 1) {
            AppGlobal.UM.messageRect.showMessage("請先儲值任意金額后再回來領取大禮包吧！");
            AppGlobal.UM.setActiveForAnim(chongzhiGm, true, 0f, true, true);
            return;
        }
        lingQu();
    }
    void lingQu() {
        // The loading overlay opened here is closed as the first step of drawLiBao_resultHandler.
        // The form has no fields, so the request carries only the action path.
        AppGlobal.UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm Params = new WWWForm();
        http.resultHandler += new HttpUtil.ResultEvent(drawLiBao_resultHandler);
        http.post(AppGlobal.SERVER_IP + ServerAction.drawLiBao, Params);
    }
    void drawLiBao_resultHandler(WWW www, JsonData jd) {
        // The overlay is closed before any check, so it comes down on network errors and empty
        // replies as well.
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            return;
        }
        // The server's msg is shown for every parsed reply, whatever the state. Only states "1"
        // and "0" do anything more; any other value stops here.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        string state = jd["state"].ToString();
        if (state == "1") {
            // A claim may grant a monster, which is added to UserInfoJH.userMonsters under its
            // userMoId.
            if (jd["newMos"] != null) {
                Monsters newMo = JHDataTools.getMonster(jd["newMos"]);
                UserInfoJH.userMonsters.Add(newMo.userMoId, newMo);
            }
            AppGlobal.UM.wuPinJLDig.showWuPin(jd["wpData"]);
            // Deactivating the panel does not stop this call, so the tier update and
            // checkShouChong below still run.
            this.gameObject.SetActive(false);
            // optionInt reads the next tier from the isshouchong field. checkShouChong then uses
            // it to decide whether the main-window entry comes back.
            AppGlobal.shouChongLv = JHJsonUtils.optionInt(jd, "isshouchong");
            checkShouChong();
        } else if (state == "0") {
            AppGlobal.UM.setActiveForAnim(chongzhiGm, true, 0f, true, true);
        }
    }

    /// <summary>
    /// The main-window entry is shown only when the tier and the level text match: tier 1 needs
    /// level 20, tier 2 needs 25, tier 3 needs 30. Tier -1 destroys the entry. For example, tier 2
    /// with level "24" leaves it hidden and tier 2 with "25" shows it; tier 0 or any other value
    /// leaves it hidden. The path walks two parents up, and int.Parse throws if the level text is
    /// not an integer.
    /// </summary>
    void checkShouChong() {
        int isshouchong = AppGlobal.shouChongLv;
        GameObject shouchong = transform.parent.parent.Find("ScenceWinowMain/shouChong").gameObject;
        if (isshouchong != -1) {
            shouchong.SetActive(false);
            if (isshouchong == 1 && int.Parse(AppGlobal.UM.level.text) >= 20) {
                shouchong.SetActive(true);
                Debug.Log("2");
            }
            if (isshouchong == 2 && int.Parse(AppGlobal.UM.level.text) >= 25) {
                shouchong.SetActive(true);
                Debug.Log("3");
            }
            if (isshouchong == 3 && int.Parse(AppGlobal.UM.level.text) >= 30) {
                shouchong.SetActive(true);
                Debug.Log("4");
            }
        }
        else {
            Destroy(shouchong);
        }
    }
    /// <summary>
    /// Awake runs before Start and before any button call, so every cached reference, including
    /// chongzhiGm, exists before drawLibao or showFireDragonInfo uses it.
    /// </summary>
    void Awake() {
        yanLongImage = transform.Find("bg/6/Long/yanLongImage").GetComponent<Image>();
        yanLongImage.overrideSprite = JhUtils.getMonseterModel("40");
        // Floats the image between its starting local Y and -90, one second each way, forever (-1
        // loops, yoyo), with an out-circ ease.
        yanLongImage.rectTransform.DOLocalMoveY(-90f,1f,false).SetEase(Ease.OutCirc).SetLoops(-1, LoopType.Yoyo);
        monInfoGm = transform.Find("bg/yanLongShow").gameObject;
        infoModel = transform.Find("bg/yanLongShow/monsterInofo/model").GetComponent<Image>();
        skPrentGm = transform.Find("bg/yanLongShow/monsterInofo/sks");
        infoDes = transform.Find("bg/yanLongShow/monsterInofo/des/Text").GetComponent<Text>();
        infoAtt = transform.Find("bg/yanLongShow/monsterInofo/att/Text").GetComponent<Text>();
        // GameObject.Find returns only active objects, so the dialog root must be active.
        // transform.Find then reaches the chongzhi child even while it is inactive.
        chongzhiGm = GameObject.Find("Window/dialog").transform.Find("chongzhi").gameObject;
        init(AppGlobal.shouChongLv);
    }

    /// <summary>
    /// Activates the panel for tier lv and wires its four item slots. Each button opens item info
    /// for a fixed id, and the slot's icon is drawn from the same id. Values outside 0 to 3
    /// activate no panel. Listeners are added on every call, so calling init twice on one object
    /// would give each button two listeners.
    /// </summary>
    void init(int lv) {
        int cz;
        switch (lv) {
            case 0:
                transform.Find("bg/6").gameObject.SetActive(true);
                Button wpb1 = transform.Find("bg/6/wp2/1").GetComponent<Button>();
                Button wpb2 = transform.Find("bg/6/wp2/2").GetComponent<Button>();
                Button wpb3 = transform.Find("bg/6/wp2/3").GetComponent<Button>();
                Button wpb4 = transform.Find("bg/6/wp2/4").GetComponent<Button>();
                // Tier 0 fills yanLongData locally, so showYanLong works without a server reply.
                // The Skills string starts with the separator, and showFireDragonInfo depends on
                // that by skipping element 0.
                yanLongData = new JsonData();
                yanLongData["id"]= "40";
                yanLongData["name"]="炎龍";
                yanLongData["desc"]= "炎龍渾身被火紅的鱗片所包裹，這條巨龍無時無刻不散發出令人窒息的氣魄，這種氣息遠在千里之外的人依然可以清楚的嗅到，因為那張血盆大口中淌出的不是唾液，而是滾燙的巖漿。";
                yanLongData["liliang"]= "67";
                yanLongData["minjie"]="53";
                yanLongData["moli"]="41";
                yanLongData["liliangAdd"]="3-5";
                yanLongData["minjieAdd"]="0.5-1";
                yanLongData["moliAdd"]="4-5";
                yanLongData["Skills"]="|34|18|182|49|65";
                
                wpb1.onClick.AddListener(delegate () {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("2008");
                });
                wpb1.transform.Find("wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("2008", false);
                wpb2.onClick.AddListener(delegate () {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("13");
                });
                wpb2.transform.Find("wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("13", false);
                wpb3.onClick.AddListener(delegate () {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("1");
                });
                wpb3.transform.Find("wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("1", false);
                wpb4.onClick.AddListener(delegate () {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("1014");
                });
                wpb4.transform.Find("wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("1014", false);
                break;
            case 1:
                // Remaining amount toward 12, clamped at zero. A chongzhiRMB of 5 gives 7; a
                // chongzhiRMB of 20 gives 0 rather than -8.
                cz = 12 - AppGlobal.UM.chongzhiRMB < 0 ? 0 : 12 - AppGlobal.UM.chongzhiRMB;
                transform.Find("bg/12/cz").GetComponent<Text>().text = "還需儲值：" + cz;
                transform.Find("bg/12").gameObject.SetActive(true);
                wpb1 = transform.Find("bg/12/wp2/1").GetComponent<Button>();
                wpb2 = transform.Find("bg/12/wp2/2").GetComponent<Button>();
                wpb3 = transform.Find("bg/12/wp2/3").GetComponent<Button>();
                wpb4 = transform.Find("bg/12/wp2/4").GetComponent<Button>();
                wpb1.onClick.AddListener(delegate () {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("2009");
                });
                wpb1.transform.Find("wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("2009", false);
                wpb2.onClick.AddListener(delegate () {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("13");
                });
                wpb2.transform.Find("wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("13", false);
                wpb3.onClick.AddListener(delegate () {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("1");
                });
                wpb3.transform.Find("wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("1", false);
                wpb4.onClick.AddListener(delegate () {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("1014");
                });
                wpb4.transform.Find("wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("1014", false);
                break;
            case 2:
                // Same clamp against 36, so a chongzhiRMB of 30 shows 6.
                cz = 36 - AppGlobal.UM.chongzhiRMB < 0 ? 0 : 36 - AppGlobal.UM.chongzhiRMB;
                transform.Find("bg/36/cz").GetComponent<Text>().text = "還需儲值：" + cz;
                transform.Find("bg/36").gameObject.SetActive(true);
                wpb1 = transform.Find("bg/36/wp2/1").GetComponent<Button>();
                wpb2 = transform.Find("bg/36/wp2/2").GetComponent<Button>();
                wpb3 = transform.Find("bg/36/wp2/3").GetComponent<Button>();
                wpb4 = transform.Find("bg/36/wp2/4").GetComponent<Button>();
                wpb1.onClick.AddListener(delegate () {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("2009");
                });
                wpb1.transform.Find("wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("2009", false);
                wpb2.onClick.AddListener(delegate () {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("13");
                });
                wpb2.transform.Find("wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("13", false);
                wpb3.onClick.AddListener(delegate () {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("1");
                });
                wpb3.transform.Find("wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("1", false);
                wpb4.onClick.AddListener(delegate () {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("1014");
                });
                wpb4.transform.Find("wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("1014", false);
                break;
            case 3:
                // Same clamp against 88. Tier 3 also uses different item ids from tier 2 in slots
                // 1, 3 and 4.
                cz = 88 - AppGlobal.UM.chongzhiRMB < 0 ? 0 : 88 - AppGlobal.UM.chongzhiRMB;
                transform.Find("bg/88/cz").GetComponent<Text>().text = "還需儲值：" + cz;
                transform.Find("bg/88").gameObject.SetActive(true);
                wpb1 = transform.Find("bg/88/wp2/1").GetComponent<Button>();
                wpb2 = transform.Find("bg/88/wp2/2").GetComponent<Button>();
                wpb3 = transform.Find("bg/88/wp2/3").GetComponent<Button>();
                wpb4 = transform.Find("bg/88/wp2/4").GetComponent<Button>();
                wpb1.onClick.AddListener(delegate () {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("2013");
                });
                wpb1.transform.Find("wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("2013", false);
                wpb2.onClick.AddListener(delegate () {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("13");
                });
                wpb2.transform.Find("wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("13", false);
                wpb3.onClick.AddListener(delegate () {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("7");
                });
                wpb3.transform.Find("wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("7", false);
                wpb4.onClick.AddListener(delegate () {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo("7100");
                });
                wpb4.transform.Find("wp").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("7100", false);
                break;
        }
    }
    /// <summary>
    /// Shows the info panel from the current yanLongData without a request. It needs init's tier-0
    /// branch or an earlier DragonInfoResult to have filled that data.
    /// </summary>
    public void showYanLong() {
        showFireDragonInfo();
    }
     /// <summary>
     /// Expects a reply whose data is an array of monster entries. It keeps the first entry with id
     /// "40" as yanLongData and shows it. With no match, yanLongData is unchanged and nothing
     /// opens.
     /// </summary>
     void DragonInfoResult(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null) { Debug.Log("json空的"); return; }
        JsonData mod = jd["data"];
        for (int i = 0; i < mod.Count; i++) {
            if (mod[i]["id"].ToString().Equals("40")) {
                yanLongData = mod[i];
                showFireDragonInfo();
                break;
            }
        }
    }

    /// <summary>
    /// Opens the info panel and sets the model sprite at native size and the description. It then
    /// builds the name plus three stat lines, each a base value with its growth range in brackets,
    /// such as 67(3-5) for the tier-0 data.
    /// </summary>
    void showFireDragonInfo() {
        AppGlobal.UM.setActiveForAnim(monInfoGm, true, 0f, true, true);
        infoModel.overrideSprite = JhUtils.getMonseterModel(yanLongData["id"].ToString());
        infoModel.SetNativeSize();
        infoDes.text = yanLongData["desc"].ToString();
        infoAtt.text = yanLongData["name"].ToString()
        + "\n力量：" + yanLongData["liliang"].ToString() + "(" + yanLongData["liliangAdd"].ToString() + ")"
        + "\n敏捷：" + yanLongData["minjie"].ToString() + "(" + yanLongData["minjieAdd"].ToString() + ")"
        + "\n魔力：" + yanLongData["moli"].ToString() + "(" + yanLongData["moliAdd"].ToString() + ")";
        // Splitting "|34|18|182|49|65" gives six parts, the first one empty. That is why the loop
        // below starts at 1 and writes to slot i-1.
        string[] sks = yanLongData["Skills"].ToString().Split('|');
        // Every slot is first reset to the default icon and a null skid, so slots beyond the skill
        // count stay blank.
        for (int i = 0; i < skPrentGm.childCount; i++) {
            skPrentGm.GetChild(i).GetChild(0).GetComponent<Image>().overrideSprite = AppGlobal.UM.defaultSkIcon;
            skPrentGm.GetChild(i).GetComponent<PKCanMoInfoDown>().skid = null;
        }
        if (sks.Length > 1) {
            for (int i = 1; i < sks.Length; i++) {
                // At most ten skills are drawn (i from 1 to 10), and skPrentGm needs one child for
                // each skill drawn.
                if (i > 10) { break; }
                // Negative ids are made positive before the lookup, so "-34" and "34" resolve to
                // the same UserInfoJH.Skills entry.
                sks[i] = Mathf.Abs(int.Parse(sks[i])).ToString();
                skPrentGm.GetChild(i - 1).GetChild(0).GetComponent<Image>().overrideSprite = JhUtils.getSkillIcon(UserInfoJH.Skills[sks[i]].id);
                skPrentGm.GetChild(i - 1).GetComponent<PKCanMoInfoDown>().skid = UserInfoJH.Skills[sks[i]].id;
            }
        }
    }
}
