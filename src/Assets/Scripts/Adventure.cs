/*
 * Shows one adventure map's level panel, with its tint, title, star total and spawned effect, and
 * runs the three-tier star reward panel for that map. openLevel checks unlock progress against
 * AppGlobal.UM.maoxianLevel, swaps the visible level group, refreshes the title area and rebinds
 * RewardBt. openMaps reverses this and destroys the spawned effects. The reward flow takes two
 * server round trips: RewardForMap asks for tier info and GetStarRewardResult fills the panel
 * through refreshUI; a tier button then posts a claim, and GetRewardOk rebuilds the panel from
 * that reply. Star totals come from UserInfoJH.userStarInfo, which GetSumStar sums ten levels per
 * map.
 */
using DG.Tweening;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Adventure : MonoBehaviour {
    /// <summary>
    /// The index into MAPS is the 0-based map index, the same index used for levelList, mapEffects
    /// and the tint cases in ReshMapName.
    /// </summary>
    public static string[] MAPS = new string[] { "諾森德", "達拉然", "潮汐灘涂", "邊緣之地", "瘟疫叢林", "白楊谷", "寒域" };

    public GameObject maps;
    public Button RewardBt;
    public GameObject rewardPanel;
    public GameObject getRewardItem;
    public LevelDifficulty levelDifficulty;
    /// <summary>
    /// Holds the 0-based index of the last opened map; ReshMapSumStar adds 1 to it before calling
    /// GetSumStar.
    /// </summary>
    public int openMap = 0;
    [HideInInspector]
    public GameObject currentLevel;
    public List<GameObject> levelList;
    public GameObject[] mapEffects;
    public Transform effectParent;

    /// <summary>
    /// 決策戰斗
    /// </summary>
    /// <param name="level"></param>
    public void openLevel(int level) { 
        // Turns the caller's 1-based map number into the 0-based index used from here on.
        level--;
        // cc is the highest map index the player may open. A positive maoxianLevel that is a
        // multiple of 10 counts one less. For example, 20 gives 2-1=1, so index 2 stays locked,
        // while 21 gives 2 and opens it. Map index k therefore opens once maoxianLevel is above
        // 10*k.
        var cc = AppGlobal.UM.maoxianLevel / 10;
        //錦上添花：10個章節，最后一個通關才開啟第十個章節的
        if (AppGlobal.UM.maoxianLevel > 0 && AppGlobal.UM.maoxianLevel % 10 == 0) {
            cc--;
        }

        if (cc < level) {

            // The refusal names the previous map (index level-1), which is the one the player has
            // to clear.
            AppGlobal.UM.messageRect.showMessage("通關" + MAPS[level - 1] + "后開啟");
            return;
        }



        // The old group is hidden before currentLevel is replaced; otherwise it would stay visible
        // with no reference left to hide it.
        if (currentLevel != null) {
            currentLevel.SetActive(false);
        }
        currentLevel = levelList[level];
        // Must be set before ReshMapSumStar, which reads openMap to choose which map's stars to
        // total.
        openMap = level;

        this.gameObject.SetActive(true);
        ReshMapSumStar();
        ReshMapName(level);
        ReshMapEffect(level);
        AppGlobal.UM.setActiveForAnim(currentLevel, true, 0f, true, true);

        AppGlobal.UM.setActiveForAnim(maps, false, 0f, false, true);
        //重置難度

        levelDifficulty.ReshLevelDifficlty(this);

        // Clears the old listeners so that each openLevel leaves exactly one handler, bound to the
        // current map index. Without this, every visit would stack another listener and one click
        // would send several requests.
        RewardBt.onClick.RemoveAllListeners();
        RewardBt.onClick.AddListener(() => RewardForMap(level));
    }

    public void openMaps() {
        maps.SetActive(true);
        AppGlobal.UM.setActiveForAnim(maps, true, 0f, true, true);



        AppGlobal.UM.setActiveForAnim(this.gameObject, false, 0.3f, false, true);

        // Removes every effect that ReshMapEffect spawned, so a later openLevel starts with only
        // its own effect.
        for (int i = 0; i < effectParent.childCount; i++) {
            Destroy(effectParent.GetChild(i).gameObject);
        }
    }
    /// <summary>
    /// 重置地圖特效
    /// </summary>
    /// <param name="mapNum">Map number.</param>
    void ReshMapEffect(int mapNum) {
        // Adds one new effect instance under effectParent on every call; openMaps is the only
        // place shown that removes these instances.
        Instantiate(mapEffects[mapNum], effectParent);
    }

    /// <summary>
    /// 領取地圖獎勵
    /// </summary>
    /// <param name="mapNum"></param>
    void RewardForMap(int mapNum) {
        WWWForm form = new WWWForm();
        AppGlobal.UM.loding.showLoding();
        HttpUtil httpUtil = new HttpUtil();
        // mapNum is the 0-based index captured by openLevel. It is encrypted with AppGlobal.MMKey
        // before it is sent.
        form.AddField("mapId", JHCodeUtil.Encrypt((mapNum).ToString(), AppGlobal.MMKey));

        httpUtil.resultHandler += GetStarRewardResult;
        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.getMapStarJlInfo, form);
    }
    /// <summary>
    /// 領取地圖獎勵result
    /// </summary>
    /// <param name="www"></param>
    /// <param name="jd"></param>
    void GetStarRewardResult(WWW www, JsonData jd) {
        // The loading overlay is closed first, so it closes on every exit path below, including
        // errors.
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }

        if (jd == null) {
            Debug.Log("json空的");
            return;
        }

        // The server reports success as state "1". Any other state shows the server's own msg text
        // and leaves the panel closed.
        if (jd["state"].ToString() != "1") {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        } else {
            refreshUI(jd);
            rewardPanel.SetActive(true);
        }
    }
    /// <summary>
    /// 刷新獎勵信息
    /// </summary>
    /// <param name="jd"></param>
    private void refreshUI(JsonData jd) {
        JsonData data = jd["data"];
        // Clears the rows from any earlier fill, so rebuilding after a claim replaces the three
        // tiers instead of appending more.
        Transform item = rewardPanel.transform.Find("Bg/Black/GetRewardItem/content");
       
        foreach (Transform t in item) {
            Destroy(t.gameObject);
        }
        var mapID = JHJsonUtils.optionString(data, "mapId");
        // Sums stars for the mapId that the server returned, not for openMap.
        rewardPanel.transform.Find("Bg/StarSum").GetComponent<Text>().text = GetSumStar(int.Parse(mapID)).ToString();


        // Builds three tier rows, for the thresholds 10, 20 and 30 stars.
        for (int i = 10; i <= 30; i = i + 10) {
            GameObject temp = Instantiate(getRewardItem);
            temp.transform.SetParent(item, false);
            Image[] rewardImgs = new Image[4];
            // Hides every icon slot first; only slots that get a parsed reward are turned back on.
            // At most four slots are kept.
            for (int j = 0; j < temp.transform.Find("RewardImagePanel").childCount; j++) {
                rewardImgs[j] = temp.transform.Find("RewardImagePanel").GetChild(j).GetComponent<Image>();
                rewardImgs[j].gameObject.SetActive(false);
            }

            Button getBt = temp.transform.Find("GetBt").GetComponent<Button>();
            temp.transform.Find("TipsBlack/tips").GetComponent<Text>().text = "總星級達到" + i + "可領取";

            //加载奖励
            string item1 = JHJsonUtils.optionString(data, "star" + i);
            if (item1 != null) {
                // The reward text has the form "id*count|id*count". For example, "a*2|b*5" fills
                // two slots, showing "×2" and "×5". A part without '*' is skipped and its slot
                // stays hidden.
                string[] wps = item1.Split('|');
                for (int j = 0, len = Mathf.Min(rewardImgs.Length, wps.Length); j < len; j++) {
                    string[] wp = wps[j].Split('*');
                    if (wp.Length >= 2) {
                        rewardImgs[j].overrideSprite = JhUtils.getWuPiIcon(wp[0]);
                        // wp is declared inside the loop, so each icon's listener captures its own
                        // item id.
                        rewardImgs[j].GetComponent<Button>().onClick.AddListener(() => AppGlobal.UM.zhuangBeiDes.openZbInfo(wp[0]));
                        rewardImgs[j].transform.Find("Text").GetComponent<Text>().text = "×" + wp[1];
                        rewardImgs[j].gameObject.SetActive(true);
                    }
                }
            }

            // An lq value of 0 marks the tier as unclaimed and makes its button active. Any other
            // value greys the button and labels it as already claimed.
            if (JHJsonUtils.optionInt(data, "lq" + i) == 0) {
                // num is the tier number 1 to 3. It is declared per iteration, so each button
                // keeps its own tier.
                int num = i / 10;
                getBt.onClick.AddListener(() => {
                    // The star check runs locally before any request is sent. For example, tier 2
                    // needs at least 20 stars on this map.
                    if (GetSumStar(int.Parse(mapID)) >= num * 10) {
                        WWWForm form = new WWWForm();
                        AppGlobal.UM.loding.showLoding();
                        HttpUtil httpUtil = new HttpUtil();

                        form.AddField("map", JHCodeUtil.Encrypt((mapID).ToString(), AppGlobal.MMKey));
                        // The claim sends the map id and the tier number, both encrypted with the
                        // same key as in RewardForMap.
                        form.AddField("hid", JHCodeUtil.Encrypt((num).ToString(), AppGlobal.MMKey));

                        httpUtil.resultHandler += GetRewardOk;
                        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.sureStarLq, form);
                    } else {
                        AppGlobal.UM.messageRect.showMessage("對不起，你的星級數不足" + num * 10);
                    }
                });
            } else {
                getBt.GetComponentInChildren<Text>().text = "已領取";
                getBt.GetComponentInChildren<Image>().color = Color.gray;
            }
        }
    }
    /// <summary>
    /// Handles the claim reply. On success it rebuilds the panel from jd["data"] and shows the
    /// granted items from jd["wuPins"], so the reply has to carry both.
    /// </summary>
    void GetRewardOk(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }

        if (jd == null) {
            Debug.Log("json空的");
            return;
        }

        if (jd["state"].ToString() != "1") {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        } else {
            refreshUI(jd);
            AppGlobal.UM.wuPinJLDig.showWuPin(jd["wuPins"]);
        }
    }

    public int GetSumStar(int map) {
        // map is 1-based. For example, map 2 covers levels 11 to 20. Levels with no entry in
        // userStarInfo add 0, so stars of 3 on level 11 and 2 on level 12 total 5.
        int minLevel = (map - 1) * 10;
        int maxLevel = map * 10;
        int l = 0;
        for (int level = minLevel + 1; level <= maxLevel; level++) {
            int j = 0;
            if (UserInfoJH.userStarInfo.ContainsKey(level.ToString())) {
                j = UserInfoJH.userStarInfo[level.ToString()];
            }
            l += j;
        }

        return l;
    }

    void ReshMapName(int mapLevel) {
        // Indexes 0 to 6 pick the background tint. Any other index leaves the colour unchanged,
        // but the MAPS lookup below still needs an index inside MAPS.
        switch (mapLevel) {
            case 0:
                this.GetComponent<Image>().color = Color.white;
                break;
            case 1:
                this.GetComponent<Image>().color = new Color(188f / 255f, 227f / 255f, 185f / 255f, 255f / 255f);
                break;
            case 2:
                this.GetComponent<Image>().color = new Color(99f / 255f, 146f / 255f, 255f / 255f, 255f / 255f);
                break;
            case 3:
                this.GetComponent<Image>().color = new Color(255f / 255f, 216f / 255f, 158f / 255f, 255f / 255f);
                break;
            case 4:
                this.GetComponent<Image>().color = new Color(83f / 255f, 71f / 255f, 103f / 255f, 255f / 255f);
                break;
            case 5:
                this.GetComponent<Image>().color = new Color(201f / 255f, 122f / 255f, 106f / 255f, 255f / 255f);
                break;
            case 6:
                this.GetComponent<Image>().color = new Color(214f / 255f, 245f / 255f, 255f / 255f, 255f / 255f);
                break;
        }
        transform.Find("TitleBg/titleName").GetComponent<Text>().text = MAPS[mapLevel];
    }
    /// <summary>
    /// 刷新總星數
    /// </summary>
    public void ReshMapSumStar() {
        // Converts the 0-based openMap to the 1-based map number that GetSumStar expects.
        transform.Find("TitleBg/AllStart").GetComponent<Text>().text = (GetSumStar(openMap + 1)).ToString();
    }
}
