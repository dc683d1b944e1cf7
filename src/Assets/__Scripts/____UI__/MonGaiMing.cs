/*
 * Renames one of the user's monsters. showGaiMing stores the monster id and selector, shows the
 * current name and animates the panel in. submit trims and checks the new name, then posts it
 * encrypted along with the monster id. hu_resultHandler shows the server message and, depending on
 * the state, either updates the name and selector or hides this panel and its parent and opens the
 * shop. showGaiMing must run before submit.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class MonGaiMing : MonoBehaviour
{
    public InputField newNickName;

    public UIUtilManager UM;

    private string cUserMid;

    public Text title;

    private MonsterSelect MS;

    public ShopManager SM;

    public void showGaiMing(string cUsMid, MonsterSelect ms)
    {
        this.cUserMid = cUsMid;
        this.MS = ms;
        title.text = UserInfoJH.userMonsters[cUserMid].name;
        UM.setActiveForAnim(this.gameObject, true, 0.0f, true, true);
    }

    public void submit()
    {
        newNickName.text = newNickName.text.Trim();
        // The bounds are inclusive after trimming, so "ab" is accepted and "a" is rejected.
        if (newNickName.text.Length < 2 || newNickName.text.Length > 6)
        {
            UM.messageRect.showMessage("名字應該大于2個字符小于6位");
            return;
        }
        // A non-null result is an error message; it is shown and nothing is sent.
        string st = JhUtils.checkZString(newNickName.text);
        if (st != null)
        {
            UM.messageRect.showMessage(st);
            return;
        }
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("nickName", JHCodeUtil.Encrypt(newNickName.text.ToString(), AppGlobal.MMKey));
        wf.AddField("userMid", JHCodeUtil.Encrypt(cUserMid, AppGlobal.MMKey));

        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.changeMonName, wf);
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

        UM.messageRect.showMessage(jd["msg"].ToString());
        string state = jd["state"].ToString();
        if (state == "3")
        {
            this.transform.parent.gameObject.SetActive(false);
            this.gameObject.SetActive(false);
            SM.showShop(true);
        }
        if (state == "1")
        {
            UM.setActiveForAnim(this.gameObject, false, 0.0f, true, true);
            // Reads the input again, which still holds the trimmed name that was sent.
            MS.currentNameTxt.text = newNickName.text.Trim();
            UserInfoJH.userMonsters[cUserMid].name = newNickName.text.Trim();
            // Removes one of the item whose id the server returns.
            JHDataTools.removeUserWuPin(jd["removeWpId"].ToString(),1);
            MS.moSelect(cUserMid);
        }
    }
}
