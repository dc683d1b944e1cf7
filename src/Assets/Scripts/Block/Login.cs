/*
 * Runs the account login screen: it checks and remembers the typed credentials, then logs in
 * through two HTTP requests in a row. The first request goes to the main server and returns an
 * xingId. The second sends that id with device and channel data and returns the player's full
 * profile. sysnInit then fills AppGlobal, AppGlobal.UM and the UserInfoJH tables, derives the
 * session key and token from the response cookie, and either shows the main scene window or plays
 * the first-time animation.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class Login : MonoBehaviour
{
	public InputField uname;
	public InputField pwd;
	public GameObject loginGm;
	public GameObject loginUiGm;
	private GameObject scenceWindow;
	public GameObject guanfangLoginGm ;
	public GameObject quDaoGm;

    public GameObject gonggaoGm;
	private GameObject shouChongGm;

    /// <summary>
    /// Awake runs before Start, so JhSDKUtils.lg is set before JhSDKUtils.init is called. In the
    /// Windows editor, the channel login object is always hidden and the official login form is
    /// shown.
    /// </summary>
    void Awake()
	{
		if(JhSDKUtils.openQuDoLogin == false || Application.platform == RuntimePlatform.WindowsEditor){
			quDaoGm.SetActive(false);
			guanfangLoginGm.SetActive(true);
		}
		JhSDKUtils.lg = this;
	}
	
	private void Start()
	{
		JhSDKUtils.init();
		// Both objects are looked up under this object's parent. sysnInit later uses shouChongGm
		// without a null check, so Start must have run before any login reply arrives.
		shouChongGm = transform.parent.Find("ScenceWinowMain/shouChong").gameObject;
		scenceWindow = transform.parent.Find("ScenceWinowMain").gameObject;		
	}	

    public void login()
	{
		//先登録賬號
		JhSDKUtils.showlogin();		
	}

	/// <summary>
	/// The name is restored only when a saved "pwd" key exists, so both fields fill together after
	/// a first successful LoginGo.
	/// </summary>
	public void OnEnable(){
		if (PlayerPrefs.HasKey("pwd")) {
			uname.text = PlayerPrefs.GetString ("uName");
			pwd.text = PlayerPrefs.GetString ("pwd");
		}
	}

	/// <summary>
	/// The credentials are saved before the request and are kept even if the server later rejects
	/// them. The cookie, MMKey and token are cleared first, so a failed attempt leaves no earlier
	/// session values behind.
	/// </summary>
	public void LoginGo()
	{
		if (uname.text.Equals (string.Empty) || pwd.text.Equals (string.Empty)) {
			AppGlobal.UM.messageRect.showMessage ("請輸入賬號密碼");
			return;		
		}
		PlayerPrefs.SetString ("uName", uname.text);
		PlayerPrefs.SetString ("pwd", pwd.text);		
		AppGlobal.COOKIE = string.Empty;
		AppGlobal.MMKey = string.Empty;
		AppGlobal.TokenKey = string.Empty;		
		//第一步,向自己服務器請求登錄,以生成xingId
		xingLogin ();
	}
	//到自己服務器生成xingId
	private void xingLogin () {
		AppGlobal.UM.loding.showLoding();
		HttpUtil http = new HttpUtil ();
		WWWForm form = new WWWForm ();
		form.AddField("uname", JHCodeUtil.Encrypt(uname.text,AppGlobal.RegAndLoginKey));
		form.AddField("pwd", JHCodeUtil.Encrypt(pwd.text,AppGlobal.RegAndLoginKey));
		http.resultHandler += xingLogin_resultHandler;
		http.post (AppGlobal.MAIN_SERVER_IP + ServerAction.xingLogin , form);
	}

	/// <summary>
	/// Each failure path returns after closing the loading indicator, so the second request is sent
	/// only when state is "1". Both the xingId and every field of the second request are encrypted
	/// with RegAndLoginKey.
	/// </summary>
	private void xingLogin_resultHandler(WWW www,JsonData jd){
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");
			return;		
		}
		if (jd == null) {
			Debug.Log("json空的");
			return;		
		}
		if (jd["state"].ToString () != "1") {
			AppGlobal.UM.messageRect.showMessage (jd["msg"].ToString ());
			return;
		}
		AppGlobal.UM.loding.showLoding();
		HttpUtil http = new HttpUtil ();
		WWWForm form = new WWWForm ();
		form.AddField("sid",JHCodeUtil.Encrypt(jd ["xingId"].ToString (),AppGlobal.RegAndLoginKey));
		form.AddField("deviceUnique" , JHCodeUtil.Encrypt("Su|" + SystemInfo.deviceUniqueIdentifier, AppGlobal.RegAndLoginKey));
		form.AddField("pt" , JHCodeUtil.Encrypt(getPt(), AppGlobal.RegAndLoginKey));
		form.AddField("channel" , JHCodeUtil.Encrypt(JhSDKUtils.channel, AppGlobal.RegAndLoginKey));
		http.resultHandler += login_resultHandler;
		http.post (AppGlobal.SERVER_IP + ServerAction.xingLogin2 , form);
	}

	private string getPt(){
		return "android";
	}

	/// <summary>
	/// A reply can pass the state check and still be refused: an id of zero or less shows the
	/// server's msg instead of starting the session.
	/// </summary>
	public void login_resultHandler(WWW www ,JsonData jd) {
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			Debug.Log (www.error);
			AppGlobal.UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");		
			AppGlobal.UM.loding.closeLoding();
			return;			
		}
		if (jd == null) {
			Debug.Log("json空的");
			return;		
		}
		if(jd["state"].ToString() != "1"){
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			return;
		}
		int id = int.Parse (jd ["id"].ToString ());
		if (id > 0) {
			sysnInit (www, jd, id);	
		} else {
			AppGlobal.UM.messageRect.showMessage (jd["msg"].ToString());
		}
		
		
	}
	
	private void sysnInit(WWW www , JsonData jd , int id){
		AppGlobal.USER_ID = id.ToString();
		// Only the part before the first ';' is kept. For example, "k=abcdef0123456789XYZ; Path=/"
		// becomes "k=abcdef0123456789XYZ". MMKey is its last 16 characters, so Substring throws
		// when that part is shorter than 16.
		string oldCookie = www.responseHeaders ["SET-COOKIE"].Split(';')[0];
		
		AppGlobal.COOKIE = oldCookie;
		AppGlobal.MMKey = oldCookie.Substring (oldCookie.Length-16, 16);
		string token = JHCodeUtil.Encrypt (AppGlobal.USER_ID ,AppGlobal.MMKey);
		AppGlobal.TokenKey = token;
		
		AppGlobal.UM.jinBi.text = jd["jinbi"].ToString();
		AppGlobal.UM.zuanShi.text = jd["zuanshi"].ToString();
		
		// headGid may carry a colour after '&'. "12&red" sets HeadId to 12 and headIdColor to red.
		// A plain "12" changes only HeadId and leaves the earlier colour in place.
		string[] headGidAndColor = jd["headGid"].ToString().Split('&');
		if(headGidAndColor.Length>1){
			AppGlobal.UM.headIdColor = headGidAndColor[1];
		}
		AppGlobal.UM.HeadId = headGidAndColor[0];
		AppGlobal.UM.maxShangZhen = jd["maxShangZhen"].ToString(); 
		AppGlobal.UM.blId = jd["blId"].ToString();
        JHDataTools.initSkills(jd["skills"]);
        JHDataTools.initXingGe(jd["xingGe"]);
        JHDataTools.initUserWuPins(jd["userWupin"]);
        initFirend(jd["firends"]);
        UserInfoJH.ShuLianDus = jd["shuliandu"];
        
        JHDataTools.initAllMonsters(jd["mos"]);
        initVipInfo(jd["vipdes"]);
        initWpIconIds(jd["allWPiconIds"]);
		AppGlobal.usCtime = jd ["createTime"].ToString ();
		AppGlobal.UM.level.text = jd["level"].ToString();
		AppGlobal.UM.maoxianLevel = int.Parse(jd["maoxianlevel"].ToString() );
		AppGlobal.UM.vipLevel = int.Parse(jd["vipLevel"].ToString() );
		// Parsing with the invariant culture accepts a '.' decimal point on every device locale,
		// and the cast truncates the value, so "12.9" becomes 12.
		AppGlobal.UM.chongzhiRMB = (int)float.Parse(jd["rechargeRMB"].ToString() , System.Globalization.CultureInfo.InvariantCulture);
		AppGlobal.UM.vipText.text = "VIP" + AppGlobal.UM.vipLevel;

		AppGlobal.UM.mingWang = jd["mingWang"].ToString();
		// The maximum is derived from the VIP level, not read from the reply. For example, VIP 3
		// gives 60 + 3 * 10 = 90.
		AppGlobal.UM.maxTiLi = (60 + AppGlobal.UM.vipLevel * 10).ToString();
		AppGlobal.UM.TiLi = jd["tiLi"].ToString();
	
		AppGlobal.loginTime = jd["loginTime"].ToString();
		//是否首充標誌        -1是已經領取,
		int ss = JHJsonUtils.optionInt(jd, "isshouchong");
		shouChongGm.gameObject.SetActive(false);
        if (ss == 0)
		{
			shouChongGm.SetActive(true);
		    Debug.Log("1");
		}
		
		if (ss == 1 && int.Parse(AppGlobal.UM.level.text) >= 20){
		    shouChongGm.SetActive(true);
            Debug.Log("2");
		}

		if (ss == 2 && int.Parse(AppGlobal.UM.level.text) >= 25){
		    shouChongGm.SetActive(true);
		    Debug.Log("3");
		}
		
		if (ss == 3 && int.Parse(AppGlobal.UM.level.text) >= 30){
		    shouChongGm.SetActive(true);
            Debug.Log("4");
		}
		
		if (ss == -1) {
			Destroy (shouChongGm);		
		}
		
		AppGlobal.shouChongLv = ss;
		loginUiGm.SetActive(false);
		// A reply without nickName hides the notice object and starts the first-time animation.
		// Otherwise the scene window is shown and the login object is destroyed after 2 seconds.
		if (jd ["nickName"] == null) {
			gonggaoGm.SetActive(false);
			StartCoroutine (lodingFirstAnim());
		} else {
			AppGlobal.UM.nickName.text = jd ["nickName"].ToString ();
			AppGlobal.UM.setActiveForAnim (scenceWindow, true, 0, false, true);
			Destroy (loginGm, 2);
		}
		
		AppGlobal.UM.jinState = jd ["jinState"].ToString ();
		JsonData ccc = jd ["data"];
		// Only the name of the first entry in data becomes the player's title; an empty list
		// leaves _selfChenHao unchanged.
		if (ccc.Count > 0) {
			AppGlobal.UM._selfChenHao = JHJsonUtils.optionString(ccc [0], "name");			
		}
		
		JsonData starInfo = jd["starInfo"];
		initUserStarInfo(starInfo);
		
		JsonData ShiWuLianmingWanginfo = jd["swlList"];
		initShiWuLianNeedMingWang(ShiWuLianmingWanginfo);
		//渠道SDK
		JhSDKUtils.doSetRoleData();
		JhSDKUtils.doSetData("enterServer");
		AppGlobal.UM.loding.closeLoding();
		Debug.Log("登錄完成");
		
	}

	IEnumerator lodingFirstAnim(){
		yield return  new WaitForSeconds(0.1f);
		AppGlobal.UM.loding.showLoding();
		yield  return new WaitForSeconds(0.1f);
		GameObject g = (GameObject)Instantiate (Resources.Load<GameObject>("dialog/firstAnim"));
		g.transform.SetParent (transform ,false);
		// Yielding the instantiated object waits one frame before the loading indicator is closed.
		yield return g;
		AppGlobal.UM.loding.closeLoding ();
	}

	/// <summary>
	/// Each init method clears its table before filling it. The tables are dictionaries filled with
	/// Add, so a repeated key in one reply throws, but a second login does not.
	/// </summary>
	private void initWpIconIds(JsonData jd){
        UserInfoJH.AllWuPinIconIds.Clear();
		for(int i=0;i<jd.Count;i++){
			string id = jd[i]["id"].ToString();
			string iconId = jd[i]["iconId"].ToString();
            UserInfoJH.AllWuPinIconIds.Add(id, iconId);
		}
	}
	
	private void initVipInfo(JsonData jd){
		//保存vip相關的的描述
        UserInfoJH.vipLvInfos.Clear();
		for(int i=0;i<jd.Count;i++){
			int vipLevel = int.Parse(jd[i]["vipLevel"].ToString());
			int needRmb = int.Parse(jd[i]["needRmb"].ToString());
			string des = jd[i]["des"].ToString();

            UserInfoJH.vipLvInfos.Add(vipLevel,
                new VipLvInfo(){des =des,needRmb =needRmb, vipLevel=vipLevel}
			);
		}
	}
	
	private void initFirend(JsonData jd){
        UserInfoJH.friends.Clear();
		for(int i=0;i<jd.Count;i++){
			string userid = jd[i]["id"].ToString();
			string nickName = jd[i]["nickName"].ToString();
			string headId = jd[i]["headGid"].ToString();
			string level = jd[i]["level"].ToString();
			string vipLevel = jd[i]["vipLevel"].ToString();
            UserInfoJH.friends.Add(userid, new FriendInfo(){userId = userid, nickName = nickName,isFriend = true,headId = headId,level = level,vipLevel = vipLevel});
		}		
	}

	private void initShiWuLianNeedMingWang (JsonData mingWangInfo){
        UserInfoJH.mingWangNeed.Clear();
		for(int i=0;i<mingWangInfo.Count;i++){
			int lv= int.Parse(mingWangInfo[i]["lv"].ToString());
			int needExp = int.Parse(mingWangInfo[i]["needExp"].ToString());
            UserInfoJH.mingWangNeed.Add(lv, needExp);
		}

	}
	
	/// <summary>
	/// The level is kept as a string key and the star count as an int value, the reverse of the
	/// numeric keys used by initShiWuLianNeedMingWang.
	/// </summary>
	private void initUserStarInfo(JsonData userSInfo){
        UserInfoJH.userStarInfo.Clear();
        for (int i = 0; i < userSInfo.Count; i++) {
			int star = int.Parse(userSInfo[i]["star"].ToString());
			string lv = userSInfo[i]["level"].ToString();
            UserInfoJH.userStarInfo.Add(lv , star );
		}
	}
	
	public void ShowPanel(GameObject gm)
	{
		AppGlobal.UM.showGmScritp.showGM(gm);
	}
	
	public void ClosePanel(GameObject gm)
	{
		AppGlobal.UM.closeGmScritp.closeGM(gm);
	}
}
