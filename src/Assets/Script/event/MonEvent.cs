/*
 * Drives a map monster tile: it shows the monster's sprite and name, rolls its drop when it
 * starts, and on trigger either fights, hands out items or offers a dice game, depending on
 * monType. A fight posts to the server, plays the PK scene and then applies HP/MP changes, kills
 * the monster, counts task progress and grants rewards. Reward, task id and drop rate are kept
 * encrypted in their backing fields once Start has run, and are read through the decrypting
 * properties. The carryout flag blocks re-entry while an action is in progress and is reset on
 * every failure or finish.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class MonEvent : UiImageCrl
{
	public bool isBig = false;
	public string monId = string.Empty;
	public string monType = string.Empty;//怪物类型
	public string randomWp_reward = string.Empty;//杀怪获取物品 随机获取
	public string randomWp_randomRate = string.Empty;
	public string monName = string.Empty;

	public string _taskid = string.Empty;//任务
	public float scale = 0.7f;
	private int tempHp = 0;
	private bool isDeath = false;

	/// <summary>
	/// Decrypts on read and encrypts on write, so the backing field holds cipher text only after a
	/// value has gone through this setter.
	/// </summary>
	public string randomRate 
	{
		get {
			return JHCodeUtil.Decrypt (randomWp_randomRate, "YOUR_CODE_KEY");	
		}

		set {
			randomWp_randomRate = JHCodeUtil.Encrypt (value, "YOUR_CODE_KEY");
		}
	}

	public string reward
	{
		get {
			return JHCodeUtil.Decrypt (randomWp_reward, "YOUR_CODE_KEY");	
		}

		set {
			randomWp_reward = JHCodeUtil.Encrypt (value, "YOUR_CODE_KEY");
		}
	}

	public string taskid
	{
		get {
			return JHCodeUtil.Decrypt (_taskid, "YOUR_CODE_KEY");	
		}

		set {
			_taskid = JHCodeUtil.Encrypt (value, "YOUR_CODE_KEY");
		}
	}

	/// <summary>
	/// Names its own Canvas with overrideSorting, so the label draws above neighbouring tiles when
	/// that Canvas exists.
	/// </summary>
	void Start()
	{
		transform.Find ("Name").GetComponent<Text> ().text = monName;
		Canvas c = transform.Find ("Name").GetComponent<Canvas> ();
		if (c != null) {
			c.overrideSorting = true;
		}


		//怪物图片
		base.Start ();

		if (transform.Find ("monImage") != null ) {
				// Gives a looping breathing effect: scale Y to 1.05 over one second, yoyo,
				// forever.
				transform.Find ("monImage").DOScaleY(1.05f,1).SetEase(Ease.InOutSine).SetLoops (-1, LoopType.Yoyo);
		}

		updateMonID (monId);

		// decodeJson stores plain text in the backing fields, so these self-assignments encrypt
		// them in place; afterwards the properties return the original text.
		reward = randomWp_reward;
		taskid = _taskid;
		randomRate = randomWp_randomRate;
		// With both values set, one entry of the '&' list is kept only if the roll passes. For
		// example, rate "30" passes on rolls 0..30, which is 31 of the 100 possible values. A rate
		// that does not parse gives 0, so only a roll of 0 passes. If either value is empty, the
		// full list stays as the reward.
		if (reward != string.Empty && randomRate != string.Empty) {
			string[] arr = reward.Split ('&');
			int index = UnityEngine.Random.Range (0, arr.Length);

			int probabilty = UnityEngine.Random.Range (0, 100);
			Debug.Log ("道具概率結果" + probabilty);

			int randomRateInt = 0;
			int.TryParse (randomRate, out randomRateInt);
			if (probabilty <= randomRateInt) {
				reward = arr [index];
			} else {
				reward = string.Empty;
			}
		}
	}

	//根据莫一个模型
	public void updateMonID(string modelId)
	{
		Sprite sp =  JhUtils.getMonseterModel (modelId);
		setSprite (sp);
	}

	//设置精灵
	protected override void setSprite(Sprite sp)
	{
		// Scales the native size by scale, then caps the height at 125 unless isBig, keeping the
		// aspect ratio. For example, 200x300 at 0.7 becomes 140x210, then 83.3x125, and the shadow
		// becomes 66.7x25.
		Image img = transform.Find ("monImage").GetComponent<Image> ();

		img.overrideSprite = sp;
		img.SetNativeSize();
		img.rectTransform.sizeDelta = img.rectTransform.sizeDelta * scale;
		if (img.rectTransform.sizeDelta.y > 125 && !isBig) {
			img.rectTransform.sizeDelta = new Vector2 (125 * (img.rectTransform.sizeDelta.x / img.rectTransform.sizeDelta.y), 125);
		}

		transform.Find ("shadow").GetComponent<RectTransform> ().sizeDelta = new Vector2 (img.rectTransform.sizeDelta.x * 0.8f, 25f);

	}

	public override void moveIn (bool isBorn)
	{
	}

	public override void TriggerEvent ()
	{
		// isDeath stops a dying monster from being triggered again while its delayed removal is
		// pending.
		if (carryout || isDeath) {
			Debug.Log ("不重復執行");
			return;
		}
		Debug.Log ("執行一次");
		carryout = true;

		// A tile with an event model hands off to Maps once and clears canTalk, so the next
		// trigger goes straight to needToDo.
		if (Maps.instance != null && localEventModel != null && canTalk == true) {
			Maps.instance.eventTirg (localEventModel, this);
			canTalk = false;
		}else {	
			needToDo();
		}
	}

	public override void needToDo ()
	{
		if (canToDo) {
			MonDo ();
		}
	}

	private void MonDo()
	{
		// "1" fights, "2" gives items through FinishCrl, and "3" asks before a dice game;
		// cancelling only finishes the tile.
		switch (monType) {
			case "1":
				fightWithMonId ();
				break;
			case "2":
				FinishCrl(MonGiveProp);
				break;
		case "3":
			Explore.getExdialogLayer (Explore.Instance.getUILayer ()).showDialogYesOrNo ("要來一局嗎？", () => {
				//賭博
				Gambling();

			}, () => {
				FinishCrl(null);
			}, "確認", "取消", "0");
			break;

		}
	}

	//戰鬥
	private void fightWithMonId()
	{
		// An id of "-1" or an HP of 2 or less aborts, and carryout is reset so the tile can be
		// triggered again.
		string id = Explore.Instance.getCurrentMonid (index);
		if (id == "-1") {
			Explore.Instance.EMR.showMessage ("服務器找不到這只怪物的信息", null);
			carryout = false;
			return;
		}

		int hp = playerMzgInfo.getValueByStr (Explore.Instance.playerInfo.Hp);
		if (hp <= 2) {
			Explore.Instance.EMR.showMessage ("血量低于2%無法進行戰斗,請尋找血瓶!", null);
			carryout = false;
			return;
		}

		StartCoroutine (fightMonster(id));
	}

	//赌博
	void Gambling()
	{
		// Needs an owned item with id "6" and uses one of it; the prize is one random entry of the
		// reward list.
		PropItem wp = Explore.Instance.containWpid ("6");
		if (wp == null) {
			AppGlobal.UM.messageRect.showMessage ("你沒有骰子,不能進行賭博!");
			carryout = false;
			return;
		}
		//使用物品
		wp.ExternalUse(1);

		string[] arr = reward.Split ('&');
		string rewardStr = arr [UnityEngine.Random.Range (0, arr.Length)];

		Explore.Instance.showGamBling (transform, rewardStr);
		carryout = false;
	}

	//生產獎勵
	void GenerateReward()
	{
		if (reward == string.Empty)
			return;

		string[] arr = reward.Split ('&');
		for (int i = 0; i < arr.Length; i++) {
			PropItem wp = Explore.Instance.gainWps (arr [i],1);
			if (wp != null) {
				Explore.Instance.mapInfo.ShowGetProp (false, arr [i], transform.parent);
			} 
		}
	}

	IEnumerator  fightMonster(string id)
	{
		Explore.Instance.mapInfo.getExtouchLayer.closeTouch ();
		playerMzgMove.instance.isPking = true;

		StartPk ();

		// Gives the start effect half a second to play before the request is sent.
		yield return new WaitForSeconds (0.5f);

		tempHp = playerMzgInfo.getValueByStr (Explore.Instance.playerInfo.Hp);
		// Sends HP minus 2 as tagHp; the result handler uses the same 2 when it applies the
		// damage.
		tempHp -= 2;

		AppGlobal.UM.loding.showLoding ();

		HttpUtil fightMonsrt = new HttpUtil();
		WWWForm wf = new WWWForm ();
		wf.AddField ("id", JHCodeUtil.Encrypt(id.Trim(), AppGlobal.MMKey));
		wf.AddField ("umid", JHCodeUtil.Encrypt(Explore.Instance.playerInfo.userMonId.Trim(), AppGlobal.MMKey));
		wf.AddField ("tagHp", JHCodeUtil.Encrypt(tempHp.ToString(), AppGlobal.MMKey));
		wf.AddField ("tagMp", JHCodeUtil.Encrypt(Explore.Instance.playerInfo.Mp, AppGlobal.MMKey));
			fightMonsrt.resultHandler += new HttpUtil.ResultEvent(fightMonsrt_resultHandler);
		fightMonsrt.post (AppGlobal.SERVER_IP + "index.php/Explore/goPkWithMon", wf);
	}

	private void fightMonsrt_resultHandler(WWW www,JsonData jd)
	{
		// The result handler always restores touch and clears isPking first, so an error path
		// cannot leave input locked.
		AppGlobal.UM.loding.closeLoding ();
		Explore.Instance.mapInfo.getExtouchLayer.openTouch ();
		playerMzgMove.instance.isPking = false;

		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");
			carryout = false;
			return;
		}

		if (jd == null) {
			Debug.Log ("json空的");
			carryout = false;
			return;
		}

		if (jd ["state"].ToString () != "1") {
			AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
			carryout = false;
			return;
		}

		string[] usersInfo = { AppGlobal.UM.nickName.text, "怪物:" + this.monName };

		//播放激烈音乐
		playerMzgMove.instance.isPking = true;
		Explore.Instance.mapInfo.getExtouchLayer.closeTouch ();

		AppGlobal.UM.PC.currentMaoXianLv = -1;
		AppGlobal.UM.PC.startPK (jd ["result"], usersInfo, () => {

			Explore.Instance.mapInfo.getExtouchLayer.openTouch ();

			int mChangedHp = JHJsonUtils.optionInt(jd,"tagHp");
			int mChangedMp = JHJsonUtils.optionInt(jd,"tagMp");

			// At least 2 MP is always spent: -5 stays -5, while 0 or -1 becomes -2.
			if(mChangedMp < -2)
			{
				Explore.Instance.playerInfo.addMp(mChangedMp);
			}else{
				Explore.Instance.playerInfo.addMp(-2);
			}

			// Must be cleared before KillMon, which returns early while isPking is true.
			playerMzgMove.instance.isPking = false;
			if(jd ["result"] ["shengli"].ToString () == "1"){
				// On a win the new HP is clamped to between 1 and tempHp. For example, with HP 50
				// the value of tempHp is 48, a tagHp of -10 gives 38, so addHp(-12) is applied; a
				// tagHp of +5 clamps to 48, so addHp(-2) is applied. A loss applies -50, which is
				// the whole HP.
				int hp = tempHp + mChangedHp;
				if(hp <= 0)
					hp = 1;
				if(hp >= tempHp)
					hp = tempHp;

				Explore.Instance.playerInfo.addHp(hp - (tempHp + 2));
				KillMon (0.1f);
			}else{
				Explore.Instance.playerInfo.addHp(-tempHp - 2);

			}
			carryout = false;/*这里重置为false,表示这次战斗已结束*/


		}, -1, 0, AppGlobal.UM.audioManager.bg_smallgame);
	}

	//怪物消失
	public void KillMon(float daly)
	{
		if (playerMzgMove.instance.isPking) {
			return;
		}
		// Invoke finds KillToDeath by its name string, so renaming that method breaks removal.
		isDeath = true;
		Explore.Instance.mapInfo.getExtouchLayer.closeTouch ();
		FinishCrl (delegate {
			Invoke ("KillToDeath", daly);
			TaskDecide();
		});
	}

	public void KillToDeath()
	{
		MonDeath ();
	}

	private void MonDeath()
	{
		//生產獎勵
		if (reward != string.Empty) {
			// With a task id, every reward entry goes straight to the bag; without one, the reward
			// string is placed in a spawned chest.
			if (taskid != string.Empty) {
				string[] arr = reward.Split ('&');
				for (int i = 0; i < arr.Length; i++) {
					SendProp (arr [i]);
				}
			} else {
				Debug.Log ("殺怪獎勵" + reward);
				BornBox();
			}
		}

		DisappearMon ();
	}

	private void MonGiveProp()
	{
		//生產獎勵
		if (reward != string.Empty) {
			if (taskid != string.Empty) {
				string[] arr = reward.Split ('&');
				for (int i = 0; i < arr.Length; i++) {
					SendProp (arr [i]);
					// Clearing the reward after the last item makes a repeated trigger give
					// nothing.
					if (i == arr.Length -1 ) {
						reward = string.Empty;
					}
				}
			} else {
				Debug.Log ("殺怪獎勵" + reward);
				BornBox();
				// Without a task the monster is destroyed as soon as the chest is spawned.
				Destroy (gameObject);
			}
		}
	}

	//任務
	private void TaskDecide()
	{
		if (taskid != string.Empty) {
			// An unknown task is added first, so the count always starts on an existing entry.
			if (Explore.Instance.currentTask.ContainsKey (taskid)) {
					Explore.Instance.addTaskCount (taskid, 1);
			} else {
				Explore.Instance.addTask (taskid);
				Explore.Instance.addTaskCount (taskid, 1);
			}
		}
	}

	//生成獎勵道具
	private void BornBox()
	{
		LockBoxEvent lockBox = Instantiate (Resources.Load<LockBoxEvent> ("tile/Cans")) as LockBoxEvent;
		lockBox.name = "Cans";
		lockBox.transform.SetParent (transform.parent, false);
		// The chest gets its own Canvas with overrideSorting, placed relative to its layer, and a
		// GraphicRaycaster so it still receives UI clicks.
		lockBox.isRealReward = false;
		lockBox.setWpid (reward);
		lockBox.canTalk = false;
		Canvas ca = lockBox.gameObject.AddComponent<Canvas> ();
		ca.overrideSorting = true;
		ca.sortingOrder = -1000 + lockBox.layer;
		lockBox.gameObject.AddComponent<GraphicRaycaster> ();
	}

	public override string getDesJson ()
	{
		JsonData jd = getOriginalTileData ();
		jd ["monId"] = this.monId;
		jd ["scale"] = this.scale;
		jd ["monType"] = this.monType;
		jd ["isBig"] = this.isBig == true ? 1 : 0;
		jd ["monName"] = this.monName;

		// While running, the fields hold cipher text, so the decrypted values are saved; otherwise
		// the fields are still plain text from decodeJson and are written as they are.
		if (isRunning ()) {
			jd ["_reward"] = this.reward;
			jd ["_taskid"] = this.taskid;
			jd ["randomWp_randomRate"] = this.randomRate;
		} else {
			jd ["_reward"] = this.randomWp_reward;
			jd ["_taskid"] = this._taskid;
			jd ["randomWp_randomRate"] = this.randomWp_randomRate;
		}


		return jd.ToJson ();
	}

	public override void decodeJson (string json)
	{	
		base.decodeJson (json);

		JsonData jd = JHJsonUtils.getJson (json);
		IDictionary dic = jd as IDictionary;
		// Only keys present in the JSON are applied; fields with missing keys keep their current
		// values.
		foreach (string	 s in dic.Keys) {
			switch (s) {
			case "monId":
				monId = JHJsonUtils.optionString (jd, s);
				break;
			case "_reward":
				randomWp_reward = JHJsonUtils.optionString (jd, s);
				break;
			case "monType":
				monType = JHJsonUtils.optionString (jd, s);
				break;
			case "monName":
				monName = JHJsonUtils.optionString (jd, s);
				break;
			case "_taskid":
				_taskid = JHJsonUtils.optionString (jd, s);
				break;
			case "randomWp_randomRate":
				randomWp_randomRate = JHJsonUtils.optionString (jd, s);
				break;
			case "isBig":
				isBig = JHJsonUtils.optionInt (jd, s) == 1 ? true : false; 
				break;
			case "scale":
				scale = JHJsonUtils.optionFloat (jd, s);
				break;
			}
		}
	}


	public override bool isMon ()
	{
		return true;
	}

	void StartPk()
	{
		GameObject effect = Explore.Instance.mapInfo.ShowEffect ("monStartPk",playerMzgMove.instance.transform);
		// Places the effect halfway between the monster and the player, then swings its two halves
		// over 0.25 s.
		effect.transform.position = 0.5f * (transform.position + playerMzgMove.instance.transform.position);
		Transform left = effect.transform.Find ("left");
		Transform right = effect.transform.Find ("right");
		AppGlobal.UM.playAudio (Explore.Instance.beginPkAudio, false);
		left.DOLocalRotate (new Vector3 (0, 180, -85),0.25f, RotateMode.Fast);
		right.DOLocalRotate (new Vector3 (0, 0, -85),0.25f, RotateMode.Fast);
	}

	//送道具
	private void SendProp(string wpid)
	{
		PropItem wp = Explore.Instance.gainWps (wpid,1);
		if (wp != null) {
			Explore.Instance.mapInfo.ShowGetProp(false,wpid,transform.parent);
		}else {
			PropInfo p = Explore.Instance.localPropsDic[wpid];
			AppGlobal.UM.messageRect.showMessage ("你的背包滿了，不能獲取道具:" + p.name);
		}
	}



}
