/*
 * Ranking and entry panel for a rotating mini-game. On enable it posts getYXInfo; a successful
 * reply sets the current game id, its icon, the remaining attempts and a ten-row leaderboard. risk
 * posts riskGame, and a reply state of "1" removes one user item by the returned usWpId and
 * launches the matching game through OtherGameManager. tjScore posts an encrypted score and type;
 * on success it runs the stored callback once, refreshes the ranking and shows the returned items.
 * Every request shows the loading overlay, and each handler closes it first.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;
public class RiskGame : MonoBehaviour
{
    public Transform itemParent;
    /// <summary>
    /// Filled in Awake from every Text under itemParent in hierarchy order; updatePaiHang writes
    /// indexes 0 to 9, so at least ten are needed.
    /// </summary>
    Text[] paiItems;
    public Sprite[] gameIcons;
    public Image showIconImage;
    public OtherGameManager managerBtn;
    public Text leftTxt;
    /// <summary>
    /// Stays "-1" until a reply is parsed; with that value neither the icon switch nor goGame
    /// matches any case.
    /// </summary>
    string currentGameId="-1";
    /// <summary>
    /// Set by tjScore and cleared after its single use in hu_resultHandler.
    /// </summary>
    OtherGameManager.needCloseFun fun;

   static Dictionary<string, int> acf;
   static Dictionary<string, int> acg;



    void Awake()
    {
        paiItems=itemParent.GetComponentsInChildren<Text>();
    }

    void OnEnable()
    {
        // Reloads the ranking every time the panel is shown.
        getYXInfo();
    }

    void getYXInfo()
    {
        HttpUtil ht = new HttpUtil();
        WWWForm form = new WWWForm();
        ht.resultHandler += new HttpUtil.ResultEvent(getYXInfo_resultHandler);
        ht.post(AppGlobal.SERVER_IP + ServerAction.getYXInfo, form);
        AppGlobal.UM.loding.showLoding();

    }

    void getYXInfo_resultHandler(WWW www, JsonData jd)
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

        // Only state "1" updates the view; any other state shows the server's msg.
        if (jd["state"].ToString() == "1")
        {
            updatePaiHang(jd);
        }
        else
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        }


    }

    void updatePaiHang(JsonData jd)
    {
        // Only the first entry of data1 is used; its id picks both the icon here and the game in
        // goGame.
        currentGameId = jd["data1"][0]["id"].ToString();
        string gameName = jd["data1"][0]["name"].ToString();
        Debug.Log(gameName + "---------");
        // Ids map to icon indexes out of numeric order: "3" uses gameIcons[1] and "2" uses
        // gameIcons[2], "6" and "5" are likewise swapped, and seven sprites are needed.
        switch (currentGameId)
        {
            case "1":
                showIconImage.overrideSprite = gameIcons[0];
                break;
            case "3":
                showIconImage.overrideSprite = gameIcons[1];
                break;
            case "2":
                showIconImage.overrideSprite = gameIcons[2];
                break;
            case "4":
                showIconImage.overrideSprite = gameIcons[3];
                break;
            case "6":
                showIconImage.overrideSprite = gameIcons[4];
                break;
            case "5":
                showIconImage.overrideSprite = gameIcons[5];
                break;
            case "7":
                showIconImage.overrideSprite = gameIcons[6];
                break;
        }
        leftTxt.text = "次數:" + jd["leftCount"].ToString() + "次";
        JsonData keys = jd["data2"];
        // Always writes ten rows: with three entries in data2, rows 1 to 3 show nickName and
        // maxScore and rows 4 to 10 show a dash.
        for (int i = 0; i < 10; i++)
        {
            if (i < keys.Count)
            {
                paiItems[i].text = "<size=30>" + (i + 1) + "." + keys[i]["nickName"] + "</size><color=#31C3FFFF>" + keys[i]["maxScore"] + "</color>";
            }
            else
            {
                paiItems[i].text = "<size=30>" + (i + 1) + ".</size>  -";
            }

        }

    }

    public void risk()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil ht = new HttpUtil();
        WWWForm form = new WWWForm();
        ht.resultHandler += new HttpUtil.ResultEvent(risk_resultHandler);
        ht.post(AppGlobal.SERVER_IP + ServerAction.riskGame, form);
    }

    void risk_resultHandler(WWW www, JsonData jd)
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

        // The msg is shown for every parsed reply; state "0" stops here, and any other state
        // refreshes the ranking from this reply.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "0")
        {
            return;
        }
        updatePaiHang(jd);
        // Only state "1" consumes an item and starts the game; updatePaiHang ran first, so
        // currentGameId matches this reply.
        if (jd["state"].ToString() == "1")
        {
            JHDataTools.removeUserWuPin(jd["usWpId"].ToString(), 1);
            goGame();
        }
    }

    public void openShop()
    {
        // Instantiates the JiFenShop prefab from Resources, parents it under Window/dialog without
        // keeping its world position, then initializes it.
        JiFenShop akp = Resources.Load<JiFenShop>("dialog/jiFenShop");
        JiFenShop cc = Instantiate(akp);
        cc.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
		cc.initShop();
    }

    void goGame()
    {
        // Each id from "1" to "7" calls exactly one OtherGameManager opener.
        switch (currentGameId)
        {
            case "1":
                managerBtn.openShouHuGame1();
                break;
            case "2":
                managerBtn.openShiZheShengCun1();
                break;
            case "3":
                managerBtn.openFlyGame1();
                break;
            case "4":
                managerBtn.openYingXiongWuDi1();
                break;
            case "5":
                managerBtn.openSanXiao1();
                break;
            case "6":
                managerBtn.openTanChiShe1();
                break;
            case "7":
                managerBtn.openBom1();
                break;
        }
    }

    public void tjScore(string score, string type, OtherGameManager.needCloseFun f)
    {
        fun = f;
        AppGlobal.UM.loding.showLoding();
        HttpUtil ht = new HttpUtil();
        WWWForm form = new WWWForm();
        // Score and type are each encrypted with AppGlobal.MMKey before posting.
        form.AddField("gameScore",JHCodeUtil.Encrypt(score,AppGlobal.MMKey));
		form.AddField("type",JHCodeUtil.Encrypt(type,AppGlobal.MMKey));
        ht.resultHandler += new HttpUtil.ResultEvent(hu_resultHandler);
        ht.post(AppGlobal.SERVER_IP + ServerAction.postYXScore, form);

    }

	void hu_resultHandler (WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        // On a network error no message is shown and fun stays stored.
        if (www.error != null)
        {
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            // Clearing fun after the call stops a later success without a new tjScore from running
            // it again.
            if (fun != null)
            {
                fun();
                fun = null;
            }
            updatePaiHang(jd);
            AppGlobal.UM.wuPinJLDig.showWuPin(jd["wps"]);
        }

    }
    public void exit()
    {
		// Leaving clears the main window's daily-activities badge and sets xyxResult, the key
		// RiChang reads for its mini-game badge, to "0" before destroying this panel.
		AppGlobal.UM.DestoryTipsHas(GameObject.Find("Window").transform.Find("ScenceWinowMain/richang").transform);
		GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().setRedPointData("xyxResult","0");
        AppGlobal.UM.destroyGm(gameObject);
    }
}
