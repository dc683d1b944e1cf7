/*
 * Shows a two-button confirmation dialog with a title and button labels from the caller.
 * openDialog stores the callbacks, and each button hides the dialog and then invokes its callback
 * if one was given.
 */
using UnityEngine;
using UnityEngine.UI;
public class DialogisOK : MonoBehaviour {
    public Text titleTxt;
    public Text bt1Txt;
    public Text bt2Txt;
    public UIUtilManager UM;


    public delegate void DialogDelegate();
    public event DialogDelegate digClick;
    public event DialogDelegate cenClick;
    public void openDialog(string stitle, string bt1name, string bt2name, DialogDelegate result,DialogDelegate cenClick=null) {
        UM.setActiveForAnim(this.gameObject,true,0,true,true);
        titleTxt.text = stitle;
        bt1Txt.text = bt1name;
        bt2Txt.text = bt2name;
        // Assignment, not +=, so callbacks from an earlier opening are replaced rather than added
        // to.
        digClick = result;
        this.cenClick = cenClick;
    }

    public void okClick() {
   
        this.gameObject.SetActive(false);
        if (digClick != null)
        {
            digClick();
        }
    }

    public void noClick() {
     
        this.gameObject.SetActive(false);
        if (cenClick != null)
        {
            cenClick();
        }
    }
}
