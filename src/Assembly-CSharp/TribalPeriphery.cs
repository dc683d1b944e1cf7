/*
 * Polls the tribe boss state every five seconds while enabled. It shows the boss model and
 * remaining HP, remaining attempts, the tribe damage ranking, and the contribution and resource
 * totals. canGet decides whether each reply schedules the next poll, and first limits the loading
 * overlay to the first request. tzBoss starts a fight; on success polling stops, and the fight's
 * close callback starts it again through goGetInfo. close stops polling, clears a red-point flag
 * and destroys the panel.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TribalPeriphery : MonoBehaviour {
  public Transform itemParent;
  public Text shengMing;
  public Text coldText;
  public Image modelImg;
  public GameObject promp;
  public Text gongxianText;
  public Text ziYuanText;
  public RectTransform shadow;
  private Text[] paiItems;
  private bool canGet = false;
  private bool first = true;
  void Awake(){
    // The ranking rows are every Text under itemParent, collected once in hierarchy order. The
    // model also gets an endless yoyo squash with a random period of 0.6 to 1.2 seconds.
    paiItems = itemParent.GetComponentsInChildren<Text>();
    first = true;
    canGet = true;
    float time = UnityEngine.Random.Range(0.6f, 1.2f);
    modelImg.transform.DOScale(new Vector3(1f, 0.98f, 1f), time).SetEase(Ease.InOutSine).SetLoops(-1,LoopType.Yoyo);
  }

  void OnEnable(){
    goGetInfo();
  }
  private void getBossInfo(){
    // first is never set back to true, so only the first request of this instance shows the
    // overlay; later polls run silently.
    if(first){
      AppGlobal.UM.loding.showLoding();
      first = false;
    }
    
    HttpUtil hu = new HttpUtil();
    WWWForm wf = new WWWForm();
    hu.resultHandler += getBossInfo_result;
    hu.post(AppGlobal.SERVER_IP + ServerAction.getBuLuoBossInfo,wf);
  }

  private void getBossInfo_result(WWW www, LitJson.JsonData jd)
  {
    AppGlobal.UM.loding.closeLoding();
    // The next poll is scheduled before the reply is checked, so polling goes on through network
    // errors and error states until canGet is cleared.
    if(canGet){
      this.Invoke("getBossInfo",5f);
    }
    if (www.error != null)
    {
      AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
      return;
    }
    if (jd == null)
    {
      Debug.Log("json空的");
      return;
    }
    // Only state "0" counts as an error here; any other state is rendered.
    if(jd["state"].ToString() == "0"){
      AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
      return;
    }
    updateUI(jd);
  }

  private void updateUI(LitJson.JsonData jd){
    // The view is first reset to its no-boss defaults, which are replaced only when the first
    // bossData entry has leftHp above 0.
    promp.SetActive(true);
    modelImg.overrideSprite = AppGlobal.UM.defaultSkIcon;
    shadow.gameObject.SetActive(false);
    shengMing.text = "當前生命值:0";
    shengMing.gameObject.SetActive(false);
    LitJson.JsonData bossData = jd["bossData"];
    if(bossData.Count > 0){
      int leftHp = JHJsonUtils.optionInt(bossData[0],"leftHp");
      int mid = JHJsonUtils.optionInt(bossData[0],"mid");
      if(leftHp>0){
        promp.SetActive(false);
        modelImg.overrideSprite = JhUtils.getMonseterModel(mid.ToString());
        modelImg.SetNativeSize();
        shadow.gameObject.SetActive(true);
        // The shadow is 80% of the model's native width with a fixed height of 35; for example, a
        // width of 250 gives 200.
        shadow.sizeDelta = new Vector2(modelImg.rectTransform.sizeDelta.x*0.8f,35);
        shengMing.text = "當前生命值:"+leftHp;
        shengMing.gameObject.SetActive(true);
      }
    }
    LitJson.JsonData userData = jd["userData"];
    int pkCount = 0;
    if(userData.Count > 0){
      pkCount = JHJsonUtils.optionInt(userData[0],"pkCount");
    }
    // Remaining attempts are 1 minus pkCount, so pkCount 0 shows 1 and pkCount 1 shows 0. pkCount
    // stays 0 when userData is empty.
    coldText.text = "可挑戰次數："+(1-pkCount);
    
    LitJson.JsonData buluoData = jd["buluoData"];
    // Rows past the end of buluoData get a dash; for example, with 5 rows and 3 tribes, rows 4 and
    // 5 read "4.  -" and "5.  -".
    for(int i=0;i<paiItems.Length;i++){
      if(i < buluoData.Count){
        paiItems[i].text = (i+1)+". "+buluoData[i]["blName"]+"<size=25><color=#FB4848FF> "+buluoData[i]["sh"]+"</color></size>";
      }else{
        paiItems[i].text = (i+1)+".  -";
      }
    }
    // Both totals come from the first zyAndGx entry.
    gongxianText.text = JHJsonUtils.optionInt(jd["zyAndGx"][0],"canGongXian").ToString();
    ziYuanText.text = JHJsonUtils.optionInt(jd["zyAndGx"][0],"ziyuan").ToString();
  }
  private void goGetInfo(){
    canGet = true;
    getBossInfo();
  }
  private void cancelGetInfo(){
    // Both steps are needed: CancelInvoke drops a poll that is already queued, and the cleared
    // flag stops a reply still in flight from queuing another.
    canGet = false;
    this.CancelInvoke("getBossInfo");
  }
  public void tzBoss(){
    AppGlobal.UM.loding.showLoding();
    HttpUtil hu = new HttpUtil();
    WWWForm wf = new WWWForm();
    hu.resultHandler += huPk_resultHandler;
    hu.post(AppGlobal.SERVER_IP + ServerAction.pkBlBoss, wf);
  }
  private void huPk_resultHandler(WWW www, LitJson.JsonData jd)
  {
    AppGlobal.UM.loding.closeLoding();
    if (www.error != null)
    {
      AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
      return;
    }
    if (jd == null)
    {
      Debug.Log("json空的");
      return;
    }
    if(jd["state"].ToString() == "0"){
      AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
      return;
    }
    // Polling is paused for the fight; the PkCloseHandle passed below starts it again when the
    // fight window closes.
    cancelGetInfo();
    AppGlobal.UM.PC.JL.gameObject.SetActive(true);
    AppGlobal.UM.PC.JL.msgTxt.gameObject.SetActive(true);
    AppGlobal.UM.PC.JL.expTxt.text = "資源+"+jd["ziyuan"].ToString();
    AppGlobal.UM.PC.JL.jinbiTxt.text = "貢獻+"+jd["gongxiang"].ToString();
    AppGlobal.UM.PC.JL.msgTxt.text = jd["msg"].ToString();
    string bossName = jd["BOSSName"].ToString();
		string[] nameArr = new string[2]{AppGlobal.UM.nickName.text,bossName};
		AppGlobal.UM.PC.currentMaoXianLv = -1;//清除當前冒險關
		AppGlobal.UM.PC.startPK(jd, nameArr,new PKControl.PkCloseHandle(()=>{
			goGetInfo();
		}),2,0,null);
  }
  /// <summary>
  /// Stops polling first, so no scheduled call runs against the destroyed object. It then resets
  /// the "blzzResult" red point to "0" and removes the tips held for the sibling blBoss.
  /// </summary>
  public void close(){
    cancelGetInfo();
    GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().setRedPointData("blzzResult","0");
    AppGlobal.UM.DestoryTipsHas(this.transform.parent.Find("blBoss"));
    GameObject.Destroy(this.gameObject);
  }
}
