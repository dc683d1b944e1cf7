/*
 * Abstract base behaviour for map tiles laid out on a UI grid. On Start a tile parses its
 * passiveMapJson into localEventModel, registers itself with Explore.Instance.mapInfo under its
 * grid index, and sets up its own Canvas sort order; OnDestroy unregisters it. Tile settings
 * round-trip as JSON through getOriginalTileData and decodeJson, which subclasses extend through
 * getDesJson. Map scripts drive a tile through moveIn, TriggerEvent and needToDo, and DealWith
 * maps numbered event codes to shared effects such as spawning a box or send-off tile, killing the
 * player, fading the tile out or resetting falling stones. Many of these effects block map touch
 * input while they animate.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public abstract class UiImageCrl : MonoBehaviour
{

    //是否可以被炸
    public bool canChange;
    //是否支持攻击
    public bool canKill;
    //标识隐藏
    public int flag;

    /// <summary>
    /// Set as the first step of Start, before any early return, so isRunning reports true even when
    /// no Explore instance exists.
    /// </summary>
    private bool isStart;//是否开始运行

    //是否可以对话
    public bool canTalk = true;
    //可执行的一次性行为
    protected bool canToDo = true;
    //动作代号
    public int actionIndex = -1;
    //传送识别号码
    public int sendOffNum = -1;
    //是否被隐藏
    public bool isHide = false;
    //是否执行
    protected bool carryout;
    //地块元素对象存储
    public EventModel localEventModel;
    //弟人元素存储
    public string passiveMapJson;
    //是否需要反转方向 NPC或怪物会用到
    public bool turnDir = false;
    //是否为障碍物
    public bool isObstacle;

    /// <summary>
    /// When set, stayTriggerEvent passes on to TriggerEvent, but only while the player is allowed
    /// to walk.
    /// </summary>
    public bool stayTrigger;

    /// <summary>
    /// Base for the tile's Canvas sort order, which is layer - 1000; for example, layer 0 gives
    /// -1000 and layer 3 gives -997.
    /// </summary>
    public int layer = 0;
    /// <summary>
    /// The grid index is the parent transform's sibling position, so a tile must sit under a parent
    /// cell; with no parent, reading it throws a NullReferenceException.
    /// </summary>
    [HideInInspector]
    public int index
    {
        get
        {
            return transform.parent.GetSiblingIndex();
        }
    }

    // Use this for initialization
    protected void Start()
    {
        // Runs before the Explore checks, so isRunning is true even if registration is skipped.
        isStart = true;
        if (Explore.Instance == null)
            return;
        if (Explore.Instance.mapInfo == null)
            return;
        // The event model is parsed before registration, so the map sees a tile whose
        // localEventModel is already filled in.
        praseEvent();
        Explore.Instance.mapInfo.addTile(index, this);
        // A GraphicRaycaster and a Canvas are added only when missing, so prefabs that already
        // carry them are reused as they are.
        GraphicRaycaster gr = this.GetComponent<GraphicRaycaster>();
        if(gr==null)
        {
            gameObject.AddComponent<GraphicRaycaster>();
        }
        Canvas c = this.GetComponent<Canvas>();
        if (c == null)
        {
            c = gameObject.AddComponent<Canvas>();
        }
        // overrideSorting lets this tile's own sortingOrder apply, so tiles on higher layers draw
        // above lower ones.
        c.overrideSorting = true;
        c.sortingOrder = layer - 1000;

        // Visibility follows isHide at startup, so a decoded hidden tile starts inactive.
        if (isHide)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// 设置地块图案
    /// </summary>
    protected virtual void setSprite(Sprite sp)
    {
        GetComponent<Image>().overrideSprite = sp;
    }
    /// <summary>
    /// 取得类型名称
    /// </summary>
    /// <returns></returns>
    public string getTypeName()
    {
        // UnityEngine.Object.ToString returns "name (Type)", so the text inside the last pair of
        // parentheses is the type; for "Box (LockBoxEvent)" this gives "LockBoxEvent". Without
        // both brackets the result is null.
        string ss = ToString();
        int d= ss.LastIndexOf('(');
        int e = ss.LastIndexOf(')');
        if(d!=-1&&e!=-1)
        {
            return ss.Substring(d+1,e-d-1);
        }
        return null;
    }
    /// <summary>
    /// 触发事件
    /// </summary>
    public  void stayTriggerEvent()
    {
        // Inactive tiles are skipped after the log, so hidden tiles never fire a stay trigger.
        if (stayTrigger&&playerMzgMove.canWorlk)
        {
            Debug.Log("stayTriggerEventname=" + gameObject.name);
            if (!gameObject.activeSelf) return;
            TriggerEvent();
        }
    }
    /// <summary>
    /// 进入该地块
    /// </summary>
    /// <param name="isBorn"></param>
    public abstract void moveIn(bool isBorn); 

    /// <summary>
    /// 与地块的触发
    /// </summary>
    public virtual void TriggerEvent()
    {


    }
    /// <summary>
    /// 触发事件
    /// </summary>
    public virtual void needToDo() { }

    public virtual bool isStoneFall()
    {
        return false;
    }

    private void OnDestroy()
    {
        if (Explore.Instance == null)
            return;
        if (Explore.Instance.mapInfo == null)
            return;
        // Removes the entry that Start added under the same index, which keeps the map's tile
        // registry in step with the live objects.
        Explore.Instance.mapInfo.removeTile(index, this);
    }
    public abstract string getDesJson();
    /// <summary>
    /// Booleans are stored as 1 or 0, matching decodeJson, which treats only 1 as true; subclasses
    /// add their own keys to this object.
    /// </summary>
    public JsonData getOriginalTileData()
    {
        JsonData jd = new JsonData();
        jd["canChange"] =canChange==true?1:0;
        jd["canKill"] = canKill == true ? 1 : 0;
        jd["isObstacle"] =isObstacle==true?1:0;
        jd["stayTrigger"] = stayTrigger == true ? 1 : 0;
        jd["layer"] = layer;
        jd["flag"] = flag;
        jd["isHide"] = isHide == true ? 1 : 0;
        jd["canTalk"] = canTalk==true?1:0;
        jd["passiveMapJson"] = passiveMapJson;
        jd["turnDir"] = turnDir == true ? 1 : 0;
        jd["actionIndex"] = actionIndex;
        jd["sendOffNum"] = sendOffNum;
        return jd;
    }
    public virtual void decodeJson(string json)
    {
        // Only the keys present are applied; missing keys keep their current field values, and
        // unknown keys are ignored.
        JsonData jd = JHJsonUtils.getJson(json);
       IDictionary obj= jd as IDictionary;
        foreach (string skey in obj.Keys)
		{
			switch(skey)
			{
				case "canChange":
				// Any value other than 1 reads as false, including 2 or a missing number.
				this.canChange = JHJsonUtils.optionInt(jd,skey) == 1?true:false;
				break;
				case "canKill":
				this.canKill = JHJsonUtils.optionInt(jd,skey) == 1?true:false;
				break;
				case "isObstacle":
				this.isObstacle = JHJsonUtils.optionInt(jd,skey) == 1?true:false;
				break;
                case "stayTrigger":
                    this.stayTrigger = JHJsonUtils.optionInt(jd, skey) == 1 ? true : false;
                    break;
                case "layer":
				this.layer = JHJsonUtils.optionInt(jd,skey);
				break;
				case "flag":
				this.flag = JHJsonUtils.optionInt(jd,skey);
				break;
				case "isHide":
				this.isHide = JHJsonUtils.optionInt(jd,skey) == 1?true:false;
				break;
				case "canTalk":
				this.canTalk = JHJsonUtils.optionInt(jd,skey) == 1?true:false;
				break;
				case "passiveMapJson":
				this.passiveMapJson = JHJsonUtils.optionString(jd,skey);
				break;
                case "turnDir":
                    this.turnDir = JHJsonUtils.optionInt(jd, skey) == 1 ? true : false;
                    break;
                case "actionIndex":
                        this.actionIndex = JHJsonUtils.optionInt(jd, skey);
                        break;
                case "sendOffNum":
                        this.sendOffNum = JHJsonUtils.optionInt(jd, skey);
                        break;
                    default:
				break;
			}
		}
    }


    /// <summary>
    /// 是否為寶盒
    /// </summary>
    /// <returns></returns>
    public virtual bool isBox()
    {
        return false;
    }
    /// <summary>
    /// 是否是怪物
    /// </summary>
    /// <returns></returns>
    public virtual bool isMon()
    {
        return false;
    }


    /// <summary>
    /// 完成后的处理
    /// </summary>
    public void FinishCrl(Action act = null)
    {
        // The follow-up event runs only when a map controller, an event model and the talk
        // permission all exist; otherwise the callback, if any, runs at once.
        if (Maps.instance != null && localEventModel != null && canTalk)
        {
            Maps.instance.LaterEvent(localEventModel, this, act);

        }
        else
        {
            if (act != null)
            {
                act();
            }
        }
        // carryout is cleared on both paths, whether or not a later event was queued.
        carryout = false;
    }

    /// <summary>
    /// 自动执行
    /// </summary>
    /// <param name="type"></param>
    public virtual void DealWith(int type)
    {
        // Codes that match no case are ignored. Coroutine-based effects are started on this tile,
        // so destroying the tile stops them.
        switch (type)
        {
            case EventType.BORNBOX:
                BornBox();
                break;
            case EventType.CANTTALK:
                CantTalkAgain();
                break;
            case EventType.CANTALK:
                canTalk = true;
                break;
            case EventType.DISAPPER:
                DisappearMon();
                break;
            case EventType.PASSOFFGO:
                PassOffGo();
                break;
            case EventType.GENERATESENDOFF:
                GenerateSendOff();
                break;
            case EventType.KILLBYMAP:
                KillByMap();
                break;
            case EventType.LOONGHOU:
                StartCoroutine(loongHou());
                break;
            case EventType.LOONGDIE:
                StartCoroutine(loongDeath());
                break;
            case EventType.BEFOREPK:
                BeforePk();
                break;
            case EventType.ROCKMAP:
                RockMap();
                break;
            case EventType.JUDGEDAGGER:
                StartCoroutine(JudgeTheDagger());
                break;
            case EventType.RECOVERYALLSTONE:
                StartCoroutine(RecoveryAllStone());
                break;
            case EventType.CREATTRANSFER:
                StartCoroutine(CreatTransfer());
                break;
        }
    }

    /// <summary>
    /// Blocks touch for 0.6 s, the same length as the fade in DisappearMon, and removes this tile
    /// first when killSelf is set.
    /// </summary>
    IEnumerator CreatEvent(bool killSelf,int sp)
    {
        Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
        if (killSelf)
        {
            DisappearMon();
        }
        yield return new WaitForSeconds(0.6f);
        Explore.Instance.mapInfo.getExtouchLayer.openTouch();
    }

    IEnumerator CreatTransfer()
    {
        Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
        DisappearMon();
        AppGlobal.UM.playAudio(Explore.Instance.getPropAudio, false);
        // Finds the transfer tile whose destination is this tile's index and remembers its index;
        // if several match, the last one wins, and 0 is used when none match.
        TransferEvent[] transfers = Explore.Instance.mapInfo.getBgLayer().GetComponentsInChildren<TransferEvent>();
        int transferdes = 0;
        for (int i = 0; i < transfers.Length; i++)
        {
            if (transfers[i].transferDes==index.ToString())
            {
                transferdes= transfers[i].index;
            }
        }
        // CreatObj builds a "transfer" tile at this same index; the cast throws if it returns a
        // type other than TransferEvent.
        UiImageCrl uiImgCrl= Explore.Instance.mapInfo.CreatObj(index, "transfer");
        TransferEvent tfe = (TransferEvent)uiImgCrl;
        tfe._transferDes = transferdes.ToString();
        Image[] imgs = tfe.GetComponentsInChildren<Image>();
        // Every image is set fully transparent first and then faded to opaque over 0.6 s, so the
        // new transfer appears gradually.
        for (int i = 0; i < imgs.Length; i++)
        {
            imgs[i].color = new Color(1, 1, 1,0);
        }

        for (int i = 0; i < imgs.Length; i++)
        {
            imgs[i].DOFade(1, 0.6f);
        }
        yield return new WaitForSeconds(0.6f);
        Explore.Instance.mapInfo.getExtouchLayer.openTouch();
    }

    private void CantTalkAgain()
    {
        canTalk = false;
        Debug.Log("不能重復");
    }


    /// <summary>
    /// 生成宝箱
    /// </summary>
    private void BornBox()
    {
        // The spawned box is parented to this tile's cell, marked as a real reward and made
        // non-talkable, and is given the same Canvas sorting rule as in Start.
        LockBoxEvent bx = Instantiate(Resources.Load<LockBoxEvent>("tile/Box"));
        GameObject go= Instantiate(Resources.Load<GameObject>("effect/GetProp"), transform.parent);
        //关于音效
        AppGlobal.UM.playAudio(Explore.Instance.getPropAudio, false);
        go.transform.Find("propImage").gameObject.SetActive(false);
        go.transform.Find("effect").GetComponent<ParticleSystem>().Play();
        bx.name = "Box";
        bx.transform.SetParent(transform.parent, false);
        bx.isRealReward = true;
        bx.canTalk = false;

        Canvas c=bx.gameObject.AddComponent<Canvas>();
        c.overrideSorting = true;
        c.sortingOrder = -1000 + bx.layer;
        bx.gameObject.AddComponent<GraphicRaycaster>();
        // If Explore rejects the box for this index, the new box is destroyed and a message is
        // shown; the spawning tile disappears in either case.
        if (!Explore.Instance.updateBox(index, bx))
        {
            Destroy(bx.gameObject);
            Explore.Instance.EMR.showMessage("已領取過該寶箱");
        }

        DisappearMon();
    }
    /// <summary>
    /// 地图设置死亡
    /// </summary>
    private void KillByMap()
    {
        // The Invoke is by method name, so renaming KillPlayer breaks it silently; the 1.7 s delay
        // lets the burn effect play first, and touch stays closed here.
        Invoke("KillPlayer", 1.7f);
        Explore.Instance.mapInfo.ShowEffect("ranshao", playerMzgMove.instance.transform);
        AppGlobal.UM.playAudio(Explore.Instance.huoAudio, false);
        Explore.Instance.mapInfo.getExtouchLayer.closeTouch();

    }
    private void KillPlayer()
    {
        // Subtracts 100 from the player's HP through playerInfo.addHp.
        Explore.Instance.playerInfo.addHp(-100);
    }
    /// <summary>
    /// 生成传送
    /// </summary>
    private void GenerateSendOff()
    {
        mapLayerEvent bx = Instantiate(Resources.Load<mapLayerEvent>("tile/SendDiff"));
        bx.name = "SendDiff";
        // Targets the next layer unless sendOffNum overrides it. A target above the total layer
        // count becomes 0; for example, with currentLayer 3 and 3 layers, 4 becomes 0, which
        // mapLayerEvent treats as the map's end.
        int sendTo = Explore.Instance.currentLayer + 1;
        if (sendOffNum != -1)
        {
            sendTo = sendOffNum;
        }
        if (sendTo > playerMzgInfo.getValueByStr(Explore.Instance.sumCeng))
        {
            sendTo = 0;
        }
        bx._transferDes = sendTo.ToString();
        bx.canTalk = false;
        Debug.Log("即將傳送" + sendTo.ToString());
        // With an actionIndex, the send-off is placed in that bg-layer cell and stays talkable;
        // otherwise it replaces this tile's cell and starts non-talkable.
        if (actionIndex != -1)
        {
            bx.transform.SetParent(Explore.Instance.mapInfo.getBgLayer().GetChild(actionIndex), false);
            bx.canTalk = true;
        }
        else
        {
            bx.transform.SetParent(transform.parent, false);
        }
        // The send-off tile is bound to the map before its Canvas is set up.
        Explore.Instance.mapInfo.bindCtrlPlaceData(bx);
        Canvas c = bx.gameObject.AddComponent<Canvas>();
        c.overrideSorting = true;
        c.sortingOrder = -1000 + bx.layer;
        bx.gameObject.AddComponent<GraphicRaycaster>();
        // Disables talking before the fade-out, so the tile cannot fire again during its final 0.6
        // s.
        CantTalkAgain();
        DisappearMon();
    }

    /// <summary>
    /// 用于角色生成怪物之后的消失
    /// </summary>
    public void DisappearMon()
    {
        // Texts and images fade together over 0.6 s, and the delay below uses the same length so
        // the destroy happens once the fade ends.
        Text[] texts = GetComponentsInChildren<Text>();
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].DOFade(0, 0.6f);
        }
        Image[] imgs = GetComponentsInChildren<Image>();
        for (int i = 0; i < imgs.Length; i++)
        {
            imgs[i].DOFade(0, 0.6f);
        }

        // Touch stays closed until the delayed callback reopens it and destroys the tile.
        Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
        DelayEvent(0.6f, delegate ()
        {
            
            Explore.Instance.mapInfo.getExtouchLayer.openTouch();
            Destroy(gameObject);
        });
    }
    private IEnumerator loongHou()
    {
        // canToDo stays false while the roar resolves; only the surviving branch restores it.
        canToDo = false;
        Debug.Log("龍吼！");
        AppGlobal.UM.playAudio(Explore.Instance.HouAudio, false);
        Explore.Instance.EMR.showMessage("吼！........");
        Explore.Instance.mapInfo.RockMap(12);
        Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
        yield return new WaitForSeconds(1.0f);
        // The HP value must be at least 90 to survive. Below that, KillPlayer runs after 1.5 s;
        // otherwise talking and canToDo are restored and needToDo continues the tile's own action.
        if (playerMzgInfo.getValueByStr(Explore.Instance.playerInfo.Hp) < 90)
        {
            Explore.Instance.EMR.showMessage("由于你身體欠佳,已經昏迷不醒(生命值達到90%才能抵抗龍嘯");
            Invoke("KillPlayer", 1.5f);
        }
        else
        {
            canToDo = true;
            canTalk = true;
            needToDo();

            Debug.Log("執行");

        }


    }
    private IEnumerator loongDeath()
    {
        // Closes touch and fades the tile out, but does not destroy it or reopen touch.
        Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
        Text[] texts = GetComponentsInChildren<Text>();
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].DOFade(0, 0.6f);
        }
        Image[] imgs = GetComponentsInChildren<Image>();
        for (int i = 0; i < imgs.Length; i++)
        {
            imgs[i].DOFade(0, 0.6f);
        }
        yield return null;
    }

    /// <summary>
    /// 挑战确认
    /// </summary>
    private void BeforePk()
    {
        canToDo = false;
        string tips = "是否挑戰";
        // Labels and actions are matched by position: the first label runs the first action, which
        // restores canToDo and calls needToDo, and the second only restores canTalk.
        List<Action> actList = new List<Action>();
        List<string> sts = new List<string>();
        Action act = delegate ()
        {
            canToDo = true;
            needToDo();
        };
        sts.Add("挑戰");
        actList.Add(act);
        Action act2 = delegate ()
        {
            canTalk = true;
        };
        actList.Add(act2);
        sts.Add("放棄");
        // carryout is cleared before the dialog opens, so it does not wait on the player's choice.
        carryout = false;
        Explore.getExdialogLayer(Explore.Instance.getUILayer()).showManyChoice(tips, actList, sts, false);
    }

    private IEnumerator JudgeTheDagger()
    {
        Debug.Log("回調12");
        canToDo = false;
        // consumeTaskWps decides the branch: when it succeeds, the ambush plays; otherwise a
        // one-line speech is shown and DisappearMon runs when it closes.
        if (Explore.Instance.consumeTaskWps("3*1"))//执行变化
        {
            Explore.Instance.EMR.showMessage("幻影刺客偷襲了你，你的匕首被搶，并損失50%生命值");
            Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
            Text[] texts = GetComponentsInChildren<Text>();
            for (int i = 0; i < texts.Length; i++)
            {
                texts[i].DOFade(0, 0.5f);
            }
            Image[] imgs = GetComponentsInChildren<Image>();
            for (int i = 0; i < imgs.Length; i++)
            {
                imgs[i].DOFade(0, 0.5f);
            }
            // Waits 0.4 s, less than the 0.5 s fade, then DisappearMon starts its own 0.6 s fade
            // and destroys the tile after it.
            yield return new WaitForSeconds(0.4f);
           
            DisappearMon();

            Explore.Instance.mapInfo.RockMap(12);
            Explore.Instance.mapInfo.ShowEffect("vineHit", playerMzgMove.instance.transform);
            AppGlobal.UM.playAudio(Explore.Instance.hitAudio, false);
            Explore.Instance.playerInfo.addHp(-50);
        }
        else
        {
            List<TalkContentModel> talkList = new List<TalkContentModel>();
            talkList.Add(new TalkContentModel { content = "看我匕首是不是特別帥？", isLeft = false });

            Explore.Instance.DialogBox.startTk(talkList, DisappearMon, playerMzgMove.instance.transform, transform);
            yield return null;
        }
    }

    /// <summary>
    /// Runs act after time seconds through a coroutine on this tile; if the tile is destroyed or
    /// deactivated first, act never runs.
    /// </summary>
    protected void DelayEvent(float time, Action act)
    {

        StartCoroutine(DoEvent(time, act));
    }

    IEnumerator DoEvent(float time, Action act)
    {
        yield return new WaitForSeconds(time);
        act();
    }
    public virtual bool isDesStone()
    {
        return false;
    }

    /// <summary>
    /// 通行之门
    /// </summary>
    private void PassOffGo()
    {
        // Opens the hidden group numbered one below this tile's flag, with false as the second
        // argument; for example, flag 3 opens group 2.
        Explore.Instance.mapInfo.openHideFlag(flag - 1, false);
        Debug.Log("銷毀");
    }


    IEnumerator RecoveryAllStone()
    {
        canTalk = true;
        Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
        // The black mask fades in over 0.3 s, and the 0.4 s wait makes sure the screen is covered
        // before every StoneFallEvent under the bg layer recovers.
        Explore.Instance.blackMask.DOFade(1,0.3f);
        yield return new WaitForSeconds(0.4f);
        StoneFallEvent[] allStone= Explore.Instance.mapInfo.getBgLayer().GetComponentsInChildren<StoneFallEvent>();
        for (int i = 0; i < allStone.Length; i++)
        {
            allStone[i].Recovery();
        }
        Explore.Instance.mapInfo.getExtouchLayer.openTouch();
        Explore.Instance.blackMask.DOFade(0, 0.3f);
    }

    private void RockMap()
    {
        // Shakes the map with strength 8.
        Explore.Instance.mapInfo.RockMap(8);
    }
    /// <summary>
    /// 是否正在运行
    /// </summary>
    /// <returns>The running.</returns>
    /// 
    public bool isRunning()
    {
        // True once Start has begun; mapLayerEvent uses this to know whether _transferDes is
        // already encrypted.
        return isStart;
    }

	/// <summary>
	/// 是否為未開啟寶盒
	/// </summary>
	/// <returns></returns>
    public virtual bool isUnusedBox()
    {
        return false;
    }

	public virtual bool isAltar()
    {
        return false;
    }

    public virtual bool isAgencyFall()
    {
        return false;
    }

    public virtual bool isSendOff()
    {
        return false;
    }

    /// <summary>
    /// 解析地图元素
    /// </summary>
    public void praseEvent()
    {
        // An empty or null string means the tile has no event, and localEventModel is cleared.
        if (string.IsNullOrEmpty(passiveMapJson))//空的就不处理
        {
            localEventModel = null;
            return;
        }
        JsonData jd = null;
        // A parse failure is logged and leaves localEventModel null instead of throwing out of
        // Start.
        try
        {
            jd = JHJsonUtils.getJson(passiveMapJson);
        }
        catch (Exception e)
        {
            Debug.Log("解析字符串異常!"+e);
            localEventModel = null;
            return;
        }
        EventModel em = new EventModel();
        // The JSON keys are lowercase ("maplayer", "index"), while "type" and "late" are read as
        // strings and converted through playerMzgInfo.getValueByStr.
        em.mapLayer = JHJsonUtils.optionInt(jd, "maplayer");
        em.index = JHJsonUtils.optionInt(jd, "index");
        em.type = playerMzgInfo.getValueByStr(JHJsonUtils.optionString(jd, "type"));
        em.content = JHJsonUtils.optionString(jd, "content");
        em.late = playerMzgInfo.getValueByStr(JHJsonUtils.optionString(jd, "late"));
        em.content2 = JHJsonUtils.optionString(jd, "content2");
        Debug.Log("解析數據"+em);
        localEventModel = em;
    }
}
