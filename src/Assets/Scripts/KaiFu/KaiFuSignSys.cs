/*
 * Runs the opening-days sign-in panel, which only opens at adventure level 18 or higher. openSign
 * keeps the panel hidden while the day list is requested, and refresh shows it and sets up each
 * day's reward item and claim button. The item's look depends on the reward type, and the button's
 * state compares the day with today's index and that day's claim flag. A claim posts the encrypted
 * day index. The reward handler shows the reward, updates diamonds, and then closes the panel or
 * asks for the list again. The isLogin flag marks an automatic opening at login, which shows no
 * loading spinner and suppresses most messages.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;

public class KaiFuSignSys : MonoBehaviour
{
    public List<SignItem> signItemLists;
    public Button[] signs;

    /// <summary>
    /// Set by openSign and read by the list handler to decide between silent closing and showing
    /// messages.
    /// </summary>
    private bool isLogin;

    public Transform selectTf;
    /// <summary>
    /// 进入开服签到
    /// </summary>
    /// <param name="isLogin"></param>
    public void openSign(bool isLogin)
    {
        if (AppGlobal.UM.maoxianLevel < 18)
        {
            AppGlobal.UM.messageRect.showMessage("冒險等級達到18級后開啟開服禮包！");
            // Below the level gate the panel object is destroyed outright rather than hidden.
            Destroy(gameObject);
            return;
        }
        // The panel stays hidden until the list reply arrives, and refresh activates it again.
        gameObject.SetActive(false);
        this.isLogin = isLogin;
        if (!isLogin)
        {
            AppGlobal.UM.loding.showLoding();
        }
        openActSign();

    }
    /// <summary>
    /// 开服签到
    /// </summary>
    private void openActSign()
    {
        HttpUtil httpUtil = new HttpUtil();
        httpUtil.resultHandler += getKaiFuQianDaoList_resultHandler;
        WWWForm from = new WWWForm();

        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.getKaiFuQianDaoList, from);
    }

    private void getKaiFuQianDaoList_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            close();
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            close();
            Debug.Log("json空的");
            return;
        }
        // State 2 means days can still be made up: a manual opening shows the message and draws
        // the list, while a login opening closes quietly.
        if (jd["state"].ToString()=="2")
        {//脱机补签
            if (!isLogin)
            {
               AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
               refresh(jd);
            }else
            close();
            return;
        }
        // Any state other than 1 or 2 closes the panel, and its message is shown only on a manual
        // opening.
        if (jd["state"].ToString()!="1")
        {//不可签到
            if(!isLogin)
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            close();
            return;
        }
        refresh(jd);
    }
    private void refresh(JsonData jd)
    {
        // qDay is the zero-based index of today and is compared with the loop index i below.
        int qDay = JHJsonUtils.optionInt(jd, "qDay");
        jd = jd["data"];
        JsonData qiandaoSm = jd["userData"];
        gameObject.SetActive(true);
        PanelMask();
        JsonData ssList = jd["list"];
        for (int i = 0; i < signItemLists.Count; i++)
        {
            // Reward entries use keys "1", "2", … while claim flags use "qDay0", "qDay1", …, so i
            // = 0 reads list["1"] and userData["qDay0"].
            string sginKey = (i + 1).ToString();
            JsonData obj = ssList[sginKey];
            int isWp = JHJsonUtils.optionInt(obj, "isWp");
            // cDay copies i because the for-loop variable is shared by all closures; without the
            // copy every button would use the final value.
            int cDay = i;
            signItemLists[i].signedName.text = obj["name"].ToString();

            // Listeners are cleared first because refresh runs again on the same buttons after
            // each claim that reloads the list.
            signItemLists[i].GetComponent<Button>().onClick.RemoveAllListeners();
            if (isWp == 1)
            {// 奖励物品
                signItemLists[i].wupin.overrideSprite = JhUtils.getWuPiIcon(obj["lqId"].ToString(), false);
                string wpId = obj["lqId"].ToString();
                signItemLists[i].GetComponent<Button>().onClick.AddListener(() =>
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo(wpId);
                });

                signItemLists[i].signedText.text = "×" + obj["count"].ToString();
            }
            else
            {//奖励怪兽
                signItemLists[i].wupin.overrideSprite = JhUtils.getMonseterIcon(obj["lqId"].ToString());
                signItemLists[i].yiXing.SetActive(true);
                string name = obj["name"].ToString();
                int index = i;
                signItemLists[i].GetComponent<Button>().onClick.AddListener(() =>
                {
                    AppGlobal.UM.messageRect.showMessage(name + "(<color=yellow>異形</color>)是非常稀有的生物,注冊第" + (index + 1) + "天即可獲取!");
                });
                signItemLists[i].signedText.text = "X1";
            }

            // A flag of 0 means the day's reward has not been claimed.
            int signState = int.Parse(qiandaoSm["qDay" + i].ToString());
            signs[i].onClick.RemoveAllListeners();
            // Three cases follow: today (claim or already claimed), earlier days (paid make-up or
            // already claimed), and later days (masked and locked).
            if (i == qDay)
            {//今天的签到
                signItemLists[i].maskImg.gameObject.SetActive(false);
                if (signState == 0)
                {//是否领取
                    signs[i].onClick.AddListener(() =>
                    {
                        sign(cDay);
                    });
                    signs[i].GetComponent<Image>().DOFade(1, 0.1f);
                    selectTf.gameObject.SetActive(true);
                    // selectTf is one marker shared by all items, so its final parent and
                    // visibility are set by the last day in the loop that moves or hides it.
                    selectTf.SetParent(signItemLists[i].transform,false);
                    signs[i].transform.GetChild(0).GetComponent<Text>().text = "領取";
                }
                else
                {//已经领取
                    signs[i].onClick.AddListener(() =>
                    {
                        AppGlobal.UM.messageRect.showMessage("你已領取今日獎勵");
                    });
                    signs[i].GetComponent<Image>().DOFade(0.4f, 0.1f);
                    selectTf.gameObject.SetActive(false);
                    signs[i].transform.GetChild(0).GetComponent<Text>().text = "已領取";
                }
            }
            else if (i < qDay)
            {//前面的天数
                signItemLists[i].maskImg.gameObject.SetActive(false);
                if (signState == 0)
                {//未补签

                    signs[i].onClick.AddListener(() =>
                    {//补签
                        // A make-up claim costs 20 diamonds and sends the request only after the
                        // player confirms the dialog.
                        AppGlobal.UM.dialogisOK.openDialog("是否花費20鑽石補簽!", "確定", "取消", () =>
                        {
                            sign(cDay);
                        }, null);
                    });
                    signs[i].GetComponent<Image>().DOFade(1, 0.1f);
                    selectTf.SetParent(signItemLists[i].transform, false);
                    signs[i].transform.GetChild(0).GetComponent<Text>().text = "補簽";
                }
                else
                {//已经领取
                    signs[i].onClick.AddListener(() =>
                    {
                        AppGlobal.UM.messageRect.showMessage("你已領第" + (cDay + 1) + "天獎勵!");
                    });
                    signs[i].GetComponent<Image>().DOFade(0.4f, 0.1f);
                    selectTf.gameObject.SetActive(false);
                    signs[i].transform.GetChild(0).GetComponent<Text>().text = "已領取";
                }
            }
            else
            {//后面的天数
                signs[i].onClick.AddListener(() =>
                {
                    AppGlobal.UM.messageRect.showMessage("簽到還沒有到第" + (cDay + 1) + "天!");
                });

                if (signState == 0)
                {//不可领取
                    signs[i].transform.GetChild(0).GetComponent<Text>().text = "領取";
                }
                else
                {//已经领取
                    signs[i].transform.GetChild(0).GetComponent<Text>().text = "已領取";
                }
                signs[i].GetComponent<Image>().DOFade(1, 0.1f);
                // Future days keep their mask so they read as locked whatever their flag says.
                signItemLists[i].maskImg.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 显示遮罩判断
    /// </summary>
    void PanelMask()
    {
        AppGlobal.UM.pingBi.SetActive(true);
        // Blocks input with the shared shield for 0.28 seconds; CloseMask is called by name, so
        // renaming it would leave the shield on.
        Invoke("CloseMask", 0.28f);
    }
    /// <summary>
    /// 隐藏遮罩判断
    /// </summary>
    void CloseMask()
    {
        AppGlobal.UM.pingBi.SetActive(false);
    }
    public void close()
    {
        // A visible panel is removed through destroyGm, while a hidden one (for example closed at
        // login before any data) is destroyed directly.
        if (gameObject.activeSelf)
            AppGlobal.UM.destroyGm(gameObject);
            else
        Destroy(gameObject);
    }
    public void sign(int cDay)
    {
            sign2(cDay);
    }
    /// <summary>
    /// 搁送请求
    /// </summary>
    /// <param name="cDay"></param>
    private void sign2(int cDay)
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil httpUtil = new HttpUtil();
        WWWForm from = new WWWForm();
        // cDay is the zero-based day index and is encrypted with the shared key.
        from.AddField("cDay", JHCodeUtil.Encrypt(cDay.ToString(), AppGlobal.MMKey));
        httpUtil.resultHandler += Dwon2_resultHandler;
        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.getKaiFuQianDaoJiangLi, from);
    }

    private void Dwon2_resultHandler(WWW www, JsonData jd)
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
        // State 0 is an error; 1 grants items shown in the reward dialog; 2 grants a monster that
        // is added to the user's monster collection under its userMoId.
        if (jd["state"].ToString() == "0")
        {//系统错误
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        if (jd["state"].ToString() == "1")
        {//获得物品
            AppGlobal.UM.wuPinJLDig.showWuPin(jd["wps"]);
        }
        if (jd["state"].ToString() == "2")
        {//获得精灵             
            JsonData mjson = jd["mos"];
            Monsters userMo = JHDataTools.getMonster(mjson);
            UserInfoJH.userMonsters.Add(userMo.userMoId, userMo);
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        }
        // The diamond display is refreshed for every reply that got past the error check,
        // including make-up claims that spent diamonds.
        AppGlobal.UM.zuanShi.text = JHJsonUtils.optionString(jd, "zuanshi");
        // needXhzs 0 means nothing is left to claim, so the panel closes; otherwise the list is
        // requested again and refresh redraws it.
        if (JHJsonUtils.optionInt(jd, "needXhzs") == 0)
        {//完全领取后关闭
            close();
        }
        else
        {//需要花费充值
            openActSign();
        }
    }

}
