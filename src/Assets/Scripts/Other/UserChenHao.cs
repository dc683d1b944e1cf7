/*
 * Drives a title (称号) panel backed by the server. On enable it finds the user info script and
 * requests the title list. Every response handler closes the loading indicator, reports network or
 * server errors, and on state "1" rebuilds the list through updateUI. updateUI creates one toggle
 * per entry in a shared ToggleGroup, marks the title in use, and copies its name to the user info
 * label and a global field. useCh and cancelCh post the encrypted selected id and pass their
 * responses to updateUI as well, so those replies are read for the same "data" array.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class UserChenHao : MonoBehaviour
{
    private UserScript uScript;

    public Transform leftChItemParent;
    public Toggle chItem;
    public Text explaintext;
    public Text sourcetext;
    public Text currentChtext;
    public GameObject chState;

    /// <summary>
    /// Id of the toggle last selected, where "-1" means none. resetData leaves it alone, so it
    /// survives disable and re-enable and the previous selection is restored on rebuild.
    /// </summary>
    private string currentId = "-1";
    /// <summary>
    /// Id of the entry marked isUse 1, used by useCh to refuse choosing the active title again.
    /// </summary>
    private string usingChId = "-1";

    void OnEnable()
    {
        // Assumes a "Window/dialog" object with a "userInfo" child exists in the scene when this
        // panel is enabled.
        uScript = GameObject.Find("Window/dialog").transform.Find("userInfo").GetComponent<UserScript>();
        getCHInfo();
    }

    void OnDisable()
    {
        clearItems();
        resetData();
    }

    void resetData()
    {
        usingChId = "-1";
    }

    void clearItems()
    {
        // Destroy takes effect at the end of the frame, so the old items briefly coexist with any
        // built right after in updateUI.
        foreach (Transform t in leftChItemParent)
        {
            Destroy(t.gameObject);
        }
    }

    void getCHInfo()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm form = new WWWForm();
        http.resultHandler += getCHInfo_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.getChInfo, form);
    }

    void getCHInfo_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        // A network error shows a message, a null body is only logged, and a state other than "1"
        // shows the server's msg.
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");

        }
        else
        {
            if (jd == null)
            {
                Debug.Log("json空的");
                return;
            }
            if (jd["state"].ToString() != "1")
            {
                AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
                return;
            }
            updateUI(jd);
        }
    }

    void updateUI(JsonData jd)
    {
        clearItems();
        resetData();

        JsonData data = jd["data"];
        // Default label, overwritten in the loop if some entry has isUse 1.
        currentChtext.text = "未使用稱號";
        uScript.chenHaoTxt.text = "<color=#FFCC47FF>" + currentChtext.text + "</color>";


        // chState is the empty-list placeholder, shown only when data has zero entries.
        if (chState.activeSelf)
        {
            chState.gameObject.SetActive(false);
        }

        if (data.Count == 0)
        {
            chState.gameObject.SetActive(true);
        }
        else
        {
            for (int i = 0; i < data.Count; i++)
            {
                Toggle item = GameObject.Instantiate(chItem) as Toggle;
                item.group = leftChItemParent.GetComponent<ToggleGroup>();
                Transform chItemTF = item.transform;
                chItemTF.SetParent(leftChItemParent, false);
                Image itemImage = chItemTF.GetComponent<Image>();
                string id = data[i]["id"].ToString();
                string name = data[i]["name"].ToString();
                string des = data[i]["des"].ToString();
                string source = data[i]["source"].ToString();//获得方式
                // A uid above 0 marks an owned title; only owned titles can show as in use.
                int uid = JHJsonUtils.optionInt(data[i], "uid");//不为0表示已获得称号
                int isUse = JHJsonUtils.optionInt(data[i], "isUse");//1表示使用中
                string currentCHName = name;
                string outTime = JHJsonUtils.optionString(data[i], "outTime");//有效期至
                if (outTime != null)
                {
                    // DateTime.Parse throws on text it cannot read. The result is cut to
                    // year-month-day and wrapped in smaller rich text.
                    outTime = System.DateTime.Parse(outTime).ToString("yyyy-MM-dd");
                    outTime = "<size=25>(有效日期至" + outTime + ")</size>";
                }
                if (uid > 0)
                {
                    if (isUse == 1)
                    {
                        name = name + "<color=yellow>(使用中)</color>";
                        currentChtext.text = currentCHName;
                        uScript.chenHaoTxt.text = "<color=#FFCC47FF>" + currentChtext.text + "</color>";
                        AppGlobal.UM._selfChenHao = currentChtext.text;
                        usingChId = id;

                        chItemTF.Find("select").GetComponent<Text>().text = name;

                    }
                    else
                    {
                        chItemTF.Find("select").GetComponent<Text>().text = name;
                    }
                }
                else
                {
                    chItemTF.Find("select").GetComponent<Text>().text = "<color=#949494FF>" + name + "(未獲得)</color>";
                    Outline shadow = chItemTF.Find("select").GetComponent<Outline>();

                    // Unowned entries get a grey label and a changed outline colour.
                    shadow.effectColor = Color.HSVToRGB(148, 148, 148);
                }

                // The lambda captures this iteration's id, des, outTime, source and itemImage, so
                // each toggle shows its own entry. A null outTime concatenates as empty.
                chItemTF.GetComponent<Toggle>().onValueChanged.AddListener(
                    (isSelect) =>
                    {
                        if (isSelect)//选中某一称号此时运行方法
                        {
                            currentId = id;

                            explaintext.text = des + "\n\n" + outTime;
                            sourcetext.text = source;
                            itemImage.DOColor(new Color(1f, 1f, 1f, 1f), 0.3f);
                        }
                        else
                        {
                            // Deselected items tint to grey at 180/255.
                            itemImage.DOColor(new Color(180f / 255f, 180f / 255f, 180f / 255f, 1f), 0.3f);

                        }
                    }
                );
                // Setting isOn fires the listener added just above, so it must be registered
                // first. The first item is chosen when nothing was selected before; otherwise the
                // item matching the old currentId is chosen, and none is chosen if that id is
                // gone.
                if (i == 0 && currentId == "-1")
                {
                    item.isOn = true;
                }
                else
                {
                    if (currentId == id)
                    {
                        item.isOn = true;
                    }
                }
            }
        }
    }

    public void exit()
    {
        Destroy(this.gameObject);
    }

    public void useCh()
    {
        // Blocks a request when nothing is selected or the selection is already in use.
        if (currentId == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("請先選擇要使用的稱號!");
            return;
        }
        else
        {
            if (currentId == usingChId)
            {
                AppGlobal.UM.messageRect.showMessage("你正在使用該稱號!");
                return;
            }
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm form = new WWWForm();
        // The id is encrypted with the shared key before posting.
        form.AddField("currentId", JHCodeUtil.Encrypt(currentId, AppGlobal.MMKey));
        http.resultHandler += useCh_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.useCh, form);

    }

    void useCh_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");

        }
        else
        {
            if (jd == null)
            {
                Debug.Log("json空的");
                return;
            }
            // The server's msg is shown whether or not the call succeeded.
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());

            if (jd["state"].ToString() != "1")
            {
                return;
            }
            updateUI(jd);
        }
    }

    /// <summary>
    /// Posts the selected id to the cancel endpoint with no local checks on it.
    /// </summary>
    public void cancelCh()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm form = new WWWForm();
        form.AddField("currentId", JHCodeUtil.Encrypt(currentId, AppGlobal.MMKey));
        http.resultHandler += cancelCh_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.cancelCh, form);

    }


    void cancelCh_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");

        }
        else
        {
            if (jd == null)
            {
                Debug.Log("json空的");
                return;
            }
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());

            if (jd["state"].ToString() != "1")
            {
                return;
            }
            updateUI(jd);

            // Runs after updateUI, so it clears the global title even if updateUI just set it from
            // an entry still marked in use.
            AppGlobal.UM._selfChenHao = string.Empty;
        }
    }
}
