/*
 * Lets the player pick one of their 裝備 items and send it to the server's xiLian action, paying
 * with item 1021. selectZb lists matching items as buttons, and clicking one previews it through
 * showWpInfo. enterZb then copies that preview into the confirmed main_ fields and the main panel.
 * xiLian checks that the player owns enough 1021 items and opens the diamond exchange dialog if
 * not; otherwise it posts the encrypted item id. On state "1" the reply handler updates local
 * inventory and the panel with the returned item.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class XiLian : MonoBehaviour {
    public WuPinGmselect wpItem;
    public Transform wuPinParent;
    /// <summary>
    /// Set by showWpInfo for the previewed item. enterZb copies it into main_userWpId only when the
    /// player confirms.
    /// </summary>
    private string currentWpId = null;
    public Text nameTxt,desTxt,pingjiaTxt;
    public Text mainDesTxt,mainNameTxt,needXiLianTxt,hasCtTxt;
    public GameObject seZbGm;
    public Image zbImg;
    /// <summary>
    /// Holds the previewed item's wpLevel as text. This value is also shown and charged as the
    /// number of 1021 items needed.
    /// </summary>
    private string ned = null;
    private string iconWpId = null;
    /// <summary>
    /// main_userWpId and main_need hold the confirmed choice. main_userWpId is replaced by the new
    /// id after a successful reply.
    /// </summary>
    private string main_userWpId = null;
    private string main_need = null;
    // Use this for initialization
    void Start () {
        int count = 0;
        // Shows the owned count of item 1021, or 0 when getWuPinData returns null. Also called
        // from the exchange dialog callback.
        WupinData wd = JHDataTools.getWuPinData ("1021", 1);
        if (wd != null)
            count = wd.count;
        hasCtTxt.text = "擁有:"+count+"個";
    }
    // Update is called once per frame
    void Update () {
		
	}
    //选装备
    public void selectZb()
    {
        // Clears earlier buttons first so that reopening the list does not stack duplicates.
        JhDataInfo.clearAllGm(wuPinParent);
        foreach(WupinData item in UserInfoJH.userWupinList.Values)
        {
            // Only items of type 裝備 whose guaiWuId is "0" are listed.
            if(item.type=="裝備"&&item.guaiWuId=="0")
            {
                WuPinGmselect wpGm = Instantiate(wpItem);
                wpGm.transform.SetParent(wuPinParent,false);
                wpGm.wpNum.text = JhDataInfo.getZhuangBeiPinJi(item.wpLevel);
                wpGm.wpBt.image.sprite =JhUtils.getWuPiIcon(item.wpId, false);
                // Copied to a local so each button's listener captures its own item.
                WupinData wd = item;
                wpGm.wpBt.onClick.AddListener(delegate(){
                    showWpInfo(wd);
                });
            }
        }
        seZbGm.SetActive(true);
    }
    void showWpInfo(WupinData wdd)
    {
        currentWpId = wdd.uWpId;
        ned = wdd.wpLevel.ToString();
        iconWpId = wdd.iconId;
        nameTxt.text = wdd.name;
        string ss = JHDataTools.getZhuangBeiShuXing(wdd);
        desTxt.text = wdd.description + "\n<color=#0EFF00FF>"+ss+"</color>";
        pingjiaTxt.text = JhDataInfo.getZhuangBeiPinJi(wdd.wpLevel);
    }
    public void enterZb()
    {
        // Only checks that something was previewed. The preview is not cleared, so confirming
        // again reuses it.
        if(currentWpId==null)
        {
            AppGlobal.UM.messageRect.showMessage("還未選擇裝備");
            return;
        }
        main_need = ned;
        main_userWpId = currentWpId;
        seZbGm.SetActive(false);
        mainDesTxt.text = desTxt.text;
        mainNameTxt.text = nameTxt.text;
        needXiLianTxt.text = "需要洗練符:\n"+ned+"個";
        zbImg.overrideSprite = JhUtils.getWuPiIcon(iconWpId, true);
    }
    public void close()
    {
        Destroy(gameObject);
    }
    public void xiLian()
    {
        if(main_userWpId==null)
        {
            AppGlobal.UM.messageRect.showMessage("還未選擇裝備");
            return;
        }

        // main_need is parsed with int.Parse and holds the wpLevel text copied in enterZb.
        if(!JHDataTools.checkWuPin("1021",int.Parse(main_need)))
        {
            AppGlobal.UM.messageRect.showMessage("本裝備洗練需要【洗練符】*"+ned);

            // Opens the exchange dialog for item 1021 and passes a callback that refreshes the
            // owned count by calling Start. No request is sent on this path.
            AppGlobal.UM.diamondExchangeUICtrl.openDialog("1021", delegate()
            {
                Start();
            }, null);
            return;
        }

        AppGlobal.UM.playBtClickAudio("click");
        HttpUtil hu = new HttpUtil ();
        WWWForm wf = new WWWForm ();
        // The user item id is sent encrypted with AppGlobal.MMKey through JHCodeUtil.Encrypt.
        wf.AddField ("usWuPinId",JHCodeUtil.Encrypt(main_userWpId,AppGlobal.MMKey));
        // A new HttpUtil is made for each click, so handlers do not pile up on one instance.
        hu.resultHandler += hu_resultHandler;
        hu.post (AppGlobal.SERVER_IP+ServerAction.xiLian, wf);
        // The handler closes this indicator first. HttpUtil calls the handler even on errors,
        // except when the server reports state -1.
        AppGlobal.UM.loding.showLoding();
    }
    void hu_resultHandler (WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        // On a network error or an unparsable reply, the panel is hidden rather than destroyed.
        if(www.error != null)
        {
            gameObject.SetActive(false);
            return;
        }
        if (jd == null)
        {
            gameObject.SetActive(false);
            Debug.Log("json空的");
            return;

        }
        // msg is shown for every parsed reply. A state of "0", which HttpUtil adds when none was
        // sent, matches no case, so only the message appears.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        switch (jd["state"].ToString())
        {
         case "1":
                // Removes one of the old item and main_need of the item named by rmId, then adds
                // wpData, so local inventory reflects the exchange.
                JHDataTools.removeUserWuPin(main_userWpId,1);
                JHDataTools.removeUserWuPin(jd["rmId"].ToString(),int.Parse(main_need));
                JHDataTools.addUserWuPin(jd["wpData"]);
                WupinData wp = JHDataTools.getWuPinObj(jd["wpData"]);
                // The new id becomes the selection, so a further click acts on the returned item.
                main_userWpId = jd["wpData"]["id"].ToString();
                string ss = JHDataTools.getZhuangBeiShuXing(wp);
                mainDesTxt.text = wp.description + "\n<color=#0EFF00FF>"+ss+"</color>";
                mainNameTxt.text=wp.name;
                int count = 0;
                // Refreshes the owned count of item 1021 the same way Start does.
                WupinData wd = JHDataTools.getWuPinData ("1021", 1);
                if (wd != null)
                    count = wd.count;
                hasCtTxt.text = "擁有:"+count+"個";          
         break;   
        }
    }
}
