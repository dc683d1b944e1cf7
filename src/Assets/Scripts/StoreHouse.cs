/*
 * Runs a two-mode storage screen, one mode for items and one for creatures. Each mode shows one
 * server-side warehouse page as a fixed grid of slots next to a paged view of the player's local
 * backpack, and handles deposit, withdrawal and warehouse unlocking. clickWP or clickMon posts a
 * page request, and its result handler sets currentType, then rebuilds the warehouse buttons, the
 * warehouse grid, the backpack grid and the page label, in that order. Clicking a slot stores its
 * id in currentId and opens sDialog with storeThings or getThings as the confirm callback. Their
 * handlers rebuild the warehouse from the response, change the UserInfoJH collections to match,
 * and then re-page the backpack. currentType is set only after a successful load, and every later
 * branch depends on it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using DG.Tweening;

public class StoreHouse : MonoBehaviour {
	public WuPinGmselect wupinItemGm;
	public CkswModel model;

	public Transform cangKuParent,backPackParent;
	public Sprite wupDefault;
	public Text pageText;
	public StoreDialog sDialog;
	public Text ckTitle;

	public Transform[] btnTrs;
	public GridLayoutGroup ckLayOut,backLayOut;
	private Image wPBtImage,monBtImage;

	public Sprite unlockBtImage, lockBtImage;
	public Image[] cangKuBtImages;

	/// <summary>
	/// Number of backpack items not bound to a creature, counted by the last initWuPinBackPack run
	/// and used for the item page count.
	/// </summary>
	private int canWpCt;
	/// <summary>
	/// Index 0 is item mode and index 1 is creature mode; these exact strings are sent to the
	/// server as "type", compared with the response's "type", and matched by the switch in nextCK.
	/// </summary>
	private string[] types={ "wupin","monster"};
	private string currentType=string.Empty;
	private List<GameObject> backChilds=new List<GameObject>();
	/// <summary>
	/// "-1" is the sentinel for no selection, which readyToStore and getThingsFromCK both refuse.
	/// </summary>
	private string currentId ="-1";
	/// <summary>
	/// 1-based index of the selected warehouse, sent as "page" with every request and used to
	/// highlight its button.
	/// </summary>
	private int currentPage=1;
	/// <summary>
	/// Number of unlocked warehouses as last reported by the server; values above it trigger the
	/// unlock flow.
	/// </summary>
	private int _maxckpage=1;
	private int currentBackPackPage=1;
	/// <summary>
	/// Slot counts per grid: each grid always gets exactly this many slot objects, filled or empty.
	/// </summary>
	private int wpbackPackNum=24;
	private int wpckNum=16;
	private int swbackPackNum=24;
	private int swckNum=16;

	private void OnEnable(){
		// These must be assigned before clickWP because the load handlers toggle them.
		wPBtImage=btnTrs [0].GetComponent<Image> ();
		monBtImage=btnTrs [1].GetComponent<Image> ();

		// currentType starts empty, so the first enable always loads the item warehouse; a later
		// enable that is already in item mode returns early without reloading.
		clickWP();
	}

	public void clickWP(){
		if (currentType == types [0]) {
			return;
		}
		currentPage = 1;
		initWupin ("1",types[0]);
	}
	public void clickMon(){
		if (currentType == types [1]) {
			return;
		}
		currentPage = 1;
		initMon ("1",types[1]);
	}

	private void reloadBack(){
		// Page count is a ceiling division, e.g. 50 items with 24 per page gives 50/24+1 = 3
		// pages, 48 gives exactly 2, and 0 gives 0, which is then raised to 1.
		int num = 0;
		if (currentType == types [0]) {
			if (canWpCt % wpbackPackNum != 0) {
				num = canWpCt / wpbackPackNum + 1;
			} else {
				num = canWpCt / wpbackPackNum;
			}
		} else {
			int monCount = getMonCount ();
			if (monCount % swbackPackNum != 0) {
				num = monCount / swbackPackNum + 1;
			} else {
				num = monCount / swbackPackNum;
			}
		}
		if (num <= 0) {
			num = 1;
		}
		pageText.text=currentBackPackPage+"/"+num;
	}

	/// <summary>
	/// Expects at least five button images and currentBtNum from 1 to 5; buttons below maxBtNum get
	/// the unlocked sprite, the rest the locked sprite, and every button except the current one
	/// tweens back to normal size over 0.2 seconds.
	/// </summary>
	private void  initCangKuBtImage(int maxBtNum,int currentBtNum =1){
		for (int i = 0; i < 5; i++) {
			if (i < maxBtNum) {
				cangKuBtImages [i].overrideSprite = unlockBtImage;
				if (i != currentBtNum - 1) {
					cangKuBtImages [i].rectTransform.DOScale (Vector3.one, 0.2f);
				}

			} else {
				cangKuBtImages [i].overrideSprite = lockBtImage;
				cangKuBtImages [i].rectTransform.DOScale (Vector3.one, 0.2f);
			}
		}
		// The current button is forced to the unlocked sprite and enlarged to 1.25 even if its
		// index is at or past maxBtNum.
		cangKuBtImages [currentBtNum - 1].overrideSprite = unlockBtImage;
		cangKuBtImages [currentBtNum - 1].rectTransform.DOScale (new Vector3 (1.25f, 1.25f, 0), 0.2f);
	}
	//我的仓库-物品
	private void initWupin(string page,string type){
		// The loading overlay stays up until the result handler closes it, which the handler does
		// first on every path, including errors.
		AppGlobal.UM.loding.showLoding ();
		HttpUtil httpUtil = new HttpUtil ();

		WWWForm wf = new WWWForm ();
		// Each form value is passed through JHCodeUtil.Encrypt with AppGlobal.MMKey before
		// posting; the other requests in this class do the same.
		wf.AddField ("page",JHCodeUtil.Encrypt(page,AppGlobal.MMKey));
		wf.AddField ("type",JHCodeUtil.Encrypt(type,AppGlobal.MMKey));

		httpUtil.resultHandler += wupinCK_resultHandler;
		httpUtil.post (AppGlobal.SERVER_IP+ServerAction.wupinCK, wf);
	}
	//物品存库 返回
	private void wupinCK_resultHandler(WWW www,JsonData jd){
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		// Any state other than "1" shows the server's message and leaves currentType unchanged, so
		// clicking the same tab again retries the load.
		if (jd ["state"].ToString () != "1") {
			AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString());
			return;
		}
		currentType = types [0];
		currentBackPackPage = 1;
		ckTitle.text = "物品倉庫";

		wPBtImage.enabled=true;
		monBtImage.enabled=false;

		// maxpage is read before the grids are built so the warehouse buttons reflect the unlock
		// count in this response.
		_maxckpage=JHJsonUtils.optionInt (jd, "maxpage");
		initCangKuBtImage (_maxckpage,currentPage);
		initWuPinCk (jd);
		initWuPinBackPack ();
		reloadBack ();

	}
	//我的仓库-生物
	private void initMon(string page,string type){
		AppGlobal.UM.loding.showLoding ();
		HttpUtil httpUtil = new HttpUtil ();

		WWWForm wf = new WWWForm ();
		wf.AddField ("page",JHCodeUtil.Encrypt(page,AppGlobal.MMKey));
		wf.AddField ("type",JHCodeUtil.Encrypt(type,AppGlobal.MMKey));

		httpUtil.resultHandler += monCK_resultHandler;
		httpUtil.post (AppGlobal.SERVER_IP+ServerAction.monCK, wf);
	}
	//生物存库 返回
	private void monCK_resultHandler(WWW www,JsonData jd){
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		if (jd ["state"].ToString () != "1") {
			AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString());
			return;
		}
		currentType = types [1];
		currentBackPackPage = 1;
		ckTitle.text = "生物倉庫";
		wPBtImage.enabled=false;
		monBtImage.enabled=true;

		_maxckpage=JHJsonUtils.optionInt (jd, "maxpage");
		initCangKuBtImage (_maxckpage,currentPage);
		initMonCk (jd);
		initMonBackPack ();
		reloadBack ();

	}
	//清空仓库
	private void clearCangKu(){
		// GameObject.Destroy is deferred to the end of the frame, so the old children still exist
		// while the new slots are added after them.
		foreach (Transform child in cangKuParent) {
			GameObject.Destroy(child.gameObject);
		}
	}
	//清空背包
	private void clearBackPack(){
		foreach (Transform child in backPackParent) {
			GameObject.Destroy(child.gameObject);
		}
	}
	//初始化仓库物品
	private void initWuPinCk(JsonData jd){
		clearCangKu ();

		JsonData chuWuPin = jd ["result"];
		// All wpckNum slots are created; only the first min(wpckNum, result.Count) are filled, and
		// the rest keep the default sprite with no id.
		for(int i = 0; i < wpckNum ; i++){
			WuPinGmselect wupinGm = Instantiate(wupinItemGm);
			wupinGm.usWpId = null;
			wupinGm.transform.SetParent(cangKuParent,false);
			wupinGm.wpBt.image.sprite = wupDefault;
			wupinGm.wpNum.gameObject.SetActive (false);
			if (i < chuWuPin.Count) {
				JsonData wupin = chuWuPin [i];
				WupinData upWp=JHDataTools.getWuPinObj(wupin);
				// The listener below captures id, name, des and the other values declared inside
				// this loop body, so each button opens the dialog with its own entry.
				string id = wupin ["ckid"].ToString ();
				string wpid=wupin ["wupinId"].ToString ();
				string name = wupin ["name"].ToString ();
				string des = wupin ["description"].ToString ()+"\n<color=#0EFF00FF>"+JHDataTools.getZhuangBeiShuXing(upWp)+"</color>";
				if(upWp.type=="盤古石"){
					// skils is split on '|' and the second part is taken as a skill id, so it must
					// have at least two parts; "-1" means no skill, and any other id must be a key
					// in UserInfoJH.Skills.
					string skillId=upWp.skils.Split(new char[]{'|'})[1];
					if(skillId!="-1"){
						des+="("+UserInfoJH.Skills[skillId].race+")"+"\n"+UserInfoJH.Skills[skillId].description;
					}
				}
				string grade = JhDataInfo.getZhuangBeiPinJi(upWp.wpLevel);
				string type = "類型:"+upWp.type;
				string gold= string.Empty;
				string gouMaiGod = wupin ["gouMaiGod"].ToString();
				// A price of "0" is shown as a dash instead of a number.
				if (gouMaiGod == "0") {
					gold = "購價:-";
				}else{
					gold = "購價:"+gouMaiGod;
				}
				int wpNum=JHJsonUtils.optionInt(wupin,"count");


				wupinGm.usWpId = id;//放置物品id
				wupinGm.wpBt.image.overrideSprite = JhUtils.getWuPiIcon(wpid, false);
				wupinGm.wpName.gameObject.SetActive(true);
				wupinGm.wpName.text = name;//物品名称
				bool show=false;
				// show is passed to the dialog and is true only when more than one is stored; the
				// count text is always set but stays hidden for one or fewer.
				if (wpNum > 1) {
					wupinGm.wpNum.gameObject.SetActive (true);
					show=true;
				}
				wupinGm.wpNum.text = wpNum.ToString ();
				Button wupinBT=wupinGm.GetComponent<Button>();
				wupinBT.onClick.AddListener (delegate {
					currentId = id;
					getThingsFromCK (wpid, name, des, grade, type, gold,show,null);//打开提取框
				});
			}
		}

	}
	//初始化背包物品
	private void initWuPinBackPack(){
		clearBackPack ();
		backChilds.Clear ();
		// Empty slots are created first and kept in backChilds in order, so a list position maps
		// straight to a slot index on the current page.
		for(int i = 0; i < wpbackPackNum ; i++){
			WuPinGmselect wupinGm = Instantiate(wupinItemGm);
			wupinGm.usWpId = null;
			wupinGm.transform.SetParent(backPackParent,false);
			wupinGm.wpBt.image.sprite =wupDefault;
			wupinGm.wpNum.gameObject.SetActive (false);
			backChilds.Add (wupinGm.gameObject);
		}

		int current = 0;
		// Window of visible entries for this page, e.g. page 2 with 24 slots gives start 24 and
		// end 48, so the 25th to 48th kept items land in slots 0 to 23.
		int start = wpbackPackNum*(currentBackPackPage-1);
		int end = wpbackPackNum*currentBackPackPage;//显示的条数

		foreach(WupinData wupin in UserInfoJH.userWupinList.Values){

			// Items whose guaiWuId is not "0" are skipped and not counted, so they neither occupy
			// slots nor add to canWpCt.
			if (wupin.guaiWuId != "0") {
				continue;
			}
			if (current < end&&current>=start) {
				int index = current - start;
				WuPinGmselect currentWupinGm = backChilds [index].GetComponent<WuPinGmselect> ();


				currentWupinGm.usWpId = wupin.uWpId;//放置物品id
				currentWupinGm.wpBt.image.overrideSprite=JhUtils.getWuPiIcon(wupin.wpId, false);
				currentWupinGm.wpName.text = wupin.name;//物品名称
				currentWupinGm.wpName.gameObject.SetActive(true);
				if(wupin.count>1){
					currentWupinGm.wpNum.text = wupin.count.ToString();
					currentWupinGm.wpNum.gameObject.SetActive(true);
				}

				Button wupinBT=currentWupinGm.GetComponent<Button>();
				wupinBT.onClick.AddListener (delegate {
					// usWpId is read from the slot when it is clicked, not copied when the
					// listener is added.
					currentId = currentWupinGm.usWpId;
					readyToStore ();//打开存入框
				});
			}
			current++;

		}
		// current has now counted every kept item, not just the visible ones, which gives the
		// total the page count needs.
		canWpCt = current;
		reloadBack ();
	}


	private void initMonCk(JsonData jd){
		clearCangKu ();

		JsonData chuWuPin = jd ["result"];
		for(int i = 0; i < swckNum ; i++){
			CkswModel backMo = Instantiate(model);
			backMo.transform.SetParent(cangKuParent,false);
			backMo.modelButtn.image.overrideSprite = wupDefault;

			if (i < chuWuPin.Count) {
				JsonData mo = chuWuPin [i];

				// The "id" field of the response entry is overwritten with "0" before it is
				// converted to a Monsters object.
				mo["id"]="0";
				Monsters monster=JHDataTools.getMonster(mo);

				string id = mo ["ckid"].ToString ();
				string name = mo["name"].ToString();

				int level = JHJsonUtils.optionInt(mo,"level");
				string mid = mo["mid"].ToString();

				backMo.moName.text = name;
				backMo.lv.text = "Lv"+level;

				backMo.modelButtn.image.overrideSprite = JhUtils.getMonseterIcon(mid);
				backMo.model.SetActive (true);
				// InvariantCulture makes the parse expect '.' as the decimal separator whatever
				// the device locale is.
				backMo.moPinZhi.text=JhDataInfo.getPingJia(float.Parse(mo["pingJia"].ToString(), System.Globalization.CultureInfo.InvariantCulture));


				// Creature entries pass empty description, grade, type and price strings; the
				// dialog gets the Monsters object instead.
				string des = string.Empty;
				string grade = string.Empty;
				string type = string.Empty;
				string gold= string.Empty;

				backMo.modelButtn.onClick.AddListener (delegate {
					currentId = id;
					getThingsFromCK (mid,name,des,grade,type, gold,false,monster);//打开提取框
				});
			}
		}

	}

	private void initMonBackPack(){
		clearBackPack ();
		backChilds.Clear ();

		for(int i = 0; i < swbackPackNum ; i++){
			CkswModel backMo = Instantiate(model);
			backMo.transform.SetParent(backPackParent,false);
			backMo.modelButtn.image.overrideSprite = wupDefault;
			backChilds.Add (backMo.gameObject);
		}
		int current = 0;
		int start = swbackPackNum*(currentBackPackPage-1);
		int end = swbackPackNum*currentBackPackPage;//显示的条数

		foreach(Monsters mo in UserInfoJH.userMonsters.Values){
			// Creatures with a positive pkPostion are skipped; getMonCount applies the same
			// filter, and the two must stay in sync or the page count will not match the slots
			// shown.
			if (mo.pkPostion > 0) {
				continue;
			}
			if (current < end&&current>=start) {
				int index = current - start;
				CkswModel currentbackMo = backChilds [index].GetComponent<CkswModel>();
				currentbackMo.moName.text = mo.name;
				currentbackMo.lv.text = "Lv"+mo.level;

				currentbackMo.modelButtn.image.overrideSprite =JhUtils.getMonseterIcon(mo.mid);
				string id = mo.userMoId;
				currentbackMo.model.SetActive (true);
				currentbackMo.moPinZhi.text=JhDataInfo.getPingJia(mo.pingJia);

				currentbackMo.modelButtn.onClick.AddListener (delegate {
					currentId = id;
					readyToStore ();
				});
			}
			current++;
		}
	}

	/// <summary>
	/// cangKuNum is the 1-based warehouse button number; a locked number starts the unlock prompt,
	/// and reselecting the current one is ignored.
	/// </summary>
	public void nextCK(int cangKuNum){
		if (cangKuNum > _maxckpage) {
			cangkushengji ();
			return;
		}
		if (currentPage == cangKuNum) {
			return;
		}
		// currentPage is updated before the request is sent, so it already holds the new number
		// while the reload is pending.
		currentPage = cangKuNum;
		Debug.Log ("111" + currentType);
		switch (currentType) {
		case "wupin":
			initWupin (currentPage.ToString(), currentType);
			break;
		case "monster":
			initMon (currentPage.ToString(), currentType);
			break;
		}

	}

	public void nextBackPack(){
		int num = 0;
		if (currentType == types [0]) {
			if (canWpCt % wpbackPackNum != 0) {
				num = canWpCt / wpbackPackNum + 1;
			} else {
				num = canWpCt / wpbackPackNum;
			}
		} else {
			int monCount = getMonCount ();
			if (monCount % swbackPackNum != 0) {
				num = monCount / swbackPackNum + 1;
			} else {
				num = monCount / swbackPackNum;
			}
		}

		// The page is advanced first and pulled back to the last page if it overshoots; the label
		// and grid are rebuilt only when the move succeeds.
		currentBackPackPage++;
		if (currentBackPackPage > num) {
			currentBackPackPage = num;
			AppGlobal.UM.messageRect.showMessage ("已經是背包最后一頁了!");
			return;
		}
		pageText.text=currentBackPackPage+"/"+num;
		if (currentType == types [0]) {
			initWuPinBackPack ();
		} else {
			initMonBackPack ();
		}


	}
	private int getMonCount(){
		int current = 0;
		foreach(Monsters mo in UserInfoJH.userMonsters.Values){
			if (mo.pkPostion > 0) {
				continue;
			}
			current++;
		}
		return current;
	}

	public void lastBackPack(){
		int num = 0;
		if (currentType == types [0]) {
			if (canWpCt % wpbackPackNum != 0) {
				num = canWpCt / wpbackPackNum + 1;
			} else {
				num = canWpCt / wpbackPackNum;
			}
		} else {
			int monCount = getMonCount ();
			if (monCount % swbackPackNum != 0) {
				num = monCount / swbackPackNum + 1;
			} else {
				num = monCount / swbackPackNum;
			}
		}
		// Mirrors nextBackPack, stepping back and stopping at page 1.
		currentBackPackPage--;
		if (currentBackPackPage < 1) {
			currentBackPackPage = 1;
			AppGlobal.UM.messageRect.showMessage ("已經是背包第一頁了!");
			return;
		}
		pageText.text=currentBackPackPage+"/"+num;
		if (currentType == types [0]) {
			initWuPinBackPack ();
		} else {
			initMonBackPack ();
		}
	}

	/// <summary>
	/// Called after a deposit or withdrawal with the response's type; the item count comes from
	/// canWpCt as left by the most recent grid build, and the page is clamped to 1..num before
	/// rebuilding.
	/// </summary>
	public void updateBackPackWithPage(string type){
		int num = 0;
		if (type == types [0]) {
			if (canWpCt % wpbackPackNum != 0) {
				num = canWpCt / wpbackPackNum + 1;
			} else {
				num = canWpCt / wpbackPackNum;
			}
		} else {
			int monCount = getMonCount ();
			if (monCount % swbackPackNum != 0) {
				num = monCount / swbackPackNum + 1;
			} else {
				num = monCount / swbackPackNum;
			}
		}
		if (num < 1) {
			num = 1;
		}
		if (currentBackPackPage > num) {
			currentBackPackPage = num;
		}
		if (currentBackPackPage < 1) {
			currentBackPackPage = 1;
		}
		pageText.text=currentBackPackPage+"/"+num;
		if (type == types [0]) {
			initWuPinBackPack ();
		} else {
			initMonBackPack ();
		}
	}

	public void exitCK(){
		Destroy (this.gameObject);
	}
	//待存储
	public void readyToStore(){
		// currentId is set by the slot click listeners and must be a key of the local collection
		// for the current mode.
		if (currentId == "-1") {
			AppGlobal.UM.messageRect.showMessage ("對不起,請先選擇要存儲的物品!");
			return;
		}
		string sId = "0";
		string sName = string.Empty;
		string des = string.Empty;
		string grade=string.Empty;
		string type=string.Empty;
		string gold=string.Empty;

		// offer enables a count choice in the dialog only for item stacks larger than one;
		// creatures are always moved singly.
		bool offer=false;
		Monsters monster = null;

		if (currentType == types [0]) {
			if(!UserInfoJH.userWupinList.ContainsKey(currentId)){
				AppGlobal.UM.messageRect.showMessage ("對不起,你選中的物品不存在!");
				return;
			}
			WupinData wpData;
			UserInfoJH.userWupinList.TryGetValue(currentId,out wpData);

			sId=wpData.wpId;
			sName=wpData.name;
			des=wpData.description+"\n<color=#0EFF00FF>"+JHDataTools.getZhuangBeiShuXing(wpData)+"</color>";

			if(wpData.type=="盤古石"){
				string skillId=wpData.skils.Split(new char[]{'|'})[1];
				if(skillId!="-1"){
					des+="("+UserInfoJH.Skills[skillId].race+")"+"\n"+UserInfoJH.Skills[skillId].description;
				}
			}

			grade=JhDataInfo.getZhuangBeiPinJi(wpData.wpLevel);
			type="類型:"+wpData.type;
			gold=string.Empty;
			if (wpData.gouMaiGod == 0) {
				gold = "購價:-";
			}else{
				gold = "購價:"+wpData.gouMaiGod.ToString();
			}

			if(wpData.count>1){
				offer=true;
			}
		} else {
			if(!UserInfoJH.userMonsters.ContainsKey(currentId)){
				AppGlobal.UM.messageRect.showMessage ("對不起,你選中的生物不存在!");
				return;
			}
			UserInfoJH.userMonsters.TryGetValue(currentId,out monster);

			sId=monster.mid;
			sName=monster.name;
		}
		// storeThings is handed over as the dialog's confirm callback and receives the chosen
		// count as a string.
		sDialog.openDialog(sId,sName,des,grade,type,gold,"存入","取消",offer,currentType,monster,storeThings);
	}

	//存储
	private void storeThings(string count="1"){
		// count must be an integer string; zero or negative counts are refused before any request
		// is made.
		if (int.Parse (count) <= 0) {
			AppGlobal.UM.messageRect.showMessage ("存儲數量必須大于0!");
			return;
		}
		if(currentType==types[0]){
			WupinData wData=UserInfoJH.userWupinList[currentId];
			// A stored count of 0 skips this upper-bound check, so only stacks with a known count
			// are limited to what is owned.
			if(wData.count!=0&&int.Parse (count)>wData.count){
				AppGlobal.UM.messageRect.showMessage ("存儲數量不能大于擁有數量");
				return;
			}
		}




		AppGlobal.UM.loding.showLoding ();
		HttpUtil httpUtil = new HttpUtil ();
		WWWForm wf = new WWWForm ();
		wf.AddField ("page",JHCodeUtil.Encrypt(currentPage.ToString(),AppGlobal.MMKey));
		wf.AddField ("sid",JHCodeUtil.Encrypt(currentId,AppGlobal.MMKey));
		wf.AddField ("type",JHCodeUtil.Encrypt(currentType,AppGlobal.MMKey));
		wf.AddField ("count",JHCodeUtil.Encrypt(count,AppGlobal.MMKey));


		httpUtil.resultHandler += storeThings_resultHandler;
		httpUtil.post (AppGlobal.SERVER_IP+ServerAction.storeThings, wf);

	}
	private void storeThings_resultHandler(WWW www,JsonData jd){
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}

		// The server message is shown for every state, success or not.
		AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString());
		if (jd ["state"].ToString () == "1") {
			string updateType=jd["type"].ToString();
			if (updateType == types [0]) {
				initWuPinCk (jd);
				// needCount is the amount the server accepted, e.g. owning 5 and storing 3 leaves
				// 2, while storing 5 or more removes the entry.
				int needCt=JHJsonUtils.optionInt(jd,"needCount");

				WupinData wuCt=UserInfoJH.userWupinList[currentId];
				if(needCt>=wuCt.count){
					UserInfoJH.userWupinList.Remove(currentId);
				}else{
					wuCt.count=wuCt.count-needCt;
					UserInfoJH.userWupinList[currentId]=wuCt;
				}
			} else {
				initMonCk (jd);
				// A stored creature always leaves the local collection whole.
				UserInfoJH.userMonsters.Remove (currentId);
			}

			updateBackPackWithPage (updateType);

		} else if (jd ["state"].ToString () == "2"&&_maxckpage<5) {
			cangkushengji ();
		}
	}
	//提取
	public void getThingsFromCK(string id,string name,string des,string grade,string type,string gold, bool show,Monsters m){
		if (currentId == "-1") {
			AppGlobal.UM.messageRect.showMessage ("對不起,請先選擇要取出的物品!");
			return;
		}
		// getThings is the confirm callback here, and show controls whether the dialog offers a
		// count.
		sDialog.openDialog(id,name,des,grade,type,gold,"取出","取消",show,currentType,m,getThings);
	}
	//提取
	private void getThings(string count="1"){
		if (int.Parse (count) <= 0) {
			AppGlobal.UM.messageRect.showMessage ("提取數量必須大于0!");
			return;
		}
		AppGlobal.UM.loding.showLoding ();
		HttpUtil httpUtil = new HttpUtil ();

		WWWForm wf = new WWWForm ();
		// The current warehouse page travels with the id so the server can return that page's
		// refreshed contents.
		wf.AddField ("page",JHCodeUtil.Encrypt(currentPage.ToString(),AppGlobal.MMKey));
		wf.AddField ("sid",JHCodeUtil.Encrypt(currentId,AppGlobal.MMKey));
		wf.AddField ("type",JHCodeUtil.Encrypt(currentType,AppGlobal.MMKey));
		wf.AddField ("count",JHCodeUtil.Encrypt(count,AppGlobal.MMKey));

		httpUtil.resultHandler += getThings_resultHandler;
		httpUtil.post (AppGlobal.SERVER_IP+ServerAction.getStoreThings, wf);
	}
	private void getThings_resultHandler(WWW www,JsonData jd){
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}

		AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString());
		if (jd ["state"].ToString () == "1") {
			string updateType=jd["type"].ToString();
			if (updateType == types [0]) {
				initWuPinCk (jd);
				JsonData wData = jd ["data"];//被存储的物品
				// The withdrawn item data in "data" is merged into the local item list before the
				// backpack is re-paged.
				JHDataTools.addUserWuPins (wData);

			} else {
				initMonCk (jd);
				JsonData mstData = jd ["data"];//被存储的生物
				Monsters mstObj  = JHDataTools.getMonster (mstData);

				// Dictionary.Add requires that userMoId is not already a key in userMonsters.
				UserInfoJH.userMonsters.Add (mstObj.userMoId, mstObj);

			}
			updateBackPackWithPage (updateType);
		}
	}

	private void closeEff(){
		// Puts the selection back to the no-selection sentinel.
		currentId = "-1";

	}
	/// <summary>
	/// 仓库升级
	/// </summary>
	public void cangkushengji(){
		// Five is the cap, matching the five warehouse button images handled by initCangKuBtImage.
		if (_maxckpage >= 5) {
			AppGlobal.UM.messageRect.showMessage ("你已經解鎖了所有倉庫，無法再進行解鎖");
			return;
		}
		// The diamond balance is parsed from the UI text, so that text must hold a plain integer.
		int zs=int.Parse(AppGlobal.UM.zuanShi.text);
		// Cost grows linearly, e.g. with 2 warehouses unlocked it is (2-1)*100+100 = 200 diamonds.
		int needZs=(_maxckpage-1)*100+100;

		if (needZs > zs) {
			AppGlobal.UM.messageRect.showMessage ("對不起，解鎖倉庫需要"+needZs+"鑽石！");
			return;
		}
		// The lambda reads currentType when it is confirmed, so it unlocks for whichever mode is
		// active at that moment.
		AppGlobal.UM.dialogisOK.openDialog ("是否花費"+needZs+"鑽石解鎖下一個"+(currentType==types[0]?"<color=yellow>物品</color>":"<color=yellow>生物</color>")+"倉庫","確定","取消",()=>{
			if(currentType==types[0]){
				wpCkSj();
			}else{
				swCkSj();//  monster
			}
		});
	}
	private void wpCkSj(){
		AppGlobal.UM.loding.showLoding ();
		HttpUtil httpUtil = new HttpUtil ();

		// The form is posted empty; the endpoint alone identifies the item warehouse unlock.
		WWWForm wf = new WWWForm ();

		httpUtil.resultHandler += wpCangKuShengJi_resultHandler;
		httpUtil.post (AppGlobal.SERVER_IP+ServerAction.wpCkSj, wf);
	}
	//物品仓库 升级返回
	private void wpCangKuShengJi_resultHandler(WWW www,JsonData jd){
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString());
		if (jd ["state"].ToString () == "1") {//升级成功


			// On success the new unlock count refreshes the button images around the current page,
			// and the diamond text is replaced with the server's balance.
			_maxckpage=JHJsonUtils.optionInt (jd, "maxpage");
			initCangKuBtImage (_maxckpage,currentPage);
			AppGlobal.UM.zuanShi.text=JHJsonUtils.optionString (jd, "zuanshi");
		}
	}

	private void swCkSj(){
		AppGlobal.UM.loding.showLoding ();
		HttpUtil httpUtil = new HttpUtil ();

		// The creature unlock endpoint is likewise posted with an empty form.
		WWWForm wf = new WWWForm ();

		httpUtil.resultHandler += swCangKuShengJi_resultHandler;
		httpUtil.post (AppGlobal.SERVER_IP+ServerAction.swCkSj, wf);
	}
	//生物仓库 升级返回
	private void swCangKuShengJi_resultHandler(WWW www,JsonData jd){
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString());
		if (jd ["state"].ToString () == "1") {//升级成功


			// Same handling as the item unlock: new maxpage, refreshed buttons, and the server's
			// diamond balance.
			_maxckpage=JHJsonUtils.optionInt (jd, "maxpage");
			initCangKuBtImage (_maxckpage,currentPage);
			AppGlobal.UM.zuanShi.text=JHJsonUtils.optionString (jd, "zuanshi");
		}

	}
}
