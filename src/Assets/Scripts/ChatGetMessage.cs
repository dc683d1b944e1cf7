/*
 * Runs the in-game chat panel: it polls the server for messages on the selected channel, renders
 * them as chat rows, and sends the player's own messages. Tab clicks go to leftClick, which clears
 * the list through btInit and starts the getMsg coroutine on UM. getMsg posts through the shared
 * huGetMsg, and its result handler restarts getMsg while isGetMsg is set, which makes a repeating
 * poll spaced by waitTime. Each response renders rows through addMeg and pushes up to two previews
 * into scrollDialog. Sending echoes the message locally at once and then posts it, and a
 * five-second throttle is kept through canSend and Invoke.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ChatGetMessage : MonoBehaviour
{
    public UIUtilManager UM;
    /// <summary>
    /// Rows created by addMeg, oldest first, so trimming from index 0 removes the oldest rows.
    /// </summary>
    List<GameObject> itemList = new List<GameObject>();
    /// <summary>
    /// Once true, every poll response schedules the next getMsg, so polling continues for as long
    /// as this stays set.
    /// </summary>
    public bool isGetMsg;
    public InputField contxt;
    /// <summary>
    /// True while a getMsg request is in flight; blocks overlapping polls and tab switches.
    /// </summary>
    private bool isRuning;
    /// <summary>
    /// Highest message id received so far, sent with each poll; btInit resets it to 0 so a new
    /// channel loads from the start.
    /// </summary>
    private int MessageId;
    public Transform content;
    public CharItem chatItemMe;
    public CharItem chatItemOther;
    public ScrollDialog scrollDialog;
    public Coroutine currentCor;
    public SeeUserInfo SUI;
    public Sprite appIcon;
    public RectTransform select;
    /// <summary>
    /// Set by either result handler and cleared by btInit; leftClick ignores clicks until the
    /// current channel's load has answered, and since it starts false no tab switch works before
    /// the first response.
    /// </summary>
    bool finish;
    public List<Button> btns = new List<Button>();
    /// <summary>
    /// A single request object reused by every poll, so its result handler is attached once,
    /// guarded by isFirst.
    /// </summary>
    public HttpUtil huGetMsg = new HttpUtil();

    /// <summary>
    /// Seconds between polls, scaled by Time.timeScale; OnEnable and OnDisable change it.
    /// </summary>
    public int waitTime = 8;

    /// <summary>
    /// Cleared for five seconds after each send by sendMsgJh and restored by waitTimeSend through
    /// Invoke.
    /// </summary>
    private bool canSend = true;

    /// <summary>
    /// The last text sent from the input box, used to reject an identical repeat.
    /// </summary>
    private string lastMsg = string.Empty;

    /// <summary>
    /// Stays true until getMsg runs for the first time and attaches the poll handler; open refuses
    /// to show the panel until then.
    /// </summary>
    private bool isFirst = true;

    /// <summary>
    /// True during the first response of a channel; after that the player's own messages from the
    /// server are skipped, because sendMsgJh already added them locally.
    /// </summary>
    private bool first = true;

    /// <summary>
    /// Channel sent as "type": "全部", "世界", "系統", "部落" plus the tribe id, or the team room id.
    /// </summary>
    private String currentMsgType = "全部";

    /// <summary>
    /// Team room key built by updateRoomd, or "-1" when the player has no team of a known kind.
    /// </summary>
    private string room_id = "-1";

    /// <summary>
    /// Shows the chat window through the global UI manager, but only after polling has been set up.
    /// </summary>
    public void open()
    {
        if (isFirst)
        {
            UM.messageRect.showMessage("尚未初始化");

            return;
        }
        AppGlobal.UM.showGmScritp.showGM(gameObject);
    }

    /// <summary>
    /// Validates the input box text against the channel, the level, length, word filtering, the
    /// throttle and repeats, then sends it on the next frame through ieSend.
    /// </summary>
    public void sendMessageJH()
    {
        if (currentMsgType == "系統")
        {
            UM.messageRect.showMessage("該頻道是無法發言的噢！");
            return;
        }
        // Throws a FormatException if the level label is not a plain integer.
        if (int.Parse(AppGlobal.UM.level.text) < 18)
        {
            UM.messageRect.showMessage("食物鏈達到18級才可以發言噢！");
            return;
        }
        string sendTxt = contxt.text.Trim();
        if (sendTxt.Length < 1)
        {
            UM.messageRect.showMessage("請輸入聊天內容");
            return;
        }
        if (sendTxt.Length > 60)
        {
            UM.messageRect.showMessage("最多只能輸入60個字噢！");
            return;
        }
        // '¤' separates the fields of a shared monster or item link ("¤id¤【name】¤SW"), so typed
        // text must not contain it or it could be parsed as a link.
        sendTxt = sendTxt.Replace('¤', ' ');

        string stlp = JhUtils.checkZString(sendTxt);
        if (stlp != null)
        {
            UM.messageRect.showMessage(stlp);
            return;
        }
        // Checked before the input is cleared, so throttled text stays in the box for another try.
        if (!canSend)
        {
            UM.messageRect.showMessage("你說話太快了，休息5秒吧！");
            return;
        }
        contxt.text = string.Empty;
        // The box is cleared before this check, so a duplicate message is discarded rather than
        // kept.
        if (lastMsg == sendTxt)
        {
            UM.messageRect.showMessage("不要重復發送消息噢！");
            return;
        }
        lastMsg = sendTxt;
        UM.StartCoroutine(ieSend(sendTxt));
    }

    void waitTimeSend()
    {
        canSend = true;
    }

    IEnumerator ieSend(string msg)
    {
        sendMsgJh(msg);

        yield return 0;
    }

    /// <summary>
    /// Also called directly by ChatSelectMos with a link token. Starts the five-second throttle
    /// before any other check, so a message rejected for the ban state or the level still uses up
    /// the slot.
    /// </summary>
    public void sendMsgJh(string contentTxt)
    {

        if (!canSend)
        {
            UM.messageRect.showMessage("你說話太快了，休息5秒吧！");
            return;
        }

        canSend = false;
        // Invoke counts scaled time, so multiplying by timeScale keeps the real wait close to five
        // seconds when the game is sped up or slowed down.
        Invoke("waitTimeSend", 5*Time.timeScale);
        // jinState holds "flag|message"; flag "1" blocks sending and shows the message part.
        if (AppGlobal.UM.jinState.Split('|')[0] == "1")
        {
            AppGlobal.UM.messageRect.showMessage(AppGlobal.UM.jinState.Split('|')[1]);
            return;
        }
        if (int.Parse(AppGlobal.UM.level.text) < 18)
        {
            UM.messageRect.showMessage("食物鏈達到18級才可以發言噢！");
            return;
        }
        string tYpe = currentMsgType;
        // The combined "全部" view posts to the "世界" channel.
        if (tYpe == "全部")
        {
            tYpe = "世界";
        }
        string chenHaoTxt = string.Empty;
        if (string.IsNullOrEmpty(AppGlobal.UM._selfChenHao))
        {
            chenHaoTxt = string.Empty;
        }
        else
        {
            chenHaoTxt = AppGlobal.UM._selfChenHao;
        }
        // The first two characters of the channel become the tag in front of the name, e.g. "部落12"
        // gives "[部落]".
        string cc = tYpe.Substring(0, 2);
        string nn = "<color=white>[" + cc + "]</color>" + UM.nickName.text;
        // Echoes the message at once with the player's own uid, so addMeg picks the chatItemMe
        // template; the poll handler later skips this uid so the row is not shown twice.
        addMeg(nn, contentTxt, AppGlobal.USER_ID, UM.level.text, UM.HeadId + "&" + UM.headIdColor, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), chenHaoTxt);
        HttpUtil hu = new HttpUtil();
        WWWForm form = new WWWForm();
        form.AddField("content", JHCodeUtil.Encrypt(contentTxt, AppGlobal.MMKey));
        form.AddField("type", JHCodeUtil.Encrypt(tYpe, AppGlobal.MMKey));
        hu.post(AppGlobal.SERVER_IP + ServerAction.sendMessage, form);
        hu.resultHandler += sendHu_resultHandler;
    }

    /// <summary>
    /// Handles the send reply; state "2" means the server refused the message and returned a new
    /// jinState, which is stored so that later sends are blocked locally.
    /// </summary>
    void sendHu_resultHandler(WWW www, JsonData jd)
    {
        Debug.Log("已經發送");
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("消息發送失敗,請檢查網絡");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() == "2")
        {
            AppGlobal.UM.jinState = jd["jinState"].ToString();
            AppGlobal.UM.messageRect.showMessage(AppGlobal.UM.jinState.Split('|')[1]);
            return;
        }
    }

    //获取聊天信息
    public IEnumerator getMsg(bool isGetMgT = false, bool isOne = false)
    {
        // isGetMgT true fetches at once and turns on repeated polling; false waits waitTime first
        // and is how the result handler chains polls. isOne true only trims and sets up, with no
        // request.
        if (!isRuning)
        {

            if (isGetMgT)
            {
                isGetMsg = isGetMgT;
            }
            else
            {
                yield return new WaitForSeconds(waitTime*Time.timeScale);
            }

            // Above 100 rows, the oldest are destroyed down to 80; e.g. 101 rows removes the first
            // 21.
            if (itemList.Count > 100)
            {
                List<GameObject> removeTxts = new List<GameObject>();
                for (int i = 0; i < itemList.Count - 80; i++)
                {
                    removeTxts.Add(itemList[i]);
                }
                for (int i = 0; i < removeTxts.Count; i++)
                {
                    itemList.Remove(removeTxts[i]);
                    Destroy(removeTxts[i]);
                }
            }

            if (isFirst)
            {
                huGetMsg.resultHandler += huGetMsg_resultHandler;;
                isFirst = false;
            }
            // isRuning is set before posting and cleared by the handler, so a second getMsg
            // started meanwhile only logs and exits.
            if (!isOne)
            {
                isRuning = true;

                // Recomputed on each poll so the room id follows the team the player is in now.
                updateRoomd();
                WWWForm form = new WWWForm();
                form.AddField("msgId", JHCodeUtil.Encrypt(MessageId.ToString(), AppGlobal.MMKey));
                form.AddField("type", JHCodeUtil.Encrypt(currentMsgType, AppGlobal.MMKey));
                form.AddField("blId", JHCodeUtil.Encrypt(UM.blId, AppGlobal.MMKey));
                form.AddField("roomId", JHCodeUtil.Encrypt(room_id, AppGlobal.MMKey));
                huGetMsg.post(AppGlobal.SERVER_IP + ServerAction.getMessage, form);
            }

        }
        else
        {
            Debug.Log("運行中");
        }
    }

    /// <summary>
    /// Schedules the next poll before checking for errors, so a failed request does not stop
    /// polling.
    /// </summary>
    void huGetMsg_resultHandler(WWW www, JsonData jd)
    {
        isRuning = false;
        finish = true;
        if (isGetMsg)
        {
            currentCor = UM.StartCoroutine(getMsg());
        }
        if (www.error != null)
        {
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }

        JsonData jData = jd["msgs"];

        // Walks the returned array from the last entry to the first; because each addMeg puts its
        // row on top, the entry at index 0 ends up at the top of the list.
        for (int i = jData.Count - 1; i >= 0; i--)
        {
            string contentT = jData[i]["content"].ToString();
            int msgId = int.Parse(jData[i]["id"].ToString());
            string sendUid = jData[i]["uid"].ToString();
            if (BlackPlayerList.isInBlackList(sendUid) != -1)
            {
                continue;
            }
            // Only entries 0 and 1 go to the preview strip; skipped blacklisted senders never
            // reach it.
            if (i < 2)
            {
                scrollDialog.addMeg(jData[i]["nickName"].ToString(), contentT);
            }
            // Tracked before the self-skip below, so the player's own messages still advance the
            // id cursor.
            if (MessageId < msgId)
            {
                MessageId = msgId;
            }

            if ((AppGlobal.USER_ID == sendUid) && (!first))
            {
                continue;
            }

            string chenHao = JHJsonUtils.optionString(jData [i], "name");
            if (String.IsNullOrEmpty(chenHao))
            {
                chenHao = string.Empty;
            }
            else
            {
            }

            string nickName = string.Empty;
            // Other senders get the channel tag after their name; the player's own rows get it
            // before, matching sendMsgJh's local echo.
            if (AppGlobal.USER_ID != sendUid)
            {
                nickName = jData[i]["nickName"].ToString() + "<color=white>[" + jData[i]["type"].ToString().Substring(0, 2) + "]</color>";
            }
            else
            {
                nickName = "<color=white>[" + jData[i]["type"].ToString().Substring(0, 2) + "]</color>" + jData[i]["nickName"].ToString();
            }
            addMeg(nickName, contentT,
                sendUid,
                jData[i]["level"].ToString(),
                jData[i]["headGid"].ToString(),
                jData[i]["time"].ToString(), chenHao);
        }


        first = false;

        // Rebuilds the preview text once per response, after all rows are added.
        scrollDialog.reloadMsg();
    }

    /// <summary>
    /// Opens the monster and item picker under parent and marks it as world chat, so its sendMsg
    /// routes back to sendMsgJh.
    /// </summary>
    public void openMonster(Transform parent)
    {
        if (currentMsgType == "系統")
        {
            UM.messageRect.showMessage("當前頻道不能發送任何消息噢！");
            return;
        }
        GameObject go = Instantiate(Resources.Load<GameObject>("dialog/chatSelectMos"));
        go.transform.SetParent(parent, false);

        go.GetComponent<ChatSelectMos>().isWorldChat = true;
    }

    //添加聊天信息
    public void addMeg(string nickName, string contentTxt, string uid, string level, string headGid, string date,string chenHao = "")
    {
        // Builds one row. headGid is "iconId&color", or "-1" for the app icon; uid "-1" marks a
        // system row without a profile link; content "¤id¤【name】¤SW|WP" becomes a clickable link.
        CharItem item = chatItemOther;
        if (uid == AppGlobal.USER_ID)
        {
            item = chatItemMe;
        }
        CharItem go = Instantiate(item);
        go.transform.SetParent(content, false);
        // New rows go to the top of the content list, so the newest show first.
        go.transform.SetAsFirstSibling();
        go.nickName.text = nickName;
        go.timeTxt.text = date;
        go.level.text = "食物鏈:" + level;
        if (headGid != "-1")
        {
            string headColor = "0";
            string[] mids = headGid.Split('&');
            // A head id without "&" is treated as color "0", which clears any tint material.
            if (mids.Length > 1)
            {
                headColor = mids[1];
            }
            go.head.overrideSprite = JhUtils.getMonseterIcon(mids[0]);
            
            if (headColor != "0")
            {
                JhDataInfo.setByColor(headColor, go.head);
            }
            else
            {
                go.head.material = null;
            }
        }
        else
        {
            go.head.overrideSprite = appIcon;
        }
        // Titles are hidden when empty or equal to "未顯示稱號".
        if (chenHao != "未顯示稱號" && chenHao != string.Empty)
        {
            go.chengHaoText.transform.parent.gameObject.SetActive(true);
            go.chengHaoText.text = chenHao;
        }

        if (uid != "-1")
        {
            // Copied into a local for the listener; uid is captured from this local.
            string suid = uid;
            go.head.GetComponent<Button>().onClick.AddListener(() =>
            {
                SUI.showUsInfo(suid);
            });
        }
        string[] mid = contentTxt.Split('¤');
        // "¤id¤【name】¤SW".Split('¤') gives ["", id, "【name】", "SW"]: index 2 is shown and index 1
        // is passed to the monster or item viewer chosen by index 3.
        if (mid.Length == 4)
        {
            go.content.text = "<color=#69FFECFF><size=30>" + mid[2] + "</size></color>";
            switch (mid[3])
            {
                case "SW":
                {
                        go.btn.onClick.AddListener(() =>
                        {
                            UM.canMonsterInfo.getMonsterInfo(mid[1]);
                        });
                }
                break;
                    
                case "WP":
                {
                    go.btn.onClick.AddListener(() =>
                    {
                        AppGlobal.UM.zhuangBeiDes.openRealZbInfo(mid[1]);
                    });
                }
                break;
            }
        }
        else
        {
            go.content.text = contentTxt;
        }
        itemList.Add(go.gameObject);
    }

    /// <summary>
    /// Shortens the poll interval while the panel is visible: 5 s above level 25, otherwise 25 s.
    /// </summary>
    private void OnEnable()
    {
        if (AppGlobal.UM.maoxianLevel > 25)
        {
            waitTime = 5;
        }
        else
        {
            waitTime = 25;
        }
    }
    /// <summary>
    /// Lengthens polling while hidden (8 s or 30 s). If the one-shot "系統" view was open, it also
    /// tries to switch back to the first tab so that repeated polling resumes.
    /// </summary>
    private void OnDisable()
    {
        if (currentMsgType == "系統")
        {
            leftClick(btns[0]);
        }
        if (AppGlobal.UM.maoxianLevel > 25)
        {
            waitTime = 8;
        }
        else
        {
            waitTime = 30;
        }
    }

    /// <summary>
    /// Moves the highlight marker under the chosen tab.
    /// </summary>
    void SetSelect(Transform tf)
    {
        select.SetParent(tf);
        select.anchoredPosition = Vector3.one;
    }

    /// <summary>
    /// Switches channel only when no load is pending. Each accepted tab clears the list and
    /// refetches, and the clicked button is then disabled until btInit re-enables all tabs.
    /// </summary>
    public void leftClick(Button btn)
    {
        if (!finish || isRuning)
        {
            Debug.Log("獲取中2！" + finish + ":" + isRuning);
            return;
        }
        for (int i = 0; i < btns.Count; i++)
        {
            if (btns[i] == btn)
            {
                switch (i)
                {
                    case 0:
                        {
                            currentMsgType = "全部";
                            btInit();
                            currentCor = UM.StartCoroutine(getMsg(true));
                            SetSelect(btn.transform);
                        }
                        break;
                    case 1:
                        {
                            currentMsgType = "世界";
                            btInit();
                            currentCor = UM.StartCoroutine(getMsg(true));
                            SetSelect(btn.transform);
                        }
                        break;
                    case 2:
                        {
                            if (UM.blId == "0")
                            {
                                UM.messageRect.showMessage("你尚未加入部落噢！快加加入組織吧！");
                                return;
                            }
                            // btInit runs before room_id is read in case 3, because it calls
                            // updateRoomd, so the channel uses the current team room.
                            btInit();
                            currentMsgType = "部落" + UM.blId;
                            currentCor = UM.StartCoroutine(getMsg(true));
                            SetSelect(btn.transform);
                        }
                        break;
                    case 3:
                        {
                            if (string.IsNullOrEmpty(AppGlobal.duiWuType))
                            {
                                string tname = AppGlobal.duiWuType;
                                if (tname == "部爭")
                                {
                                    tname = "部落之爭";
                                }
                                UM.messageRect.showMessage("你尚未加入" + tname + "隊伍！快加邀請小伙伴攻陷副本吧！");
                                return;
                            }
                            btInit();
                            currentMsgType = room_id;
                            currentCor = UM.StartCoroutine(getMsg(true));
                            SetSelect(btn.transform);
                        }
                        break;
                    case 4:
                        {
                            // The "系統" channel is loaded once through getNotFityMsg with no
                            // repeated polling, and sendMsgJh refuses to post into it.
                            currentMsgType = "系統";
                            btInit();
                            getNotFityMsg();

                            SetSelect(btn.transform);
                        }
                        break;
                }

            }
        }
        btn.interactable = false;
    }

    /// <summary>
    /// One-off fetch of system notices, showing a loading overlay until the reply arrives.
    /// </summary>
    void getNotFityMsg()
    {
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm form = new WWWForm();
        form.AddField("msgId", JHCodeUtil.Encrypt(MessageId.ToString(), AppGlobal.MMKey));
        form.AddField("type", JHCodeUtil.Encrypt(currentMsgType, AppGlobal.MMKey));
        hu.resultHandler += getNotFityMessage_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getNotFityMessage, form);
    }

    /// <summary>
    /// Sets finish even on a failed reply, so tabs unlock again. Each notice is added with uid
    /// "-1", level "99" and head "-1", which gives the app icon and no profile click.
    /// </summary>
    void getNotFityMessage_resultHandler(WWW www, JsonData jd)
    {
        finish = true;
        UM.loding.closeLoding();
        if (www.error != null)
        {
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        JsonData jData = jd["data"];

        for (int i = jData.Count - 1; i >= 0; i--)
        {
            addMeg("傳聞", jData[i]["msg"].ToString(), "-1",
                "99",
                "-1", jData[i]["createTime"].ToString());
        }

    }

    /// <summary>
    /// Resets the panel for a new channel: stops the pending poll coroutine, destroys all rows,
    /// rewinds MessageId and first, locks tab switching until the next reply, and re-enables every
    /// tab button.
    /// </summary>
    void btInit()
    {
        isRuning = false;
        if (currentCor != null)
        {
            UM.StopCoroutine(currentCor);
        }
        for (int i = 0; i < itemList.Count; i++)
        {
            Destroy(itemList[i].gameObject);
        }
        itemList.Clear();
        MessageId = 0;
        first = true;

        finish = false;

        updateRoomd();
        for (int i = 0; i < btns.Count; i++)
        {
            btns[i].interactable = true;
        }
    }

    /// <summary>
    /// Builds room_id from the team type plus that mode's current room id, e.g. "通靈" plus room 7
    /// gives "通靈7"; any other type keeps "-1".
    /// </summary>
    private void updateRoomd()
    {
        room_id = "-1";
        switch (AppGlobal.duiWuType)
        {
            case "通靈":
            {
                    room_id = AppGlobal.duiWuType + TongLing.currentRoomId;
            }
                break;
            case "部爭":
                {
                    room_id = AppGlobal.duiWuType + FightOfFaction.currentRoomId;
                }
                break;
            case "魔獸":
                {
                    room_id = AppGlobal.duiWuType + OldLegion.currentRoomId;
                }
                break;
        }
    }
}
