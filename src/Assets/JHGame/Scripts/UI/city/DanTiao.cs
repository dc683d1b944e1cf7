/*
 * Drives the one-on-one PK screen. `init` fetches today's remaining fights, win points, race and
 * the current fighter, and is rerun after every battle. `showChoose` and `enterSelect` let the
 * player submit a new fighter, whose id is kept in `currentUserMid`, where "-1" means none chosen.
 * `Fight` posts the match and hands the result to `AppGlobal.UM.PC.startPK`. `initP` fills a
 * `PaiWeiModel` display either from `UserInfoJH.userMonsters` or with the placeholder icon.
 */
using LitJson;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


public class DanTiao : MonoBehaviour {
    public GameObject firstLayer;
    public Text shengyuTxt;
    public Text zhongzuTxt;
    CoMonSelectUI comSelectUI;
    public PaiWeiModel modelInfo;
    public Sprite wenhaoIcon;
    string currentUserMid = "-1";

    private void OnEnable() {
        init();
        // Endless yoyo tween: the model's Y scale swings to 1.03 and back over 1.1 seconds each
        // way.
        modelInfo.model.rectTransform.DOScaleY(1.03f, 1.1f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_huodong, 1f);
    }
    void init() {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm frm = new WWWForm();
        hu.resultHandler += getDanTiaoZhiWangInfo_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getDanTiaoZhiWangInfo, frm);
    }
    void getDanTiaoZhiWangInfo_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();
        // On connection failure, empty JSON or a non-"1" state, the screen closes itself through
        // `exit`.
        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            exit();
        } else if (jd == null) {
            Debug.Log("json空的");
          exit();
        } else if (jd["state"].ToString() != "1") {
            exit();
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        } else {
            shengyuTxt.text = "今日剩余:" + jd["pkCt"]+"(勝點:"+jd["shenliCt"]+")";
            initP(jd["mid"].ToString(),modelInfo);
            zhongzuTxt.text = "今日種族:"+jd["zhongzu"].ToString();
            // The race icon is loaded from Resources at "zhongzu/" plus the raw race value, so the
            // value must match a sprite name.
            zhongzuTxt.transform.Find("icon").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("zhongzu/" + jd["zhongzu"].ToString());
        }
    }
    public void openShop() {
        JiFenShop jFS = Resources.Load<JiFenShop>("dialog/jiFenShop");
        JiFenShop jf = Instantiate<JiFenShop>(jFS);
        jf.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
        jf.initShop();
    }
	public void ExitDanTiao()
	{
		Destroy (this.gameObject);
		}
    public void modelClick() {
        currentUserMid = null;
        showChoose();
    }
    public void showChoose() {
        // Resets the selection so `enterSelect` can tell whether the dialog returned a real
        // fighter.
        currentUserMid = "-1";
        comSelectUI = Instantiate<CoMonSelectUI>(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        comSelectUI.transform.SetParent(this.transform, false);
        comSelectUI.showComSelectUI(enterSelect, modelSelectClose, "選擇生物", "-1");
    }
    public void modelSelectClose() {
        currentUserMid = "-1";
    }
    public void enterSelect(string id) {
        currentUserMid = id;
        if (currentUserMid == "-1") {
            AppGlobal.UM.messageRect.showMessage("您還未選擇出戰生物！");
        } else {
            AppGlobal.UM.loding.showLoding();
            HttpUtil hu = new HttpUtil();
            WWWForm frm = new WWWForm();
            // The monster id is sent encrypted with `AppGlobal.MMKey`.
            frm.AddField("userMid", JHCodeUtil.Encrypt(currentUserMid, AppGlobal.MMKey));
            hu.resultHandler += topMonsterForDanTiao_resultHandler;
            hu.post(AppGlobal.SERVER_IP + ServerAction.topMonsterForDanTiao, frm);
        }
    }
    void topMonsterForDanTiao_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
        } else if (jd == null) {
            Debug.Log("json空的");
        } else if (jd["state"].ToString() != "1") {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        } else {
            // The display uses the id stored by `enterSelect`, not one read from the response.
            initP(currentUserMid,modelInfo);
            comSelectUI.noClick();

        }
    }
    /// <summary>
    /// If `mid` is not a key of `UserInfoJH.userMonsters` (for example "-1"), the placeholder icon
    /// is shown and the shadow hidden. Otherwise the shadow is sized from the model: a model 200
    /// wide gives a shadow 150 by 35. A body colour is applied only when `isBY` is "1"; otherwise
    /// the material is cleared.
    /// </summary>
    void initP(string mid,PaiWeiModel pai) {
        if (UserInfoJH.userMonsters.ContainsKey(mid)) {
            Monsters mos= UserInfoJH.userMonsters[mid];
            pai.moName.text = mos.name;
            pai.model.overrideSprite = JhUtils.getMonseterModel(mos.mid);
            pai.model.SetNativeSize();
            pai.shadow.gameObject.SetActive(true);
            pai.shadow.rectTransform.sizeDelta = new Vector3(pai.model.rectTransform.sizeDelta.x*0.75f,35);
            if (mos.isBY == "1") {
                JhDataInfo.setByColor(mos.byColor,pai.model);
            } else {
                pai.model.material = null;
            }
            pai.lv.text = "性格:" + UserInfoJH.XingGes[mos.xingGeId]["xname"] + " 評分:" + mos.pingJia;
        } else {
            pai.model.overrideSprite = wenhaoIcon;
            pai.model.SetNativeSize();
            pai.shadow.gameObject.SetActive(false);
        }
        // The guide step is chosen by comparing the displayed level text with "30".
        if (AppGlobal.UM.level.text == "30") {
            AppGlobal.UM.newPlayerGuide.DantiaoClick_Click1(pai);
        }
    }
    public void Fight() {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm frm = new WWWForm();
        hu.resultHandler += danTiaoPk_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.danTiaoPk, frm);
    }
    void danTiaoPk_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
        } else if (jd == null) {
            Debug.Log("json空的");
        } else if (jd["state"].ToString() != "1") {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        } else {
            // The battle names are the player's own nickname first and the opponent's second.
            string[] names = { AppGlobal.UM.nickName.text, jd["tnickName"].ToString() };
            AppGlobal.UM.PC.currentMaoXianLv = -1;
            string shenli = jd["shengli"].ToString();
            AppGlobal.UM.PC.JL.gameObject.SetActive(true);
            AppGlobal.UM.PC.JL.expTxt.text = "經驗+0";
            AppGlobal.UM.PC.JL.jinbiTxt.text = "魔票+" + jd["jf"].ToString();
            // An item reward is handled only when `shengli` is "1". A missing `wpData` hides the
            // item slot; otherwise the item is added to the inventory and shown.
            if (shenli == "1") {
                JsonData wpData = jd["wpData"];
                if (wpData == null) {
                    AppGlobal.UM.PC.JL.wpImg.transform.parent.gameObject.SetActive(false);
                } else if (wpData != null) {
                    JHDataTools.addUserWuPin(wpData);
                    AppGlobal.UM.PC.JL.setWp(wpData["wupinId"].ToString(), wpData["name"].ToString(), wpData["wpCount"].ToString());
                }
            }
            // The remaining count is read before the battle and used by the callback once the
            // battle ends.
            string ct = jd["pkct"].ToString();
            AppGlobal.UM.PC.startPK(jd, names, () => {
                shengyuTxt.text = "今日剩余:" + ct + "(勝點:"+jd["shenliCt"]+")";
                // Re-requests the screen info so the fighter and counts match the server after the
                // fight.
                init();
                
            },-1,0,  AppGlobal.UM.audioManager.bg_huodong);
        }
    }

    /// <summary>
    /// Restores the default background music at volume 0.5 before removing the screen, unlike
    /// `ExitDanTiao`, which only destroys the object.
    /// </summary>
    public void exit() {
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_Default,0.5f);
        AppGlobal.UM.destroyGm(gameObject);
        
    }
}
