/*
 * Builds the monster map for a team-battle room from server JSON and sends the room owner's
 * challenge request. updateUI clears the old buttons and makes one button for each entry whose
 * state is above zero. Each button gets a scaled sprite, a name with a star count, a looping pulse
 * tween and a fixed map slot chosen by "pos". Clicking a button calls goPk, which only the room
 * owner may complete. goPk posts the encrypted room and target ids, and goJTPK_resultHandler
 * either redraws the map from the reply or hides it when the battle starts.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class JtMonMap : MonoBehaviour
{
    public Transform mapContent;

    private OldLegion oldLegion;

    public Button monBtn;

    /// <summary>
    /// Fixed anchored positions for map slots, indexed by the "pos" value from the server, so pos
    /// must be 0–19 for these 20 entries.
    /// </summary>
    Vector3[] borthPoints = {  new Vector3(-151.5f, -433.5f, 0), new Vector3(-1041.5f, -400.5f, 0),
    new Vector3(-1182.5f, 260.5f, 0), new Vector3(818.5f, -182.5f, 0), new Vector3(-472.5f, -377.5f, 0),
    new Vector3(1135.5f, -517.5f, 0), new Vector3(1197.5f, 202.5f, 0), new Vector3(320.5f, 190.5f, 0),
    new Vector3(637.5f, 374.5f, 0), new Vector3(-679.5f, 553.5f, 0), new Vector3(-976.5f, -615.5f, 0),
    new Vector3(-935.5f, 575.5f, 0), new Vector3(-863.5f, -89.5f, 0), new Vector3(-13.5f, 280.5f, 0),
    new Vector3(510.5f, -158.5f, 0), new Vector3(-237.5f, 616.5f, 0), new Vector3(1130.5f, 384.5f, 0),
    new Vector3(-1160.5f, -111.5f, 0), new Vector3(-593.5f, -769.5f, 0), new Vector3(152.5f, -322.5f, 0) };//地图点坐标
    void Awake()
    {
        // The OldLegion component must sit on this object's grandparent, because goPk reads the
        // owner check and the room id from it.
        oldLegion = transform.parent.parent.GetComponent<OldLegion>();
    }

    /// <summary>
    /// 清除上次关卡信息
    /// </summary>
    private void clearOldBtns()
    {//清除旧的按钮
        foreach (Transform t in mapContent)
        {
            Destroy(t.gameObject);
        }
    }

    /// <summary>
    /// 更新ui样式
    /// </summary>
    /// <param name="jd"></param>
    public void updateUI(JsonData jd)
    {
        clearOldBtns();//清除旧的样式
        foreach (Transform item in mapContent)
        {//闪烁
            Sequence selectSqe = DOTween.Sequence();
            float time = UnityEngine.Random.Range(0.3f, 0.8f);
            Tweener selectTW = item.DOScaleY(0.98f, time);
            selectSqe.Append(selectTW);
            selectTW = item.DOScaleY(1, time);
            selectSqe.Append(selectTW);
            selectSqe.SetLoops(-1, LoopType.Yoyo);
        }
        JsonData mapData = jd["data"];
        // Each element of "data" describes one map slot and is read with option helpers, so a
        // missing field falls back to that helper's default.
        for (int i = 0; i < mapData.Count; i++)
        {
            JsonData maoData = mapData[i];
            string id = JHJsonUtils.optionString(maoData, "id");
            int state = JHJsonUtils.optionInt(maoData, "state");
            int star = JHJsonUtils.optionInt(maoData, "star");
            int pos = JHJsonUtils.optionInt(maoData, "pos");
            // Only entries with state above zero get a button, so slots whose state is zero or
            // less stay empty.
            if (state > 0)
            {//存在
                // Clones the template button under mapContent with worldPositionStays false, then
                // activates it, so the template itself can stay inactive.
                GameObject go = GameObject.Instantiate(monBtn.gameObject, mapContent, false);
                string name = JHJsonUtils.optionString(maoData, "name");
                int mId = JHJsonUtils.optionInt(maoData, "mid");
                go.SetActive(true);
                go.GetComponent<Image>().overrideSprite = JhUtils.getMonseterModel(mId.ToString());
                go.GetComponent<Image>().SetNativeSize();
                float size = 0.5f;
                // Halves the sprite's native size, for example 200×300 becomes 100×150.
                go.GetComponent<Image>().rectTransform.sizeDelta = go.GetComponent<Image>().rectTransform.sizeDelta * size;
                go.GetComponentInChildren<Text>().text = name + "<color=yellow>(" + star + "星)</color>";
                // id is declared inside the loop, so each button's closure keeps its own target
                // id.
                go.GetComponent<Button>().onClick.AddListener(() =>
                {
                    goPk(id);
                });
                Transform starTf = go.transform.Find("Grade");
                // Clamps the star count to the number of children under Grade, so a star value of
                // 7 with 5 star objects lights only 5.
                star = Mathf.Min(star, starTf.childCount);
                for (int j = 0; j < star; j++)
                {
                    GameObject starGo = starTf.GetChild(j).gameObject;
                    if (!starGo.gameObject.activeSelf)
                    {
                        starGo.gameObject.SetActive(true);
                    }
                }
                //闪烁
                Sequence selectSqe = DOTween.Sequence();
                float time = UnityEngine.Random.Range(0.3f, 0.8f);
                Tweener selectTW = go.transform.DOScaleY(0.98f, time);
                selectSqe.Append(selectTW);
                selectTW = go.transform.DOScaleY(1, time);
                selectSqe.Append(selectTW);
                selectSqe.SetLoops(-1, LoopType.Yoyo);
                Vector3 bortRect = getBorthRect(pos);
                go.GetComponent<RectTransform>().anchoredPosition = bortRect;//定位
            }
        }
    }
    /// <summary>
    /// 地图位置有关
    /// </summary>
    private Vector3 getBorthRect(int pos)
    {
        Vector3 x = borthPoints[pos];
        return x;

    }
    /// <summary>
    /// 挑战精大联斗
    /// </summary>
    /// <param name="id"></param>
    public void goPk(string id)
    {
        // Only the room owner may pick a target; anyone else gets a message and no request is
        // sent.
        if (!oldLegion.isFangZhu())
        {
            AppGlobal.UM.messageRect.showMessage("你不是隊長,無法進行該操作!");
            return;//不是队长不能操作
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil httpUtil = new HttpUtil();
        WWWForm from = new WWWForm();
        // Both the room id and the target id are encrypted with the shared key before posting.
        from.AddField("roomId", JHCodeUtil.Encrypt(oldLegion.getCurrentRoomId(), AppGlobal.MMKey));
        from.AddField("gwId", JHCodeUtil.Encrypt(id, AppGlobal.MMKey));
        httpUtil.resultHandler += goJTPK_resultHandler;
        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.goJTPK, from);
    }
    private void goJTPK_resultHandler(WWW www, JsonData jd)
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

        // The server message is shown for every parsed reply, whatever its state.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        // State 2 carries a fresh "data" list, so the same reply is passed back into updateUI to
        // redraw the map.
        if (jd["state"].ToString() == "2")
        {//继续更新界面
            updateUI(jd);
            return;
        }
        if (jd["state"].ToString() == "1")
        {//已经开始战斗,触发结束弹框
            gameObject.SetActive(false);
            oldLegion.zheZhao("隊長選定目標,即將開始戰斗!");
            return;
        }
    }

}
