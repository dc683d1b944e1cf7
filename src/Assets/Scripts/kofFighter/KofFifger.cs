/*
 * Runs a three-slot lineup screen for a server-side team battle. When the screen is enabled it
 * loads the saved lineup from the server. The player fills empty slots through a creature picker,
 * and each pick is posted to the server. Starting a match posts a request and then polls the
 * server every two seconds; the state in each reply drives a countdown, the handoff of the fight
 * payload to the shared PK controller, or the closing of the versus panel. kofFighers, currentP
 * and currentUserMid are shared by the pick, submit and display steps.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using DG.Tweening;
public class KofFifger : MonoBehaviour {
	
	public GameObject pingBiBtn;
	
	private Transform parent;
	private Transform leftPanel;
	private Transform rightPanel;
	
	private Transform leftCurrent;
	private Transform rightCurrent;
	
	private Text remainingNumber;	
	private Text pingBiBtnText;	//中间屏蔽按钮上的倒计时文字
	
	/// <summary>
	/// Keys are slot numbers 1 to 3 and values are creature ids. Entries are added from server
	/// arrays (array index plus one) or after a successful submit, and this class never removes
	/// one.
	/// </summary>
	public Dictionary<int,string> kofFighers=new Dictionary<int, string>();//报名上阵的玩家
	/// <summary>
	/// -1 means no slot has been chosen yet. enterSelect rejects any value outside 1 to 3.
	/// </summary>
	private int currentP=-1;//当前的位置
	private string currentUserMid="-1";
	
	public Transform RoomContent;//对战左侧所需内容.
	private CoMonSelectUI comSelectUI;//选择生物
	
	public GameObject showUI;
	
	public List<Image> leftImgs;
	public List<Image> rightImgs;
	
	/// <summary>
	/// Maps opponent slot 1 to 3 to the creature id used for its icon. updateRightData rebuilds it
	/// on every call.
	/// </summary>
	private Dictionary<int,string> fightImgDatas=new Dictionary<int, string>();
	
	/// <summary>
	/// While this is true, each poll reply schedules the next poll two seconds later. cancelReload
	/// clears it.
	/// </summary>
	private bool isRelod=false;//是否定时刷新.
	
	void Awake(){
	
		leftPanel=showUI.transform.Find("LeftPanel");
		rightPanel=showUI.transform.Find("RightPanel");
		
		leftCurrent=leftPanel.Find("LeftCurrent");
		rightCurrent=rightPanel.Find("RightCurrent");
		
		remainingNumber=transform.Find("firstLayer/fightBtn/RemainingNumber").GetComponent<Text> ();
		pingBiBtnText=pingBiBtn.transform.Find("Text").GetComponent<Text>();
		
		// Each model gets an endless yoyo Y-scale tween with a random duration between 0.6 and 1.2
		// seconds, so the models do not pulse in step.
		for(int i=0;i<RoomContent.childCount;i++){
			RectTransform recta= RoomContent.GetChild(i).Find("model").GetComponent<RectTransform>();
			
			float fl=Random.Range(0.6f,1.2f);
			recta.DOScaleY(0.98f, fl).SetEase(Ease.InOutSine).SetLoops(-1,LoopType.Yoyo);
		}
		
		// Kept so closeShowUI can return showUI here after closeVsInPk has moved it under the PK
		// controller.
		parent=showUI.transform.parent;
	}
	
	
	void OnEnable(){
		getKofInfo();
		AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_huodong,1f);
	}
	void getKofInfo(){//获取跨服所需信息
		AppGlobal.UM.loding.showLoding();
		HttpUtil ht=new HttpUtil();
		WWWForm form=new WWWForm();	
		ht.resultHandler+=getKofInfo_resultHandler;
		ht.post(AppGlobal.SERVER_IP+ServerAction.getKofInfo,form);
	}
	void getKofInfo_resultHandler(WWW www, JsonData jd){
		AppGlobal.UM.loding.closeLoding();
		if(www.error!=null){//连接失败后提示
			AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
			return;
		}
		if(jd==null){
			Debug.Log("json空的");
			return;
		}
		// State "0" shows the message and stops. State "2" shows the message but still loads the
		// lineup below.
		if(jd["state"].ToString()=="0"){
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			return;
		}
		
		if(jd["state"].ToString()=="2"){
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
		}
		
		// Array index i maps to slot i+1, and "0" marks an empty slot. For example, ["12","0","7"]
		// gives slot 1 = "12" and slot 3 = "7".
		JsonData userIdsss=jd["playerMonids"];
		if(userIdsss.Count>0){
			for(int i=0;i<userIdsss.Count;i++){
				string tMidss= userIdsss[i].ToString();
				if(!tMidss.Equals("0")){
					int p=i+1;
					kofFighers[p]=tMidss;
				}
			}
		}
		updateUIByPos();
	
		// Remaining attempts are 5 minus (failCount + jlCount). For example, failCount 2 and
		// jlCount 1 shows "剩余 2 次".
		remainingNumber.text="剩余 "+ (5-(JHJsonUtils.optionInt(jd,"failCount")+JHJsonUtils.optionInt(jd,"jlCount")))+" 次";		
	}
	public void modelClick(int index){
		// The slot is stored before the picker opens, because enterSelect reads currentP after the
		// picker and the confirm dialog close.
		currentUserMid="-1";currentP=index;
		showChoose();
	}
	public void showChoose(){
		currentUserMid="-1";
		// Every call creates a new picker instance. comSelectUI holds the latest one so
		// battle_resultHandler can call noClick on it.
		comSelectUI=Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo")) as CoMonSelectUI;
		comSelectUI.transform.SetParent(transform,false);
		
		comSelectUI.showComSelectUI(SelectMonOk,modelSelectClose,"選擇生物","-1");
		
	}
	public void modelSelectClose(){
		currentUserMid="-1";
	}
	public void SelectMonOk(string id){
		currentUserMid=id;
		// "-1" means the picker was confirmed without a creature chosen.
		if(currentUserMid=="-1"){
			AppGlobal.UM.messageRect.showMessage("您還未選擇出戰生物！");
			return;
		}		
		// enterSelect runs only if the player presses 確定 in this dialog. Cancel does nothing.
		AppGlobal.UM.dialogisOK.openDialog("上陣后今日內該位置不能更換生物，確定上陣該生物？","確定","取消",delegate(){
			enterSelect(id);
		},null);
	}
	public void enterSelect(string id){
		
		// Checks run in this order: slot range, slot already filled, creature already placed in
		// another slot, then the level requirement. Only if all pass is the request sent.
		if(currentP<=0 || currentP>3){
			AppGlobal.UM.messageRect.showMessage("位置異常！");
			return;		
		}
		if(kofFighers.ContainsKey(currentP)){
			AppGlobal.UM.messageRect.showMessage("上陣完畢后不能更換生物，每日零點重置陣容");
			return;					
		}	
		if(kofFighers.ContainsValue(currentUserMid)){
			AppGlobal.UM.messageRect.showMessage("該生物已經出戰!");
			return;			
		}		
		Monsters mm=UserInfoJH.userMonsters[currentUserMid];
		// Uses integer division. Level 5 gives 3, level 6 gives 3 and level 1 gives 1. The result
		// must not exceed the player's food-chain level, which is parsed from the UM.level text.
		int levelss=(mm.level+1)/2;//生物等级上同样需要相对应的食物等级
		if(levelss>int.Parse(AppGlobal.UM.level.text)){
			AppGlobal.UM.messageRect.showMessage("生物等級太高，你食物鏈無法駕馭，請先去提升自己，需要食物鏈等級："+levelss);
			return;
		}
		
		
		AppGlobal.UM.loding.showLoding();
		HttpUtil ht=new HttpUtil();
		WWWForm form=new WWWForm();	
		ht.resultHandler+=battle_resultHandler;
		// The slot and the creature id are both encrypted with AppGlobal.MMKey before posting.
		form.AddField("p",JHCodeUtil.Encrypt(currentP.ToString(),AppGlobal.MMKey));
		form.AddField("mid",JHCodeUtil.Encrypt(currentUserMid,AppGlobal.MMKey));
		ht.post(AppGlobal.SERVER_IP+ServerAction.kofBattle,form);
	}
	void battle_resultHandler(WWW www, JsonData jd){
		AppGlobal.UM.loding.closeLoding();
		
		if(www.error!=null){//连接失败后提示
			AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
			return;
		}
		if(jd==null){
			
			Debug.Log("json空的");
			return;
		}
		// The server message is shown for every state. Only a state other than "0" records the
		// slot locally.
		AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
		
		if(jd["state"].ToString()=="0"){
			return;			
		}
		// Uses currentP and currentUserMid as they are when the reply arrives, so they must stay
		// unchanged between request and reply.
		kofFighers[currentP]=currentUserMid;
		comSelectUI.noClick();
		
		updateUIByPos();
	}
	private void updateUIByPos(){
		// Every slot is first reset to "空缺" with the default icon and no shadow, so a slot without
		// a known creature stays blank.
		for(int i=0;i<RoomContent.childCount;i++){
			RoomContent.GetChild(i).Find("name").GetComponent<Text>().text="空缺";
			RoomContent.GetChild(i).Find("model").GetComponent<Image>().overrideSprite=AppGlobal.UM.defaultSkIcon;		
			RoomContent.GetChild(i).Find("Shadow").gameObject.SetActive(false);
		}
		for(int i=1;i<=3;i++){
			if(kofFighers.ContainsKey(i)){
				string tMid=string.Empty;
				kofFighers.TryGetValue(i,out tMid);
				// An id that is not in userMonsters leaves its slot in the reset state.
				if(UserInfoJH.userMonsters.ContainsKey(tMid)){
					
					Monsters mm=UserInfoJH.userMonsters[tMid];
					Transform parent=RoomContent.GetChild(i-1);
					
					parent.transform.Find("title").gameObject.SetActive(false);
					
					Image img=parent.Find("model").GetComponent<Image>();
					img.overrideSprite=JhUtils.getMonseterModel(mm.mid);
					img.SetNativeSize();
					img.rectTransform.sizeDelta=new Vector2(img.rectTransform.sizeDelta.x,img.rectTransform.sizeDelta.y);
					
					RectTransform sha=parent.Find("Shadow").GetComponent<RectTransform>();
					sha.gameObject.SetActive(true);
					// The shadow is 70% of the model's native width, with a fixed height of 35.
					sha.sizeDelta=new Vector2(img.rectTransform.sizeDelta.x*0.7f,35);
					
					// For isBY "1" a tint is applied through setByColor. Otherwise the material is
					// cleared so the slot does not keep the tint of its previous creature.
					if(mm.isBY=="1"){
						JhDataInfo.setByColor(mm.byColor,img);
					}else img.material=null;
					
					parent.transform.Find("name").GetComponent<Text>().text="["+ mm.level+"]"+mm.name;
					
					
					
				}
			}
		}
	}
	
	/// <summary>
	/// Destroys this screen and switches back to the default music at volume 0.5.
	/// </summary>
	public void tuiChu(){
		AppGlobal.UM.destroyGm(gameObject);
		AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_Default,0.5f);
	}
	
	public void ClickMatch(){//点击匹配按钮
		startMatch();
	}
	void startMatch(){
		// At least one filled slot is required before matching.
		if(kofFighers.Count<1){
			AppGlobal.UM.messageRect.showMessage("至少需要上陣1個生物才能開始匹配!");
			return ;
		}
		
		AppGlobal.UM.loding.showLoding();
		HttpUtil ht=new HttpUtil();
		WWWForm form=new WWWForm();	
		ht.resultHandler+=match_resultHandler;
		ht.post(AppGlobal.SERVER_IP+ServerAction.startKoftMatch,form);
	}
	
	void match_resultHandler(WWW www, JsonData jd){
		AppGlobal.UM.loding.closeLoding();
		if(www.error!=null){//连接失败后提示
			AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
			return;
		}
		if(jd==null){
			Debug.Log("json空的");
			return;
		}
		AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());//服务器提示数据.
		if(jd["state"].ToString()=="0"){
			return;
		}
		// Fills both sides of the versus panel, then starts polling.
		updateShowUI(jd);
		goReload();
		
	}
	void updateShowUI(JsonData jd){//更新界面
		JsonData userIds=jd["playerMonids"];
		if(userIds.Count>0){
			for(int i=0;i<userIds.Count;i++){
				string tMids= userIds[i].ToString();
				int p=i+1;
				if(tMids!="0"){
					kofFighers[p]=tMids;
				}
			}
		}
		for(int i=1;i<=3;i++){
			if(kofFighers.ContainsKey(i) && UserInfoJH.userMonsters.ContainsKey(kofFighers[i])){
				// Uses the small icon rather than the full model drawn by updateUIByPos. Slots
				// without a known creature get the default icon.
				leftImgs[i-1].overrideSprite=JhUtils.getMonseterIcon(UserInfoJH.userMonsters[kofFighers[i]].mid);
			}else{
				leftImgs[i-1].overrideSprite=AppGlobal.UM.defaultSkIcon;
			}
		}
		updateRightData(jd);
	}
	void updateRightData(JsonData jd){
		
		fightImgDatas.Clear();
		JsonData fightMids=jd["imgs"];
		JsonData fightMidsmIds= jd["monIds"];
		
		// For each opponent slot i, looks for the imgs entry whose id equals monIds[i] and stores
		// that entry's mid under slot i+1. An id of "0" never matches, so that slot keeps the
		// default icon.
		for(int i=0;i<fightMidsmIds.Count;i++){
			string mid=fightMidsmIds[i].ToString();
			
			for(int j=0;j<fightMids.Count;j++){
				string id=fightMids[j]["id"].ToString();
				string fmid=fightMids[j]["mid"].ToString();
				if(mid.Equals(id) && mid!="0"){
					fightImgDatas[i+1]=fmid;
					break;
				}
			}
		}
		for(int i=1;i<=3;i++){
			if(fightImgDatas.ContainsKey(i)){
				rightImgs[i-1].overrideSprite=JhUtils.getMonseterIcon(fightImgDatas[i].ToString());
			}else{
				rightImgs[i-1].overrideSprite=AppGlobal.UM.defaultSkIcon;
			}
		}
	}
	
	void startShowUI(JsonData jd){
		if(!showUI.activeSelf){
			showUI.SetActive(true);
			ShowMonList();
		}
		updateRightData(jd);
		
		int p1= JHJsonUtils.optionInt(jd["result"],"pos1");
		int p2= JHJsonUtils.optionInt(jd["result"],"pos2");
		
		// The markers move 147 units per step from their starting points, mirrored for each side.
		// For p1 = 0, 1 or 2 the left marker sits at x = 205, 58 or -89.
		leftCurrent.localPosition=new Vector3(205-147*p1,0,0);
		rightCurrent.localPosition=new Vector3(-205+147*p2,0,0);
		// Only the first two icons on each side are updated. An icon whose index is below p1 (or
		// p2 on the right) is greyed and shows its death mark.
		for(int i=0;i<2;i++){
			if(i<p1){
				leftImgs[i].color=new Color(0.5f,0.5f,0.5f);
				leftImgs[i].transform.Find("death").gameObject.SetActive(true);
			}else{
				leftImgs[i].color=new Color(1,1,1);
				leftImgs[i].transform.Find("death").gameObject.SetActive(false);
			}
		}
		for(int i=0;i<2;i++){
			if(i<p2){
				rightImgs[i].color=new Color(0.5f,0.5f,0.5f);
				rightImgs[i].transform.Find("death").gameObject.SetActive(true);
			}else{
				rightImgs[i].color=new Color(1,1,1);
				rightImgs[i].transform.Find("death").gameObject.SetActive(false);
			}
		}
	}
	void closeVsInPk(){
		// Moves the panel under the PK controller so it stays visible during the fight, keeping
		// its world position.
		showUI.transform.SetParent(AppGlobal.UM.PC.transform,true);
	}
	void closeShowUI(){
		CloseMonList();
		showUI.transform.SetParent(parent,true);
	}
	
	void goReload(){
		isRelod=true;
		// The first poll is sent at once. Later polls are scheduled from tlReLoad_resultHandler
		// while isRelod is true.
		reLoad();
		showPinBi(string.Empty);//显示屏蔽按钮.
	}
	void cancelReload(){
		isRelod=false;
		// Stops a pending scheduled poll. A request already in flight still returns, but it will
		// not schedule another because isRelod is now false.
		CancelInvoke("reLoad");
		closePinBi();
	}
	public void reLoad(){
		HttpUtil ht=new HttpUtil();
		WWWForm form=new WWWForm();	
		ht.resultHandler+=tlReLoad_resultHandler;
		ht.post(AppGlobal.SERVER_IP+ServerAction.kofReLoad,form);
	}
	//	显示等待界面
	void showPinBi(string s){
		if(!pingBiBtn.activeSelf){
			pingBiBtn.SetActive(true);
		}
		pingBiBtnText.text=s;
		// Each update makes the text pop from 1.6× back to normal size over 0.5 seconds.
		pingBiBtnText.rectTransform.localScale=new Vector3(1.6f,1.6f,1);
		pingBiBtnText.rectTransform.DOScale(Vector3.one,0.5f);
	}
	//	关闭等待界面显示
	void closePinBi(){
		pingBiBtn.GetComponentInChildren<Text>().text=string.Empty;
		if(pingBiBtn.activeSelf){
			pingBiBtn.SetActive(false);
		}
	}
	void tlReLoad_resultHandler(WWW www, JsonData jd){
		// The next poll is scheduled before the error checks, so a failed connection still polls
		// again.
		if(isRelod){
			Invoke("reLoad",2f);//开启定时任务下一次刷新
		}
		if(www.error!=null){//连接失败后提示
			AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
			return;
		}
		if(jd==null){
			Debug.Log("json空的");
			return;
		}
		// States: "0" stops polling, "1" starts a fight, "2" starts the last fight, "3" only shows
		// the message while polling continues, "4" ends the run, and "5" ends it with an item
		// reward.
		if(jd["state"].ToString()=="0"){
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			cancelReload();
			return;
		}
		// The side panels slide out for every state other than "0".
		CloseMonList();
		if(jd["state"].ToString()=="1"){//对战中
			StartCoroutine(gotoPk(jd,false));
		}
		if(jd["state"].ToString()=="2"){//最后一场战斗
			StartCoroutine(gotoPk(jd,true));
			remainingNumber.text="剩余 "+ (5-(JHJsonUtils.optionInt(jd,"failCount")+JHJsonUtils.optionInt(jd,"jlCount")))+" 次";

		}
		if(jd["state"].ToString()=="3"){
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			return;
		}
		if(jd["state"].ToString()=="4"){
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			closeShowUI();
			remainingNumber.text="剩余 "+ (5-(JHJsonUtils.optionInt(jd,"failCount")+JHJsonUtils.optionInt(jd,"jlCount")))+" 次";
			cancelReload();
		}
		if(jd["state"].ToString()=="5"){
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			JsonData wp=jd["result"]["wpData"];
			if(wp!=null){//获得物品 添加进去
				AppGlobal.UM.wuPinJLDig.showWuPin(wp);
			}
			closeShowUI();
			remainingNumber.text="剩余 "+ (5-(JHJsonUtils.optionInt(jd,"failCount")+JHJsonUtils.optionInt(jd,"jlCount")))+" 次";
			cancelReload();
		}
		
	}
	
	void ShowMonList(){
		leftPanel.localPosition=new Vector3(-979,230,0);
		leftPanel.DOLocalMoveX(-400,0.5f).SetEase(Ease.OutBack);
		rightPanel.localPosition=new Vector3(978,230,0);
		rightPanel.DOLocalMoveX(400,0.5f).SetEase(Ease.OutBack);
	}
	
	void CloseMonList(){
		leftPanel.DOLocalMoveX(-979,0.5f).SetEase(Ease.InSine);
		rightPanel.DOLocalMoveX(978,0.5f).SetEase(Ease.InSine);
	}
	IEnumerator gotoPk(JsonData jd,bool last){//last.最后一场.
		// If a previous fight is still showing, it is closed and its result dialog hidden before
		// the next one starts.
		if(AppGlobal.UM.PC.isPking){
			AppGlobal.UM.PC.ClosePk(true);
			AppGlobal.UM.PC.PkResultDialog.SetActive(false);
		}
		startShowUI(jd);
		ShowMonList();
		
		// Polling stays off during the countdown and the fight. The fight's completion callback
		// restarts it unless this is the last fight.
		cancelReload();
		
		showPinBi("3");
		yield return new WaitForSeconds(1);
		showPinBi("2");
		yield return new WaitForSeconds(1);
		showPinBi("1");
		yield return new WaitForSeconds(1);
		showPinBi("0");
		
		closeVsInPk();
		
		// Index 0 is the player's own nickname and index 1 is the opponent name from the result.
		string[] names={AppGlobal.UM.nickName.text,jd["result"]["difang"].ToString()};
		AppGlobal.UM.PC.currentMaoXianLv=-1;//不能点击加速.
		AppGlobal.UM.PC.startPK(jd["result"],names,delegate(){
			if(!last){
				goReload();
			}else{
				AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
				closeShowUI();
			}
		},-1,0,AppGlobal.UM.audioManager.bg_huodong);
		
		// After the last fight the reward panel shows jf as 魔票 and gold as 0. A returned item is
		// added to the player's items and displayed; without one, the item slot is hidden.
		if(last){
			AppGlobal.UM.PC.JL.gameObject.SetActive(true);
			AppGlobal.UM.PC.JL.expTxt.text="魔票+"+jd["result"]["jf"].ToString();
			AppGlobal.UM.PC.JL.jinbiTxt.text="金幣+"+0;
			JsonData wp=jd["result"]["wpData"];
			if(wp==null){
				AppGlobal.UM.PC.JL.wpImg.transform.parent.gameObject.SetActive(false);				
			}else if(wp!=null){//获得物品 添加进去
				JHDataTools.addUserWuPin(wp);
				AppGlobal.UM.PC.JL.setWp(wp["wupinId"].ToString(),wp["name"].ToString(),wp["wpCount"].ToString());	
			}
			closePinBi();
		}else{
			AppGlobal.UM.PC.JL.gameObject.SetActive(false);
		}
	}
	
	
	
	public void openShop(){
	
		JiFenShop prao=Resources.Load<JiFenShop>("dialog/jiFenShop");
		JiFenShop gm=Instantiate<JiFenShop>(prao);
		// The shop is placed under the scene's Window/dialog object and initialised after it is
		// parented.
		gm.transform.SetParent(GameObject.Find("Window/dialog").transform,false);
		gm.initShop();
		
	
	}
}
