/*
 * Shows a purchase dialog for one item priced in diamonds and, where allowed, in gold. openDialog
 * stores the item id and callbacks and asks the server for prices. The dialog becomes visible only
 * once that reply succeeds, and UpdateUIByJsonData then fills the labels and keeps the diamond
 * price. queDing checks the count and balance and posts to the diamond or gold purchase action.
 * goumai_resultHandler then updates the matching balance label, shows the received item and fires
 * sureClick.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class DiamondExchangeUICtrl : MonoBehaviour
{
    public Image exchangeImg;
    public Text exchangeImgName, exchangeImgDes, priceTxt;
    public InputField inputTxt;

    private string WpID;
    /// <summary>
    /// Diamond price per unit from the last price reply; queDing multiplies it by the typed count.
    /// </summary>
    private int needPrice;

    //金幣購買內容
    public Transform jinBiInfoPt;
    /// <summary>
    /// Its text doubles as a flag: queDing reads the label "暫無", set in UpdateUIByJsonData, as
    /// meaning gold purchase is unavailable, so both places must use the same string.
    /// </summary>
    public Text jinBiBtTxt;
    //當前購買類型
    private int currentType;

    public delegate void DiamondExchangeUICtrlDelegate();

   /// <summary>
   /// openDialog assigns these rather than adding to them, so each open replaces the previous
   /// callbacks; sureClick fires after a successful purchase, cancelClick from quXiao.
   /// </summary>
   public event DiamondExchangeUICtrlDelegate sureClick;
   public event DiamondExchangeUICtrlDelegate cancelClick;

    void Start()
    {
    }

    public void openDialog(string wuPinId, DiamondExchangeUICtrlDelegate result = null, DiamondExchangeUICtrlDelegate cenClick = null)
    {
        // The icon set below is later replaced by the one for the id the server returns.
        inputTxt.text = "1";
        WpID = wuPinId;
        sureClick = result;
        cancelClick = cenClick;
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        hu.resultHandler += ExchangeStartResult;
        wf.AddField("wpId", JHCodeUtil.Encrypt(WpID, AppGlobal.MMKey));
        hu.post(AppGlobal.SERVER_IP + ServerAction.getPriceZuanShi, wf);

        exchangeImg.overrideSprite = JhUtils.getWuPiIcon(WpID);
    }

    void ExchangeStartResult(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (null != www.error)
        {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }

        if (null == jd)
        {
            Debug.Log("json空的");
            return;
        }

        // State "2" only logs and "0" shows the server message, and in both cases the dialog stays
        // hidden; any other state opens it.
        if (jd["state"].ToString() == "2")
        {
            Debug.Log("不賣該道具？");
            return;
        }

        if (jd["state"].ToString() == "0")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        AppGlobal.UM.setActiveForAnim(gameObject, true, 0, true, true);

        UpdateUIByJsonData(jd["data"]);


    }

    private void UpdateUIByJsonData(JsonData jd)
    {
        priceTxt.text = jd["zuanShi"].ToString();
        needPrice = int.Parse(jd["zuanShi"].ToString());
        exchangeImg.overrideSprite = JhUtils.getWuPiIcon(jd["id"].ToString());
        exchangeImgName.text = jd["name"].ToString();
        exchangeImgDes.text = jd["description"].ToString();
        //金幣購買顯示
        int canJinBi = JHJsonUtils.optionInt(jd, "canJinBi");

        if (canJinBi == 1)
        {
           jinBiInfoPt.Find("diaNumJinBi").GetComponent<Text>().text = jd["price"].ToString();
           jinBiBtTxt.text = "金幣購買";
        }
        else
        {
           jinBiInfoPt.Find("diaNumJinBi").GetComponent<Text>().text = "-";
           jinBiBtTxt.text = "暫無";
        }
    }

    public void queDing(int type)//1.金幣購買2.鑽石購買
    {
        // Gold purchase is refused when the price reply marked it unavailable; a diamond purchase
        // goes on to the count check.
        if (jinBiBtTxt.text == "暫無"&&type==1)
        {
            AppGlobal.UM.messageRect.showMessage("該道具無法金幣購買!");
            return;
        }
        currentType = type;
        int count = 1;

        // An empty field counts as 1; zero or a negative count resets the field to 1 and stops.
        if (!inputTxt.text.Equals(string.Empty))
        {
            count = int.Parse(inputTxt.text);
        }
        if (count <= 0)
        {
            AppGlobal.UM.messageRect.showMessage("購買數量必須大于零!");
            inputTxt.text = "1";
            return;
        }

        // Example: needPrice 50 and count 3 give 150. Only a diamond purchase (type 2) is compared
        // with the shown diamond balance, and a shortfall closes this dialog and opens the
        // recharge dialog instead.
        float consume = needPrice * count;

        if (float.Parse(AppGlobal.UM.zuanShi.text) < consume && type == 2)
        {
            AppGlobal.UM.messageRect.showMessage("購買需要鑽石：" + consume + ",鑽石不夠,是否要儲值走一波？!");
            AppGlobal.UM.setActiveForAnim(gameObject, false, 0, true, true);
            AppGlobal.UM.setActiveForAnim(GameObject.Find("Window/dialog").transform.Find("chongzhi").gameObject, true, 0, true, true);
            return;
        }
        string sjson = ServerAction.gouMaiForZuanShi;
        if (type == 1)
        {
            sjson = ServerAction.gouMaiForJinBi;
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("id", JHCodeUtil.Encrypt(WpID, AppGlobal.MMKey));
        wf.AddField("gmCount", JHCodeUtil.Encrypt(count.ToString(), AppGlobal.MMKey));
        hu.resultHandler += goumai_resultHandler;
        hu.post(AppGlobal.SERVER_IP + sjson, wf);
      
    }
    void goumai_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (null != www.error)
        {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (null == jd)
        {
            Debug.Log("json空的");
            return;
        }

        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        AppGlobal.UM.setActiveForAnim(gameObject, false, 0, true, true);

        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_god);
        //更新鑽石金幣
        if (currentType == 2)
        {
            // currentType from the last queDing call picks which balance label takes the server's
            // new total.
            AppGlobal.UM.zuanShi.text = jd["zuanshi"].ToString();
        }
        else
        {
            AppGlobal.UM.jinBi.text = jd["jinbi"].ToString();
        }
        // Adding wpInfo to a new JsonData makes a one-element array for showWuPin.
        JsonData jd1 = new JsonData();
        jd1.Add(jd["wpInfo"]);

        AppGlobal.UM.wuPinJLDig.showWuPin(jd1);

        if (null != sureClick)
        {
            sureClick();
        }


    }

    public void quXiao()
    {
        // The cancel callback runs before the dialog hides.
        if (null != cancelClick)
        {
            cancelClick();
        }
        AppGlobal.UM.setActiveForAnim(gameObject, false, 0, true, true);

    }

    // Update is called once per frame
    void Update()
    {

    }
}
