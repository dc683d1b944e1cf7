/*
 * Plays back a battle that arrives fully computed as JSON, then shows the result screen. startPK
 * checks and stores the input and starts loadResource, which places the monsters, preloads effect
 * and buff assets and starts the action loop. animOver is that loop: it takes the current round
 * (huihe) and action index (gjjc) from pkLogo, hands the action to MoveControl, and is called
 * again either by MoveControl's animOver event or by its own coroutines. After the last round it
 * calls pkOver, which shows the win or lose screen, stars and capture rewards. ClosePk then either
 * replays the stored battle or tears everything down and raises pkClose.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using LitJson;
using DG.Tweening;

/// <summary>
/// Drives one battle at a time; isPking guards re-entry until ClosePk clears it.
/// </summary>
public class PKControl : MonoBehaviour
{
    /// <summary>
    /// Callback type used both for the pkClose event and for the handler startPK receives and keeps
    /// for replays.
    /// </summary>
    public delegate void PkCloseHandle();

    public UIUtilManager UM;
    public GameObject gongLvBt;
    public MoveControl MC;
    public GameObject pkView;
    public Transform maoxGuan;
    public Text huiheTxt;
    public GameObject PkResultDialog;

    public string shengliWoWPlayer;

    public Sprite[] bgList;
    public Image bgView;
    private int starGrade = 0;
    /// <summary>
    /// Maps each monster's index in guaiWuInfo to its pkPostion from the first playback, so a
    /// replay can put every monster back in the same slot.
    /// </summary>
    private Dictionary<int, string> oldPoList = new Dictionary<int, string>();


    /// <summary>
    /// Set by tiaoGuo; the next animOver then ends the battle at once instead of playing the next
    /// action.
    /// </summary>
    bool isTiaoGuo = false;
    public HttpGetMsg HG;
    public GameObject skipGm;
    public JiangLi JL;
    public AudioClip audioShengLi;
    public AudioClip audioShiBai;
    /// <summary>
    /// Blocks a second pkOver for the same battle; startPK resets it.
    /// </summary>
    bool pkOvering = false;
    private AudioClip finishAudio;

    public Text jiaSuTxt;
    public PKMonsterDescript moInfoGm;
    public GameObject skDesGm;
    public MonsterExtItemModel monsterExpItem;
    public Transform monsterExpItemParent;

    public Animator pkLoad;

    public Transform[] nameTxts;

    public JsonData buzhuaData;

    [HideInInspector]
    public bool isPking = false;

    /// <summary>
    /// The lost* fields keep the last startPK arguments so ClosePk(false) can replay the same
    /// battle.
    /// </summary>
    JsonData lostJd;
    string[] lostPkName;
    PkCloseHandle lostPl;
    int lostBgIndex;
    /// <summary>
    /// True while a battle is a replay; startPK then keeps the stored JSON and capture data, and
    /// loadResource restores slots from oldPoList.
    /// </summary>
    bool isMv = false;
    private Transform tempChatParent;
    public Transform charsGm;
    /// <summary>
    /// Round after which the skip button appears; startPK recomputes it from VIP level.
    /// </summary>
    private int needHuihe = 4;

    /// <summary>
    /// Level passed to the result and strategy dialogs; -1 means none and hides the skip button, -2
    /// makes tiaoGuo refuse. pkOver resets it to -1 and a replay sets it to 0.
    /// </summary>
    public int currentMaoXianLv = -1;

    /// <summary>
    /// Raised once by ClosePk(true). startPK assigns it rather than adding to it, so only the
    /// latest handler is called.
    /// </summary>
    public event PkCloseHandle pkClose;
    private string maoXianGuanQia = "1";
    /// <summary>
    /// Data for each left-side monster keyed by its 1-based pkPostion, filled by addMonsToSence and
    /// read by canMonInfoClick.
    /// </summary>
    [HideInInspector]
    public Dictionary<int, JsonData> monsterLeftList;
    /// <summary>
    /// Same as monsterLeftList, for side "2".
    /// </summary>
    [HideInInspector]
    public Dictionary<int, JsonData> monsterRightList;

    public GameObject shengjiGm;
    public GameObject shibaiGm;

    /// <summary>
    /// Subscribing here is what keeps the loop going: when MoveControl finishes an action animation
    /// it raises animOver, which plays the next action.
    /// </summary>
    void Start()
    {
        MC.animOver += animOver;

    }

    public Transform starPanel;

    /// <summary>
    /// Created in Awake so they exist before any startPK call can fill them.
    /// </summary>
    void Awake()
    {
        monsterLeftList = new Dictionary<int, JsonData>();
        monsterRightList = new Dictionary<int, JsonData>();
    }

    public void init()
    {
        MC.init();
    }

    /// <summary>
    /// Skip handler: speeds time to 5x and sets isTiaoGuo, so the animation in progress runs fast
    /// and the next animOver goes straight to pkOver. A second press while skipping only shows a
    /// message.
    /// </summary>
    public void tiaoGuo()
    {
        if (isTiaoGuo)
        {
            UM.messageRect.showMessage("戰斗結算中。");
            return;
        }
        if (currentMaoXianLv == -2)
        {
            UM.messageRect.showMessage("該戰斗為即時戰斗，無法跳過戰斗噢！");
            return;
        }
        skipGm.SetActive(false);

        isTiaoGuo = true;
        // Turned back on in pkOver.
        HG.isGetMsg = false;
        if (Time.timeScale != 5f)
        {
            Time.timeScale = 5f;
        }
    }


    /// <summary>
    /// Ends playback: restores normal time, stops the loop by clearing isGoPkAnim, shows the result
    /// dialog, the capture dialog, the star grade and win or lose effects.
    /// </summary>
    public void pkOver()
    {
        if (pkOvering)
        {
            Debug.LogError("重復OVerPk");
            return;
        }
        pkOvering = true;
        Time.timeScale = 1f;
        HG.isGetMsg = true;
        UM.pkEftList.Clear();
        currentMaoXianLv = -1;
        // With isGoPkAnim false, any late animOver call only sets pkStop instead of playing more
        // actions.
        isGoPkAnim = false;
        pkStop = false;
        UM.setActiveForAnim(PkResultDialog, true, 0, true, true);
        // buzhuaData is cleared right after, and a replay does not reload it, so the capture
        // dialog appears only once per battle.
        if (buzhuaData != null && buzhuaData.Count > 0)
        {
            BuZhuo bz = GameObject.Instantiate(Resources.Load<BuZhuo>("dialog/buzhuaDG"));
            bz.transform.SetParent(pkView.transform, false);
            bz.init(buzhuaData);
        }
        buzhuaData = null;

        // Stars for the grade animate in from 5x and clear to white; the rest come in grey from
        // 2x. All are staggered 0.4 + i*0.3 seconds; for starGrade 2 the delays are 0.4 and 0.7
        // for the earned stars and 1.0 for the grey one. A replay passes no star, so it shows no
        // panel.
        if (starGrade > 0)
        {
            starPanel.gameObject.SetActive(true);
            for (int i = 0; i < 3; i++)
            {
                if (i < starGrade)
                {
                    Image im = starPanel.GetChild(i).GetComponent<Image>();
                    im.color = new Color(1, 1, 1, 0);
                    im.rectTransform.localScale = new Vector3(5f, 5f, 5f);
                    im.DOColor(new Color(1, 1, 1, 1), 0.5f).SetDelay(0.4f + i * 0.3f);
                    im.rectTransform.DOScale(new Vector3(1, 1, 1), 0.5f).SetDelay(0.4f + i * 0.3f).SetEase(Ease.OutSine);
                }
                else
                {
                    Image im = starPanel.GetChild(i).GetComponent<Image>();
                    im.color = new Color(0.4f, 0.4f, 0.4f, 0);
                    im.rectTransform.localScale = new Vector3(2f, 2f, 2f);
                    im.DOColor(new Color(0.4f, 0.4f, 0.4f, 1), 0.5f).SetDelay(0.4f + i * 0.3f);
                    im.rectTransform.DOScale(new Vector3(1, 1, 1), 0.5f).SetDelay(0.4f + i * 0.3f).SetEase(Ease.OutSine); ;
                }
            }
            Image[] maoImags = maoxGuan.GetComponentsInChildren<Image>();
            // Lights as many stage-marker images as the saved star count for this stage, then asks
            // the Adventure window to recount its map total.
            for (int i = 0; i < UserInfoJH.userStarInfo[maoXianGuanQia]; i++)
            {
                maoImags[i].color = new Color(1, 1, 1, 1);
            }
            Adventure adv = GameObject.Find("Window/Adventure").GetComponent<Adventure>();
            adv.ReshMapSumStar();
        }
        else
        {
            starPanel.gameObject.SetActive(false);
        }
        // The server sends "1" when the player won; anything else is handled as a loss.
        if (shengliWoWPlayer == "1")
        {
            UM.playAudio(audioShengLi,false);
            UM.setActiveForAnim(shengjiGm, true, 0.3f);
            // The blocker stops input for 0.3 seconds while the result panel animates in.
            UM.pingBi.SetActive(true);
            Invoke("ClosePingBi",0.3f);
            WinAnim();
        }
        else
        {
            UM.playAudio(audioShiBai,false);
            UM.setActiveForAnim(shibaiGm,true,0.3f);
            UM.pingBi.SetActive(true);
            Invoke("ClosePingBi",0.3f);
            LoseAnim();
            // After a loss a short dialogue line is queued through the talk system.
            List<TalkContentModel> tkms = new List<TalkContentModel>();
            tkms.Add (new TalkContentModel(){nickName = "洛怡", content = "勝敗乃常事，快去<color=yellow>提升生物等級，升級天賦，提升種族熟練度，更換強力生物、裝備或者給生物挑選一個好的站位</color>，再試試！",headId="141",isLeft=false});
            UM.TK.startTk(tkms, null);
        }

        // If the reward item panel is visible it pops in from 5x to 1x over one second.
        if (JL.wpImg.transform.parent.gameObject.activeSelf)
        {
            JL.wpImg.rectTransform.parent.localScale = new Vector3(5, 5, 5);
            JL.wpImg.rectTransform.parent.DOScale(1, 1f);
        }
        // Undoes the reparenting that loadResource does for the same condition, putting charsGm
        // back under its saved parent.
        if(UM.maoxianLevel>9){
            charsGm.SetParent(tempChatParent);
        }


    }
    void ClosePingBi(){
        UM.pingBi.SetActive(false);
    }

    /// <summary>
    /// Loss wings: old tweens are killed and the angle reset first, so repeated calls do not stack
    /// loops; then each wing swings between 30 and 10 degrees on z every 2 seconds forever.
    /// </summary>
    void LoseAnim()
    {
        RectTransform tempWingRight = shibaiGm.transform.Find("WingRight").GetComponent<RectTransform>();
        RectTransform tempWingLeft = shibaiGm.transform.Find("WingLeft").GetComponent<RectTransform>();

        tempWingLeft.DOKill();
        tempWingRight.DOKill();
        tempWingLeft.localEulerAngles = new Vector3(0, 180, 30);
        tempWingRight.localEulerAngles = new Vector3(0, 0, 30);
        tempWingRight.DOLocalRotate(new Vector3(0, 0, 10), 2, RotateMode.Fast).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);

        tempWingLeft.DOLocalRotate(new Vector3(0, 180, 10), 2, RotateMode.Fast).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);

    }

    /// <summary>
    /// Stops the loss tweens, restores the wings' start angles and hides the loss panel.
    /// </summary>
    void CleanLoseAnim()
    {
        RectTransform tempWingRight = shibaiGm.transform.Find("WingRight").GetComponent<RectTransform>();
        RectTransform tempWingLeft = shibaiGm.transform.Find("WingLeft").GetComponent<RectTransform>();
        tempWingLeft.DOKill();
        tempWingRight.DOKill();
        tempWingLeft.localEulerAngles = new Vector3(0, 180, 30);
        tempWingRight.localEulerAngles = new Vector3(0, 0, 30);
        shibaiGm.SetActive(false);
    }
    /// <summary>
    /// Win wings start at -25 degrees and 0.7 scale with the first four children straightened.
    /// After 0.3 seconds they snap to full size and to 9 degrees, then sway between 9 and 0
    /// forever, each child feather looping to -10 with a 0.1 second stagger. Each wing needs at
    /// least four children.
    /// </summary>
    void WinAnim()
    {
        RectTransform winngRight = shengjiGm.transform.Find("WingRight").GetComponent<RectTransform>();
        RectTransform winngLeft = shengjiGm.transform.Find("WingLeft").GetComponent<RectTransform>();
        shengjiGm.transform.Find("effect").gameObject.SetActive(true);
        winngLeft.DOKill();
        winngRight.DOKill();
        winngRight.localEulerAngles = new Vector3(0, 0, -25);
        winngLeft.localEulerAngles = new Vector3(0, 180, -25);

        winngRight.localScale = new Vector3(.7f, 0.7f, 1f);
        winngLeft.localScale = new Vector3(.7f, 0.7f, 1f);

        for (int i = 0; i < 4; i++)
        {
            winngRight.GetChild(i).transform.localEulerAngles = Vector3.zero;
        }
        for (int i = 0; i < 4; i++)
        {
            winngLeft.GetChild(i).transform.localEulerAngles = Vector3.zero;
        }


        winngRight.DOScale(Vector3.one, 0.25f).SetEase(Ease.Flash).SetDelay(0.3f);
        winngRight.DOLocalRotate(new Vector3(0, 0, 9), 0.3f, RotateMode.Fast).SetEase(Ease.Flash).SetDelay(0.3f).OnComplete(() =>
        {
            winngRight.DOLocalRotate(new Vector3(0, 0, 0), 1.5f, RotateMode.Fast).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
            for (int i = 0; i < 4; i++)
            {
                winngRight.GetChild(i).transform.DOLocalRotate(new Vector3(0, 0, -10), 1.5f, RotateMode.Fast).SetEase(Ease.InOutSine).SetDelay(i * 0.1f).SetLoops(-1, LoopType.Yoyo);
            }
        });
        winngLeft.DOScale(Vector3.one, 0.25f).SetEase(Ease.Flash).SetDelay(0.3f);
        winngLeft.DOLocalRotate(new Vector3(0, 180, 9), 0.3f, RotateMode.Fast).SetEase(Ease.Flash).SetDelay(0.3f).OnComplete(() =>
        {
            winngLeft.DOLocalRotate(new Vector3(0, 180, 0), 1.5f, RotateMode.Fast).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
            for (int i = 0; i < 4; i++)
            {
                winngLeft.GetChild(i).transform.DOLocalRotate(new Vector3(0, 0, -10), 1.5f, RotateMode.Fast).SetEase(Ease.InOutSine).SetDelay(i * 0.1f).SetLoops(-1, LoopType.Yoyo);
            }
        });
    }

    /// <summary>
    /// Kills the win tweens on both wings and their four children, sets the wing angles and hides
    /// the win panel.
    /// </summary>
    void CleanWinAnim()
    {
        RectTransform winngRight = shengjiGm.transform.Find("WingRight").GetComponent<RectTransform>();
        RectTransform winngLeft = shengjiGm.transform.Find("WingLeft").GetComponent<RectTransform>();
        winngLeft.DOKill();
        winngRight.DOKill();

        winngRight.eulerAngles = new Vector3(0, 0, -25);
        winngLeft.eulerAngles = new Vector3(0, 180, -25);
        for (int i = 0; i < 4; i++)
        {
            winngRight.GetChild(i).transform.DOKill();
        }
        for (int i = 0; i < 4; i++)
        {
            winngLeft.GetChild(i).transform.DOKill();
        }
        shengjiGm.SetActive(false);
    }

    /// <summary>
    /// Tears down the battle view, restores the music and frees unused assets. isClose false
    /// replays the stored battle through startPK; isClose true clears the stored data and raises
    /// pkClose.
    /// </summary>
    public void ClosePk(bool isClose)
    {
        Time.timeScale = 1f;
        JhDataInfo.clearAllGm(monsterExpItemParent);
        skDesGm.SetActive(false);
        moInfoGm.gameObject.SetActive(false);
        CleanWinAnim();
        CleanLoseAnim();
        MC.pkDispose();
        JL.gameObject.SetActive(false);
        JL.msgTxt.gameObject.SetActive(false);
        JL.wpTxt.transform.parent.gameObject.SetActive(false);
        UM.audioSource.Stop();
        UM.playBackMusic(finishAudio, 0.6f);
        pkView.SetActive(false);
        Resources.UnloadUnusedAssets();
        GC.Collect();
        // Must be cleared before the replay call below, or startPK's isPking guard rejects it.
        isPking = false;
        if (!isClose)
        {
            isMv = true;
            currentMaoXianLv = 0;
            startPK(lostJd, lostPkName, lostPl, lostBgIndex);
        }
        else
        {
            lostJd = null;
            lostPkName = null;
            lostPl = null;
            huiHeOverInfo = null;
            pkLogo = null;
            lostBgIndex = -1;
            PkResultDialog.SetActive(false);
            if (pkClose != null)
            {
                pkClose();
            }
            isMv = false;
            oldPoList.Clear ();

        }


    }

    /// <summary>
    /// Toggles the saved speed between 1 and 1.5 (shown as ×1 and ×2). With nothing saved the
    /// stored value counts as 1.5, so the first press switches to 1.
    /// </summary>
    public void jiaSu()
    {
        float sd = PlayerPrefs.GetFloat("jiasdu", 1.5f);
        if (sd == 1f)
        {
            PlayerPrefs.SetFloat("jiasdu", 1.5f);
            Time.timeScale = 1.5f;
            jiaSuTxt.text = "加速×2";
        }
        else
        {
            PlayerPrefs.SetFloat("jiasdu", 1f);
            Time.timeScale = 1f;
            jiaSuTxt.text = "加速×1";
        }

    }

    /// <summary>
    /// Button index is 0-based across 18 slots; after adding one, 1 to 9 are left slots and 10 to
    /// 18 map to right slots 1 to 9. For index 11, 12 - 9 gives right slot 3.
    /// </summary>
    public void canMonInfoClick(int index)
    {
        index++;
        moInfoGm.gameObject.SetActive(true);
        JsonData guaiWuInfo = null;
        if (index > 9)
        {
            index = index - 9;
            guaiWuInfo = monsterRightList[index];
        }
        else
        {
            guaiWuInfo = monsterLeftList[index];
        }
        moInfoGm.setData(guaiWuInfo);
    }
    /// <summary>
    /// Closing the info panel resumes playback if the loop paused itself by setting pkStop.
    /// </summary>
    public void closeMosInfoGm()
    {
        skDesGm.SetActive(false);
        UM.setActiveForAnim(moInfoGm.gameObject,false);
        if (pkStop)
        {
            pkStop = false;
            Debug.Log("closeMonFinfo");
            animOver();
        }
    }

    void OnEnable()
    {
    }


    /// <summary>
    /// true shows the loader and fires its "close" trigger; false fires "open". loadResource calls
    /// both around the asset loading.
    /// </summary>
    public void setPkLoad(bool b)
    {
        if (b)
        {
            pkLoad.gameObject.SetActive(true);
            pkLoad.SetTrigger("close");
        }
        else
        {
            pkLoad.SetTrigger("open");
        }

    }

    /// <summary>
    /// Cleared by pkOver; while false, animOver only records a pause in pkStop.
    /// </summary>
    public bool isGoPkAnim = true;

    /// <summary>
    /// Rebuilds the exp list: an item is added only for monsters whose exp or level went up, with
    /// the level-up mark hidden when the level did not rise. Each cached monster is then replaced
    /// by the new data, so the next call compares against these values.
    /// </summary>
    public void updateMonExp(JsonData jd)
    {
        JhDataInfo.clearAllGm(monsterExpItemParent);
        for (int i = 0; i < jd.Count; i++)
        {
            Monsters oldMonster = UserInfoJH.userMonsters[jd[i]["id"].ToString()];
            Monsters newMonster = JHDataTools.getMonster(jd[i]);
            if (newMonster.exp > oldMonster.exp || newMonster.level > oldMonster.level)
            {
                MonsterExtItemModel me = GameObject.Instantiate(monsterExpItem);
                me.transform.SetParent(monsterExpItemParent, false);
                me.head.overrideSprite = JhUtils.getMonseterIcon(newMonster.mid);

                me.expSlider.maxValue = newMonster.needExp;
                me.expSlider.value = newMonster.exp;
                if (newMonster.level <= oldMonster.level)
                {
                    me.upLevelGm.SetActive(false);
                }
                me.lv.text = newMonster.level.ToString();

                me.mName.text = newMonster.name;
            }
            UserInfoJH.userMonsters[jd[i]["id"].ToString()] = newMonster;
        }
    }

    /// <summary>
    /// Entry point. Rejects overlapping battles and data flagged notMos, picks the background,
    /// works out the skip threshold, stores the arguments for a replay, sets names and round 1, and
    /// starts loadResource behind the loading screen.
    /// </summary>
    public void startPK(JsonData jd, string[] PkNames, PkCloseHandle pl, int bgIndex = -1, int star = 0, AudioClip ac = null)
    {
        if (isPking)
        {
            UM.messageRect.showMessage("戰斗中，請勿多次操作");
            return;
        }
        isPking = true;
        if (ac == null)
        {
            finishAudio = UM.audioManager.bg_Default;
        }
        else
        {
            finishAudio = ac;
        }
        maoXianGuanQia = currentMaoXianLv.ToString();
        pkOvering = false;
        isTiaoGuo = false;
        // The skip button shows at the start only for a level below the player's current level; -1
        // hides it.
        if (currentMaoXianLv >= UM.maoxianLevel || currentMaoXianLv == -1)
        {
            skipGm.SetActive(false);
        }
        else
        {
            skipGm.SetActive(true);
        }
        string notMonster = jd["notMos"].ToString();

        if (notMonster == "1")
        {
            UM.messageRect.showMessage("數據異常，戰斗失敗！");
            isPking = false;
            return;
        }

        if (bgIndex == -1)
        {
            // bgIndex -1 picks a random background; any other value must be a valid bgList index.
            bgView.overrideSprite = bgList[Random.Range(0, bgList.Length)];
        }
        else
        {
            bgView.overrideSprite = bgList[bgIndex];
        }

        // 4 rounds, minus one for each VIP level of 4, 8, 12 and 15 reached. VIP 10 gives 2, so
        // skip appears from round 3.
        needHuihe = 4;


        if (AppGlobal.UM.vipLevel >= 4)
        {
            needHuihe--;
        }
        if (AppGlobal.UM.vipLevel >= 8)
        {
            needHuihe--;
        }
        if (AppGlobal.UM.vipLevel >= 12)
        {
            needHuihe--;
        }
        if (AppGlobal.UM.vipLevel >= 15)
        {
            needHuihe--;
        }
        lostPkName = PkNames;
        lostPl = pl;
        lostBgIndex = bgIndex;
        starGrade = star;
        UM.playBackMusic(UM.audioManager.bg_pk);
        // Assigning replaces all earlier subscribers with the given handler.
        pkClose = null;
        pkClose = pl;
        Time.timeScale = 1f;
        isGoPkAnim = true;
        pkStop = false;
        nameTxts[0].Find("left").GetComponent<Text>().text = PkNames[0];
        nameTxts[0].Find("left2").GetComponent<Text>().text = jd["zhenFa1"].ToString();
        nameTxts[1].Find("left").GetComponent<Text>().text = PkNames[1];
        nameTxts[1].Find("left2").GetComponent<Text>().text = jd["zhenFa2"].ToString();
        huihe = 1;
        huiheTxt.text = "第 " + huihe.ToString() + " 回合";

        UM.pingBi.SetActive(true);
        setPkLoad(true);
        // On a replay the original JSON and capture data stay as they are; the stored positions
        // are restored in loadResource.
        if (!isMv)
        {
            buzhuaData = JHJsonUtils.optionJson(jd, "buzhuo");
            lostJd = jd;
        }
        StartCoroutine(loadResource(jd));


        // The strategy button is offered only for level 25 and above.
        if (currentMaoXianLv >= 25)
        {
            gongLvBt.SetActive(true);
        }
        else
        {
            gongLvBt.SetActive(false);
        }
    }

    /// <summary>
    /// Waits for the loader, fills both sides, loads the shared and listed effects and buffs into
    /// MoveControl, then either plays the opening jianglin skills or starts the loop after 0.8
    /// seconds. These waits are scaled by Time.timeScale, which stays 1 until the saved speed is
    /// applied near the end.
    /// </summary>
    public IEnumerator loadResource(JsonData jd)
    {
        yield return new WaitForSeconds(.6f);
        pkView.SetActive(true);
        init();
        JsonData guaiWuInfo = jd["guaiWuInfo"];
        for (int i = 0; i < guaiWuInfo.Count; i++)
        {
            // First run records each monster's slot by index; a replay writes the recorded slot
            // back into the JSON before placing it.
            if (!isMv)
            {
                oldPoList[i] = guaiWuInfo[i]["pkPostion"].ToString();
            }
            else
            {
                guaiWuInfo[i]["pkPostion"] = oldPoList[i];
            }
            addMonsToSence(guaiWuInfo[i]);
        }
        // Round logs and end-of-round data are read here, after the monsters are placed and before
        // animOver first runs.
        shengliWoWPlayer = jd["shengli"].ToString();
        pkLogo = jd["pkLogo"];
        huiHeOverInfo = jd["huiHeOverInfo"];

        MC.tempEffectRes.Add("jh", Resources.Load<PkEffect>("share/jh"));
        MC.tempEffectRes.Add("namalAttick", Resources.Load<PkEffect>("share/namalAttick"));
        MC.tempEffectRes.Add("guiJi", Resources.Load<PkEffect>("share/guiJi"));
        MC.tempEffectRes.Add("beiDong", Resources.Load<PkEffect>("share/beiDong"));
        MC.tempEffectRes.Add("qiTiao", Resources.Load<PkEffect>("share/qiTiao"));
        MC.tempEffectRes.Add("reXue", Resources.Load<PkEffect>("share/reXue"));
        MC.tempEffectRes.Add("lengJing", Resources.Load<PkEffect>("share/lengJing"));
        MC.tempEffectRes.Add("XuLiEffect", Resources.Load<PkEffect>("share/XuLiEffect"));

        MC.tempEffectRes.Add("weiYi", Resources.Load<PkEffect>("share/weiYi"));
        MC.tempEffectRes.Add("weiYi2", Resources.Load<PkEffect>("share/weiYi2"));


        JsonData effResArrs = jd["effResArrs"];

        for (int i = 0; i < effResArrs.Count; i++)
        {
            // Skill effects are loaded once per name from Skills/. A missing asset is logged and
            // left out of the table.
            if (!MC.tempEffectRes.ContainsKey(effResArrs[i].ToString()))
            {
                PkEffect pe = Resources.Load<PkEffect>("Skills/" + effResArrs[i].ToString());
                if (pe != null)
                    MC.tempEffectRes.Add(effResArrs[i].ToString(), pe);
                else
                    Debug.LogError("特效不存在：" + effResArrs[i].ToString());
            }
        }
        yield return new WaitForSeconds(0.01f);
        JsonData tempBuffRes = jd["buffResArrs"];
        for (int i = 0; i < tempBuffRes.Count; i++)
        {
            if (!MC.tempBuffRes.ContainsKey(tempBuffRes[i].ToString()))
            {
                // Buff prefabs are added even when the load gives null; the loop below skips those
                // with a warning.
                MC.tempBuffRes.Add(tempBuffRes[i].ToString(), Resources.Load<GameObject>("buff/" + tempBuffRes[i].ToString()));
            }
        }
        foreach (GameObject val in MC.tempBuffRes.Values)
        {
            if (val == null)
            {
                Debug.LogWarning("bufferror");
                continue;

            }
            // Each buff prefab is spawned at (1000,1000,1000) and destroyed after one second.
            GameObject tempGm = GameObject.Instantiate(val);
            tempGm.transform.localPosition = new Vector3(1000, 1000, 1000);
            GameObject.Destroy(tempGm, 1f);
        }
        yield return new WaitForSeconds(0.01f);

        setPkLoad(false);



        // Cast to IDictionary to test for the optional key. If present, the opening skills run and
        // jianglinOverForTime starts the loop; otherwise gjjc is reset and the loop starts after
        // 0.8 seconds.
        if (((IDictionary)jd).Contains("jianglin"))
        {
            yield return new WaitForSeconds(0.8f);
            jianglinData = jd["jianglin"];
            goJianglin();
        }
        else
        {
            gjjc = 0;
            StartCoroutine(waitGoPkForT(0.8f));
        }
        yield return new WaitForSeconds(0.8f);
        pkLoad.gameObject.SetActive(false);
        UM.pingBi.SetActive(false);
        // Applies the saved speed only now, so the loader and intro ran at normal speed; 1.5 or
        // more shows ×2.
        float fl = PlayerPrefs.GetFloat("jiasdu", 1.5f);
        Time.timeScale = fl;
        if (fl > 1f)
        {
            jiaSuTxt.text = "加速×2";
        }
        else
        {
            jiaSuTxt.text = "加速×1";
        }
        yield return new WaitForSeconds(0.2f);

        // Moves charsGm into the battle view for players past level 9, saving its parent for
        // pkOver.
        if(UM.maoxianLevel>9){
            tempChatParent = charsGm.parent;
            charsGm.SetParent(pkView.transform);
        }
    }


    /// <summary>
    /// Places one monster in its slot from the JSON. p "2" means the right side, anything else the
    /// left. pkPostion is 1-based for the dictionaries and 0-based (minus one) for MoveControl's
    /// arrays. Sprite, shadow, colour tint, old buffs, health and mana bars and name and race icon
    /// are all reset here.
    /// </summary>
    public void addMonsToSence(JsonData guaiWuInfo)
    {
        string mid = guaiWuInfo["mid"].ToString();
        string wuQi;
        // A monster without wuQi gets "zhuang".
        if (JHJsonUtils.optionJson(guaiWuInfo, "wuQi") == null)
        {
            wuQi = "zhuang";
        }
        else
        {
            wuQi = guaiWuInfo["wuQi"].ToString();
        }
        string zhonzu = guaiWuInfo["zhongzu"].ToString();
        int pkPostion = int.Parse(guaiWuInfo["pkPostion"].ToString());
        string p = guaiWuInfo["p"].ToString();
        Image nowGm = null;
        Slider xueTiao = null;
        Slider moTiao = null;
        RectTransform shadow = null;
        Sequence leftFlowSeq;
        if (p != "2")
        {
            MC.LeftsWuQi[pkPostion - 1] = wuQi;
            nowGm = MC.lefts[pkPostion - 1];
            xueTiao = MC.leftXueTiaos[pkPostion - 1];
            moTiao = MC.leftMoTiaos[pkPostion - 1];
            monsterLeftList[pkPostion] = guaiWuInfo;
            leftFlowSeq = MC.leftAdleList[pkPostion - 1];
            shadow = (RectTransform)MC.leftParent.GetChild(pkPostion - 1).Find("Shadow");

        }
        else
        {
            MC.RightsWuQi[pkPostion - 1] = wuQi;
            monsterRightList[pkPostion] = guaiWuInfo;
            nowGm = MC.rights[pkPostion - 1];
            xueTiao = MC.rightXueTiaos[pkPostion - 1];
            moTiao = MC.rightMoTiaos[pkPostion - 1];
            leftFlowSeq = MC.rightAdleList[pkPostion - 1];
            shadow = (RectTransform)MC.rightParent.GetChild(pkPostion - 1).Find("Shadow");
        }
        leftFlowSeq.Play();
        nowGm.gameObject.SetActive(true);

        Sprite mos = JhUtils.getMonseterModel(mid);
        MC.lostModles[nowGm] = mid;
        nowGm.overrideSprite = mos;
        nowGm.SetNativeSize();
        // The model is set to the sprite's native size and then shrunk to 90%.
        nowGm.rectTransform.sizeDelta = new Vector2(nowGm.rectTransform.sizeDelta.x * .9f, nowGm.rectTransform.sizeDelta.y * .9f);

        BuffModel bfm = nowGm.GetComponent<BuffModel>();
        // Buffs left from an earlier battle in this slot are released and cleared.
        foreach(BuffData da in bfm.buffs.Values){
            da.deleteRes();
        }
       
        bfm.buffs.Clear();

        shadow.gameObject.SetActive(true);
        // Shadow is 70% of the model width, 23 high, flipped on y and black at alpha 180/255.
        shadow.sizeDelta = new Vector2(nowGm.rectTransform.sizeDelta.x * .7f, 23);
        shadow.localScale = new Vector3(1f, -1f, 1f);
        shadow.GetComponent<Image>().color = new Color(0,0,0,180f/255f);

        if(guaiWuInfo["isBY"].ToString()=="1"){
            JhDataInfo.setByColor(guaiWuInfo["byColor"].ToString(),nowGm);
        }else{
           nowGm.material = null;
        }

        xueTiao.gameObject.SetActive(true);
        moTiao.gameObject.SetActive(true);
        shadow.gameObject.SetActive(true);
        nowGm.transform.Find("LineBg").gameObject.SetActive(true);
        // The CS fields are the maximums and the plain fields the current values.
        xueTiao.maxValue = int.Parse(guaiWuInfo["CSshengming"].ToString());
        xueTiao.value = int.Parse(guaiWuInfo["shengming"].ToString());
        xueTiao.transform.Find("jh").GetChild(0).GetComponent<Text>().text = guaiWuInfo["jh"].ToString();
        moTiao.maxValue = int.Parse(guaiWuInfo["CSmofa"].ToString());
        moTiao.value = int.Parse(guaiWuInfo["mofa"].ToString());
        PKNameIcon pnlis = moTiao.transform.parent.Find("info").GetComponent<PKNameIcon>();
        pnlis.icon.overrideSprite = Resources.Load<Sprite>("zhongzu/" + JhDataInfo.getZhongzu(zhonzu));
        pnlis.nameTxt.text = guaiWuInfo["name"].ToString();

    }

    /// <summary>
    /// Shows one unit's opening skills one by one, 0.8 seconds apart.
    /// </summary>
    IEnumerator goJianglin(JsonData skData, int pkPostion, bool isLeft)
    {
        for (int i = 0; i < skData.Count; i++)
        {

            MC.showJiangLin(pkPostion, skData[i], isLeft);
            yield return new WaitForSeconds(0.8f);
        }
    }
    JsonData jianglinData;

    /// <summary>
    /// Starts one skill sequence per unit in parallel and waits as long as the longest. With two
    /// units holding 2 and 3 skills, jianglinOverForTime waits 3 * 0.8 = 2.4 seconds before the
    /// first action.
    /// </summary>
    public void goJianglin()
    {
        int maxs = 0;
        for (int i = 0; i < jianglinData.Count; i++)
        {
            int pkPostion = int.Parse(jianglinData[i]["pkPostion"].ToString());
            bool isLeft = true;
            if (jianglinData[i]["p"].ToString() == "2")
            {
                isLeft = false;
            }
            StartCoroutine(goJianglin(jianglinData[i]["sk"], pkPostion, isLeft));
            if (maxs < jianglinData[i]["sk"].Count)
            {
                maxs = jianglinData[i]["sk"].Count;
            }
        }
        StartCoroutine(jianglinOverForTime(maxs * 0.8f));
    }

    /// <summary>
    /// Resets round and action counters so the loop starts at round 1, action 0.
    /// </summary>
    IEnumerator jianglinOverForTime(float t)
    {
        yield return new WaitForSeconds(t);
        huihe = 1;
        gjjc = 0;
        animOver();
    }

    /// <summary>
    /// Set when animOver ran while isGoPkAnim was false; closeMosInfoGm clears it and resumes.
    /// </summary>
    public bool pkStop = false;


    /// <summary>
    /// Passes the attack to MoveControl, which raises animOver when its animation ends.
    /// </summary>
    public void goPking(float huiheTime, JsonData bgjData, bool isPlayer2, JsonData gjData, int gjP)
    {
        MC.startAttack(huiheTime, gjP, gjData, bgjData, isPlayer2);
    }
    /// <summary>
    /// Plays an attacker's round-start skills: a passive effect, then each skill name 0.8 seconds
    /// apart. "jinghua" removes listed buffs from the unit; "zengyi" adds to mana or shows a heal
    /// of zengyiVal.
    /// </summary>
    IEnumerator onHuiHeStartSk(JsonData gjData, JsonData huiheSkArrs, bool isPlayer2, int gongji)
    {
        RectTransform img = null;
        Slider gjLan;
        Slider gjXue;

        if (!isPlayer2)
        {
            img = MC.lefts[gongji - 1].rectTransform;
            gjLan = MC.leftMoTiaos[gongji - 1];
            gjXue = MC.leftXueTiaos[gongji - 1];
        }
        else
        {
            gjLan = MC.rightMoTiaos[gongji - 1];
            img = MC.rights[gongji - 1].rectTransform;
            gjXue = MC.rightXueTiaos[gongji - 1];
        }
        MC.BeiDongEffect(img);
        // Waits one frame after starting the passive effect before the skill names are queued.
        yield return 0;

        for (int i = 0; i < huiheSkArrs.Count; i++)
        {

            StartCoroutine(MC.showSkNameTool(i * 0.8f, img.position, huiheSkArrs[i]["name"].ToString(), huiheSkArrs[i]["id"].ToString()));
            if (huiheSkArrs[i]["action"].ToString() == "jinghua")
            {
                //净化卸BUFF
                JsonData j = JHJsonUtils.optionJson(huiheSkArrs[i], "clrearBuffName");
                // Without a list of buffs to clear, the loop moves on to the next skill, including
                // its zengyi check.
                if (j == null)
                    continue;
                BuffModel buff = img.GetComponent<BuffModel>();
                for (int j2 = 0; j2 < j.Count; j2++)
                {
                    // A buff name the unit does not carry is logged and shown as a message, then
                    // skipped.
                    if (!buff.buffs.ContainsKey(j[j2].ToString()))
                    {
                        Debug.LogError(j[j2].ToString());
                        AppGlobal.UM.messageRect.showMessage("遊戲錯誤請截圖聯系客服:" + j[j2].ToString());
                    }
                    else
                    {
                        BuffData bd = buff.buffs[j[j2].ToString()];
                        buff.buffs.Remove(j[j2].ToString());
                        bd.deleteRes();
                    }


                }
            }
            //会合开始增加
            if (huiheSkArrs[i]["action"].ToString() == "zengyi")
            {
                if (huiheSkArrs[i]["shziduan"].ToString() == "mofa")
                {
                    int dns = JHJsonUtils.optionInt(huiheSkArrs[i], "zengyiVal");
                    gjLan.value += dns;
                }

                if (huiheSkArrs[i]["shziduan"].ToString() == "shengming")
                {
                    int dns = JHJsonUtils.optionInt(huiheSkArrs[i], "zengyiVal");
                    // The heal is shown through showShanghai with target health equal to the
                    // current bar value plus the bonus.
                    MC.showShanghai(isPlayer2, dns.ToString(), img, gjXue, (int)gjXue.value + dns, false, false, i, true, false, 0, false);
                }
            }


        }
    }
    /// <summary>
    /// Round logs keyed by the round number as a string ("1", "2", ...), each an array of actions
    /// in play order.
    /// </summary>
    JsonData pkLogo;
    JsonData huiHeOverInfo;

    /// <summary>
    /// huihe is the current round from 1; gjjc is the index of the next action in that round.
    /// </summary>
    private int huihe, gjjc;

    /// <summary>
    /// Plays the next action. Order of checks: skip ends the battle; a stopped loop records a
    /// pause; past the last round pkOver follows after one second. Otherwise the action at gjjc
    /// runs, or the round ends when none are left. gjjc is raised before any animation starts, so
    /// the re-entry from MoveControl or a wait coroutine reads the next action.
    /// </summary>
    public void animOver()
    {

        if (isTiaoGuo)
        {
            pkOver();
            return;
        }
        if (!isGoPkAnim)
        {
            pkStop = true;
            return;
        }

        // With three rounds in pkLogo, huihe reaching 4 ends the battle.
        if (huihe >= pkLogo.Count + 1)
        {
            Invoke("pkOver", 1f);
            return;
        }

        if (huihe > needHuihe)
        {
            skipGm.SetActive(true);
        }
        if (gjjc < pkLogo[huihe + ""].Count)
        {
            JsonData md = pkLogo[huihe + ""][gjjc];
            string canAttact = md["canAttact"].ToString();
            bool isPlayer2 = false;
            if (md["p"].ToString() == "2")
            {
                isPlayer2 = true;
            }

            int gjP = int.Parse(md["gjP"].ToString());

            JsonData huiheSkArrs = md["huiHeSills"];

            // 0.8 seconds per round-start skill, matching the tooltip stride; 3 skills give 2.4
            // seconds of delay before the action.
            float huiheTime = huiheSkArrs.Count * 0.8f;

            if (huiheSkArrs.Count > 0)
            {
                StartCoroutine(onHuiHeStartSk(md, huiheSkArrs, isPlayer2, gjP));
            }

            // A unit that cannot attack still shows its round-start skills; the loop waits their
            // total time and then moves on.
            if (canAttact != "1")
            {
                gjjc++;
                StartCoroutine(waitGoPkForT(huiheTime));
                return;
            }
            string action = md["action"].ToString();

            int isChangeGw = JHJsonUtils.optionInt(md, "isjh");
            gjjc++;
            // Summon actions go to changeGw when isjh is non-zero, else to zhaohuanSkilss; neither
            // needs bgjData.
            if (action == "zhaohuan")
            {
                if (isChangeGw != 0)
                {
                    StartCoroutine(MC.changeGw(huiheTime, gjP, isChangeGw, null, isPlayer2, md, true));
                }
                else
                {
                    StartCoroutine(MC.zhaohuanSkilss(huiheTime, gjP, isPlayer2, md));
                }
                return;
            }


            JsonData bgjData = JHJsonUtils.optionJson(md, "bgjData");

            // An attack without target data ends the battle on the spot.
            if (bgjData == null)
            {
                pkOver();
                return;
            }
            if (isChangeGw != 0)
            {
                StartCoroutine(MC.changeGw(huiheTime, gjP, isChangeGw, bgjData, isPlayer2, md));
            }
            else
            {
                goPking(huiheTime, bgjData, isPlayer2, md, gjP);
            }
           
        }
        else
        {
            StartCoroutine(ieHuiHeOver());
        }

    }

    /// <summary>
    /// Shows each end-of-round skill name at the given position, 0.8 seconds apart.
    /// </summary>
    IEnumerator noSyinShowSkills(JsonData skills, Vector3 ver3)
    {
        for (int j = 0; j < skills.Count; j++)
        {
            Debug.Log(skills.ToJson());
            MC.showSkilName(skills[j]["skName"].ToString(), skills[j]["skId"].ToString(), ver3);
            yield return new WaitForSeconds(0.8f);
        }
    }

    /// <summary>
    /// Ends a round: plays end-of-round skills, marks listed buffs, applies poison and other
    /// effects, drops buffs whose checkBuff is true on all nine slots per side, then moves to the
    /// next round and calls animOver after the one-second round banner.
    /// </summary>
    IEnumerator ieHuiHeOver()
    {
        JsonData huiHeData = JHJsonUtils.optionJson(huiHeOverInfo, huihe + "");
        //处理会合结束要看的技能播放
        if (huiHeData != null)
        {
            JsonData huiHeSkillInfo = huiHeData["huiHeSkillInfo"];
            int maxCt = 0;
            for (int s = 0; s < huiHeSkillInfo.Count; s++)
            {
                //计算时间
                if (huiHeSkillInfo[s]["sk"].Count > maxCt)
                {
                    maxCt = huiHeSkillInfo[s]["sk"].Count;
                }

                if (huiHeSkillInfo[s]["p"].ToString() == "1")
                {
                    StartCoroutine(noSyinShowSkills(huiHeSkillInfo[s]["sk"], MC.lefts[int.Parse(huiHeSkillInfo[s]["pkPostion"].ToString()) - 1].transform.position));
                }
                else
                {
                    StartCoroutine(noSyinShowSkills(huiHeSkillInfo[s]["sk"], MC.rights[int.Parse(huiHeSkillInfo[s]["pkPostion"].ToString()) - 1].transform.position));
                }
            }
            // Waits as long as the unit with the most end-of-round skills takes, at 0.8 seconds
            // each.
            yield return new WaitForSeconds(0.8f * maxCt);
            JsonData needDeleteBf = huiHeOverInfo[huihe + ""]["needDeleteBf"];
            for (int h1 = 0; h1 < needDeleteBf.Count; h1++)
            {
                int dngW = int.Parse(needDeleteBf[h1]["pkPostion"].ToString()) - 1;
                Debug.Log(MC.lefts.Count.ToString());
                // Slot indices beyond either side's list are reported and skipped.
                if (dngW >= MC.lefts.Count || dngW >= MC.rights.Count)
                {
                    AppGlobal.UM.messageRect.showMessage("BUFF錯誤...2:" + dngW);
                    Debug.LogError("BUFF錯誤...2:" + dngW);
                    continue;
                }
                Dictionary<string, BuffData> buffHs = null;
                if (needDeleteBf[h1]["p"].ToString() == "1")
                {
                    buffHs = MC.lefts[dngW].GetComponent<BuffModel>().buffs;
                }
                else
                {
                    buffHs = MC.rights[dngW].GetComponent<BuffModel>().buffs;
                }

                string bfName = needDeleteBf[h1]["bfName"].ToString();

                if (!buffHs.ContainsKey(bfName))
                {
                    AppGlobal.UM.messageRect.showMessage("BUFF錯誤..3：" + bfName);
                    Debug.LogError("BUFF錯誤..3:" + bfName);
                    continue;
                }

                // The listed buff's count is set to 1.
                buffHs[bfName].bfCcount = 1;
            }
            JsonData duArr = huiHeOverInfo[huihe + ""]["duArr"];
            for (int j = 0; j < duArr.Count; j++)
            {
                zhongdu(duArr[j]);
            }
        }
        // Expired names are gathered first and removed after each pass, because removing entries
        // while enumerating a Dictionary's Values throws.
        for (int i = 0; i < 9; i++)
        {
            Dictionary<string, BuffData> buffHs = MC.lefts[i].GetComponent<BuffModel>().buffs;
            List<string> bfs = new List<string>();

            List<string> bfs2 = new List<string>();
            foreach (BuffData bd in buffHs.Values)
            {
                if (bd.checkBuff())
                {
                    bfs.Add(bd.buffName);
                }
            }
            for (int bd = 0; bd < bfs.Count; bd++)
            {
                buffHs.Remove(bfs[bd]);
            }
            buffHs = MC.rights[i].GetComponent<BuffModel>().buffs;

            foreach (BuffData bd in buffHs.Values)
            {
                if (bd.checkBuff())
                {
                    bfs2.Add(bd.buffName);
                }
            }
            for (int bd = 0; bd < bfs2.Count; bd++)
            {
                buffHs.Remove(bfs2[bd]);
            }
        }

        huihe++;
        gjjc = 0;
        huiheTxt.text = "第 " + huihe.ToString() + " 回合";
        // The round text shrinks from 3x to normal over one second, matching the wait that
        // follows.
        huiheTxt.transform.DOScale(3, 1).From();
        yield return new WaitForSeconds(1f);
        animOver();
    }

    /// <summary>
    /// Waits, then continues the action loop; the wait is scaled by Time.timeScale.
    /// </summary>
    public IEnumerator waitGoPkForT(float waitT = 0.6f)
    {

        yield return new WaitForSeconds(waitT);
        animOver();
    }

    /// <summary>
    /// Applies end-of-round changes: each entry sets the unit's mana and shows a health change, 0.2
    /// seconds after the one before. For act "zhongdu" it shows poison, and health below 1 also
    /// plays the death. Null or empty input does nothing.
    /// </summary>
    public void zhongdu(JsonData huiHeOver)
    {
        if (huiHeOver == null || huiHeOver.Count <= 0)
        {
            return;
        }
        for (int i = 0; i < huiHeOver.Count; i++)
        {
            JsonData md = huiHeOver[i];
            int pkPostion = int.Parse(md["pkPostion"].ToString());
            int p = int.Parse(md["p"].ToString());
            int shengming = int.Parse(md["shengming"].ToString());
            int mofa = int.Parse(md["mofa"].ToString());
            string str = md["sh"].ToString();
            int isZhaoHuan = JHJsonUtils.optionInt(md, "isZhaoHuan");//0 不做
            Image gm;

            Slider xueTiao;
            Slider mofaLiang;
            bool isT = false;
            // p 1 is the left side; any other value is the right side, where isT is true.
            if (p == 1)
            {
                xueTiao = MC.leftXueTiaos[pkPostion - 1];
                mofaLiang = MC.leftMoTiaos[pkPostion - 1];
                gm = MC.lefts[pkPostion - 1];
            }
            else
            {
                isT = true;
                xueTiao = MC.rightXueTiaos[pkPostion - 1];
                mofaLiang = MC.rightMoTiaos[pkPostion - 1];
                gm = MC.rights[pkPostion - 1];
            }

            mofaLiang.value = mofa;
            if (md["act"].ToString() == "zhongdu")
            {
                MC.showShanghai(isT, str, gm.rectTransform, xueTiao, shengming, false, true, i * 0.2f, false, false, 0f, true);
                if (shengming < 1)
                {
                    MC.setDeath(xueTiao, mofaLiang, gm, isZhaoHuan, 0.5f, pkPostion, isT);
                }

            }
            else
            {
                MC.showShanghai(isT, str, gm.rectTransform, xueTiao, shengming, false, false, i * 0.2f);
            }
        }
    }
    /// <summary>
    /// Opens the strategy dialog inside the battle view for the current level.
    /// </summary>
    public void openGongLv()
    {
        MaoXianGongLv ga = Resources.Load<MaoXianGongLv>("dialog/maoXianGongLv");
        MaoXianGongLv mg = GameObject.Instantiate<MaoXianGongLv>(ga);
        mg.transform.SetParent(pkView.transform, false);
        mg.openGl(currentMaoXianLv.ToString());
    }
}
