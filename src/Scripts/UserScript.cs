/*
 * Fills a player profile panel from UIUtilManager labels and UserInfoJH data, and runs a two-pick
 * exchange. Awake maps each child of shulianParent, by name, to its exp and lv labels, and
 * OnEnable refreshes every label from current data. openJiaoHuanGm and clickJiaoHuanZz collect two
 * different picks in seleZhongZu1 and seleZhongZu2. A confirm dialog then calls jiaoHuan, and its
 * result handler stores the new data and reruns OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;

public class UserScript : MonoBehaviour {
    public Transform shulianParent;
    public Text nickName;
    public Text duanwei;
    public Text gold;
    public Text zuanshi;
    public Text maoxian;
    public Text vip;
    public Text mingWangTxt;
    public UIUtilManager UM;
    public Image headImg;
    public Text chenHaoTxt;
    public GameObject selectZhongZuGm;
    public Text selectTitle;
    /// <summary>
    /// Both maps are keyed by the names of shulianParent's children. Each name must also be a key
    /// in UserInfoJH.ShuLianDus, because OnEnable looks it up there.
    /// </summary>
    public Dictionary<string, Text> shulianduLits = new Dictionary<string, Text>();
    public Dictionary<string, Text> levelLits = new Dictionary<string, Text>();
    /// <summary>
    /// -1 means no pick yet. clickJiaoHuanZz checks seleZhongZu1 against -1 to tell a first click
    /// from a second.
    /// </summary>
    public int seleZhongZu1 = -1;
    public int seleZhongZu2 = -1;
    void OnEnable() {
        for (int i = 0; i < shulianParent.childCount; i++) {
            Transform shulian = shulianParent.GetChild(i);
            // The stored value gives the level, and shulianLevels[lv] is shown as the target. For
            // example, a value of 150 at level 2 reads "150/" plus shulianLevels[2], with the
            // level label "Lv2".
            int lv = JhDataInfo.getShuLianLevel(int.Parse(UserInfoJH.ShuLianDus[shulian.name].ToString()));
            shulianduLits[shulian.name].text = UserInfoJH.ShuLianDus[shulian.name].ToString() + "/" + JhDataInfo.shulianLevels[lv];
            levelLits[shulian.name].text = "Lv" + lv;
        }
        nickName.text = UM.nickName.text;
        duanwei.text = UM.level.text;
        gold.text = UM.jinBi.text;
        // The star total is the sum of all values in userStarInfo and is shown after the level
        // inside a colour tag.
        int star = 0;
        foreach (int temp in UserInfoJH.userStarInfo.Values) {
            star += temp;
        }
        maoxian.text = UM.maoxianLevel.ToString()+ "<color=#FF3AB0FF>★" + star + "</color>";
        vip.text = UM.vipText.text;
        mingWangTxt.text = UM.mingWang.ToString();
        zuanshi.text = UM.zuanShi.text;
        headImg.sprite = JhUtils.getMonseterIcon(UM.HeadId);
        // A headIdColor of "0" means no colour effect, and the material is cleared so an earlier
        // effect does not carry over.
        if (UM.headIdColor != "0") {
            JhDataInfo.setByColor(UM.headIdColor, headImg);
        }
        else
        {
            headImg.material = null;
        }
        if (string.IsNullOrEmpty(AppGlobal.UM._selfChenHao)) {
            chenHaoTxt.text = "暫無稱號";
        } else
        {
            chenHaoTxt.text = AppGlobal.UM._selfChenHao;
        }
    }
    void Awake() {
        // Awake runs before OnEnable on the same object, so the label maps exist before the first
        // refresh. Dictionary.Add throws if two children share a name.
        for (int i = 0; i < shulianParent.childCount; i++) {
            Transform shulian = shulianParent.GetChild(i);
            shulianduLits.Add(shulian.name, shulian.Find("exp").GetComponent<Text>());
            levelLits.Add(shulian.name, shulian.Find("lv").GetComponent<Text>());
        }
    }

    public void openJiaoHuanGm() {
        selectTitle.text = "請選擇要交換的種族1";
        seleZhongZu1 = -1;
        AppGlobal.UM.setActiveForAnim(selectZhongZuGm, true, 0f, true, true);
    }
    public void clickJiaoHuanZz(int zhongzu) {
        // Picks index this seven-name array, so zhongzu must be 0 to 6.
        string[] s = new string[] {"亡靈", "獸族", "娜迦", "巨巖", "普通", "精靈", "龍族" };
        if (seleZhongZu1 == -1) {
            seleZhongZu1 = zhongzu;
            selectTitle.text = "請選擇要交換的種族2(已選"+ s[seleZhongZu1] + ")";
        }
        else {
            // A repeated pick is refused and seleZhongZu1 is kept, so only the second choice has
            // to be made again.
            if (seleZhongZu1 == zhongzu)
            {
                UM.messageRect.showMessage("交換的2個種族不能相同，請重新選擇");
                return;
            }
            seleZhongZu2 = zhongzu;
            AppGlobal.UM.dialogisOK.openDialog("是否消耗3000鑽石完成本次交換？\n" + s[seleZhongZu1] + "<-->" + s[seleZhongZu2], "交換", "取消", delegate () {
                jiaoHuan();
            }, delegate () {
                selectZhongZuGm.gameObject.SetActive(false);
            });
        }
    }

    void jiaoHuan() {
        UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm form = new WWWForm();
        // Both picks are sent as z1 and z2, each encrypted with AppGlobal.MMKey.
        form.AddField("z1", JHCodeUtil.Encrypt(seleZhongZu1.ToString(), AppGlobal.MMKey));
        form.AddField("z2", JHCodeUtil.Encrypt(seleZhongZu2.ToString(), AppGlobal.MMKey));
        http.resultHandler += new HttpUtil.ResultEvent(jiaoHuanZhongZu_resultHandler);
        http.post(AppGlobal.SERVER_IP + ServerAction.jiaoHuanZhongZu, form);
    }
     void jiaoHuanZhongZu_resultHandler(WWW www, JsonData jd) {
        UM.loding.closeLoding();
        if (www.error != null) {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null) { Debug.Log("json空的"); return; }
        UM.messageRect.showMessage(jd["msg"].ToString());
        string state = jd["state"].ToString();
        if (state == "1") {
            selectZhongZuGm.gameObject.SetActive(false);
            // On success the server's data replaces ShuLianDus and the diamond label. OnEnable is
            // then called directly to redraw every label from the new data.
            UserInfoJH.ShuLianDus = jd["data"];
            UM.zuanShi.text = jd["zuan"].ToString();
            OnEnable();
        }
    }
}
