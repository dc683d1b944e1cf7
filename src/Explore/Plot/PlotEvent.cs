/*
 * Runs a fixed set of tutorial sequences on the exploration map, each started by number through
 * SetGuide. Every sequence chains dialogue through Maps.startTalk completion callbacks, Invoke
 * delays and coroutines, then highlights one map tile or UI button and waits for the player to
 * click it. Clickable targets go on the child guidePanel, either as guideBt moved over a map tile
 * or as an invisible copy or borrowed original of a UI button. The fields tempPI, tempButton and
 * tempParent carry the chosen item and the borrowed button between steps, so only one sequence
 * should run at a time. Most sequences finish by destroying this object through EndClick or
 * EndGudie.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

//引導腳本
public class PlotEvent : MonoBehaviour
{
    public ParticleSystem magBall;
    public ParticleSystem shootEff;
    public Image shady;
    public Text ballTips;
    public Image blackG;
    /// <summary>
    /// Found by name in Awake. It hosts guideBt and the button copies, is shown while a step waits
    /// for a click, and is hidden by clearClick.
    /// </summary>
    private GameObject guidePanel;
    public Button guideBt;
    /// <summary>
    /// Bag item chosen by the item sequences. Its ExternalUse(1) is called when the sequence
    /// completes, and the field is then cleared.
    /// </summary>
    private PropItem tempPI;
    /// <summary>
    /// Button whose click moves the current step on: a transparent copy made by AddEventTime, or
    /// the real button borrowed by AddEventTime2.
    /// </summary>
    private Button tempButton;
    /// <summary>
    /// Original parent of a button borrowed by AddEventTime2, which clearClick uses to put the
    /// button back.
    /// </summary>
    private Transform tempParent;

    private void Awake()
    {
        // Both lookups use child names, so renaming GuidePanel or GuideBt makes Find return null
        // and these lines throw. Any serialized value of guideBt is replaced here.
        guidePanel = transform.Find("GuidePanel").gameObject;
        guideBt = guidePanel.transform.Find("GuideBt").GetComponent<Button>();
    }

    //開始引導1
    void BeginChapter_1()
    {
        transform.Find("Chapter_1").gameObject.SetActive(true);
        blackG.gameObject.SetActive(true);
        // Raises the UI layer canvas above other canvases for the intro. OpenLight sets it to -980
        // when the intro ends.
        Explore.Instance.getUILayer().GetComponent<Canvas>().sortingOrder = 1000;
        Debug.Log("開始引導1");
        // Invoke finds methods by their string name, so DongDong, BeginChapter_1Talk and
        // ClickMagBall must keep these exact names.
        Invoke("DongDong", 0.5f);

        //打開鎖點擊
        Explore.Instance.mapInfo.getExtouchLayer.isPlot = true;
    }

    //顫動對話
    void DongDong()
    {
        // Plays the shoot effect and knock sound, then dialogue 1. BeginChapter_1Talk follows 0.5
        // s after that dialogue closes.
        shootEff.Play();
        AppGlobal.UM.playAudio(Explore.Instance.knockAudio);
        Explore.Instance.mapInfo.GetComponent<Maps>().startTalk(1, null, null, () =>
        {
            Debug.Log("nihao");
            Invoke("BeginChapter_1Talk", 0.5f);
        });
    }

    //開啟第一個引導對話
    void BeginChapter_1Talk()
    {
        Explore.Instance.mapInfo.GetComponent<Maps>().startTalk(2, null, playerMzgMove.instance.transform, () =>
        {
            // Touch is closed before the ball appears. Nothing in this class calls magBallMove, so
            // the chain waits here for an outside call.
            Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
            Invoke("ClickMagBall", 0.5f);
        });
    }

    void ClickMagBall()
    {
        ballTips.gameObject.SetActive(true);
        magBall.gameObject.SetActive(true);
        shootEff.gameObject.SetActive(false);
    }

    //神奇彈珠移動
    public void magBallMove()
    {
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
        magBall.transform.GetChild(0).gameObject.SetActive(false);
        ballTips.gameObject.SetActive(false);
        StartCoroutine(magBallMoveToZero());
    }
    IEnumerator magBallMoveToZero()
    {
        // Timeline: the ball slides to local x 0 over 1 s while shady appears. At 1 s blackG
        // starts a 1.5 s fade and the particles stop. At 1.5 s dialogue 3 begins, so blackG is
        // still fading when it opens.
        magBall.transform.DOLocalMoveX(0, 1);
        shady.gameObject.SetActive(true);
        yield return new WaitForSeconds(1);
        blackG.DOFade(0, 1.5f);
        magBall.Stop();
        yield return new WaitForSeconds(0.5f);
        
        hello();
    }

    private void hello()
    {
        // Closing dialogue 3 hides the ball and goes straight to dialogue 4, whose close runs
        // OpenLight.
        Explore.Instance.mapInfo.GetComponent<Maps>().startTalk(3, null, playerMzgMove.instance.transform, () =>
        {
            magBall.gameObject.SetActive(false);
            firstChoice();
        });
    }

    private void firstChoice()
    {
        Explore.Instance.mapInfo.GetComponent<Maps>().startTalk(4, null, playerMzgMove.instance.transform, OpenLight);
    }



    //光明照進黑暗
    void OpenLight()
    {
        // shady fades over 1.3 s, and only then is the canvas order dropped to -980. Touch, the
        // sound and dialogue 17 start at once without waiting for the fade.
        shady.DOFade(0, 1.3f).OnComplete(() =>
        {
            Explore.Instance.getUILayer().GetComponent<Canvas>().sortingOrder = -980;
        });
        Explore.Instance.mapInfo.getExtouchLayer.isPlot = false;
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_ding);
        ToFirstMove();
    }

    //-------------------------------------------------//

    //第一次移動
    void ToFirstMove()
    {
        Explore.Instance.mapInfo.GetComponent<Maps>().startTalk(17, null, playerMzgMove.instance.transform, () =>
        {
            FirstMove();
        });
    }
    void FirstMove()
    {
        // Fixed child index of the background layer. MandatoryPos holds it while the guide waits,
        // and EndClick sets it back to -1.
        int a = 115;

        Debug.Log("引導目標" + a);
        mapTile tips = Explore.Instance.mapInfo.getBgLayer().GetChild(a).GetComponentInChildren<mapTile>();
        // If that child holds no mapTile, the guide skips straight to EndClick without showing a
        // button.
        if (tips != null)
        {
            playerMzgMove.instance.MandatoryPos = a;
            Debug.Log("引導目標位置" + SetGuidePos(tips.gameObject));
            // SetGuidePos is called twice on the same object, once for the log and once for
            // placement, and both calls give the same point.
            AddGuideBtEvent(SetGuidePos(tips.gameObject), tips.GetComponent<RectTransform>().sizeDelta, () =>
            {
                EndClick();
            });
        }
        else
        {
            EndClick();
        }
    }

    public void EndClick()
    {
        // Clears the forced position and removes this guide. Unlike EndGudie, it leaves isPlot and
        // the player's triggers as they are.
        playerMzgMove.instance.MandatoryPos = -1;
        Explore.Instance.DestoryGam(gameObject);
    }

    //結束引導
    void EndGudie()
    {
        // Undoes what the item sequences set at their start: the triggers stopped by
        // stopAllTtigger and isPlot set to true.
        playerMzgMove.instance.startAllTtigger();
        Explore.Instance.mapInfo.getExtouchLayer.isPlot = false;
        Explore.Instance.DestoryGam(gameObject);
    }


    //-------------------------------------------------//


    void ToFirstTakeDagger()
    {
        Explore.Instance.mapInfo.GetComponent<Maps>().startTalk(12, null, playerMzgMove.instance.transform, () =>
        {
            firstTakeDagger();
        });
    }

    void firstTakeDagger()
    {
        // Targets the tile one before the player's index; for example, index 20 checks child 19.
        // The guide runs only if that tile holds a LockBoxEvent whose Image child is still
        // enabled; otherwise it ends at once.
        int a = playerMzgMove.instance.getIndex() - 1;

        Debug.Log("引導目標" + a);
        LockBoxEvent box = Explore.Instance.mapInfo.getBgLayer().GetChild(a).GetComponentInChildren<LockBoxEvent>();
        if (box != null && box.transform.Find("Image").GetComponent<Image>().enabled)
        {
            playerMzgMove.instance.MandatoryPos = a;
            Debug.Log("引導目標位置" + SetGuidePos(box.gameObject));
            AddGuideBtEvent(SetGuidePos(box.gameObject), box.GetComponent<RectTransform>().sizeDelta, () =>
            {
                EndClick();
            });
        }        
        else
        {
            EndClick();
        }
    }

    //--------------------------------------------//
    void ToFirstUseDagger()
    {
        // Locks map touch and player triggers for the whole dagger sequence, and EndGudie releases
        // both.
        Explore.Instance.mapInfo.getExtouchLayer.isPlot = true;
        playerMzgMove.instance.stopAllTtigger();
        Debug.Log("開始匕首引導");
        Explore.Instance.mapInfo.GetComponent<Maps>().startTalk(13, null, playerMzgMove.instance.transform, () =>
        {
            OpenBar(ChoiceDagger);
        });
    }

    //打開背包
    void OpenBar(UnityAction act)
    {
        Debug.Log("打開背包");
        // An inactive clickMask is taken to mean the bag is already open, so act runs at once.
        // Otherwise the player is first guided to the bag button.
        if (Explore.Instance.PropCtrl.clickMask.activeSelf == false) //已經打開背包了
        {
            Debug.Log("背包已打開");
            act.Invoke();
        }
        else //沒打開
        {            
            Debug.Log("引導打開背包");
            AddEvent(Explore.Instance.PropCtrl.transform.Find("bagBt").gameObject, () =>
            {                
                // act is stored in PropCtrl.afterOpen rather than run here. The copied bag button
                // is destroyed so a second click cannot repeat this.
                Explore.Instance.PropCtrl.afterOpen = act; 
                Destroy(tempButton.gameObject);
                tempButton = null;
            });
        }
    }

    void ChoiceDagger()
    {
        Debug.Log("選擇匕首");
        // Removes the bag-button guide if one is left. When OpenBar ran act directly, tempButton
        // is null and only the panel is hidden.
        clearClick(ChoiceDagger);
        //找到匕首
        PropItem[] pi = Explore.Instance.PropCtrl.transform.Find("propMask/PropLine/gird/").GetComponentsInChildren<PropItem>();
        GameObject dagger = null;
        // The loop has no break, so with several matches the last PropItem found wins, both for
        // dagger and for tempPI.
        for (int i=0;i<pi.Length;i++)
        {
            if (pi[i].wpid == "3")
            {                
                dagger = pi[i].gameObject;   
                tempPI = pi[i];
            }
        }

        //存在匕首
        if (dagger != null)
        {
            AddEvent(dagger, determineDagger);
        }
        else
        {
            Debug.Log("匕首不存在");
            Explore.Instance.EMR.showMessage("匕首已丟棄");
            EndGudie();
        }
    }

    void determineDagger()
    {
        clearClick(determineDagger);
        Debug.Log("確定匕首");
        // The confirm button is found by its clone path when this step starts. The dialog must
        // exist by then, or .gameObject on the null result throws.
        AddEvent(Explore.Instance.getUILayer().transform.Find("dialogOkLayer(Clone)/ButtonGroup/btn1").gameObject, UsedDagger);
    }

    void UsedDagger()
    {
        clearClick(UsedDagger);
        Debug.Log("使用匕首");
        // AddEvent2 borrows the real direction button instead of copying it, so the button's own
        // handlers still run along with EndUseDagger.
        AddEvent2(Explore.Instance.getUILayer().transform.Find("AttackfwCtrl(Clone)/playPos/right").gameObject, EndUseDagger);
    }

    void EndUseDagger()
    {
        // Passing false makes clearClick return the borrowed button to its parent and remove
        // EndUseDagger instead of destroying the button.
        clearClick(EndUseDagger, false);
        // The item is used with count 1 only after the direction click. tempPI is then cleared so
        // a later sequence starts fresh.
        tempPI.ExternalUse(1);
        tempPI = null;
        EndGudie();

    }
    //--------------------------------------------//

    void ToFirstMoveStone()
    {
        Explore.Instance.mapInfo.GetComponent<Maps>().startTalk(14, null, playerMzgMove.instance.transform, () =>
        {
            MoveStone();
        });
    }

    void MoveStone()
    {      

        // Targets the tile after the player; for example, index 20 checks child 21.
        int tragetInded = playerMzgMove.instance.getIndex() + 1;

        Debug.Log("引導目標" + tragetInded);
        StoneFallEvent box = Explore.Instance.mapInfo.getBgLayer().GetChild(tragetInded).GetComponentInChildren<StoneFallEvent>();
        if (box != null)
        {
            playerMzgMove.instance.MandatoryPos = tragetInded;
            Debug.Log("引導目標位置" + SetGuidePos(box.gameObject));
            AddGuideBtEvent(SetGuidePos(box.gameObject), box.GetComponent<RectTransform>().sizeDelta, () =>
            {
                Debug.Log("點擊石頭" + tragetInded);
                EndClick();
            });
        }

    }

    void FirstToHp()
    {
        Explore.Instance.mapInfo.getExtouchLayer.isPlot = true;
        playerMzgMove.instance.stopAllTtigger();
        Explore.Instance.mapInfo.GetComponent<Maps>().startTalk(15, null, playerMzgMove.instance.transform, () =>
        {
            OpenBar(haveHpMedicine);
        });
    }

    void haveHpMedicine()
    {
        Debug.Log("選擇hp");
        clearClick(haveHpMedicine);
        PropItem[] pi = Explore.Instance.PropCtrl.transform.Find("propMask/PropLine/gird/").GetComponentsInChildren<PropItem>();
        GameObject hpMedicine = null;
        for (int i = 0; i < pi.Length; i++)
        {
            if (pi[i].wpid == "1")
            {
                hpMedicine = pi[i].gameObject;
                tempPI = pi[i];
            }
        }

        //存在
        if (hpMedicine != null)
        {
            AddEvent(hpMedicine, UseHpMed);
        }
        else
        {
            EndGudie();
        }
    }

    void UseHpMed()
    {
        clearClick(UseHpMed);
        // Unlike the other confirm steps, this one checks for the dialog first. If the dialog is
        // absent, the item is used at once and the guide ends without a confirm click.
        Transform yesTf = Explore.Instance.getUILayer().transform.Find("dialogOkLayer(Clone)/ButtonGroup/btn1");
        GameObject yesButton = yesTf != null ? yesTf.gameObject : null;
        if(yesButton != null)
        AddEvent(yesButton, FinishUsedHp);
        else
        {
            tempPI.ExternalUse(1);
            tempPI = null;
            EndGudie();
        }
    }
    void FinishUsedHp()
    {
        clearClick(FinishUsedHp);
        // The item is used only after the confirm click, and then EndGudie releases touch and
        // triggers.
        tempPI.ExternalUse(1);
        tempPI = null;
        EndGudie();
    }
    //-----------------------------------------------//

    void ToFirstHide()
    {
        Explore.Instance.mapInfo.getExtouchLayer.isPlot = true;
        playerMzgMove.instance.stopAllTtigger();
        Explore.Instance.mapInfo.GetComponent<Maps>().startTalk(16, null, playerMzgMove.instance.transform, () =>
        {
            FirstFindHide();
        });
    }

    void FirstFindHide()
    {
        int a = 68;

        Debug.Log("引導目標" + a);
        mapTile[] mapHide = Explore.Instance.mapInfo.getBgLayer().GetChild(a).GetComponentsInChildren<mapTile>();
        mapTile hide = null;
        // Keeps the last child mapTile flagged isObstacle. A tile with none ends the guide
        // immediately.
        for (int i=0;i< mapHide.Length;i++)
        {
            if(mapHide[i].isObstacle)
            {
                hide = mapHide[i];
            }
        }
        if (hide != null)
        {
            playerMzgMove.instance.MandatoryPos = a;
            Debug.Log("引導目標位置" + SetGuidePos(hide.gameObject));
            //End open chachuan touch
            Explore.Instance.mapInfo.getExtouchLayer.isPlot = false;
            playerMzgMove.instance.startAllTtigger();

            AddGuideBtEvent(SetGuidePos(hide.gameObject), hide.GetComponent<RectTransform>().sizeDelta, () =>
            {
                Debug.Log("發現隱藏");
                EndClick();              

            }); 
        }
        else
        {
            Explore.Instance.mapInfo.getExtouchLayer.isPlot = false;
            playerMzgMove.instance.startAllTtigger();
            EndClick();
        }
    }
    //-----------------------------------------//
    void UseShiBan()
    {
        Explore.Instance.mapInfo.getExtouchLayer.isPlot = true;
        playerMzgMove.instance.stopAllTtigger();
        // The bag is scanned before it is opened, so a missing item ends the guide with no bag
        // prompt. TakeShiBan scans again once the bag is open.
        PropItem[] pi = Explore.Instance.PropCtrl.transform.Find("propMask/PropLine/gird/").GetComponentsInChildren<PropItem>();
        GameObject daoju = null;
        for (int i = 0; i < pi.Length; i++)
        {
            if (pi[i].wpid == "4")
            {
                daoju = pi[i].gameObject;
                tempPI = pi[i];
            }
        }

        //存在
        if (daoju != null)
        {
            OpenBar(TakeShiBan);
        }
        else
        {
            EndGudie();
        }
    }

    void TakeShiBan()
    {
        PropItem[] pi = Explore.Instance.PropCtrl.transform.Find("propMask/PropLine/gird/").GetComponentsInChildren<PropItem>();
        GameObject shiban = null;
        for (int i = 0; i < pi.Length; i++)
        {
            if (pi[i].wpid == "4")
            {
                shiban = pi[i].gameObject;
                tempPI = pi[i];
            }
        }

        //存在
        if (shiban != null)
        {
            AddEvent(shiban, determineShiBan);
        }
        else
        {
            EndGudie();
        }
    }

    void determineShiBan()
    {
        clearClick(determineShiBan);
        Debug.Log("確定石板");
        AddEvent(Explore.Instance.getUILayer().transform.Find("dialogOkLayer(Clone)/ButtonGroup/btn1").gameObject, UsedShiBan);
    }

    void UsedShiBan()
    {
        clearClick(UsedShiBan);
        Debug.Log("使用石板");
        AddEvent2(Explore.Instance.getUILayer().transform.Find("AttackfwCtrl(Clone)/playPos/right").gameObject, EndUseShiBan);
    }

    void EndUseShiBan()
    {
        clearClick(EndUseShiBan, false);
        tempPI.ExternalUse(1);
        tempPI = null;
        EndGudie();
    }
    //---------------------------------------------//
    void UseZhuoZi()
    {
        // Follows the same flow as UseShiBan, but with item id "7", and its last step targets the
        // up direction button instead of right.
        Explore.Instance.mapInfo.getExtouchLayer.isPlot = true;
        playerMzgMove.instance.stopAllTtigger();
        PropItem[] pi = Explore.Instance.PropCtrl.transform.Find("propMask/PropLine/gird/").GetComponentsInChildren<PropItem>();
        GameObject daoju = null;
        for (int i = 0; i < pi.Length; i++)
        {
            if (pi[i].wpid == "7")
            {
                daoju = pi[i].gameObject;
                tempPI = pi[i];
            }
        }

        //存在
        if (daoju != null)
        {
            OpenBar(TakeZhuoZi);
        }
        else
        {
            EndGudie();
        }
    }

    void TakeZhuoZi()
    {
        PropItem[] pi = Explore.Instance.PropCtrl.transform.Find("propMask/PropLine/gird/").GetComponentsInChildren<PropItem>();
        GameObject zhuozi = null;
        for (int i = 0; i < pi.Length; i++)
        {
            if (pi[i].wpid == "7")
            {
                zhuozi = pi[i].gameObject;
                tempPI = pi[i];
            }
        }

        //存在
        if (zhuozi != null)
        {
            AddEvent(zhuozi, determineZhaoZi);
        }
        else
        {
            EndGudie();
        }
    }

    void determineZhaoZi()
    {
        clearClick(determineZhaoZi);
        Debug.Log("確定鋤頭");
        AddEvent(Explore.Instance.getUILayer().transform.Find("dialogOkLayer(Clone)/ButtonGroup/btn1").gameObject, UsedZhaoZ);
    }

    void UsedZhaoZ()
    {
        clearClick(UsedZhaoZ);
        Debug.Log("使用鋤頭");
        AddEvent2(Explore.Instance.getUILayer().transform.Find("AttackfwCtrl(Clone)/playPos/up").gameObject, EndUseShiBan);
    }


    //所有引導
    public void SetGuide(int guideNum)
    {
        // Numbers outside 1 to 8 start nothing. Each case only begins a chain, and the rest runs
        // later through callbacks.
        switch (guideNum)
        {
            case 1:
                BeginChapter_1();
                break;
            case 2:
                ToFirstTakeDagger();
                break;
            case 3:
                ToFirstUseDagger();
                break;
            case 4:
                ToFirstMoveStone();
                break;
            case 5:
                FirstToHp();
                break;
            case 6:
                ToFirstHide();
                break;
            case 7:
                UseShiBan();
                break;
            case 8:
                UseZhuoZi();
                break;
        }
    }


    /// <summary>
    /// 自動獲取指引目標位置
    /// </summary>
    /// <param name="GuideGo"></param>
    /// <returns></returns>
    public Vector3 SetGuidePos(GameObject GuideGo)
    {
        // Maps the target from the map camera to screen pixels, then back into Camera.main's world
        // space, so guideBt lands over the tile as seen on screen. The screen point's z, its depth
        // from the map camera, is reused as the depth for Camera.main.
        Vector3 guideScreenPos = Explore.Instance.mapInfo.mapsCamera.WorldToScreenPoint(GuideGo.transform.position);
        Vector3 guidePos = Camera.main.ScreenToWorldPoint(guideScreenPos);
        return guidePos;
    }
    /// <summary>
    /// 可點選按鈕事件(點選自動關閉)
    /// </summary>
    /// <param name="guidePos"></param>
    /// <param name="sizeDelta">物件大小</param>
    /// <param name="evt">點選目標的按鈕事件</param>
    void AddGuideBtEvent(Vector3 guidePos, Vector2 sizeDelta, UnityAction evt)
    {
        guidePanel.gameObject.SetActive(true);
        // The button takes the target's sizeDelta, so its rect size matches the tile's.
        guideBt.GetComponent<RectTransform>().sizeDelta = sizeDelta;
        guideBt.GetComponent<Button>().enabled = true;
        guideBt.transform.position = guidePos;
        // Clearing first stops a callback from an earlier guide from firing with this one.
        guideBt.onClick.RemoveAllListeners();
        guideBt.onClick.AddListener(evt);
    }

    /// <summary>
    /// 新增一個button副本播放動畫
    /// </summary>
    /// <param name="bt"></param>
    /// <param name="evt"></param>
    /// <param name="time"></param>
    void AddEvent(GameObject bt, UnityAction evt,float time = 0.13f)
    {
        guidePanel.gameObject.SetActive(true);
        // Moves this object to the end of its siblings so the panel draws above other UI under the
        // same parent.
        transform.SetAsLastSibling();
        guideBt.gameObject.SetActive(false);
        StartCoroutine(AddEventTime(bt, evt, time));
    }

    IEnumerator AddEventTime(GameObject bt, UnityAction evt, float time)
    {
        // The wait is 0.13 s unless time is given, and bt's position is read after it.
        yield return new WaitForSeconds(time);
        guideBt.gameObject.SetActive(true);
        // The copy keeps its world position under guidePanel. Because it is added after guideBt,
        // it is the later sibling and sits above guideBt.
        GameObject go = Instantiate(bt.gameObject, guidePanel.transform, true);
        Image[] img = go.GetComponentsInChildren<Image>();
        for (int i = 0; i < img.Length; i++)
        {
            // Every Image in the copy becomes fully transparent, so the player sees the real
            // button underneath while clicking the copy.
            img[i].color = new Color(0, 0, 0, 0);
        }
        go.transform.position = bt.transform.position;
        guideBt.transform.position = bt.transform.position;
        // guideBt marks the target only. With its Button disabled, it sends no onClick of its own.
        guideBt.GetComponent<Button>().enabled = false;

        // The copy's Button gets evt, and the next clearClick with the default flag destroys the
        // copy.
        tempButton = go.GetComponent<Button>();
        tempButton.onClick.AddListener(evt);

    }

    void AddEvent2(GameObject bt, UnityAction evt, float time = 0.13f)
    {
        guidePanel.gameObject.SetActive(true);
        transform.SetAsLastSibling();
        guideBt.gameObject.SetActive(false);
        StartCoroutine(AddEventTime2(bt, evt, time));
    }

    IEnumerator AddEventTime2(GameObject bt, UnityAction evt, float time)
    {
        yield return new WaitForSeconds(time);
        guideBt.gameObject.SetActive(true);
        Button btn = bt.GetComponent<Button>();
        tempButton = btn;
        tempButton.onClick.AddListener(evt);
        // The real button is moved, not copied. Its parent is saved in tempParent, and then it is
        // reparented with worldPositionStays false, so its local layout values carry over under
        // guidePanel.
        tempParent = bt.transform.parent;
        bt.transform.SetParent(guidePanel.transform, false);
        guideBt.transform.position = bt.transform.position;
        guideBt.GetComponent<Button>().enabled = false;
    }
    //---------------------------清除指引點擊監聽--------------------------//
    public void clearClick(UnityAction ea,bool isDestory = true)
    {
        // With isDestory true, tempButton's object is destroyed, which suits copies. With false, a
        // borrowed button goes back under tempParent, and only ea is removed, leaving the button's
        // own listeners.
        if(tempButton != null && isDestory)
        {
            Destroy(tempButton.gameObject);
            tempButton = null;
        }
        else if (tempButton != null && tempParent != null)
        {
            tempButton.transform.SetParent(tempParent);
            tempButton.onClick.RemoveListener(ea);
        }
        // The panel is hidden in every case, so the next AddEvent, AddEvent2 or AddGuideBtEvent
        // shows it again.
        guidePanel.gameObject.SetActive(false);
    }
}
