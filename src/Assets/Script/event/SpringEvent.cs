/*
 * A healing spring tile that restores HP and MP once, keeping both amounts encrypted in its fields
 * after Start. Interaction goes through TriggerEvent rather than moveIn: the first trigger may
 * hand the tile to Maps as an event, and later ones call needToDo. haveDrink drives which of the
 * fresh, dry and effect children are shown, and it is saved as 1 or 0 with the amounts and effect
 * name.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;

public class SpringEvent : UiImageCrl
{
	public string recoveryHp = "0";
	public string recoveryMp = "0";
	public bool haveDrink = false;
	public string effectName = string.Empty;

	public string RecoveryHp
	{
		get {
			return JHCodeUtil.Decrypt (recoveryHp, "YOUR_CODE_KEY");
		}
	}

	public string RecoveryMp
	{
		get {
			return JHCodeUtil.Decrypt (recoveryMp, "YOUR_CODE_KEY");
		}
	}
		
	void Start()
	{
		base.Start ();
		recoveryHp = JHCodeUtil.Encrypt (recoveryHp, "YOUR_CODE_KEY");
		recoveryMp = JHCodeUtil.Encrypt (recoveryMp, "YOUR_CODE_KEY");

		// Only the drunk state hides the effect child; the fresh state leaves it as the prefab has
		// it.
		if (haveDrink) {
			transform.Find ("fresh").gameObject.SetActive (false);
			transform.Find ("effect").gameObject.SetActive (false);
			transform.Find ("dry").gameObject.SetActive (true);
		} else {
			transform.Find ("fresh").gameObject.SetActive (true);
			transform.Find ("dry").gameObject.SetActive (false);
		}
	}

	public override void needToDo ()
	{
		recovory (RecoveryHp, RecoveryMp);
	}

	//恢复魔法
	private void recovory(string hp, string mp)
	{
		// Both amounts must be present, even when only one of them is meant to heal.
		if (string.IsNullOrEmpty (hp) || string.IsNullOrEmpty (mp)) {
			Debug.Log ("傷害不能為空");
			return;
		}

		// A spring already used only shows a one-line dialog and changes nothing.
		if (haveDrink) {
			TalkContentModel t = new TalkContentModel ();
			t.content = "泉水已枯竭";
			t.isLeft = false;
			List<TalkContentModel> vm = new List<TalkContentModel> ();
			vm.Add (t);
			Explore.Instance.DialogBox.startTk (vm, null, null, transform);

			return;
		}

		Debug.Log ("recovory");
		int hpValue = playerMzgInfo.getValueByStr (hp);
		int mpValue = playerMzgInfo.getValueByStr (mp);
		Explore.Instance.addHp (hpValue);
		Explore.Instance.addMp (mpValue);

		if (effectName != string.Empty) {
			Explore.Instance.mapInfo.ShowEffect (effectName, playerMzgMove.instance.transform);
		}

		// The sound follows HP alone: hpValue 30 with MP 20 plays the HP sound, and hpValue 0
		// plays the MP sound even if MP is 0 too.
		if (hpValue > 0) {
			AppGlobal.UM.playAudio (Explore.Instance.hpAudio, false);
		} else {
			AppGlobal.UM.playAudio (Explore.Instance.mpAudio, false);
		}

		// Marks the spring used and swaps it to the dry look, so later triggers reach the dialog
		// branch above.
		haveDrink = true;
		transform.Find ("fresh").gameObject.SetActive (false);
		transform.Find ("dry").gameObject.SetActive (true);
		transform.Find ("effect").gameObject.SetActive (false);
	}


	public override void TriggerEvent ()
	{
		// The event path runs only once, because canTalk is cleared; every later trigger drinks
		// directly.
		if (Maps.instance != null && localEventModel != null && canTalk == true) {
			Maps.instance.eventTirg (localEventModel, this);
			canTalk = false;
		}else {
			needToDo();
		}
	}

	public override string getDesJson ()
	{
		JsonData jd = getOriginalTileData ();
		jd ["effectName"] = effectName;
		jd ["haveDrink"] = this.haveDrink == true ? 1 : 0;
		if (isRunning ()) {
			jd ["recoveryHp"] = this.RecoveryHp;
			jd ["recoveryMp"] = this.RecoveryMp;
		} else {
			jd ["recoveryHp"] = this.recoveryHp;
			jd ["recoveryMp"] = this.recoveryMp;
		}
		return jd.ToJson ();
	}

	public override void decodeJson (string json)
	{	
		base.decodeJson (json);

		JsonData jd = JHJsonUtils.getJson (json);
		IDictionary dic = jd as IDictionary;
		foreach (string	 s in dic.Keys) {
			switch (s) {
			case "recoveryHp":
				recoveryHp = JHJsonUtils.optionString (jd, s);
				break;
			case "recoveryMp":
				recoveryMp = JHJsonUtils.optionString (jd, s);
				break;
			case "effectName":
				effectName = JHJsonUtils.optionString (jd, s);
				break;
			case "haveDrink":
				haveDrink = JHJsonUtils.optionInt (jd, s) == 1 ? true : false;
				break;
			}
		}
	}

	/// <summary>
	/// Empty so that stepping onto the spring does nothing; healing starts only from TriggerEvent.
	/// </summary>
	public override void moveIn (bool isBorn)
	{
	}
}
