/*
 * Drives a modal dialog with three layouts: an item dialog with use and discard buttons, a plain
 * two-button dialog, and a list of generated buttons. Each show method first clears the stored
 * callbacks and item id, then stores the new ones. The button handlers sure and desCancel destroy
 * the dialog and then run the stored callback once, clearing it afterwards. While the dialog
 * object is enabled, OnEnable and OnDisable switch the map touch layer off and back on, so the map
 * ignores input beneath it.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class EXDialogLayer : MonoBehaviour
{
    System.Action<int> sureDele1 = null;
    System.Action sureDele2 = null;
    System.Action deslDel = null;

    public Text exText;
    /// <summary>
    /// Holds the item id encrypted by JHCodeUtil; only showDialog sets it, and when it is null
    /// sure() skips all item handling.
    /// </summary>
    string _wpid = null;
    /// <summary>
    /// two button
    /// </summary>
    public Transform btGroup;
    /// <summary>
	/// sure button's text
    /// </summary>
    public Text sureBtnText;
    /// <summary>
    /// cancel button's text
    /// </summary>
    public Text cancelBtnText;
    /// <summary>
    /// ＵＩ中图片丟棄按钮的图片
    /// </summary>
    public Image propImage;
    public Text wpName;
	public GameObject bgObj;

	//button add
	public Transform soManyButtonGroup;
	public Transform parent;
	public Button btnPre;
	public Text msgText;

    /// <summary>
    /// 帶有物品圖片
    /// 使用 丟棄 兩個按鈕
    /// </summary>
    public void showDialog(string msg, System.Action<int> sure1, System.Action sure2, System.Action des, string wpid)
    {
		((RectTransform)btGroup).anchoredPosition = Vector2.zero;
        this.gameObject.SetActive(true);
		this.btGroup.gameObject.SetActive (true);
		this.soManyButtonGroup.gameObject.SetActive (false);
		this.bgObj.SetActive (true);
        sureDele1 = null;
        sureDele2 = null;
        deslDel = null;
        this._wpid = null;
        this.exText.text = msg;
        sureDele1 = sure1;
        sureDele2 = sure2;
        deslDel = des;
        this.sureBtnText.text = "使用";
        this.cancelBtnText.text = "丟棄";
        // The stored id is encrypted here and decrypted in sure() with the same key, while the raw
        // wpid is still used for the sprite path and the prop lookup below.
        this._wpid = JHCodeUtil.Encrypt(wpid,"KEY_PLACEHOLDER_");
        this.propImage.overrideSprite = Resources.Load<Sprite>("propImage/" + wpid);
        this.propImage.SetNativeSize();
        // wpid must already be a key in localPropsDic for the item name to be filled.
        PropInfo prop = Explore.Instance.localPropsDic[wpid];
        wpName.text = prop.name;
    }

    public void sure()
    {
        AppGlobal.UM.playAudio(Explore.Instance.clickAudio,false);
        // Unity's Destroy takes effect at the end of the frame, so the rest of this method still
        // runs and can invoke the callbacks.
        UnityEngine.Object.Destroy(this.gameObject);
        if (this._wpid != null)
        {
            string _0 = JHCodeUtil.Decrypt(this._wpid,"KEY_PLACEHOLDER_");
            PropInfo p = Explore.Instance.getPropInfo(_0);
            // An unknown id shows a message and returns early, so sureDele2 is not run in that
            // case.
            if(p == null){
				Explore.Instance.EMR.showMessage("一個不存在的ID"+_0);
				return;
			}
            // Only ids "3", "4" and "7" pass sureDele1 on to showAtkFw with the id; any other id
            // goes straight to sureDele2.
            switch (_0)
            {
                case "3":
                case "4":
                case "7":
                    {
                        Explore.Instance.showAtkFw(this.sureDele1, _0);
                    }
                    break;
            }
            if (this.sureDele2 != null)
            {
                this.sureDele2();
                this.sureDele2 = null;
            }
        }
        else
        {
            // Dialogs opened with showDialogYesOrNo take this branch, because they leave _wpid
            // null.
            if (this.sureDele2 != null)
            {
                this.sureDele2();
                this.sureDele2 = null;
            }
        }
    }

    /// <summary>
    /// 單純的２個按鈕
    /// </summary>
    public void showDialogYesOrNo(string msg,System.Action sure2,System.Action cancel,
    string sureBtnName = "確認",string cancelBtnName = "取消",string wpid = "0")
    {
        Debug.Log("yesOrNot");
        this.gameObject.SetActive(true);
        this.btGroup.gameObject.SetActive (true);
		this.soManyButtonGroup.gameObject.SetActive (false);
		// Unlike the item dialog, the plain dialog hides the background object.
		this.bgObj.SetActive (false);
        sureDele1 = null;
        sureDele2 = null;
        deslDel = null;
        this._wpid = null;
        this.exText.text = msg;
        sureDele2 = sure2;
        deslDel = cancel;
        this.sureBtnText.text = sureBtnName;
        this.cancelBtnText.text = cancelBtnName;

		((RectTransform)btGroup).anchoredPosition = Vector2.zero;
        // "0" is the default and means no item, so the image and name are left as they are; even
        // with another id, _wpid stays null.
        if(wpid != "0"){
			this.propImage.overrideSprite = Resources.Load<Sprite>("propImage/" + wpid);
            this.propImage.SetNativeSize();
            PropInfo prop = Explore.Instance.localPropsDic[wpid];
            wpName.text = prop.name;
        }
    }

    /// <summary>
    /// yesorno窗口按下取消按鈕
    /// </summary>
    public void desCancel(){
        Debug.Log("取消");
        AppGlobal.UM.playAudio(Explore.Instance.clickAudio,false);
        Destroy(this.gameObject);
        if (deslDel != null)
        {
            deslDel();
            deslDel = null;
        }
    }
    /// <summary>
    /// Clears every callback without invoking any of them, so closing this way runs neither the
    /// confirm nor the cancel action.
    /// </summary>
    public void Close()
    {
        AppGlobal.UM.playBtClickAudio("click");
        sureDele1 = null;
        sureDele2 = null;
        deslDel = null;
        this._wpid = null;
        AppGlobal.UM.destroyGm(this.gameObject);
    }
	/// <summary>
	/// If there is no Explore instance or no mapInfo, the touch layer is left untouched.
	/// </summary>
	void OnEnable(){
		if (Explore.Instance == null)
			return;
		if (Explore.Instance.mapInfo == null) {
			return;
		}
		Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
	}
	void OnDisable(){
		if (Explore.Instance == null)
			return;
		if (Explore.Instance.mapInfo == null) {
			return;
		}
		Explore.Instance.mapInfo.getExtouchLayer.openTouch();
	}

	/// <summary>
	/// Shows the scrop more things.
	/// 显示滚动窗口
	/// </summary>
	public void showManyChoice(string msg,List<System.Action> actions,List<string> btnNames,bool canClose = true){
		this.gameObject.SetActive(true);
		this.btGroup.gameObject.SetActive (false);
		this.soManyButtonGroup.gameObject.SetActive (true);
		this.bgObj.SetActive (true);
		// Disabling the background button keeps a tap outside the list from acting on it.
		this.bgObj.GetComponentInChildren<Button> ().enabled = false;
		this.msgText.text = msg;
		// Removes buttons left over from an earlier call before new ones are built.
		foreach (Transform item in this.parent) {
			Destroy (item.gameObject);
		}
		// btnNames needs at least as many entries as actions; a shorter list makes the List
		// indexer throw ArgumentOutOfRangeException.
		for (int i = 0; i < actions.Count; i++) {
			// Copying into locals gives each listener closure its own action and label instead of
			// the shared loop index.
			System.Action myAction = actions [i];
			string myButton = btnNames [i];
			Button b = GameObject.Instantiate<Button> (this.btnPre, this.parent, false);
			b.GetComponentInChildren<Text> ().text = myButton;
			// A click destroys the dialog and then runs its action; a null action only closes the
			// dialog.
			b.onClick.AddListener (delegate {
				Destroy (this.gameObject);
				if(myAction != null)
					myAction();
				AppGlobal.UM.playBtClickAudio("click");
			});
		}
	}
}
