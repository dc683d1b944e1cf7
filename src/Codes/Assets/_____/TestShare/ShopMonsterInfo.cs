/*
 * Shows the details of a monster in the shop and keeps its price, timer and button label
 * refreshed. getMonsterInfo opens the panel and a loading indicator, then posts the encrypted id.
 * getMoInfo_resultHandler fills the stats, model and skill slots from the "mos" object and starts
 * updateMsg. updateMsg waits, posts to a second action, and that response handler restarts
 * updateMsg while isGetMsg is true, so the price and timer are polled in a loop. OnDisable clears
 * isGetMsg, which the poll handler checks before it schedules the next request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
/// <summary>
/// 商店展示生物信息
/// </summary>
public class ShopMonsterInfo : MonoBehaviour
{
    /// <summary>
    /// 生物技能获取Image
    /// </summary>
    public Transform sksParent;
    /// <summary>
    /// This holds the id of the monster on display, and every poll request sends it again.
    /// </summary>
    public string currentMid;
    public GameObject mInfo;
    public Text nameJh;
    public Text PinZhi;
    public Text xinggeTxt;
    public Text lingqi;
    public Text tegong;
    public Text zhongzu, level, liliang, moli, minji,ack, shengMing, huJia, faKang, speed;
    public Text  mofa, czLv, canXunLian, canRe, pkValueTxt;
    public Image modelImage;

    public InputField currentPriceTxt;

    public Text lostTimeTxt;
    public Text moInfoZuanshiTxt;

    public Text monsterGouMaiBt;//购买 或者 出价

    private List<Image> skils=new List<Image>();
    /// <summary>
    /// There are ten fixed slots, and Awake fills one per child of sksParent, so sksParent must
    /// have no more than ten children.
    /// </summary>
    private PKCanMoInfoDown[] skillDes = new PKCanMoInfoDown[10];
    private void Awake()
    {
        for (int i = 0; i < sksParent.childCount; i++)
        {
            // The icon Image sits on each slot's first child, while PKCanMoInfoDown sits on the
            // slot itself.
            skils.Add(sksParent.GetChild(i).GetChild(0).GetComponent<Image>());
            skillDes[i] = sksParent.GetChild(i).GetComponent<PKCanMoInfoDown>();
        }
    }
    public void getMonsterInfo(string umid)
    {
        currentMid = umid;
        AppGlobal.UM.loding.showLoding();
        AppGlobal.UM.setActiveForAnim(mInfo, true, 0f, true, true);
        HttpUtil getShopMonsterInfo = new HttpUtil();

        WWWForm wf = new WWWForm();
        // The id is encrypted with AppGlobal.MMKey before it is sent; the poll request does the
        // same.
        wf.AddField("umid", JHCodeUtil.Encrypt(umid, AppGlobal.MMKey));
        getShopMonsterInfo.resultHandler += new HttpUtil.ResultEvent(getMoInfo_resultHandler);
        getShopMonsterInfo.post(AppGlobal.SERVER_IP + ServerAction.getShopMonsterInfo, wf);
    }
    //获取生物信息
    void getMoInfo_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        // On a network error the panel is hidden and no message is shown.
        if (www.error != null)
        {
            mInfo.SetActive(false);
            return;
        }
        if (jd == null)
        {
            mInfo.SetActive(false);
            Debug.Log("json空的");
        }
        else
        {
            if (jd["state"].ToString() == "1")
            {
                Monsters jjmos = JHDataTools.getMonster(jd["mos"]);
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
                moInfoZuanshiTxt.text = jd["mos"]["price"].ToString();
                // The suggested bid is the price plus 10% plus one, truncated to an int; for
                // example, a price of 100 gives (int)(110 + 1) = 111.
                currentPriceTxt.text = ((int)((float)int.Parse(jd["mos"]["price"].ToString()) * 1.1f + 1)).ToString();
                int usTime = JHJsonUtils.optionInt(jd["mos"],"cTime");
                // A cTime of zero or less means direct purchase: the field shows the listed price
                // and input is disabled.
                if (usTime <= 0)
                {//直接购买
                    currentPriceTxt.text = moInfoZuanshiTxt.text;
                    monsterGouMaiBt.text = "購買";
                    lostTimeTxt.text = "可直接購買";
                    currentPriceTxt.enabled = false;
                }
                else
                {
                    currentPriceTxt.text = ((int)((float)int.Parse(jd["mos"]["price"].ToString()) * 1.1f + 1)).ToString();
                    currentPriceTxt.enabled = true;
                    monsterGouMaiBt.text = "出價";
                    // Values above 60 are shown divided by 60 with integer division, so 150 shows
                    // as 2 hours; smaller values are shown as they are, in minutes.
                    if (usTime > 60)
                        lostTimeTxt.text = "剩余時間:" + (usTime / 60) + "小時\n出價次數:" + jd["mos"]["paiCt"];
                    else
                        lostTimeTxt.text = "剩余時間:" + (usTime) + "分鐘\n出價次數:" + jd["mos"]["paiCt"];
                }
                // When csUid matches the current user, the button label changes to free retrieval
                // and overrides the buy or bid label set above.
                if (jd["mos"]["csUid"].ToString() == AppGlobal.USER_ID)
                {
                    monsterGouMaiBt.text = "免費取回";//被自己出价后就变成免费取回了
                }


                zhongzu.text = "種族:" + jjmos.zhongzu;
                level.text = "等級:" + jjmos.level + "(<size=20>" + jjmos.exp + "/" + jjmos.needExp + "</size>)";
                liliang.text = "力量:" + jjmos.liliang + " (<color='#" + JhDataInfo.getMonsterAttColor(jjmos.liliangAdd) + "'>+" + jjmos.liliangAdd.ToString("f1") + "</color>)";
                moli.text = "魔力:" + jjmos.moli + " (<color='#" + JhDataInfo.getMonsterAttColor(jjmos.moliAdd) + "'>+" + jjmos.moliAdd.ToString("f1") + "</color>)";
                minji.text = "敏捷:" + jjmos.minjie + " (<color='#" + JhDataInfo.getMonsterAttColor(jjmos.minjieAdd) + "'>+" + jjmos.minjieAdd.ToString("f1") + "</color>)";
                lingqi.text = "靈氣:" + jjmos.lingQi;
                tegong.text = "特攻:" + jjmos.teGong;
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

                // Element 0 of the split is skipped, so sklArr[i] fills slot i - 1.
                string[] sklArr = jjmos.Skills.Split('|');


                nameJh.text = jjmos.name;
                PinZhi.text = JhDataInfo.getPingJia(jjmos.pingJia);



                // All slots are reset first so that a previously shown monster's skills do not
                // remain.
                for (int i = 0; i < skils.Count; i++)
                {
                    skils[i].overrideSprite = AppGlobal.UM.defaultSkIcon;
                    skillDes[i].skid = null;
                }

                if (sklArr.Length > 1)
                {
                    for (int i = 1; i < sklArr.Length; i++)
                    {
                        // At most ten skills are shown, matching the ten slots.
                        if (i > 10)
                            break;
                        skils[i - 1].overrideSprite = JhUtils.getSkillIcon(UserInfoJH.Skills[sklArr[i]].id);
                        skillDes[i - 1].skid = UserInfoJH.Skills[sklArr[i]].id;
                    }
                }
                // Polling starts only after a successful first load; each successful load starts
                // its own poll chain.
                StartCoroutine(updateMsg());


            }
            else
            {
                mInfo.SetActive(false);
                AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            }
        }
    }
    bool isGetMsg=true;
    IEnumerator updateMsg()
    {
        // The delay is 5 times Time.timeScale seconds, and WaitForSeconds counts it in scaled
        // time.
        yield return new WaitForSeconds(5.0f*Time.timeScale);
        isGetMsg = true;
        HttpUtil getShopMonsterInfo = new HttpUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("umid", JHCodeUtil.Encrypt(currentMid, AppGlobal.MMKey));
        getShopMonsterInfo.resultHandler += new HttpUtil.ResultEvent(getShopMonsterInfo2_resultHandler);
        getShopMonsterInfo.post(AppGlobal.SERVER_IP + ServerAction.getShopMonsterInfo2, wf);
    }
    void getShopMonsterInfo2_resultHandler(WWW www, JsonData jd)
    {
        // The next poll is scheduled before the error checks, so the loop keeps running through
        // network errors and failed states until isGetMsg is false.
        if(isGetMsg)
            StartCoroutine(updateMsg());
        if (www.error != null)
        {

            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
        }
        else
        {
            if (jd["state"].ToString() == "1")
            {
                moInfoZuanshiTxt.text = jd["mos"]["price"].ToString();
                int usLastTime= JHJsonUtils.optionInt(jd["mos"], "cTime");
                if (usLastTime <= 0)
                {//直接购买
                    monsterGouMaiBt.text = "購買";
                    lostTimeTxt.text = "可直接購買";
                }
                else
                {
                    monsterGouMaiBt.text = "出價";
                    if (usLastTime > 60)
                        lostTimeTxt.text = "剩余時間:" + (usLastTime / 60) + "小時\n出價次數:" + jd["mos"]["paiCt"];
                    else
                        lostTimeTxt.text = "剩余時間:" + (usLastTime) + "分鐘\n出價次數:" + jd["mos"]["paiCt"];
                }

                // The poll checks the uid field to decide on the free-retrieval label.
                if (jd["mos"]["uid"].ToString() == AppGlobal.USER_ID)
                {
                    monsterGouMaiBt.text = "免費取回";//被自己出价后就变成免费取回了
                }

            }
            else
            {
                // A non-success state hides the panel and shows the server's message.
                mInfo.SetActive(false);
                AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            }
        }
    }

    void OnDisable()
    {
        isGetMsg = false;

    }
}
