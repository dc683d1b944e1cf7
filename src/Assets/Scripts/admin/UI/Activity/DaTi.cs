/*
 * Runs the daily quiz panel. Enabling it fetches today's current question from the server, and
 * each answer is posted with the current question id. The reply to an answer carries the rewards
 * and the next question, which keeps the loop going until the count passes 10. `currentTid` is the
 * shared state: `initTimu` sets it and `OnDisable` clears it. `huida` refuses to send without it.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;

public class DaTi : MonoBehaviour
{
	public UIUtilManager UM;
	public Text timu;
	public Text d1;
	public Text d2;
	public Text d3;
	public Text tiCount;
	public string currentTid = null;
	public GameObject datiOver;
	public JiangLi jiangLiPreFab;
	void OnEnable ()
	{
		getTiMu ();
	}
	void OnDisable ()
	{
		// Clearing the id forces a fresh fetch before the next answer after the panel is reopened.
		currentTid = null;
		datiOver.SetActive (false);
	}
	
	public void ClosePanel ()
	{
		// Killing running tweens first keeps the opening fade-in from fighting this 0.1 s fade-out
		// before the panel closes.
		gameObject.GetComponent<Image> ().DOKill (false); 
		gameObject.GetComponent<Image> ().DOFade (0, 0.1f).OnComplete (delegate() {
			AppGlobal.UM.closeGmScritp.closeGM (gameObject); // 關閉腳本
		});
	}
	
	void getTiMu ()
	{
		UM.loding.showLoding ();
		HttpUtil hu = new HttpUtil ();
		WWWForm wf = new WWWForm ();
		
		hu.post (AppGlobal.SERVER_IP + ServerAction.getToDayTiMus, wf);
		hu.resultHandler += new HttpUtil.ResultEvent (sendHu_resultHandler);
	}
	// 返回結果
	void sendHu_resultHandler (WWW www, JsonData jd)
	{
		UM.loding.closeLoding ();
		if (www.error != null) {
			gameObject.SetActive (false);
			return;
		}
		if (jd == null) {
			gameObject.SetActive (false);
			Debug.Log ("json空的");
			return;
		}
		if (jd ["state"].ToString () == "1") {
			GetComponent<Image> ().color = new Color (0, 0, 0, 0);
			// The backdrop starts fully transparent, waits 0.5 s, then fades to alpha 120/255 over
			// 0.4 s.
			GetComponent<Image> ().DOFade ((float)120 / 255, (float)400 / 1000).SetDelay ((float)500 / 1000);
			int count = int.Parse (jd ["num"].ToString ());
			// `num` is the number of the question to answer. Above 10, the day's ten are done, so
			// the finish view is shown instead of a question.
			if (count > 10) {
				datiOver.SetActive (true);
				Finish ();
			} else {
				initTimu (jd ["data"], jd ["num"].ToString ());
			}
		} else {
			UM.messageRect.showMessage (jd ["msg"].ToString ());
			gameObject.SetActive (false);
		}
	}
	void initTimu (JsonData jd, string currentTi)
	{
		timu.text = jd ["content"].ToString ();
		d1.text = jd ["d1"].ToString ();
		d2.text = jd ["d2"].ToString ();
		d3.text = jd ["d3"].ToString ();
		currentTid = jd ["id"].ToString ();
		// Shows progress such as "3/10".
		tiCount.text = currentTi + "/10";
	}
	void Finish ()
	{
		timu.text = string.Empty;
		d1.text = string.Empty;
		d2.text = string.Empty;
		d3.text = string.Empty;
	}
	/// <summary>
	/// `selectItem` is sent as the chosen answer alongside the current question id, both encrypted.
	/// </summary>
	public void huida (string selectItem)
	{
		if (currentTid == null) {
			UM.messageRect.showMessage ("請重新進入答題界面");
			gameObject.SetActive (false);
			return;
		}
		UM.loding.showLoding ();
		HttpUtil hu = new HttpUtil ();
		WWWForm wf = new WWWForm ();
		wf.AddField ("tid", JHCodeUtil.Encrypt (currentTid, AppGlobal.MMKey));
		wf.AddField ("daan", JHCodeUtil.Encrypt (selectItem, AppGlobal.MMKey));
		hu.post (AppGlobal.SERVER_IP + ServerAction.daTiMu, wf);
		hu.resultHandler += new HttpUtil.ResultEvent (dati_resultHandler);
	}
	void dati_resultHandler (WWW www, JsonData jd)
	{
		UM.loding.closeLoding ();
		if (www.error != null) {
			gameObject.SetActive (false);
			return;
		}
		if (jd == null) {
			gameObject.SetActive (false);
			Debug.Log ("json空的");
			return;
		}
		UM.messageRect.showMessage (jd ["msg"].ToString ());
		if (jd ["state"].ToString () == "1") {
			// The coin reward is added to the number currently shown; `int.Parse` needs that text
			// to be a plain integer.
			int jinBi = int.Parse (UM.jinBi.text) + int.Parse (jd ["jinbi"].ToString ());
			UM.jinBi.text = jinBi.ToString ();
			
			// The reward popup is parented to this panel and destroyed two seconds later.
			JiangLi jiangLiTemp = Instantiate (jiangLiPreFab);
			jiangLiTemp.transform.SetParent (transform, false);
			
			int exp = int.Parse (jd ["exp"].ToString ());
			jiangLiTemp.setExp (exp.ToString ());
			jiangLiTemp.setJinBi (jd ["jinbi"].ToString ());
			
			JsonData wpJd = JHJsonUtils.optionJson (jd, "wpData");
			if (wpJd != null) {
				JHDataTools.addUserWuPin (wpJd);
				jiangLiTemp.setWp (wpJd ["wupinId"].ToString (), wpJd ["name"].ToString (),"1");
			}
			int mingWang = JHJsonUtils.optionInt (jd, "mingWang");
			if (mingWang > 0) {
				jiangLiTemp.setMingWang (mingWang.ToString ());
			}
			
			JHDataTools.updateMonExp (jd ["newMos"]);
			
			Destroy (jiangLiTemp.gameObject, 2);
			int count = int.Parse (jd ["num"].ToString ());
			// Here `num` is the next question's number, so 1–10 loads it and 11 or more ends the
			// quiz.
			if (count < 11) {
				initTimu (jd ["data"], jd ["num"].ToString ()); // 下一个问题
			} else {
				datiOver.SetActive (true);
				Finish ();
			}
			if (jd ["isOk"].ToString () == "1") {
				
			}
		}
	}
}
