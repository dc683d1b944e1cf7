/*
 * Shows a detail panel for one item. Each public method shows the loading indicator, posts an
 * encrypted id to a server action and registers the same result handler. That handler closes the
 * loader first. It fills the icon, name, type, grade and description texts from the JSON reply,
 * and reveals the panel with an animation only when state is "1" and data is present. Otherwise it
 * shows the server message or hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZhuangBeiDes : MonoBehaviour {
    public Image wpIcon;
    public Text wpName;
    public Text wpType;
    public Text wpPingJia;
    public Text wpDes;

    /// <summary>
    /// 打開武器的信息
    /// </summary>
    /// <param name="wpId"></param>
    public void openZbInfo(string wpId) {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        // The id is encrypted with the global key before it is sent. The next method sends field
        // "uwpid" to a different action but shares this handler.
        wf.AddField("wpId", JHCodeUtil.Encrypt(wpId, AppGlobal.MMKey));
        hu.resultHandler += canUsInfo_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getZhuangBeiInfo, wf);
    }

    /// <summary>
    /// 打開具體的武器信息
    /// </summary>
    /// <param name="uwpId"></param>
    public void openRealZbInfo(string uwpId) {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("uwpid", JHCodeUtil.Encrypt(uwpId, AppGlobal.MMKey));
        hu.resultHandler += canUsInfo_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getRealZhuangBeiInfo, wf);
    }

    private void canUsInfo_resultHandler(WWW www, LitJson.JsonData jd) {
        AppGlobal.UM.loding.closeLoding();
        if (www.error == null) {
            if (jd != null) {
                // Any state other than "1" shows the server's msg text and leaves the panel as it
                // was.
                if (jd["state"].ToString() == "1") {
                    if (jd["data"] == null) //武器不存在
                    {
                        AppGlobal.UM.messageRect.showMessage("該道具已經不存在！");
                        return;
                    }
                    LitJson.JsonData json = jd["data"];
                    wpIcon.overrideSprite = JhUtils.getWuPiIcon(json["wupinId"].ToString(), false);
                    wpName.text = json["name"].ToString();
                    wpType.text = json["zname"].ToString();
                    // The grade line appears only for "zhuangbei" items and comes from wpLevel
                    // parsed as an int; any other type hides it.
                    if (json["typeId"].ToString() == "zhuangbei")
                    {
                        wpPingJia.gameObject.SetActive(true);
                        wpPingJia.text = JhDataInfo.getZhuangBeiPinJi(int.Parse(json["wpLevel"].ToString()));
                    }
                    else {
                        wpPingJia.gameObject.SetActive(false);
                    }
                    string sx = JHDataTools.getZhuangBeiShuXing(JHDataTools.getWuPinObj(json));
                    wpDes.text = json["description"].ToString();
                    wpDes.text += "\n<color=#0EFF00FF>"+sx+"</color>";
                    if (json["typeId"].ToString() == "gushu") {
                        // The second '|'-separated piece of skils is the skill id, so "a|12" gives
                        // "12". A value of "-1" appends no skill text.
                        string skillId = json["skils"].ToString().Split('|')[1];
                        if (skillId != "-1") {
                            wpDes.text += "(" + UserInfoJH.Skills[skillId].race + ")\n<color=#FFC256FF>" + UserInfoJH.Skills[skillId].description +"</color>";
                        }
                    }
                    AppGlobal.UM.setActiveForAnim(gameObject, true, 0.0f, true, true);
                }
                else {
                    AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
                }
            }
            else {
                // If the request succeeded but the reply parsed to null, the panel is hidden.
                gameObject.SetActive(false);
                Debug.Log("json空的");
            }
        }
        else {
            gameObject.SetActive(false);
        }
    }
}
