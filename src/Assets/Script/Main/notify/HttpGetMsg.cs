/*
 * Polls the server for chat data on two independent timers started by RecMsg. The message loop
 * asks for private and system messages newer than the last ids received. It drops repeats by id,
 * then either shows each message in the open friends panel or stores it as unread, queues banners
 * on the notify component and refreshes the friend-button hint. The red-point fetch replaces
 * getRedPointData with each good reply and redraws the tips on main-screen buttons. Each reply
 * schedules the next fetch, kept in cortine. isGetMsg pauses both timers without stopping them,
 * and RecMsg must run first because it looks up the panels the handlers use.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 轮询服务器的消息，挂在 "Window/dialog/getMsg"
/// 1.私聊和系统消息 getFirendMessage：
///   发送 msgId(已收到的最后一条私聊id)、sysId(已收到的最后一条系统消息id)
///   返回 msgs[{id,uid,nickName,content,headGid,level,vipLevel,createTime}]、sysMsgs[{id,msg,createTime,wpInfo}]、
///   notifys[{msg,wait,hongbaoId}] 横幅公告(交给 JHnotify，hongbaoId 不为"0"时可抢红包)
/// 2.各功能的红点 getRedPointMsg：
///   返回 cJResult 成就、hDResult 福利活动[{key}]、lDResult 领地奖励、zlldResult 食物链领地、hSResult 护送、
///   xLResult 训练、jYResult 基因提取、xyxResult 小游戏、blgzResult 部落工资、blzzResult 部落之争、blbsResult 部落BOSS
/// </summary>
public class HttpGetMsg : MonoBehaviour
{
    /// <summary>
    /// 私聊获取间隔(秒)，好友界面打开时会变短
    /// </summary>
    public int waitTime = 25;
    /// <summary>
    /// 为false时暂停获取(战斗加速时)
    /// </summary>
    public bool isGetMsg = true;
    /// <summary>
    /// 还没看的私聊 key:好友uid
    /// </summary>
    public Dictionary<string, List<JsonData>> msgNewList = new Dictionary<string, List<JsonData>>();
    /// <summary>
    /// 系统消息 [内容,时间,物品信息("0"为没有或已领取),消息id]
    /// </summary>
    public List<string[]> sysMessages = new List<string[]>();
    /// <summary>
    /// 红点数据
    /// </summary>
    public JsonData getRedPointData = JsonMapper.ToObject("{}");
    /// <summary>
    /// 正在等待的红点获取
    /// </summary>
    public Coroutine cortine;

    //红点获取间隔(秒)
    private int redPointTime = 30;
    /// <summary>
    /// Friends panel, looked up once in RecMsg and used by every message handler and by
    /// updateNotify.
    /// </summary>
    private FirendsControls FC;
    //系统横幅
    private JHnotify notify;
    /// <summary>
    /// msgId and sysId hold the highest private and system message ids received so far, starting at
    /// 0. They are sent, encrypted, with each poll and used to drop repeats.
    /// </summary>
    private int msgId;
    private int sysId;
    /// <summary>
    /// True while a message request is pending, so the next tick does not send a second one; the
    /// reply handler clears it first, before any check can return early.
    /// </summary>
    private bool isRuning;

    /// <summary>
    /// 开始接收消息，n秒后第一次获取
    /// </summary>
    public void RecMsg(int n)
    {
        // Window must have children named firents and notify; both are found by path here.
        FC = GameObject.Find("Window").transform.Find("firents").GetComponent<FirendsControls>();
        notify = GameObject.Find("Window").transform.Find("notify").GetComponent<JHnotify>();
        // Only the red-point coroutine is kept in a field; the message loop runs until this
        // component stops its coroutines.
        StartCoroutine(getFirendMsg(n));
        cortine = StartCoroutine(getRedPointMsg(n));
    }

    //获取私聊和系统消息
    IEnumerator getFirendMsg(int seconds)
    {
        // WaitForSeconds counts scaled time, so the delay is multiplied by timeScale to stay about
        // the same in real time: at timeScale 2, 25 seconds becomes 50 scaled seconds, still about
        // 25 real ones.
        yield return new WaitForSeconds(seconds * Time.timeScale);
        while (true)
        {
            // A tick is skipped, not delayed, while paused or while the last request is pending;
            // the loop still waits a full waitTime before trying again.
            if (isGetMsg && !isRuning)
            {
                isRuning = true;
                HttpUtil hu = new HttpUtil();
                WWWForm wf = new WWWForm();
                wf.AddField("msgId", JHCodeUtil.Encrypt(msgId.ToString(), AppGlobal.MMKey));
                wf.AddField("sysId", JHCodeUtil.Encrypt(sysId.ToString(), AppGlobal.MMKey));
                hu.resultHandler += getFirendMsg_resultHandler;
                hu.post(AppGlobal.SERVER_IP + ServerAction.getFirendMessage, wf);
            }
            // waitTime is read on every pass, so a change takes effect from the next wait.
            yield return new WaitForSeconds(waitTime * Time.timeScale);
        }
    }

    void getFirendMsg_resultHandler(WWW www, JsonData jd)
    {
        isRuning = false;
        if (www.error != null)
        {
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // Any state other than "1" is dropped without a message; msgs and sysMsgs are read
        // directly after this, so a good reply must contain both.
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        JsonData msgs = jd["msgs"];
        for (int i = 0; i < msgs.Count; i++)
        {
            addFirendMsg(msgs[i]);
        }
        JsonData sysMsgs = jd["sysMsgs"];
        for (int i = 0; i < sysMsgs.Count; i++)
        {
            addSysMsg(sysMsgs[i]);
        }
        // notifys is optional and may be absent, which the loop condition checks on each pass.
        JsonData notifys = JHJsonUtils.optionJson(jd, "notifys");
        for (int i = 0; notifys != null && i < notifys.Count; i++)
        {
            // Each banner runs as its own coroutine on the notify component.
            StartCoroutine(notify.addMes(notifys[i]["msg"].ToString(), notifys[i]["wait"].ToString(), notifys[i]["hongbaoId"].ToString()));
        }
        updateNotify();
    }

    //收到一条私聊
    private void addFirendMsg(JsonData js)
    {
        int id = int.Parse(js["id"].ToString());
        // Ids only grow, so an id at or below msgId is a repeat: with msgId 40, a reply of 39, 41
        // and 42 keeps 41 and 42 and leaves msgId at 42.
        if (id <= msgId)
        {
            return; //已经收到过
        }
        msgId = id;
        string uid = js["uid"].ToString();
        // msgId is advanced before this check, so a blocked sender's message is consumed and not
        // fetched again.
        if (BlackPlayerList.isInBlackList(uid) != -1)
        {
            return;
        }
        //陌生人也加到列表里
        if (!FC.hasMsgListGms.ContainsKey(uid))
        {
            FC.addFirendView(uid, js["nickName"].ToString(), js["headGid"].ToString(), js["level"].ToString(), js["vipLevel"].ToString(), false);
        }
        // The message is shown at once only if the friends panel is active and the open chat is
        // with this sender; otherwise it waits in msgNewList.
        if (FC.gameObject.activeInHierarchy && FC.currentFid == uid)
        {
            //正在和他聊天，直接显示并保存
            FriendInfo fi = UserInfoJH.friends[uid];
            FC.addMeg(uid, fi.nickName, js["content"].ToString(), fi.headId, js["createTime"].ToString());
            // The message is appended to the stored history for this uid and written back.
            List<JsonData> jsons = FC.readContentWithUid(uid);
            jsons.Add(js);
            FC.saveContentWithUid(uid, jsons);
        }
        else
        {
            if (!msgNewList.ContainsKey(uid))
            {
                msgNewList.Add(uid, new List<JsonData>());
            }
            msgNewList[uid].Add(js);
            FC.hasMsgListGms[uid].gameObject.SetActive(true);
        }
    }

    //收到一条系统消息
    private void addSysMsg(JsonData js)
    {
        int id = int.Parse(js["id"].ToString());
        if (id <= sysId)
        {
            return; //已经收到过
        }
        sysId = id;
        string[] msg = new string[] { js["msg"].ToString(), js["createTime"].ToString(), js["wpInfo"].ToString(), js["id"].ToString() };
        sysMessages.Add(msg);
        // A currentFid of "-1" is treated as the system-message view; the new message is added at
        // its index in sysMessages.
        if (FC.gameObject.activeInHierarchy && FC.currentFid == "-1")
        {
            FC.addSysMesg(sysMessages.Count - 1, msg[0], msg[1], msg[2], msg[3]);
        }
        else
        {
            FC.sysTishi.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 看过这个好友的新消息
    /// </summary>
    public void clearNewMsgByKey(string key)
    {
        // Removing a key that is not present does nothing, but the hint is still recomputed.
        msgNewList.Remove(key);
        updateNotify();
    }

    //好友按钮上的新消息提示
    private void updateNotify()
    {
        // The hint stays on while any friend has unread messages or the system-message mark is
        // active.
        FC.noftyButGm.SetActive(msgNewList.Count > 0 || FC.sysTishi.gameObject.activeSelf);
    }

    /// <summary>
    /// seconds秒后获取一次红点，之后每隔redPointTime秒再获取
    /// </summary>
    public IEnumerator getRedPointMsg(int seconds)
    {
        yield return new WaitForSeconds(seconds * Time.timeScale);
        // While paused no request is sent; a new coroutine is scheduled redPointTime seconds later
        // and stored in cortine, so it can still be stopped and replaced.
        if (!isGetMsg)
        {
            cortine = StartCoroutine(getRedPointMsg(redPointTime));
            yield break;
        }
        // No follow-up is scheduled here; the next fetch is started in
        // getRedPointMsg_resultHandler when a reply comes back.
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        hu.resultHandler += getRedPointMsg_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getRedPointMsg, wf);
    }

    void getRedPointMsg_resultHandler(WWW www, JsonData jd)
    {
        //只留一个在等待的获取
        StopCoroutine(cortine);
        cortine = StartCoroutine(getRedPointMsg(redPointTime));
        if (www.error != null)
        {
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        // The whole reply replaces the stored data, including any values changed by
        // setRedPointData.
        getRedPointData = jd;
        showRedPoint();
    }

    /// <summary>
    /// 修改红点数据(领取或看过后置"0")
    /// </summary>
    public void setRedPointData(string key, string value)
    {
        // Only the local copy changes, and showRedPoint is not called here, so the tips update
        // with the next reply, which overwrites this value.
        getRedPointData[key] = value;
    }

    //主界面按钮上的红点
    private void showRedPoint()
    {
        Transform window = GameObject.Find("Window").transform;
        bool cj = JHJsonUtils.optionInt(getRedPointData, "cJResult") > 0;
        JsonData hdJd = JHJsonUtils.optionJson(getRedPointData, "hDResult");
        bool hd = hdJd != null && hdJd.Count > 0;
        // The gene tip also needs the level shown in UM.level to be 17 or more; that text is
        // parsed as an integer.
        bool jy = JHJsonUtils.optionInt(getRedPointData, "jYResult") > 0 && int.Parse(AppGlobal.UM.level.text) >= 17;
        bool blgz = JHJsonUtils.optionInt(getRedPointData, "blgzResult") > 0;
        showTips(window.Find("ScenceWinowMain/chengJiu"), cj);
        showTips(window.Find("ScenceWinowMain/fuLi"), hd);
        showTips(window.Find("ScenceWinowMain/richang"), JHJsonUtils.optionInt(getRedPointData, "zlldResult") > 0
            || JHJsonUtils.optionInt(getRedPointData, "xyxResult") > 0);
        showTips(window.Find("ScenceWinowMain/itemScroll/tiqu"), jy);
        // Each tip below lights when its count is above zero; huoyue combines the achievement,
        // welfare, gene, wage, lDResult, hSResult and xLResult flags.
        showTips(window.Find("ScenceWinowMain/itemScroll/buluo"), blgz || JHJsonUtils.optionInt(getRedPointData, "blzzResult") > 0
            || JHJsonUtils.optionInt(getRedPointData, "blbsResult") > 0);
        //活跃度里可领取的奖励(同 HuoYue.ChackRewardNum)
        showTips(window.Find("NamalTools/Tools/huoyue"), cj || hd || jy || blgz
            || JHJsonUtils.optionInt(getRedPointData, "lDResult") > 0
            || JHJsonUtils.optionInt(getRedPointData, "hSResult") > 0
            || JHJsonUtils.optionInt(getRedPointData, "xLResult") > 0);
    }

    private void showTips(Transform tf, bool show)
    {
        if (show)
        {
            // The tip is placed at a fixed offset from the button and scaled to 0.9.
            AppGlobal.UM.ShowTipsHas(tf, new Vector3(50.4f, 4.5f, 0), new Vector3(0.9f, 0.9f, 1));
        }
        else
        {
            AppGlobal.UM.DestoryTipsHas(tf);
        }
    }
}
