/*
 * Runs a pick-one-of-three chest panel. showBaoXiang opens it and unlocks a pick, and openBaoXiang
 * posts a request for the clicked chest. The result handler reveals the won item on that chest and
 * the two other items on the remaining chests, and gives each chest a click listener that opens
 * item details. closeBaoXiang and OnDisable undo that state by restoring the default icon and
 * hiding borders, the selection marker and listeners, so the panel can be reused.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class BaoXiang : MonoBehaviour
{
    /// <summary>
    /// Set after a successful open and cleared only by showBaoXiang, so each showing allows one
    /// chest to be opened.
    /// </summary>
    bool isLq = false;
    public Sprite defaultBaoxiangIcon;
    int currentBaoXiangindex;
    public Transform showWpSelectGm;
    public AudioClip kaisuoAudio;

    public Image[] baoxiangs = new Image[3];

    public void showBaoXiang()
    {
        isLq = false;
        AppGlobal.UM.setActiveForAnim(gameObject, true, 0);
    }

    public void closeBaoXiang()
    {
        AppGlobal.UM.setActiveForAnim(gameObject, false, 0);
        for (int i = 0; i < baoxiangs.Length; i++)
        {
            baoxiangs[i].transform.Find("border").gameObject.SetActive(false);
            baoxiangs[i].overrideSprite = defaultBaoxiangIcon;
        }
        showWpSelectGm.gameObject.SetActive(false);
    }

    public void openBaoXiang(int baoxiangIndex)
    {
        if (isLq)
        {
            return;
        }
        AppGlobal.UM.playAudio(kaisuoAudio);
        // Stored so the asynchronous handler knows which chest was clicked, since the request form
        // carries no index.
        currentBaoXiangindex = baoxiangIndex;
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm fd = new WWWForm();
        hu.resultHandler += openBaoXiang_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.openBaoXiang, fd);
    }

    private void OnDisable()
    {
        for (int i = 0; i < 3; i++)
        {
            // Removes the item-detail listeners added by the result handler so that a later
            // opening does not stack them.
            baoxiangs[i].GetComponent<Button>().onClick.RemoveAllListeners();
        }
    }

    void openBaoXiang_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡"); return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");// That's not a valid `json`
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        isLq = true;

        JsonData wpData = jd["wpData"];
        baoxiangs[currentBaoXiangindex].transform.Find("border").gameObject.SetActive(true);
        baoxiangs[currentBaoXiangindex].overrideSprite = JhUtils.getWuPiIcon(wpData["wupinId"].ToString());
        string wpId = wpData["wupinId"].ToString();
        baoxiangs[currentBaoXiangindex].GetComponent<Button>().onClick.AddListener(() =>
        {
            AppGlobal.UM.zhuangBeiDes.openZbInfo(wpId);
            Debug.Log(wpId);
        });
        showWpSelectGm.gameObject.SetActive(true);
        int tindex = 0;
        JsonData ewWps = jd["ewWps"];
        // Fills the other two chests in order from ewWps. For example, with chest 1 picked, chest
        // 0 gets ewWps[0] and chest 2 gets ewWps[1], and the loop stops once two are placed.
        for (int i = 0; i < 3; i++)
        {
            if(currentBaoXiangindex!=i){
                baoxiangs[i].transform.Find("border").gameObject.SetActive(true);
                baoxiangs[i].overrideSprite = JhUtils.getWuPiIcon(ewWps[tindex].ToString());
                string ww = ewWps[tindex].ToString();
                 baoxiangs[i].GetComponent<Button>().onClick.AddListener(() =>
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo(ww);
                    Debug.Log(ww+"   ----" );
                });
                tindex++;
                if(tindex>1){
                    break;
                }
            }
          
        }
        showWpSelectGm.localPosition = baoxiangs[currentBaoXiangindex].transform.localPosition; 

        JHDataTools.addUserWuPin(wpData);
    }
}
