/*
 * Lets the player pick a new avatar from their monsters. OnEnable builds one button per owned
 * monster, a click previews it via headSelect, and submit posts the chosen monster's user id. On a
 * success reply the shared head id and colour on UM are updated and the panel hides. OnDisable
 * then destroys the buttons and redraws the avatar from UM, which shows the new head after success
 * or reverts the preview otherwise.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ChangeHead : MonoBehaviour
{
    public Transform headList;
    public Button headItem;
    public Image userHead;
    public UIUtilManager UM;
    private string currentMid;
    private string currentUsMid = "-1";
    private string currentMcolor = "0";

    void OnEnable()
    {
        foreach (Monsters mm in UserInfoJH.userMonsters.Values)
        {
            Button cloneBt = Instantiate(headItem);
            cloneBt.transform.SetParent(headList, false);
            cloneBt.image.sprite = JhUtils.getMonseterIcon(mm.mid);
            // Copies into locals so that each button's listener keeps its own monster rather than
            // the loop variable.
            string cmid = mm.mid;
            if(mm.isBY == "1")
            {
                JhDataInfo.setByColor(mm.byColor, cloneBt.image);
            }
            string bC = mm.byColor;
            string cid = mm.userMoId;
            cloneBt.onClick.AddListener(() =>
            {
                currentUsMid =cid;
                headSelect(cmid,bC);
            });
        }

     
    }

    private void OnDisable()
    {
        for (int i = 0; i < headList.childCount ; i++)
        {
            GameObject.Destroy(headList.GetChild(i).gameObject);
        }
        userHead.overrideSprite = JhUtils.getMonseterIcon(UM.HeadId);
        if(UM.headIdColor != "0")
        {
            JhDataInfo.setByColor(UM.headIdColor, userHead);
        }else{
            userHead.material = null;
        }
        currentMid = null;
    }

    public void headSelect(string mid,string bC)
    {
        currentMid = mid;
        currentMcolor = bC;
        userHead.overrideSprite = JhUtils.getMonseterIcon(mid);
        // Colour "0" means no tint, so the material is cleared; any other value is applied via
        // setByColor.
        if(bC!="0")
        {
            JhDataInfo.setByColor(bC, userHead);
        }else{
            userHead.material = null;
        }
        
    }

    public void submit()
    {
        // currentMid stays null until a head button is clicked, and OnDisable clears it again.
        if(currentMid==null)
        {
            UM.messageRect.showMessage("請選擇要更換的頭像");
            return;
        }
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm fd = new WWWForm();
        fd.AddField("userMid", JHCodeUtil.Encrypt(currentUsMid, AppGlobal.MMKey));
        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.changeHead, fd);
    }

    void hu_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            UM.setActiveForAnim(gameObject,false,0);
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");// That's not a valid `json`
            UM.setActiveForAnim(gameObject,false,0);
            return;
        }
        // The server message is shown either way. Only state "1" commits the change; otherwise the
        // panel stays open for another try.
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            UM.headIdColor = currentMcolor;
            UM.HeadId = currentMid;
            gameObject.SetActive(false);
        }
    }
}
