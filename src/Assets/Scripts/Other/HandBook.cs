/*
 * Shows a monster handbook for a race. Enabling the object posts a fixed race id to the server,
 * and the reply fills a grid with one clickable entry per monster and sets the total count and
 * score labels. Clicking an entry posts that monster's id to a second endpoint. Its handler fills
 * a detail panel with how to obtain the monster, stats only if it is collected, and up to ten
 * skill slots. AppGlobal.isDm decides whether barrageS opens with the panel, and currentMonID
 * tracks the monster on show until close resets it to "-1".
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class HandBook : MonoBehaviour
{
    /// <summary>
    /// / 阵容选择标志选择框
    /// </summary>
    public Transform select;
    /// <summary>
    /// Runs on every activation, so reopening the book re-requests the "wangling" list instead of
    /// reusing old entries.
    /// </summary>
    void OnEnable()
    {
        getMonTuJian("wangling");
    }

    void OnDisable()
    {
        //回调素材选择框位置
        SetSelect(transform.Find("bg/selectRace").GetChild(0));
        clrearMon();
    }
    //设置素材选择框位置
    public void SetSelect(Transform TF)
    {
        // SetParent keeps the world position by default, so the local position is reset afterwards
        // to put the marker at (0,-62) under the new tab.
        select.SetParent(TF);
        select.localPosition = new Vector3(0, -62, 0);
    }

    private string currentMonID = "-1";
    public Text sumPfTxt;

    public void getMonTuJian(string raceId)
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm form = new WWWForm();
        // The race id is encrypted with AppGlobal.MMKey before posting, and a new HttpUtil per
        // request carries its own handler subscription.
        form.AddField("raceId", JHCodeUtil.Encrypt(raceId, AppGlobal.MMKey));
        http.resultHandler += getMonsterTuJian_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.getMonsterTuJian, form);
    }
    void getMonsterTuJian_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        // A network error hides the whole book. A state other than "1" only shows the server
        // message and leaves the current grid as it was.
        if (www.error != null)
        {
            gameObject.SetActive(false);
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");

        }
        else
        {
            if (jd == null)
            {
                Debug.Log("json空的");
                gameObject.SetActive(false);
                return;
            }
            if (jd["state"].ToString() != "1")
            {
                AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());

                return;
            }
            // Clears before rebuilding, so switching races does not stack the new entries on the
            // old ones.
            clrearMon();
            JsonData data = jd["data"];
            for (int i = 0; i < data.Count; i++)
            {
                Transform item = Instantiate(monItem) as Transform;
                item.SetParent(monParent, false);
                Image head = item.Find("head").GetComponent<Image>();
                // mid is a local made on each pass, so each button's lambda posts its own
                // monster's id rather than the last one.
                string mid = data[i]["id"].ToString();
                head.overrideSprite = JhUtils.getMonseterIcon(mid);//设置怪物头像
                item.Find("name").GetComponent<Text>().text = data[i]["name"].ToString(); //设置名字

                string pf = string.Empty;
                // A non-null mid marks a collected monster. Otherwise pf stays empty and the mk
                // and pfbg objects keep their prefab state.
                if (data[i]["mid"] != null)
                {
                    //点亮，显示评分和分数
                    item.Find("mk").gameObject.SetActive(false);
                    item.Find("pfbg").gameObject.SetActive(true);
                    pf = data[i]["pf"].ToString();
                }
                item.Find("pfbg/Text").GetComponent<Text>().text = pf;
                item.GetComponent<Button>().onClick.AddListener(
                (
                    () =>
                    {
                        AppGlobal.UM.loding.showLoding();
                        HttpUtil http2 = new HttpUtil();
                        WWWForm form2 = new WWWForm();
                        form2.AddField("mid", JHCodeUtil.Encrypt(mid, AppGlobal.MMKey));
                        http2.resultHandler += getMonsterInfo_resultHandler;
                        http2.post(AppGlobal.SERVER_IP + ServerAction.getMonsterInfo, form2);
                    }
                ));
            }
            // When ct is 0 or below, for example 0, the label says nothing is collected yet
            // instead of showing a count.
            int ct = JHJsonUtils.optionInt(jd, "ct");
            if (ct > 0)
            {
                sumCountTxt.text = "總收集數量:" + jd["ct"];
            }
            else
            {
                sumCountTxt.text = "您還未收集任何圖鑒";
            }
            if (jd["sumPf"] != null)//更新圖鑒評分
            {
                // Parsing with the invariant culture reads "12.34" the same on any device locale,
                // and "f1" shows it as "12.3".
                sumPfTxt.text = "圖鑒評分:" + float.Parse(jd["sumPf"].ToString(), System.Globalization.CultureInfo.InvariantCulture).ToString("f1");
            }
            else
            {
                sumPfTxt.text = "圖鑒評分:" + 0;
            }
            Debug.Log("---------");
            // The guide step runs once per isFirstBook while the adventure level is 8. It gets the
            // first entry's id and this book.
            if (AppGlobal.UM.maoxianLevel == 8 && isFirstBook)
            {
                isFirstBook = false;
                AppGlobal.UM.newPlayerGuide.clickTuJian2(data[0]["id"].ToString(), this);
            }
        }

    }


    void clrearMon()
    {
        // Destroy is deferred to the end of the frame, so childCount stays the same during the
        // loop and every child is visited.
        for (int i = 0; i < monParent.childCount; i++)
        {
            Destroy(monParent.GetChild(i).gameObject);
        }
    }
    public bool isFirstBook;
    public GameObject monInfoGm;
    public MonBarrage barrageS;
    /// <summary>
    /// Flips the global flag and opens or closes barrageS to match. showMonInfo reads the same
    /// flag, so the choice carries over to later monsters.
    /// </summary>
    public void checkDm()
    {
        if (!AppGlobal.isDm)
        {
            AppGlobal.isDm = true;
            barrageS.show(this);
            AppGlobal.UM.messageRect.showMessage("開啟成功");
        }
        else
        {
            AppGlobal.isDm = false;
            barrageS.Close();
            AppGlobal.UM.messageRect.showMessage("關閉成功");
        }
    }
    public void closeMonInfo()
    {
        // isDm is left unchanged, so the next detail view reopens barrageS if it was on.
        monInfoGm.SetActive(false);
        barrageS.Close();

    }
    public Transform skPrentGm;

    public Image infoModel;
    public Text infoDes;
    public Text infoAtt;
    //查看怪物信息
    public void getMonsterInfo_resultHandler(WWW www, JsonData jd)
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
            if (jd["state"].ToString() != "1")
            {
                AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());

                return;
            }
            showMonInfo(jd["data"]);
        }
    }
    /// <summary>
    /// Returns "-1" when no detail has been shown since the book was opened or closed.
    /// </summary>
    public string getCurrentMonId()
    {
        return currentMonID;
    }
    private void showMonInfo(JsonData data)
    {
        Debug.Log("怪物信息:" + data.ToString());
        bool shouji = false;
        if (data["mid"] != null)//已收集的怪
        {
            shouji = true;
        }
        currentMonID = data["id"].ToString();
        AppGlobal.UM.setActiveForAnim(monInfoGm, true, 0.0f, true, true);

        infoModel.overrideSprite = JhUtils.getMonseterModel(data["id"].ToString());//获取怪物模型设置怪物信息模型图片
        infoModel.SetNativeSize();                                                  //还原图片大小

        // pinzhi is used as a 1-based index into Adventure.MAPS, so pinzhi 1 names MAPS[0].
        int pinzhi = int.Parse(data["pinzhi"].ToString());
        if (AppGlobal.isDm)
        {

            barrageS.show(this);
        }

        string huodefangshi;

        // The codes 1000, 2000 and 5000 pick fixed texts. Any other value is shown after 食物鏈> as a
        // cell synthesis source, and only race longzu leaves out the whole-map capture line.
        switch (data["maoxianLv"].ToString())
        {
            case "1000"://野外捕获
                huodefangshi = "\n1.野外捕捉(地獄難度的" + Adventure.MAPS[pinzhi - 1] + ")" + "\n" + "2.野外捕捉(" + Adventure.MAPS[pinzhi - 1] + "小遊戲)";
                break;
            case "2000":
                huodefangshi = "\n1.傳奇信物合成" + "\n";
                break;
            case "5000":
                huodefangshi = "\n1.你們需要多大的緣分" + "\n";
                break;
            default:
                if (data["RaceId"].ToString() == "longzu")//巅峰系的怪
                {
                    huodefangshi = "\n<color=#BDFDADFF>食物鏈>" + data["maoxianLv"] + "</color>" + "\n1.細胞合成";
                }
                else
                {
                    huodefangshi = "\n<color=#BDFDADFF>食物鏈>" + data["maoxianLv"] + "</color>" + "\n1.細胞合成" + "\n" + "2.野外捕捉(全地圖)";
                }
                break;
        }

        // In the collected view this text sits inside a second color tag. Unity rich text applies
        // the innermost tag, so this color and the inner #BDFDAD part win.
        huodefangshi = "<color=#FFD360FF>" + huodefangshi + "</color>";

        infoDes.text = data["desc"].ToString();
        if (shouji)
        {
            infoAtt.text = data["name"] + "\n" + "獲得方式：" + "<color=#FFB383FF>" + huodefangshi + "</color>" + "\n成長率：" + data["czLv"] + "\n力量：" + data["liliang"] + "(" + data["liliangAdd"] + ")" + "\n敏捷：" + data["minjie"] + "(" + data["minjieAdd"] + ")" + "\n魔力：" + data["moli"] + "(" + data["moliAdd"] + ")" + "\n悟性：" + data["akJhValue"] + "\n生命：" + data["shengming"] + "\n魔法：" + data["mofa"] + "\n攻擊：" + data["sAttack"] + "\n特攻：" + data["teGong"] + "\n護甲：" + data["sHujia"] + "\n法抗：" + data["sFakang"] + "\n速度：" + data["speed"] + "\n靈氣：" + data["lingQi"];
        }
        else
        {
            infoAtt.text = data["name"] + "\n" + "獲得方式：" + huodefangshi + "\n" + "還未收集該生物，無法顯示";
        }


        // Element 0 of the split is skipped. For "x|12|-7", slot 0 gets skill 12 and slot 1 gets
        // skill 7 with biYou shown.
        string[] skArr = data["Skills"].ToString().Split('|');
        // Every slot is reset first, so icons, markers and skid from the previous monster do not
        // stay in unused slots.
        for (int i = 0; i < skPrentGm.childCount; i++)
        {
            skPrentGm.GetChild(i).Find("Image").GetComponent<Image>().overrideSprite = AppGlobal.UM.defaultSkIcon;
            skPrentGm.GetChild(i).Find("Image/biYou").gameObject.SetActive(false);
            skPrentGm.GetChild(i).Find("Image").GetComponent<PKCanMoInfoDown>().skid = null;
        }
        if (skArr.Length > 1)
        {
            for (int i = 1; i < skArr.Length; i++)
            {
                // Stops after index 10, so at most ten slots are filled.
                if (i > 10)
                {
                    break;
                }
                int skId = int.Parse(skArr[i]);
                Image image = skPrentGm.GetChild(i - 1).Find("Image").GetComponent<Image>();
                // A negative id marks a biYou skill. It is negated back to a positive key before
                // the lookup in UserInfoJH.Skills.
                if (skId < 0)
                {
                    skArr[i] = (skId * -1).ToString();
                    image.transform.Find("biYou").gameObject.SetActive(true);
                }
                image.overrideSprite = JhUtils.getSkillIcon(UserInfoJH.Skills[skArr[i]].id);//设置技能图标
                skPrentGm.GetChild(i - 1).Find("Image").GetComponent<PKCanMoInfoDown>().skid = UserInfoJH.Skills[skArr[i]].id;
            }
        }

    }
    /// <summary>
    /// 总收集数量:xxxx
    /// </summary>
    public Text sumCountTxt;
    public Transform monItem;//图鉴内容
    public Transform monParent;

    public void ShowMonRecommend()//打开推荐等级
    {
        // Window/dialog is found by name on every call and set as the parent before instancing
        // dialog/MoGongLv.
        AppGlobal.UM.setParent(GameObject.Find("Window/dialog").transform);
        AppGlobal.UM.instenceGm("dialog/MoGongLv");
    }

    public void close()
    {
        // Besides animating out, this clears the grid and resets currentMonID, so getCurrentMonId
        // returns "-1" afterwards.
        AppGlobal.UM.setActiveForAnim(gameObject, false, 0.0f, true, true);
        clrearMon();
        currentMonID = "-1";
    }

}
