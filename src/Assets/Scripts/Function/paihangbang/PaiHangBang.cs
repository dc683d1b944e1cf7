/*
 * Drives a ranking panel: four top tabs each swap in a set of category buttons built from a string
 * list, and choosing a category calls init, which shows the loading indicator and posts the
 * encrypted category key to the server. The reply arrives in pkDwon_resultHandler, which reads
 * currentType (set by init) to choose the three column headers and how each value is formatted. It
 * then fills the pooled rows made once in Awake. Rows whose data carry val4 become clickable and
 * open a monster or player detail view with that id.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PaiHangBang : MonoBehaviour {
    /// <summary>
    /// Player detail view found by path in Awake; row clicks pass it the val4 id.
    /// </summary>
    private SeeUserInfo sui;
    /// <summary>
    /// Rank label and rank icon of each pooled row, in creation order, so index i belongs to row i.
    /// </summary>
    private List<Text> ItemRankTexts = new List<Text>();
    private List<Image> ItemRankImages = new List<Image>();

    public Button[] firstLeftBts;
    public Transform scondBtParent;
    Button[] scondLeftBts;

    public Button leftBtItem;
    public UIUtilManager UM;
    public Text titleTxt;
    /// <summary>
    /// Key of the last init call; the response handler compares against it, so it is set before the
    /// request is posted.
    /// </summary>
    public string currentType;

    /// <summary>
    /// Category keys per top tab; the first entry of each is the one loaded and highlighted when
    /// its tab is chosen.
    /// </summary>
    string[] firstLeftBtList1 = new string[]{ "shiwulian", "jinjichang", "paiwei", "shouLing", "chengjiu", "shengwu", "tujian" };
    string[] firstLeftBtList2 = new string[]{ "buluo", "blzz" };
    string[] firstLeftBtList3 = new string[]{ "yiyu", "qianceng", "moShou" };
    string[] firstLeftBtList4 = new string[]{ "SanXiao", "shouHuG", "Bomb", "bingQi", "TanChiShe", "shiZhe", "congLin" };

    public Transform itemParent;
    public GameObject item;

    public Text t1;
    public Text t2;
    public Text t3;

    private void Awake() {
        sui = GameObject.Find("Window").transform.Find("useInfo").GetComponent<SeeUserInfo>();
        // Builds the 20 rows once: rows 1 to 3 hide the number and show icon PaiHang/1, /2 or /3,
        // while later rows hide the icon and keep the number.
        for (int i = 0; i < 20; i++) {
            GameObject go = Instantiate(item);
            go.transform.SetParent(itemParent, false);
            ItemRankTexts.Add(go.transform.Find("mingci").GetComponent<Text>());
            ItemRankImages.Add(go.transform.Find("mingciIcon").GetComponent<Image>());
            ItemRankTexts[i].text = (i + 1).ToString();
            if (i <= 2) {
                ItemRankTexts[i].transform.gameObject.SetActive(false);
                string rankimg = string.Format("PaiHang/{0}", i + 1);
                ItemRankImages[i].overrideSprite = Resources.Load<Sprite>(rankimg);
            } else {
                ItemRankImages[i].transform.gameObject.SetActive(false);
            }
        }
        InitLeftBt();
    }
    private void OnEnable() {
        // Every enable reloads the first category, so the panel always reopens on it.
        init("shiwulian");
        scondLeftBts = scondBtParent.GetComponentsInChildren<Button>();
        for (int i = 0; i < scondLeftBts.Length; i++) {
            // Existing category buttons at index 0 to 5 are shown and any further ones hidden
            // before the first tab's list is rebuilt.
            if (i<=5) {
                scondLeftBts[i].gameObject.SetActive(true);
            } else {
                scondLeftBts[i].gameObject.SetActive(false);
            }
        }
        InstantiateLeftBt(firstLeftBtList1);
    }
    /// <summary>
    /// Maps a category key to its display title; an unknown key yields an empty string, which
    /// leaves the title blank.
    /// </summary>
    private string GetTypeString(string type) {
        switch (type) {
            case "shiwulian": return "食物鏈";
            case "jinjichang": return "競技場";
            case "paiwei": return "排位";
            case "buluo": return "部落";
            case "shengwu": return "生物榜";
            case "qianceng": return "千層塔";
            case "chengjiu": return "成就";
            case "shouHuG": return "守護戰爭";
            case "shiZhe": return "適者生存";
            case "congLin": return "穿越叢林";
            case "tujian": return "圖鑒";
            case "yiyu": return "異域";
            case "bingQi": return "兵器之爭";
            case "moShou": return "上古魔獸";
            case "TanChiShe": return "貪吃蛇";
            case "SanXiao": return "消消樂";
            case "Bomb": return "瘋狂炸彈";
            case "blzz": return "部落戰爭";
            case "shouLing": return "種族首領";
        }
        return string.Empty;
    }

    public void init(string type) {
        titleTxt.text = GetTypeString(type);
        this.currentType = type;
        UM.loding.showLoding();
        // A fresh HttpUtil per call with the handler subscribed, so each reply comes back through
        // pkDwon_resultHandler, which also closes the loading indicator.
        HttpUtil hu = new HttpUtil ();
        WWWForm wf = new WWWForm ();
        wf.AddField("type", JHCodeUtil.Encrypt(type, AppGlobal.MMKey));
        hu.resultHandler += pkDwon_resultHandler;
        hu.post (AppGlobal.SERVER_IP + ServerAction.getPaiHangData, wf);
    }

    /// <summary>
    /// Resets every category button under scondBtParent to white and tints the given image (206,
    /// 206, 255) to mark the chosen one.
    /// </summary>
    private void SetChoiceSprite(Image img) {
        for (int i = 0; i < scondBtParent.childCount; i++) {
            scondBtParent.GetChild(i).GetComponent<Image>().color = new Color(255 / 255f, 255 / 255f, 255 / 255f);
            img.color = new Color(206 / 255f, 206 / 255f, 1);
        }
    }


    private void InstantiateLeftBt(string[] list) {
        // Clears the previous tab's buttons before building one per key in list.
        for (int i = 0; i < scondBtParent.childCount; i++) {
            Destroy(scondBtParent.GetChild(i).gameObject);
        }
        for (int i = 0; i < list.Length; i++) {
            var leftBt = Instantiate(leftBtItem, scondBtParent);
            leftBt.transform.Find("Text").GetComponent<Text>().text = GetTypeString(list[i]);
            // The moShou entry gets its own label instead of the mapped title.
            if (list[i]=="moShou") {
                leftBt.transform.Find("Text").GetComponent<Text>().text = "魔獸擊殺(周)";
            }
            // Copy of the loop index, so each listener reads its own entry rather than the loop's
            // final value.
            int num = i;
            leftBt.onClick.AddListener(() => {
                init(list[num]);
                SetChoiceSprite(leftBt.image);
            });
            // The first button is highlighted as soon as the list is built, matching the category
            // its tab loads.
            if (num==0) {
                SetChoiceSprite(leftBt.image);
            }
        }
    }


    private void InitLeftBt() {
        // Expects at least four tab buttons; each rebuilds its category list and loads that list's
        // first key.
        firstLeftBts[0].onClick.AddListener(() => {
            InstantiateLeftBt(firstLeftBtList1);
            init("shiwulian");
        });
        firstLeftBts[1].onClick.AddListener(() => {
            InstantiateLeftBt(firstLeftBtList2);
            init("buluo");
        });
        firstLeftBts[2].onClick.AddListener(() => {
            InstantiateLeftBt(firstLeftBtList3);
            init("yiyu");
        });
        firstLeftBts[3].onClick.AddListener(() => {
            InstantiateLeftBt(firstLeftBtList4);
            init("SanXiao");
        });
    }


    private static Dictionary<string, int> abi;
    private void pkDwon_resultHandler(WWW www, JsonData jd) {
        // The loading indicator is closed first, so it goes away on network errors and empty
        // replies too; only state "1" changes the rows.
        UM.loding.closeLoding();
        if (www.error != null) {
            UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");
            return;
        }

        if (jd == null) {
            Debug.Log ("json空的");
            return;
        }
        if (jd ["state"].ToString () == "1") {
            // Hides every row and drops its click listeners so rows and ids from the previous
            // category do not linger.
            for (int i = 0; i < itemParent.childCount; i++) {
                itemParent.GetChild(i).gameObject.SetActive(false);
                Button go = itemParent.GetChild(i).GetComponent<Button>();
                go.onClick.RemoveAllListeners();
            }
            // Default headers, then overridden for the categories checked below.
            t1.text = "數據";
            t2.text = "玩家昵稱";
            t3.text = "-";
            if (currentType == "shengwu") {
                t1.text = "怪物昵稱";
                t3.text = "評分";
            }
            if (currentType == "paiwei") {
                t1.text = "段位";
            }
            if (currentType == "buluo") {
                t1.text = "建設度";
                t2.text = "部落名";
                t3.text = "等級";
            }
            if (currentType == "qianceng") {
                t1.text = "層數";
                t2.text = "玩家昵稱";
                t3.text = "-";
            }
            if (currentType == "tujian") {
                t1.text = "圖鑒數";
                t2.text = "玩家昵稱";
                t3.text = "-";
            }
            if (currentType == "chengjiu") {
                t1.text = "成就點";
                t2.text = "玩家昵稱";
                t3.text = "-";
            }
            if (currentType == "yiyu") {
                t1.text = "擊殺";
                t2.text = "玩家昵稱";
                t3.text = "-";
            }
            if (currentType == "shouHuG" || currentType == "shiZhe" || currentType == "congLin" || currentType == "bingQi" || currentType == "TanChiShe" || currentType == "SanXiao") {
                t1.text = "分數";
                t2.text = "玩家昵稱";
                t3.text = "-";
            }
            if (currentType == "moShou") {
                t1.text = "魔獸總星級";
                t2.text = "玩家昵稱";
                t3.text = "-";
            }
            if (currentType == "blzz") {
                t1.text = "積分";
                t2.text = "部落名稱";
                t3.text = "等級";
            }
            if (currentType == "shouLing") {
                t1.text = "種族";
                t2.text = "玩家昵稱";
                t3.text = "戰績";
            }
            JsonData jsd = jd["data"];

            // Entry i fills row i and its rank number is rewritten to i + 1.
            for (int i = 0; i < jsd.Count; i++) {
                GameObject go = itemParent.GetChild(i).gameObject;
                go.SetActive(true);
                Text mingci = go.transform.Find("mingci").GetComponent<Text>();
                mingci.text = (i + 1).ToString();
                Text val1 = go.transform.Find("val1").GetComponent<Text>();
                if (currentType == "paiwei") {
                    // Splits the number into a tier index n1 and a step, then inverts the step: 7
                    // gives n1 1, n2 3, then 6 - 3 = 3. From n1 above 5 the tier is fixed at 5 and
                    // the step counts from 24: 27 gives 3, then 3; 30 gives 6, then 0, raised to
                    // 1.
                    int duanwei = int.Parse(jsd[i]["val1"].ToString());
                    int n1 = duanwei / 5;
                    int n2 = (duanwei % 5) + 1;
                    if (n1>5) {
                        n1 = 5;
                        n2 = duanwei - 24;
                    }
                    n2 = 6 - n2;
                    if (n2 <1) {
                        n2 = 1;
                    }
                    string duanWeiString = PaiWei.DUAN_WEIS[n1] + n2;
                    val1.text = duanWeiString;
                } else {
                    val1.text = jsd[i]["val1"].ToString();
                }
                Text val2 = go.transform.Find("val2").GetComponent<Text>();
                val2.text = jsd[i]["val2"].ToString();
                Text val3 = go.transform.Find("val3").GetComponent<Text>();
                // A missing val3 is shown as "-".
                if (jsd[i]["val3"] != null) {
                    if ((currentType == "buluo") || currentType == "blzz" || currentType == "shouLing") {
                        // Parsed as a float with the invariant culture, then cut to an int, so
                        // "12.7" shows as 12 whatever the device locale.
                        int num = (int)float.Parse(jsd[i]["val3"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
                        val3.text = num.ToString();
                    } else {
                        val3.text = jsd[i]["val3"].ToString();
                    }
                } else {
                    val3.text = "-";
                }
                
                // Only entries with val4 get a click action; its string form is captured as the id
                // to open.
                if (jsd[i]["val4"] !=null) {
                    Button bt = go.GetComponent<Button>();
                    string valId = jsd[i]["val4"].ToString();
                    // The creature ranking opens monster info, while every other category opens
                    // player info.
                    if (currentType == "shengwu") {
                        bt.onClick.AddListener(() => {
                            AppGlobal.UM.canMonsterInfo.getMonsterInfo (valId);
                        });
                    } else {
                        bt.onClick.AddListener(() => {
                            sui.showUsInfo(valId);
                        });
                    }
                }
            }
        }
    }
}
