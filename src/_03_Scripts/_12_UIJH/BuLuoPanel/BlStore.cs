/*
 * Shows the tribe warehouse and lets the player give or destroy its items. Each time the object is
 * enabled it posts the encrypted tribe id and fills the fixed warehouse slots with item icons.
 * Clicking a slot stores that item's ids and loads its details into the info panel. The member
 * list then stores a recipient uid and confirms the gift. After a successful gift or destroy, the
 * ids reset to "-1" and the response's result list redraws the slots.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using UnityEngine.UI;
public class BlStore : MonoBehaviour {
	public Transform ckParent;
	public BlwpInfo bInfo;
	public GameObject chengYuanUI;
	public Transform itemParent;
	public GameObject item;
	public List<blckItem> items=new List<blckItem>();
	/// <summary>
	/// The three ids use "-1" to mean nothing is selected, and zengSong, destroy and resertId
	/// depend on that value.
	/// </summary>
	private string currentWpId="-1";
	private string currentCkId="-1";
	private string currentUid="-1";
	/// <summary>
	/// Holds the name of the last item whose details loaded, so the gift confirmation can name it.
	/// </summary>
	private string currentWpName=string.Empty;
	void Awake () {
		// The slots are the children of ckParent in sibling order, so slot i shows result entry i.
		foreach(Transform t in ckParent){
			items.Add(t.GetComponent<blckItem>());
		}
	}
	void OnEnable () {
		getData();
	}
	/// <summary>
	/// Resets every slot to the default icon and removes its click listeners. A redraw then never
	/// stacks a second handler on a slot, and slots past the new list end up blank.
	/// </summary>
	private void RecovoryItem(){
		foreach(var bi in items){
			bi.icon.overrideSprite=AppGlobal.UM.defaultSkIcon;
			bi.btn.onClick.RemoveAllListeners();
		}
	}
	private void getData()
	{
			
			
			AppGlobal.UM.loding.showLoding();
			HttpUtil hu=new HttpUtil();
			WWWForm wf=new WWWForm();
			// The tribe id is encrypted with the shared key before posting, as every request in
			// this class does with its fields.
			wf.AddField("blId",JHCodeUtil.Encrypt(AppGlobal.UM.blId,AppGlobal.MMKey));
			hu.resultHandler+=new HttpUtil.ResultEvent(data_resultHandler);
			hu.post(AppGlobal.SERVER_IP+ServerAction.getBlCkInfo,wf);
			
	}

	
	private void data_resultHandler(WWW www,JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		if(www.error!=null)
		{
			AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
			return;
		}
		
		if(jd==null)
		{
			
			Debug.Log("json空的");
			
			return;
		}
		
		// A state of "1" means success. Any other state shows the server's msg text instead.
		if(jd["state"].ToString()=="1")
		{
			updateUI(jd);
		}
		else
		{
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			
		}
		
	}
	private void updateUI(JsonData jd){
		RecovoryItem();
		JsonData result=jd["result"];		
		// Only as many entries as there are slots are shown. With 12 results and 10 slots, results
		// 10 and 11 are dropped; with 3 results, slots 3 onward keep the default icon.
		int count=Mathf.Min(result.Count,items.Count);
		for(int i=0;i<count;i++){
			// These are declared inside the loop, so each listener's closure keeps this entry's
			// own ids rather than the last ones.
			string wpid=JHJsonUtils.optionString(result[i],"wpid");
			string ckid=JHJsonUtils.optionString(result[i],"ckid");
			items[i].icon.overrideSprite=JhUtils.getWuPiIcon(wpid);
			items[i].btn.onClick.AddListener(()=>{
				currentWpId=wpid;
				currentCkId=ckid;
				openZbInfo(currentWpId);
			});
		}
	}
	public void exit(){
		Destroy (this.gameObject);
	}
	/// <summary>
	/// 打开装备信息
	/// </summary>
	public void openZbInfo(string wpId){
		AppGlobal.UM.loding.showLoding();
		HttpUtil hu = new HttpUtil ();
		WWWForm wf = new WWWForm ();
		wf.AddField ("wpId", JHCodeUtil.Encrypt(wpId,AppGlobal.MMKey));
		hu.resultHandler += new HttpUtil.ResultEvent (canUsInfo_resultHandler);
		hu.post (AppGlobal.SERVER_IP + ServerAction.getZhuangBeiInfo, wf);	
		
	}
	private void canUsInfo_resultHandler(WWW www,JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		if(www.error!=null)
		{
			AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
			return;
		}
		
		if(jd==null)
		{
			
			Debug.Log("json空的");
			
			return;
		}
		if (jd ["state"].ToString () == "1"){
			JsonData dataJson=jd["data"];
			WupinData wpData= JHDataTools.getWuPinObj(dataJson);
			string wiId=dataJson["id"].ToString();
			string desc=string.Empty;
			string rank=JhDataInfo.getZhuangBeiPinJi(wpData.wpLevel);
			Debug.LogError("d.type="+wpData.type);
			string type = "類型:" + wpData.type;
			string gold=string.Empty;
			// A purchase price of 0 is shown as a dash.
			if(wpData.gouMaiGod==0){
				gold="購價:-";
			}else{
				gold="購價:"+wpData.gouMaiGod.ToString();
			}
			desc = wpData.description + "\n<color=#0EFF00FF>" + JHDataTools.getZhuangBeiShuXing (wpData) + "</color>";
			// For this item type, skils is a '|' separated string. Part 1 is a skill id, or "-1"
			// for none, and a real id appends that skill's race and description.
			if (wpData.type == "盤古石") {
				string[] tempsk=(wpData.skils.Split('|'));
				if(tempsk[1]!="-1"){
					desc +="("+UserInfoJH.Skills[tempsk[1]].race+")\n"+UserInfoJH.Skills[tempsk[1]].description;
				}
			}
			// Stored so the gift dialog can name the item.
			currentWpName =dataJson["name"].ToString();
			bInfo.show(wiId, desc, currentWpName, rank, type,gold);
			
		}else{
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
		}
	}
	/// <summary>
	/// 展現部落成員
	/// </summary>
	public void showJlUI(){
		// The item panel is closed before the member list is requested.
		bInfo.close();
		getBuLuoChengYuan ();
	}
	/// <summary>
	/// 獲取部落成員
	/// </summary>
	private void getBuLuoChengYuan(){
		
		AppGlobal.UM.loding.showLoding();
		HttpUtil hu=new HttpUtil();
		WWWForm wf=new WWWForm();
		wf.AddField("blId",JHCodeUtil.Encrypt(AppGlobal.UM.blId,AppGlobal.MMKey));
		hu.resultHandler+=new HttpUtil.ResultEvent(buLuoChengYuan_resultHandler);
		hu.post(AppGlobal.SERVER_IP+ServerAction.hGChengYuan,wf);
	}
	
	private void buLuoChengYuan_resultHandler(WWW www,JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		if(www.error!=null)
		{
			AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
			return;
		}
		
		if(jd==null)
		{
			
			Debug.Log("json空的");
			
			return;
		}
		if (jd ["state"].ToString () != "1") {
			AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
			return;
		}
		
		AppGlobal.UM.showGmScritp.showGM(chengYuanUI);
		// Destroy takes effect at the end of the frame, so childCount stays steady while this loop
		// removes every old row.
		for(int i=0;i<itemParent.childCount;i++){
			Destroy(itemParent.GetChild(i).gameObject);
		}
		if (jd ["state"].ToString () == "1") {
			JsonData listJD=jd["data"];
			for(int i=0;i<listJD.Count;i++) {
				
				GameObject go=(GameObject)Instantiate(item);
				go.transform.SetParent(itemParent,false);
				Text li=go.transform.Find("mingci").GetComponent<Text>();
				li.text=listJD[i]["level"].ToString();
				Text nic=go.transform.Find("val1").GetComponent<Text>();
				string ncName=listJD[i]["nickName"].ToString();
				nic.text=ncName;
				// zhiweiLv is an index into InBuLuo.zhiweiLevel, which gives the rank text.
				string mdjsStr=InBuLuo.zhiweiLevel[int.Parse(listJD[i]["zhiweiLv"].ToString())];
				Text myj=go.transform.Find("val2").GetComponent<Text>();
				myj.text=mdjsStr;
				Text gx=go.transform.Find("val3").GetComponent<Text>();
				gx.text=listJD[i]["gongxian"].ToString();
				Text yzc=go.transform.Find("val4").GetComponent<Text>();
				yzc.text=listJD[i]["zhouGongXian"].ToString();
				Text hk=go.transform.Find("val5").GetComponent<Text>();
				// lastTime is parsed as a date and shown as year-month-day only.
				hk.text=System.DateTime.Parse(listJD[i]["lastTime"].ToString()).ToString("yyyy-MM-dd");
				string crurruid=listJD[i]["uid"].ToString();
				// Clicking a row stores its uid and asks the player to confirm giving the selected
				// item to that member.
				go.GetComponent<Button>().onClick.AddListener(()=>{
					currentUid=crurruid;
					AppGlobal.UM.dialogisOK.openDialog("確定將<color=red>【"+currentWpName+"】</color>贈予<color=Yellow>"+ncName+"</color>?","確定","取消",zengSong);
				});
			}
		}
		
	}
	private void zengSong(){
		if(currentWpId=="-1"){
			AppGlobal.UM.messageRect.showMessage("請先選擇要贈送的物品!");
			return;
		}
		// With no member chosen the uid is still "-1", which parses to -1 and is refused here.
		int id=int.Parse(currentUid);
		if(id<=0){
			AppGlobal.UM.messageRect.showMessage("請先選擇要贈送的人!");
			return;
		}
		AppGlobal.UM.loding.showLoding();
		HttpUtil hu=new HttpUtil();
		WWWForm wf=new WWWForm();
		wf.AddField("blId",JHCodeUtil.Encrypt(AppGlobal.UM.blId,AppGlobal.MMKey));
		wf.AddField("zuid",JHCodeUtil.Encrypt(currentUid,AppGlobal.MMKey));
		wf.AddField("zwpid",JHCodeUtil.Encrypt (currentWpId,AppGlobal.MMKey));
		wf.AddField("ckid",JHCodeUtil.Encrypt (currentCkId,AppGlobal.MMKey));
		hu.resultHandler+=new HttpUtil.ResultEvent(zengSong_resultHandler);
		hu.post(AppGlobal.SERVER_IP+ServerAction.zengSongTCY,wf);
		
	}
	
	private void zengSong_resultHandler(WWW www,JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		
		if(www.error!=null)
		{
			AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
			return;
		}
		
		if(jd==null)
		{
			
			Debug.Log("json空的");
			
			return;
		}
		
		
		// The server message is shown whether the gift succeeded or not.
		AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
		
		if(jd["state"].ToString()=="1")
		{
			resertId();
			AppGlobal.UM.closeGmScritp.closeGM(chengYuanUI);
			// The success response carries the refreshed warehouse list under result, and updateUI
			// redraws the slots from it.
			updateUI(jd);
		}
		
		
		
	}
	private void resertId(){
		currentWpId="-1";
		currentCkId="-1";
		currentUid="-1";
	}
	public void destroy(){
		// Destroying needs only a selected item, not a member.
		if(currentWpId=="-1"){
			AppGlobal.UM.messageRect.showMessage("請先選擇要銷毀的物品!");
			return;
		}
		AppGlobal.UM.dialogisOK.openDialog("確定要摧毀該物品嗎?","確定","取消",sureDestroy);
	}
	private void sureDestroy(){
		AppGlobal.UM.loding.showLoding();
		HttpUtil hu=new HttpUtil();
		WWWForm wf=new WWWForm();
		wf.AddField("blId",JHCodeUtil.Encrypt(AppGlobal.UM.blId,AppGlobal.MMKey));
		wf.AddField("zwpid",JHCodeUtil.Encrypt (currentWpId,AppGlobal.MMKey));
		wf.AddField("ckid",JHCodeUtil.Encrypt (currentCkId,AppGlobal.MMKey));
		hu.resultHandler+=new HttpUtil.ResultEvent(destroy_resultHandler);
		hu.post(AppGlobal.SERVER_IP+ServerAction.destroyCkwp,wf);
		
	}
	
	private void destroy_resultHandler(WWW www,JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		if(www.error!=null)
		{
			AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
			return;
		}
		
		if(jd==null)
		{
			
			Debug.Log("json空的");
			
			return;
		}
		AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
		
		if(jd["state"].ToString()=="1")
		{
			// Closes the info panel because the item it showed no longer exists.
			bInfo.close();
			resertId();
			AppGlobal.UM.closeGmScritp.closeGM(chengYuanUI);
			updateUI(jd);
		}
		
		
		
	}
}
