/*
 * Runs a faction team-battle room screen. It creates, lists, joins and leaves rooms, and places
 * fighters into numbered slots by posting encrypted form fields over HTTP. Every JSON reply goes
 * through the same checks: network error, then null JSON, then a "state" code. Once the player is
 * in a room, reLoad polls the server through Invoke, and each reply redraws the slots with
 * initMons and refreshZfUI, shows or hides the facMap panel, and sets the next poll interval.
 * State "3" stops polling and hands the result to gotoPk, which plays the fight and restarts
 * polling afterwards. The static currentRoomId, the isRelod flag and the captain nickname are the
 * shared state, and a coroutine started in OnEnable counts cold down once per second.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LitJson;
using DG.Tweening;
using System.Collections.Generic;

public class FightOfFaction : MonoBehaviour
{

    /**房间ID**/
    public static string currentRoomId = "-1";
    public GameObject fightRoom;
    public Transform RoomContent;
    [HideInInspector]
    public string buluoId = "0";
    [HideInInspector]
    public string buluoName = string.Empty;
    /// <summary>
    /// The chat panel, looked up by path in Start. It is reparented under fightRoom while the
    /// player is in a room and returned to tempChatParent on leaving.
    /// </summary>
    private Transform charsGm;
    private Transform tempChatParent;//发言父节点
    public Text roomTxt;//房间显示
    /// <summary>
    /// Compared with the player's displayed nickname to grant captain rights: the kick button in
    /// battle and isFangZhu. Each poll reply overwrites it.
    /// </summary>
    private string fangZhuNickName;//队长昵称
    public factionMap facMap;

    public Image[] aniImgs;

    //当前选择位置
    private int currentP;

    /// <summary>
    /// "-1" means no fighter is chosen, and battleEnter refuses to post while it holds that value.
    /// </summary>
    private string currentUserMid = "-1";//当前选择战士id
    public GameObject battleOrTR;
    public GameObject tRBtn;
    private CoMonSelectUI comSelectUI;

    //选择房间
    public GameObject selectRoomGm;
    public Button seletRoomTtem;
    public Transform seleltRoomParent;
    /// <summary>
    /// Keeps the requested room id until the join reply arrives. It becomes currentRoomId only on
    /// state "1".
    /// </summary>
    private string tempFid;

    /// <summary>
    /// Seconds between polls: 4 normally, 8 while the server reports inMap == 1.
    /// </summary>
    private float reloadTime = 4f;
    /// <summary>
    /// While true, each poll reply schedules the next poll. Setting it false ends the chain at the
    /// next reply even if an Invoke is still pending.
    /// </summary>
    private bool isRelod;

    public Text leftTimeText;
    public Text leftPkCountText;
    public Text readyText;
    public Text blzyText;//部落资源
    public Text bljf;//部落积分
    /// <summary>
    /// Remaining seconds shown by updateTime. Replies carrying "coldTime" replace it.
    /// </summary>
    private int cold;
    public Text buluoNameText;
    public Text zfText;

    /// <summary>
    /// Overlay that shows a message and can carry a click action. Every poll reply hides it.
    /// </summary>
    public GameObject daoshiji;
    public Text daoshijiText;
    private int tempCount;//当前剩余次数


    // Use this for initialization
    void Start()
    {
        // Friend challenges stay off while this screen exists, and OnDisable turns them back on.
        UserInfoJH.canFirendPk = false;
        charsGm = GameObject.Find("Window/NamalTools/chatBtn/chats").transform;
        tempChatParent = charsGm.transform.parent;
        buluoNameText.text = buluoName;
        //小人动画
        for (int i = 0; i < RoomContent.childCount; i++)
        {
            // Every RoomContent child must have a "model" child, or Find returns null and this
            // line throws.
            Transform target = RoomContent.GetChild(i).Find("model").transform;
            Sequence mySequence = DOTween.Sequence();
            // Each slot gets its own random half-cycle length, so the figures do not breathe in
            // step. The sequence squashes the y scale to 0.98 and back, and SetLoops(-1) repeats
            // it forever.
            float selfTime = Random.Range(0.8f, 1.1f);
            Tweener t1 = target.DOScale(new Vector3(1f, 0.98f, 1f), selfTime);
            mySequence.Append(t1);
            t1 = target.DOScale(new Vector3(1f, 1f, 1f), selfTime);
            mySequence.Append(t1).SetLoops(-1);
        }
    }

    //退出房间
    public void closeRoomClick()
    {
        // closeRoom runs only if the player confirms.
        AppGlobal.UM.dialogisOK.openDialog("確定退出房間？", "確定", "取消", closeRoom, null);
    }


    /// <summary>
    /// Also wired as the overlay's click action when a poll reply returns state "0".
    /// </summary>
    public void closeRoom()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil up = new HttpUtil();
        WWWForm f = new WWWForm();
        f.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        up.resultHandler += exitTLRoom_resultHandler;
        up.post(AppGlobal.SERVER_IP + ServerAction.blExitRoom, f);
    }

    void exitTLRoom_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        // The loading spinner is closed before any check, so it never stays up. A network error or
        // null JSON stops the handler before any field is read.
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
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        // Undoes everything create or join set up: room id, team type, room view, chat parent, and
        // both the polling flag and the pending Invoke. blCloseMap_resultHandler repeats this
        // teardown for state "2".
        if (jd["state"].ToString() == "1")
        {
            currentRoomId = "0";//房間ID
            AppGlobal.duiWuType = string.Empty;
            fightRoom.SetActive(false);
            charsGm.transform.SetParent(tempChatParent);
            isRelod = false;
            CancelInvoke("reLoad");
            closeBtn();
        }
    }

    /// <summary>
    /// 创建房间
    /// </summary>
    public void createRoom()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil up = new HttpUtil();
        WWWForm f = new WWWForm();
        up.resultHandler += createRoom_resultHandler;
        // Posts an empty form; the reply supplies the new room's id.
        up.post(AppGlobal.SERVER_IP + ServerAction.blCreateFactionRoom, f);
    }

    void createRoom_resultHandler(WWW www, JsonData jd)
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
        // Any state other than "1" only shows the message and leaves the view unchanged.
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        JsonData lists = jd["monArrs"];
        fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
        roomTxt.text = fangZhuNickName;
        initMons(lists);
        fightRoom.SetActive(true);
        // Set before reLoad, because reLoad posts currentRoomId.
        currentRoomId = jd["roomId"].ToString();
        charsGm.transform.SetParent(fightRoom.transform);
        // isRelod must be true before the first reLoad, or its reply would not schedule the next
        // poll.
        isRelod = true;
        leftPkCountText.text = "挑戰失敗次數:<color=white>" + JHJsonUtils.optionInt(jd, "pkCount") + "</color>";
        bljf.text = string.Empty + JHJsonUtils.optionInt(jd, "jf");
        AppGlobal.duiWuType = "部爭";
        reLoad();
        if (facMap.gameObject.activeSelf)
        {
            facMap.gameObject.SetActive(false);
        }
    }

    //房间主UI初始化
    void initMons(JsonData monArrs)
    {
        //初始化清空
        for (int i = 0; i < RoomContent.childCount; i++)
        {
            RoomContent.GetChild(i).Find("name").GetComponent<Text>().text = string.Empty;
            RoomContent.GetChild(i).Find("title").gameObject.SetActive(true);
            RoomContent.GetChild(i).Find("des").gameObject.SetActive(false);
            RoomContent.GetChild(i).Find("ready").gameObject.SetActive(false);
            RoomContent.GetChild(i).Find("model").GetComponent<Image>().overrideSprite = AppGlobal.UM.defaultSkIcon;
        }
        for (int i = 0; i < monArrs.Count; i++)
        {
            int p = int.Parse(monArrs[i]["pkPosition"].ToString());
            // pkPosition is 1-based: position 3 maps to child index 2. A position outside
            // 1..childCount makes GetChild throw.
            Transform currentTra = RoomContent.GetChild(p - 1);
            currentTra.transform.Find("title").gameObject.SetActive(false);
            currentTra.transform.Find("des").gameObject.SetActive(true);
            Image img = currentTra.Find("model").GetComponent<Image>();
            img.overrideSprite = JhUtils.getMonseterModel(monArrs[i]["imageId"].ToString());
            img.SetNativeSize();
            int ready = int.Parse(monArrs[i]["isReady"].ToString());
            // Any non-zero isReady lights the slot's ready marker, but the player's own readyText
            // reads as ready only when the value is exactly 1.
            if (ready != 0)
            {
                currentTra.Find("ready").gameObject.SetActive(true);
            }
            string uid = monArrs[i]["uid"].ToString();
            if (uid == AppGlobal.USER_ID)
            {
                if (ready == 1)
                {
                    readyText.text = "已準備";
                }
                else
                {
                    readyText.text = "請準備";
                }
            }
            // SetNativeSize resets the size on every redraw before this 0.7 scale, so the shrink
            // never compounds. A 200x300 sprite ends at 140x210.
            img.rectTransform.sizeDelta = new Vector2(img.rectTransform.sizeDelta.x * 0.7f, img.rectTransform.sizeDelta.y * 0.7f);
            if (monArrs[i]["isBY"].ToString() == "1")
            {
                JhDataInfo.setByColor(monArrs[i]["byColor"].ToString(), img);
            }
            else
            {
                // Clearing the material drops a tint left by an earlier occupant of the same slot.
                img.material = null;
            }
            currentTra.transform.Find("name").GetComponent<Text>().text = "[" + monArrs[i]["lv"] + "]" + monArrs[i]["nickName"];
        }
    }

    //出战
    public void battle(int p)
    {
        currentUserMid = "-1";
        currentP = p;
        battleOrTR.SetActive(true);
        tRBtn.SetActive(false);
        Transform currentTra = RoomContent.GetChild(currentP - 1);
        Image img = currentTra.Find("model").GetComponent<Image>();
        if (AppGlobal.UM.nickName.text == fangZhuNickName && img.overrideSprite != AppGlobal.UM.defaultSkIcon)
        {
            tRBtn.SetActive(true);
        }
    }

    public void showChoose()
    {
        currentUserMid = "-1";
        // The selector is kept in comSelectUI because battle_resultHandler calls noClick on it.
        // That means battleEnter's reply needs showChoose to have run first.
        comSelectUI = GameObject.Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo")) as CoMonSelectUI;
        comSelectUI.transform.SetParent(this.transform, false);
        comSelectUI.showComSelectUI(battleEnter, closeSelectMons, "選擇生物", "-1");
    }

    //点击确定应战
    public void battleEnter(string id)
    {
        currentUserMid = id;
        if (currentUserMid == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("您還未選擇出戰生物！");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil getMon = new HttpUtil();
        WWWForm par = new WWWForm();
        getMon.resultHandler += battle_resultHandler;
        par.AddField("p", JHCodeUtil.Encrypt(currentP.ToString(), AppGlobal.MMKey));
        par.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        par.AddField("mid", JHCodeUtil.Encrypt(currentUserMid, AppGlobal.MMKey));
        getMon.post(AppGlobal.SERVER_IP + ServerAction.blBattle, par);
    }

    void battle_resultHandler(WWW www, JsonData jd)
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
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        comSelectUI.noClick();
        // States "1" and "2" both redraw the slots, and state "2" also restarts the countdown from
        // coldTime.
        if (jd["state"].ToString() == "2")
        {
            cold = JHJsonUtils.optionInt(jd, "coldTime");
            JsonData lists = jd["monArrs"];
            initMons(lists);
        }
        else if (jd["state"].ToString() == "1")
        {
            JsonData lists = jd["monArrs"];
            initMons(lists);
        }
    }

    public void closeSelectMons()
    {
        currentUserMid = "-1";
    }

    /// <summary>
    /// Asks the server to clear slot currentP. The reply redraws from monArrs whatever its state.
    /// </summary>
    public void TRen()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil trHttp = new HttpUtil();
        WWWForm par = new WWWForm();
        par.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        par.AddField("p", JHCodeUtil.Encrypt(currentP.ToString(), AppGlobal.MMKey));
        trHttp.resultHandler += TRRoom_resultHandler;
        trHttp.post(AppGlobal.SERVER_IP + ServerAction.blTRRoom, par);
    }

    void TRRoom_resultHandler(WWW www, JsonData jd)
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
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        JsonData lists = jd["monArrs"];
        initMons(lists);
    }

    //选择房间
    public void selectRoom()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil up = new HttpUtil();
        WWWForm f = new WWWForm();
        up.resultHandler += selectTLRoom_resultHandler;
        up.post(AppGlobal.SERVER_IP + ServerAction.blselectRoom, f);
    }

    void selectTLRoom_resultHandler(WWW www, JsonData jd)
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
        if (jd["state"].ToString() == "1")
        {
            JsonData data = jd["data"];
            // Destroy takes effect at the end of the frame, so childCount stays fixed during this
            // loop and forward indexing reaches every old item.
            for (int i = 0; i < seleltRoomParent.childCount; i++)
            {
                Destroy(seleltRoomParent.GetChild(i).gameObject);
            }
            for (int i = 0; i < data.Count; i++)
            {
                createSelectRoomItem(data[i], i > 0 && (i + 1) % 2 == 0 ? true : false);
            }
            selectRoomGm.SetActive(true);
        }
    }
    private void OnDisable()
    {
        // The name string must match the one used in StartCoroutine("updateTime") for
        // StopCoroutine to find the coroutine.
        StopCoroutine("updateTime");
        UserInfoJH.canFirendPk = true;
        // Restores the default music that OnEnable replaced.
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_Default, 0.5f);
    }

    private void createSelectRoomItem(JsonData data, bool color2)
    {

        Button root = Instantiate(seletRoomTtem) as Button;
        root.transform.SetParent(seleltRoomParent, false);
        root.transform.Find("name").GetComponent<Text>().text = data["roomOwnerName"].ToString();
        // Shows the room's member count, ct, against a capacity of 5.
        root.transform.Find("coutn").GetComponent<Text>().text = data["ct"].ToString() + "/5";
        // The id is copied to a local so each button's listener joins its own room.
        string id = data["roomId"].ToString();
        root.onClick.AddListener(() =>
        {
            inRooming(id);
        });
    }

    //关闭选择房间
    public void closeSelectRoom()
    {
        AppGlobal.UM.setActiveForAnim(selectRoomGm, false, 0f, true, true);
    }

    public void inRooming(string fid)
    {
        tempFid = fid;
        AppGlobal.UM.loding.showLoding();
        HttpUtil up = new HttpUtil();
        WWWForm f = new WWWForm();
        up.resultHandler += inTLRoom_resultHandler;
        f.AddField("roomId", JHCodeUtil.Encrypt(fid, AppGlobal.MMKey));
        up.post(AppGlobal.SERVER_IP + ServerAction.blinRoom, f);
    }

    void inTLRoom_resultHandler(WWW www, JsonData jd)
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
        // State "2" means the join was refused and the server sent a fresh room list. The list is
        // rebuilt in place and the player stays on the selection screen.
        if (jd["state"].ToString() == "2")
        {//先清空、在在写列表
            for (int i = 0; i < seleltRoomParent.childCount; i++)
            {
                Destroy(seleltRoomParent.GetChild(i).gameObject);
            }
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            JsonData data = jd["data"];
            for (int i = 0; i < data.Count; i++)
            {
                createSelectRoomItem(data[i], i > 0 && (i + 1) % 2 == 0 ? true : false);
            }
            return;
        }
        else if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // Commit the room only after a state "1" reply.
        currentRoomId = tempFid;
        AppGlobal.duiWuType = "部爭";
        cold = JHJsonUtils.optionInt(jd, "coldTime");
        fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
        roomTxt.text = fangZhuNickName;
        JsonData lists = jd["monArrs"];
        initMons(lists);
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        // The selection list closes before the room view opens.
        closeSelectRoom();
        fightRoom.SetActive(true);
        charsGm.transform.SetParent(fightRoom.transform);
        isRelod = true;
        leftPkCountText.text = "挑戰失敗次數:<color=white>" + JHJsonUtils.optionInt(jd, "pkCount") + "</color>";
        bljf.text = string.Empty + JHJsonUtils.optionInt(jd, "jf");
        reLoad();
        if (facMap.gameObject.activeSelf)
        {
            facMap.gameObject.SetActive(false);
        }
    }

    public string getCurrentRoomId()
    {
        return currentRoomId;
    }

    public void OpenMap()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil upLv = new HttpUtil();
        WWWForm par2 = new WWWForm();
        upLv.resultHandler += blOpenMap_resultHandler;
        par2.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        upLv.post(AppGlobal.SERVER_IP + ServerAction.blOpenMap, par2);
    }

    void blOpenMap_resultHandler(WWW www, JsonData jd)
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
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            // updateUI runs before the panel is activated, so the panel never shows stale data.
            facMap.updateUI(jd);
            if (!facMap.gameObject.activeSelf)
            {
                facMap.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The captain closes the map directly. Any other player first gets a dialog asking whether to
    /// leave the team, and closeMap runs only on confirm.
    /// </summary>
    public void goToCloseMap()
    {
        if (isFangZhu())
        {
            closeMap();
        }
        else
        {
            AppGlobal.UM.dialogisOK.openDialog("隊長正在尋找對手,你要退出隊伍嗎？", "確定", "取消", closeMap, null);
        }
    }

    public bool isFangZhu()
    {
        // After leaving, the id is "0", and the initial value is "-1". Both fail the > 0 test, so
        // nobody counts as captain outside a room.
        int myTeamId = int.Parse(currentRoomId);
        if (AppGlobal.UM.nickName.text == fangZhuNickName && myTeamId > 0)
        {
            return true;
        }
        return false;
    }

    void closeMap()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil upLv = new HttpUtil();
        WWWForm par2 = new WWWForm();
        upLv.resultHandler += blCloseMap_resultHandler;
        par2.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        upLv.post(AppGlobal.SERVER_IP + ServerAction.blCloseMap, par2);
    }

    void blCloseMap_resultHandler(WWW www, JsonData jd)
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
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        // State "1" only hides the map. State "2" also tears down the room exactly as
        // exitTLRoom_resultHandler does.
        if (jd["state"].ToString() == "1")
        {
            if (facMap.gameObject.activeSelf)
            {
                facMap.gameObject.SetActive(false);
            }
        }
        if (jd["state"].ToString() == "2")
        {
            if (facMap.gameObject.activeSelf)
            {
                facMap.gameObject.SetActive(false);
            }
            currentRoomId = "0";
            AppGlobal.duiWuType = string.Empty;
            fightRoom.SetActive(false);
            charsGm.transform.SetParent(tempChatParent);
            isRelod = false;
            CancelInvoke("reLoad");
            closeBtn();
        }
    }

    //++++++++++++房间刷新
    public void reLoad()
    {
        HttpUtil reloadHttp = new HttpUtil();
        WWWForm par = new WWWForm();
        reloadHttp.resultHandler += tlReLoad_resultHandler;
        par.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        reloadHttp.post(AppGlobal.SERVER_IP + ServerAction.blReLoad, par);
    }

    void tlReLoad_resultHandler(WWW www, JsonData jd)
    {
        // Hiding the overlay lets the player act again once a reply arrives.
        daoshiji.gameObject.SetActive(false);//联网成功放开操作;
        if (isRelod)
        {
            // The next poll is scheduled before the error checks, so polling survives network
            // failures. When isRelod is false, the whole reply is ignored, which keeps a late
            // reply from redrawing a room already left.
            Invoke("reLoad", reloadTime);
        }
        else
        {
            return;
        }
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
        // State "0" shows the server message on the overlay with closeRoom as its click action,
        // and showBtn stops polling.
        if (jd["state"].ToString() == "0")
        {
            showBtn(jd["msg"].ToString(), closeRoom);
            return;
        }
        JsonData lists = jd["monArrs"];
        initMons(lists);
        refreshZfUI(jd);
        fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
        // This test must run before roomTxt is overwritten. It compares the old captain text with
        // the new name to spot a captain change and then restarts the countdown.
        if (!roomTxt.text.Contains(fangZhuNickName))
        {
            AppGlobal.UM.messageRect.showMessage("隊長更換為：" + fangZhuNickName);
            cold = JHJsonUtils.optionInt(jd, "coldTime");
        }
        roomTxt.text = fangZhuNickName;
        // The map data refreshes on every poll, even while the panel is hidden.
        facMap.updateUI(jd);
        if (jd["state"].ToString() == "1")
        {
            tempCount = JHJsonUtils.optionInt(jd, "pkCount");
            leftPkCountText.text = "挑戰失敗次數:<color=white>" + tempCount + "</color>";
            bljf.text = string.Empty + JHJsonUtils.optionInt(jd, "jf");
            blzyText.text = string.Empty + JHJsonUtils.optionInt(jd, "ziyuan");
        }
        if (jd["state"].ToString() == "2")
        {
            tempCount = JHJsonUtils.optionInt(jd, "pkCount");
            leftPkCountText.text = "挑戰失敗次數:<color=white>" + tempCount + "</color>";
            bljf.text = string.Empty + JHJsonUtils.optionInt(jd, "jf");
            blzyText.text = string.Empty + JHJsonUtils.optionInt(jd, "ziyuan");
            // inMap switches the map panel and the poll interval: 1 gives 8 seconds with the map
            // shown, any other value gives 4 seconds with it hidden.
            int inMap = JHJsonUtils.optionInt(jd, "inMap");
            if (inMap == 1)
            {//可以开始地图
                if (!facMap.gameObject.activeSelf)
                {
                    facMap.gameObject.SetActive(true);
                }
                reloadTime = 8f;
            }
            else
            {
                if (facMap.gameObject.activeSelf)
                {
                    facMap.gameObject.SetActive(false);
                }
                reloadTime = 4f;
            }
        }
        if (jd["state"].ToString() == "3")
        {//可以开始战斗
            if (facMap.gameObject.activeSelf)
            {
                facMap.gameObject.SetActive(false);
            }
            cold = JHJsonUtils.optionInt(jd, "coldTime");
            // A reLoad was already scheduled near the top of this handler, and gotoPk cancels it.
            StartCoroutine(gotoPk(jd));
        }
    }

    /// <summary>
    /// Restarts the polling chain after a fight. The flag is set first so the reply keeps polling.
    /// </summary>
    void goReload()
    {
        isRelod = true;
        reLoad();
    }

    IEnumerator gotoPk(JsonData jd)
    {
        CancelInvoke("reLoad");
        isRelod = false;
        daoshiji.gameObject.SetActive(true);
        daoshijiText.text = "即將開始戰斗!";
        // The "starting" notice stays up for one second of scaled time.
        yield return new WaitForSeconds(1);
        daoshiji.gameObject.SetActive(false);
        AppGlobal.UM.PC.currentMaoXianLv = -2;
        string nickNames1 = JHJsonUtils.optionString(jd["result"]["buluos"][0], "blName");
        string nickNames2 = JHJsonUtils.optionString(jd["result"]["buluos"][1], "blName");
        // Marks the result "1" if the winning room id matches this room and "0" otherwise. startPK
        // and the reward panel below both read this mark.
        if (JHJsonUtils.optionString(jd["result"], "shengLiRid") == currentRoomId)
        {
            jd["result"]["shengli"] = "1";
        }
        else
        {
            jd["result"]["shengli"] = "0";
        }
        // Faction names come from buluos[0] and buluos[1], so the result must list two factions.
        string[] names = new string[2] { nickNames1, nickNames2};
        // The callback runs after the fight. It refreshes the counters from this same reply,
        // restarts polling and then shows the chest.
        AppGlobal.UM.PC.startPK(jd["result"], names, () =>
        {
            tempCount = JHJsonUtils.optionInt(jd, "pkCount");
            leftPkCountText.text = "挑戰失敗次數:<color=white>" + tempCount + "</color>";
            bljf.text = string.Empty + JHJsonUtils.optionInt(jd, "jf");
            blzyText.text = string.Empty + JHJsonUtils.optionInt(jd, "ziyuan");
            goReload();
            AppGlobal.UM.baoXiang.showBaoXiang();
        }, -1, 0, AppGlobal.UM.audioManager.bg_jingJiChang);
        // A win shows gongxiangMax and the ziyuan value; a loss shows gongxiangMin and no
        // resource.
        if (jd["result"]["shengli"].ToString() == "1")
        {
            AppGlobal.UM.PC.JL.gameObject.SetActive(true);
            AppGlobal.UM.PC.JL.expTxt.text = "貢獻+" + jd["result"]["gongxiangMax"].ToString();
            AppGlobal.UM.PC.JL.jinbiTxt.text = "資源+" + jd["result"]["ziyuan"].ToString();
        }
        else
        {
            AppGlobal.UM.PC.JL.gameObject.SetActive(true);
            AppGlobal.UM.PC.JL.expTxt.text = "貢獻+" + jd["result"]["gongxiangMin"].ToString();
            AppGlobal.UM.PC.JL.jinbiTxt.text = "資源+0";
        }
    }

    private void OnEnable()
    {
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_jingJiChang, 1);
        doAniImgsAni();
        // Started by name so OnDisable can stop it by name.
        StartCoroutine("updateTime");
    }

    void doAniImgsAni()
    {
        for (int i = 0; i < aniImgs.Length; i++)
        {
            // Slides each image to anchor position zero over one second, with snapping on.
            aniImgs[i].rectTransform.DOAnchorPos(Vector2.zero, 1, true);
        }
    }

    /// <summary>
    /// Redraws the timer every tick and clamps negative values to zero. With cold = 125 the text
    /// shows 02 minutes and 05 seconds.
    /// </summary>
    IEnumerator updateTime()
    {
        while (true)
        {
            if (cold <= 0)
            {
                cold = 0;
            }
            int min = cold / 60;
            int sec = cold % 60;
            leftTimeText.text = min.ToString("D2") + "<color=yellow>分</color>" + sec.ToString("D2") + "<color=yellow>秒</color>";
            // WaitForSeconds counts scaled time, so waiting timeScale seconds takes about one real
            // second whenever timeScale is positive.
            yield return new WaitForSeconds(1 * Time.timeScale);
            if (cold > 0)
            {
                cold--;
            }
        }
    }

    /// <summary>
    /// Clears the tips on the faction menu entry, resets the "blzzResult" red-point value to "0",
    /// and then destroys this screen's object.
    /// </summary>
    public void exitFaction()
    {
        AppGlobal.UM.DestoryTipsHas(GameObject.Find("Window").transform.Find("ScenceWinowMain/itemScroll/buluo").transform);
        GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().setRedPointData("blzzResult", "0");
        AppGlobal.UM.destroyGm(gameObject);
    }

    public void showFriends()
    {
        GameObject.Find("Window").transform.Find("firents").gameObject.SetActive(true);
    }

    /// <summary>
    /// Replaces every listener so only ev runs on click, and it stops polling. Only a later reLoad
    /// or goReload restarts it.
    /// </summary>
    void showBtn(string msg, UnityEngine.Events.UnityAction ev)
    {
        daoshiji.gameObject.SetActive(true);
        daoshijiText.text = msg;
        Button b = daoshiji.GetComponent<Button>();
        b.onClick.RemoveAllListeners();
        b.onClick.AddListener(ev);
        CancelInvoke("reLoad");
        isRelod = false;
    }

    /// <summary>
    /// Removes the listeners so the overlay click does nothing. Polling is left as it is.
    /// </summary>
    public void showBtnMsg(string msg)
    {
        daoshiji.gameObject.SetActive(true);
        daoshijiText.text = msg;
        Button b = daoshiji.GetComponent<Button>();
        b.onClick.RemoveAllListeners();
    }

    void closeBtn()
    {
        daoshiji.gameObject.SetActive(false);
        daoshijiText.text = string.Empty;
        Button b = daoshiji.GetComponent<Button>();
        b.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Posts the ready request for currentRoomId. States "1" and "2" both redraw the slots.
    /// </summary>
    public void ready()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil getMon = new HttpUtil();
        WWWForm par = new WWWForm();
        getMon.resultHandler += ready_resultHandler;
        par.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        getMon.post(AppGlobal.SERVER_IP + ServerAction.blReady, par);
    }

    void ready_resultHandler(WWW www, JsonData jd)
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
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            JsonData lists = jd["monArrs"];
            initMons(lists);
        }
        else if (jd["state"].ToString() == "2")
        {
            JsonData lists = jd["monArrs"];
            initMons(lists);
        }
    }

    public void openComZfUI()
    {
        ComZfChoose zfChoose = GameObject.Instantiate(Resources.Load<ComZfChoose>("dialog/zhenfaChoose")) as ComZfChoose;
        zfChoose.transform.SetParent(this.transform, false);
        // refreshZfUI is passed as the callback, so choosing a formation relabels the slots at
        // once.
        zfChoose.openZfComUI("bl", currentRoomId, refreshZfUI);
    }

    //刷新阵法UI
    void refreshZfUI(JsonData jd)
    {
        JsonData zfInfo = jd["zfInfo"];
        zfText.text = "普通陣";
        if (zfInfo.Count > 0)
        {
            zfText.text = JHJsonUtils.optionString(zfInfo[0], "zName");
        }
        for (int i = 0; i < RoomContent.childCount; i++)
        {
            if (zfInfo.Count > 0)
            {
                // Slot i reads the key "p" + (i + 1). "-1" means no bonus, and any other value is
                // "attribute|factor".
                string value = JHJsonUtils.optionString(zfInfo[0], "p" + (i + 1));
                if (value.Equals("-1"))
                {
                    RoomContent.GetChild(i).Find("title").GetComponent<Text>().text = "<size=40>" + (i + 1) + "</size>\n<color=#7EFDE2FF><size=30>(無加成)</size></color>";
                    RoomContent.GetChild(i).Find("des").GetComponent<Text>().text = "<size=30>(無加成)</size>";
                }
                else
                {
                    string shuxing = value.Split('|')[0];
                    // InvariantCulture keeps '.' as the decimal separator whatever the device
                    // locale. The factor times 100 is truncated to int, so "x|0.15" shows +15 and
                    // "x|-0.1" gives canshu -10 and the text "-10".
                    int canshu = (int)(float.Parse(value.Split('|')[1], System.Globalization.CultureInfo.InvariantCulture) * 100f);
                    string fuhao = "+" + canshu;
                    if (canshu < 0)
                    {
                        fuhao = "-" + Mathf.Abs(canshu);
                    }
                    // The attribute key's display text comes from UserInfoJH.allSkillCanshu and is
                    // followed by the signed percentage.
                    RoomContent.GetChild(i).Find("title").GetComponent<Text>().text = "<size=40>" + (i + 1) + "</size>\n<color=#7EFDE2FF><size=30>(" + UserInfoJH.allSkillCanshu[shuxing] + fuhao + "%)</size></color>";
                    RoomContent.GetChild(i).Find("des").GetComponent<Text>().text = "<size=30>(" + UserInfoJH.allSkillCanshu[shuxing] + fuhao + "%)</size>";
                }
            }
            else
            {
                RoomContent.GetChild(i).Find("title").GetComponent<Text>().text = "<size=40>" + (i + 1) + "</size>\n<color=#7EFDE2FF><size=30>(無加成)</size></color>";
                RoomContent.GetChild(i).Find("des").GetComponent<Text>().text = "<size=30>(無加成)</size>";
            }
        }
    }
}
