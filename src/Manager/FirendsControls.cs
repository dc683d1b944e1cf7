/*
 * Drives a friends chat panel. It builds one row for each entry in UserInfoJH.friends, shows
 * either the system messages or the chat history with the chosen friend, and posts friend
 * requests, deletions, messages, item claims and PK requests through HttpUtil, encrypting each
 * field with JHCodeUtil.Encrypt. Each friend's history is kept as a JSON array file under
 * VersionUpdate.DataPath, serverId and USER_ID; choosing a friend reads that file, appends the
 * unread messages from hgm.msgNewList and writes it back. currentFid and currentNickName hold the
 * open conversation, and the send, delete and PK calls all read them. The result handlers stop on
 * a WWW error or null JSON and branch on the reply's "state" field.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.IO;
using System.Linq;

public class FirendsControls : MonoBehaviour {

	public FirendItem firendItem;
	public Transform firendItParent;
	public GameObject noftyButGm;
	public HttpGetMsg hgm;
	public Image sysTishi;

    public Text firendName;
	public GameObject addToFriendGm;

	public Text itemTitle;
	public GameObject itemInfo;
	/// <summary>
	/// Set only by headClick, together with currentItemNickName.
	/// </summary>
	public string currentTuid;
	public string currentItemNickName;
	[HideInInspector]
	public string currentFid = string.Empty;
	[HideInInspector]
	public string currentNickName = string.Empty;
	/// <summary>
	/// Chat bubbles now on screen, oldest first. addMeg trims it and OnDisable empties it.
	/// </summary>
	private List<GameObject> itemList = new List<GameObject>();
	/// <summary>
	/// Friend row components keyed by user id. deleteFhu_resultHandler uses it to find the row it
	/// destroys.
	/// </summary>
	private Dictionary<string,FirendItem> friendDic = new Dictionary<string, FirendItem>();

	/// <summary>
	/// Unread-badge image for each friend row, keyed by user id. addFirendView also uses it to
	/// refuse a second row for the same key.
	/// </summary>
	public Dictionary<string, Image> hasMsgListGms = new Dictionary<string, Image>();

	public InputField sendContxt;
	public UIUtilManager UM;
	private void Awake(){
		init ();
	}

	private void OnDisable(){
		// Resets the selection so the panel does not stay on a friend after it is closed.
		currentFid = "-1";
		// While the panel is hidden, hgm.waitTime becomes 8 above maoxianLevel 25 and 25
		// otherwise. OnEnable uses 6 and 25.
		if (AppGlobal.UM.maoxianLevel > 25) {
			hgm.waitTime = 8;
		}else {
			hgm.waitTime = 25;
		}
		for(int i = 0;i < itemList.Count; i ++){
			Destroy (itemList [i]);
		}
		itemList.Clear ();
	}

	void OnEnable(){
		if (AppGlobal.UM.maoxianLevel > 25) {
			hgm.waitTime = 6;
		}else {
			hgm.waitTime = 25;
		}
		sysMsgClick ();
	}

    

	/// <summary>
	/// Sends a friend request for currentNickName. An empty name is refused before the loading
	/// indicator opens.
	/// </summary>
	public void addFriend(){
		if (currentNickName.Length < 1) {
			UM.messageRect.showMessage ("請輸入好友昵稱");
			return;
		}
		UM.loding.showLoding ();
		HttpUtil hu = new HttpUtil ();
		WWWForm wf = new WWWForm ();
		wf.AddField ("nickName", JHCodeUtil.Encrypt(currentNickName,AppGlobal.MMKey));
		hu.resultHandler += hu_resultHandler;
		hu.post (AppGlobal.SERVER_IP + ServerAction.addFirend,wf);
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
		// Runs only when a JSON reply arrives. A "state" of "1" marks the returned fuid entry as a
		// friend in UserInfoJH.friends.
		addToFriendGm.SetActive (false);
		UM.messageRect.showMessage (jd ["msg"].ToString ());
		if (jd ["state"].ToString () == "1") {
			UserInfoJH.friends [jd ["fuid"].ToString ()].isFriend = true;
		}
	}


   



	/// <summary>
	/// Clears all list state and rebuilds one row for each entry in UserInfoJH.friends, then opens
	/// the system view. Awake calls it once.
	/// </summary>
	public void init () {
		currentFid = string.Empty;
		currentNickName = string.Empty;
		hasMsgListGms.Clear ();
		// Starts at child 1, so the first child of firendItParent is kept and every other row is
		// destroyed.
		for(int i = 1;i < firendItParent.childCount; i ++){
			Destroy (firendItParent.GetChild (i).gameObject);
		}
		int num = 0;
		foreach (var item in UserInfoJH.friends.Keys) {

			addFirendView (item, UserInfoJH.friends[item].nickName, UserInfoJH.friends[item].headId, UserInfoJH.friends[item].level, UserInfoJH.friends[item].vipLevel
				, true);
			num ++;
		}
		sysMsgClick ();
	}

	/// <summary>
	/// Opens a conversation: it clears the shown bubbles, sets the title and the add-friend button
	/// from isFriend, replays the stored history, then appends pending messages from
	/// hgm.msgNewList.
	/// </summary>
	private void firendItemClick(string tuid,string nickName){
		for(int i = 0;i < itemList.Count; i ++){
			Destroy (itemList [i]);
		}
		currentFid = tuid;
		currentNickName = nickName;
		bool isFriend = UserInfoJH.friends[tuid].isFriend;
		if (isFriend) {
			firendName.text = nickName + " 聊天中...";
			addToFriendGm.SetActive (false);
		} else {
			firendName.text = nickName + "(陌生人) 聊天中...";
			addToFriendGm.SetActive (true);
		}
		List<JsonData> jsons = readContentWithUid (tuid);
		for(int i = 0;i < jsons.Count; i ++){
			JsonData js = jsons [i];
			addMeg (js ["uid"].ToString (), js ["nickName"].ToString (), js ["content"].ToString (), js ["headGid"].ToString (), js ["createTime"].ToString ());
		}
		bool addJsonMsg = false;
		if(hgm.msgNewList.ContainsKey(tuid)){
			addJsonMsg = true;
			for(int i = 0;i < hgm.msgNewList[tuid].Count; i ++){
				JsonData js = hgm.msgNewList[tuid] [i];
				jsons.Add (js);
				// Pending messages are shown with the nickName passed in, not the one inside the
				// JSON.
				addMeg (js ["uid"].ToString (), nickName, js ["content"].ToString (), js ["headGid"].ToString (), js ["createTime"].ToString ());
			}
			// Removes the consumed messages and hides the badge, so the same messages are not
			// added twice on the next click.
			hgm.msgNewList.Remove (tuid);
			hasMsgListGms[tuid].gameObject.SetActive (false);
		}
		hgm.clearNewMsgByKey (currentFid);
		// The file is rewritten only when pending messages were merged in, since the stored
		// history is otherwise unchanged.
		if (addJsonMsg) {
			saveContentWithUid (currentFid, jsons);
		}
	}

	/// <summary>
	/// Adds one friend row. It returns early for a key that already has a row or for a null level.
	/// If the key is new to UserInfoJH.friends, an entry is added using isFriend.
	/// </summary>
	public void addFirendView(string key,string ncName,string headId,string level, string vipLv,bool isFriend = true){
		
		if (hasMsgListGms.ContainsKey (key)) {
			Debug.LogError (key + "。存在");
			return;
		}
		if ((level == null)) {
			return;
		}
		string nickName = ncName;
		if (!(UserInfoJH.friends.ContainsKey(key))) {
			UserInfoJH.friends.Add (key , new FriendInfo{ isFriend = isFriend,nickName = nickName,userId = key,headId = headId,level = level,vipLevel = vipLv});
		}
		FirendItem ft = Instantiate (firendItem);
		ft.transform.SetParent (firendItParent, false);
		string ci = "0";
		// headId has the form "icon&color". For example, "12&3" gives icon "12" and color "3".
		// Without a '&' the color stays "0", which clears the material.
		string[] temp = headId.Split ('&');
		if (temp.Length > 1) {
			ci = temp [1];
		}
		ft.headImg.overrideSprite = JhUtils.getMonseterIcon (temp[0]);
		if (ci != "0") {
			JhDataInfo.setByColor (ci, ft.headImg);
		} else {
			ft.headImg.material = null;
		}
		hasMsgListGms.Add (key, ft.hasMsg);

		ft.nickName.text = nickName;
		ft.lv.text = level;
		// Copies key into a local so that each row's listeners use their own id.
		string tuid = key;
		ft.bt.onClick.AddListener (delegate() {
			firendItemClick (tuid, nickName);
		});
		// Clicking the clickBG child opens the chat and also the info panel through headClick.
		ft.transform.Find ("clickBG").GetComponent<Button>().onClick.AddListener (delegate() {
			firendItemClick (tuid, nickName);
			headClick(tuid,nickName);
		});
		if (!friendDic.ContainsKey (key)) {
			friendDic.Add (key, ft);
		} else {
			friendDic [key] = ft;
		}
	}


	/// <summary>
	/// itemTitle shows currentNickName, which the firendItemClick call just before has set to the
	/// same nickname.
	/// </summary>
	public void headClick(string tuid, string nickName){
		currentTuid = tuid;
		currentItemNickName = nickName;
		itemTitle.text = currentNickName;
		UM.setActiveForAnim (itemInfo, true, 0, true, true);

	}






	/// <summary>
	/// Asks for confirmation first. Only the confirm button reaches deleteFirendOk.
	/// </summary>
	public void deleteFirend(){
		AppGlobal.UM.dialogisOK.openDialog ("確定刪除該好友？", "刪除", "取消", deleteFirendOk, null);
	}

	private void deleteFirendOk(){
		UM.loding.showLoding ();
		HttpUtil hu = new HttpUtil ();
		WWWForm wf = new WWWForm ();
		// Deletes whichever friend currentFid names when confirmed.
		wf.AddField ("fid", JHCodeUtil.Encrypt (currentFid,AppGlobal.MMKey));
		hu.resultHandler += deleteFhu_resultHandler;
		hu.post (AppGlobal.SERVER_IP + ServerAction.deFirend,wf);
	}

	void deleteFhu_resultHandler (WWW www, JsonData jd)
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
		// On success, the friend is removed from friendDic, hasMsgListGms and UserInfoJH.friends,
		// the row is destroyed, and the panel goes back to the system view.
		if (jd ["state"].ToString () == "1") {
			FirendItem ft = friendDic[currentFid];
			friendDic.Remove (currentFid);
			hasMsgListGms.Remove (currentFid);
			UserInfoJH.friends.Remove (currentFid);
			Destroy (ft.gameObject);
			sysMsgClick ();
		}
	}




	public void sendMsg(){
		// jinState has the form "flag|message". A flag of "1" blocks sending and shows the message
		// part.
		if (AppGlobal.UM.jinState.Split ('|') [0] == "1") {
			AppGlobal.UM.messageRect.showMessage (AppGlobal.UM.jinState.Split ('|') [1]);
			return;
		}
		if (currentFid == string.Empty) {
			UM.messageRect.showMessage ("您還沒有好友噢，快去結交吧！");
			return;
		}
		if (currentFid == "-1") {
			UM.messageRect.showMessage ("系統好像并不想搭理你，快去添加好友吧！");
			return;
		}

		// Length limits use the trimmed text. An empty message is dropped silently, and more than
		// 100 characters shows a warning.
		if (sendContxt.text.Trim ().Length < 1) {
            return;
		}
        if (sendContxt.text.Trim().Length > 100)
        {
            UM.messageRect.showMessage("最大只能輸入100個字符噢");
            return;
        }
        string info = JhUtils.checkZString(sendContxt.text.Trim());
		if (info != null) {
			UM.messageRect.showMessage (info);
			return;
		}

		// '¤' separates the four fields of a special message in addMeg. Replacing it with a space
		// keeps typed text from being read in that form.
		string sendINfo = sendContxt.text.Replace ('¤', ' ');

		sendContxt.text = string.Empty;
		JsonData reMsgJson = new JsonData ();
		reMsgJson ["nickName"] = UM.nickName.text;
		reMsgJson ["content"] = sendINfo;
		reMsgJson ["headGid"] = UM.HeadId;
		reMsgJson ["uid"] = AppGlobal.USER_ID;
		string ctTime = System.DateTime.Now.ToString ("yyyy-MM-dd HH:mm:ss");
		reMsgJson ["createTime"] = ctTime;
		// The bubble is drawn and the history saved before the server reply, so the message
		// appears and is stored even if the post fails.
		addMeg (AppGlobal.USER_ID, UM.nickName.text, sendINfo, UM.HeadId + "&" + UM.headIdColor, reMsgJson ["createTime"].ToString ());

		List<JsonData> jsons = readContentWithUid (currentFid);
		jsons.Add (reMsgJson);
		saveContentWithUid (currentFid, jsons);
		sendMsgJh (sendINfo);
	}
	/// <summary>
	/// Opens the chatSelectMos dialog under parent, marked as non-world chat. It is refused in the
	/// system view.
	/// </summary>
	public void openMonster(Transform parent){
		if (currentFid == "-1") {
			UM.messageRect.showMessage ("系統好像并不想搭理你，快去添加好友吧！");
			return;
		}
		GameObject go = Instantiate(Resources.Load<GameObject>("dialog/chatSelectMos"));
		go.transform.SetParent (parent,false);
		go.GetComponent<ChatSelectMos> ().isWorldChat = false;
	}

	/// <summary>
	/// Does the same checks and local save as sendMsg for content built by another dialog, but
	/// without the '¤' replacement. This keeps a four-field message intact.
	/// </summary>
	public void sendMsgByMOS(string contenctMsg){
		if (AppGlobal.UM.jinState.Split ('|') [0] == "1") {
			AppGlobal.UM.messageRect.showMessage (AppGlobal.UM.jinState.Split ('|') [1]);
			return;
		}
		if (currentFid == string.Empty) {
			UM.messageRect.showMessage ("您還沒有好友噢，快去結交吧！");
			return;
		}
		if (currentFid == "-1") {
			UM.messageRect.showMessage ("系統好像并不想搭理你，快去添加好友吧！");
			return;
		}

		if (contenctMsg.Trim ().Length < 1) {
			return;
		}
		if (contenctMsg.Trim().Length > 100)
		{
			UM.messageRect.showMessage("最大只能輸入100個字符噢");
			return;
		}
		string info = JhUtils.checkZString(contenctMsg.Trim());
		if (info != null) {
			UM.messageRect.showMessage (info);
			return;
		}
		sendContxt.text = string.Empty;
		JsonData reMsgJson = new JsonData ();
		reMsgJson ["nickName"] = UM.nickName.text;
		reMsgJson ["content"] = contenctMsg;
		reMsgJson ["headGid"] = UM.HeadId;
		reMsgJson ["uid"] = AppGlobal.USER_ID;
		string ctTime = System.DateTime.Now.ToString ("yyyy-MM-dd HH:mm:ss");
		reMsgJson ["createTime"] = ctTime;
		addMeg (AppGlobal.USER_ID, UM.nickName.text, contenctMsg, UM.HeadId + "&" + UM.headIdColor, reMsgJson ["createTime"].ToString ());

		List<JsonData> jsons = readContentWithUid (currentFid);
		jsons.Add (reMsgJson);
		saveContentWithUid (currentFid, jsons);
		sendMsgJh (contenctMsg);
	}
	/// <summary>
	/// Posts content and currentFid, both encrypted. The reply goes to sendHu_resultHandler.
	/// </summary>
	public void sendMsgJh(string contentTxt){
		HttpUtil hu = new HttpUtil ();
		WWWForm wf = new WWWForm ();
		hu.resultHandler += sendHu_resultHandler;
		wf.AddField ("content", JHCodeUtil.Encrypt (contentTxt,AppGlobal.MMKey));
		wf.AddField ("tuid", JHCodeUtil.Encrypt (currentFid,AppGlobal.MMKey));
		hu.post (AppGlobal.SERVER_IP + ServerAction.sendFirendMsg, wf);
	}

	void sendHu_resultHandler (WWW www, JsonData jd)
	{
		Debug.Log ("已經發送");
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("消息發送失敗,請檢查網絡");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}

		// A "state" of "2" replaces jinState with the server's value, so later sends are checked
		// against it.
		if (jd["state"].ToString () == "2") {
			AppGlobal.UM.jinState = jd["jinState"].ToString ();
			AppGlobal.UM.messageRect.showMessage (AppGlobal.UM.jinState.Split ('|') [1]);
			return;
		}
	}

	public CharItem firendSayItem;
	public CharItem meSayItem;
	public Transform contentParent;
	public Sprite sysIcon;


	/// <summary>
	/// Adds one chat bubble at the top of contentParent. It skips any sender for whom
	/// BlackPlayerList.isInBlackList returns something other than -1, and uses meSayItem for the
	/// local user.
	/// </summary>
	public void addMeg(string fid,string nickName,string contentTxt,string headId,string ct){
		if (BlackPlayerList.isInBlackList (fid) != -1) {
			return;
		}
		CharItem ci = firendSayItem;
		string createTime = ct;
		if (fid == AppGlobal.USER_ID) {
			ci = meSayItem;
		}
		CharItem csa = Instantiate (ci);
		csa.transform.SetParent (contentParent, false);
		csa.transform.SetAsFirstSibling ();

		csa.nickName.text = nickName + ":";
		// Content split by '¤' into exactly four parts is shown as styled text from part 2. Part 3
		// chooses the click action ("SW" or "WP") and part 1 is its argument.
		string[] mid = contentTxt.Split ('¤');
		if (mid.Length == 4) {
			
			csa.content.text = "<color=#69FFECFF><size=30>" + mid [2]+"</size></color>";

			switch (mid [3]) {
			case "SW":
				csa.contentBtn.onClick.AddListener (delegate() {
					UM.canMonsterInfo.getMonsterInfo (mid [1]);
				});
				break;
			case "WP":
				csa.contentBtn.onClick.AddListener (delegate() {
					
					AppGlobal.UM.zhuangBeiDes.openRealZbInfo (mid [1]);
				});
				break;
			}
		} else {
			csa.content.text = contentTxt;
		}
		csa.timeTxt.text = createTime;
		string ci2 = "0";
		string[] temp2 = headId.Split ('&');
		if (temp2.Length > 1) {
			ci2 = temp2 [1];
		}
		csa.head.overrideSprite = JhUtils.getMonseterIcon (temp2[0]);
		if (ci2 != "0") {
			JhDataInfo.setByColor (ci2, csa.head);
		} else {
			csa.head.material = null;
		}
		itemList.Add (csa.gameObject);
		// When 65 bubbles are reached, the 11 oldest (i from 0 to 10) are destroyed, leaving 54.
		if (itemList.Count >= 65) {
			for(int i = 0; i <= 10; i ++){
				GameObject gm = itemList [0];
				itemList.Remove (gm);
				Destroy (gm);
			}
		}
	}

	/// <summary>
	/// Switches to the system view. It sets currentFid to "-1", clears the bubbles and draws one
	/// for each hgm.sysMessages entry (text, time, item info, message id).
	/// </summary>
	public void sysMsgClick(){
		addToFriendGm.SetActive (false);
		sysTishi.gameObject.SetActive (false);
		firendName.text = "系統消息";
		currentFid = "-1";
		currentNickName = "系統消息";

		for(int i = 0;i < itemList.Count; i ++){
			Destroy (itemList [i]);
		}
		for(int i = 0;i < hgm.sysMessages.Count; i ++){
			addSysMesg(i, hgm.sysMessages [i][0], hgm.sysMessages [i][1], hgm.sysMessages [i][2], hgm.sysMessages [i][3]);
		}
		// Runs the guide step only once per true haveYinDao, at level text "20". The ev delegate
		// removes itself from tempButton after running.
		if (UM.level.text == "20" && haveYinDao) {
			haveYinDao = false;
			UnityEngine.Events.UnityAction ev = null;
			ev = delegate() {
				AppGlobal.UM.newPlayerGuide.tempButton.transform.SetParent(transform.Find("bg"));
				AppGlobal.UM.newPlayerGuide.tempButton.transform.SetSiblingIndex(2);
				AppGlobal.UM.selectTf.gameObject.SetActive(false);
				AppGlobal.UM.newPlayerGuide.tempButton.onClick.RemoveListener(ev);
			};
			AppGlobal.UM.newPlayerGuide.addEvent3(transform.Find("bg/findFirend").GetComponent<Button>(),ev);
		}
	}

	/// <summary>
	/// Set from outside this file. sysMsgClick clears it after the guide starts.
	/// </summary>
	public bool haveYinDao = false;
	public Button currentGetWpBT;
	public Image currentGetWpIcon;
	public int currentGetIndex;

	/// <summary>
	/// Makes a system message claimable. On click, the button, icon and index are stored in the
	/// current* fields, because getWphu_resultHandler receives only the WWW and the JSON.
	/// </summary>
	private void regeisterMsgClick(string msgId,CharItem ci,int index){
		Button bt = ci.btn;
		Image im = ci.wpIcon;
		bt.interactable = true;
		int id = index;
		bt.onClick.AddListener (delegate() {
			currentGetIndex = id;
			currentGetWpBT = bt;
			currentGetWpIcon = im;
			UM.loding.showLoding ();
			HttpUtil hu = new HttpUtil ();
			WWWForm wf = new WWWForm ();
			wf.AddField ("mesgId", JHCodeUtil.Encrypt(msgId,AppGlobal.MMKey));
			hu.resultHandler += getWphu_resultHandler;
			hu.post (AppGlobal.SERVER_IP + ServerAction.getMsgWp,wf);
		});
	}

	void getWphu_resultHandler (WWW www, JsonData jd)
	{
		UM.loding.closeLoding ();
		if (www.error != null) {
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		// Turns the claim off whatever the state. Setting item info to "0" means a later rebuild
		// through addSysMesg shows no icon or listener.
		currentGetWpBT.interactable = false;
		currentGetWpBT.onClick.RemoveAllListeners ();
		currentGetWpIcon.gameObject.SetActive (false);
		UM.messageRect.showMessage (jd ["msg"].ToString());
		hgm.sysMessages [currentGetIndex] [2] = "0";
		if (jd ["state"].ToString () == "1") {
			AppGlobal.UM.wuPinJLDig.showWuPin(jd["wpInfo"]);
		}
	}

	/// <summary>
	/// Draws one system bubble. Item info other than "0" shows the item icon and wires the claim
	/// button to mgId and index.
	/// </summary>
	public void addSysMesg(int index, string msg,string createTime, string wpInfo,string mgId){
		CharItem csa = Instantiate (firendSayItem);
		csa.transform.SetParent (contentParent, false);
		csa.timeTxt.text = createTime;

		csa.transform.SetAsFirstSibling ();
		csa.nickName.text = "系統消息";
		csa.content.text = msg;
		if (wpInfo != "0") {
			csa.wpIcon.gameObject.SetActive (true);
			string mesId = mgId;
			regeisterMsgClick (mesId, csa, index);
		}
		csa.head.overrideSprite = sysIcon;
		itemList.Add (csa.gameObject);
	}

	public void attackFirend(){
		// All checks run inside the confirm callback: not already in a PK, canFirendPk set, and
		// item "1010" owned, otherwise the exchange dialog opens.
		UM.dialogisOK.openDialog("你確定要攻擊該玩家？成功攻擊后，他將會損失慘重！","攻擊","饒了他!",()=>{
			if(PC.isPking){
				UM.messageRect.showMessage ("你正在戰斗中，無法攻擊好友");
				return;
			}
			if (!UserInfoJH.canFirendPk) {
				UM.messageRect.showMessage ("當前場景無法挑戰好友，請退出該場景再試！");
				return;
			}
			if (!JHDataTools.checkWuPin ("1010")) {
				UM.messageRect.showMessage ("PK對方需要【仇恨令】");
				UM.diamondExchangeUICtrl.openDialog("1010",null,null);
				return;
			}
			UM.loding.showLoding ();
			HttpUtil hu = new HttpUtil ();
			WWWForm wf = new WWWForm ();

			wf.AddField ("bid", JHCodeUtil.Encrypt (currentFid,AppGlobal.MMKey));
			hu.resultHandler += attackFriend_resultHandler;
			hu.post (AppGlobal.SERVER_IP + ServerAction.attackFriend, wf);
		},null);
	}

	void attackFriend_resultHandler (WWW www, JsonData jd)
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
		if (jd ["state"].ToString () != "1") {

			UM.messageRect.showMessage (jd ["msg"].ToString ());
			return;
		}
		// Hides this panel before starting the PK. Unlike friendPk, this sets currentMaoXianLv to
		// -1, gives no exp and removes the used item usWpId.
		gameObject.SetActive (false);
		string[] nickNames = new string[2]{ UM.nickName.text, currentNickName };
		PC.JL.gameObject.SetActive (true);
		UM.jinBi.text = jd ["usJinBi"].ToString ();
		PC.JL.jinbiTxt.text = "金幣+" + jd ["jinbi"].ToString ();
		PC.currentMaoXianLv = -1;
		PC.startPK (jd, nickNames,null, -1, 0, null);
		JHDataTools.removeUserWuPin (jd ["usWpId"].ToString ());
	}




	public PKControl PC;
	/// <summary>
	/// Requests a normal PK against currentFid, with the same in-PK and canFirendPk checks but no
	/// item cost.
	/// </summary>
	public void friendPk(){

		if(PC.isPking){
			UM.messageRect.showMessage ("你正在戰斗中，無法挑戰好友");
			return;
		}
		if (!UserInfoJH.canFirendPk) {
			UM.messageRect.showMessage ("當前場景無法挑戰好友，請退出該場景再試！");
			return;
		}
		UM.loding.showLoding ();
		HttpUtil hu = new HttpUtil ();
		WWWForm wf = new WWWForm ();

		wf.AddField ("bid", JHCodeUtil.Encrypt (currentFid,AppGlobal.MMKey));
		hu.resultHandler += goPK_resultHandler;
		hu.post (AppGlobal.SERVER_IP + ServerAction.friendPk, wf);
	}

	void goPK_resultHandler (WWW www, JsonData jd)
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
		if (jd ["state"].ToString () != "1") {

			UM.messageRect.showMessage (jd ["msg"].ToString ());
			return;
		}
		gameObject.SetActive (false);
		string[] nickNames = new string[2]{ UM.nickName.text, currentNickName };
		PC.JL.gameObject.SetActive (true);
		PC.updateMonExp (jd["newMos"]);
		UM.jinBi.text = jd ["usJinBi"].ToString ();
		PC.JL.expTxt.text = "經驗+" + jd ["exp"].ToString ();
		PC.JL.jinbiTxt.text = "金幣+" + jd ["jinbi"].ToString ();
		// Sets currentMaoXianLv to 1 and applies exp through updateMonExp before startPK.
		PC.currentMaoXianLv = 1;
		PC.startPK (jd, nickNames,null, -1, 0, null);
	}

	public SeeUserInfo SUI;
	public void canFiInfoClick() {
		SUI.showUsInfo(currentFid);
	}

	/// <summary>
	/// Returns the stored history for t_uid only if the friend is known and its file exists. An
	/// empty or unparsable file, or JsonType.None, gives an empty list.
	/// </summary>
	public List<JsonData> readContentWithUid(string t_uid){
		List<JsonData> res = new List<JsonData>();
		string fileDic = VersionUpdate.DataPath + AppGlobal.serverId + "/" + AppGlobal.USER_ID;
		if (UserInfoJH.friends.ContainsKey (t_uid)) {
			if (File.Exists (fileDic + "/" + t_uid)) {
				FriendInfo fi;
				if ((UserInfoJH.friends.TryGetValue (t_uid, out fi))) {
						
					string str = File.ReadAllText (fileDic + "/" + t_uid, Encoding.UTF8);


					if (!string.IsNullOrEmpty (str)) {
						LitJson.JsonData jsonData = JHJsonUtils.getJson (str);
                        if (jsonData == null)
                        {
                            return res;
                        }
                        if (jsonData.GetJsonType () == JsonType.None)
                        {
                            return res;
                        }
                        for (int i = 0; i < jsonData.Count; i ++){
							JsonData js = jsonData [i];
							// The stored head and name are replaced with current values: the
							// user's own messages get UM.HeadId&headIdColor, and others get the
							// friend's headId and nickName.
							if (js ["uid"].ToString () == AppGlobal.USER_ID) {
								js ["headGid"] = UM.HeadId + "&" + UM.headIdColor;
								js ["nickName"] = UM.nickName.text;
							} else {
								js ["headGid"] = fi.headId;
								js ["nickName"] = fi.nickName;
							}
							res.Add (js);
						}
					}
				}
			}
		}
		return res;
    }

    /// <summary>
    /// Writes at most the last 102 messages as a JSON array. For example, 110 messages gives maxs
    /// 8, so entries 8 to 109 are written.
    /// </summary>
    public void saveContentWithUid(string t_uid,List<JsonData> jsons){
		int maxs = Mathf.Max (jsons.Count - 102, 0);
		string fileDic = VersionUpdate.DataPath + AppGlobal.serverId + "/" + AppGlobal.USER_ID;
		string str = "[]";
		if (jsons.Count > 0) {
			
			try{
				str = "[";
				for(int i = maxs;i < jsons.Count; i ++){
					JsonData js = jsons [i];
					string str0 = js.ToJson ();
					str += str0;
					if (i != jsons.Count - 1) {
						str += ",";
					}
				}
				str += "]";
			}catch{
				str = "[]";
			}
		}
		if (!Directory.Exists (fileDic)) {
			Directory.CreateDirectory (fileDic);
		}
		// Creates the directory and an empty file first. The StreamWriter with append false then
		// overwrites the whole file.
		if (!File.Exists (fileDic + "/" + t_uid)) {
			FileStream fs = new FileStream (fileDic + "/" + t_uid, FileMode.CreateNew);
			fs.Close ();
		}
		StreamWriter sw = new StreamWriter (fileDic + "/" + t_uid, false);
		sw.Write (str);
		sw.Flush ();
		sw.Close ();
    }
}
