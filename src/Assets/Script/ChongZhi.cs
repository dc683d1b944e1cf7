/*
 * Drives a recharge panel. On enable it posts encrypted version, channel and platform fields to
 * fetch the annual-card status, and it fills a VIP progress slider and next-level text from UM's
 * vipLevel and chongzhiRMB. The card reply sets payType and the card texts, and lingQuYueKa claims
 * the daily card reward and updates the diamond count. chongzhi forwards to goChongZhi, which
 * creates an order on the server; pkDwon_resultHandler then either opens a web payment URL or
 * passes the order to JhSDKUtils.payOrder, depending on the reply state, payType and platform.
 * isPlay and a 3-second Invoke throttle repeated orders, while numIndex and isNianKa carry the
 * request's choices into the reply handler.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LitJson;

public class ChongZhi : MonoBehaviour
{
    public UIUtilManager UM;

    public Text vipText;
    public Text nextVipText;
    public Text titleTxt;

    public Text ttTitleTxt;
    /// <summary>
    /// 滑块
    /// </summary>
    public Slider jdSlider;
    /// <summary>
    /// 年卡文本显示
    /// </summary>
    public Text yuekaTxt;
    public Text yuekaDesTxt;
    public Text yuekaBtTxt;

    /// <summary>
    /// Product id parsed in goChongZhi and later passed to the Android in-app payOrder call; when
    /// num is "200" it holds 4.
    /// </summary>
    private int numIndex;
    /// <summary>
    /// Set in goChongZhi for an annual-card purchase so the reply handler can prefix the order
    /// subject with the card label.
    /// </summary>
    private bool isNianKa;

    /// <summary>
    /// Gate against rapid repeat orders: goChongZhi clears it and waitTime restores it three
    /// seconds later.
    /// </summary>
    public bool isPlay = true;
    /// <summary>
    /// Set from the card reply: 1 only when the server payType is "1", otherwise 0. Any value other
    /// than 1 forces web payment in pkDwon_resultHandler, and the initial 1 holds until the card
    /// reply arrives.
    /// </summary>
    private int payType = 1;

    /// <summary>
    /// Always reports "android" whatever the runtime platform; it is used only as the pt field of
    /// the card query.
    /// </summary>
    private string getPt()
    {

        return "android";
    }

    private void OnEnable()
    {
        //初始化年卡
        HttpUtil http = new HttpUtil();
        // Parsed with the invariant culture so a version such as "1.5" reads as 1.5 on locales
        // that use a decimal comma.
        float bendiVer = float.Parse(Application.version, System.Globalization.CultureInfo.InvariantCulture);
        WWWForm wWWForm = new WWWForm();
        wWWForm.AddField("bendiVer", JHCodeUtil.Encrypt(bendiVer.ToString(), AppGlobal.MMKey));
        wWWForm.AddField("chanel", JHCodeUtil.Encrypt(JhSDKUtils.channel, AppGlobal.MMKey));
        wWWForm.AddField("pt", JHCodeUtil.Encrypt(getPt(), AppGlobal.MMKey));
        // The handler is subscribed before post so the reply reaches getYueKaInfo_resultHandler.
        http.resultHandler += new HttpUtil.ResultEvent(getYueKaInfo_resultHandler);
        http.post(AppGlobal.SERVER_IP + ServerAction.getYueKaInfo, wWWForm);
        if (UM.vipLevel > 0)
        {
            ttTitleTxt.text = "儲值";
        }
        //VIP升级进度
        vipText.text = UM.vipText.text;
        // At or beyond the last vipLvInfos entry there is no next level, so max is 1 and any
        // positive recharge total shows a full bar.
        if (UM.vipLevel >= UserInfoJH.vipLvInfos.Count - 1)
        {
            jdSlider.maxValue = 1;
        }
        else
        {
            // Otherwise the target is the next level's needRmb; for example, level 2 uses
            // vipLvInfos[3].needRmb, and the slider value is the total recharged.
            VipLvInfo vipLvInfo = UserInfoJH.vipLvInfos[UM.vipLevel + 1];
            jdSlider.maxValue = vipLvInfo.needRmb;
        }
        jdSlider.value = UM.chongzhiRMB;
        //达到VIP15
        if (UM.vipLevel >= 15)
        {
            titleTxt.text = "您已經是尊貴的VIP頂級玩家";
            nextVipText.text = "VIPMAX";
            return;
        }
        titleTxt.text = "再儲值" + JhDataInfo.getNextVipNum(UM.vipLevel, UM.chongzhiRMB) + "NT$就可以到達";
        nextVipText.text = "VIP" + (UM.vipLevel + 1);

    }


    /// <summary>
    /// On a network error or a null JSON reply, it shows a message and hides the panel, so
    /// reopening reruns the query in OnEnable.
    /// </summary>
    private void getYueKaInfo_resultHandler(WWW www, JsonData jd)
    {
        if (www.error != null)
        {
            UM.messageRect.showMessage("年卡信息獲取失敗,請重新進入該界面");
            gameObject.SetActive(false);
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            UM.messageRect.showMessage("年卡信息獲取失敗,請重新進入該界面2");
            gameObject.SetActive(false);
            return;
        }
        // State "1" means success; any other state only shows the server msg.
        if (jd["state"].ToString() == "1")
        {
            string payType = jd["payType"].ToString();
            if (!payType.Equals("1"))
            {
                this.payType = 0;
            }
            else
            {
                this.payType = 1;
            }
            // A null data field means no card, and only yuekaTxt changes; the button and
            // description texts keep their prefab values.
            if (jd["data"] == null)
            {
                yuekaTxt.text = "您不是尊貴的年卡用戶";

            }
            else
            {
                yuekaBtTxt.text = "增加一年";
                yuekaDesTxt.text = "您已經是年卡用戶!再次購買可續費年卡,購買后，可立即獲得3880鑽石，年卡持續天數+365天";
                // lastTime is parsed with the current culture and shown as yyyy-MM-dd; isLq "1"
                // means today's reward is already claimed.
                DateTime lastTime = DateTime.Parse(jd["data"]["lastTime"].ToString());
                if (jd["data"]["isLq"].ToString() == "1")
                {
                    yuekaTxt.text = "<size=25>今日已領取<size=20>\n到期時間:\n" + lastTime.ToString("yyyy-MM-dd") + "</size></size>";
                }
                else
                {
                    yuekaTxt.text = "<size=25>領取年卡100鑽石<size=20>\n到期時間:\n" + lastTime.ToString("yyyy-MM-dd") + "</size></size>";
                }

            }

        }
        else
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
        }
    }




    /// <summary>
    /// 领取年卡
    /// </summary>
    public void lingQuYueKa()
    {
        // The loading overlay shown here is closed first thing in lingQuYueKa_resultHandler.
        UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm wWWForm = new WWWForm();
        http.resultHandler += new HttpUtil.ResultEvent(lingQuYueKa_resultHandler);
        http.post(AppGlobal.SERVER_IP + ServerAction.lingQuYueKa, wWWForm);
    }
    private void lingQuYueKa_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("年卡信息獲取失敗,請重新進入該界面");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // The server msg is shown for both success and failure.
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_jiangLi, false);
            // On success the card text switches to the claimed state and the returned zuan total
            // replaces the diamond display.
            DateTime lastTime = DateTime.Parse(jd["lastTime"].ToString());
            yuekaTxt.text = "<size=25>今日已領取<size=20>\n到期時間:\n" + lastTime.ToString("yyyy-MM-dd") + "</size></size>";
            UM.zuanShi.text = jd["zuan"].ToString();
        }
    }
    /// <summary>
    /// 购买钻石卡
    /// </summary>
    public void gouMaiZhouKa()
    {
        // Only opens the exchange dialog with id "2010"; no server call happens here.
        UM.diamondExchangeUICtrl.openDialog("2010", null, null);
    }

    /// <summary>
    /// 充值
    /// </summary>
    /// <param name="num"></param>
    public void chongzhi(string num)
    {
        goChongZhi(num);
    }


    private void goChongZhi(string num)
    {
        // When budan() returns true, no order is created and isPlay is left unchanged.
        if (JhSDKUtils.budan()) {
            return;
        }

        // Reset on each attempt so an earlier annual purchase does not label a normal order.
        isNianKa = false;
        if (!isPlay)
        {
            UM.messageRect.showMessage("正在處理，稍等3秒");
            return;
        }
        string type = "0";
        // "200" selects the annual card: type "1" is sent and the product id becomes "4".
        if (num == "200") {
            isNianKa = true;
            type = "1";
            num = "4";
        }
        // A non-numeric num throws here, before isPlay is cleared, so the gate stays open.
        numIndex = int.Parse(num);
        isPlay = false;
        // Invoke works by method name, so renaming waitTime would silently stop isPlay from being
        // reset.
        Invoke("waitTime", 3);
        UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm wWWForm = new WWWForm();
        wWWForm.AddField("pTId", JHCodeUtil.Encrypt(num, AppGlobal.MMKey));
        wWWForm.AddField("type", JHCodeUtil.Encrypt(type, AppGlobal.MMKey));
        wWWForm.AddField("pt", JHCodeUtil.Encrypt(JhSDKUtils.channel, AppGlobal.MMKey));
        http.resultHandler += new HttpUtil.ResultEvent(pkDwon_resultHandler);
        http.post(AppGlobal.SERVER_IP + ServerAction.createOrder, wWWForm);
    }

    public void waitTime()
    {
        isPlay = true;
    }

    private void pkDwon_resultHandler(WWW www, JsonData jd)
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
        UM.messageRect.showMessage(jd["msg"].ToString());
        // State "0" is a failure whose msg has already been shown above.
        if (jd["state"].ToString() == "0")
        {     
            return;
        }
        string ttl = string.Empty;
        Debug.Log(numIndex);
        if (isNianKa) {
            ttl = "【年卡】";
        }
        JsonData orderInfo = jd["orderInfo"];
        // The amount is parsed with the invariant culture. The diamond label is amount × 10
        // truncated, so 150 gives 1500 and 4.99 gives 49.
        float rmb2 = float.Parse(orderInfo["amount"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
        int zuanNum = (int)(rmb2 * 10);
        // State "2" or a payType other than 1 sends the user to the web page, whatever the
        // platform.
        if (jd["state"].ToString() == "2" || payType!=1)
        {
            //转播到网页支付
            string payUrl = AppGlobal.SERVER_IP + "index.php/AlipayJh/webAliPayForWap" +
               "?WIDout_trade_no=" + WWW.EscapeURL(orderInfo["order_id"].ToString()) +
               "&WIDsubject=" + WWW.EscapeURL(ttl + "魔之谷鑽石" + zuanNum + "裝,附贈大量鑽石") +
               "&WIDtotal_amount=" + WWW.EscapeURL(rmb2.ToString()) +
               "&WIDbody=" + WWW.EscapeURL("魔之谷鑽石" + rmb2 + "NT$") +
               "&serverIp=" + WWW.EscapeURL(AppGlobal.SERVER_IP);
            Application.OpenURL(payUrl);
            Debug.Log(payUrl);
            UM.messageRect.showMessage("請在稍后彈出的網頁進行支付");
        }
        else {
            // The iPhone player, or the matching channel string, passes the amount and two display
            // texts to payOrder.
            if (Application.platform == RuntimePlatform.IPhonePlayer || JhSDKUtils.channel == "易接IOS") {
                JhSDKUtils.payOrder(orderInfo["order_id"].ToString(), rmb2.ToString(), "魔之谷鑽石" + zuanNum + "裝,附贈大量鑽石", "魔之谷鑽石" + rmb2 + "NT$");
            }
            else if (Application.platform == RuntimePlatform.Android && JhSDKUtils.openAppPay)
            {
                // Android with openAppPay passes the product id (numIndex) instead of the amount,
                // with empty texts, and reopens the loading overlay.
                AppGlobal.UM.loding.showLoding();
                JhSDKUtils.payOrder(orderInfo["order_id"].ToString(), numIndex.ToString(), string.Empty, string.Empty);
            }           
            else {
                  //转播到网页支付
                string payUrl = AppGlobal.SERVER_IP + "index.php/AlipayJh/webAliPayForWap" +
                       "?WIDout_trade_no=" + WWW.EscapeURL(orderInfo["order_id"].ToString()) +
                       "&WIDsubject=" + WWW.EscapeURL(ttl + "魔之谷鑽石" + zuanNum + "裝,附贈大量鑽石") +
                       "&WIDtotal_amount=" + WWW.EscapeURL(rmb2.ToString()) +
                       "&WIDbody=" + WWW.EscapeURL("魔之谷鑽石" + rmb2 + "NT$") +
                       "&serverIp=" + WWW.EscapeURL(AppGlobal.SERVER_IP);
                // Other platforms, and Android without openAppPay, open the same URL as the state
                // "2" branch.
                Application.OpenURL(payUrl);
                Debug.Log(payUrl);
                UM.messageRect.showMessage("請在稍后彈出的網頁進行支付");
            }
        }
    }
}
