/*
 * Shows the end-of-explore panel, which plays its open trigger each time it is enabled. showWps
 * sets the success layout, grants each rewarded item and builds one clickable entry per item.
 * showFail sets the failure layout with a second button. ShowBoxTips fills the chest progress bar
 * and label independently of either outcome.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class SettleMent : MonoBehaviour
{
    public Transform parent;
    public RewardItem rewardItem;

    public Text hasBox;
    public Slider boxSlider;

    public Animator bgAnim;
    public RectTransform exitBtn;
    public RectTransform loadLastBtn;

    private void OnEnable()
    {
        bgAnim.SetTrigger("open");
    }

    /// <summary>
    ///     展示奖励
    /// </summary>
    /// <param name="wpDatas">
    ///     格式:
    ///     [{"id":"1","name":"YS123DFSa","wupinId":"10050","wupinAttr1":"人1","wupinAttr2":"人2","wupinAttr3":"人3","wupinLevel":"13","wupinXqdj":"5","wupinType":"1","xqxType":"0","shu":"1"}]
    /// </param>
    public void showWps(JsonData wpDatas)
    {
        gameObject.SetActive(true);
        // On success the exit button is centred horizontally and the second button is hidden.
        transform.Find("Bg/PanelName/Name").GetComponent<Text>().text = "完成";
        exitBtn.anchoredPosition = new Vector2(0, exitBtn.anchoredPosition.y);
        loadLastBtn.gameObject.SetActive(false);

        // Clears entries from an earlier result. Unity's Destroy is deferred to the end of the
        // frame, which does not affect the new children added below.
        foreach (Transform child in parent) Destroy(child.gameObject);
        for (var i = 0; i < wpDatas.Count; i++)
        {
            string usWpId = wpDatas[i]["id"].ToString();
            // The user item id is kept for the detail popup, while the table item id picks the
            // icon; the displayed number is whatever addUserWuPin returns.
            int count = JHDataTools.addUserWuPin(wpDatas[i]);
            var item = Instantiate(rewardItem, parent, false);
            string tableWpId = wpDatas[i]["wupinId"].ToString();
            item.wpImage.overrideSprite = JhUtils.getWuPiIcon(tableWpId);
            item.wpName.text = wpDatas[i]["name"].ToString();
            item.count.text = count.ToString();
            // The delegate captures the per-iteration local usWpId, so each button opens its own
            // item.
            item.GetComponent<Button>().onClick
                .AddListener(delegate { AppGlobal.UM.zhuangBeiDes.openRealZbInfo(usWpId); });
        }
    }

    /// <summary>
    ///     显示宝箱数量
    /// </summary>
    /// <param name="titleBoxNum"></param>
    /// <param name="getBoxNum"></param>
    public void ShowBoxTips(int titleBoxNum, int getBoxNum)
    {
        // A total of zero or less shows a full bar and avoids a division by zero; 2 of 5 gives 0.4
        // and the label "2/5".
        if (titleBoxNum <= 0)
        {
            boxSlider.value = 1;
        }
        else
        {
            boxSlider.value = getBoxNum * 1.0f / titleBoxNum;
        }
        hasBox.text = getBoxNum + "/" + titleBoxNum;
    }

    public void showFail()
    {
        gameObject.SetActive(true);
        transform.Find("Bg/PanelName/Name").GetComponent<Text>().text = "失敗";
        // On failure exit moves to x -185 and the second button shows at x 185, using the exit
        // button's y.
        exitBtn.anchoredPosition = new Vector2(-185, exitBtn.anchoredPosition.y);
        loadLastBtn.gameObject.SetActive(true);
        loadLastBtn.anchoredPosition = new Vector2(185, exitBtn.anchoredPosition.y);
    }
}
