/*
 * A map tile that holds an item id and count, keeps both encrypted in its fields after Start and
 * decrypts them through the properties on read. Entering it first hands it to Maps as an event
 * while canTalk is set; otherwise the item goes to Explore's inventory and the tile is destroyed.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using DG.Tweening;

public class PropEvent : UiImageCrl
{

	public string _wpid;
	public string _count;

	public string wpid
	{
		get {
			return JHCodeUtil.Decrypt (_wpid, "YOUR_CODE_KEY");	
		}
	}

	public string count
	{
		get {
			return JHCodeUtil.Decrypt (_count, "YOUR_CODE_KEY");	
		}
	}

	void Start()
	{
		base.Start ();

		// From here on the underscored fields hold encrypted text, so reads must go through wpid
		// and count.
		_wpid = JHCodeUtil.Encrypt (_wpid, "YOUR_CODE_KEY");
		_count = JHCodeUtil.Encrypt (_count, "YOUR_CODE_KEY");

		// Bobs the Image child up 10 units and back forever, each tile with a random period of 1
		// to 1.5 seconds.
		transform.Find ("Image").DOLocalMoveY (10, UnityEngine.Random.Range(1f,1.5f)).SetEase(Ease.InOutSine).SetLoops (-1, LoopType.Yoyo);
	}

	public override void moveIn (bool isBorn)
	{
		if (Maps.instance != null && localEventModel != null && canTalk == true) {
			Maps.instance.eventTirg (localEventModel, this);
			canTalk = false;
		}else {
			needToDo();
		}
	}

	//获取道具
	public override void needToDo ()
	{
			getProp ();
	}

	private void getProp()
	{
		if (Explore.Instance != null) {

			// A null result means the bag is full; the tile then stays, so a later entry can
			// retry.
			PropItem wp = Explore.Instance.gainWps (wpid, playerMzgInfo.getValueByStr(count));
			if (wp != null) {
				Explore.Instance.mapInfo.ShowGetProp (false, wpid, transform.parent);
				Destroy (gameObject);
			} else {
				AppGlobal.UM.messageRect.showMessage ("你的背包滿了，不能獲取道具");

			}
		}

	}

	public override string getDesJson ()
	{
		JsonData jd = getOriginalTileData ();

		// Running tiles hold encrypted fields, so the decrypted values are saved; otherwise the
		// raw fields are written.
		if (isRunning ()) {
			jd ["_wpid"] = this.wpid;
			jd ["_count"] = this.count;
		} else {
			jd ["_wpid"] = this._wpid;
			jd ["_count"] = this._count;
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
			case "_wpid":
				_wpid = JHJsonUtils.optionString(jd,s);
				break;
			case "_count":
				_count = JHJsonUtils.optionString (jd, s);
				break;
			}
		}
	}
}
