/*
 * Runs the escort screen. It lists escorting players as animated figures, shows the player's own
 * escort time, and starts, collects or raids escorts through server calls. Each list load destroys
 * all existing figures and rebuilds one per entry from `item`. `EscortPersonl` then moves each
 * figure. Clicking a figure calls `qiangDuo`, which remembers the target's nickname for the
 * battle. On success it starts a PK battle and, one second later, applies any coin total, lifts
 * the screen block and reloads the list.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;

public class Escort : MonoBehaviour
{
	public UIUtilManager UM;
	public Transform parentContent;
	public GameObject item;
	public Sprite[] xiangSprite;
	public Text timeTxt;
	/// <summary>
	/// Set by `qiangDuo` and read in its callback as the opponent's name in the battle.
	/// </summary>
	private string clickNickName = null;
	public PKControl PC;
	/// <summary>
	/// A coin total from a won raid, held until `IeShowPaiMing` applies it after the battle starts.
	/// </summary>
	private string tempJinBi = null;
	void OnEnable ()
	{
		UM.loding.showLoding ();
		// `init` shows no loading indicator itself, so it is turned on here.
		init ();
	}
	void init ()
	{
		HttpUtil hu = new HttpUtil ();
		WWWForm wf = new WWWForm ();
		hu.resultHandler += new HttpUtil.ResultEvent (hu_resultHandler);
		hu.post (AppGlobal.SERVER_IP + ServerAction.getHuSongList, wf);
		
	}
	
	void hu_resultHandler (WWW www, JsonData jd)
	{
		UM.loding.closeLoding ();
		if (www.error != null) {
			UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		for (int i = 0; i < parentContent.childCount; i++) {
			Destroy (parentContent.GetChild (i).gameObject);
		}
		JsonData newJd = jd ["data"];
		if (newJd == null) {
			return;
		}
		// `tm` is escort minutes elapsed; 60 or more means the reward is ready to collect.
		if (jd ["ishusong"].ToString () == "0") {
			timeTxt.text = "您還未開始護送";
		} else {
			int hstime = JHJsonUtils.optionInt (jd, "tm");
			if (hstime >= 60) {
				timeTxt.text = "待領取獎勵";
			} else {
				timeTxt.text = "護送時間:" + hstime + "分鐘";
			}
		}
		for (int i = 0; i < newJd.Count; i++) {
			Transform _item = (Instantiate (item) as GameObject).transform; // 创建预置体角色
			_item.SetParent (parentContent, false);
			
			Button butt = _item.Find ("model").GetComponent<Button> ();
			
			string colorId = "0";
			// `headGid` is "model&color", as in `AddFriend`; color "0" clears any tint material.
			string[] gids = newJd [i] ["headGid"].ToString ().Split ('&');
			if (gids.Length > 1) {
				colorId = gids [1];
			}
			butt.image.overrideSprite = JhUtils.getMonseterModel (gids [0]);
			if (colorId != "0") {
				JhDataInfo.setByColor (colorId, butt.image);
			} else {
				butt.image.material = null;
			}
			// The shadow is sized from the native width before the model is shrunk to 60% below.
			butt.image.SetNativeSize ();
			// Each figure bobs on Y forever with a random period, so the figures don't move in
			// step.
			butt.image.rectTransform.DOScaleY (1.03f, Random.Range (0.6f, 0.9f)).SetEase (Ease.InOutQuad).SetLoops (-1, LoopType.Yoyo);
			_item.Find ("shadow").GetComponent<RectTransform> ().sizeDelta = new Vector2 (butt.image.rectTransform.sizeDelta.x * 0.6f, 15);
			
			float rTime = 0;
			// With 8 figures, the roll is 0–7, so values 0–2 (3 in 8) start hidden for 2–20 s.
			// Five or fewer figures all start visible at once.
			if (Random.Range (0, newJd.Count) < newJd.Count - 5) {
				rTime = Random.Range (2, newJd.Count * 2.5f);
			}
			if (newJd.Count <= 5) {
				rTime = 0f;
			}
			// `Random.Range` with int arguments excludes the maximum, so x spans -509..508 and y
			// spans -202..104.
			_item.GetComponent<EscortPersonl> ().init (new Vector2 (Random.Range (-509, 509), Random.Range (-202, 105)), Random.Range (0.01f, 0.04f), rTime, newJd.Count);
			butt.image.rectTransform.sizeDelta = new Vector2 (butt.image.rectTransform.sizeDelta.x * 0.6f, butt.image.rectTransform.sizeDelta.y * 0.6f); 
			
			Text nameText = _item.Find ("name").GetComponent<Text> ();
			// `hsLevel` starts at 1, so level 1 uses `xiangSprite[0]`.
			_item.Find ("xiang").GetComponent<Image> ().overrideSprite = xiangSprite [int.Parse (newJd [i] ["hsLevel"].ToString ()) - 1];
			
			// These are per-iteration locals, so each button's closure raids its own player rather
			// than the last one in the list.
			string buid = newJd [i] ["uid"].ToString ();
			string nn = newJd [i] ["nickName"].ToString ();
			nameText.text = "[" + newJd [i] ["level"] + "]" + nn;
			butt.onClick.AddListener (delegate() {
				qiangDuo (buid, nn);
			});
		}
	}
	void OnDisable ()
	{
		for (int i = 0; i < parentContent.childCount; i++) {
			Destroy (parentContent.GetChild (i).gameObject);
		}
	}
	//一鍵護送按鈕
	public void husong (int level)
	{
		UM.loding.showLoding ();
		HttpUtil hu = new HttpUtil ();
		WWWForm wf = new WWWForm ();
		// `level` is the escort tier requested, sent encrypted.
		wf.AddField ("level", JHCodeUtil.Encrypt (level.ToString (), AppGlobal.MMKey));
		hu.resultHandler += new HttpUtil.ResultEvent (husong_resultHandler);
		hu.post (AppGlobal.SERVER_IP + ServerAction.huSong, wf);
	}
	void husong_resultHandler (WWW www, JsonData jd)
	{
		UM.loding.closeLoding ();
		if (www.error != null) {
			UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		if (jd ["state"].ToString () == "1") {
			UM.dialogisOK.openDialog (jd ["msg"].ToString (), "確定", "關閉", null, null);
			int hstime = JHJsonUtils.optionInt (jd, "tm");
			if (hstime >= 60) {
				timeTxt.text = "待領取獎勵";
			} else {
				timeTxt.text = "護送時間:" + hstime + "分鐘";
			}
		} else {
			UM.messageRect.showMessage (jd ["msg"].ToString ()); 
		}
	}
	//領取獎勵按鈕
	public void getJiangLi ()
	{
		UM.loding.showLoding ();
		HttpUtil hu = new HttpUtil ();
		WWWForm wf = new WWWForm ();
		hu.resultHandler += new HttpUtil.ResultEvent (getJiangLi_resultHandler);
		hu.post (AppGlobal.SERVER_IP + ServerAction.getHuSongJL, wf);
	}
	void getJiangLi_resultHandler (WWW www, JsonData jd)
	{
		UM.loding.closeLoding ();
		if (www.error != null) {
			UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		UM.messageRect.showMessage (jd ["msg"].ToString ());
		// State "3" means no escort is running.
		if (jd ["state"].ToString () == "3") {
			timeTxt.text = "您還未開始護送";
			return;
		}
		if (jd ["state"].ToString () == "1") {//如果領取成功
			// The server returns the new coin total, which replaces the shown value rather than
			// being added to it.
			UM.jinBi.text = jd ["jinbi"].ToString (); //重置金幣數值
			timeTxt.text = "您還未開始護送"; //刷新值
			UM.playAudio (UM.audioManager.b_god, false); //播放成功音效
			if (jd ["wpData"] != null) { //如果有物品
				JHDataTools.addUserWuPin (jd ["wpData"]); //添加物品
			}
		} else { //否則失敗
			int hstime = JHJsonUtils.optionInt (jd, "tm"); //刷新剩餘時間
			timeTxt.text = "護送時間:" + hstime + "分鐘"; 
		}

	}
	//搶奪按鈕
	public void qiangDuo (string quid, string cuNickName)
	{
		clickNickName = cuNickName;
		UM.loding.showLoding ();
		HttpUtil hu = new HttpUtil ();
		WWWForm wf = new WWWForm ();
		wf.AddField ("quid", JHCodeUtil.Encrypt (quid, AppGlobal.MMKey));
		hu.resultHandler += new HttpUtil.ResultEvent (qiangDuoHuSong_resultHandler);
		hu.post (AppGlobal.SERVER_IP + ServerAction.qiangDuoHuSong, wf);
		
	}
	void qiangDuoHuSong_resultHandler (WWW www, JsonData jd)
	{
		UM.loding.closeLoding ();
		if (www.error != null) {
			UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		if (jd ["state"].ToString () != "1") {//如果失敗
			UM.messageRect.showMessage (jd ["msg"].ToString ());
			return;
		}
		// The battle is started at adventure level 1. The two names are the player first and the
		// raided player second.
		PC.currentMaoXianLv = 1;
		string[] nn = { UM.nickName.text, clickNickName }; //賦值戰鬥昵稱
		UM.pingBi.SetActive (true); //開啟屏蔽
		PC.startPK (jd, nn, null, -1, 0, null); //開始戰鬥
		UM.TiLi = jd ["tiLi"].ToString (); //刷新體力値
		// Reset so a lost raid doesn't apply a coin total left from an earlier win.
		tempJinBi = null;
		if (jd ["shengli"].ToString () == "1") { //戰鬥結果
			PC.JL.gameObject.SetActive (true);
			tempJinBi = jd ["usJinBi"].ToString ();
			PC.JL.expTxt.text = "名望+" + jd ["adMingWang"].ToString ();
			UM.mingWang = jd ["mingWang"].ToString (); 
			PC.JL.jinbiTxt.text = "金幣+" + jd ["jinbi"].ToString ();
		}
		StartCoroutine (IeShowPaiMing ());
	}
	IEnumerator IeShowPaiMing ()
	{
		// The one-second wait lets the battle view start before the coin total and screen block
		// change underneath it.
		yield return new WaitForSeconds (1);
		if (tempJinBi != null) {
			UM.jinBi.text = tempJinBi;
		}
		UM.pingBi.SetActive (false);	
		// Reloads the list, which also destroys and rebuilds every figure.
		init ();
	}
}
