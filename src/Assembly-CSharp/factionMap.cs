/*
 * Builds the faction map's team markers from a server payload. Entries under "mapInfo" become
 * clickable challenge targets, and entries under "mapOther" become markers that only show a
 * message. A marker is drawn only when its roomId has a team count in the matching renshuInfo
 * list. Each marker is placed on a distinct random point from a fixed table of 20. goPk sends a
 * challenge only when the FightOfFaction found in the parents reports the user as leader. Its
 * reply either redraws the map from the returned data or hides the map and passes the message to
 * that FightOfFaction.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class factionMap : MonoBehaviour {
  public Transform mapContent;
  private FightOfFaction fac;
  public Button facMonBtn;
  //出生點
  private Vector3[] borthPoins = new Vector3[20] {
    new Vector3(-690.5f,-673.5f,0),
    new Vector3(609.5f,-521.5f,0),
    new Vector3(-1240.5f,452.5f,0),
    new Vector3(766.5f,181.5f,0),
    new Vector3(-283.5f,-422.5f,0),
    new Vector3(1030.5f,-725.5f,0),
    new Vector3(1078.5f,-354.5f,0),
    new Vector3(531.5f,633.5f,0),
    new Vector3(-412.5f,57.5f,0),
    new Vector3(1177.5f,523.5f,0),
    new Vector3(126.5f,-200.5f,0),

    new Vector3(-844.5f,-339.5f,0),
    new Vector3(-293.5f,619.5f,0),
    new Vector3(220.5f,175.5f,0),
    new Vector3(-1151.5f,-47.5f,0),
    new Vector3(415.5f,8.5f,0),
    new Vector3(-928.5f,-119.8f,0),
    new Vector3(976.5f,89.5f,0),
    new Vector3(190.5f,642.5f,0),

    new Vector3(-992.5f,567.5f,0)
  };

  void Awake(){
    // fac is found among the parents once, and goPk depends on it for the leader check and the
    // current room id.
    fac = BuZhenDragMe.FindInParents<FightOfFaction>(gameObject);
  }

  private void clearOldBtns(){
    // Destroy is deferred, so the old markers stay until the end of the frame while the new ones
    // are being added.
    foreach(Transform t in mapContent){
      GameObject.Destroy(t.gameObject);
    }
  }

  public void updateUI(LitJson.JsonData jd){
    clearOldBtns();
    LitJson.JsonData mapInfo = jd["mapInfo"]["info"];
    LitJson.JsonData mapOtherInfo = jd["mapOther"]["info"];
    // Slots are drawn for both lists up front, so every entry has an index even if it is later
    // skipped.
    List<Vector3> borthPoint = getBorthRect(mapInfo.Count+mapOtherInfo.Count);
    // This maps roomId to its team count ct. Add throws on a repeated roomId. A missing renshuInfo
    // leaves the map empty, which hides every entry of that list.
    Dictionary<string,string> zhanDouInfo = new Dictionary<string, string>();
    LitJson.JsonData zdInfo = JHJsonUtils.optionJson(jd["mapInfo"],"renshuInfo");
    if(zdInfo != null){
      for(int i=0;i<zdInfo.Count;i++){
        string roomIdKey = JHJsonUtils.optionString(zdInfo[i],"roomId");
        string ct = JHJsonUtils.optionString(zdInfo[i],"ct");
        zhanDouInfo.Add(roomIdKey,ct);
      }
    }
    Dictionary<string,string> zhanDouInfoOther = new Dictionary<string, string>();
    LitJson.JsonData zdInfoOther = JHJsonUtils.optionJson(jd["mapOther"],"renshuInfo");
    if(zdInfoOther != null){
      for(int i=0;i<zdInfoOther.Count;i++){
        string roomIdKey = JHJsonUtils.optionString(zdInfoOther[i],"roomId");
        string ct = JHJsonUtils.optionString(zdInfoOther[i],"ct");
        zhanDouInfoOther.Add(roomIdKey,ct);
      }
    }
    for(int i=0;i<mapInfo.Count;i++){
      var map = mapInfo[i];
      int mid = JHJsonUtils.optionInt(map,"mid");
      // Entries with mid of 0 or less, or whose room has no team count, get no marker, and their
      // slot stays unused.
      if(mid > 0){
        string id = JHJsonUtils.optionString(map,"roomId");
        int zhiweiLv = JHJsonUtils.optionInt(map,"zhiweiLv");
        string blName = JHJsonUtils.optionString(map,"blName");
        if(zhanDouInfo.ContainsKey(id)){
          string rs = zhanDouInfo[id];
          GameObject monster = GameObject.Instantiate<GameObject>(facMonBtn.gameObject,mapContent,false);
          monster.SetActive(true);
          monster.GetComponent<Image>().overrideSprite = JhUtils.getMonseterModel(mid.ToString());
          monster.GetComponent<Image>().SetNativeSize();
          float suoFang = 0.6f;
          // The model is set to native size and then scaled to 60%; for example, 200x150 becomes
          // 120x90.
          monster.GetComponent<Image>().rectTransform.sizeDelta = monster.GetComponent<Image>().rectTransform.sizeDelta*suoFang;
          monster.GetComponentInChildren<Text>().text = blName+"("+InBuLuo.zhiweiLevel[zhiweiLv]+")"+"\n<color=yellow>("+rs+"人隊伍)</color>";
          monster.GetComponent<Button>().onClick.AddListener(()=>{
            // id is local to each pass, so each button challenges its own room.
            goPk(id);
          });
          //上下悬浮
          Sequence mySequence = DOTween.Sequence();
          // Each marker scales Y to 0.98 and back to 1, taking a random 0.3 to 0.8 seconds per
          // step, and loops forever.
          float time = UnityEngine.Random.Range(0.3f, 0.8f);
          Tweener t1 = monster.transform.DOScaleY(0.98f, time);
          mySequence.Append(t1);
          t1 = monster.transform.DOScaleY(1f, time);
          mySequence.Append(t1);
          mySequence.SetLoops(-1,LoopType.Yoyo);
          monster.GetComponent<RectTransform>().anchoredPosition = borthPoint[i];
        }
      }
    }
    for(int i=0;i<mapOtherInfo.Count;i++){
      var map = mapOtherInfo[i];
      string id = JHJsonUtils.optionString(map,"roomId");
      int zhiweiLv = JHJsonUtils.optionInt(map,"zhiweiLv");
      string blName = JHJsonUtils.optionString(map,"blName");
      string mid = JHJsonUtils.optionString(map,"mid");
      if(zhanDouInfoOther.ContainsKey(id)){
        string rs = zhanDouInfoOther[id];
        GameObject monster = GameObject.Instantiate<GameObject>(facMonBtn.gameObject,mapContent,false);
        monster.SetActive(true);
        monster.GetComponent<Image>().overrideSprite = JhUtils.getMonseterModel(mid.ToString());
        monster.GetComponent<Image>().SetNativeSize();
        float suoFang = 0.6f;
        monster.GetComponent<Image>().rectTransform.sizeDelta = monster.GetComponent<Image>().rectTransform.sizeDelta*suoFang;
        monster.GetComponentInChildren<Text>().text = blName+"("+InBuLuo.zhiweiLevel[zhiweiLv]+")"+"\n<color=yellow>("+rs+"人隊伍)</color>";
        monster.GetComponent<Button>().onClick.AddListener(()=>{
          AppGlobal.UM.messageRect.showMessage("該隊伍正在戰斗中,無法挑戰!");
        });
        // Only these markers turn on their child "Image", which sets them apart from challengeable
        // ones.
        monster.transform.Find("Image").gameObject.SetActive(true);
        //上下悬浮
        Sequence mySequence = DOTween.Sequence();
        float time = UnityEngine.Random.Range(0.3f, 0.8f);
        Tweener t1 = monster.transform.DOScaleY(0.98f, time);
        mySequence.Append(t1);
        t1 = monster.transform.DOScaleY(1f, time);
        mySequence.Append(t1);
        mySequence.SetLoops(-1,LoopType.Yoyo);
        // The offset by mapInfo.Count keeps these slots apart from the first list's; with 3 and 2
        // entries, these use slots 3 and 4.
        monster.GetComponent<RectTransform>().anchoredPosition = borthPoint[i+mapInfo.Count];
      }
    }
    zhanDouInfo.Clear();
    zhanDouInfo = null;
    zhanDouInfoOther.Clear();
    zhanDouInfoOther = null;
    borthPoint.Clear();
    borthPoint = null;
  }

  /// <summary>
  /// Copies the table and takes min(number, 20) random points, removing each one once picked so
  /// none repeats. The Vector2 conversion drops z, but every z in the table is 0, so Remove still
  /// finds the entry.
  /// </summary>
  private List<Vector3> getBorthRect(int number){
    List<Vector3> points = new List<Vector3>();
    foreach(Vector3 v in borthPoins){
      points.Add(v);
    }
    List<Vector3> borthPos = new List<Vector3>();
    number = Mathf.Min(number,points.Count);
    for(int i=0;i<number;i++){
      Vector2 vet = points[UnityEngine.Random.Range(0,points.Count)];
      borthPos.Add(vet);
      points.Remove(vet);
    }
    return borthPos;
  }

  public void goPk(string id){
    // Non-leaders only get a message, and no request is sent.
    if(!fac.isFangZhu()){
      AppGlobal.UM.messageRect.showMessage("你不是隊長,無法進行該操作!");
      return;
    }
    AppGlobal.UM.loding.showLoding();
    HttpUtil hu = new HttpUtil();
    WWWForm wf = new WWWForm();
    // Both the user's current room and the target room are sent, each encrypted with
    // AppGlobal.MMKey.
    wf.AddField("roomId", JHCodeUtil.Encrypt(fac.getCurrentRoomId(),AppGlobal.MMKey));
    wf.AddField("otherRoomId", JHCodeUtil.Encrypt(id,AppGlobal.MMKey));
    hu.resultHandler += goBlPK_resultHandler;
    hu.post(AppGlobal.SERVER_IP + ServerAction.goBlPK, wf);
  }
  private void goBlPK_resultHandler(WWW www, LitJson.JsonData jd)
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
    // The message shows for every state. State "2" carries map data and redraws the map, state "1"
    // hides the map and forwards the message to fac, and other states change nothing.
    AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
    if(jd["state"].ToString() == "2"){
      updateUI(jd);
    }else if(jd["state"].ToString() == "1"){
      this.gameObject.SetActive(false);
      fac.showBtnMsg(jd["msg"].ToString());
    }
  }
}
