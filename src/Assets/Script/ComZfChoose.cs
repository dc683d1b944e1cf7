/*
 * Shows a list of formation buttons and lets the player switch the active one for a room.
 * openZfComUI stores the type, room id and callback, activates the object and posts an encrypted
 * request. The reply builds one button per data entry plus a leading button with id 0, and maps
 * each id to its button index in posDics. Clicking a button other than the current one posts a
 * change request. Only a reply whose state is not "0" makes that id current, moves the highlight
 * and invokes the callback.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ComZfChoose : MonoBehaviour
{
    /// <summary>
    /// 陣法显示父物体
    /// </summary>
    public Transform zFContent;
    /// <summary>
    /// 陣法按钮
    /// </summary>
    public Button zfBtn;
    /// <summary>
    /// 陣法数据
    /// </summary>
    private JsonData zhenFaData;
    /// <summary>
    /// 当前陣法Id
    /// </summary>
    private int currentId;
    /// <summary>
    /// 临时陣法ID
    /// </summary>
    private int tempId;
    /// <summary>
    /// 陣法按钮
    /// </summary>
    private List<Transform> zfBtns = new List<Transform>();
    /// <summary>
    /// 陣法Id 对应 陣法按钮下标
    /// </summary>
    private Dictionary<int, int> posDics = new Dictionary<int, int>();

    private string currentType;

    private string currentRoomId;

    public delegate void callBack(JsonData jd);

    /// <summary>
    /// Assigned, not added to, in openZfComUI, so it holds only the latest callback; it is raised
    /// with the change reply only after a successful switch.
    /// </summary>
    public event callBack call;

    public void openZfComUI(string type,string roomId,callBack back=null) {
        currentType = type;
        currentRoomId = roomId;
        call = back;
        gameObject.SetActive(true);
        getZfInfo();
    }

    private void getZfInfo()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm wWWForm = new WWWForm();
        http.resultHandler += new HttpUtil.ResultEvent(ZfInfo_resultHandler);
        // Request fields are encrypted with AppGlobal.MMKey; the reply is handled in
        // ZfInfo_resultHandler.
        wWWForm.AddField("type", JHCodeUtil.Encrypt(currentType, AppGlobal.MMKey));
        http.post(AppGlobal.SERVER_IP + ServerAction.getcapZfInfo, wWWForm);
    }

    private void ZfInfo_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // A state of "0" marks a refusal from the server; its msg is shown and no buttons are
        // built.
        if (jd["state"].ToString() == "0")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // Clearing both lookups before rebuilding keeps button indexes aligned with the new data.
        posDics.Clear();
        zfBtns.Clear();
        zhenFaData = jd["data"];
        int did = JHJsonUtils.optionInt(jd, "did");
        currentId = did;
        // Runs Count + 1 times: index 0 is an extra button with id 0 that keeps the prefab's
        // label, and each index i above 0 takes data entry i - 1. For example, three entries give
        // four buttons at indexes 0 to 3.
        for (int i = 0; i < zhenFaData.Count + 1; i++)
        {
            Button zf = Instantiate(zfBtn);
            zf.transform.SetParent(zFContent, false);
            zfBtns.Add(zf.transform);

            // Declared inside the loop so each click handler captures its own id rather than the
            // last one.
            int id = 0;
            if (i > 0)
            {
                id = JHJsonUtils.optionInt(zhenFaData[i - 1], "zfid");
                zf.GetComponentInChildren<Text>().text = JHJsonUtils.optionString(zhenFaData[i - 1], "zName");
            }
            // Dictionary.Add throws if the id is already a key, so each zfid in the data must be
            // unique and other than 0.
            posDics.Add(id, i);
            zf.onClick.AddListener(() =>
            {
                tempId = id;
                if (currentId == tempId)
                {
                    AppGlobal.UM.messageRect.showMessage("你已經切換為當前陣法了!");
                    return;
                }
                changeZf();
            });
        }
        refreshUI();
    }


    /// <summary>
    /// 刷新界面
    /// </summary>
    private void refreshUI()
    {
        if (zhenFaData == null)
        {
            AppGlobal.UM.messageRect.showMessage("數據異常");
            return;
        }
        // Hides the show child under every child of zFContent, then shows it only on the button at
        // the current id's index.
        foreach (Transform item in zFContent)
        {
            item.Find("show").gameObject.SetActive(false);
        }
        // Throws KeyNotFoundException if the current id, first taken from did in the server reply,
        // is not one of the button ids.
        int pos = posDics[currentId];
        zfBtns[pos].Find("show").gameObject.SetActive(true);
    }

    /// <summary>
    /// 换一个陣法
    /// </summary>
    private void changeZf()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm wWWForm = new WWWForm();
        wWWForm.AddField("zfid", JHCodeUtil.Encrypt(tempId.ToString(), AppGlobal.MMKey));
        wWWForm.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        wWWForm.AddField("type", JHCodeUtil.Encrypt(currentType, AppGlobal.MMKey));
        http.resultHandler += new HttpUtil.ResultEvent(useZf_resultHandler);
        http.post(AppGlobal.SERVER_IP + ServerAction.capChangeZf, wWWForm);
    }

    private void useZf_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // The msg is shown whether or not the change was accepted.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "0")
        {
            return;
        }
        // tempId holds the id from the last click; it becomes current only here, after the server
        // accepts it.
        currentId = tempId;
        refreshUI();

        if (call != null)
        {
            call(jd);
        }
    }


    public void exit() {
        // Destroys the whole object, so its buttons and stored data go with it.
        Destroy(gameObject);
    }
}
