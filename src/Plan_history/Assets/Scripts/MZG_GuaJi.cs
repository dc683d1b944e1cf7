/*
 * Loads the player's accumulated offline idle reward from the server each time the panel is
 * enabled, and lets the player claim it at a normal or a diamond-paid level. Init posts the fetch
 * request, and hu_resultHandler fills the reward and elapsed-time texts and stores the minute
 * count in OffLineTime. GetReward checks that count and the diamond balance before GetRewardApply
 * posts the claim. On success, hu_RewardresultHandler updates the shared gold, diamond and fame
 * values, clears the parent HuoYue red dot, and calls Init again to refresh the panel.
 */
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MZG_GuaJi : MonoBehaviour
{
    Text timeTips;//离线时间提示
    Text rewardTips;//奖励详情提示
    HuoYue HY;
    int OffLineTime;//当前离线时间
    /// <summary>
    /// Set by GetRewardApply before the claim is sent and read when its response arrives, to decide
    /// whether 20 diamonds are deducted.
    /// </summary>
    bool useZuanShi;//是否花钻石领取
    void Start()
    {
        // The panel must be a direct child of an object carrying HuoYue, because UpdateRedTip
        // writes into it.
        HY = transform.parent.GetComponent<HuoYue>();
        timeTips = transform.Find("bg/TimeTips").GetComponent<Text>();
        rewardTips = transform.Find("bg/SpecificIncome").GetComponent<Text>();
    }
    private void OnEnable()
    {
        Init();
    }
    public void openXinMW()
    {
        AppGlobal.UM.diamondExchangeUICtrl.openDialog("1020");
    }

    private void Init()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getGuaJiData, wf);
    }

    private void hu_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            // Transport or parse failures close the panel entirely, while a server-side refusal
            // below only shows the message and leaves it open.
            Destroy(gameObject);
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            Destroy(gameObject);
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        int JB = JHJsonUtils.optionInt(jd, "jb");
        int MW = JHJsonUtils.optionInt(jd, "mw");
        int Exp = JHJsonUtils.optionInt(jd, "exp");
        string rewardStr = "金幣*" + JB + "\n名望*" + MW + "\n經驗*" + Exp;
        rewardTips.text = rewardStr;
        // The server's "m" value is treated as whole minutes. For example, 125 gives "2小時5分鐘", 120
        // drops the minute part to give "2小時", and 45 gives "45分鐘".
        int m = int.Parse(jd["m"].ToString());
        OffLineTime = m;

        string str;
        if (m >= 60)
        {
            if (m % 60 != 0)
            {
                str = m / 60 + "小時" + m % 60 + "分鐘";
            }
            else
            {
                str = m / 60 + "小時";
            }
        }
        else
        {
            str = m + "分鐘";
        }
        timeTips.text = "距離上次掛機你一共累計" + str + "收益：";
        return;
    }
    public void GetReward(int level)
    {
        // Level 1 is the paid tier, checked against the diamond count shown on screen, and its
        // cost of 20 matches the deduction in the reward handler.
        if (level == 1 && int.Parse(AppGlobal.UM.zuanShi.text) < 20)
        {
            AppGlobal.UM.messageRect.showMessage("對不起，你的鑽石不足，不能領取高級獎勵");
            return;
        }
        // OffLineTime comes from the latest fetch, so zero means there is nothing left to claim
        // until the panel reloads with new time.
        if (OffLineTime <= 0)
        {
            AppGlobal.UM.messageRect.showMessage("你已領取本次掛機獎勵");
            return;
        }
        GetRewardApply(level.ToString());
    }
    private void GetRewardApply(string GetRewardNum)
    {
        if (GetRewardNum == "1")
        {
            useZuanShi = true;
        }
        else
        {
            useZuanShi = false;
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        // The chosen level travels as its string form, encrypted with AppGlobal.MMKey.
        wf.AddField("type", JHCodeUtil.Encrypt(GetRewardNum, AppGlobal.MMKey));
        hu.resultHandler += hu_RewardresultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getGuaJiJl, wf);
    }
    private void hu_RewardresultHandler(WWW www, JsonData jd)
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
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        JHDataTools.updateMonExp(jd["newMos"]);
        string tipStr = "你獲得了掛機獎勵：金幣 " + jd["jb"] + " 名望 " + jd["mw"] + "上陣怪物經驗+" + jd["exp"];
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_ding);
        AppGlobal.UM.messageRect.showMessage(tipStr);
        // Gold, diamonds and fame are kept as text on the UI manager, so each is parsed, adjusted
        // locally by the server-reported amounts, and written back.
        AppGlobal.UM.jinBi.text = (int.Parse(AppGlobal.UM.jinBi.text) + int.Parse(jd["jb"].ToString())).ToString(); ;
        if (useZuanShi)
        {
            AppGlobal.UM.zuanShi.text = (int.Parse(AppGlobal.UM.zuanShi.text) - 20).ToString();
        }
        int mw = int.Parse(AppGlobal.UM.mingWang) + int.Parse(jd["mw"].ToString());
        AppGlobal.UM.mingWang = mw.ToString();
        UpdateRedTip();
        //领取后刷新页面
        Init();
        return;
    }
    private void UpdateRedTip()
    {
        //隐藏掛機紅點和紅點標誌
        HY.guaJiTipImage.SetActive(false);
        HY.GuaJiRedOn = false;
        // The local clock time of the claim is stored in HY as hour at index 0 and minute at index
        // 1.
        int Hour = DateTime.Now.Hour;
        int Minute = DateTime.Now.Minute;
        Debug.Log(Hour + "時" + Minute + "分 領取了掛機獎勵");
        HY.oldGetGuaJiRewardTime[0] = Hour;
        HY.oldGetGuaJiRewardTime[1] = Minute;
    }
    public void Close()
    {
        Destroy(gameObject);
    }
}
