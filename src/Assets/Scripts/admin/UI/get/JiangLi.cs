/*
 * Fills in a reward panel. Each setter writes its label and shows that label's parent object, so
 * only the rewards that were set become visible. The item setter also sets an icon and makes it
 * open that item's details when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class JiangLi : MonoBehaviour
{
	public Text expTxt;
	public Text jinbiTxt;
	public Text wpTxt;
	public Text mingWangTxt;
	public Text msgTxt;
	public Image wpImg;
	public void setWp (string wpId, string wpName, string wpCount)
	{
		wpImg.overrideSprite = JhUtils.getWuPiIcon (wpId, false);
		wpTxt.text = wpName + "×" + wpCount;
		wpTxt.transform.parent.gameObject.SetActive (true);
		string wpidd = wpId;
		Button wpbtn = wpImg.GetComponent<Button> ();
		if (wpbtn != null) {
			// Clearing old listeners first keeps repeated calls from stacking handlers, so a click
			// opens only the latest item.
			wpbtn.onClick.RemoveAllListeners ();
			wpbtn.onClick.AddListener (delegate() {
				AppGlobal.UM.zhuangBeiDes.openZbInfo (wpidd);
			});
		}
	}
	public void setExp (string exp)
	{
		expTxt.text = "生物經驗+" + exp;
		expTxt.transform.parent.gameObject.SetActive (true);
	}
	public void setJinBi (string jinbi)
	{
		jinbiTxt.text = "金幣+" + jinbi;
		jinbiTxt.transform.parent.gameObject.SetActive (true);
	}
	public void setMingWang (string mw)
	{
		mingWangTxt.text = "名望+" + mw;
		mingWangTxt.transform.parent.gameObject.SetActive (true);
	}
}
