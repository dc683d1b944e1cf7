/*
 * Opens the activity panel from the HuoDongPanel prefab, linking it back to this component and
 * passing it the chosen activity number.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ShowFuli : MonoBehaviour {
    /**
     元宝的Sprite
     */
    public Sprite goldSp;
    /**
     充值界面
     */
    public GameObject CZJM;

    /**
     * 活动窗口
     * */
    public Transform dialog;
    /**
      调出活动窗口
      */
    public void showFuliPanel(int huoDongNum = 0)
    {
        GameObject huoDongDialog = Resources.Load<GameObject>("dialog/HuoDongPanel");
        HuoDongCtrl hdct = Instantiate(huoDongDialog).GetComponent<HuoDongCtrl>();
        hdct.showFuli = this;
        hdct.transform.SetParent(dialog,false);//可以保持本地坐标不变  
        // As the first sibling, the panel renders behind the dialog's other children.
        hdct.transform.SetAsFirstSibling();
        hdct.huoDongNum = huoDongNum;
        AppGlobal.UM.playBtClickAudio("click");
    }
}
