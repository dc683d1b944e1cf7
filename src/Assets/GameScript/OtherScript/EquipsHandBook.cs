/*
 * Fetches the equipment catalogue for one grade from the server and rebuilds a scrolling list of
 * item buttons from the reply. GetEquipsInfo stores the grade and posts it encrypted. The result
 * handler destroys the whole panel on a network error or an empty reply, and otherwise passes the
 * data array to ResetList. ResetList titles the panel by grade, greys the matching side button,
 * clears the old entries and adds one equipItem button per record. Awake starts with grade "1".
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class EquipsHandBook : MonoBehaviour {

    private Transform content;
    private JsonData EquipsJD;

    public Button equipItem;

    private Text panelName;
    private string grade;
    public RectTransform leftButtonParent;
    void Awake () {
        content = this.transform.Find("Bg/scollView/content");
        GetEquipsInfo("1");
        panelName = this.transform.Find("Bg/PanelName/PanelName").GetComponent<Text>();
    }

    public void GetEquipsInfo(string grade)
    {
        // Stored in the field because ResetList reads the grade only when the asynchronous reply
        // arrives.
        this.grade = grade;
        AppGlobal.UM.loding.showLoding();
        HttpUtil h = new HttpUtil();
        WWWForm w = new WWWForm();
        w.AddField("wpLevel", JHCodeUtil.Encrypt(grade,AppGlobal.MMKey));
        h.resultHandler += new HttpUtil.ResultEvent(getAllEquipsInfo_resultHandler);
        h.post(AppGlobal.SERVER_IP + ServerAction.getZBTJ, w);
    }

    private void getAllEquipsInfo_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        // A failed request or an unparsed reply removes the panel itself, with no message to the
        // player.
        if (www.error != null)
        {
            Destroy(this.gameObject);
            return;
        }
        if (jd == null)
        {
            Destroy(this.gameObject);
            Debug.Log("json空的");
            return;
        }
        
        // Any other state leaves the current list as it is.
        if (jd["state"].ToString() == "1")
        {
            ResetList(jd["data"]);
        }

    }

    private void ResetList(JsonData data)
    {
        //选择颜色
        switch (grade)
        {
            case "1":
                panelName.text = "C 裝備圖鑒";
                break;
            case "2":
                panelName.text = "B 裝備圖鑒";
                break;
            case "3":
                panelName.text = "A 裝備圖鑒";
                break;
            case "4":
                panelName.text = "S 裝備圖鑒";
                break;
            case "5":
                panelName.text = "SS 裝備圖鑒";
                break;
            case "6":
                panelName.text = "SSS 裝備圖鑒";
                break;
        }
        for (int k = 0; k < leftButtonParent.childCount; k++)
        {
            // Side button k stands for grade k+1. For grade "3", child 2 is tinted grey (173/255,
            // about 0.68) and every other child is reset to white.
            if (k == int.Parse(grade)-1)
            {
                leftButtonParent.GetChild(k).GetComponent<Image>().color = new Color(173/255f,173/255f,173/255f,1);
            }else{
                leftButtonParent.GetChild(k).GetComponent<Image>().color = new Color(1, 1, 1, 1);
            }
        }
        //先清除之前显示的数据
        for (int j = 0; j < content.childCount; j++)
        {
            // Destroy only takes effect at the end of the frame, so childCount stays fixed during
            // this loop and each index stays valid.
            Destroy(content.GetChild(j).gameObject);
        }
        for (int i = 0; i < data.Count; i++)
        {
            string id = data[i]["id"].ToString();
            string name = data[i]["name"].ToString();
            Button equipitem = Instantiate(equipItem) as Button;
            equipitem.transform.SetParent(content, false);
            equipitem.transform.Find("img").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(id,false);
            Text item_name = equipitem.transform.Find("nameAndLevel").GetComponent<Text>();
            item_name.alignment = TextAnchor.MiddleCenter;
            item_name.text = name;
            // id is declared inside the loop, so each button's listener captures its own record's
            // id.
            equipitem.onClick.AddListener(() => {
                GameObject.Find("Window").transform.Find("zhuangBeiDes").GetComponent<ZhuangBeiDes>().openZbInfo(id);
            });
        }
    }

    public void DestoryPanel()
    {
        Destroy(this.gameObject);
    }
}
