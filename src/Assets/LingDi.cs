/*
 * Shows a list of lingdi slots from the server, lets the player occupy one and claim the reward
 * for occupying. OnEnable switches the music and calls init, which fetches the list; its handler
 * resets every child of parentTf, then fills in the occupied ones and the info text. occupyLingDi
 * posts an index, and on success the handler fills the reward panel and starts a fight through
 * AppGlobal.UM.PC, whose completion callback updates coins and reloads the list. getReward claims
 * the reward and also reloads the list. A failed list fetch hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;

public class LingDi : MonoBehaviour {
    public Transform parentTf;
    public Text infoTxt;
    public void occupyLingDi(int index)
    {

        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm postParams = new WWWForm();
        postParams.AddField("index", JHCodeUtil.Encrypt(index.ToString(), AppGlobal.MMKey));

        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.occupyLingDi, postParams);
    }
    void hu_resultHandler(WWW www, JsonData jd)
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


        // On failure the list is reloaded so it matches the server before the message is shown.
        if (jd["state"].ToString() != "1")
        {
            init();
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            
            return;
        }
           
       AppGlobal.UM.PC.currentMaoXianLv = -1;
        // The player's own name and the opponent's nickname from the response are passed to
        // startPK.
        string[] nickNames = { AppGlobal.UM.nickName.text, jd["ppnickName"].ToString() };
        AppGlobal.UM.PC.JL.gameObject.SetActive(true);
        AppGlobal.UM.PC.JL.expTxt.text = "經驗+0";
        AppGlobal.UM.PC.JL.jinbiTxt.text = "金幣+" + jd["jinbi"];
        // The new coin total is held here and written to the display only in the fight's
        // completion callback.
        string usJinBi = jd["usJinBi"].ToString();


        JsonData wpData = jd["wpData"];
        // With no item reward the item row is hidden; otherwise the item is added to the inventory
        // and shown.
        if (wpData == null)
        {
            AppGlobal.UM.PC.JL.wpImg.transform.parent.gameObject.SetActive(false);

        }
        else if (wpData != null)
        {

            JHDataTools.addUserWuPin(wpData);
            AppGlobal.UM.PC.JL.setWp(wpData["wupinId"].ToString(), wpData["name"].ToString(), wpData["wpCount"].ToString());
        }
        AppGlobal.UM.PC.startPK(jd, nickNames,()=> {
            AppGlobal.UM.jinBi.text =usJinBi;
            init();
        }, -1, 0, AppGlobal.UM.audioManager.bg_huodong);
    }

    private void OnEnable()
    {
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_huodong, 1);
        init();

    }

    /// <summary>
    /// Clears tips under the "richang" node, sets the "zlldResult" red point to "0" and restores
    /// the default music at volume 0.5.
    /// </summary>
    private void OnDisable()
    {
        AppGlobal.UM.DestoryTipsHas(GameObject.Find("Window").transform.Find("ScenceWinowMain/richang"));
        GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().setRedPointData("zlldResult", "0");
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_Default, 0.5f);

    }
    private void init()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm postParams = new WWWForm();
        hu.resultHandler+= getLingDiList_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getLingDiList,postParams);
    }
    /// <summary>
    /// Any failure here hides the whole panel instead of leaving a stale list.
    /// </summary>
    void getLingDiList_resultHandler(WWW www, JsonData jd) {

        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            this.gameObject.SetActive(false);
            return;
        }

        if (jd == null)
        {
            Debug.Log("json空的");
            this.gameObject.SetActive(false);
            return;
        }


        if (jd["state"].ToString() != "1")
        {
            this.gameObject.SetActive(false);
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        // Every child is reset first so slots absent from the data show as unoccupied.
        for (int i = 0; i < parentTf.childCount; i++) {
            parentTf.GetChild(i).GetComponentInChildren<Text>().text = "【點擊占領】";
            parentTf.GetChild(i).Find("head").gameObject.SetActive(false);
            parentTf.GetChild(i).Find("shiwulian").gameObject.SetActive(false);

        }
        JsonData lindiData = jd["data"];
        for (int i = 0; i < lindiData.Count; i++) {
            JsonData temp = lindiData[i];
            
            // The server index is 1-based, so entry index 3 fills child 2.
            int index = int.Parse(temp["index"].ToString())-1;
            parentTf.GetChild(index).GetComponentInChildren<Text>().text = temp["nickName"].ToString();
            parentTf.GetChild(index).Find("shiwulian").GetComponentInChildren<Text>().text = temp["level"].ToString();
            parentTf.GetChild(index).Find("shiwulian").gameObject.SetActive(true);
            Image headImg = parentTf.GetChild(index).Find("head").GetComponent<Image>();
            headImg.gameObject.SetActive(true);
            string color = "0";
            // headGid is "id" or "id&color"; for example, "105&2" uses model 105 with color "2".
            // Without a color, the material is cleared so a reused image loses any earlier tint.
            string[] headArr = temp["headGid"].ToString().Split('&');
            if (headArr.Length > 1)
            {
                color = headArr[1];
            }
            headImg.overrideSprite = JhUtils.getMonseterModel(headArr[0]);
            if (color != "0")
            {
                JhDataInfo.setByColor(color, headImg);
            }
            else
            {
                headImg.material = null;
            }
            // The negative x scale mirrors the head horizontally at half size.
            headImg.transform.localScale = new Vector3(-0.5f, 0.5f, 0.5f);
            headImg.SetNativeSize();

        }
        string t = string.Empty;
        // A value of "-1" for t means the player occupies nothing; otherwise it is shown as
        // minutes occupied.
        if (jd["t"].ToString() != "-1") {
            t = "\n已經占領:" + jd["t"] + "分鐘";
        }
        else
        {
            t = "\n你還未占領領地";
        }
        infoTxt.text ="區域:"+ jd["zcLv"]+ "區\n今日剩余占領次數："+jd["lindiCount"]+t;
    }

    public void getRewardClick() {

        AppGlobal.UM.dialogisOK.openDialog("確定領取獎勵，結束本次占領？", "確定", "取消", getReward, null);
    }
    void getReward() {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm postParams = new WWWForm();

        hu.resultHandler += getLingDiReword_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getLingDiReword, postParams);
    }

    void getLingDiReword_resultHandler(WWW www, JsonData jd) {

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
        // The list reloads before the state check, so it refreshes on both success and failure.
        init();


        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());

        if (jd["state"].ToString() != "1")
        {
            
            return;
        }
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_god, false);
        // An item reward is optional; coins are always updated from jinBi.
        if (jd["wpData"] != null) {
            JHDataTools.addUserWuPin(jd["wpData"]);
        }
        AppGlobal.UM.jinBi.text = jd["jinBi"].ToString();




    }
}
