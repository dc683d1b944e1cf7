/*
 * Drives a Unity screen for joining and playing shared rooms: it lists rooms from the server,
 * creates or joins one, shows the room's numbered slots with the monsters placed in them, and
 * polls the room every four seconds while the player is inside. Each server call posts a WWWForm
 * through HttpUtil, with fields encrypted by JHCodeUtil and AppGlobal.MMKey, and a matching result
 * handler updates the UI. State shared across handlers includes the static currentRoomId, the
 * owner nickname, the chosen slot and creature, and the isRelod flag that keeps the poll loop
 * alive. Entering a room sets isRelod and calls reLoad once; showBtn or a successful exit stops
 * the loop. When a poll returns state "3", gotoLoadPk plays the battle through PKControl and then
 * restarts polling.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class TongLing : MonoBehaviour {

	private UIUtilManager UM;
	public GameObject roomGm;
	private Transform tempChatParent;
	/// <summary>
	/// "0" means not in a room. It is set on create or join, reset on a successful exit, and sent
	/// with every in-room request. Being static, it is shared by all instances.
	/// </summary>
	public static string currentRoomId = "0";
	
	/// <summary>
	/// Indexed by the server's 1-based difficulty value minus one, so values 1 to 3 map to these
	/// three labels; any other value throws an index error wherever it is used.
	/// </summary>
	private string[] nandus= {"普通","困難","噩夢"};
	/// <summary>
	/// The chat panel is moved under roomGm while inside a room and returned to tempChatParent on
	/// exit.
	/// </summary>
	private GameObject charsGm;
	public AudioClip tongtianAudio;
	public GameObject bgClose;
	public Button seletRoomTtem;
	public Transform seleltRoomParent;
	private string tempFid;
	public Text roomTitle;
	/// <summary>
	/// 1-based slot index set by battle(). It is used as child index currentP-1 and sent as "p" by
	/// battleEnter and TRen.
	/// </summary>
	private int currentP;
	public GameObject battleOrTR;
	public GameObject tRBtn;
	private string fangZhuNickName;
	/// <summary>
	/// "-1" is the sentinel for "no creature chosen"; battleEnter refuses to post while it holds.
	/// </summary>
	string currentUserMid="-1";
    public void showFriends() {

        GameObject.Find("Window").transform.Find("firents").gameObject.SetActive(true);
    }
	/// <summary>
	/// Caches the UI manager and PKControl, then gives every slot model an endless
	/// squash-and-restore tween. Each slot gets its own random half-duration of 0.8 to 1.1 seconds,
	/// so the slots do not pulse in step.
	/// </summary>
	void Awake ()
	{
		UM = AppGlobal.UM;
        PC = AppGlobal.UM.PC;
		charsGm = GameObject.Find("Window/NamalTools/chatBtn/chats");
		tempChatParent = charsGm.transform.parent;
        UserInfoJH.canFirendPk = false;

        for (int i = 0; i < selectRoomParent.childCount; i++) {
			Transform gm = selectRoomParent.GetChild(i).Find("model").transform;
			Sequence mySequence = DOTween.Sequence();
			float f = UnityEngine.Random.Range(0.8f,1.1f);
			mySequence.Append(gm.DOScale(new Vector3(1,0.98f,1),f));
			mySequence.Append(gm.DOScale(new Vector3(1,1,1),f));
			mySequence.SetLoops(-1);
		}

	}
	
	/// <summary>
	/// The result arrives in createTLRoom_resultHandler, which enters the room on success.
	/// </summary>
	public void createTl(int nandu){
		UM.loding.showLoding();
		HttpUtil http = new HttpUtil();
		WWWForm form = new WWWForm();
		form.AddField("nandu", JHCodeUtil.Encrypt(nandu.ToString(), AppGlobal.MMKey));
		http.resultHandler += createTLRoom_resultHandler;
		http.post(AppGlobal.SERVER_IP + ServerAction.createTLRoom, form);
	}
	
	/// <summary>
	/// Any state other than "1" only shows the server message. On success it fills the header,
	/// draws the slots, records the room id, shows the room and starts polling by setting isRelod
	/// before the first reLoad call.
	/// </summary>
	private void createTLRoom_resultHandler (WWW www, JsonData jd)
	{
		UM.loding.closeLoding();
		if (www.error != null) {
			UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");
			return;
		} else if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		if(jd["state"].ToString()!="1"){
			UM.messageRect.showMessage(jd["msg"].ToString());
			return;
		}
		fangZhuNickName = JHJsonUtils.optionString(jd,"nickName");
		roomOwner.text = fangZhuNickName;
		// A negative reward count is shown as 0.
		int count = JHJsonUtils.optionInt(jd,"jlCount");
		if(count<=0){
			count=0;
		}
		leftCountTxt.text = "剩余獎勵次數:"+count;
		// For example lv 2 and nandu 3 gives a title for level 2 using the third difficulty label.
		roomTitle.text = "當前第"+jd["lv"]+"關("+nandus[int.Parse(jd["nandu"].ToString())-1]+")";
		JsonData mons = jd["monArrs"];
		initMons(mons);
		currentRoomId = jd["roomId"].ToString();

		baoxiang.gameObject.SetActive(false);
		baoxiang.transform.Find("border").gameObject.SetActive(false);
		roomGm.SetActive(true);
		charsGm.transform.SetParent(roomGm.transform);
		isRelod = true;
		AppGlobal.duiWuType="通靈";
		reLoad();
	}
	
	/// <summary>
	/// Every time the screen is shown, the room list is fetched again.
	/// </summary>
	void OnEnable() {
		AppGlobal.UM.playBackMusic(tongtianAudio,1);
		selectRoom();
	}
	/// <summary>
	/// Restores the friend-PK flag that Awake cleared and plays the default music at half volume.
	/// </summary>
	void OnDisable() {
        UserInfoJH.canFirendPk = true;
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_Default,0.5f);
		closeSelectRoom();
	}
	
	public void closeRoomClick(){
		// Only the confirm button leads to closeRoom; cancel passes no callback.
		AppGlobal.UM.dialogisOK.openDialog("確定退出房間？","確定","取消",delegate {	
			closeRoom();
		},null);
	}
	public void closeRoom(){
		AppGlobal.UM.loding.showLoding();
		HttpUtil http = new HttpUtil();
		WWWForm form = new WWWForm();
		http.resultHandler += exitTLRoom_resultHandler;
		http.post(AppGlobal.SERVER_IP + ServerAction.exitTLRoom, form);
	}
	
	/// <summary>
	/// The server message is always shown. Only state "1" leaves the room: it resets the id to "0",
	/// hides the room, returns the chat panel, stops polling with both the flag and CancelInvoke,
	/// and hides the overlay.
	/// </summary>
	private void exitTLRoom_resultHandler (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");
			return;
		} else if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
		if(jd["state"].ToString()=="1"){
			selectRoom();
			currentRoomId="0";
			roomGm.SetActive(false);
			charsGm.transform.SetParent(tempChatParent);
			isRelod = false;
			bgClose.SetActive(false);
			AppGlobal.duiWuType=string.Empty;
			isRelod = false;
			CancelInvoke("reLoad");
			closeBtn();
		}
	}

    public void closeTongLing() {
        AppGlobal.UM.destroyGm(gameObject);
    }
	
	
	/// <summary>
	/// Clears the old items first so a refresh does not duplicate entries.
	/// </summary>
	public void selectRoom(){
		closeSelectRoom();
		AppGlobal.UM.loding.showLoding();
		HttpUtil http = new HttpUtil();
		WWWForm form = new WWWForm();
		http.resultHandler += selectTLRoom_resultHandler;
		http.post(AppGlobal.SERVER_IP + ServerAction.selectTLRoom, form);
	}
	
	private void selectTLRoom_resultHandler (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null) {
			UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");
			return;
		} else if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		
		if(jd["state"].ToString()=="1"){
			JsonData arr = jd["data"];
			for (int i = 0; i < arr.Count; i++) {
				// The second argument is true for odd indices (1, 3, 5…).
				createSelectRoomItem(arr[i],i>0 && (i+1)%2 ==0?true:false);
			}
		}
	}
	
	/// <summary>
	/// Destroy takes effect at the end of the frame, so childCount does not shrink during the loop
	/// and every child is reached.
	/// </summary>
	public void closeSelectRoom(){
		for (int i = 0; i < seleltRoomParent.childCount; i++) {
			Destroy(seleltRoomParent.GetChild(i).gameObject);
		}
	}
	
	/// <summary>
	/// The handler does not receive the id back, so it is kept in tempFid and copied to
	/// currentRoomId only after a successful join.
	/// </summary>
	public void inRooming(string fid){
		tempFid = fid;
		AppGlobal.UM.loding.showLoding();
		HttpUtil http = new HttpUtil();
		WWWForm form = new WWWForm();
		http.resultHandler += inTLRoom_resultHandler;
		form.AddField("roomId", JHCodeUtil.Encrypt(fid, AppGlobal.MMKey));
		http.post(AppGlobal.SERVER_IP + ServerAction.inTLRoom, form);
	}
	
	private void inTLRoom_resultHandler (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");
			return;
		} else if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		
		// State "2" rebuilds the room list from "data" and stays outside the room.
		if(jd["state"].ToString()=="2"){
			for (int i = 0; i < seleltRoomParent.childCount; i++) {
				Destroy(seleltRoomParent.GetChild(i).gameObject);
			}
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			JsonData arr = jd["data"];
			for (int i = 0; i < arr.Count; i++) {
				createSelectRoomItem(arr[i],i>0 && (i+1)%2==0?true:false);
			}
			return;
		}else if(jd["state"].ToString()!="1"){
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			return;
		}
		fangZhuNickName = JHJsonUtils.optionString(jd,"nickName");
		roomOwner.text = fangZhuNickName;
		int count = JHJsonUtils.optionInt(jd,"jlCount");
		if(count<=0){
			count=0;
		}
		leftCountTxt.text = "剩余獎勵次數:"+count;
		// currentRoomId must be set before reLoad below, which sends it.
		currentRoomId = tempFid;
		roomTitle.text = "當前第"+jd["lv"]+"關("+nandus[int.Parse(jd["nandu"].ToString())-1]+")";
		JsonData mons = jd["monArrs"];
		initMons(mons);
		AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
		closeSelectRoom();
		baoxiang.gameObject.SetActive(false);
		roomGm.SetActive(true);
		charsGm.transform.SetParent(roomGm.transform);
		AppGlobal.duiWuType="通靈";
		isRelod = true;
		reLoad();
	}
	
	/// <summary>
	/// Passing false to SetParent keeps the template's layout values under the list. The id is
	/// copied into a local variable so each button's listener joins its own room.
	/// </summary>
	private void createSelectRoomItem(JsonData data,bool color2){
		Button fangItem = Instantiate(seletRoomTtem);
		fangItem.transform.SetParent(seleltRoomParent,false);
		int num = int.Parse(data["nandu"].ToString())-1;
		fangItem.transform.Find("name").GetComponent<Text>().text = data["tgName"].ToString();
		fangItem.transform.Find("nandu").GetComponent<Text>().text = nandus[num];
		// Shows the occupancy against a fixed total of 5.
		fangItem.transform.Find("coutn").GetComponent<Text>().text = data["ct"].ToString()+"/5";
		string id = data["id"].ToString();
		fangItem.onClick.AddListener(delegate {
			inRooming(id);
		});
	}
	
	/// <summary>
	/// p is 1-based. The kick button appears only when the local nickname matches the owner's and
	/// the slot's icon is not the default sprite. initMons resets empty slots to that sprite, which
	/// is why the check detects occupancy.
	/// </summary>
	public void battle(int p){
		currentUserMid="-1";
		currentP = p;
		battleOrTR.SetActive(true);
		tRBtn.SetActive(false);
		Transform gm = selectRoomParent.GetChild(currentP-1)	;
		Image icon = gm.Find("model").GetComponent<Image>();
		if(AppGlobal.UM.nickName.text==fangZhuNickName && icon.overrideSprite!=AppGlobal.UM.defaultSkIcon){
			tRBtn.SetActive(true);
		}
		
	}
	/// <summary>
	/// Kept so battle_resultHandler can call noClick on the picker opened here.
	/// </summary>
	CoMonSelectUI comSelectUI;
	public void showChoose(){
		currentUserMid="-1";
		comSelectUI = Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
		comSelectUI.transform.SetParent(transform,false);
		// battleEnter receives the chosen id; closeSelectMons runs when the picker closes without
		// a choice.
		comSelectUI.showComSelectUI(battleEnter,closeSelectMons,"選擇生物","-1");
	}

	public void battleEnter(string id){
		currentUserMid = id;
		if(currentUserMid == "-1"){
			UM.messageRect.showMessage("您還未選擇出戰生物！");	
			return;
		}
		AppGlobal.UM.loding.showLoding();
		HttpUtil http = new HttpUtil();
		WWWForm form = new WWWForm();
		http.resultHandler += battle_resultHandler;
		form.AddField("p", JHCodeUtil.Encrypt(currentP.ToString(), AppGlobal.MMKey));
		form.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
		form.AddField("mid", JHCodeUtil.Encrypt(currentUserMid, AppGlobal.MMKey));
		http.post(AppGlobal.SERVER_IP + ServerAction.tlBattle, form);
	}

	/// <summary>
	/// The message is shown and the picker released before the state is checked; state "0" leaves
	/// the slots unchanged.
	/// </summary>
	private void battle_resultHandler (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");
			return;
		} else if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
		comSelectUI.noClick();
		if(jd["state"].ToString()=="0"){
			return;
		}
		JsonData monArrs = jd["monArrs"];
		initMons(monArrs);

	}

	/// <summary>
	/// Works in two passes. First every slot is reset to empty, then only the slots listed in
	/// monArrs are filled, so a slot missing from the array shows as empty. pkPostion is 1-based:
	/// position 1 fills child 0.
	/// </summary>
	private void initMons(JsonData monArrs){
		for (int i = 0; i < selectRoomParent.childCount; i++) {
			selectRoomParent.GetChild(i).Find("name").GetComponent<Text>().text="空缺";	
			selectRoomParent.GetChild(i).Find("title").gameObject.SetActive(true);
			selectRoomParent.GetChild(i).Find("des").gameObject.SetActive(false);
			selectRoomParent.GetChild(i).Find("ready").gameObject.SetActive(false);
			selectRoomParent.GetChild(i).Find("model").GetComponent<Image>().overrideSprite = UM.defaultSkIcon;
		}
		for (int i = 0; i < monArrs.Count; i++) {
			int pos = int.Parse(monArrs[i]["pkPostion"].ToString());
			Transform gm = selectRoomParent.GetChild(pos-1);
			gm.transform.Find("title").gameObject.SetActive(false);
			gm.transform.Find("des").gameObject.SetActive(true);
			Image icon = gm.Find("model").GetComponent<Image>();
			icon.overrideSprite = JhUtils.getMonseterModel(monArrs[i]["sourceMid"].ToString());
			// SetNativeSize resets the size, so the 0.7 scale below must come after it. For
			// example 200x300 becomes 140x210.
			icon.SetNativeSize();
			int isReady = int.Parse(monArrs[i]["isReady"].ToString());
			// Any nonzero isReady shows the ready marker. The local player's own text checks for
			// exactly 1.
			if(isReady != 0){
				gm.Find("ready").gameObject.SetActive(true);
			}
			string userId = monArrs[i]["uid"].ToString();
			if(userId == AppGlobal.USER_ID){
				if(isReady==1){
					readyText.text ="已準備";
				}else{
					readyText.text ="請準備";
				}
			}
			icon.rectTransform.sizeDelta = new Vector2(icon.rectTransform.sizeDelta.x*0.7f, icon.rectTransform.sizeDelta.y*0.7f);
			if(monArrs[i]["isBY"].ToString() == "1"){
				JhDataInfo.setByColor(monArrs[i]["byColor"].ToString(),icon);
			}else{
				// Slots are reused, so the material is cleared to drop a colour left by a previous
				// occupant.
				icon.material = null;
			}
			gm.transform.Find("name").GetComponent<Text>().text="["+monArrs[i]["lv"]+"]"+monArrs[i]["nickName"];
		}
	}
	public Sprite defaultBaoxiangIcon;
	public void closeSelectMons(){
		currentUserMid="-1";
	}
	
	/// <summary>
	/// A single poll with no loading indicator. The result handler schedules the next one.
	/// </summary>
	public void reLoad(){
		HttpUtil http = new HttpUtil();
		WWWForm form = new WWWForm();
		http.resultHandler += tlReLoad_resultHandler;
		form.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
		http.post(AppGlobal.SERVER_IP + ServerAction.tlReLoad, form);
	}
	
	/// <summary>
	/// The next poll is scheduled before the response is checked, so network errors do not end the
	/// loop. Once isRelod is false, the response is discarded and no further poll is scheduled.
	/// Hiding bgClose first also clears any overlay left by showMsg.
	/// </summary>
	private void tlReLoad_resultHandler (WWW www, JsonData jd)
	{
		bgClose.gameObject.SetActive(false);
		if(isRelod){
			Invoke("reLoad",4);
		}else{
			return;
		}
		if (www.error != null) {
			UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");
			return;
		} else if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		
		// State "0" shows an overlay whose click calls closeRoom; showBtn also stops polling.
		if(jd["state"].ToString()=="0"){
			showBtn(jd["msg"].ToString(),closeRoom);			
			return;
		}

		// Compares against the owner from the previous response before it is overwritten below.
		if(fangZhuNickName != JHJsonUtils.optionString(jd,"nickName")){
			AppGlobal.UM.messageRect.showMessage("房主變更為"+JHJsonUtils.optionString(jd,"nickName"));
		}

		// Slot bonus labels are refreshed for every state except "0".
		refreshZfUI(jd);

		if(jd["state"].ToString()=="1" || jd["state"].ToString()=="2"){
			fangZhuNickName = JHJsonUtils.optionString(jd,"nickName");
			roomOwner.text = fangZhuNickName;
			int count = JHJsonUtils.optionInt(jd,"jlCount");
			if(count<=0){
				count=0;
			}
			leftCountTxt.text = "剩余獎勵次數:"+count;
			JsonData mons = jd["monArrs"];
			initMons(mons);
			return;
		}else if(jd["state"].ToString()=="3"){
			fangZhuNickName = JHJsonUtils.optionString(jd,"nickName");
			roomOwner.text = fangZhuNickName;
			JsonData mons = jd["monArrs"];
			initMons(mons);
			// The coroutine runs up to its first yield right away. Its showBtn call cancels the
			// poll just scheduled, so polling pauses until the battle callback restarts it.
			StartCoroutine(gotoLoadPk(jd));
			return;
		}
		
	}

	/// <summary>
	/// Acts on the slot last chosen in battle(). Its handler redraws the slots without checking
	/// state.
	/// </summary>
	public void TRen(){
		AppGlobal.UM.loding.showLoding();
		HttpUtil http = new HttpUtil();
		WWWForm form = new WWWForm();
		form.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
		form.AddField("p", JHCodeUtil.Encrypt(currentP.ToString(), AppGlobal.MMKey));
		http.resultHandler += TLRoom_resultHandler;
		http.post(AppGlobal.SERVER_IP + ServerAction.tlTRRoom, form);
	}
	private void TLRoom_resultHandler (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");
			return;
		} else if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
		JsonData monArrs = jd["monArrs"];
		initMons(monArrs);
	}

	public void ready(){
		AppGlobal.UM.loding.showLoding();
		HttpUtil http = new HttpUtil();
		WWWForm form = new WWWForm();
			http.resultHandler += ready_resultHandler;
		form.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
		http.post(AppGlobal.SERVER_IP + ServerAction.tlReady, form);
	}

	/// <summary>
	/// Both state "1" and state "2" redraw the slots; other states only show the message.
	/// </summary>
	private void ready_resultHandler(WWW www, JsonData jd){
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");
			return;
		} else if (jd == null) {
			Debug.Log ("json空的");
			return;

		}
		AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
		if(jd["state"].ToString() == "1"){
			JsonData monArrs = jd["monArrs"];
			initMons(monArrs);
		}
		else if(jd["state"].ToString() == "2"){
			JsonData monArrs = jd["monArrs"];
			initMons(monArrs);
		}
	}
	private PKControl PC;
	public Image baoxiang;
	public Text readyText;
	public Text leftCountTxt;
	public Text roomOwner;

    /// <summary>
    /// Shows an overlay with no click action for one second, then reads the battle result and hands
    /// it to PKControl. The win panel is filled right after startPK returns, using the entry in
    /// result keyed by the local user id. If the result has no item data, the item slot is hidden.
    /// </summary>
    private IEnumerator gotoLoadPk(JsonData jd){
		showBtn("開始戰斗!",null);
		yield return new WaitForSeconds(1);
		closeBtn();
		AppGlobal.UM.PC.currentMaoXianLv = -2;
		string sl = jd["result"]["shengli"].ToString();
		int lv = int.Parse(jd["result"]["lv"].ToString());
		string[] names = new string[]{"【通靈挑戰者】","通靈神殿-"+jd["result"]["showlv"]};
		PC.currentMaoXianLv = -2;
		string nandu = nandus[int.Parse(jd["result"]["nandu"].ToString())-1];
        // The callback updates the reward count from pkCount, clamped at 0, restarts polling, and
        // then updates the title and chest through waitShowInfo.
        PC.startPK(jd["result"],names,()=>{
			int count = JHJsonUtils.optionInt(jd,"pkCount");
			if(count<=0){
				count=0;
			}
			leftCountTxt.text = "剩余獎勵次數:"+count;
			isRelod = true;
			reLoad();
			waitShowInfo(lv,nandu,sl,jd["result"][AppGlobal.USER_ID]["isJiangLi"].ToString());
		});
        if(sl=="1"){
            PC.JL.gameObject.SetActive(true);
            AppGlobal.UM.PC.JL.expTxt.text = "名望+"+jd["result"][AppGlobal.USER_ID]["adMw"];
            AppGlobal.UM.mingWang = jd["result"][AppGlobal.USER_ID]["mingWang"].ToString();
            AppGlobal.UM.PC.JL.jinbiTxt.text = "金幣+"+jd["result"][AppGlobal.USER_ID]["jbJiangLi"];
            AppGlobal.UM.jinBi.text = jd["result"][AppGlobal.USER_ID]["usJinBi"].ToString();
            JsonData wupin = jd["result"][AppGlobal.USER_ID]["wpData"];
            if(wupin==null){
                AppGlobal.UM.PC.JL.wpImg.transform.parent.gameObject.SetActive(false);
            }else if(wupin!=null){
                JHDataTools.addUserWuPin(wupin);
                AppGlobal.UM.PC.JL.setWp(wupin["wupinId"].ToString(),wupin["name"].ToString(),wupin["wpCount"].ToString());
            }
        }else{
            AppGlobal.UM.PC.JL.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// On state "1" the message is shown on the overlay through showMsg. Polling keeps running, so
	/// the next poll response hides that overlay again.
	/// </summary>
	public void gotlPk(){
		UM.loding.showLoding();
		HttpUtil http = new HttpUtil();
		WWWForm form = new WWWForm();
		form.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
		http.resultHandler += tlPk_resultHandler;
		http.post(AppGlobal.SERVER_IP + ServerAction.tlPk, form);
	}

	private void tlPk_resultHandler (WWW www, JsonData jd)
	{
		UM.loding.closeLoding();
		if (www.error != null) {
			UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");
			return;
		} else if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
		if(jd["state"].ToString()=="1"){
			showMsg(jd["msg"].ToString());
			return;
		}
	}

	/// <summary>
	/// Without a reward, the title's level is capped at 3 (lv 4 shows 3) and no chest is offered.
	/// With a reward, lv above 3 shows the final chest. A win also resets the chest to its default
	/// icon and opens the chest dialog.
	/// </summary>
	private void waitShowInfo(int lv,string nandu,string shengli,string isJiangLi){
		if(isJiangLi!="1"){
			if(lv>3){
				lv = 3;
			}
			roomTitle.text = "當前第"+lv+"關("+nandu+")";
			UM.messageRect.showMessage("您今天獎勵次數已滿，無法再獲得物品獎勵！");
			return;
		}
		if(lv>3){
			baoxiang.gameObject.SetActive(true);
			roomTitle.text = "您已經通關，領取終極寶箱后會自動退出副本！";
		}else{
			roomTitle.text = "當前第"+lv+"關("+nandu+")";
		}
		if(shengli=="1"){
			baoxiang.transform.Find("border").gameObject.SetActive(false);
			baoxiang.overrideSprite = defaultBaoxiangIcon;
			UM.baoXiang.showBaoXiang();
		}
	}

    /// <summary>
    /// Posts an empty form.
    /// </summary>
    public void openBaoXiang(){
		UM.playAudio(UM.baoXiang.kaisuoAudio);
		UM.loding.showLoding();
		HttpUtil http = new HttpUtil();
		WWWForm form = new WWWForm();
		http.resultHandler += openBaoXiang_resultHandler;
		http.post(AppGlobal.SERVER_IP + ServerAction.openZhongJiBaoXiang, form);
	}
    private void openBaoXiang_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        else if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // On success the overlay's click calls closeRoom, so the next tap leaves the room. The
        // chest then shows the won item's icon and the item is added to the user's items.
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        JsonData wupinData = jd["wpData"];
        showBtn("你已領取終極寶箱,點擊任意地方,離開房間!", closeRoom);
        baoxiang.transform.Find("border").gameObject.SetActive(true);
        baoxiang.overrideSprite = JhUtils.getWuPiIcon(wupinData["wupinId"].ToString());
        UM.messageRect.showMessage("你打開終極寶箱獲得:" + wupinData["name"].ToString());
        JHDataTools.addUserWuPin(wupinData);
    }

	/// <summary>
	/// RemoveAllListeners keeps repeated calls from stacking handlers, and a null ev leaves the
	/// overlay unclickable. Every call also stops polling, so a poll response already on its way
	/// will not schedule another.
	/// </summary>
	private void showBtn(string msg,UnityAction ev){
		bgClose.gameObject.SetActive(true);
		bgClose.transform.GetComponentInChildren<Text>().text = msg;
		Button click = bgClose.GetComponent<Button>();
		click.onClick.RemoveAllListeners();
		if(ev!=null){
			click.onClick.AddListener(ev);
		}
		CancelInvoke("reLoad");
		isRelod = false;
	}
	/// <summary>
	/// Only hides and clears the overlay; it does not restart polling.
	/// </summary>
	private void closeBtn(){
		bgClose.gameObject.SetActive(false);
		bgClose.transform.GetComponentInChildren<Text>().text = string.Empty;
		Button click = bgClose.GetComponent<Button>();
		click.onClick.RemoveAllListeners();
	}

	/// <summary>
	/// Same overlay as showBtn, but with no click action and without stopping polling.
	/// </summary>
	private void showMsg(string msg){
		bgClose.gameObject.SetActive(true);
		bgClose.transform.GetComponentInChildren<Text>().text = msg;
		Button click = bgClose.GetComponent<Button>();
		click.onClick.RemoveAllListeners();
	}
	/// <summary>
	/// Gate for the four-second poll loop, read in tlReLoad_resultHandler.
	/// </summary>
	bool isRelod = false;

	public void openComZfUI(){
		ComZfChoose zfUI = Instantiate(Resources.Load<ComZfChoose>("dialog/zhenfaChoose"));
		zfUI.transform.SetParent(transform,false);
		// Opens the picker in "tl" mode for the current room; refreshZfUI receives its result.
		zfUI.openZfComUI("tl",currentRoomId,refreshZfUI);
	}

	/// <summary>
	/// Only the first zfInfo entry is used; with none, every slot shows no bonus. Slot i reads key
	/// "p" + (i+1). A value of "-1" means no bonus; otherwise it has the form "code|factor". The
	/// factor is parsed with the invariant culture, multiplied by 100 and truncated: "X|0.25" gives
	/// +25, and "X|-0.5" gives -50. Mathf.Abs keeps a negative value from showing as "+-50".
	/// </summary>
	void refreshZfUI(JsonData jd) {
		JsonData arr = jd["zfInfo"];
		zfText.text = "普通陣";
		if(arr.Count>0){
			zfText.text = JHJsonUtils.optionString(arr[0],"zName");
		}
		for (int i = 0; i < selectRoomParent.childCount; i++) {
			if(arr.Count>0){
				string zf = JHJsonUtils.optionString(arr[0],"p"+(i+1));
				if(zf.Equals("-1")){
					selectRoomParent.GetChild(i).Find("title").GetComponent<Text>().text = "<size=40>"+(i+1) +"</size>\n<size=24>(無加成)</size>";
					selectRoomParent.GetChild(i).Find("des").GetComponent<Text>().text = "(無加成)";
				}else{
					string zfCode = zf.Split('|')[0];
					int value = (int)(float.Parse(zf.Split('|')[1], System.Globalization.CultureInfo.InvariantCulture)*100);
					string vstr = "+"+value;
					if(value<0){
						vstr = "-"+Mathf.Abs(value);
					}
					selectRoomParent.GetChild(i).Find("title").GetComponent<Text>().text = "<size=40>"+(i+1) +"</size>\n<size=24>("+UserInfoJH.allSkillCanshu[zfCode]+vstr+"%)</size>";
					selectRoomParent.GetChild(i).Find("des").GetComponent<Text>().text = "("+UserInfoJH.allSkillCanshu[zfCode]+vstr+"%)";
				}
			}else{
				selectRoomParent.GetChild(i).Find("title").GetComponent<Text>().text = "<size=40>"+(i+1) +"</size>\n<size=24>(無加成)</size>";
				selectRoomParent.GetChild(i).Find("des").GetComponent<Text>().text = "(無加成)";
			}
		}
	}
	public Transform selectRoomParent;
	public Text zfText;
}
