/*
 * Shows another player's creature in a read-only panel. getMonsterInfo sends the encrypted id and
 * shows a loading mask; the reply handler fills the stat texts, model and ten skill slots. Awake
 * caches the ten slot icons and their PKCanMoInfoDown components, so sksParent needs at least ten
 * children, each with its icon as its first child. Any failed reply hides the panel again.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
/// <summary>
/// 查看别人的生物信息(聊天/私聊分享的生物、排行榜、训练列表)
/// </summary>
public class CanMonsterInfo : MonoBehaviour
{
    /// <summary>
    /// 生物技能获取Image
    /// </summary>
    public Transform sksParent;
    /// <summary>
    /// Id of the last requested creature, set before the reply arrives.
    /// </summary>
    public string currentMid;
    public Text nameJh;
    public Text PinZhi;
    public Text xinggeTxt;
    public Text lingqi;
    public Text tegong;
    public Text zhongzu, level, liliang, moli, minji, ack, shengMing, huJia, faKang, speed;
    public Text mofa, czLv, canXunLian, canRe, pkValueTxt;
    public Image modelImage;

    /// <summary>
    /// Slot i is child i of sksParent; the panel shows at most ten skills.
    /// </summary>
    private Image[] skils = new Image[10];
    private PKCanMoInfoDown[] skillDes = new PKCanMoInfoDown[10];
    // 初始化10个技能位置
    private void Awake()
    {
        for (int i = 0; i < 10; i++)
        {
            skils[i] = sksParent.GetChild(i).GetChild(0).GetComponent<Image>();
            skillDes[i] = sksParent.GetChild(i).GetComponent<PKCanMoInfoDown>();
        }
    }

    /// <summary>
    /// 获取并显示一只生物
    /// </summary>
    /// <param name="umid">生物的用户生物id</param>
    public void getMonsterInfo(string umid)
    {
        currentMid = umid;
        // The panel is shown before the request so it sits behind the loading mask; each failure
        // branch hides it again.
        this.gameObject.SetActive(true);
        AppGlobal.UM.loding.showLoding();
        HttpUtil h = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("umid", JHCodeUtil.Encrypt(umid, AppGlobal.MMKey));
        h.resultHandler += new HttpUtil.ResultEvent(getMoInfo_resultHandler);
        h.post(AppGlobal.SERVER_IP + ServerAction.getSingerMonsterInfo, wf);
    }
    //获取生物信息
    void getMoInfo_resultHandler(WWW www, JsonData jd)
    {
        // The loading mask is closed first so that every reply, good or failed, removes it.
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            this.gameObject.SetActive(false);
            return;
        }
        if (jd == null)
        {
            this.gameObject.SetActive(false);
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            this.gameObject.SetActive(false);
            // Only a state other than "1" shows the server's msg text; network errors and empty
            // JSON close the panel silently.
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        Monsters jjmos = JHDataTools.getMonster(jd["mos"]);
        // The panel is reused between creatures, so the else branch clears the marker and the
        // material, keeping one creature's colour from staying on the next.
        if (jjmos.isBY == "1")
        {
            nameJh.transform.parent.Find("yixing").gameObject.SetActive(true);
            JhDataInfo.setByColor(jjmos.byColor, modelImage);
        }
        else
        {
            nameJh.transform.parent.Find("yixing").gameObject.SetActive(false);
            modelImage.material = null;
        }

        zhongzu.text = "種族:" + jjmos.zhongzu;
        level.text = "等級:" + jjmos.level + "(<size=20>" + jjmos.exp + "/" + jjmos.needExp + "</size>)";
        // Bonuses print with one decimal and a colour from getMonsterAttColor; a liliangAdd of
        // 2.04 shows as "+2.0".
        liliang.text = "力量:" + jjmos.liliang + " (<color='#" + JhDataInfo.getMonsterAttColor(jjmos.liliangAdd) + "'>+" + jjmos.liliangAdd.ToString("f1") + "</color>)";
        moli.text = "魔力:" + jjmos.moli + " (<color='#" + JhDataInfo.getMonsterAttColor(jjmos.moliAdd) + "'>+" + jjmos.moliAdd.ToString("f1") + "</color>)";
        minji.text = "敏捷:" + jjmos.minjie + " (<color='#" + JhDataInfo.getMonsterAttColor(jjmos.minjieAdd) + "'>+" + jjmos.minjieAdd.ToString("f1") + "</color>)";
        lingqi.text = "靈氣:" + jjmos.lingQi;
        tegong.text = "特攻:" + jjmos.teGong;
        // xingGeId must be a key in UserInfoJH.XingGes.
        xinggeTxt.text = "性格:" + UserInfoJH.XingGes[jjmos.xingGeId]["xname"];
        shengMing.text = "生命:" + jjmos.shengming;
        huJia.text = "護甲:" + jjmos.sHujia;
        faKang.text = "法抗:" + jjmos.sFakang;
        mofa.text = "魔法:" + jjmos.mofa;
        ack.text = "攻擊:" + jjmos.sAttack;
        speed.text = "速度:" + jjmos.speed;
        czLv.text = "成長率:" + jjmos.czLv.ToString("f2");
        canXunLian.text = "可訓練數:" + jjmos.canJPCount;
        canRe.text = "可刷新數:" + jjmos.canRest;
        pkValueTxt.text = "戰力:" + jjmos.pkValue;

        modelImage.overrideSprite = JhUtils.getMonseterModel(jjmos.mid);
        modelImage.SetNativeSize();

        nameJh.text = jjmos.name;
        PinZhi.text = JhDataInfo.getPingJia(jjmos.pingJia);

        // All ten slots are reset first so that a creature with fewer skills does not keep the
        // previous one's icons.
        for (int i = 0; i < 10; i++)
        {
            skils[i].overrideSprite = AppGlobal.UM.defaultSkIcon;
            skillDes[i].skid = null;
        }
        // Element 0 of the split is skipped: "|a|b" splits to "", "a", "b" and fills slots 0 and
        // 1. Only i from 1 to 10 is used, giving slots 0 to 9.
        string[] sklArr = jjmos.Skills.Split('|');
        if (sklArr.Length > 1)
        {
            for (int i = 1; i < sklArr.Length; i++)
            {
                if (i > 10)
                    break;
                // Every skill key must exist in UserInfoJH.Skills.
                skils[i - 1].overrideSprite = JhUtils.getSkillIcon(UserInfoJH.Skills[sklArr[i]].id);
                skillDes[i - 1].skid = UserInfoJH.Skills[sklArr[i]].id;
            }
        }
    }
}
