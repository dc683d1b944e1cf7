/*
 * Runs a card-draw gift. Five cards first show reward icons face up, and the card holding id "54"
 * gets the S label and an effect. After a level check, Begin flips the cards, gathers them in the
 * middle, plays a shuffle motion and spreads them out again. Clicking a card back posts to the
 * server. On success, the item is added to the inventory and ToSucceed reveals the clicked card
 * with the last reward id while dealing the other four ids onto the remaining cards. The mask
 * object blocks input during animations, and Close destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using LitJson;

public class PumpingCard : MonoBehaviour
{
	public Transform[] cards;
	public Button begin;
	public Text clickText;
	public GameObject mask;
	public Image blackMask;
	/// <summary>
	/// Five ids. The last one is always shown on the clicked card by ResultIcon, and randomCard
	/// looks for "54" to place the S effect.
	/// </summary>
	string[] rewardId = {"36", "32", "51", "18", "54"};
	/// <summary>
	/// Working pool consumed by randomCard. It is empty after each call and is refilled before the
	/// next.
	/// </summary>
	List<string> rewardIdList = new List<string>();
	Vector3[] OriginalPosition;
	public GameObject clickEffect;
	public GameObject LineEffect;
	public GameObject SzbEffect;
	public AudioClip resultAudio;
	/// <summary>
	/// Stays -1 until a card is clicked; randomCard treats -1 as "no card to skip".
	/// </summary>
	int clickNum = -1;
	/// <summary>
	/// Index of the card that received "54" in the first deal. ShowS_Effect uses it to place and
	/// later remove the effect.
	/// </summary>
	int originalS_Num;
	bool hideButton;
	void Awake()
	{
		OriginalPosition = new Vector3[cards.Length];
		for (int i = 0; i < cards.Length; i++) {
			// Copy of i for the closure. Capturing the loop variable itself would hand every
			// listener its final value.
			int tmp = i;
			cards [i].Find ("back").GetComponent<Button> ().onClick.AddListener (() => {
				ClickCard(tmp);
			});
		}
		for (int i = 0; i < rewardId.Length; i++) {
			rewardIdList.Add (rewardId [i]);
		}
		// First deal: all five ids spread over cards 0 to 4, with nothing skipped.
		randomCard(clickNum);
	}

    void OnEnable()
    {
        AppGlobal.UM.playBtClickAudio("click");
        for (int i = 0; i < cards.Length; i++)
        {
            ChangeCard(cards[i], false);
        }
        mask.gameObject.SetActive(true);
        StartCoroutine(ShowS_Effect(true));
        // Input stays blocked for 0.5 s while the cards turn face up.
        Invoke("CloseMask", 0.5f);
    }

	IEnumerator ShowS_Effect(bool show)
	{
		if (show) {
			yield return new WaitForSeconds (0.3f);
			var effectGo = Instantiate(SzbEffect, cards[originalS_Num]) as GameObject;
			effectGo.transform.localPosition = new Vector3 (0, 70, 0);
		} else {
			// Finds the effect by the name Unity gives an instance, so the SzbEffect prefab must
			// be named Szhuangbei.
			Destroy (cards [originalS_Num].Find ("Szhuangbei(Clone)").gameObject);
		}
	}
	void CloseMask()
	{
		mask.gameObject.SetActive (false);
	}
	public void Begin()
	{
        if (int.Parse(AppGlobal.UM.level.text) < 20)
        {
            AppGlobal.UM.messageRect.showMessage("進行開服大禮包抽獎需要食物鏈到達20級，快去提升食物鏈吧！！");
            return;
        }
		StartCoroutine (cardShuffleAnim ());
		begin.gameObject.SetActive (false);
	}
	IEnumerator cardShuffleAnim()
	{
		// Positions are saved before the move so each card can return to its own spot.
		for (int i = 0; i < cards.Length; i++) {
			OriginalPosition [i] = cards [i].localPosition;
		}
		mask.gameObject.SetActive (true);
		yield return new WaitForSeconds (0.2f);
		StartCoroutine (ShowS_Effect(false));
		for (int i = 0; i < cards.Length; i++) {
			ChangeCard (cards [i], true);
		}
		yield return new WaitForSeconds (0.7f);
		for (int i = 0; i < cards.Length; i++) {
			MoveCard (cards [i], Vector3.zero, OriginalPosition [i]);
		}
		yield return new WaitForSeconds (0.8f);
		// Only slides cards sideways and reorders the last one's sibling index. The icons stay on
		// the cards where randomCard put them.
		Shuffle ();
		yield return new WaitForSeconds (0.6f);
		for (int i = 0; i < cards.Length; i++) {
			MoveCard (cards [i], OriginalPosition [i], Vector3.zero);
		}
		yield return new WaitForSeconds (0.5f);
		mask.SetActive (false);
		clickText.gameObject.SetActive (true);
		clickText.DOFade (0.4f, 0.4f).SetEase (Ease.Linear).SetLoops (-1, LoopType.Yoyo);
	}
	void ClickCard(int cardNum)
	{
		GetReward (cardNum);
	}
	void randomCard(int clickNum)
	{
		string[] result = new string[rewardIdList.Count];
		int count = 0;
		while (rewardIdList.Count > 0) {
			// Draws ids without repeats by picking a random remaining index and removing it. When
			// "54" comes up, its slot is stored in originalS_Num, which is left unchanged by the
			// second deal where "54" is absent.
			int ramdom = Random.Range (0, rewardIdList.Count);
			result [count] = rewardIdList [ramdom];
			if (result [count] == "54") {
				originalS_Num = count;
			}
			count++;
			rewardIdList.RemoveAt (ramdom);
		}
		int index = 0;
		// Placement skips the clicked card. With clickNum 2 and four ids, the ids go to cards 0,
		// 1, 3 and 4. With clickNum -1, id i lands on card i.
		for (int i = 0; i < result.Length; i++) {
			if (i == clickNum) {
				index++;
			}
			cards [index].Find ("icon").GetComponent<Image> ().overrideSprite = JhUtils.getWuPiIcon (result [i], false);
			index++;
		}
		int tmpNum = 0;
		if (clickNum != -1) {
			tmpNum = clickNum;
		} else {
			tmpNum = originalS_Num;
		}
		// Loops over rewardId.Length, so at least five cards are needed. The S label goes to the
		// clicked card after a draw, and before that to the card holding "54".
		for (int i = 0; i < rewardId.Length; i++) {
			if (i == tmpNum) {
				cards [i].Find ("grade").GetComponent<Text> ().text = "S級裝備";
			} else {
				cards [i].Find ("grade").GetComponent<Text> ().text = "A級裝備";
			}
		}
	}
	void Shuffle()
	{
		for (int i = 0; i < cards.Length; i++) {
			int tmp = i;
			// The last card slides right and becomes the first sibling, so it is drawn beneath the
			// others. The rest slide left, and every card then returns to x 0.
			if (i == cards.Length - 1) {
				cards [i].DOLocalMoveX (150, 0.2f).OnComplete (() => {
					cards [tmp].SetAsFirstSibling ();
					cards [tmp].DOLocalMoveX (0, 0.2f);
				});
			} else {
				cards [i].DOLocalMoveX (-150, 0.2f).OnComplete (() => {
					cards [tmp].DOLocalMoveX (0, 0.2f);
				});
			}
		}
	}
	void ChangeCard(Transform tf, bool open)
	{
		// Turns the card edge-on at 90 degrees, switches the back while it is invisible, then
		// finishes at 180 with the back showing or at 0 with the face showing.
		if (open) {
			tf.DOLocalRotate (new Vector3 (0, 90, 0), 0.25f).SetEase (Ease.InSine).OnComplete (() => {
				tf.Find ("back").gameObject.SetActive (true);
				tf.Find ("back").gameObject.SetActive (true);
				tf.DOLocalRotate (new Vector3 (0, 180, 0), 0.25f).SetEase (Ease.OutSine);
			});
		} else {
			tf.DOLocalRotate (new Vector3 (0, 90, 0), 0.25f).SetEase (Ease.InSine).OnComplete (() => {
				tf.Find ("back").gameObject.SetActive (false);
				tf.DOLocalRotate (new Vector3 (0, 0, 0), 0.25f).SetEase (Ease.OutSine);
			});
		}
	}
	void MoveCard(Transform tf, Vector3 toPos, Vector3 fromPos)
	{
		tf.DOLocalMove (toPos, 0.6f);
		int r = 0;
		// Tilt follows the horizontal move. Going from x -200 to 0 gives +30, going from 200 to 0
		// gives -30, and no horizontal change gives 0. Two yoyo loops bring the card back to its
		// starting angle.
		if (toPos.x > fromPos.x) {
			r = 30;
		} else if (toPos.x < fromPos.x) {
			r = -30;
		}
		tf.DOLocalRotate (new Vector3 (0, 0, r), 0.3f, RotateMode.LocalAxisAdd).SetEase (Ease.InOutBack).SetLoops (2,LoopType.Yoyo);
	}
	void GetReward(int num)
	{
		clickNum = num;
		AppGlobal.UM.loding.showLoding();
		HttpUtil hu = new HttpUtil();
		WWWForm wf = new WWWForm();

		hu.resultHandler += hu_resultHandler;
		hu.post(AppGlobal.SERVER_IP + ServerAction.getKaPaiZhuangBei, wf);
	}
	void hu_resultHandler(WWW www, JsonData jd){
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服務器連接失敗,請檢查網絡");
			mask.SetActive (false);
			return;
		}
		if(jd == null){
			Debug.Log("json空的");
			mask.SetActive (false);
			return;
		}

		// Only state "0" counts as failure here; any other state is handled as success.
		if (jd ["state"].ToString () == "0") {
			AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
			mask.SetActive (false);
			return;
		} else {
			StartCoroutine (ToSucceed ());
			JHDataTools.addUserWuPin (jd ["wpData"]);
			// Makes Close hide the gift entry button afterwards.
			hideButton = true;
		}
	}
	IEnumerator ToSucceed()
	{
		mask.SetActive (true);
		clickText.gameObject.SetActive (false);
		clickText.DOKill ();
		// Puts the last reward id on the clicked card and deals the other four onto the rest
		// before they are turned face up.
		ResultIcon ();
		yield return new WaitForSeconds (0.2f);
		AppGlobal.UM.playAudio (resultAudio, false);
		blackMask.DOFade (0.5f, 0.2f);
		// Reparenting under blackMask keeps the clicked card drawn above the dimming image.
		cards[clickNum].SetParent(blackMask.transform);
		var clickEffectGo = Instantiate(clickEffect, cards[clickNum].transform) as GameObject;
		clickEffectGo.transform.localPosition = new Vector3 (0, 15, 0);
		ChangeCard (cards [clickNum], false);
		cards [clickNum].DOScale (new Vector3 (1.1f, 1.1f, 1), 0.5f).OnComplete(() => {
			var go = Instantiate(LineEffect, cards[clickNum].transform) as GameObject;
			go.transform.localPosition = Vector3.zero;
		});
		// Endless 5-unit vertical float that starts after the 0.5 s scale-up.
		cards [clickNum].DOLocalMoveY (cards [clickNum].localPosition.y + 5, 1.2f).SetEase (Ease.Linear).SetLoops (-1, LoopType.Yoyo).SetDelay(0.5f);
		yield return new WaitForSeconds (1.2f);
		for (int i = 0; i < cards.Length; i++) {
			if (i == clickNum) {
				continue;
			}
			ChangeCard (cards [i], false);
		}
		clickText.text = "恭喜你獲得了S級裝備【霜劍】！！";
		clickText.gameObject.SetActive (true);
		// Channel values are written on a 0 to 255 scale and divided to get Unity's 0 to 1 range.
		clickText.color = new Color(255/255f, 231/255f, 186/255f,255/255f);
		clickText.DOFade (0.4f, 0.4f).SetEase (Ease.Linear).SetLoops (-1, LoopType.Yoyo);
		yield return new WaitForSeconds (0.5f);
		blackMask.DOFade (0, 0.2f);
		yield return new WaitForSeconds (0.2f);
		mask.SetActive (false);
	}

	void ResultIcon()
	{
		cards [clickNum].Find ("icon").GetComponent<Image> ().overrideSprite = JhUtils.getWuPiIcon (rewardId[rewardId.Length - 1], false);
		for (int i = 0; i < rewardId.Length - 1; i++) {
			rewardIdList.Add (rewardId [i]);
		}
		randomCard (clickNum);
	}

	public void Close()
	{
		AppGlobal.UM.destroyGm (gameObject);
		if (hideButton) {
			// Hides the scene's gift entry object by its full path, but only once a draw has
			// succeeded.
			GameObject.Find ("Window/ScenceWinowMain/cardLiBao").gameObject.SetActive (false);
		}
	}


	public void ClosePanel(){
		Close ();
	}


}
