/*
 * Fills a VIP info panel each time it is enabled, using the level and recharge total held by UM
 * and the per-level table in UserInfoJH.vipLvInfos.
 */
using UnityEngine;
using UnityEngine.UI;

public class VipDescription : MonoBehaviour
{
    public UIUtilManager UM;

    public Text currentVipTxt;

    public Slider jdSlider;

    public Text titleTxt;

    public Text des;

    private void OnEnable()
    {
        currentVipTxt.text = UM.vipText.text;
        int vipLv = UM.vipLevel;
        // Level 0 shows the level 1 description.
        if (vipLv == 0)
            vipLv = 1;
        vipClick(vipLv);
        //VIP升级进度
        if (UM.vipLevel >= UserInfoJH.vipLvInfos.Count - 1)
        {
            // With no next level, a maximum of 1 lets any total fill the bar.
            jdSlider.maxValue = 1;
        }
        else
        {
            VipLvInfo vipLvInfo = UserInfoJH.vipLvInfos[UM.vipLevel + 1];
            jdSlider.maxValue = vipLvInfo.needRmb;
        }
        jdSlider.value = UM.chongzhiRMB;

        if (UM.vipLevel >= 15)
        {
            titleTxt.text = "您已經是尊貴的VIP頂級玩家";
            return;
        }
        titleTxt.text = "您當前VIP等級為VIP"+UM.vipLevel + ",再儲值" + JhDataInfo.getNextVipNum(UM.vipLevel, UM.chongzhiRMB) + "NT$到達VIP" + (UM.vipLevel+1);
    }

    public void vipClick(int vipLevel)
    {
        Debug.Log(vipLevel);     
        // vipLevel is used directly as an index into vipLvInfos.
        des.text = UserInfoJH.vipLvInfos[vipLevel].des;
    }


}
