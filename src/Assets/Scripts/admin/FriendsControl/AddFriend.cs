/*
 * Runs the friends "add" panel: a search box for adding by nickname, plus a grid of recommended
 * players fetched from the server. Opening the panel needs food-chain level 20 or higher;
 * otherwise it closes at once. A successful add refreshes the recommendations, and `FC` gets the
 * new friend's row. When `haveYinDao` is set at level 20, both server callbacks also hook
 * new-player guide steps. The first guide step targets the first recommended slot. The second
 * targets the second row in the friends list.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class AddFriend : MonoBehaviour
{
	public InputField nickNameTxt;
	public UIUtilManager UM;
	public FirendsControls FC;
	public Text tJTitle;
	public List<FirendItem> tJFriends = new List<FirendItem> ();
	//是否播放引導
	public bool haveYinDao = false;
	public void addFriend ()
	{
		// The field is trimmed in place, so spaces alone count as an empty name and hit the length
		// check.
		nickNameTxt.text = nickNameTxt.text.Trim ();
		addFriendForNcikName (nickNameTxt.text);
	}
	public void addFriendForNcikName (string nickName)
	{
		if (nickName.Length < 1) {
			UM.messageRect.showMessage ("請輸入好友昵稱");
			return;
		}
		// The name is written back into the input box because `hu_resultHandler` reads
		// `nickNameTxt.text` as the new friend's display name. This matters when the call comes
		// from `addTJ` rather than from typing.
		nickNameTxt.text = nickName;
		UM.loding.showLoding ();
		HttpUtil hu = new HttpUtil ();
		WWWForm wf = new WWWForm ();
		
		wf.AddField ("nickName", JHCodeUtil.Encrypt (nickName, AppGlobal.MMKey));
		hu.resultHandler += new HttpUtil.ResultEvent (hu_resultHandler);
		hu.post (AppGlobal.SERVER_IP + ServerAction.addFirend, wf);
	}
	void hu_resultHandler (WWW www, JsonData jd)
	{
		UM.loding.closeLoding ();
		if (www.error != null) {
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		UM.messageRect.showMessage (jd ["msg"].ToString ());
		if (jd ["state"].ToString () == "1") {
			// Reloads the recommendations, first hiding every slot, so the added player can drop
			// out of the list.
			init ();
			FC.addFirendView (jd ["fuid"].ToString (), nickNameTxt.text, jd ["headGid"].ToString (), jd ["level"].ToString (), jd ["vipLevel"].ToString (), true);
			if (UM.level.text == "20" && haveYinDao) {
				gameObject.SetActive (false);
				if (UserInfoJH.friends.Count > 0) {
					haveYinDao = false;
					UnityAction evt = null;
					// `evt` is declared as null first so the delegate can capture it and remove
					// itself from the guide before moving on.
					evt = delegate() {
						AppGlobal.UM.newPlayerGuide.clearClick3 (evt);
						AppGlobal.UM.newPlayerGuide.goTochallengeClick (FC);
					};
					AppGlobal.UM.newPlayerGuide.addEvent3 (FC.firendItParent.GetChild (1).Find ("clickBG").GetComponent<Button> (), evt, 0f);
				}
			}
		}
	}
	void OnEnable ()
	{
		// `int.Parse` throws if the level text is not a plain integer.
		if (int.Parse (UM.level.text) < 20) {
			UM.messageRect.showMessage ("開啟好友功能需要食物鏈達到20段，快去提升食物鏈吧！");
			gameObject.SetActive (false);
			return;
		}
		init ();
	}
	void init ()
	{
		foreach (FirendItem item in tJFriends) {
			item.gameObject.SetActive (false);
		}
		UM.loding.showLoding ();
		HttpUtil hu = new HttpUtil ();
		WWWForm wf = new WWWForm ();
		hu.resultHandler += new HttpUtil.ResultEvent (hu_resultHandler2);
		hu.post (AppGlobal.SERVER_IP + "index.php/Chat/getTJFriendsTwo", wf);
	}
	void hu_resultHandler2 (WWW www, JsonData jd)
	{
		UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		if (jd ["state"].ToString () != "1") {
			UM.messageRect.showMessage (JHJsonUtils.optionString (jd, "msg"));
			return;
		}
		int arrLength = jd ["data"].Count;
		// Only as many entries as there are prepared slots are shown. For example, 3 slots and 5
		// results show 3; extra slots stay hidden.
		arrLength = Mathf.Min (tJFriends.Count, arrLength);
		if (arrLength <= 0) {
			tJTitle.text = "暫無合適推薦的好友！";
			if (AppGlobal.UM.level.text == "20") {
				// With nothing to recommend at the guide level, the guide overlay is hidden so it
				// doesn't point at an empty slot.
				GameObject.Find ("Window").transform.Find ("newPlayer").gameObject.SetActive (false);
			}
			return;
		}
		for (int i = 0; i < arrLength; i++) {
			JsonData itemObj = jd ["data"] [i];
			tJFriends [i].gameObject.SetActive (true);
			string headGids = JHJsonUtils.optionString (itemObj, "headGid");
			// `headGid` has the form "icon&color", e.g. "12&3" gives icon "12" and color "3".
			// Without '&', the color stays "0" and the tint material is cleared, so a reused slot
			// loses an old color.
			string[] headGidArr = headGids.Split ('&');
			string colorId = "0";
			if (headGidArr.Length > 1) {
				colorId = headGidArr [1];
			}
			string nickName = JHJsonUtils.optionString (itemObj, "nickName"); // 昵稱
			string lv = JHJsonUtils.optionString (itemObj, "level"); 	//等級
			
			tJFriends [i].headImg.overrideSprite = JhUtils.getMonseterIcon (headGidArr [0]);
			if (colorId != "0") {
				JhDataInfo.setByColor (colorId, tJFriends [i].headImg);
			} else {
				tJFriends [i].headImg.material = null;
			}
			tJFriends [i].nickName.text = nickName;
			tJFriends [i].lv.text = lv;
		}
		if (UM.level.text == "20" && haveYinDao) {
			UnityAction evt = null;
			evt = delegate() {
				AppGlobal.UM.newPlayerGuide.clearClick3 (evt);
			};
			AppGlobal.UM.newPlayerGuide.addEvent3 (tJFriends [0].transform.Find ("Button").GetComponent<Button> (), evt, 0.32f);
		}
	}
	/// <summary>
	/// `index` is a slot position in `tJFriends`; the slot's shown nickname is what gets sent.
	/// </summary>
	public void addTJ (int index)
	{
		addFriendForNcikName (tJFriends [index].nickName.text);
	}
}
