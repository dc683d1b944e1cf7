/*
 * Loads and shows the RanShaoJunTuan panel and sends its challenge request. On enable it resets
 * PC.currentMaoXianLv, switches music and posts getRanShaoJunTuan, then fills the challenge count,
 * remaining life and a ten-row ranking. tzYanMo posts ranShaoJunTuanPk; on success it fills the
 * reward texts on JL, hands the whole response to PC.startPK, and after three seconds calls init
 * again so the panel shows the updated values.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using UnityEngine.UI;

public class RanShaoJunTuan : MonoBehaviour {
	public UIUtilManager UM;

	private Text[] paiItems;
	public Transform itemParent;

	public Text shengMing;
	public Text gjCount;
	public PKControl PC;
	public JiangLi JL;//奖励数据

	void Awake () {
		// Collects every Text under itemParent in hierarchy order; the result handler writes
		// indexes 0 to 9, so itemParent needs at least ten Text descendants.
		paiItems = itemParent.GetComponentsInChildren<Text> ();
	}
	
	void OnEnable () {
        PC.currentMaoXianLv = -1;
        UM.loding.showLoding();
        init();
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_huodong);
    }
    /// <summary>
    /// Each call builds a new HttpUtil and an empty form; waitShowInfo calls this again after a
    /// challenge to refresh the panel.
    /// </summary>
    void init()
    {
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getRanShaoJunTuan, wf);
    }
    void hu_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // Only state "1" updates the texts; any other state leaves them unchanged and shows
        // nothing.
        if (jd["state"].ToString() == "1")
        {
            JsonData resultArr = jd["resultArr"];
            gjCount.text = "挑戰次數:"+ resultArr["gjCount"];
            shengMing.text = "炎魔剩余生命值:" +resultArr["shengMing"];
            JsonData paiHangs = jd["paiHangs"];
            // Always writes ten rows; with 3 ranking entries, rows 1-3 show nickName and sh, and
            // rows 4-10 show the numbered "-" placeholder.
            for (int i = 0; i < 10; i++)
            {
                if (i < paiHangs.Count)
                    paiItems[i].text = "<size=32><color=#FF8E00FF>" + (i + 1) + ".</color></size>"+paiHangs[i]["nickName"]+"  <color=#FB4848FF>"+paiHangs[i]["sh"]+"</color>";
                else
                    paiItems[i].text = "<size=32><color=#FF8E00FF>" + (i + 1) + ".</color></size>  -";
            }
        }
    }

	/// <summary>
	/// 挑戰炎魔
	/// </summary>
	public void tzYanMo(){
		UM.loding.showLoding();
		
		HttpUtil hu = new HttpUtil();
		WWWForm wf = new WWWForm();
        hu.resultHandler += huPk_resultHandler;
		hu.post(AppGlobal.SERVER_IP + ServerAction.ranShaoJunTuanPk, wf);
	}
	
	void OnDisable () {
		JL.msgTxt.gameObject.SetActive (false);
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_Default, 0.5f);
    }
    void huPk_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() == "1")
        {
            JL.gameObject.SetActive(true);
            JL.msgTxt.gameObject.SetActive(true);
            PC.updateMonExp(jd["newMos"]);
            UM.jinBi.text = jd["usJinBi"].ToString();
            JL.expTxt.text = "經驗+" + jd["exp"].ToString();
            JL.jinbiTxt.text = "金幣+" + jd["jinbi"].ToString();
            JL.msgTxt.text = jd["ymMsg"].ToString();
            string[] names = { UM.nickName.text, "燃燒軍團" };
            // The full response jd is passed on, with the player's nickname first in names and the
            // callback run by PC when it finishes.
            PC.startPK(jd, names, () =>
            {
                UM.baoXiang.showBaoXiang();
            }, 2, 0, AppGlobal.UM.audioManager.bg_huodong);
            StartCoroutine(waitShowInfo());
        }
        else
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            // State "2" only refreshes coins and the challenge count; any other failing state
            // opens the exchange dialog for item "1001" when checkWuPin reports fewer than one.
            if (jd["state"].ToString() == "2")
            {
                UM.jinBi.text = jd["usJinBi"].ToString();
                gjCount.text = "挑戰次數:" + jd["gjCount"];
            }
            else if (!JHDataTools.checkWuPin("1001", 1))
            {//檢查複活卡
                UM.diamondExchangeUICtrl.openDialog("1001",null);
                return;
            }
        }
    }
    private IEnumerator waitShowInfo()
    {
        yield return new WaitForSeconds(3.0f);
        init();
    }
}
