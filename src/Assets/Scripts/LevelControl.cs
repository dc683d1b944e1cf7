/*
 * Drives entry into adventure levels. goLevel checks the unlock and a level-3 requirement and may
 * play a talk; then startMaoXian posts the level and difficulty. On state 5, hu_resultHandler
 * diverts to the YiYu list; otherwise it applies stars, coins and rewards and starts the fight,
 * and pkOver applies the new adventure level afterwards. The YiYu path runs ShowYiYueList,
 * RefreshYiYUList, a creature picker in pkYiYUShiZhe, then pkYiYUShiZhe2. That reply either
 * refreshes the list or fights through yiyuShiZhe and closes the panel. currentLv, maoxianLevel
 * and isShouCi carry state from the reply to pkOver.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;

public class LevelControl : MonoBehaviour {
	private MaoXianControl MXC;
	private UIUtilManager UM;
	private PKControl PC;
	private Talk TK;
	private Adventure AD;

	private GameObject yiYuPanel;
	private Transform yiYuParent;
	public GameObject shiZheItem;
	private int currentLv;
	private JiangLi JL;
	private bool isShouCi =false;
	private int maoxianLevel;

	public GameObject createMoGm;
	public InitScenceWindowMain ISWM;    
	public RectTransform selectEffGm;

	/// <summary>
	/// References are cached here from AppGlobal.UM and sibling components, so the public entry
	/// points depend on Start having run, and ChoiceYiYu with its content holder must exist as
	/// children.
	/// </summary>
	void Start () {
		UM = AppGlobal.UM;
		PC = UM.PC;
		TK = UM.TK;
		JL = PC.JL;
		AD = GetComponent <Adventure> ();
		MXC = GetComponent <MaoXianControl> ();

		yiYuPanel = transform.Find ("ChoiceYiYu").gameObject;
		yiYuParent = yiYuPanel.transform.Find ("Bg/scrollRect/content");
	}


	//======================================================================================玩家去闖關
	//根據難度選關卡 
	public void goLevel(int lev){
		// Levels above UM.maoxianLevel are locked: with maoxianLevel 3, goLevel(4) only shows a
		// message.
		if(lev > UM.maoxianLevel){
			UM.messageRect.showMessage ("年輕人，您前面關卡還未通過考驗噢。");
			return;
		}
		// This check keys on UM.maoxianLevel, not lev, so while it is 3 every level entry needs
		// UM.level to parse to at least 2.
		if (UM.maoxianLevel == 3) { //食物链詞條
			if(int.Parse(UM.level.text) < 2){
                UM.messageRect.showMessage("年輕人，你需要先通過食物鏈1噢");
				return;
			}
		}
		int lv = lev;
		List<TalkContentModel> tlhs = MaoXianTalkInit.getTak (lev);
		// The talk plays only when entering the highest unlocked level and a talk is defined; the
		// fight request then starts from its callback.
		if (tlhs != null && UM.maoxianLevel == lev) {
			TK.startTk (tlhs, delegate {
				startMaoXian(lv);
			});
		}else{
			startMaoXian(lv);
		}
	}
	private void startMaoXian(int lev){
		// currentLv is kept for hu_resultHandler and pkOver, which read it after the reply
		// arrives.
		currentLv =lev;
		UM.loding.showLoding ();
		HttpUtil hu = new HttpUtil ();
		WWWForm wwf = new WWWForm ();
		wwf.AddField ("level",JHCodeUtil.Encrypt(lev.ToString(),AppGlobal.MMKey));
		wwf.AddField ("st",JHCodeUtil.Encrypt(AD.levelDifficulty.GetDifficulty().ToString(),AppGlobal.MMKey));
		hu.resultHandler += hu_resultHandler;
		hu.post (AppGlobal.SERVER_IP + ServerAction.maoxian, wwf);
	}

	//异域使者
	private void yiyuShiZhe(JsonData jd){
		// Setting -1 here sets this fight apart from a numbered adventure level, whose number
		// hu_resultHandler stores instead.
		PC.currentMaoXianLv = -1;
		// sl is captured by the close callback, so the box only opens after a won fight.
		string sl = jd ["shengli"].ToString ();
		if(sl =="1"){
			JL.gameObject.SetActive (true);
			PC.updateMonExp (jd ["newMos"]);
			UM.jinBi.text = jd ["usJinBi"].ToString ();
			JL.expTxt.text = "經驗+"+jd["exp"].ToString();
			JL.jinbiTxt.text = "金幣+"+jd["jinbi"].ToString();
		}
        PC.startPK(jd, new string[] { UM.nickName.text, "異域使者" }, delegate
        {
            JL.gameObject.SetActive(false);
            if (sl == "1")
            { //贏了才能開寶箱
                UM.baoXiang.showBaoXiang();
            }
            //闯关系统中判断异域使者是否要显示
            MapControl mapControl = GameObject.Find("Window").transform.Find("maps").GetComponent<MapControl>();
            mapControl.ShowExoticImage();
        }, -1, 0);
	}

	/// <summary>
	/// 显示异域使者
	/// </summary>
	private void ShowYiYueList()
	{
		AppGlobal.UM.loding.showLoding();
		HttpUtil hu = new HttpUtil();
		WWWForm wwf = new WWWForm();
		hu.resultHandler += yiYu_resultHandler;
		hu.post(AppGlobal.SERVER_IP + ServerAction.getYiYuInfo, wwf);
	}
	private void yiYu_resultHandler(WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null)
		{
			UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
			return;
		}
		if (jd == null)
		{
			Debug.Log("json空的");
			return;
		}

		if (jd["state"].ToString() == "1")
		{
            UM.messageRect.showMessage("你正準備挑戰冒險，異域使者突然出現擋住去路，請選擇一個擊敗他們吧！");
			AppGlobal.UM.showGmScritp.showGM(yiYuPanel);
			JsonData mos = jd["result"];

			RefreshYiYUList(mos);
		}
	}

	//刷新异域列表
	private void RefreshYiYUList(JsonData data)
	{
		// Destroy is deferred to the end of the frame, so childCount stays constant and every old
		// item is removed.
		for (int i = 0; i < yiYuParent.childCount; i++)
		{
			Destroy(yiYuParent.GetChild(i).gameObject);
		}
		for (int i = 0; i < data.Count; i++)
		{
			GameObject g = Instantiate(shiZheItem);
			g.transform.SetParent(yiYuParent, false);
			g.transform.Find("monFames/monImage").GetComponent<Image>().overrideSprite = JhUtils.getMonseterIcon(JHJsonUtils.optionString(data[i], "mid"));
			g.transform.Find("monFames/monImage/Text").GetComponent<Text>().text = JHJsonUtils.optionString(data[i], "name");
			Button btn = g.transform.Find("GetBt").GetComponent<Button>();
			// A copy of i made in each iteration keeps each button bound to its own row rather
			// than to the final loop value.
			int shipriId = i;
			btn.onClick.AddListener(() => { pkYiYUShiZhe(JHJsonUtils.optionString(data[shipriId], "id")); });
		}
	}

	/// <summary>
	/// 打开选择出阵生物界面
	/// </summary>
	private void pkYiYUShiZhe(string id)
	{
		transform.Find("ChoiceYiYu").gameObject.SetActive(false);
		CoMonSelectUI comSelectUI = Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
		comSelectUI.transform.SetParent(GameObject.Find("Window/dialog").transform, false);

		string idd = id;
		comSelectUI.showComSelectUI((sMid) =>
		{
			comSelectUI.close();
			pkYiYUShiZhe2(idd, sMid);
		}, null, "選擇要出戰的生物", "-1");
	}
	private void pkYiYUShiZhe2(string id, string sMid){
		
		AppGlobal.UM.loding.showLoding();
		HttpUtil hu = new HttpUtil ();
		WWWForm wwf = new WWWForm ();
		wwf.AddField ("yyid",JHCodeUtil.Encrypt(id,AppGlobal.MMKey));
		wwf.AddField("userMid", JHCodeUtil.Encrypt(sMid,AppGlobal.MMKey));
		hu.resultHandler += yiYuPK_resultHandler;
		hu.post (AppGlobal.SERVER_IP + ServerAction.pkWithYiYu, wwf);
	}
	//战斗回调
	private void yiYuPK_resultHandler(WWW www, JsonData jd){
		AppGlobal.UM.loding.closeLoding();
		
		if (www.error != null) {
			UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		// State 0 only shows the message. State 5 starts the fight and then closes the panel
		// through the else branch below. State 2 refreshes the list and leaves it open. Any other
		// state just closes it.
		if(jd ["state"].ToString () == "0"){
			UM.messageRect.showMessage (jd["msg"].ToString ());//消息
			return;
		}
		if(jd ["state"].ToString () =="5"){
			AppGlobal.UM.TiLi = jd ["tili"].ToString ();
			yiyuShiZhe (jd);
            UM.messageRect.showMessage("異域挑戰者接受了你單挑的申請");
		}
		if(jd["state"].ToString ()=="2"){
			JsonData mos = jd["result"];
			RefreshYiYUList (mos);
			UM.messageRect.showMessage(jd["msg"].ToString());
		}else{
			CloseYiYu();
		}
		
	}
	/// <summary>
	/// 关闭异域使者
	/// </summary>
	public void CloseYiYu()
	{
		for (int i = 0; i < yiYuParent.childCount; i++)
		{
			Destroy(yiYuParent.GetChild(i).gameObject);
		}
		AppGlobal.UM.closeGmScritp.closeGM(yiYuPanel);
	}
	private void hu_resultHandler (WWW www, JsonData jd)
	{
		UM.loding.closeLoding ();
		// Cleared on every reply, including errors, so pkOver only sees a first-clear flag set by
		// the latest win.
		isShouCi = false;
		if (www.error != null) {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		// State 5 replaces the fight with the YiYu list and skips the guide and the result
		// handling below.
		if(jd ["state"].ToString () =="5"){
			ShowYiYueList ();
			return;
		}
		if (currentLv == UM.maoxianLevel) {
            AppGlobal.UM.newPlayerGuide.BeginLev(currentLv);//闯关新手引导
		}
		if (jd ["state"].ToString () != "1") {
			UM.messageRect.showMessage (jd ["msg"].ToString ());
			return;
		}
		UM.TiLi = jd ["tili"].ToString ();//冒险体力
		string[] playerName = new string[]{
			UM.nickName.text,
            "冒險:"+currentLv
		};

		// Stored here but applied to UM.maoxianLevel only in pkOver, so the map does not change
		// before the fight ends.
		maoxianLevel = int.Parse (jd ["maoxianlevel"].ToString ());
		int nm = 0;
		AppGlobal.UM.mingWang = jd ["mingWang"].ToString ();
		if (jd ["shengli"].ToString () == "1") {
			JsonData passStar = jd ["passStar"];
			nm = int.Parse (passStar.ToString ());
			// Keeps the best star count for each level: a stored 2 with a new 3 becomes 3, while a
			// new 1 leaves 2.
			if (UserInfoJH.userStarInfo.ContainsKey (currentLv.ToString ())) {
				if (nm > UserInfoJH.userStarInfo [currentLv.ToString ()]) {
					UserInfoJH.userStarInfo [currentLv.ToString ()] = nm;
				}
			} else {
				UserInfoJH.userStarInfo.Add (currentLv.ToString (), nm);
			}
			UM.jinBi.text = jd ["usJinBi"].ToString ();
			UserInfoJH.ShuLianDus = jd ["shuliandu"];
			JL.msgTxt.gameObject.SetActive(true);
            JL.msgTxt.text = "名望+" + jd["addMw"];
			PC.updateMonExp (jd ["newMos"]);
			JL.gameObject.SetActive (true);
			JsonData shengli = jd ["shengliData"];
            JL.expTxt.text = "經驗+"+shengli["exp"].ToString();
            JL.jinbiTxt.text = "金幣+"+shengli["jinbi"].ToString();
			if (shengli ["isShouCi"].ToString () == "1") {
				isShouCi = true;
			}
			JsonData wp = shengli ["wpData"];
			// Without wpData the reward item slot is hidden; otherwise the item is added to the
			// inventory and shown.
			if(wp == null){
				JL.wpImg.transform.parent.gameObject.SetActive(false);
			}else if(wp !=null){
				JHDataTools.addUserWuPin (wp);
				JL.setWp (wp ["wupinId"].ToString (), wp ["name"].ToString (), wp ["wpCount"].ToString ());
			}
			AD.levelDifficulty.ReshLevelDifficlty(AD);
		} else {
			JL.gameObject.SetActive (false);
		}

		PC.currentMaoXianLv = currentLv;
		// nm stays 0 on a loss, so the fight starts with zero stars.
		PC.startPK(jd,playerName,new PKControl.PkCloseHandle(pkOver),-1,nm);
		// Adventure levels are 1-based, so level n uses maoxians[n-1].
		PC.maoxGuan =MXC.maoxians[currentLv-1].transform.Find("Grade");
        
	}
	public void pkOver(){


		UM.maoxianLevel = maoxianLevel;
		JL.gameObject.SetActive (false);

		// With maoxianLevel n the marker moves to maoxians[n-1], and only when that index exists;
		// that level's image turns white.
		if (UM.maoxianLevel-1 < MXC.maoxians.Count) {
			MXC.maoxians [UM.maoxianLevel - 1].image.color = Color.white;
			selectEffGm.SetParent (MXC.maoxians [UM.maoxianLevel - 1].transform, false);
			selectEffGm.anchoredPosition = new Vector2 (0, 0);
			MXC.updateMinGame ();
		}
		if(isShouCi){
			//有完成本关可以领取的奖励
			AppGlobal.UM.newPlayerGuide.maoXianOverTalk(maoxianLevel);
		}
	}
}
