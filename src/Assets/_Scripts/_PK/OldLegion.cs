/*
 * Drives a team-room screen backed by HTTP calls: it lists open rooms, creates or joins one, shows
 * each member's creature in the slots under RoomContent, and handles the ready, fight, kick, map
 * and formation actions. Every request has a matching result handler that closes the loading
 * overlay and redraws slots from the server's "monArrs" array through initMons. While isRelod is
 * true, reLoad polls the room every 4 seconds, and a state "3" reply hands off to gotoPk, which
 * runs the battle through PKControl. A successful create or join must set currentRoomId first,
 * because every room-scoped request posts it encrypted with AppGlobal.MMKey; leaving the room
 * resets it and stops polling.
 */
using System;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class OldLegion : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance shares it. It starts at "-1", takes the server id on a successful
    /// create or join, and is reset to "0" on leave; isFangZhu int-parses it, so it must always
    /// hold integer text.
    /// </summary>
    public static string currentRoomId="-1";
    /// <summary>
    /// The chat subtree is moved under roomGm while in a room and returned to tempChatParent when
    /// the player leaves.
    /// </summary>
    private Transform charsGm;
    private Transform tempChatParent;

    private PKControl PC;

    public Text roomTitle;
    public GameObject roomGm;
    /// <summary>
    /// Gates the polling loop: tlReLoad_resultHandler schedules the next reLoad only while this is
    /// true.
    /// </summary>
    private bool isRelod;
    public Transform RoomContent;
    public Text leftCountTxt;
    public Text readyText;
    /// <summary>
    /// Host nickname from the latest reply. It is compared with AppGlobal.UM.nickName.text to grant
    /// host-only actions (kick button, isFangZhu).
    /// </summary>
    private string fangZhuNickName;

    public JtMonMap monMap;

    public Button seletRoomTtem;
    public Transform seleltRoomParent;

    /// <summary>
    /// Holds the id asked for by inRooming, so currentRoomId changes only when the join reply
    /// reports state "1".
    /// </summary>
    private string tempFid;

    /// <summary>
    /// "-1" means no creature has been chosen yet.
    /// </summary>
    private string currentUserMid = "-1";
    /// <summary>
    /// 1-based slot number; slot p maps to RoomContent child p-1.
    /// </summary>
    private int currentP;


    public GameObject battleOrTR;
    public GameObject tRBtn;
    
    private CoMonSelectUI comSelectUI;

    /// <summary>
    /// True from a state "3" poll until the battle-finished callback runs; closeMap refuses to
    /// leave while it is set.
    /// </summary>
    private bool isGoToPk;


    /// <summary>
    /// Overlay button whose child at index 1 holds the Text message. It serves both as the
    /// pre-battle countdown and as a blocking notice with a click action.
    /// </summary>
    public GameObject pingBiBtnGm;

    public Text zfText;

    /// <summary>
    /// Disables friend battles while this screen exists; exit turns them back on. The chat object
    /// is found by absolute scene path.
    /// </summary>
    void Awake()
    {
        UserInfoJH.canFirendPk = false;
        charsGm = GameObject.Find("Window/NamalTools/chatBtn/chats").transform;
        tempChatParent = charsGm.transform.parent;
        PC = AppGlobal.UM.PC;
        for (int i = 0; i < RoomContent.childCount; i++)
        {
            Transform model = RoomContent.GetChild(i).Find("model").GetComponent<Image>().transform;
            Sequence action=DOTween.Sequence();
            // Each slot gets its own random phase length, so the slots do not pulse in step. For
            // example, rTime 1.0 squashes Y to 0.98 over 1s, restores it over 1s, and SetLoops(-1)
            // repeats this forever.
            float rTime = UnityEngine.Random.Range(0.8f, 1.2f);
            action.Append(model.DOScale(new Vector3(1, 0.98f, 1), rTime));
            action.Append(model.DOScale(new Vector3(1, 1, 1), rTime));
            action.SetLoops(-1);
        }
    }
    /// <summary>
    /// Runs each time the panel is shown, so the room list is refetched on every open.
    /// </summary>
    void OnEnable()
    {
        selectRoom();
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_huodong, 1f);
    }
    /// <summary>
    /// Posts an empty form. The loading overlay shown here is closed by createJTRoom_resultHandler.
    /// </summary>
    public void createJT()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm postData = new WWWForm();
        http.resultHandler += createJTRoom_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.createJTRoom, postData);
    }
    /// <summary>
    /// Follows the handler pattern used throughout: close the loader, report a network error, log
    /// null JSON, and show the server msg on a non-success state before touching any UI.
    /// </summary>
    private void createJTRoom_resultHandler(WWW www, JsonData jd)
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
        AppGlobal.duiWuType = "魔獸";
        fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
        roomTitle.text = "" + fangZhuNickName;

        // Clamps a negative count to 0, e.g. -2 is shown as 0.
        int leftCount = JHJsonUtils.optionInt(jd, "pkCount");
        if(leftCount<=0)leftCount=0;
        leftCountTxt.text = "剩余獎勵次數:" + leftCount;

        JsonData tempData = jd["monArrs"];
        initMons(tempData);

        // Set before reLoad below, because reLoad posts this id.
        currentRoomId = jd["roomId"].ToString();

        roomGm.SetActive(true);
        charsGm.transform.SetParent(roomGm.transform);

        //如果地圖開著，需要關閉
        if (monMap.gameObject.activeSelf)
        {
            monMap.gameObject.SetActive(false);
        }
        // Setting isRelod before the first reLoad lets that reply schedule the next one, which
        // starts the 4-second loop.
        isRelod = true;
        reLoad();
    }

    /// <summary>
    /// Works in two passes. First every slot is reset to empty (title shown, des and ready hidden,
    /// default icon, name cleared); then only the slots listed in monArrs are filled. A slot
    /// missing from the reply therefore shows as empty, and the default icon is how battle detects
    /// an empty slot.
    /// </summary>
    private void initMons(JsonData monArrs)
    {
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
            // pkPosition is 1-based and must lie between 1 and RoomContent.childCount; e.g.
            // pkPosition 3 fills child index 2.
            int pkPosition = int.Parse(monArrs[i]["pkPosition"].ToString());
            Transform parent = RoomContent.GetChild(pkPosition - 1);

            parent.transform.Find("title").gameObject.SetActive(false);
            parent.transform.Find("des").gameObject.SetActive(true);

            Image img = parent.Find("model").GetComponent<Image>();
            img.overrideSprite = JhUtils.getMonseterModel(monArrs[i]["imageId"].ToString());
            img.SetNativeSize();

            // Any non-zero isReady shows the ready mark, but the label below treats only exactly 1
            // as ready.
            int isReady = int.Parse(monArrs[i]["isReady"].ToString());
            if (isReady != 0)
            {
                parent.Find("ready").gameObject.SetActive(true);
            }

            string tempRId = monArrs[i]["uid"].ToString();
            // readyText changes only for the entry whose uid matches the current user; if no entry
            // matches, it keeps its previous text.
            if (tempRId == AppGlobal.USER_ID)
            {
                if (isReady == 1)
                {
                    readyText.text = "已準備";
                }
                else
                {
                    readyText.text = "請準備";
                }
            }

            // Clearing the material matters because the Images are reused across refreshes and
            // would otherwise keep a previous occupant's colour.
            if(monArrs[i]["isBY"].ToString()=="1"){
                JhDataInfo.setByColor(monArrs[i]["byColor"].ToString(),img);
            }else{
                img.material=null;
            }
            // Renders as "[lv]nickName"; for example, level 12 with nickname "A" gives "[12]A".
            parent.transform.Find("name").GetComponent<Text>().text = "["+monArrs[i]["lv"]+"]"+monArrs[i]["nickName"];
        }
    }
    public void closeRoomClick()
    {
        // closeRoom runs only if the player confirms the dialog.
        AppGlobal.UM.dialogisOK.openDialog("確定退出房間？", "確定", "取消", closeRoom);
    }
    public void closeRoom()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm postData = new WWWForm();
        postData.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        http.resultHandler += exitJTRoom_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.jtExitRoom, postData);
    }
    private void exitJTRoom_resultHandler(WWW www, JsonData jd)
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
        // The server message is shown whatever the state, before the success check.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            // Leaving is the reverse of joining: clear the team type, set the id to "0", hide the
            // room, return the chat to its old parent, stop polling, clear the overlay and refetch
            // the list.
            AppGlobal.duiWuType = string.Empty;
            currentRoomId = "0";
            roomGm.SetActive(false);
            charsGm.transform.SetParent(tempChatParent);
            isRelod = false;
            // Both steps are needed: CancelInvoke drops a scheduled poll, and isRelod false makes
            // a reply already in flight stop rescheduling.
            CancelInvoke("reLoad");
            closeBtn();
            selectRoom();
        }
    }
    /// <summary>
    /// Fetches the open rooms; selectJTRoom_resultHandler rebuilds the list only on state "1".
    /// </summary>
    public void selectRoom()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm postData = new WWWForm();
        
        http.resultHandler += selectJTRoom_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.selectJTRoom, postData);
    }
    private void selectJTRoom_resultHandler(WWW www, JsonData jd)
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
        if (jd["state"].ToString()=="1")
        {
            clearSelectItems();
            JsonData tempData = jd["data"];
            for (int i = 0; i < tempData.Count; i++)
            {
                // color2 is true for odd indices: i=1 and i=3 give true, while i=0 and i=2 give
                // false.
                createSelectRoomItem(tempData[i], i > 0 && (i+1) % 2 == 0 ? true : false);
            }
        }
    }

    private void clearSelectItems()
    {
        // Destroy is deferred to the end of the frame, so the children stay in place and indexing
        // by childCount still visits every one.
        for (int i = 0; i < seleltRoomParent.childCount; i++)
        {
            Destroy(seleltRoomParent.GetChild(i).gameObject);
        }
    }
    private void createSelectRoomItem(JsonData data,bool color2)
    {
        Button item = Instantiate(seletRoomTtem);
        item.transform.SetParent(seleltRoomParent, false);

        item.transform.Find("name").GetComponent<Text>().text = data["tgName"].ToString();
        // Shows occupancy out of 5; for example, ct 3 shows "3/5".
        item.transform.Find("coutn").GetComponent<Text>().text = data["ct"].ToString() + "/5";
        if(color2){
        }
        // Copied into a local so each button's lambda captures its own room id.
        string id = data["roomId"].ToString();
        item.onClick.AddListener(()=>{inRooming(id);});
    }
    public void inRooming(string fid)
    {
        tempFid = fid;
        AppGlobal.UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm postData = new WWWForm();
        http.resultHandler += inJTRoom_resultHandler;
        postData.AddField("roomId",JHCodeUtil.Encrypt(fid,AppGlobal.MMKey));
        http.post(AppGlobal.SERVER_IP + ServerAction.jtinRoom, postData);
    }
    private void inJTRoom_resultHandler(WWW www, JsonData jd)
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
        // State "2" means the join was refused and the reply carries a fresh room list, which
        // replaces the old one. State "1" means joined; any other state only shows the message.
        if (jd["state"].ToString() == "2")
        {
            for (int i = 0; i < seleltRoomParent.childCount; i++)
            {
                Destroy(seleltRoomParent.GetChild(i).gameObject);
            }
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            JsonData tempData = jd["data"];
            for (int i = 0; i < tempData.Count; i++)
            {
                createSelectRoomItem(tempData[i], i > 0 && (i + 1) % 2 == 0 ? true : false);
            }
        }
        else if (jd["state"].ToString() == "1")
        {
            // The pending id is adopted only now that the server has confirmed the join.
            currentRoomId = tempFid;
            AppGlobal.duiWuType = "魔獸";
            fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
            roomTitle.text = "" + fangZhuNickName;
            JsonData tempData = jd["monArrs"];
            initMons(tempData);

            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());

            roomGm.SetActive(true);
            charsGm.transform.SetParent(roomGm.transform);
            // Set before reLoad below so the polling loop starts, as in the create path.
            isRelod = true;

            int leftCount = JHJsonUtils.optionInt(jd, "pkCount");
            if (leftCount <= 0) leftCount = 0;
            leftCountTxt.text = "剩余獎勵次數:" + leftCount;

            //如果地圖開著，需要關閉
            if (monMap.gameObject.activeSelf)
            {
                monMap.gameObject.SetActive(false);
            }
            reLoad();
        }
        else
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        }
    }

    /// <summary>
    /// Called when a slot is clicked. The kick button appears only for the host and only on an
    /// occupied slot, which is detected by the sprite differing from the default icon that initMons
    /// puts on empty slots.
    /// </summary>
    public void battle(int p)
    {
        currentUserMid = "-1";
        currentP = p;
        battleOrTR.SetActive(true);
        tRBtn.SetActive(false);
        Transform parent = RoomContent.GetChild(currentP - 1);
        Image img = parent.Find("model").GetComponent<Image>();
        if (AppGlobal.UM.nickName.text == fangZhuNickName&&img.overrideSprite!= AppGlobal.UM.defaultSkIcon)
        {
            tRBtn.SetActive(true);
        }
    }
    /// <summary>
    /// Loads the selector prefab from Resources; battleEnter is the confirm callback and
    /// closeSelectMons the cancel callback.
    /// </summary>
    public void showChoose()
    {
        currentUserMid = "-1";
        comSelectUI=Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        comSelectUI.transform.SetParent(transform,false);
        comSelectUI.showComSelectUI(battleEnter, closeSelectMons, "選擇生物","-1");
    }
    public void closeSelectMons()
    {
        currentUserMid = "-1";
    }
    /// <summary>
    /// A "-1" id sends no request. Otherwise the slot (currentP), the room and the creature id are
    /// posted, each encrypted.
    /// </summary>
    public void battleEnter(string id)
    {
        currentUserMid = id;
        if (currentUserMid == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("您還未選擇出戰生物！");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm postData = new WWWForm();
        http.resultHandler += battle_resultHandler;
        postData.AddField("p", JHCodeUtil.Encrypt(currentP.ToString(), AppGlobal.MMKey));
        postData.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        postData.AddField("mid", JHCodeUtil.Encrypt(currentUserMid, AppGlobal.MMKey));
        http.post(AppGlobal.SERVER_IP + ServerAction.jtBattle, postData);
    }
    private void battle_resultHandler(WWW www, JsonData jd)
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
        // Expects comSelectUI to have been created by showChoose; noClick is called whatever the
        // state.
        comSelectUI.noClick();
        if (jd["state"].ToString() != "0")
        {
            JsonData tempData = jd["monArrs"];
            initMons(tempData);
        }
    }

    /// <summary>
    /// Posts only the room id; both success states 1 and 2 redraw the slots.
    /// </summary>
    public void ready()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm postData = new WWWForm();
        http.resultHandler += ready_resultHandler;
        postData.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        http.post(AppGlobal.SERVER_IP + ServerAction.jtReady, postData);
    }
    private void ready_resultHandler(WWW www, JsonData jd)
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
            JsonData tempData = jd["monArrs"];
            initMons(tempData);
        }
        else if (jd["state"].ToString() == "2")
        {
            JsonData tempData = jd["monArrs"];
            initMons(tempData);
        }
    }
    /// <summary>
    /// Acts on the slot stored in currentP by battle. Its handler redraws from monArrs whatever the
    /// state.
    /// </summary>
    public void TRen()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm postData = new WWWForm();
        postData.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        postData.AddField("p", JHCodeUtil.Encrypt(currentP.ToString(), AppGlobal.MMKey));
        http.resultHandler += JTRoom_resultHandler;
        http.post(AppGlobal.SERVER_IP + ServerAction.jtTRRoom, postData);
    }
    private void JTRoom_resultHandler(WWW www, JsonData jd)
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
        JsonData tempData = jd["monArrs"];
        initMons(tempData);
    }
    /// <summary>
    /// Shows no loading overlay, so periodic refreshes do not block the screen. It is scheduled and
    /// cancelled by its name string through Invoke and CancelInvoke, so renaming it breaks the
    /// loop.
    /// </summary>
    public  void reLoad()
    {
        HttpUtil http = new HttpUtil();
        WWWForm postData = new WWWForm();
        http.resultHandler += tlReLoad_resultHandler;
        postData.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        http.post(AppGlobal.SERVER_IP + ServerAction.jtReLoad, postData);
    }
    /// <summary>
    /// The overlay is hidden on every poll reply, and the next poll is queued before any error
    /// check. This keeps the loop running every 4s through network errors or null JSON; once
    /// isRelod is false, the reply is dropped.
    /// </summary>
    private void tlReLoad_resultHandler(WWW www, JsonData jd)
    {
        pingBiBtnGm.gameObject.SetActive(false);
        if (isRelod)
        {
            Invoke("reLoad", 4);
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
        // State "0" shows a blocking overlay whose click calls closeRoom; showBtn also stops
        // polling.
        if (jd["state"].ToString() == "0")
        {
            showBtn(jd["msg"].ToString(), closeRoom);
        }
        else if (jd["state"].ToString() == "1")
        {
            fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
            roomTitle.text = "" + fangZhuNickName;

            int leftCount = JHJsonUtils.optionInt(jd, "pkCount");
            if (leftCount <= 0) leftCount = 0;
            leftCountTxt.text = "剩余獎勵次數:" + leftCount;

            JsonData tempData = jd["monArrs"];
            initMons(tempData);

            //更新阵法UI
            refreshZfUI(jd);
            monMap.updateUI(jd);
        }
        else if (jd["state"].ToString() == "2")
        {
            fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
            roomTitle.text = "" + fangZhuNickName;

            int leftCount = JHJsonUtils.optionInt(jd, "pkCount");
            if (leftCount <= 0) leftCount = 0;
            leftCountTxt.text = "剩余獎勵次數:" + leftCount;


            JsonData tempData = jd["monArrs"];
            initMons(tempData);
            refreshZfUI(jd);
            monMap.updateUI(jd);
            int canshu = JHJsonUtils.optionInt(jd, "inMap");
            if (canshu == 1)
            {
                int canshu2 = JHJsonUtils.optionInt(jd, "isReady");
                if (!monMap.gameObject.activeSelf && canshu2 == 1)
                {
                    monMap.gameObject.SetActive(true);
                }
            }
            else
            {
                if (monMap.gameObject.activeSelf)
                {
                    monMap.gameObject.SetActive(false);
                }
            }
        }
        else if (jd["state"].ToString() == "3")
        {
            isGoToPk=true;

            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());

            fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
            roomTitle.text = "" + fangZhuNickName;

            JsonData tempData = jd["monArrs"];
            initMons(tempData);
            refreshZfUI(jd);

            monMap.updateUI(jd);
            string[] names = { jd["result"]["wofang"].ToString(), jd["result"]["difang"].ToString() };
            StartCoroutine(gotoPk(jd, names));
        }
    }
    /// <summary>
    /// On state "1", its handler updates the map and makes it visible.
    /// </summary>
    public void openMap()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm postData = new WWWForm();
        http.resultHandler += openMap_resultHandler;
        postData.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        http.post(AppGlobal.SERVER_IP + ServerAction.jtOpenMap, postData);
    }
    private void openMap_resultHandler(WWW www, JsonData jd)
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
            monMap.updateUI(jd);
            if (!monMap.gameObject.activeSelf)
            {
                monMap.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// The host closes the map directly, while other members must first confirm in a dialog.
    /// </summary>
    public void goToCloseMap()
    {
        if (isFangZhu())
        {
            closeMap();
        }
        else
        {
            AppGlobal.UM.dialogisOK.openDialog("隊伍正在尋找魔獸,你要退出隊伍嗎？", "確定", "取消", closeMap);
        }
    }
    private void closeMap()
    {
        // Leaving is refused once a battle has been announced by a state "3" poll.
        if(isGoToPk){
            AppGlobal.UM.messageRect.showMessage("隊伍馬上開始戰斗,無法退出隊伍!");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil http = new HttpUtil();
        WWWForm postData = new WWWForm();
        http.resultHandler += closeMap_resultHandler;
        postData.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        http.post(AppGlobal.SERVER_IP + ServerAction.jtCloseMap, postData);
    }
    private void closeMap_resultHandler(WWW www, JsonData jd)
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
        // State "1" only hides the map. State "2" means the player left the team, so it repeats
        // the exitJTRoom teardown without refetching the room list.
        if (jd["state"].ToString() == "1")
        {
            if (monMap.gameObject.activeSelf)
            {
                monMap.gameObject.SetActive(false);
            }
        }

        if (jd["state"].ToString() == "2")
        {
            AppGlobal.duiWuType = string.Empty;
            currentRoomId = "0";
            roomGm.SetActive(false);
            charsGm.transform.SetParent(tempChatParent);
            isRelod = false;
            CancelInvoke("reLoad");
            closeBtn();
        }
    }

    /// <summary>
    /// Requires currentRoomId to parse as an integer. "-1" and "0" fail roomId &gt; 0, so the
    /// result is false outside a room even when the nicknames match.
    /// </summary>
    public bool isFangZhu()
    {
        int roomId = int.Parse(currentRoomId);
        if (AppGlobal.UM.nickName.text == fangZhuNickName && roomId > 0)
        {
            return true;
        }
        return false;
    }
    public string getCurrentRoomId(){
        return currentRoomId;
    }
    /// <summary>
    /// Restores the default music, destroys this panel and re-enables friend battles.
    /// </summary>
    public void exit()
    {
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_Default, 0.5f);
        AppGlobal.UM.destroyGm(gameObject);
        UserInfoJH.canFirendPk = true;
    }
    public void showFriends()
    {
        // Looks up "Window" by name and then its child "firents", and shows it.
        GameObject tempGm = GameObject.Find("Window").transform.Find("firents").gameObject;
        tempGm.SetActive(true);
    }

    /// <summary>
    /// Stops polling, shows "即將開始戰斗!" on the overlay for 1 second, then sets PC.currentMaoXianLv to
    /// -2 and calls startPK. The callback clears isGoToPk, queues reLoad at once with
    /// Invoke("reLoad", 0) and sets isRelod back to true. On a win (shengli "1"), it opens the
    /// chest when isJiangLi is 1 and shows a message otherwise.
    /// </summary>
    IEnumerator gotoPk(JsonData jd, string[] names)
    {
        CancelInvoke("reLoad");
        isRelod=false;
        pingBiBtnGm.SetActive(true);
        pingBiBtnGm.transform.GetChild(1).GetComponent<Text>().text = "即將開始戰斗!";
        yield return new WaitForSeconds(1);
        pingBiBtnGm.SetActive(false);
        PC.currentMaoXianLv=-2;
        
        // Read before startPK and captured by the callback.
        string sl=jd["result"]["shengli"].ToString();

        PC.startPK(jd["result"],names,()=>{
            isGoToPk=false;
            int leftCount = JHJsonUtils.optionInt(jd, "pkCount");
            if (leftCount <= 0) leftCountTxt.text = "剩余獎勵次數:" + 0;
            Invoke("reLoad", 0);
            isRelod=true;
            if(sl=="1"){
                if(JHJsonUtils.optionInt(jd["result"][AppGlobal.USER_ID],"isJiangLi")==1){
                    //可以显示宝箱
                        AppGlobal.UM.baoXiang.showBaoXiang();
               }else{
                   //显示今天挑战次数已经用完
                   AppGlobal.UM.messageRect.showMessage("今天沒有挑戰次數,無法再獲得獎勵!人品+1");
               }
            }
        },-1,0,AppGlobal.UM.audioManager.bg_huodong);
        // This block runs as soon as startPK returns, not in the callback. It fills the PC.JL
        // reward panel from this user's result entry on a win and hides it otherwise.
        if (jd["result"]["shengli"].ToString() == "1")
        {
            AppGlobal.UM.PC.JL.gameObject.SetActive(true);
            AppGlobal.UM.PC.JL.expTxt.text = "魔票+" + jd["result"][AppGlobal.USER_ID]["jifen"].ToString();
            AppGlobal.UM.PC.JL.jinbiTxt.text = "金幣+" + jd["result"][AppGlobal.USER_ID]["jinbi"].ToString();
            // The gold total is replaced only when usJinBi is present and non-null.
            if (jd["result"][AppGlobal.USER_ID]["usJinBi"] != null)
            {
                AppGlobal.UM.jinBi.text = jd["result"][AppGlobal.USER_ID]["usJinBi"].ToString();
            }
        }
        else
        {
            AppGlobal.UM.PC.JL.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Shows the overlay with a message and removes any click action. It does not stop polling, and
    /// the next poll reply hides it again.
    /// </summary>
    public void zheZhao(string msg = "")
    {
        pingBiBtnGm.transform.GetChild(1).GetComponent<Text>().text = msg;
        pingBiBtnGm.gameObject.SetActive(true);
        Button tempBtn = pingBiBtnGm.GetComponent<Button>();
        tempBtn.onClick.RemoveAllListeners();
    }
    /// <summary>
    /// Shows a message with a click action and stops polling, so the overlay stays up until the
    /// player acts.
    /// </summary>
    void showBtn(string msg, UnityAction ev)
    {
        pingBiBtnGm.gameObject.SetActive(true);
        pingBiBtnGm.transform.GetChild(1).GetComponent<Text>().text = msg;
        Button tempBtn = pingBiBtnGm.GetComponent<Button>();
        tempBtn.onClick.RemoveAllListeners();
        tempBtn.onClick.AddListener(ev);
        CancelInvoke("reLoad");
        isRelod = false;
    }
    /// <summary>
    /// Hides the overlay and clears its text and listeners so no stale action fires later.
    /// </summary>
    void closeBtn()
    {
        pingBiBtnGm.gameObject.SetActive(false);
        pingBiBtnGm.transform.GetChild(1).GetComponent<Text>().text = string.Empty;
        Button tempBtn = pingBiBtnGm.GetComponent<Button>();
        tempBtn.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Opens the formation picker for this room; refreshZfUI is passed as the callback, so a choice
    /// redraws the slot labels.
    /// </summary>
    public void openComZfUI(){
        ComZfChoose dialog=Instantiate(Resources.Load<ComZfChoose>("dialog/zhenfaChoose"));
        dialog.transform.SetParent(transform,false);
        dialog.openZfComUI("ms",currentRoomId,refreshZfUI);
    }

    /// <summary>
    /// Only the first zfInfo entry is used; an empty array leaves the default name and marks every
    /// slot "(無加成)". For slot i, key "p"+(i+1) holds "-1" for no bonus or "key|fraction". The key
    /// is looked up in UserInfoJH.allSkillCanshu and the fraction is multiplied by 100 and
    /// truncated; for example, "k|0.155" gives 15.5, then 15, shown as "+15%".
    /// </summary>
    private void refreshZfUI(JsonData jd){
        JsonData zhenfaArr = jd["zfInfo"];

        zfText.text="普通陣";
        if(zhenfaArr.Count>0){
            zfText.text=JHJsonUtils.optionString(zhenfaArr[0],"zName");
        }
        
        for(int i=0;i<RoomContent.childCount;i++){
            
            if (zhenfaArr.Count > 0)
            {
                string tempIndex = JHJsonUtils.optionString(zhenfaArr[0], "p" + (i + 1));
                if (tempIndex.Equals("-1"))
                {
                    RoomContent.GetChild(i).Find("title").GetComponent<Text>().text = "<size=40>"+(i+1)+"</size>" + "\n" + "<color=#7EFDE2FF><size=25>(無加成)</size></color>";
                    RoomContent.GetChild(i).Find("des").GetComponent<Text>().text = "<size=30>(無加成)</size>";
                 }
                else
                {
                    string canshu = tempIndex.Split('|')[0];
                    // Parsing with the invariant culture reads the decimal point the same on every
                    // device locale.
                    int canshu2 = (int)(float.Parse(tempIndex.Split('|')[1], System.Globalization.CultureInfo.InvariantCulture) * 100);
                    string canshu3 = "+" + canshu2;
                    if (canshu2 < 0)
                    {
                        canshu3 = "+" + Mathf.Abs(canshu2);
                    }

                    RoomContent.GetChild(i).Find("title").GetComponent<Text>().text =
                      "<size=40>" + (i + 1) + "</size>" + "\n" + "<color=#7EFDE2FF><size=25>(" + UserInfoJH.allSkillCanshu[canshu] + canshu3 + "%" + ")</size></color>";
                    RoomContent.GetChild(i).Find("des").GetComponent<Text>().text =
                      "<size=30>(" + UserInfoJH.allSkillCanshu[canshu] + canshu3 + "%"+")</size>";
                   
                }
            }
            else
            {
                RoomContent.GetChild(i).Find("title").GetComponent<Text>().text =
                    "<size=40>"+(i+1)+"</size>" + "\n" + "<color=#7EFDE2FF><size=25>(無加成)</size></color>";
                RoomContent.GetChild(i).Find("des").GetComponent<Text>().text =
                    "<size=30>(無加成)</size>";
            }
        }
    }
}
