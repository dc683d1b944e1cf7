/*
 * Builds a helper screen of tabbed recommendation lists, where each toggle in TogList shows one
 * category of entries as rows with an icon, a name, star marks and a button that leads to another
 * game screen. Start runs Init. Init first resolves the target panels under the Window object,
 * then fills eleven category lists with AssistantItemInfo records, and then binds each toggle to
 * rebuild the row grid from its own list. A separate toggle swaps the grid for seven description
 * rows. A row's button opens a panel, instantiates a prefab by path, or passes a panel to a
 * daily-activity callback, and most button actions then destroy this screen through exit.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// Every target is found by a fixed name in the scene. If the hierarchy under Window does not match
/// these names, Find returns null and the next member access throws.
/// </summary>
public class SmallAssistant : MonoBehaviour
{

    /// <summary>
    /// Target panels resolved by FindAllRoad. Entries store them in openGo, and the buttons pass
    /// them to OpenGm or to the daily-activity callbacks.
    /// </summary>
    private GameObject maoXianPanel;
    private GameObject qianCengTaPanel;
    private GameObject paiWeiPanel;
    private GameObject caiBaoPanel;
    private GameObject meiRiDaTiPanel;
    private GameObject wuPinPanel;
    private GameObject shopsPanel;
    private GameObject kaoGuPanel;
    private GameObject ranShaoPanel;
    private GameObject lingDiPanel;
    private GameObject shengWuPanel;
    private GameObject tianFuPanel;
    private GameObject chuangZhaoPanel;
    private GameObject friendPanel;
    private GameObject jingJiChangPanel;
    private GameObject buZhenPanel;
    private GameObject huoYuePanel;

    /// <summary>
    /// The Init methods index this array directly, up to index 13, so it needs at least fourteen
    /// sprites.
    /// </summary>
    public Sprite[] iconOriginal;
    /// <summary>
    /// RefreshZhongZu reads indices 0 to 6, so this array needs at least seven sprites.
    /// </summary>
    public Sprite[] zhongZuIcon;
    /// <summary>
    /// Init binds index i of this array to the i-th category list. The special 8 action also forces
    /// index 6 on, so index 6 must stay the shuLianDuList tab.
    /// </summary>
    public Toggle[] TogList;
    /// <summary>
    /// Turning this on replaces the grid content with the rows built by RefreshZhongZu.
    /// </summary>
    public Toggle togZhongZu;
    /// <summary>
    /// Row prefab. RefreshItem expects children named icon, Name, Grade and Button, and Grade needs
    /// at least as many children as the highest grade, which is 5 in this data.
    /// </summary>
    public GameObject itemPre;
    /// <summary>
    /// Row prefab for RefreshZhongZu, which expects children named icon and Info.
    /// </summary>
    public GameObject zhongZuItemPre;
    /// <summary>
    /// Parent of all generated rows. CleanItem empties it before each rebuild.
    /// </summary>
    public Transform itemGrid;
    /// <summary>
    /// Set in Awake. Its RiChang component supplies the daily-activity callbacks, and AddEvent
    /// activates this object before it invokes one.
    /// </summary>
    private Transform riChangHuoDong;
    /// <summary>
    /// Set in Awake. It is opened only by the special 3 action in RefreshItem.
    /// </summary>
    private GameObject xianJiItem;

    /// <summary>
    /// Category lists. Each is filled once by its Init method and never cleared, which works
    /// because Start calls Init only once per instance.
    /// </summary>
    List<AssistantItemInfo> StrongerList = new List<AssistantItemInfo>();
    List<AssistantItemInfo> yuanBaoList = new List<AssistantItemInfo>();
    List<AssistantItemInfo> jingYanList = new List<AssistantItemInfo>();
    List<AssistantItemInfo> zhuangBeiList = new List<AssistantItemInfo>();
    List<AssistantItemInfo> baoZiList = new List<AssistantItemInfo>();
    List<AssistantItemInfo> shuXingList = new List<AssistantItemInfo>();
    List<AssistantItemInfo> shuLianDuList = new List<AssistantItemInfo>();
    List<AssistantItemInfo> shengWuList = new List<AssistantItemInfo>();
    List<AssistantItemInfo> cangBaoTuList = new List<AssistantItemInfo>();
    List<AssistantItemInfo> mingWangList = new List<AssistantItemInfo>();
    List<AssistantItemInfo> jiFenList = new List<AssistantItemInfo>();

    /// <summary>
    /// Resolves every target panel by path below the Window object. It must run before the Init
    /// methods, because they store these references, and InitStronger and InitShuXing read the
    /// TalentSystem component from tianFuPanel while the lists are built.
    /// </summary>
    void FindAllRoad()
    {
        Transform window = GameObject.Find("Window").transform;
        maoXianPanel = window.Find("maps").gameObject;
        qianCengTaPanel = window.Find("dialog/qianCengTa").gameObject;
        paiWeiPanel = window.Find("dialog/paiwei").gameObject;
        caiBaoPanel = window.Find("dialog/escort").gameObject;
        wuPinPanel = window.Find("dialog/backpacks").gameObject;
        meiRiDaTiPanel = window.Find("dialog/dati").gameObject;
        shopsPanel = window.Find("dialog/shops").gameObject;
        kaoGuPanel = window.Find("dialog/kaoGu").gameObject;
        ranShaoPanel = window.Find("dialog/ranShaoJunTuan").gameObject;
        lingDiPanel = window.Find("dialog/lingDi").gameObject;
        shengWuPanel = window.Find("dialog/Monsters").gameObject;
        tianFuPanel = window.Find("dialog/TalentSystem").gameObject;
        chuangZhaoPanel = window.Find("dialog/createMoester").gameObject;
        friendPanel = window.Find("firents").gameObject;
        jingJiChangPanel = window.Find("dialog/jingjichang").gameObject;
        buZhenPanel = window.Find("dialog/buZhens").gameObject;
        huoYuePanel = window.Find("dialog/huoyue").gameObject;
    }

    /// <summary>
    /// Unity runs Awake before Start, so riChangHuoDong is set by the time Init subscribes RiChang
    /// methods to entries.
    /// </summary>
    void Awake()
    {
        riChangHuoDong = GameObject.Find("Window/dialog/riChang").transform;
        xianJiItem = GameObject.Find("Window/dialog/Monsters/items/gaiMing/xianji");
    }
    /// <summary>
    /// Plays the click sound and then builds everything. Init is called only from here, so the
    /// lists and listeners are set up once.
    /// </summary>
    void Start()
    {
        AppGlobal.UM.playBtClickAudio("click");
        Init();
    }

    /// <summary>
    /// Puts the tabs back to the first category for the next time the screen is shown. A toggle
    /// fires its onValueChanged only when isOn actually changes, so turning toggle 0 back on here
    /// can run RefreshItem with StrongerList.
    /// </summary>
    void OnDisable()
    {
        TogList[0].GetComponent<Toggle>().isOn = true;
        for(int i=1; i<TogList.Length; i++)
        {
            TogList[i].GetComponent<Toggle>().isOn = false;
        }
    }

    /// <summary>
    /// The order matters: panels first, then the lists that reference them, then the listeners, and
    /// finally the first grid. The direct call at the end is needed because building the tabs does
    /// not itself fire a value change.
    /// </summary>
    void Init()
    {
        FindAllRoad();
        InitStronger();
        InitYuanBao();
        InitJingYan();
        InitZhuangBei();
        InitShuXing();
        InitShuLianDu();
        InitBaozi();
        InitShengWu();
        InitCangBaoTu();
        initMingWang();
        InitJiFen();
        // Maps each toggle index to a list. This mapping does not follow the order of the Init
        // calls above; for example, index 4 is shengWuList. A toggle beyond index 10 keeps the new
        // empty list, so turning it on only clears the grid.
        for (int i = 0; i < TogList.Length; i++)
        {
            // Declared inside the loop, so each lambda below captures its own variable. If one
            // variable were shared across iterations, every toggle would show the last list.
            List<AssistantItemInfo> list = new List<AssistantItemInfo>();
            switch (i)
            {
                case 0:
                    list = StrongerList;
                    break;
                case 1:
                    list = yuanBaoList;
                    break;
                case 2:
                    list = jingYanList;
                    break;
                case 3:
                    list = zhuangBeiList;
                    break;
                case 4:
                    list = shengWuList;
                    break;
                case 5:
                    list = shuXingList;
                    break;
                case 6:
                    list = shuLianDuList;
                    break;
                case 7:
                    list = baoZiList;
                    break;
                case 8:
                    list = cangBaoTuList;
                    break;
                case 9:
                    list = mingWangList;
                    break;
                case 10:
                    list = jiFenList;
                    break;
            }
            // The handler passes the new state through unchanged. RefreshItem ignores false, so
            // only the toggle that turns on rebuilds the grid.
            TogList[i].onValueChanged.AddListener((sa) => { RefreshItem(sa, list); });
        }
        togZhongZu.onValueChanged.AddListener((isOn) => { RefreshZhongZu(isOn); });

        RefreshItem(true, StrongerList);
    }

    /// <summary>
    /// Builds seven entries. An entry whose openGo holds null acts only through special: special 4
    /// calls openDanTiaoEvt, which is bound here to TalentSystem.OpenTalentSystem, and special 8
    /// switches to the shuLianDuList tab instead of closing the screen.
    /// </summary>
    void InitStronger()
    {
        AssistantItemInfo item = new AssistantItemInfo();
        item = new AssistantItemInfo();
        item.icon = iconOriginal[0];
        item.Name = "挑戰冒險關卡升級";
        // grade is the number of star children turned on in the row; this data uses values from 3
        // to 5.
        item.grade = 5;
        item.openGo.Add(maoXianPanel);
        StrongerList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[3];
        item.Name = "創造新生物";
        item.grade = 5;
        item.openGo.Add(chuangZhaoPanel);
        StrongerList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[11];
        item.Name = "調整生物站位";
        item.grade = 5;
        item.openGo.Add(buZhenPanel);
        StrongerList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[9];
        item.Name = "天賦加點";
        item.openDanTiaoEvt += tianFuPanel.GetComponent<TalentSystem>().OpenTalentSystem;
        item.grade = 5;
        item.openGo.Add(null);
        item.special = 4;
        StrongerList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[12];
        item.Name = "查看熟練度提高指引";
        item.grade = 5;
        item.special = 8;
        item.openGo.Add(null);
        StrongerList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[5];
        item.Name = "穿戴裝備";
        item.grade = 5;
        // A nonzero talkId makes RefreshItem add a second listener, which starts the TalkInfo(1)
        // dialogue after the panel opens.
        item.talkId = 1;
        item.openGo.Add(shengWuPanel);
        StrongerList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[13];
        item.Name = "完成每日任務";
        item.grade = 4;
        item.openGo.Add(huoYuePanel);
        StrongerList.Add(item);
    }

    /// <summary>
    /// Builds five entries. Special 7 shows a message and opens the exchange dialog with a fixed
    /// key. Special 9 opens shopsPanel and then calls openJFShop on its ShopManager.
    /// </summary>
    private void initMingWang()
    {
        AssistantItemInfo item = new AssistantItemInfo();
        item = new AssistantItemInfo();
        item.icon = iconOriginal[0];
        item.Name = "冒險關卡";
        item.grade = 5;
        item.openGo.Add(maoXianPanel);
        mingWangList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[8];
        item.Name = "通靈神殿";
        // The lambda fetches the RiChang component when the button is clicked, not when the list
        // is built.
        item.openDanTiaoEvt += () =>
        {
            riChangHuoDong.GetComponent<RiChang>().opeTongLing("dialog/tongling");
        };
        item.special = 4;
        item.grade = 5;
        item.openGo.Add(null);
        mingWangList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[4];
        item.Name = "購買《名望錄》";
        item.grade = 5;
        item.special = 7;
        item.openGo.Add(null);
        mingWangList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[4];
        item.Name = "魔票商店兌換《名望錄》";
        item.grade = 5;
        item.special = 9;
        item.openGo.Add(shopsPanel);
        mingWangList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[13];
        item.Name = "完成每日任務";
        item.grade = 4;
        item.openGo.Add(huoYuePanel);
        mingWangList.Add(item);
    }

    /// <summary>
    /// Builds nine entries. Entries with isEvent set never open their panel directly; RefreshItem
    /// passes openGo[0] to the openRiChange method through AddEvent.
    /// </summary>
    void InitYuanBao()
    {
        AssistantItemInfo item = new AssistantItemInfo();
        item = new AssistantItemInfo();
        item.icon = iconOriginal[0];
        item.Name = "冒險關卡內小遊戲";
        item.grade = 5;
        item.openGo.Add(maoXianPanel);
        yuanBaoList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[8];
        item.Name = "千層塔";
        item.grade = 4;
        // The RiChang method is bound as a delegate here, so the RiChang component must already be
        // on riChangHuoDong when Init runs, or GetComponent returns null and this line throws.
        item.openRiChange += riChangHuoDong.GetComponent<RiChang>().openQianCeng;
        item.openGo.Add(qianCengTaPanel);
        item.isEvent = true;
        yuanBaoList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[8];
        item.Name = "護送財寶";
        item.grade = 5;
        item.openRiChange += riChangHuoDong.GetComponent<RiChang>().openHuSongCaiBao;
        item.openGo.Add(caiBaoPanel);
        item.isEvent = true;
        yuanBaoList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[4];
        item.Name = "購買地精金幣";
        item.grade = 5;
        item.special = 5;
        item.openGo.Add(null);
        yuanBaoList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[0];
        item.Name = "冒險關卡";
        item.grade = 4;
        item.openGo.Add(maoXianPanel);
        yuanBaoList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[8];
        item.Name = "每日答題";
        item.grade = 4;
        item.openRiChange += riChangHuoDong.GetComponent<RiChang>().openDaTi;
        item.isEvent = true;
        item.openGo.Add(meiRiDaTiPanel);
        yuanBaoList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[8];
        item.Name = "領地之爭";
        item.grade = 3;
        item.openRiChange += riChangHuoDong.GetComponent<RiChang>().openLingDi;
        item.openGo.Add(lingDiPanel);
        item.isEvent = true;
        yuanBaoList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[6];
        item.Name = "出售物品";
        item.grade = 3;
        item.openGo.Add(wuPinPanel);
        yuanBaoList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[10];
        item.Name = "挑戰好友";
        item.grade = 4;
        item.talkId = 8;
        // Combines special 6, which turns off overrideSorting on the friend panel's Canvas, with
        // talkId 8, whose dialogue callback turns it back on.
        item.special = 6;
        item.openGo.Add(friendPanel);
        yuanBaoList.Add(item);
    }

    /// <summary>
    /// Builds five entries. Special 1 opens the shop and then calls ShopManager.select with the
    /// "zuanshi" key. Special 4 runs a lambda that opens the DanTiao dialog through RiChang.
    /// </summary>
    void InitJingYan()
    {
        AssistantItemInfo item = new AssistantItemInfo();
        item.icon = iconOriginal[0];
        item.Name = "冒險關卡";
        item.grade = 5;
        item.openGo.Add(maoXianPanel);
        jingYanList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[4];
        item.Name = "商店購買經驗藥水";
        item.grade = 4;
        item.openGo.Add(shopsPanel);
        item.special = 1;
        jingYanList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[8];
        item.Name = "單挑之王魔票兌換經驗藥水";
        item.grade = 4;
        item.openDanTiaoEvt += () =>
        {
            riChangHuoDong.GetComponent<RiChang>().opeDanTiao("dialog/DanTiao");
        };
        item.special = 4;
        item.openGo.Add(null);
        jingYanList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[10];
        item.Name = "挑戰好友";
        item.grade = 4;
        item.talkId = 8;
        item.special = 6;
        item.openGo.Add(friendPanel);
        jingYanList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[2];
        item.Name = "挑戰競技場";
        item.grade = 4;
        item.openGo.Add(jingJiChangPanel);
        jingYanList.Add(item);
    }

    /// <summary>
    /// Builds five entries. Because the second entry has a path, its button instantiates
    /// dialog/jiYinTiQu under Window/dialog instead of opening openGo, and its talkId 5 adds a
    /// dialogue.
    /// </summary>
    void InitZhuangBei()
    {
        AssistantItemInfo item = new AssistantItemInfo();
        item.icon = iconOriginal[8];
        item.Name = "通靈神殿";
        item.openDanTiaoEvt += () => 
        {
            riChangHuoDong.GetComponent<RiChang>().opeTongLing("dialog/tongling");
        };
        item.special = 4;
        item.grade = 5;
        item.openGo.Add(null);
        zhuangBeiList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[1];
        item.Name = "裝備提取";
        item.grade = 5;
        item.openGo.Add(null);
        item.path = "dialog/jiYinTiQu";
        item.talkId = 5;
        zhuangBeiList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[8];
        item.Name = "考古";
        item.openRiChange += riChangHuoDong.GetComponent<RiChang>().openDaoMu;
        item.grade = 5;
        item.openGo.Add(kaoGuPanel);
        item.isEvent = true;
        zhuangBeiList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[0];
        item.Name = "冒險關卡";
        item.grade = 4;
        item.openGo.Add(maoXianPanel);
        zhuangBeiList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[8];
        item.Name = "燃燒軍團";
        item.openRiChange += riChangHuoDong.GetComponent<RiChang>().opeRanShao;
        item.grade = 3;
        item.openGo.Add(ranShaoPanel);
        item.isEvent = true;
        zhuangBeiList.Add(item);
    }

    /// <summary>
    /// Builds three entries: two daily events bound to RiChang methods and the tribe shop, which is
    /// reached by path.
    /// </summary>
    void InitBaozi()
    {
        AssistantItemInfo item = new AssistantItemInfo();
        item.icon = iconOriginal[8];
        item.Name = "領地之爭";
        item.grade = 5;
        item.openRiChange += riChangHuoDong.GetComponent<RiChang>().openLingDi;
        item.openGo.Add(lingDiPanel);
        item.isEvent = true;
        baoZiList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[8];
        item.Name = "千層塔";
        item.grade = 5;
        item.openRiChange += riChangHuoDong.GetComponent<RiChang>().openQianCeng;
        item.openGo.Add(qianCengTaPanel);
        item.isEvent = true;
        baoZiList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[7];
        item.Name = "部落商店";
        item.grade = 4;
        item.openGo.Add(null);
        item.path = "dialog/buluo";
        baoZiList.Add(item);
    }

    /// <summary>
    /// Builds six entries. Four of them open the same creature panel and differ only in talkId 1 to
    /// 4, so each shows a different TalkInfo dialogue.
    /// </summary>
    void InitShuXing()
    {
        AssistantItemInfo item = new AssistantItemInfo();
        item.icon = iconOriginal[5];
        item.Name = "生物加點";
        item.grade = 5;
        item.openGo.Add(shengWuPanel);
        shuXingList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[9];
        item.Name = "天賦加點";
        item.openDanTiaoEvt += tianFuPanel.GetComponent<TalentSystem>().OpenTalentSystem;
        item.grade = 4;
        item.openGo.Add(null);
        item.special = 4;
        shuXingList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[5];
        item.Name = "穿戴裝備";
        item.grade = 4;
        item.talkId = 1;
        item.openGo.Add(shengWuPanel);
        shuXingList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[5];
        item.Name = "植入孢子";
        item.grade = 4;
        item.talkId = 2;
        item.openGo.Add(shengWuPanel);
        shuXingList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[5];
        item.Name = "學習技能";
        item.grade = 4;
        item.talkId = 4;
        item.openGo.Add(shengWuPanel);
        shuXingList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[0];
        item.Name = "提升等級";
        item.grade = 3;
        item.talkId = 3;
        item.openGo.Add(maoXianPanel);
        shuXingList.Add(item);
    }

    /// <summary>
    /// Builds four entries: two shop or panel entries, a path entry and a creature panel entry with
    /// a dialogue.
    /// </summary>
    void InitShuLianDu()
    {
        AssistantItemInfo item = new AssistantItemInfo();
        item.icon = iconOriginal[4];
        item.Name = "商店購買特訓藥水";
        item.grade = 5;
        item.openGo.Add(shopsPanel);
        shuLianDuList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[7];
        item.Name = "部落貢獻";
        item.grade = 5;
        item.talkId = 6;
        item.openGo.Add(null);
        item.path = "dialog/buluo";
        // This second assignment leaves talkId at 7, replacing the 6 set above, so the button
        // shows the TalkInfo(7) text.
        item.talkId = 7;
        shuLianDuList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[5];
        item.Name = "獻祭生物";
        item.grade = 4;
        item.talkId = 6;
        item.openGo.Add(shengWuPanel);
        shuLianDuList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[0];
        item.Name = "冒險關卡";
        item.grade = 3;
        item.openGo.Add(maoXianPanel);
        shuLianDuList.Add(item);
    }

    /// <summary>
    /// Builds three entries. Special 2 opens the shop and then calls monsterItemClick on its
    /// ShopManager.
    /// </summary>
    void InitShengWu()
    {
        AssistantItemInfo item = new AssistantItemInfo();
        item.icon = iconOriginal[3];
        item.Name = "創造生物";
        item.grade = 5;
        item.openGo.Add(chuangZhaoPanel);
        shengWuList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[4];
        item.Name = "商店生物交易";
        item.grade = 4;
        item.special = 2;
        item.openGo.Add(shopsPanel);
        shengWuList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[0];
        item.Name = "冒險關卡捕抓";
        item.grade = 3;
        item.openGo.Add(maoXianPanel);
        shengWuList.Add(item);
    }

    /// <summary>
    /// Builds three entries: a daily event, a shop entry with special 1 and a plain panel entry.
    /// </summary>
    void InitCangBaoTu()
    {
        AssistantItemInfo item = new AssistantItemInfo();
        item.icon = iconOriginal[8];
        item.Name = "每日答題";
        item.grade = 5;
        item.openRiChange += riChangHuoDong.GetComponent<RiChang>().openDaTi;
        item.isEvent = true;
        item.openGo.Add(meiRiDaTiPanel);
        cangBaoTuList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[4];
        item.Name = "商店購買藏寶圖";
        item.grade = 5;
        item.openGo.Add(shopsPanel);
        item.special = 1;
        cangBaoTuList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[0];
        item.Name = "整點挑戰異域使者";
        item.grade = 4;
        item.openGo.Add(maoXianPanel);
        cangBaoTuList.Add(item);
    }

    /// <summary>
    /// Builds five entries covering every kind of action: special 4 lambdas into RiChang, a plain
    /// panel, a path and the ranking event through openPaiWei.
    /// </summary>
    void InitJiFen()
    {
        AssistantItemInfo item = new AssistantItemInfo();
        item = new AssistantItemInfo();
        item.icon = iconOriginal[8];
        item.Name = "挑戰單挑之王";
        item.grade = 5;
        item.openDanTiaoEvt += () =>
        {
            riChangHuoDong.GetComponent<RiChang>().opeDanTiao("dialog/DanTiao");
        };
        item.special = 4;
        item.openGo.Add(null);
        jiFenList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[2];
        item.Name = "挑戰競技場";
        item.grade = 5;
        item.openGo.Add(jingJiChangPanel);
        jiFenList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[5];
        item.Name = "部落戰爭";
        item.grade = 5;
        item.openGo.Add(null);
        item.path = "dialog/buluo";
        jiFenList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[8];
        item.Name = "小遊戲大挑戰排名前十";
        item.grade = 4;
        item.special = 4;
        // Opens the everyDayGame dialog through RiChang when the button is clicked.
        item.openDanTiaoEvt += () =>
        {
            riChangHuoDong.GetComponent<RiChang>().opeMinGame("dialog/everyDayGame");
        };
        item.openGo.Add(null);
        jiFenList.Add(item);

        item = new AssistantItemInfo();
        item.icon = iconOriginal[8];
        item.Name = "排位賽突破段位";
        item.grade = 4;
        item.openRiChange += riChangHuoDong.GetComponent<RiChang>().openPaiWei;
        item.openGo.Add(paiWeiPanel);
        item.isEvent = true;
        jiFenList.Add(item);
    }

    /// <summary>
    /// The null check is needed because many entries store null in openGo and act only through
    /// special or path. Opening itself is handed to showGM.
    /// </summary>
    void OpenGm(GameObject Gm)
    {
        if (Gm != null)
            AppGlobal.UM.showGmScritp.showGM(Gm);
    }

    /// <summary>
    /// Sets the parent on AppGlobal.UM before asking it to instantiate the prefab at path.
    /// RefreshItem always passes the Window/dialog transform as TF.
    /// </summary>
    void InstantiateGm(string path, Transform TF)
    {
        AppGlobal.UM.setParent(TF);
        AppGlobal.UM.instenceGm(path);
    }

    /// <summary>
    /// Rebuilds the grid from list when isOn is true and does nothing when it is false. For each
    /// entry it sets the icon, name and stars, then adds click listeners of the right kind: a path
    /// entry instantiates a prefab, an entry with no path that is not an event opens openGo and
    /// then runs its special action, and an event entry goes through AddEvent. A button runs its
    /// listeners in the order they were added.
    /// </summary>
    public void RefreshItem(bool isOn, List<AssistantItemInfo> list)
    {
        if (isOn)
        {
            // Old rows are destroyed first. The new rows are parented afterwards, so the destroy
            // loop never touches them.
            CleanItem();
            for (int i = 0; i < list.Count; i++)
            {
                GameObject element = UnityEngine.Object.Instantiate(itemPre);
                element.transform.SetParent(itemGrid, false);
                element.transform.Find("icon").GetComponent<Image>().overrideSprite = list[i].icon;
                element.transform.Find("Name").GetComponent<Text>().text = list[i].Name;
                // Turns on the first grade children of Grade. For example, grade 4 activates
                // children 0 to 3 and leaves the rest as they are in the prefab. A grade larger
                // than the child count makes GetChild throw.
                for(int j=0; j<list[i].grade; j++)
                {
                    element.transform.Find("Grade").GetChild(j).gameObject.SetActive(true);
                }
                Button BT = element.transform.Find("Button").GetComponent<Button>();
                // The lambdas capture these copies, temp here and temp2 below. If they captured i
                // or k directly, every click would read the final loop value, which is past the
                // end of the list.
                int temp = i;
                // Runs once per openGo element. Every entry in this file adds exactly one element,
                // so each kind of listener is added once per button.
                for (int k = 0; k < list[i].openGo.Count; k++)
                {
                    int temp2 = k;
                    // A path entry does not use openGo or special. It instantiates the prefab and
                    // then closes the screen.
                    if(list[temp].path != null)
                    {
                        BT.onClick.AddListener(() => 
                        {
                            InstantiateGm(list[temp].path, GameObject.Find("Window/dialog").transform);
                            exit();
                        });
                    }
                    if (list[temp].path == null && !list[temp].isEvent)
                    {
                        BT.onClick.AddListener(() =>
                        {
                            OpenGm(list[temp].openGo[temp2]);
                            // special picks a follow-up to run after the panel opens. A value of
                            // 0, or any value not listed below, adds nothing.
                            switch (list[temp].special)
                            {
                                case 1:
                                    shopsPanel.GetComponent<ShopManager>().select("zuanshi");
                                    break;
                                case 2:
                                    shopsPanel.GetComponent<ShopManager>().monsterItemClick();
                                    break;
                                case 3:
                                    // Opens the xianji object found in Awake.
                                    OpenGm(xianJiItem);
                                    break;
                                case 4:
                                    list[temp].openDanTiaoEvt();
                                    break;
                                case 5:
                                    AppGlobal.UM.messageRect.showMessage("金幣可以通過冒險，活動，任務獲得。也可以在交易中心購買【地精的金幣】直接獲得金幣噢！");
                                    // The message and the exchange dialog appear together; the key
                                    // and the two nulls are passed through as given.
                                    AppGlobal.UM.diamondExchangeUICtrl.openDialog("13", null, null);
                                    break;
                                case 6:
                                    // Turns off the friend panel's sorting override. The talkId 8
                                    // listener is added later and runs after this one, and its
                                    // dialogue callback turns the override back on.
                                    friendPanel.GetComponent<Canvas>().overrideSorting = false;
                                    break;
                                case 7:
                                    AppGlobal.UM.messageRect.showMessage("名望可以通過冒險，活動，任務獲得。也可以在交易中心購買【名望錄】直接獲得名望噢！");
                                    AppGlobal.UM.diamondExchangeUICtrl.openDialog("1100", null, null);
                                    break;
                                case 8:
                                    // Shows shuLianDuList and turns on tab 6 so the tabs match the
                                    // grid. The return skips exit, so the screen stays open.
                                    RefreshItem(true, shuLianDuList);
                                    TogList[6].isOn = true;
                                    return;
                                case 9:
                                    shopsPanel.GetComponent<ShopManager>().openJFShop();
                                    break;
                            }
                            // Closes the screen after the panel and its follow-up have run.
                            exit();
                        });
                    }
                    if (list[temp].isEvent)
                    {
                        // Event entries go through AddEvent, which activates riChangHuoDong before
                        // calling the RiChang method.
                        AddEvent(BT, list[temp].openRiChange, list[temp].openGo[temp2]);
                    }
                }
                // Added after the openGo listeners, so a click runs the panel action first and
                // starts the dialogue afterwards.
                if(list[temp].talkId != 0)
                {
                    BT.onClick.AddListener(() => 
                    {
                        // TalkInfo turns the id into lines of dialogue. The callback passed to
                        // startTk does something only for talkId 8.
                        AppGlobal.UM.TK.startTk(TalkInfo(list[temp].talkId), () =>
                        {
                            if(list[temp].talkId == 8)
                            {
                                friendPanel.GetComponent<Canvas>().overrideSorting = true;
                            }
                        });
                    });
                }
            }
        }
    }

    /// <summary>
    /// Replaces the grid with seven description rows, indices 0 to 6. Each row takes zhongZuIcon[i]
    /// and the text from zhongZuInfo(i). Like RefreshItem it ignores the off state, and these rows
    /// get no button listeners.
    /// </summary>
    void RefreshZhongZu(bool isOn)
    {
        if (isOn)
        {
            CleanItem();
            for (int i = 0; i <= 6; i++)
            {
                GameObject element = UnityEngine.Object.Instantiate(zhongZuItemPre);
                element.transform.SetParent(itemGrid, false);
                element.transform.Find("icon").GetComponent<Image>().overrideSprite = zhongZuIcon[i];
                element.transform.Find("Info").GetComponent<Text>().text = zhongZuInfo(i);
            }
        }
    }

    /// <summary>
    /// Returns one line of dialogue for talkId 1 to 8. Every line uses the same speaker and head id
    /// with isLeft false, and any other id gives an empty list.
    /// </summary>
    List<TalkContentModel> TalkInfo(int index)
    {
        List<TalkContentModel> contentList = new List<TalkContentModel>(); // 对话信息
        switch (index)
        {
            case 1:
                contentList.Add(new TalkContentModel { nickName = "洛怡", content = "在右側物品欄選擇一件裝備，為你的生物裝上合適的裝備可以極大提升生物的戰斗屬性", headId = "141", isLeft = false });
                break;
            case 2:
                contentList.Add(new TalkContentModel { nickName = "洛怡", content = "點擊生物<color=yellow>【操作】</color>按鈕，選擇<color=yellow>【孢子】</color>選項，可以使用你所擁有的孢子為你的生物增強屬性", headId = "141", isLeft = false });
                break;
            case 3:
                contentList.Add(new TalkContentModel { nickName = "洛怡", content = "挑戰冒險關卡獲取經驗，升級生物能穩步加強生物屬性", headId = "141", isLeft = false });
                break;
            case 4:
                contentList.Add(new TalkContentModel { nickName = "洛怡", content = "在右側物品欄選擇盤古石，給你的生物學習盤古石上的技能可以極大提升生物的戰斗能力", headId = "141", isLeft = false });
                break;
            case 5:
                contentList.Add(new TalkContentModel { nickName = "洛怡", content = "使用鑽石進行裝備提取，有大概率獲得極品裝備", headId = "141", isLeft = false });
                break;
            case 6:
                contentList.Add(new TalkContentModel { nickName = "洛怡", content = "選擇你想要獻祭的生物，點擊<color=yellow>【操作】</color>按鈕，選擇<color=yellow>【獻祭】</color>選項就可以為你對應種族增加熟練度", headId = "141", isLeft = false });
                break;
            case 7:
                contentList.Add(new TalkContentModel { nickName = "洛怡", content = "進入部落并為部落作出鑽石或者金幣貢獻，可以獲得不少熟練度", headId = "141", isLeft = false });
                break;
            case 8:
                contentList.Add(new TalkContentModel { nickName = "洛怡", content = "點擊好友頭像，從菜單中選擇<color=yellow>【挑戰】</color>按鈕即可挑戰好友，每日前10次挑戰皆可獲得獎勵", headId = "141", isLeft = false });
                break;
        }
        return contentList;
    }
    
    /// <summary>
    /// For indices 0 to 6, returns rich text made of a description, a newline and a second line
    /// wrapped in a color tag. Any other index gives null, but RefreshZhongZu never asks for one.
    /// </summary>
    string zhongZuInfo(int index)
    {
        string zhongZuIn;
        switch (index)
        {
            case 0:
                zhongZuIn = "亡靈偏會使用毒,切后排,魔法攻擊,擅長各種減益BUFF，制造混亂，反間計等！強大的【不死尸魂】使得他們不會輕易的死亡。\n" +
                "<color=#22D700FF>特點：額外魔法值+15;技能套路多，搭配需求高，腦子需求值極高</color>";
                break;
            case 1:
                zhongZuIn = "獸族戰士技能偏重物理能力,有前排的肉也有攻擊較高的物理輸出,適合新人。\n" +
                    "<color=#22D700FF>特點：額外暴擊+5%;簡單，暴力，腦力需求值較低</color>";
                break;
            case 2:
                zhongZuIn = "娜迦種族偏重魔法輸出,大部分魔法輸出,面對高護甲的敵人物理輸出打不動的時候，娜迦種族的魔法技能就是他們的克星。\n" +
                    "<color=#22D700FF>特點：額外特攻+5%極高的魔法傷害能力，但這往往需要冒險者們更強健的大腦去搭配她們！</color>";
                break;
            case 3:
                zhongZuIn = "巨巖偏重物理防守，屬于肉盾類型,輸出一般,前排的佼佼者，但是特別該種族大多的生物都懼怕魔法攻擊。\n" +
                    "<color=#22D700FF>特點：額外生命值10%;簡單，堅硬，腦力需求值較低</color>";
                break;
            case 4:
                zhongZuIn = "普通種族的技能全面，配合靈活，生物相對容易獲得，是魔之谷上最基礎的種族。\n " +
                   "<color=#22D700FF>特點：額外攻擊力+5%;容易入手，能力全面，適合遊戲前期使用</color>";
                break;
            case 5:
                zhongZuIn = "精靈偏重輔助，大部分技能是輔助技能，加血,加攻擊各種增益buff讓他們非常強大的后排輔助。\n" +
                    "<color=#22D700FF>特點：額外觸發率+5%;好的輔助在腦力值到120的玩家手里就是一個縱橫天下，搭配需求高。智力過低的玩家請勿選擇</color>";
                break;
            case 6:
                zhongZuIn = "龍族是魔之谷上強大的種族，初始屬性與成長總值都有著得天獨厚的優勢，強大同時意味著他們非常罕有。 \n" +
                    "<color=#22D700FF>特點：額外靈氣+8%;屬性強大，難以獲得，是強大冒險者們的寵兒</color>";
                break;
            default:
                zhongZuIn = null;
                break;
        }
        return zhongZuIn;
    }

    /// <summary>
    /// On click, activates riChangHuoDong, then passes the entry's panel to the ResultEvent, then
    /// closes the screen.
    /// </summary>
    void AddEvent(Button Bt, ResultEvent re, GameObject go)
    {
        Bt.onClick.AddListener(() =>
        {
            riChangHuoDong.gameObject.SetActive(true);
            re(go);
            exit();
        });
    }

    /// <summary>
    /// Indexing by i while destroying works because Unity's Destroy takes effect only at the end of
    /// the frame, so childCount and the order of the children stay the same inside the loop.
    /// </summary>
    void CleanItem()
    {
        for(int i=0; i<itemGrid.childCount; i++)
        {
            Destroy(itemGrid.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Removes this screen's own GameObject through AppGlobal.UM. All click actions call this
    /// except the special 8 action and the dialogue listener.
    /// </summary>
    public void exit()
    {
        AppGlobal.UM.destroyGm(gameObject);
    }
}
