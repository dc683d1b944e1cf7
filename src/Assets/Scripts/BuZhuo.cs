/*
 * Runs a creature-capture panel. init shows the creature sprite and slides two trees in. buzhuo
 * asks about using item 2000, then buzhua posts the encrypted choice to the server.
 * maichu_resultHandler removes spent items, records a captured creature and starts the chain
 * animation. Its DouDong coroutine shakes the creature three times, then branches on isGetMonster
 * into a success sequence or into GetAwake. resultMessage and isGetMonster are the shared state:
 * the handler writes them and the coroutines read them later. Both ending dialogs route both
 * buttons to close, which passes gameObject to AppGlobal.UM.destroyGm.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;

public class BuZhuo : MonoBehaviour {

	public Image moModel;
	public Image moModelShadow;
	public Image lianLeft;
	public Image lianRight;
	public Image lianDown;
	public Image lianAfter;

	public GameObject okBtGo;
	public GameObject closeBtGo;

	public RectTransform leftTree;
	public RectTransform rightTree;

	public ParticleSystem effect;

	public Material linghun;
	/// <summary>
	/// Set by the server handler and read by DouDong about 2.5 seconds later to choose the success
	/// or failure ending.
	/// </summary>
	bool isGetMonster = false;
	public Image[] lians;

    public AudioClip audioSusseed;
    public AudioClip audioFail;
	/// <summary>
	/// Replaced by the server's msg field on every reply, then shown in the result message or
	/// dialog.
	/// </summary>
	string resultMessage = "恭喜你捕抓成功";
	public void init(JsonData moInfo){
		
		// With null or empty data the panel destroys itself instead of showing anything.
		if(moInfo != null && moInfo.Count >0){
			AppGlobal.UM.showGmScritp.showGM (transform.Find ("panel").gameObject);
			okBtGo.SetActive (false);
			closeBtGo.SetActive (false);
			moModel.DOColor (Color.white,1.5f);
			// Alpha 150/255, about 0.59, keeps the shadow translucent.
			moModelShadow.color = new Color (1,1,1,150.0f/255);
			// The ok and close buttons stay hidden until the left tree finishes its 1.5 second
			// slide, so a capture cannot start during the intro.
			leftTree.DOAnchorPosX (50,1.5f).OnComplete(()=>{
				okBtGo.SetActive (true);
				closeBtGo.SetActive (true);
			});
			rightTree.DOAnchorPosX (-50,1.5f);
			moModel.overrideSprite = JhUtils.getMonseterModel (moInfo["id"].ToString());
			moModel.SetNativeSize ();
			// Scales the native sprite size to 70%: a 200x300 sprite becomes 140x210, and the
			// shadow below gets 85% of that width, 119, at a fixed height of 30.
			moModel.rectTransform.sizeDelta = new Vector2 (moModel.rectTransform.sizeDelta.x*0.7f, moModel.rectTransform.sizeDelta.y*0.7f);
			RectTransform shadowRect = moModelShadow.GetComponent<RectTransform> ();
			shadowRect.sizeDelta = new Vector2 (moModel.rectTransform.sizeDelta.x*0.85f, 30);
			// An infinite yoyo on the Y scale gives a slow breathing motion that keeps running
			// through the capture.
			moModel.rectTransform.DOScaleY (1.03f,1.2f).SetEase(Ease.InOutSine).SetLoops(-1,LoopType.Yoyo);
		}else{
			Destroy (gameObject);
		}
	}
	public void buzhuo(){
		// The first stack with wpId 2000 opens the dialog and returns, so at most one prompt
		// appears; with no such stack the request goes out with flag 0.
		foreach (WupinData wd in UserInfoJH.userWupinList.Values) {
			if(wd.wpId == "2000"){
				AppGlobal.UM.dialogisOK.openDialog ("是否使用一個靈魂鎖鏈(提升捕捉成功率)","使用","不使用",delegate {
					buzhua("1");
				},delegate {
					buzhua("0");
				});
				return;
			}
		}
		buzhua ("0");
	}
	void changeImageMat(){
		Color c = new Color (176f/255,239f/255,1,0);
		lianAfter.color = c;
		lianDown.color = c;
		lianLeft.color = c;
		lianRight.color = c;
		for (int i = 0; i < lians.Length; i++) {
			lians [i].color = c;
		}
	}
	//開始抓
	void buzhua (string isdj){
		AppGlobal.UM.loding.showLoding ();
		HttpUtil hu = new HttpUtil ();
		WWWForm wwf = new WWWForm ();
		wwf.AddField ("isdj",JHCodeUtil.Encrypt(isdj,AppGlobal.MMKey));
		hu.resultHandler += maichu_resultHandler;
		hu.post (AppGlobal.SERVER_IP + ServerAction.buZhuaMons, wwf);
	}

	/// <summary>
	/// On a network error or null JSON it returns before BeginAnimation, so the buttons stay
	/// visible and the player can try again.
	/// </summary>
	void maichu_resultHandler (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		// BeginAnimation runs before isGetMonster and resultMessage are assigned. This works
		// because DouDong only reads them after its first 0.6 second wait.
		BeginAnimation ();
		int state = JHJsonUtils.optionInt (jd, "state");
		resultMessage = jd ["msg"].ToString();
		// Any positive state means an item was spent, and it is removed locally by rmusWpId; only
		// state 2 also adds the captured creature.
		if (state >0) {
			JHDataTools.removeUserWuPin (jd ["rmusWpId"].ToString());
		}
		if (state == 2) {
			Monsters m = JHDataTools.getMonster (jd["newMos"]);
			UserInfoJH.userMonsters.Add (m.userMoId, m);
			isGetMonster = true;
		}else{
			isGetMonster = false;
		}
	}
	//抓生物
	void BeginAnimation(){
		okBtGo.SetActive (false);
		closeBtGo.SetActive (false);
		//左連上去
		lianLeft.rectTransform.DOLocalRotate (new Vector3(0,0,-50),0.4f).SetEase(Ease.InSine);
		lianLeft.GetComponent<CanvasGroup> ().DOFade (1,0.4f).SetEase(Ease.InSine);
		//右連上去
		lianRight.rectTransform.DOLocalRotate (new Vector3(0,0,50),0.4f).SetEase(Ease.InSine);
		lianRight.GetComponent<CanvasGroup> ().DOFade (1,0.4f).SetEase(Ease.InSine);
		//下島上去
		lianDown.rectTransform.DOLocalMoveY (-105,0.4f);
		lianDown.DOFade (1,0.4f).SetEase(Ease.InSine);
		//後邊圈上去
		lianAfter.rectTransform.DOLocalMoveY (-42.5f,0.4f);
		lianAfter.DOFade (1,0.4f).SetEase(Ease.InSine);
		StartCoroutine (DouDong());
	}
	//抖動
	IEnumerator DouDong(){
		// Each pass waits 0.6 s, then jolts the creature and shadow 7 units right, left, right and
		// back over about 0.17 s. Three passes take about 2.3 s, plus the final 0.2 s.
		for (int i = 0; i < 3; i++) {
			yield return new WaitForSeconds (0.6f);
			moModel.transform.DOLocalMoveX (7,0.03f);
			moModelShadow.transform.DOLocalMoveX (7,0.03f);
			yield return new WaitForSeconds (0.03f);
			moModel.transform.DOLocalMoveX (-7,0.07f);
			moModelShadow.transform.DOLocalMoveX (-7,0.07f);
			yield return new WaitForSeconds (0.07f);
			moModel.transform.DOLocalMoveX (7,0.07f);
			moModelShadow.transform.DOLocalMoveX (7,0.07f);
			yield return new WaitForSeconds (0.07f);
			moModel.transform.DOLocalMoveX (0,0.07f);
			moModelShadow.transform.DOLocalMoveX (0,0.07f);
		}
		yield return new WaitForSeconds (0.2f);
		if(!isGetMonster){
			StartCoroutine (GetAwake());
		}else{
			// Plays the particle system on the child named chenggong of moModel and fades the
			// creature out before the success dialog.
			moModel.transform.Find ("chenggong").GetComponent<ParticleSystem> ().Play ();
			moModel.DOFade (0, 0.5f);
			moModelShadow.DOFade (0, 0.5f);
			yield return new WaitForSeconds (1.5f);
            AppGlobal.UM.messageRect.showMessage(resultMessage);
            AppGlobal.UM.dialogisOK.openDialog("恭喜你捕抓成功", "確定", "取消", close, close);
			
			AppGlobal.UM.playAudio (audioSusseed,false);
		}
	}
	//抓失敗
	IEnumerator GetAwake(){
		// The chains slide outward and fade and the effect plays; after 0.5 s the creature and its
		// shadow move to x 450 over one second, then the failure dialog opens.
		lianRight.rectTransform.DOLocalMoveX (100,0.4f);
		lianRight.GetComponent<CanvasGroup> ().DOFade (0,0.4f).SetEase(Ease.InSine);
		lianLeft.rectTransform.DOLocalMoveX (-100,0.4f);
		lianLeft.GetComponent<CanvasGroup> ().DOFade (0,0.4f).SetEase(Ease.InSine);
		lianDown.rectTransform.DOLocalMoveY (-200,0.4f);
		lianDown.DOFade (0,0.4f).SetEase(Ease.InSine);
		lianAfter.DOFade (0,0.4f).SetEase(Ease.InSine);
		effect.Play ();
		yield return new WaitForSeconds (0.5f);
		moModel.transform.DOLocalMoveX (450, 1f);
		moModelShadow.transform.DOLocalMoveX (450,1f);
		yield return new WaitForSeconds (1f);
        AppGlobal.UM.dialogisOK.openDialog(resultMessage , "確定", "取消", close, close);
		AppGlobal.UM.playAudio (audioFail,false);
	}
    public void close()
    {
        AppGlobal.UM.destroyGm(gameObject);
    }
    public void closeClick()
    {
		// Only the confirming button closes the panel; the other button passes null.
		AppGlobal.UM.dialogisOK.openDialog ("確定要放棄這么可愛的生物？", "確定", "繼續捕捉", close,null);
	}
}
