/*
 * Drives the ranked-match panel. On enable it requests the player's rank summary and fills the
 * tier, best tier, match count, win rate and the two slot monsters. Clicking a slot opens a
 * monster picker whose confirm callback posts the choice with the slot index, then refreshes both
 * slots. A match request starts the battle through PC and fills its reward panel; one second later
 * init runs again so the rank display reflects the result. Every request uses its own HttpUtil and
 * shows the loading overlay, which each handler closes before checking for errors.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class PaiWei : MonoBehaviour {
    public UIUtilManager UM;
    public PaiWeiModel pa1;
    public PaiWeiModel pa2;
    public Text duanWeiTxt;
    public Text shengLvTxt;
    public Text sumTxt;
    public Text lishiZuiGaoTxt;
    public Image duanWeiIcon;
    public Sprite wenhaoIcon;

    /// <summary>
    /// Tier names, indexed by the first value getDuanWei returns; its cap keeps that index within
    /// 0..5 for non-negative ranks.
    /// </summary>
    public static readonly string[] DUAN_WEIS = { "青銅", "白銀", "黃金", "鉑金", "鑽石", "王者" };

    /// <summary>
    /// Slot index set by modelClick, sent encrypted as field p when a monster is assigned.
    /// </summary>
    private int currentSelectType;

    private CoMonSelectUI comSelectUI;
    public PKControl PC;

    /// <summary>
    /// Holds "-1" whenever no pick is pending; enterSelect treats "-1" as nothing chosen.
    /// </summary>
    string currentUserMid = "-1";        //战斗生物ID
    private void OnEnable() {
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_huodong, 1f);
        // Hidden on every enable, so the breakthrough message is shown only when set again after a
        // battle that returns wpData.
        PC.JL.msgTxt.gameObject.SetActive(false);
        UM.loding.showLoding();
        init();
    }
    private void OnDisable() {
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_Default, 0.5f);
    }
    public void init() {
        HttpUtil hu = new HttpUtil ();
        WWWForm wf = new WWWForm ();
        hu.resultHandler += qiangDuoHuSong_resultHandler;
        hu.post (AppGlobal.SERVER_IP + ServerAction.getPaiWeiUpInfo, wf);
    }

    /// <summary>
    /// Handles the rank-summary reply. After the network, empty-JSON and state checks, every field
    /// read below is expected to be present in the reply.
    /// </summary>
    private void qiangDuoHuSong_resultHandler(WWW www, JsonData jd) {
        UM.loding.closeLoding();
        if (www.error != null) {
            UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null) {
            Debug.Log ("json空的");
            return;
        }
        if (jd ["state"].ToString () != "1") {
            UM.messageRect.showMessage (jd ["msg"].ToString ());
            return;
        }

        // Rank arrives as one integer. getDuanWei splits it into a tier index and a sub-level, and
        // the icon is loaded from Resources by tier index.
        int duanwei = int.Parse(jd["duanwei"].ToString());
        int[] dw = getDuanWei(duanwei);
        string duanWeiString = DUAN_WEIS[dw[0]] + dw[1];
        duanWeiIcon.overrideSprite = Resources.Load<Sprite>("duanweiIcon/" + dw[0]);
        duanWeiIcon.SetNativeSize();

        duanWeiTxt.text = "當前段位:" + duanWeiString;
        initP(jd["p1"].ToString(), pa1);
        initP(jd["p2"].ToString(), pa2);
        int maxdwei = int.Parse(jd["maxduanwei"].ToString()); ;
        int[] mdw = getDuanWei(maxdwei);
        duanWeiString = DUAN_WEIS[mdw[0]] + mdw[1];
        lishiZuiGaoTxt.text = "歷史最高:" + duanWeiString;
        int sheng = int.Parse(jd["sheng"].ToString());
        int bai = int.Parse(jd["bai"].ToString());
        sumTxt.text = "總場次:\n" + (sheng + bai);
        // Win rate is skipped when there are zero matches, to avoid dividing by zero, so the text
        // keeps its previous value. The int cast truncates: 2 wins and 1 loss gives 66.67, shown
        // as 66%.
        if ((sheng + bai) > 0) {
            float num = sheng * 100f / (sheng + bai);
            shengLvTxt.text = "勝率:" + (int)num + "%";
        }
    }

    /// <summary>
    /// Five ranks make up each tier. The tier is duanwei / 5, and the sub-level counts down as 5 -
    /// duanwei % 5, so a higher rank within a tier shows a smaller number. Example: 7 gives tier 1,
    /// then 7 % 5 + 1 = 3, then 6 - 3 = 3. From 30 upward the tier is capped at 5 and n2 = duanwei
    /// - 24 is at least 6, so the clamp below always yields sub-level 1; for example 32 gives 8,
    /// then -2, then 1.
    /// </summary>
    int[] getDuanWei(int duanwei) {
        int n1 = duanwei / 5;
        int n2 = (duanwei % 5) + 1;
        if (n1 > 5) {
            n1 = 5;
            n2 = duanwei - 24;
        }
        n2 = 6 - n2;
        if (n2 < 1) {
            n2 = 1;
        }

        return new int[] { n1, n2 };
    }

    /// <summary>
    /// Fills one slot from the player's monster cache by id. An id not in the cache only swaps the
    /// sprite to wenhaoIcon.
    /// </summary>
    void initP(string p, PaiWeiModel pai) {
        if (UserInfoJH.userMonsters.ContainsKey(p)) {
            Monsters mo = UserInfoJH.userMonsters[p];
            pai.moName.text = mo.name;
            pai.model.overrideSprite = JhUtils.getMonseterModel(mo.mid);
            pai.model.SetNativeSize();
            // The material is reset when isBY is not "1" because the Image is reused, and a color
            // material set for an earlier monster would otherwise remain.
            if (mo.isBY == "1") {
                JhDataInfo.setByColor(mo.byColor, pai.model);
            } else {
                pai.model.material = null;
            }
            pai.lv.text = "等級:" + mo.level + "\n評分:" + mo.pingJia;
        } else {
            pai.model.overrideSprite = wenhaoIcon;
        }
    }
    /// <summary>
    /// 段位模型點擊
    /// </summary>
    public void modelClick(int index) {
        // Slot index comes from the UI; showChoose then opens the picker for that slot.
        currentUserMid = "-1";
        currentSelectType = index;
        showChoose();
    }
    /// <summary>
    /// 選擇生物
    /// </summary>
    public void showChoose() {
        currentUserMid = "-1";
        // Each call instantiates a new picker under this panel, with enterSelect and
        // modelSelectClose passed as its confirm and close callbacks.
        comSelectUI = Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        comSelectUI.transform.SetParent(transform,false);
        comSelectUI.showComSelectUI(enterSelect, modelSelectClose, "選擇生物", "-1");
    }

    public void modelSelectClose() {
        currentUserMid = "-1";
    }

    /// <summary>
    /// Confirm callback from the picker. An id of "-1" means no monster was picked, so nothing is
    /// sent.
    /// </summary>
    public void enterSelect(string id) {
        currentUserMid = id;
        if (currentUserMid == "-1") {
            UM.messageRect.showMessage("您還未選擇出戰生物！");
            return;
        }
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil ();
        WWWForm wf = new WWWForm ();
         // Both fields are encrypted with AppGlobal.MMKey before posting.
         wf.AddField ("p", JHCodeUtil.Encrypt (currentSelectType.ToString(), AppGlobal.MMKey));
         wf.AddField ("userMid", JHCodeUtil.Encrypt (currentUserMid, AppGlobal.MMKey));
        hu.resultHandler += upPaiweMons_resultHandler;
        hu.post (AppGlobal.SERVER_IP + ServerAction.upPaiweMons, wf);
    }

    private void upPaiweMons_resultHandler(WWW www, JsonData jd) {
        UM.loding.closeLoding();
        if (www.error != null) {
            UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null) {
            Debug.Log ("json空的");
            return;
        }
        if (jd ["state"].ToString () != "1") {
            UM.messageRect.showMessage (jd ["msg"].ToString ());
            return;
        }
        initP(jd["p1"].ToString(), pa1);
        initP(jd["p2"].ToString(), pa2);
        // comSelectUI is the picker created by the most recent showChoose call.
        comSelectUI.noClick();
    }

    /// <summary>
    /// Requests a ranked match. The reply carries both the battle data for PC.startPK and the
    /// rewards.
    /// </summary>
    public void piPei() {
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil ();
        WWWForm wf = new WWWForm ();
        hu.resultHandler += paiWeiPk_resultHandler;
        hu.post (AppGlobal.SERVER_IP + ServerAction.paiWeiPk, wf);
    }

    private void paiWeiPk_resultHandler(WWW www, JsonData jd) {
        UM.loding.closeLoding();
        if (www.error != null) {
            UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null) {
            Debug.Log ("json空的");
            return;
        }
        if (jd ["state"].ToString () != "1") {
            UM.messageRect.showMessage (jd ["msg"].ToString ());
            return;
        }

        // pingBi is activated here and deactivated by IeShowPaiMing one second later.
        PC.currentMaoXianLv = -1;
        UM.pingBi.SetActive(true);
        UM.jinBi.text = jd["god"].ToString();
        string[] userInfo = new string[] {
            UM.nickName.text,
            jd["ppnickName"].ToString()
        };
        // userInfo pairs the local nickname with the opponent's, in that order.
        PC.startPK(jd, userInfo, null, -1, 0, AppGlobal.UM.audioManager.bg_huodong);
        PC.JL.gameObject.SetActive(true);
        PC.JL.expTxt.text = "經驗+0";
        PC.JL.jinbiTxt.text = "金幣+"+jd["jinbi"];
        JsonData wpData = jd["wpData"];
        // With no wpData the reward panel's item slot is hidden. Otherwise the item is added to
        // the inventory and shown with the breakthrough message.
        if (wpData == null) {
            PC.JL.wpImg.transform.parent.gameObject.SetActive(false);
        } else if (wpData != null) {
            PC.JL.msgTxt.gameObject.SetActive(true);
            PC.JL.msgTxt.text = "首次突破";
            JHDataTools.addUserWuPin(wpData);
            PC.JL.setWp(wpData["wupinId"].ToString(), wpData["name"].ToString(), wpData["wpCount"].ToString());
        }
        StartCoroutine(IeShowPaiMing());
    }

    /// <summary>
    /// Waits one second, then reruns init so the tier, record and win rate reflect the finished
    /// match.
    /// </summary>
    IEnumerator IeShowPaiMing() {
        yield return new WaitForSeconds(1);
        UM.pingBi.SetActive(false);
        init();
    }

    public void lingQuJLClick() {
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil ();
        WWWForm wf = new WWWForm ();
        hu.resultHandler += LqDuanWeiJl_resultHandler;
        hu.post (AppGlobal.SERVER_IP + ServerAction.LqDuanWeiJl, wf);
    }

    /// <summary>
    /// Unlike the other handlers, this one shows msg before the state check, so both success and
    /// failure messages appear.
    /// </summary>
    private void LqDuanWeiJl_resultHandler(WWW www, JsonData jd) {
        UM.loding.closeLoding();
        if (www.error != null) {
            UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null) {
            Debug.Log ("json空的");
            return;
        }
        UM.messageRect.showMessage (jd ["msg"].ToString ());
        if (jd ["state"].ToString () != "1") {
            return;
        }
        // Only a diamond reward updates a counter here: the shown diamond text is parsed and num
        // is added, e.g. 120 plus 30 shows 150.
        if (jd["type"].ToString()=="鑽石") {
            AppGlobal.UM.zuanShi.text = (int.Parse(AppGlobal.UM.zuanShi.text) + JHJsonUtils.optionInt(jd, "num")).ToString();
        }
    }
}
