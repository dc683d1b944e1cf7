/*
 * Runs one exploration map session: it builds each floor from the player's local save or from
 * bundled level data, and keeps per-floor chest and monster data sent by the server. It also
 * tracks task and altar progress and chest pickups, and writes everything back to one JSON file
 * per map. goMap must run before Start, because Start's GenerateMap reads SeverData; it then
 * parses the server chests and monsters, restores the save through loadLastArchive and starts the
 * LodeMap coroutine for the current floor. Layer numbers, the map level, the total floor count and
 * task progress are held as JHCodeUtil-encrypted strings and only decrypted at the point of use.
 * Clearing the level posts the picked chest ids to the server, and exiting restores the chat UI
 * and returns to expUI.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using System;

/// <summary>
/// 冒險
/// </summary>
public class Explore : MonoBehaviour {
    /// <summary>
    /// Key passed to JHCodeUtil for every encrypted field here and, when isEncode is set, for the
    /// save file text as well.
    /// </summary>
    private const string SaveKey = "<SAVE_ENCRYPTION_KEY>";

    [HideInInspector]
    public ExploreChooseUI expUI;
    private Image shady;
    [HideInInspector]
    public Image blackMask;
    [HideInInspector]
    public playerMzgInfo playerInfo;
    private UIMZGPropCtrl propCtrl;
    public UIMZGPropCtrl PropCtrl { get { return propCtrl; } }
    private static Explore instance;
    public static Explore Instance { get { return instance; } }

    /// <summary>
    /// Three chat and friends RectTransforms are appended in Awake, and LodeMap hands this list to
    /// each new map's EXTouchLayer.
    /// </summary>
    public List<RectTransform> rect;
    private Transform UILayer;
    private MapInfo _mapInfo;

    public MapInfo mapInfo {
        get { return _mapInfo; }
    }
    private ExMsgRect _emr;

    public ExMsgRect EMR {
        get {
            return _emr;
        }
    }
    /// <summary>
    /// Chooses whether the save file is encrypted. Reading and writing both check it, so a file
    /// written with one setting can't be read with the other. A decrypt that throws makes
    /// getMapData return null, which is then handled as if no save existed.
    /// </summary>
    public bool isEncode;

    private SettleMent Settlement;

    private Transform mapNameT;

    [HideInInspector]
    public Transform tipsPlace;

    /// <summary>
    /// 總層數(加密)
    /// </summary>
    public string _sumCeng;

    /// <summary>
    /// Reads and writes go through the cipher, so callers always see plain text while _sumCeng
    /// stays encrypted. Awake encrypts the inspector value once so that this getter can decrypt it.
    /// </summary>
    public string sumCeng {
        get { return JHCodeUtil.Decrypt(_sumCeng, SaveKey); }
        set { _sumCeng = JHCodeUtil.Encrypt(value, SaveKey); }
    }

    //寶箱數量顯示
    private Text boxTips;

    /// <summary>
    /// boxCounts is the total number of chest entries from the server. currentNum counts entries
    /// that arrived with a non-zero uid. Together they seed the "collected/total" text in boxTips.
    /// </summary>
    private int boxCounts;
    private int currentNum;

    #region 音效
    public AudioClip attackAudio;
    public AudioClip hitAudio;
    public AudioClip hpAudio;
    public AudioClip mpAudio;
    public AudioClip lockBoxAudio;
    public AudioClip sendAudio;
    public AudioClip dibanAudio;
    public AudioClip getPropAudio;
    public AudioClip cantMoveAudio;
    public AudioClip moveAudio;
    public AudioClip knockAudio;
    public AudioClip HouAudio;
    public AudioClip cansBrokenAudio;
    public AudioClip beginPkAudio;
    public AudioClip foundHideAudio;
    public AudioClip sendOffAudiio;
    public AudioClip stoneBroken;
    public AudioClip stoneMoveBroken;
    public AudioClip finishAudio;
    public AudioClip clickAudio;
    public AudioClip brokenWoodAudio;
    public AudioClip huoAudio;
    public AudioClip jitanAudio;
    #endregion


    /// <summary>
    /// 冒險版本號 讀檔時判定當前版本和存檔版本一樣不 一樣刪除存殿!!!
    /// 1.0 最初版
    /// </summary>
    public int versionNum = 1;

    /// <summary>
    /// 已開啟過的寶箱鍵值
    /// </summary>
    private List<string> openBoxsIndexs = new List<string>();

    /// <summary>
    /// 已拾取的寶箱鍵值
    /// </summary>
    public Dictionary<int, List<string>> pickBoxIndexs = new Dictionary<int, List<string>>();

    /// <summary>
    /// 服務器發來的寶箱信息
    /// </summary>
    public Dictionary<int, Dictionary<int, LockBoxInfo>> serverBoxInfos = new Dictionary<int, Dictionary<int, LockBoxInfo>>();

    /// <summary>
    /// Filled from the bundled prop list in Awake and keyed by prop id. When ids repeat, the first
    /// entry wins.
    /// </summary>
    public Dictionary<string, PropInfo> localPropsDic = new Dictionary<string, PropInfo>();
    /// <summary>
    /// 當前存檔任務
    /// </summary>
    public Dictionary<string, string> currentTask = new Dictionary<string, string>();
    /// <summary>
    /// 當前存檔祭壇任務
    /// </summary>
    public Dictionary<string, string> currentAltarTask = new Dictionary<string, string>();

    /// <summary>
    /// 當前地圖名
    /// </summary>
    public string currentMapName = "諾森德";
    /// <summary>
    /// 進入冒險模式的地圖Level
    /// </summary>
    [HideInInspector]
    public string _mapName = "1";

    /// <summary>
    /// Same encrypted pattern as sumCeng. The decrypted value is the map level, and it also names
    /// the save folder "map&lt;level&gt;".
    /// </summary>
    public string getMapName {
        get { return JHCodeUtil.Decrypt(_mapName, SaveKey); }
        set { _mapName = JHCodeUtil.Encrypt(value, SaveKey); }
    }

    /// <summary>
    /// 服務器發來的怪物信息列表
    /// </summary>
    public Dictionary<int, Dictionary<int, MonInfo>> serverMonInfos = new Dictionary<int, Dictionary<int, MonInfo>>();
    /// <summary>
    /// 當前層
    /// </summary>
    public int currentLayer = 1;

    /// <summary>
    /// Resolves all child UI references by path, starts the looping shade tween and loads the prop
    /// table. It encrypts the default _mapName and _sumCeng so that the getters decrypt them
    /// correctly. It also grabs external chat and friends transforms from the "Window" object.
    /// </summary>
    private void Awake() {
        instance = this;
        shady = transform.Find("shady").GetComponent<Image>();
        shady.color = new Color(0f, 0f, 0f, 210f / 255f);
        ChangeShady();
        playerInfo = transform.Find("UILayer/playerInfo").GetComponent<playerMzgInfo>();
        propCtrl = transform.Find("UILayer/UIPropCtrl").GetComponent<UIMZGPropCtrl>();
        _emr = transform.Find("UILayer/message").GetComponent<ExMsgRect>();
        UILayer = transform.Find("UILayer");
        Settlement = transform.Find("UILayer/Settlement").GetComponent<SettleMent>();
        mapNameT = transform.Find("UILayer/mapName");
        blackMask = transform.Find("UILayer/BlackMask").GetComponent<Image>();
        blackMask.gameObject.SetActive(true);

        digBox = transform.Find("UILayer/dialogBox").GetComponent<DialogMZGBox>();
        tipsPlace = UILayer.Find("TipsPlace");
        loadLocalPropJson();
        // The field initialisers hold plain text; after this point every read must go through
        // getMapName and sumCeng.
        _mapName = JHCodeUtil.Encrypt(_mapName, SaveKey);
        _sumCeng = JHCodeUtil.Encrypt(_sumCeng, SaveKey);
        boxTips = transform.Find("UILayer/boxAmount").GetComponent<Text>();
        // charsGm is later moved under propCtrl in GenerateMap and put back under tempChatParent
        // when the session ends.
        charsGm = GameObject.Find("Window").transform.Find("NamalTools/chatBtn/chats").transform;
        rect.Add((RectTransform)charsGm);
        rect.Add((RectTransform)GameObject.Find("Window").transform.Find("Chat/Winodow"));
        rect.Add((RectTransform)GameObject.Find("Window").transform.Find("firents/bgMask"));
    }

    public Transform getUILayer() {
        return UILayer;
    }
    /// <summary>
    /// Loads the encrypted TextAsset at Resources "propInfoDic/propList", decrypts it with SaveKey
    /// and parses a JSON array. Each element becomes a PropInfo built from its string fields.
    /// </summary>
    private void loadLocalPropJson() {
        var text = Resources.Load<TextAsset>("propInfoDic/propList");
        string str = JHCodeUtil.Decrypt(text.text, SaveKey);
        var jd = JHJsonUtils.getJson(str);
        for (int i = 0; i < jd.Count; i++) {
            var jdItem = jd[i];
            string id = JHJsonUtils.optionString(jdItem, "id");
            string name = JHJsonUtils.optionString(jdItem, "name");
            string type = JHJsonUtils.optionString(jdItem, "type");
            string des = JHJsonUtils.optionString(jdItem, "des");
            string eff = JHJsonUtils.optionString(jdItem, "eff");
            string exception = JHJsonUtils.optionString(jdItem, "exception");
            string hp = JHJsonUtils.optionString(jdItem, "hp");
            string mp = JHJsonUtils.optionString(jdItem, "mp");
            string atk = JHJsonUtils.optionString(jdItem, "atk");
            string defend = JHJsonUtils.optionString(jdItem, "defend");
            PropInfo pi = new PropInfo(id, name, type, des, eff, exception, hp, mp, atk, defend);
            // Duplicate ids are ignored rather than throwing.
            if (!localPropsDic.ContainsKey(id)) {
                localPropsDic.Add(id, pi);
            }
        }
    }

    /// <summary>
    /// Returns null for unknown ids, so callers must check the result.
    /// </summary>
    public PropInfo getPropInfo(string id) {
        if (localPropsDic.ContainsKey(id)) {
            return localPropsDic[id];
        }
        return null;
    }

    /// <summary>
    /// Records a picked chest for a floor, but only if the server listed that chest index on that
    /// floor. A saved pick whose chest is missing from serverBoxInfos is therefore dropped on
    /// reload. When the index is known, the counter in boxTips is advanced by one.
    /// </summary>
    public void addBoxIndex(int layerIndex, string boxIndex) {
        if (!serverBoxInfos.ContainsKey(layerIndex)) {
            return;
        }
        Dictionary<int, LockBoxInfo> boxDic = serverBoxInfos[layerIndex];
        if (!boxDic.ContainsKey(playerMzgInfo.getValueByStr(boxIndex))) {
            return;
        }

        // Each floor keeps a list of string indexes, created on first use.
        if (pickBoxIndexs.ContainsKey(layerIndex)) {
            if (!pickBoxIndexs[layerIndex].Contains(boxIndex)) {
                pickBoxIndexs[layerIndex].Add(boxIndex);
            }
        } else {
            List<string> listIndex = new List<string>();
            listIndex.Add(boxIndex);
            pickBoxIndexs.Add(layerIndex, listIndex);
        }
        RefreshBoxTips();
    }
    /// <summary>
    ///  拾取已打開的寶箱
    /// </summary>
    public void pickBox(int index) {
        // Uses the current floor, so this only works while that floor is loaded.
        addBoxIndex(currentLayer, index.ToString());
    }
    /// <summary>
    /// Compares the index as a string against the current floor's pick list. It returns false when
    /// the floor has no list yet.
    /// </summary>
    public bool havePickBox(int index) {
        if (pickBoxIndexs.ContainsKey(currentLayer) && pickBoxIndexs[currentLayer].Contains(index.ToString())) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 刷新箱信息
    /// </summary>
    public bool updateBox(int index, UiImageCrl box) {
        // The cast throws unless the caller passes a LockBoxEvent.
        LockBoxEvent lockBox = (LockBoxEvent)box;
        // For a box flagged isCans, true is returned without applying any server data.
        if (lockBox.isCans) {
            return true;
        }
        // When server data exists for this index, its wpid and key count are copied onto the box
        // and true is returned. Otherwise the result is false and the box is left unchanged.
        if (serverBoxInfos.ContainsKey(currentLayer)) {
            var boxDic = serverBoxInfos[currentLayer];
            if (boxDic.ContainsKey(index)) {
                Debug.Log("將要修改的index=" + index);
                LockBoxInfo boxInfo = boxDic[index];
                lockBox.setWpid(boxInfo.wpid);
                lockBox.setKeyCount(boxInfo.keyCount);
                return true;
            } else {
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// 刷新怪物信息
    /// </summary>
    public void upateMon(int index, UiImageCrl mon) {
        // Overrides the monster's id, name and type with server data when this floor and index
        // exist. Otherwise the MonEvent keeps its map-defined values.
        if (serverMonInfos.ContainsKey(currentLayer)) {
            var monDic = serverMonInfos[currentLayer];
            if (monDic.ContainsKey(index)) {
                Debug.Log("將要修改的Monindex=" + index);
                MonEvent monEvent = (MonEvent)mon;
                MonInfo monInfo = monDic[index];
                monEvent.monId = monInfo.imageid;
                monEvent.monName = monInfo.mName;
                monEvent.monType = "1";
            }
        }
    }

    /// <summary>
    /// Returns the server record id for the monster at this index on the current floor, or "-1"
    /// when there is none.
    /// </summary>
    public string getCurrentMonid(int index) {
        string monId = "-1";
        if (serverMonInfos.ContainsKey(currentLayer)) {
            var monDic = serverMonInfos[currentLayer];
            if (monDic.ContainsKey(index)) {
                MonInfo monInfo = monDic[index];
                monId = monInfo.id;
            }
        }
        return monId;
    }

    /// <summary>
    /// The dialog canvas is pushed behind the exploration UI here; OutExplore and
    /// OutExploreToMaoXian set it back to -5.
    /// </summary>
    void Start() {
        GameObject.Find("Window/dialog").GetComponent<Canvas>().sortingOrder = -1500;
        GenerateMap();
    }

    private LitJson.JsonData severData;

    /// <summary>
    /// 當前地圖的本地原始數據
    /// </summary>
    public LitJson.JsonData localOriginalMapData;

    public LitJson.JsonData mapBoxDatas { get; set; }

    /// <summary>
    /// 存放服務器發來的地圖文件對象,單個保存的是單層的地圖JSON數據
    /// </summary>

    public LitJson.JsonData SeverData { get; set; }

    /// <summary>
    /// Prepares the session before Start. It loads the bundled level data, stores the encrypted
    /// level and total floor count, sets the player's monster id and keeps the server JSON for
    /// GenerateMap. If the level file is not found, it returns early and nothing is set.
    /// </summary>
    public void goMap(JsonData jd, string mapLevel, string uMonid) {
        localOriginalMapData = MapInfo.getOriginalJsonDataByLevel(playerMzgInfo.getValueByStr(mapLevel));
        if (localOriginalMapData == null) {
            Debug.Log("找不到第" + mapLevel + "關文件!");
            return;
        }
        this.getMapName = mapLevel;
        currentMapName = JHJsonUtils.optionString(localOriginalMapData, "mapName");
        Debug.Log("地圖名" + currentMapName);
        sumCeng = JHJsonUtils.optionString(localOriginalMapData, "SumLevel");
        Debug.Log("總層數" + sumCeng);
        playerInfo.setMonId(uMonid);
        SeverData = jd;

    }

    /// <summary>
    /// Detaches from its parent so the exploration object stands alone. It must parse server chests
    /// before loadLastArchive, because restoring saved picks through addBoxIndex depends on
    /// serverBoxInfos.
    /// </summary>
    private void GenerateMap() {
        this.transform.SetParent(null);
        loadServerBoxlBox(SeverData);
        loadServerMonlBox(SeverData);
        loadLastArchive();
        tempChatParent = charsGm.parent;
        charsGm.SetParent(propCtrl.transform);
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_smallgame);
    }
    /// <summary>
    /// 加載服務器發來的地圖json存檔
    /// </summary>
    public void loadLastArchive() {
        // Resets the floor and task state, then restores it from the save when present. For
        // example, a save with currentLayer 3 makes InitMap load floor 3; with no save the floor
        // stays 1.
        currentLayer = 1;
        currentTask.Clear();
        currentAltarTask.Clear();
        //加載玩家的本地存檔
        JsonData jdPlayer = getPlayerData();
        // A save whose uid or server id doesn't match the logged-in account is wiped and this
        // method re-runs. Because deleMapJson removes that map's files, the second pass finds no
        // save and starts fresh.
        if (jdPlayer != null) {
            string uid = JHJsonUtils.optionString(jdPlayer, "uid");
            string sw = JHJsonUtils.optionString(jdPlayer, "serveid");
            if (!isLegal(uid, sw)) {
                AppGlobal.UM.messageRect.showMessage("存檔異常,自動清空存檔,重新開始探索!");
                deleMapJson(this.getMapName);
                loadLastArchive();
                return;
            }
            currentLayer = JHJsonUtils.optionInt(jdPlayer, "currentLayer");

            JsonData jd1 = JHJsonUtils.optionJson(jdPlayer, "tasks");
            for (int i = 0; i < jd1.Count; i++) {
                var tjd = jd1[i];
                string taskid = JHJsonUtils.optionString(tjd, "taskid");
                string count = JHJsonUtils.optionString(tjd, "count");
                // Progress values stay in the encrypted form written by saveMap, which matches
                // what addTaskCount and getCurrentTaskCount expect. A repeated taskid in the file
                // would make Add throw.
                currentTask.Add(taskid, count);
            }

            JsonData jd2 = JHJsonUtils.optionJson(jdPlayer, "altarTasks");
            for (int i = 0; i < jd2.Count; i++) {
                var tjd = jd2[i];
                string altarid = JHJsonUtils.optionString(tjd, "altarid");
                string count = JHJsonUtils.optionString(tjd, "count");
                currentAltarTask.Add(altarid, count);
            }

            jdPlayer.Clear();
            jdPlayer = null;
        }
        // Resets the counter to the server-derived baseline before saved picks are replayed. For
        // example, with 5 server chests of which 2 have a uid, it starts at "2/5", and one saved
        // pick raises it to "3/5".
        boxTips.text = currentNum + "/" + boxCounts;
        pickBoxIndexs.Clear();
        JsonData jdLocalBox = getLocalBoxsData();
        if (jdLocalBox != null) {
            // Each "box" element holds a layerIndex and a boxData array of {index} objects, the
            // same shape saveMap writes.
            JsonData jdBox = jdLocalBox["box"];
            string uid = JHJsonUtils.optionString(jdLocalBox, "uid");
            string sw = JHJsonUtils.optionString(jdLocalBox, "serveid");
            if (!isLegal(uid, sw)) {
                AppGlobal.UM.messageRect.showMessage("存檔異常,自動清空存檔,重新開始探索!");
                deleMapJson(this.getMapName);
                loadLastArchive();
                return;
            }
            for (int i = 0; i < jdBox.Count; i++) {
                JsonData jd = jdBox[i];
                int layIndex = JHJsonUtils.optionInt(jd, "layerIndex");
                JsonData jd1 = jd["boxData"];
                for (int j = 0; j < jd1.Count; j++) {
                    JsonData jdy = jd1[j];
                    string boxIndex = JHJsonUtils.optionString(jdy, "index");
                    addBoxIndex(layIndex, boxIndex);
                    Debug.Log("layerindex=" + layIndex + "index=" + boxIndex);
                }
            }
            jdBox.Clear();
            jdBox = null;
        }

        Settlement.gameObject.SetActive(false);
        blackMask.color = Color.black;
        // Starts LodeMap for the restored floor; blackMask stays black until the floor has
        // finished loading.
        InitMap(currentLayer.ToString());
    }

    /// <summary>
    /// Test accounts (empty or "0" user id) never pass. The uid and server id must both equal the
    /// current login.
    /// </summary>
    private bool isLegal(string uid, string sid) {
        if (String.IsNullOrEmpty(AppGlobal.USER_ID) || AppGlobal.USER_ID == "0") {
            return false;
        }
        if (uid == AppGlobal.USER_ID && sid == AppGlobal.serverId) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 服务器数据解析
    /// </summary>
    private void loadServerBoxlBox(JsonData jd) {
        // A missing "boxInfos" section sets the counter to "0/0" and leaves both dictionaries
        // empty.
        JsonData jdBoxInfos = JHJsonUtils.optionJson(jd, "boxInfos");
        if (jdBoxInfos == null) {
            boxTips.text = "0/0";
            return;
        }
        // Every entry counts toward the total. Only entries with uid 0 are stored as pickable, and
        // the rest raise currentNum.
        boxCounts = jdBoxInfos.Count;
        for (int i = 0; i < jdBoxInfos.Count; i++) {
            JsonData item = jdBoxInfos[i];
            string id = JHJsonUtils.optionString(item, "id");
            int layerIndex = JHJsonUtils.optionInt(item, "layerIndex");
            int index = JHJsonUtils.optionInt(item, "index");
            string wpid = JHJsonUtils.optionString(item, "wpid");
            string keyCount = JHJsonUtils.optionString(item, "keyCount");
            int uid = JHJsonUtils.optionInt(item, "uid");
            if (uid == 0) {
                LockBoxInfo boxInfo = new LockBoxInfo(id, layerIndex, index, wpid, keyCount);
                if (serverBoxInfos.ContainsKey(layerIndex)) {
                    Dictionary<int, LockBoxInfo> boxDic = serverBoxInfos[layerIndex];
                    // The first entry for a floor and index pair is kept; later ones are skipped.
                    if (!boxDic.ContainsKey(index)) {
                        boxDic.Add(index, boxInfo);
                    }
                } else {
                    Dictionary<int, LockBoxInfo> boxDic = new Dictionary<int, LockBoxInfo>();
                    boxDic.Add(index, boxInfo);
                    serverBoxInfos.Add(layerIndex, boxDic);
                }
            } else {
                currentNum++;
            }
        }
    }


    /// <summary>
    /// 刷新寶箱進度
    /// </summary>
    private void RefreshBoxTips() {
        // Works from the text itself: the part before "/" is parsed, incremented and rewritten
        // with boxCounts. For example, "3/5" becomes "4/5".
        string[] strs = boxTips.text.Split(new char[] { '/' });
        int count = playerMzgInfo.getValueByStr(strs[0]);
        count++;
        boxTips.text = count + "/" + boxCounts;
    }

    /// <summary>
    /// Same floor-then-index layout as the chest parsing. Duplicate indexes keep the first entry,
    /// and a missing "monInfos" section leaves serverMonInfos empty.
    /// </summary>
    private void loadServerMonlBox(JsonData jd) {
        JsonData jdBoxInfos = JHJsonUtils.optionJson(jd, "monInfos");
        if (jdBoxInfos == null) {
            return;
        }
        for (int i = 0; i < jdBoxInfos.Count; i++) {
            JsonData item = jdBoxInfos[i];
            string id = JHJsonUtils.optionString(item, "id");
            int layerIndex = JHJsonUtils.optionInt(item, "layerIndex");
            int index = JHJsonUtils.optionInt(item, "index");
            string mid = JHJsonUtils.optionString(item, "mid");
            string name = JHJsonUtils.optionString(item, "name");
            MonInfo monInfo = new MonInfo(id, layerIndex, index, mid, name);
            if (serverMonInfos.ContainsKey(layerIndex)) {
                Dictionary<int, MonInfo> monDic = serverMonInfos[layerIndex];
                if (!monDic.ContainsKey(index)) {
                    monDic.Add(index, monInfo);
                }
            } else {
                Dictionary<int, MonInfo> monDic = new Dictionary<int, MonInfo>();
                monDic.Add(index, monInfo);
                serverMonInfos.Add(layerIndex, monDic);
            }
        }
    }

    /// <summary>
    /// 刷新玩家坐标
    /// </summary>
    /// <param name="v2"></param>
    public void showPlayerPos(Vector2 v2) {
        // Shows the column first, then the row flipped from the bottom. With map_Row 10, v2 (0,4)
        // is shown as "4,9".
        playerInfo.playerPos.text = "位置: " + v2.y + "," + (mapInfo.map_Row - v2.x - 1);
    }
    /// <summary>
    /// 遮罩层透明度变化
    /// </summary>
    private void ChangeShady() {
        // Fades to a random alpha between 0.8 and 0.95 over 0.4 to 0.7 seconds. It then calls
        // itself from OnComplete, so the flicker repeats until the tween is killed.
        float f = UnityEngine.Random.Range(0.8f, 0.95f);
        shady.DOFade(f, UnityEngine.Random.Range(0.4f, 0.7f)).SetEase(Ease.OutSine)
            .OnComplete(() => {
                ChangeShady();
            });
    }

    /// <summary>
    /// Stops the flicker, flashes dark red for 0.1 s, returns to opaque black, and after 0.2 s
    /// restarts ChangeShady by name through Invoke.
    /// </summary>
    public void RedShady() {
        shady.DOKill();
        shady.DOColor(new Color(80f / 255f, 0f, 0f, 255f / 255f), 0.1f).OnComplete(() => {
            shady.DOColor(new Color(0f, 0f, 0f, 255f / 255f), 0.1f);
        });
        this.Invoke("ChangeShady", 0.2f);
    }

    /// <summary>
    /// The string is converted with playerMzgInfo.getValueByStr before it becomes currentLayer,
    /// which LodeMap then uses for the save key and the level data key.
    /// </summary>
    public void InitMap(string num) {
        currentLayer = playerMzgInfo.getValueByStr(num);
        StartCoroutine(LodeMap());
    }

    /// <summary>
    /// Random.Range with ints excludes its upper bound, hence SumLevel + 1. With SumLevel 3 and
    /// currentLayer 2, it redraws until it gets 1 or 3. A one-floor map accepts the same floor.
    /// </summary>
    public void initRandomMap() {
        int SumLevel = playerMzgInfo.getValueByStr(sumCeng);
        int i;
        do {
            i = UnityEngine.Random.Range(1, SumLevel + 1);
        }
        while (currentLayer == i && SumLevel > 1);
        InitMap(i.ToString());
    }

    /// <summary>
    /// Rebuilds the map object for currentLayer from the save when both this floor's data and
    /// player data exist. Otherwise it uses the bundled "mapData&lt;layer&gt;". It then restores
    /// stats and items, keeps touch blocked for 0.5 s and fades the black mask out.
    /// </summary>
    private IEnumerator LodeMap() {
        // The old map is destroyed and one frame is yielded so Destroy takes effect before the
        // replacement is created.
        if (_mapInfo != null) {
            Destroy(_mapInfo.gameObject);
            _mapInfo = null;

            Resources.UnloadUnusedAssets();
            GC.Collect();
            yield return null;
        }

        AppGlobal.UM.loding.showLoding();
        var mapData = getCurrentSavedMapData();
        var playerData = getPlayerData();
        if (mapData != null && playerData != null) {
            int versionnum = JHJsonUtils.optionInt(mapData, "versionNum");
            Debug.Log("地圖banb" + versionnum);
            // A save written with a smaller versionNum is wiped. loadLastArchive then starts a
            // fresh LodeMap, so this run stops here.
            if (versionnum < versionNum) {
                AppGlobal.UM.messageRect.showMessage("地圖版本更新 , 自動清空存檔 , 重新開始探索");
                Explore.deleMapJson(this.getMapName);
                loadLastArchive();
                AppGlobal.UM.loding.closeLoding();
                yield break;
            }
            string uid = JHJsonUtils.optionString(mapData, "uid");
            string sw = JHJsonUtils.optionString(mapData, "serveid");

            if (!isLegal(uid, sw)) {
                AppGlobal.UM.messageRect.showMessage("存檔異常,自動清空存檔,重新開始探索!");
                deleMapJson(this.getMapName);
                loadLastArchive();
                AppGlobal.UM.loding.closeLoding();
                yield break;
            }

            Debug.Log("讀取地圖");
            _mapInfo = Instantiate(Resources.Load<MapInfo>("map/map"));
            _mapInfo.name = "map" + this.getMapName + "_" + currentLayer;
            _mapInfo.setLevelAndLayer(playerMzgInfo.getValueByStr(getMapName), currentLayer);
            Maps.instance.InitPraseData();

            // playerIndex gives the saved player cell. The fresh-map branch passes -1 to
            // LoadePlayer instead.
            int playerIndex = JHJsonUtils.optionInt(mapData, "playerIndex");
            int maprow = JHJsonUtils.optionInt(mapData, "maprow");
            int mapcol = JHJsonUtils.optionInt(mapData, "mapcol");
            int isUpTODown = JHJsonUtils.optionInt(mapData, "isUpTODown");
            _mapInfo.setRowAndCol(maprow, mapcol, mapData["borns"], isUpTODown);
            _mapInfo.createMap();
            _mapInfo.makeNewMap(mapData["map"]);
            _mapInfo.LoadePlayer(playerIndex);
        } else {
            Debug.Log("創建地圖");
            _mapInfo = Instantiate(Resources.Load<MapInfo>("map/map"));
            _mapInfo.name = "map" + this.getMapName + "_" + currentLayer;
            _mapInfo.setLevelAndLayer(playerMzgInfo.getValueByStr(getMapName), currentLayer);
            Maps.instance.InitPraseData();
            JsonData mapJd = JHJsonUtils.optionJson(localOriginalMapData, "mapData" + currentLayer);
            int maprow = JHJsonUtils.optionInt(mapJd, "maprow");
            int mapcol = JHJsonUtils.optionInt(mapJd, "mapcol");
            int isUpTODown = JHJsonUtils.optionInt(mapJd, "isUpTODown");
            _mapInfo.setRowAndCol(maprow, mapcol, mapJd["borns"], isUpTODown);
            _mapInfo.createMap();
            _mapInfo.makeNewMap(mapJd["map"]);
            _mapInfo.LoadePlayer(-1);

        }
        // Defaults to 100/100. When a save exists, these values and the item list are overwritten
        // by the saved ones.
        playerInfo.initHpAndMp(100, 100);
        PropCtrl.clearAllPropItems();
        if (playerData != null) {
            int hp = JHJsonUtils.optionInt(playerData, "Hp");
            int mp = JHJsonUtils.optionInt(playerData, "Mp");
            int maxHp = JHJsonUtils.optionInt(playerData, "MaxHp");
            int maxMp = JHJsonUtils.optionInt(playerData, "MaxMp");
            playerInfo.initHpAndMp(hp, maxHp, mp, maxMp);
            string wps = JHJsonUtils.optionString(playerData, "wps");
            propCtrl.loadJson(wps);
        }
        _mapInfo.GetComponent<EXTouchLayer>().rects = rect;
        _mapInfo.transform.SetParent(this.transform, false);
        mapNameT.Find("mapName").GetComponent<Text>().text = currentMapName;
        mapNameT.Find("layer").GetComponent<Text>().text = currentLayer + "/" + sumCeng + "層"; ;

        playerInfo.updateSlider();
        // Input stays closed while the move-in waits, and openTouch runs 0.5 s later.
        _mapInfo.getExtouchLayer.closeTouch();
        yield return _mapInfo;

        yield return new WaitForSeconds(0.5f);
        _mapInfo.getExtouchLayer.openTouch();
        _mapInfo.playerMoveIn();
        AppGlobal.UM.loding.closeLoding();

        blackMask.color = Color.black;
        blackMask.DOFade(0, 0.4f);

        yield break;
    }

    /// <summary>
    /// Zero is ignored. Positive amounts get a "+" prefix, so 5 shows "+5" and -3 shows "-3".
    /// </summary>
    public void addHp(int hp) {
        if (hp == 0) {
            return;
        }
        mapInfo.ShowNum(true, hp > 0 ? "+" + hp : hp.ToString());
        playerInfo.addHp(hp);
    }

    /// <summary>
    /// Same display rule as addHp, with false selecting the MP text in ShowNum.
    /// </summary>
    public void addMp(int mp) {
        if (mp == 0) {
            return;
        }
        mapInfo.ShowNum(false, mp > 0 ? "+" + mp : mp.ToString());
        playerInfo.addMp(mp);
    }

    /// <summary>
    /// Forwards to the prop controller and returns the PropItem it reports.
    /// </summary>
    public PropItem gainWps(string wpid, int count = 1) {
        return propCtrl.gainWp(wpid, count);
    }

    /// <summary>
    /// Clears the static instance so Explore.Instance is null afterwards, empties the nested
    /// dictionaries and unloads unused assets.
    /// </summary>
    private void OnDestroy() {
        instance = null;

        foreach (var item in pickBoxIndexs) {
            item.Value.Clear();
        }
        pickBoxIndexs.Clear();

        foreach (var item in serverBoxInfos) {
            item.Value.Clear();
        }
        serverBoxInfos.Clear();

        foreach (var item in serverMonInfos) {
            item.Value.Clear();
        }
        serverMonInfos.Clear();

        _mapInfo = null;
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    public PropItem containWpid(string wpid) {
        return propCtrl.containWpid(wpid);
    }
    public void userWp(string wpid) {
        propCtrl.userWp(wpid);
    }

    /// <summary>
    /// 添加已开启的宝箱
    /// </summary>
    /// <param name="index"></param>
    public void addOpenedBox(int index) {
        // Indexes are stored encrypted, so duplicates are detected by comparing the encrypted
        // form.
        string sindex = JHCodeUtil.Encrypt(index.ToString(), SaveKey);
        if (openBoxsIndexs.Contains(sindex)) {
            return;
        }
        openBoxsIndexs.Add(sindex);
    }

    public AtkFwCtrl atkFwCtrlPre;

    /// <summary>
    /// Creates a new AtkFwCtrl under UILayer on each call; the callback and state go straight to
    /// show.
    /// </summary>
    public void showAtkFw(Action<int> a, string state) {
        AtkFwCtrl aw = Instantiate(atkFwCtrlPre);
        aw.transform.SetParent(transform.Find("UILayer"), false);
        aw.show(a, state);
    }
    public GamBling gambling;
    /// <summary>
    /// Each call creates a separate GamBling under UILayer and starts it at the monster's
    /// transform.
    /// </summary>
    public void showGamBling(Transform monPos, string getReward) {
        GamBling gm = Instantiate(gambling);
        gm.transform.SetParent(transform.Find("UILayer"), false);
        gm.Begin(monPos, getReward);
    }
    /// <summary>
    /// Test accounts save under Application.dataPath/test. Real accounts save under
    /// persistentDataPath, split by server id and user id, so accounts never share a save.
    /// </summary>
    public static String getSavePathName() {
        string path = string.Empty;
        //测试模式走test
        if (string.IsNullOrEmpty(AppGlobal.USER_ID) || AppGlobal.USER_ID == "0") {
            path = Application.dataPath + "/test";//將存檔存到Test目錄
        } else {
            path = Application.persistentDataPath + "/" + AppGlobal.serverId + "/" + AppGlobal.USER_ID + "/tempMapInfo";
        }
        return path;
    }

    /// <summary>
    /// Creates the per-map folder on demand and returns "&lt;save
    /// path&gt;/map&lt;level&gt;/map.json". It reads the level from the static Instance.
    /// </summary>
    public string getMapFileName() {
        string savePath = getSavePathName();
        savePath += "/map" + Explore.Instance.getMapName;
        if (!Directory.Exists(savePath)) {
            Directory.CreateDirectory(savePath);
        }
        string fileName = savePath + "/map.json";
        return fileName;
    }
    /// <summary>
    /// 返回當前地圖的存檔數據
    /// </summary>
    private LitJson.JsonData getMapData() {
        // Returns the whole save root, or null when no file exists or decryption throws. Every
        // other reader and saveMap begin with this call.
        string fileName = getMapFileName();
        LitJson.JsonData jd = null;
        if (File.Exists(fileName)) {
            string data = File.ReadAllText(fileName);
            if (isEncode) {
                try {
                    data = JHCodeUtil.Decrypt(data, SaveKey);
                } catch (Exception e) {
                    Debug.Log("錯誤異常:" + e.ToString());
                    return null;
                }
            }
            jd = JHJsonUtils.getJson(data);
        }
        return jd;
    }

    /// <summary>
    /// Picks the current floor's object from the root; for floor 2 the key is "mapData2".
    /// </summary>
    private LitJson.JsonData getCurrentSavedMapData() {
        JsonData jd = getMapData();
        if (jd == null) {
            return null;
        }
        JsonData jd1 = JHJsonUtils.optionJson(jd, "mapData" + currentLayer);
        return jd1;
    }

    /// <summary>
    /// The "player" object holds stats, items, tasks, currentLayer and the account ids checked by
    /// isLegal.
    /// </summary>
    private LitJson.JsonData getPlayerData() {
        var jd = getMapData();
        if (jd == null) {
            return null;
        }
        LitJson.JsonData jd1 = JHJsonUtils.optionJson(jd, "player");
        return jd1;
    }

    /// <summary>
    /// The "boxs" object holds picked chest indexes per floor plus the account ids.
    /// </summary>
    private LitJson.JsonData getLocalBoxsData() {
        var jd = getMapData();
        if (jd == null) {
            return null;
        }
        LitJson.JsonData jd1 = JHJsonUtils.optionJson(jd, "boxs");
        return jd1;
    }

    /// <summary>
    /// 存档
    /// </summary>
    public void saveMap() {
        // Starts from the existing file so other floors' "mapDataN" entries are kept, and replaces
        // only the current floor, "player" and "boxs". It then re-encrypts when isEncode is set
        // and overwrites the file.
        if (mapInfo == null) {
            EMR.showMessage("保存失敗,地圖信息為空!", null);
            return;
        }
        string fileName = getMapFileName();
        LitJson.JsonData dataJd = getMapData();
        if (dataJd == null) {
            dataJd = new LitJson.JsonData();
        }

        var mapJd = mapInfo.getCurrentMapData();
        // The player cell, account ids and versionNum are stamped into the floor's data, and
        // LodeMap checks all of them on load.
        mapJd["playerIndex"] = playerMzgMove.instance.getIndex();
        mapJd["uid"] = AppGlobal.USER_ID;
        mapJd["serveid"] = AppGlobal.serverId;
        mapJd["versionNum"] = versionNum;
        dataJd["mapData" + currentLayer] = mapJd;

        JsonData player = new JsonData();
        // HP and MP are read as strings from playerInfo and converted with
        // playerMzgInfo.getValueByStr, then saved as ints that LodeMap reads back with optionInt.
        player["Hp"] = playerMzgInfo.getValueByStr(playerInfo.Hp);
        player["Mp"] = playerMzgInfo.getValueByStr(playerInfo.Mp);
        player["MaxHp"] = playerMzgInfo.getValueByStr(playerInfo.MaxHp);
        player["MaxMp"] = playerMzgInfo.getValueByStr(playerInfo.MaxMp);
        player["wps"] = propCtrl.getWpInfo();
        player["currentLayer"] = currentLayer;

        var taskjd = new JsonData();
        taskjd.SetJsonType(JsonType.Array);
        // Values are written as they are held, still encrypted, so loadLastArchive can restore
        // them unchanged.
        foreach (var item in currentTask) {
            string tid = item.Key;
            string count = item.Value;
            var tjd = new JsonData();
            tjd["taskid"] = tid;
            tjd["count"] = count;
            taskjd.Add(tjd);
        }

        var altartjd = new JsonData();
        altartjd.SetJsonType(JsonType.Array);
        foreach (var item in currentAltarTask) {
            string tid = item.Key;
            string count = item.Value;
            var tjd = new JsonData();
            tjd["altarid"] = tid;
            tjd["count"] = count;
            altartjd.Add(tjd);
        }
        //玩家
        player["tasks"] = taskjd;
        player["altarTasks"] = altartjd;
        //玩家的uid区分账号存档,serveid区分服务器存档
        player["uid"] = AppGlobal.USER_ID;
        player["serveid"] = AppGlobal.serverId;
        dataJd["player"] = player;

        //寶箱
        JsonData boxs = new JsonData();
        boxs.SetJsonType(JsonType.Array);
        // Written per floor as {layerIndex, boxData:[{index}]}, which is the shape loadLastArchive
        // replays.
        foreach (var item in pickBoxIndexs) {
            int layerIndex = item.Key;
            List<string> lstIndex = item.Value;
            JsonData jdLst = new JsonData();
            foreach (string index in lstIndex) {
                JsonData indexJd = new JsonData();
                indexJd["index"] = index;
                jdLst.Add(indexJd);
            }
            JsonData futIndex = new JsonData();
            futIndex["layerIndex"] = layerIndex;
            futIndex["boxData"] = jdLst;
            boxs.Add(futIndex);
        }
        JsonData picks = new JsonData();
        picks["box"] = boxs;
        picks["uid"] = AppGlobal.USER_ID;
        picks["serveid"] = AppGlobal.serverId;
        dataJd["boxs"] = picks;

        string jds = dataJd.ToJson();

        if (isEncode) {
            jds = JHCodeUtil.Encrypt(jds, SaveKey);
        }
        File.WriteAllText(fileName, jds);

        mapJd.Clear();mapJd = null;player.Clear();player = null;boxs.Clear();boxs = null;picks.Clear();picks = null;
    }
    /// <summary>
    /// 獲取真實獎勵
    /// </summary>
    private List<string> realRewardList = new List<string>();
    /// <summary>
    /// 獲取真實獎勵
    /// </summary>
    public void GetRealReward(string num) {
        // Appends the value to realRewardList.
        realRewardList.Add(num);
    }
    /// <summary>
    /// 探索模式彈框(總)
    /// </summary>
    private DialogMZGBox digBox;
    public DialogMZGBox DialogBox {
        get { return digBox; }
    }
    /// <summary>
    /// 退出游戏按鈕
    /// </summary>
    public void ExitGameBt() {
        // Confirming saves the current floor before leaving, so the progress can be reloaded the
        // next time.
        getExdialogLayer(getUILayer()).showDialogYesOrNo("是否退出冒險？系統將為你保存當前進度", () => {
            saveMap();
            DestoryExplore();
        }, null, "確認", "取消", "0");
    }
    /// <summary>
    /// 角色死亡-索斯馬刀劍回檔
    /// 探索模式 游戏结束
    /// </summary>
    /// <param name="finish">是否探索成功</param>
    public void ExitGame(bool finish) {
        // Touch is disabled first. On success passGame reports to the server; on failure the
        // player chooses between leaving to the adventure panel and loadLastArchive, which reloads
        // the last save.
        if (Explore.Instance.mapInfo != null) {
            Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
        }
        if (finish) {
            passGame();
            AppGlobal.UM.playAudio(finishAudio);
        }
        else {
            getExdialogLayer(getUILayer()).showDialogYesOrNo("探索失敗！請選擇\n去變強：將離開探索模式，并失去所有寶箱獎勵。\n讀檔重來：從存檔點重新開始探索。", LeaveExplreToMaoXian,
                loadLastArchive, "去變強", "讀檔重來", "0");
        }
    }
    /// <summary>
    /// 删除当前地图文件
    /// </summary>
    public static void deleMapJson(string mapLevel) {
        // Removes every file in the map's folder but keeps the folder itself. getMapFileName
        // points to the same folder, so the next read finds no save.
        var savePath = getSavePathName() + "/map" + mapLevel;
        if (Directory.Exists(savePath)) {
            var files = Directory.GetFiles(savePath);
            foreach (var item in files) {
                string f = item.Replace('\\', '/');
                File.Delete(f);
            }
        }
        return;
    }



    /// <summary>
    /// 判斷指定地圖的存檔文件是否存在
    /// </summary>
    /// <param name="mapLevel">地圖關數</param>
    /// <returns></returns>
    public static bool haveArchives(string mapLevel) {

        // Checks only whether map.json exists; it doesn't read or validate it.
        string savePath = getSavePathName() + "/map" + mapLevel + "/map.json";
        if (File.Exists(savePath)) {
            return true;
        }
        return false;

    }

    [HideInInspector]
    public Transform charsGm;
    private Transform tempChatParent = null;
    /// <summary>
    /// 销毁冒险游戏
    /// </summary>
    public void DestoryExplore() {
        // Fades to black over 0.3 s and calls OutExplore by name after the same delay, so the
        // teardown stays hidden behind the mask.
        blackMask.DOFade(1, 0.3f);
        this.Invoke("OutExplore", 0.3f);
    }
    /// <summary>
    /// Puts the chat transform back under the parent saved in GenerateMap and restores the dialog
    /// canvas order. Then it reactivates expUI, runs its finish callback and destroys this object.
    /// </summary>
    private void OutExplore() {
        charsGm.transform.parent = tempChatParent;
        GameObject.Find("Window/dialog").GetComponent<Canvas>().sortingOrder = -5;
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_Default, 0.5f);
        Debug.Log("exp" + expUI);
        expUI.gameObject.SetActive(true);
        expUI.ExploreFinisnCallBack();
        AppGlobal.UM.destroyGm(this.gameObject);
    }
    /// <summary>
    /// Same fade-then-Invoke pattern as DestoryExplore, ending in the adventure panel instead of
    /// the finish callback.
    /// </summary>
    private void LeaveExplreToMaoXian() {
        blackMask.DOFade(1, 0.3f);
        this.Invoke("OutExploreToMaoXian", 0.3f);
    }

    private void OutExploreToMaoXian() {
        charsGm.transform.parent = tempChatParent;
        GameObject.Find("Window/dialog").GetComponent<Canvas>().sortingOrder = -5;
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_Default, 0.5f);
        Debug.Log("exp" + expUI);
        expUI.gameObject.SetActive(true);
        expUI.OpenMaoXianPanel();
        AppGlobal.UM.destroyGm(this.gameObject);
    }
    /// <summary>
    /// 销毁冒险探索中的任何对象
    /// </summary>
    /// <param name="gam"></param>
    public void DestoryGam(GameObject gam) {
        // Destruction is routed through AppGlobal.UM.destroyGm.
        AppGlobal.UM.destroyGm(gam);
    }

    /// <summary>
    /// Returns null for a null parent. Otherwise each call creates a new dialog layer from
    /// Resources "dialog/dialogOkLayer".
    /// </summary>
    public static EXDialogLayer getExdialogLayer(Transform parent) {
        if (parent == null) {
            return null;
        }
        EXDialogLayer layer = Instantiate(Resources.Load<EXDialogLayer>("dialog/dialogOkLayer"), parent, false);
        return layer;
    }

    /// <summary>
    /// Uses the static instance, so it needs a live Explore. Taking EMR's sibling index pushes the
    /// message rect one slot later, which keeps messages drawn above the plot.
    /// </summary>
    public static void showPlot(int plotNum) {
        PlotEvent g = Instantiate(Resources.Load<PlotEvent>("dialog/Plot"), instance.getUILayer(), false);
        g.transform.SetSiblingIndex(instance.EMR.transform.GetSiblingIndex());
        g.SetGuide(plotNum);
    }
    /// <summary>
    /// 已拾取的寶箱e
    /// </summary>
    /// <returns></returns>
    private String getPickBoxInfoStr() {
        // Joins the server record ids of all picked chests still present in serverBoxInfos and
        // removes the trailing comma. Picks with ids 101 and 205 give "101,205"; no picks give an
        // empty string.
        string boxId = string.Empty;
        foreach (var item in pickBoxIndexs) {
            int layerindex = item.Key;
            if (!serverBoxInfos.ContainsKey(layerindex)) {
                continue;
            }
            Dictionary<int, LockBoxInfo> list = serverBoxInfos[layerindex];
            List<String> boxIndexlist = item.Value;
            for (int i = 0; i < boxIndexlist.Count; i++) {
                int index = playerMzgInfo.getValueByStr(boxIndexlist[i]);
                Debug.Log("NEEDinex=" + index);
                if (!list.ContainsKey(index)) {
                    Debug.Log("沒有key=" + index);
                    continue;
                }
                LockBoxInfo info = list[index];
                string curId = info.id;
                boxId = boxId + curId + ",";
            }
        }
        if (boxId.Length > 0) {
            boxId = boxId.Substring(0, boxId.Length - 1);
        }
        return boxId;
    }
    /// <summary>
    /// 删除本地拾取
    /// </summary>
    private void delelocalPickBox() {
        // Rewrites the save without its "boxs" entry through LitJson's IDictionary view, keeping
        // the map and player data. It re-encrypts with the same isEncode rule as saveMap.
        JsonData dataJd = getMapData();
        IDictionary a = dataJd;
        a.Remove("boxs");
        if (JHJsonUtils.optionJson(dataJd, "boxs") == null) {
            Debug.Log("寶箱清空了");
        }
        string fileName = getMapFileName();
        string jds = dataJd.ToJson();
        if (isEncode) {
            jds = JHCodeUtil.Encrypt(jds, SaveKey);
        }

        File.WriteAllText(fileName, jds);
    }
    /// <summary>
    /// 探索模式 passgame
    /// </summary>
    public void passGame() {
        // Sends the level and picked chest ids, each encrypted with AppGlobal.MMKey rather than
        // SaveKey. The loading overlay stays up until passGame_resultHandler closes it.
        AppGlobal.UM.loding.showLoding();
        HttpUtil ht = new HttpUtil();
        WWWForm from = new WWWForm();
        from.AddField("mapLevel", JHCodeUtil.Encrypt(getMapName, AppGlobal.MMKey));
        from.AddField("boxIndexs", JHCodeUtil.Encrypt(getPickBoxInfoStr(), AppGlobal.MMKey));
        ht.resultHandler += passGame_resultHandler;
        ht.post(AppGlobal.SERVER_IP + "index.php/Explore/sumbitBoxs", from);
    }
    /// <summary>
    /// 探索模式 passgame
    /// </summary>
    private void passGame_resultHandler(WWW www, LitJson.JsonData jd) {
        // Touch is reopened at once so that network or empty-response failures don't leave the map
        // frozen. It is closed again only when a parsed reply arrives.
        AppGlobal.UM.loding.closeLoding();
        mapInfo.getExtouchLayer.openTouch();
        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            return;
        }
        mapInfo.getExtouchLayer.closeTouch();
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        // On state "1" the progress is saved, local picks are cleared so they can't be submitted
        // again, and the settlement shows rewards. Reputation grows by addMW.
        if (jd["state"].ToString() == "1") {
            Debug.Log("過關");
            saveMap();
            delelocalPickBox();
            Settlement.showWps(jd["wps"]);
            string[] strs = boxTips.text.Split(new char[] { '/' });
            // The counter text is split back into numbers; "3/5" passes total 5 and collected 3.
            Settlement.ShowBoxTips(int.Parse(strs[1]), int.Parse(strs[0]));
            UserInfoJH.userExploreMapInfo = Explore.Instance.getMapName;
            int addMW = JHJsonUtils.optionInt(jd, "addMW");
            AppGlobal.UM.mingWang = (int.Parse(AppGlobal.UM.mingWang) + addMW).ToString();
            Settlement.transform.Find("Bg/rewardFrame/jiesuan").GetComponent<Text>().text = "名望+" + addMW;
        } else {
            mapInfo.getExtouchLayer.openTouch();
        }
    }
    /// <summary>
    /// A new task starts at an encrypted "0"; adding an id that already exists keeps its progress.
    /// </summary>
    public void addTask(string id) {
        if (currentTask.ContainsKey(id)) {
            return;
        }
        currentTask.Add(id, JHCodeUtil.Encrypt("0", SaveKey));
        Debug.Log("任務數" + this.currentTask.Count);
    }
    /// <summary>
    /// Removing an unknown id does nothing.
    /// </summary>
    public void removeTask(string id) {
        if (!currentTask.ContainsKey(id)) {
            return;
        }
        currentTask.Remove(id);
    }
    /// <summary>
    /// Decrypts, adds and re-encrypts. For example, stored 2 plus count 1 is saved as encrypted
    /// "3"; ids never added with addTask are ignored.
    /// </summary>
    public void addTaskCount(string id, int count = 1) {
        if (!currentTask.ContainsKey(id)) {
            return;
        }
        string temp = currentTask[id];
        temp = JHCodeUtil.Decrypt(temp, SaveKey);
        int temCount = playerMzgInfo.getValueByStr(temp);
        temCount += count;
        Debug.Log("增加進度");
        currentTask[id] = JHCodeUtil.Encrypt(temCount.ToString(), SaveKey);
    }

    /// <summary>
    /// 获取当前任务进度
    /// 0 如果id不存在
    /// 进度值
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public int getCurrentTaskCount(string id) {
        // Returns 0 for an unknown id; otherwise it returns the decrypted progress converted with
        // getValueByStr.
        if (!currentTask.ContainsKey(id)) {
            return 0;
        }
        string temp = currentTask[id];
        temp = JHCodeUtil.Decrypt(temp, SaveKey);
        int temCount = playerMzgInfo.getValueByStr(temp);
        return temCount;
    }

    /// <summary>
    /// Unlike addTaskCount, this creates the entry when missing. Progress is clamped at zero, so
    /// stored 2 with count -5 becomes 0.
    /// </summary>
    public void addAltarTask(string id, int count) {
        if (!currentAltarTask.ContainsKey(id)) {
            currentAltarTask.Add(id, JHCodeUtil.Encrypt("0", SaveKey));
        }

        string temp = currentAltarTask[id];
        temp = JHCodeUtil.Decrypt(temp, SaveKey);
        int temCount = playerMzgInfo.getValueByStr(temp);
        temCount += count;
        if (temCount <= 0) {
            temCount = 0;
        }
        Debug.Log("增加進度");
        currentAltarTask[id] = JHCodeUtil.Encrypt(temCount.ToString(), SaveKey);
    }

    /// <summary>
    /// 获取当前祭坛任务进度
    /// 0 如果id不存在
    /// 进度值
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public int getCurrentAltarTaskCount(string id) {
        // Returns 0 for an unknown altar id; otherwise it returns the decrypted altar progress.
        if (!currentAltarTask.ContainsKey(id)) {
            return 0;
        }
        string temp = currentAltarTask[id];
        temp = JHCodeUtil.Decrypt(temp, SaveKey);
        int temCount = playerMzgInfo.getValueByStr(temp);
        return temCount;
    }
    /// <summary>
    /// 是否拥有制定道具和数量
    /// wps: id*num&id*num&id*num
    /// </summary>
    /// <param name="wps"></param>
    /// <returns></returns>
    public bool containNeedWps(string wps) {
        // Each "&"-separated pair is "id*count". A result of true needs every pair to be met; the
        // first missing item or short count returns false.
        string[] strs = wps.Split(new char[] { '&' });
        for (int i = 0; i < strs.Length; i++) {
            string[] tmp = strs[i].Split(new char[] { '*' });
            string id = tmp[0];
            int counts = playerMzgInfo.getValueByStr(tmp[1]);
            PropItem item = containWpid(id);
            if (item == null) {
                return false;
            }
            int count = playerMzgInfo.getValueByStr(item.count);
            if (count < counts) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 消耗任务所需道具
    /// wps: id*num&id*num&id*num
    /// </summary>
    /// <param name="wps"></param>
    /// <returns></returns>
    public bool consumeTaskWps(string wps) {
        // Checks every pair before using any item, so a failed check consumes nothing. Only after
        // all pairs pass does each item's ExternalUse run with its required count.
        string[] strs = wps.Split(new char[] { '&' });
        List<PropItem> propList = new List<PropItem>();
        List<int> listNums = new List<int>();

        for (int i = 0; i < strs.Length; i++) {
            string[] tmp = strs[i].Split(new char[] { '*' });
            string id = tmp[0];
            int counts = playerMzgInfo.getValueByStr(tmp[1]);
            PropItem item = containWpid(id);
            if (item == null) {
                propList.Clear(); propList = null;
                listNums.Clear(); listNums = null;
                return false;
            }
            int count = playerMzgInfo.getValueByStr(item.count);
            if (count < counts) {
                propList.Clear(); propList = null;
                listNums.Clear(); listNums = null;
                return false;
            }
            propList.Add(item);
            listNums.Add(counts);
        }
        for (int i = 0; i < propList.Count; i++) {
            PropItem item = propList[i];
            int nums = listNums[i];
            item.ExternalUse(nums);
        }
        propList.Clear(); propList = null;
        listNums.Clear(); listNums = null;
        return true;
    }
}
