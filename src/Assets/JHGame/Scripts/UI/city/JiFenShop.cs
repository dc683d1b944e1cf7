/*
 * Runs the points shop for the one-on-one mode. `initShop` requests the item list, and its handler
 * rebuilds one button per item and shows the available points. Clicking an item fills `infoPanel`
 * through `clickWp` and rebinds the exchange button to that item. `exchange` posts the item id and
 * the quantity from `wpCtTxt`, and its handler shows the received item and the new balance. A
 * failed list request destroys the shop, while a failed exchange only shows a message.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class JiFenShop : MonoBehaviour {
    public GameObject infoPanel;
    public Image iconImage;
    public Text wuPinName;
    public Text wuPinDes;
    public Text exchangeIntegral;
    public Button exchangeBt;
    public GameObject shopItem;
    public InputField wpCtTxt;
    public Transform shopItemParent;
    public Text keYonJiFenTxt;
    string currentItem;

    public void exit() {
        AppGlobal.UM.destroyGm(gameObject);
    }
    public void ExitInfo() {
        AppGlobal.UM.setActiveForAnim(infoPanel, false, 0, true, true);
    }
    public void initShop() {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm frm = new WWWForm();
        hu.resultHandler += getDantiaoShopList_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getDantiaoShopList, frm);
    }
    void getDantiaoShopList_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();
        // Old buttons are cleared before the result is checked, so a failed reload also empties
        // the list.
        clearShopItems();
        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            Destroy(gameObject);
        } else if (jd == null) {
            Debug.Log("json空的");
            Destroy(gameObject);
        } else if (jd["state"].ToString() != "1") {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            Destroy(gameObject);
        } else {
            JsonData data = jd["data"];
            AppGlobal.UM.playBtClickAudio("click");
            for (int i = 0; i < data.Count; i++) {
                Transform temptr = Instantiate<GameObject>(shopItem).transform;
                temptr.SetParent(shopItemParent,false);
                temptr.Find("Image").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(data[i]["wpId"].ToString(),false);
                temptr.Find("name").GetComponent<Text>().text = data[i]["name"].ToString();
                temptr.Find("info").GetComponent<Text>().text = data[i]["jiFen"].ToString() + "魔票";
                // Copies the loop index so each listener captures its own value; capturing `i`
                // directly would give every button the final index.
                int temp = i;
                temptr.GetComponent<Button>().onClick.AddListener(()=> clickWp(data[temp]));
            }
            keYonJiFenTxt.text = "可用魔票:"+ jd["jf"];
        }
    }
    public void clickWp(JsonData data) {
        // The quantity resets to 1 each time an item is opened.
        wpCtTxt.text = "1";
        currentItem = data["exid"].ToString();
      string wpId = data["wpId"].ToString();
      wuPinName.text = data["name"].ToString();
        exchangeIntegral.text = "消耗" + data["jiFen"].ToString() + "魔票";
        string typeId = data["typeId"].ToString();
        string skils = data["skils"].ToString();
        // For "gushu" items, `skils` is split on '|' and its second part is taken as the skill id:
        // "a|12" gives "12".
        if (typeId == "gushu") {
            string skid = (skils.Split('|'))[1];
            iconImage.overrideSprite = JhUtils.getSkillIcon(skid);
        } else {
            iconImage.overrideSprite = JhUtils.getWuPiIcon(wpId,false);
        }
        string txt = string.Empty;
        WupinData jo = JHDataTools.getWuPinObj(data);
        // Equipment and gene items get a "base stats" heading above the stat lines.
        if (typeId == "zhuangbei" || typeId == "jiyin") {
            txt += jo.description + "<color=#0EFF00FF>\n<size=25>(基礎屬性)</size>\n" + JHDataTools.getZhuangBeiShuXing(jo) + "</color>\n"; //描述
        } else {
            txt += jo.description + "\n<color=#0EFF00FF>" + JHDataTools.getZhuangBeiShuXing(jo) + "</color>\n"; //描述
        }
        wuPinDes.text = txt;  
        if (typeId == "gushu") {
            string skid = (skils.Split('|'))[1];
            // A real skill id replaces the built text with the skill's race and description; "-1"
            // keeps the generic text.
            if (skid != "-1") {
                wuPinDes.text = jo.description + "\n【" + UserInfoJH.Skills[skid].race + "】<color=#00AAFFFF>" + UserInfoJH.Skills[skid].description + "</color>";
            } 
        }
        AppGlobal.UM.setActiveForAnim(infoPanel, true, 0,true,true);
        // Clears listeners from earlier item clicks so one press exchanges only the item now
        // shown.
        exchangeBt.onClick.RemoveAllListeners();
        exchangeBt.onClick.AddListener(delegate
        {
            exchange(currentItem);
            AppGlobal.UM.setActiveForAnim(infoPanel, false, 0, true, true);
        }
        );
    }
    void exchange(string id) {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm frm = new WWWForm();
        frm.AddField("id", JHCodeUtil.Encrypt(id, AppGlobal.MMKey));
        // The raw input text is sent as the count, encrypted with the same key as the id.
        frm.AddField("ct", JHCodeUtil.Encrypt(wpCtTxt.text, AppGlobal.MMKey));
        hu.resultHandler += exchangeDantiao_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.exchangeDantiao, frm);
    }
    void exchangeDantiao_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
        } else if (jd == null) {
            Debug.Log("json空的");
        } else if (jd["state"].ToString() != "1") {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        } else {
            // Wraps the single returned item in a one-element array for `showWuPin`.
            JsonData j = new JsonData();
            j.Add( jd["wpData"]);
            AppGlobal.UM.wuPinJLDig.showWuPin(j);
            // The new balance is read from "jiFen" here, while the list response uses "jf".
            keYonJiFenTxt.text = "可用魔票:"+ jd["jiFen"].ToString();
        }
    }
    void clearShopItems() {
        // Destroys every child of the item container, including any placed there outside this
        // script.
        foreach (Transform tr in shopItemParent) {
            Destroy(tr.gameObject);
        }
    }
}
