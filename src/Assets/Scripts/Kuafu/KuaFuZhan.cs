/*
 * Drives the cross-server battle panel. On start, two requests run together: the top five players
 * come from the main server, and this player's points and challenge count come from the game
 * server. Only the top-five handler closes the loading spinner. worldPk checks the level shown on
 * screen and asks for confirmation before the costly type-2 challenge. goKuaFuPk then posts the
 * encrypted server id and type. Its handler starts the battle, and the battle's end callback
 * updates diamonds, points and the challenge count.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// 跨服领域,攻降大乱斗
/// </summary>
public class KuaFuZhan : MonoBehaviour
{
    public Text ctTxt;
    public Transform itemParent;

    public Text shengDianTxt;
    // Use this for initialization
    void Start()
    {
        init();
    }
    /// <summary>
    /// 初始化界面
    /// </summary>
    private void init()
    {
        // One spinner covers both requests, and only the top-five handler closes it.
        AppGlobal.UM.loding.showLoding();
        HttpUtil httpUtil = new HttpUtil();
        WWWForm from = new WWWForm();
        httpUtil.resultHandler += mian_GetWorldFirst5Data_resultHandler;
        httpUtil.post(AppGlobal.MAIN_SERVER_IP + ServerAction.mian_GetWorldFirst5Data, from);

        HttpUtil httpUtil2 = new HttpUtil();
        from = new WWWForm();
        from.AddField("sid",JHCodeUtil.Encrypt(AppGlobal.serverId,AppGlobal.MMKey));
        httpUtil2.resultHandler += getWorldPkInfo_resultHandler;
        httpUtil2.post(AppGlobal.SERVER_IP + ServerAction.getWorldPkInfo, from);
    }

    private void getWorldPkInfo_resultHandler(WWW www, JsonData jd)
    {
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
        if (jd["state"].ToString() == "1")
        {
            shengDianTxt.text = "<size=38>" + jd["slct"].ToString()+ "</size>\n勝點";
            ctTxt.text = "挑戰次數:"+jd["ct"].ToString();
        }
    }
    /// <summary>
    /// 初始化前五
    /// </summary>
    /// <param name="www"></param>
    /// <param name="jd"></param>
    private void mian_GetWorldFirst5Data_resultHandler(WWW www, JsonData jd)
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
        // "data" is read before the state check and is used only when state is 1.
        JsonData jsons = jd["data"];
        if (jd["state"].ToString() == "1")
        {
            // Slots beyond the number of entries are hidden, for example 5 slots and 3 entries
            // hide the last 2.
            for (int i = 0; i < itemParent.childCount; i++)
            {
                GameObject tsitem = itemParent.GetChild(i).gameObject;
                if (i >= jsons.Count)
                {
                    tsitem.SetActive(false);
                    continue;
                }
                Image image = tsitem.GetComponent<Image>();
                // hid holds a model id with an optional "&level" suffix, for example "1003&2"
                // gives model 1003 and level "2", while "1003" gives level "0".
                string[] hidLv = jsons[i]["hid"].ToString().Split('&');
                string hLv = "0";
                if(hidLv.Length>1)
                {
                    hLv = hidLv[1];
                }
                image.overrideSprite = JhUtils.getMonseterModel(hidLv[0]);
                image.SetNativeSize();
               
                // A nonzero level applies the evolution colouring; otherwise the material is
                // cleared so a slot reused after a redraw loses an earlier tint.
                if (hLv !="0")
                    JhDataInfo.setByColor(hLv, image);//进化
                else
                    image.material = null;
                tsitem.transform.Find("name").GetComponent<Text>().text = "<color=#48FF00FF>"+jsons[i]["serverName"].ToString()+"</color>\n" + jsons[i]["nickName"].ToString();
                tsitem.transform.Find("shengdian").GetComponent<Text>().text = "勝點:"+ jsons[i]["slct"].ToString();
            }
        }
    }

    /// <summary>
    /// 请求pk
    /// </summary>
    public void worldPk(int type)
    {
        // The level comes from parsing the on-screen level text, and players below 45 are stopped
        // before any request.
        if (int.Parse(AppGlobal.UM.level.text) < 45)
        {
            AppGlobal.UM.messageRect.showMessage("食物鏈45才可以參加榮耀的跨服戰！");
            return;
        }
        // Type 2 costs 1000 diamonds, so it goes through a confirmation dialog; every other type
        // is sent at once.
        if (type == 2)
        {
            AppGlobal.UM.dialogisOK.openDialog("是否確定挑戰神話(會消耗1000鑽石,具體查看遊戲規則)", "參加", "取消", () =>
            {
                goKuaFuPk(type);
            }, null);
        }
        else goKuaFuPk(type);

    }

    private void goKuaFuPk(int type)
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil httpUtil = new HttpUtil();
        WWWForm from = new WWWForm();
        from.AddField("sid", JHCodeUtil.Encrypt(AppGlobal.serverId, AppGlobal.MMKey));
        from.AddField("type", JHCodeUtil.Encrypt(type.ToString(), AppGlobal.MMKey));
        httpUtil.resultHandler += hu_resultHandler;
        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.startWorldPk, from);

    }

    private void hu_resultHandler(WWW www, JsonData jd)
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
        // currentMaoXianLv is set to -2 for every parsed reply, including failed ones, before the
        // state check.
        AppGlobal.UM.PC.currentMaoXianLv = -2;
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // The battle replays pkData with this player's nickname and the opponent's.
        JsonData pkDt = jd["pkData"];
        string[] pkNames = { AppGlobal.UM.nickName.text, jd["p2NickName"].ToString() };
        AppGlobal.UM.PC.startPK(pkDt,
        pkNames, delegate
        {
            // Runs after the battle ends: xianShiZuan becomes the displayed diamond count,
            // pkData's shengDian becomes the points, and tzCt becomes the challenge count.
            pkOver(jd["xianShiZuan"].ToString(), pkDt["shengDian"].ToString(), jd["zuanshi"].ToString(), jd["msg"].ToString());
            ctTxt.text = "挑戰次數:" + jd["tzCt"].ToString();
        }, -1, 0, AppGlobal.UM.audioManager.bg_jingJiChang);
    }
    /// <summary>
    /// pk结束
    /// </summary>
    private void pkOver(string zuanShi,string shengDian,string AdzuanShi, string msg)
    {
        AppGlobal.UM.zuanShi.text = zuanShi;
        shengDianTxt.text ="<size=38>"+ shengDian+"</size>\n勝點";
        AppGlobal.UM.dialogisOK.openDialog(msg, "確定", "關閉", null, null);
    }
    public void ClosePanel()
    {// 關閉界面
        AppGlobal.UM.destroyGm(gameObject);
    }

}
