using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Panel that lists the guides for one level, shows the text of a selected guide, lets the player
/// like a guide once and lets them submit their own guide. Each request is an HttpUtil post whose
/// fields are encrypted with JHCodeUtil and AppGlobal.MMKey, and each result handler closes the
/// loading overlay that its request opened.
/// </summary>
public class MaoXianGongLv : MonoBehaviour {
	
	public Button maoXianItem;//攻略项
	public Transform parentContent;//攻略项父容器
	public Text currentTxt;//当前攻略
	
	public Button goodBt;
	public GameObject editorGm;//编辑攻略界面.
	public InputField contentTxt;
	
	/// <summary>
	/// Level whose guides are shown. openGl sets it, upGongLv sends it with a new guide, and
	/// editGongLv checks it against AppGlobal.UM.maoxianLevel.
	/// </summary>
	private int opLv=1;
	
	/// <summary>
	/// Holds the ids that already have list items. It is never cleared, so an id that was loaded
	/// once is skipped on every later load in this panel.
	/// </summary>
	private List<string> dic=new List<string>();//用于拦截重复赋值问题.
	private List<string> zanS=new List<string>();//一个人每条攻略只能赞一次..
	
	/// <summary>
	/// Id of the guide that was clicked last. doGood likes this id, so doGood relies on itemClick
	/// having run first.
	/// </summary>
	private string currentId="-1";
	
	public void openGl(string lv){
		opLv=int.Parse(lv);
		// The like button stays hidden until itemClick picks a guide.
		goodBt.gameObject.SetActive(false);
		AppGlobal.UM.loding.showLoding();
		HttpUtil ht=new HttpUtil();
		WWWForm form=new WWWForm();	
		form.AddField("lv",JHCodeUtil.Encrypt(lv,AppGlobal.MMKey));
		ht.resultHandler+=getMaoXianGlv_resultHandler;
		ht.post(AppGlobal.SERVER_IP+ServerAction.getMaoXianGlv,form);
	}
	void getMaoXianGlv_resultHandler(WWW www, JsonData jd){
		AppGlobal.UM.loding.closeLoding();
		
		if(www.error!=null){//连接失败后提示
			AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
			// A connection error or a null json destroys the whole panel. A state other than "1"
			// only shows the server message and keeps the panel open.
			Destroy(gameObject);
			return;
		}
		if(jd==null){
			Destroy(gameObject);
			Debug.Log("json空的");
			return;
		}
		if(jd["state"].ToString()!="1"){
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());			
			return;
		}
		// Destroy takes effect at the end of the frame, so childCount stays the same while this
		// loop runs and every old child is removed.
		for(int i=0;i<parentContent.childCount;i++){
			Destroy(parentContent.GetChild(i).gameObject);
		}
		
		JsonData D1=jd["d1"];
		
		for(int i=0;i<D1.Count;i++){
			if(dic.Contains(D1[i]["id"].ToString())){
				continue;
			}
			dic.Add(D1[i]["id"].ToString());
			
			Button bt=Instantiate<Button>(maoXianItem);
			bt.transform.Find("Text").GetComponent<Text>().text=D1[i]["nickName"].ToString();
			bt.transform.Find("good/zan").GetComponent<Text>().text="×"+D1[i]["good"].ToString();
			bt.transform.SetParent(parentContent,false);
			// tId is declared inside the loop, so each listener keeps its own id.
			string tId=D1[i]["id"].ToString();
			// Only the first d1 entry opens at once, so its text loads together with the list. If
			// that id was skipped as a duplicate, no guide opens.
			if(i==0){
				itemClick(tId);
			}
			bt.onClick.AddListener(delegate{
				itemClick(tId);
			});
		}
		JsonData D2=jd["d2"];
		
