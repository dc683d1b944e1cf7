/*
 * Shows the server's list of tribes each time the panel is enabled, with one row per tribe whose
 * button sends a join request for that tribe's id. It also lets the player create a tribe.
 * zhongzuClick records the chosen race in currentZhongzu, and createBl checks the typed name and
 * that race before it posts. After a successful create, the new tribe id and diamond count go into
 * the shared UIUtilManager, and this panel is swapped for inBuLuo. Every request goes through
 * HttpUtil with the same loading overlay and error-message pattern.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NotBuluo : MonoBehaviour {
  private UIUtilManager UM;
  public Transform itemParent;
  public GameObject item;

  public Transform selectZhongzu;
  private String currentZhongzu;
  public InputField blNameTxt;
  public GameObject inBuLuo;

  /// <summary>
  /// UM is looked up once here, and every handler uses it; Unity runs Awake before the first
  /// OnEnable, so init can rely on it.
  /// </summary>
  void Awake(){
    UM = GameObject.Find("MainCameraUM").GetComponent<UIUtilManager>();
  }
  void OnEnable(){
    init();
  }
  /// <summary>
  /// Runs on every enable, so the list is refetched each time the panel opens. It posts an empty
  /// form, and the reply is handled by pkDwon_resultHandler.
  /// </summary>
  public void init(){
    UM.loding.showLoding();
    HttpUtil hu = new HttpUtil();
    WWWForm wf = new WWWForm();
    hu.resultHandler += pkDwon_resultHandler;
    hu.post(AppGlobal.SERVER_IP + ServerAction.buLuoList,wf);
  }
  private void pkDwon_resultHandler(WWW www, LitJson.JsonData jd)
  {
    // The overlay is closed before any check so that every return path hides it.
    UM.loding.closeLoding();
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
    // Any state other than "1" shows the server message and leaves the old rows in place.
    if(jd["state"].ToString()!="1"){
      UM.messageRect.showMessage(jd["msg"].ToString());
      return;
    }

    // Destroy only takes effect at the end of the frame, so childCount stays fixed during this
    // loop and every old row is reached.
    for(int i=0;i<itemParent.childCount;i++){
      GameObject.Destroy(itemParent.GetChild(i).gameObject);
    }
    if(jd["state"].ToString()=="1"){
      LitJson.JsonData buluoList = jd["data"];
      for(int i=0;i<buluoList.Count;i++){
        GameObject buluoItem = GameObject.Instantiate<GameObject>(item);
        buluoItem.transform.SetParent(itemParent, false);
        Text mingci = buluoItem.transform.Find("mingci").GetComponent<Text>();
        // The race code from the server is turned into display text by JhDataInfo.getZhongzu.
        mingci.text = JhDataInfo.getZhongzu(buluoList[i]["zhongzu"].ToString());
        Text val = buluoItem.transform.Find("val1").GetComponent<Text>();
        val.text = buluoList[i]["blName"].ToString();
        Text val2 = buluoItem.transform.Find("val2").GetComponent<Text>();
        val2.text = buluoList[i]["lv"].ToString();
        // The id is copied into a local for each pass so that each button's listener captures its
        // own row's id.
        string blid = buluoList[i]["id"].ToString();
        Button shenqin = buluoItem.transform.Find("val3").GetComponent<Button>();
        shenqin.onClick.AddListener(()=>{
          // The button is hidden at once, so the row can't send a second request; nothing here
          // shows it again.
          shenqin.gameObject.SetActive(false);
          blClick(blid);
        });
      }

      // The guide step runs only when at least one tribe is listed and the level text is exactly
      // "8".
      if(buluoList.Count>0 && UM.level.text == "8"){
        AppGlobal.UM.newPlayerGuide.shenQingBuLuo();
      }
    }
  }

  private void blClick(string blId){
    UM.loding.showLoding();
    HttpUtil hu = new HttpUtil();
    WWWForm wf = new WWWForm();
    // The id is encrypted with AppGlobal.MMKey, the same as every field this class sends.
    wf.AddField("blId", JHCodeUtil.Encrypt(blId,AppGlobal.MMKey));
    hu.resultHandler += shenQinBl_resultHandler;
    hu.post(AppGlobal.SERVER_IP + ServerAction.shenQingBuLuo, wf);
  }

  private void shenQinBl_resultHandler(WWW www, LitJson.JsonData jd)
  {
    UM.loding.closeLoding();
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
    // The message is shown for both success and failure; no other state changes.
    UM.messageRect.showMessage(jd["msg"].ToString());
    if(jd["state"].ToString()!="1"){
      return;
    }
  }

  /// <summary>
  /// The clicked option's object name becomes the race value sent by createBl, and the selection
  /// marker moves onto that option.
  /// </summary>
  public void zhongzuClick(Transform clickT){
    selectZhongzu.gameObject.SetActive(true);
    selectZhongzu.localPosition = clickT.localPosition;
    currentZhongzu = clickT.name;
  }
  public void createBl(){
    // The trimmed text is written back so the field shows what gets sent. Lengths 1 to 6 pass; for
    // example, "  ab " becomes "ab" with length 2.
    blNameTxt.text = blNameTxt.text.Trim();
    if(blNameTxt.text.Length<1 || blNameTxt.text.Length>6){
      UM.messageRect.showMessage("部落的名字應該大于1個字符小于6位");
      return;
    }
    // This stays null until zhongzuClick runs, so creating is refused until a race is picked.
    if(currentZhongzu == null){
      UM.messageRect.showMessage("請選擇你部落的種族");
      return;
    }
    UM.loding.showLoding();
    HttpUtil hu = new HttpUtil();
    WWWForm wf = new WWWForm();
    wf.AddField("blName", JHCodeUtil.Encrypt(blNameTxt.text,AppGlobal.MMKey));
    wf.AddField("zhongzu", JHCodeUtil.Encrypt(currentZhongzu,AppGlobal.MMKey));
    hu.resultHandler += createBl_resultHandler;
    hu.post(AppGlobal.SERVER_IP + ServerAction.createBl, wf);
  }
  private void createBl_resultHandler(WWW www, LitJson.JsonData jd)
  {
    UM.loding.closeLoding();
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
    UM.messageRect.showMessage(jd["msg"].ToString());
    if(jd["state"].ToString()!="1"){
      return;
    }

    UM.blId = jd["blId"].ToString();
    UM.zuanShi.text = jd["zuanshi"].ToString();
    this.gameObject.SetActive(false);
    inBuLuo.SetActive(true);
  }

  /// <summary>
  /// Posts to the same join endpoint as blClick, but with an empty form, and reuses the same result
  /// handler.
  /// </summary>
  public void blClickAll(){
    UM.loding.showLoding();
    HttpUtil hu = new HttpUtil();
    WWWForm wf = new WWWForm();
    hu.resultHandler += shenQinBl_resultHandler;
    hu.post(AppGlobal.SERVER_IP + ServerAction.shenQingBuLuo, wf);
  }
}
