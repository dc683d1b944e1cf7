/*
 * Lets the player change their nickname. submit checks for one of item "9", a name of 2 to 6
 * characters and JhUtils.checkZString's verdict, then posts the encrypted name to the server.
 * hu_resultHandler handles the reply.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class GaiMing : MonoBehaviour
{
    public InputField newNickName;
    public UIUtilManager UM;
    public ShopManager SM;
    void Start () {
	
	}

    /**
     * 提交
     **/    
    public void submit()
    {

        if(JHDataTools.checkWuPin("9",1) == false)//判断是否具有更名需要的忘情石
        {
            UM.messageRect.showMessage("改變名需要【忘情石】");
            UM.diamondExchangeUICtrl.openDialog("9", null, null);
            return;
        }
        // Lengths 2 through 6 pass: "ab" is accepted, while a 7-character name is rejected.
        if (newNickName.text.Length < 2 || newNickName.text.Length > 6)
        {
            UM.messageRect.showMessage("你的名字應該大于2個字符小于6位");
            return;
        }
        string str = JhUtils.checkZString(newNickName.text);
        if (str != null)
        {
            UM.messageRect.showMessage(str);
            return;
        }
        UM.loding.showLoding();

        HttpUtil hu = new HttpUtil();
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("nickName", JHCodeUtil.Encrypt(newNickName.text, AppGlobal.MMKey));
        // The handler is attached before post is called, so the reply reaches hu_resultHandler.
        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.updateNickName, wwwForm);
    }
    void hu_resultHandler(WWW www, JsonData jd)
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
        // The server's msg is shown before the state is checked, whatever the state is.
        UM.messageRect.showMessage(jd["msg"].ToString());
        string state = jd["state"].ToString();
        // State "3" hides this panel and opens the shop.
        if (state == "3")
        {//打开商城  
            this.gameObject.SetActive(false);
            SM.showShop(true);
        }
        // State "1" shows the trimmed name and removes one of the item whose id the reply gives in
        // removeWpId.
        if (state == "1")
        {
            this.gameObject.SetActive(false);
            UM.nickName.text = newNickName.text.Trim();
            JHDataTools.removeUserWuPin(jd["removeWpId"].ToString(), 1);
        }
    }
}