		// The d2 entries are listed after d1 in the same way, but none of them opens at once.
		for(int i=0;i<D2.Count;i++){
			if(dic.Contains(D2[i]["id"].ToString())){
				continue;
			}
			dic.Add(D2[i]["id"].ToString());
			Button bt=Instantiate<Button>(maoXianItem);
			bt.transform.Find("Text").GetComponent<Text>().text=D2[i]["nickName"].ToString();
			bt.transform.Find("good/zan").GetComponent<Text>().text="×"+D2[i]["good"].ToString();
			bt.transform.SetParent(parentContent,false);
			string tId=D2[i]["id"].ToString();
			bt.onClick.AddListener(delegate{
				itemClick(tId);
			});
		}
	}
	void itemClick( string id){

		// The like button shows only for guides that are not in zanS.
		if(!zanS.Contains(id)){
			goodBt.gameObject.SetActive(true);
		}else{
			goodBt.gameObject.SetActive(false);
		}
		// Clears the editor input each time a guide is selected.
		contentTxt.text=string.Empty;
		currentId=id;
		AppGlobal.UM.loding.showLoding();
		HttpUtil ht=new HttpUtil();
		WWWForm form=new WWWForm();
		form.AddField("id",JHCodeUtil.Encrypt(id,AppGlobal.MMKey));
		ht.resultHandler+=getMaoXianGlvInfo_resultHandler;
		ht.post(AppGlobal.SERVER_IP+ServerAction.getMaoXianGlvInfo,form);
	}
	void getMaoXianGlvInfo_resultHandler(WWW www, JsonData jd){
		AppGlobal.UM.loding.closeLoding();
		if(www.error!=null){//连接失败后提示
			AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
			return;
		}
		if(jd==null){
			Debug.Log("json空的");
			return;
		}
		if(jd["state"].ToString()!="1"){
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());			
			return;
		}
		currentTxt.text=jd["des"].ToString();
	}
	public void close(){
		
		Destroy(gameObject);
	}
	public void doGood(){
		// The id is recorded before the request is sent, so the like button stays hidden for this
		// guide even if the request fails.
		zanS.Add(currentId);
		AppGlobal.UM.loding.showLoding();
		goodBt.gameObject.SetActive(false);
		HttpUtil ht=new HttpUtil();
		WWWForm form=new WWWForm();	
		form.AddField("currentId",JHCodeUtil.Encrypt(currentId,AppGlobal.MMKey));
		ht.resultHandler+=doGood_resultHandler;
		ht.post(AppGlobal.SERVER_IP+ServerAction.doGood,form);
	}
	void doGood_resultHandler(WWW www, JsonData jd){
		AppGlobal.UM.loding.closeLoding();
		
		if(www.error!=null){//连接失败后提示
			AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
			return;
		}
		if(jd==null){
			Debug.Log("json空的");
			return;
		}
		AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());		
	}
	public void editGongLv(){//编辑攻略前.
		// Writing a guide needs maoxianLevel to be strictly above opLv. For example, at
		// maoxianLevel 5 a guide can be written for level 4 but not for level 5.
		if(AppGlobal.UM.maoxianLevel<=opLv){
			AppGlobal.UM.messageRect.showMessage("通過本關卡，即可編寫該關卡攻略！");
			return;
		}
		editorGm.SetActive(true);
	}
	public void edCloseOk(){
		editorGm.SetActive(false);
	}
	public void upGongLv(){//编辑上传
		// The minimum counts the trimmed text, while the maximum counts the raw text. So 10
		// letters plus trailing spaces pass the first check, and the spaces still count toward the
		// 388 limit.
		if(contentTxt.text.Trim().Length<10){
			AppGlobal.UM.messageRect.showMessage("攻略最少10個字噢");			
			return;
		}
		if(contentTxt.text.Length>388){
			AppGlobal.UM.messageRect.showMessage("攻略最高支持388個字符,當前："+contentTxt.text.Length);
			return;
		}
		AppGlobal.UM.loding.showLoding();
		HttpUtil ht=new HttpUtil();
		WWWForm form=new WWWForm();	
		form.AddField("txt",JHCodeUtil.Encrypt(contentTxt.text,AppGlobal.MMKey));
		form.AddField("lv",JHCodeUtil.Encrypt(opLv+"",AppGlobal.MMKey));
		ht.resultHandler+=upGongLv_resultHandler;
		ht.post(AppGlobal.SERVER_IP+ServerAction.upGongLv,form);
	}
	void upGongLv_resultHandler(WWW www, JsonData jd){
		AppGlobal.UM.loding.closeLoding();
		if(www.error!=null){//连接失败后提示
			AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
			return;
		}
		if(jd==null){
			Debug.Log("json空的");
			return;
		}
		AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
		// The server message shows in every case, but the editor closes only when state is "1".
		if(jd["state"].ToString()!="1"){
			return;
		}
		editorGm.SetActive(false);
	}
}
