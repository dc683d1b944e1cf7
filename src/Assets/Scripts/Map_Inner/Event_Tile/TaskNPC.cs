/*
 * Implements a map tile NPC that gives and takes in tasks. When triggered, TriggerEvent first
 * tries to hand in progress on the receive task. If that does not apply, it offers or closes the
 * give task, and only when neither applies does it forward the tile's ordinary event to Maps.
 * After Start, the task ids and the reward string sit in their fields in JHCodeUtil-encoded form,
 * and the public properties decode them on read. Dialogue choices come back through DealWith,
 * where negative codes consume task items and may pay out the reward via FinishTask and SendProp.
 */
using UnityEngine;

using LitJson;
using System;
using DG.Tweening;
using UnityEngine.UI;


public class TaskNPC : UiImageCrl
{

    /// <summary>
    /// When false, a task id is cleared to "0" once that task is handed in or finished, so the NPC
    /// offers it only once; when true the id stays.
    /// </summary>
    public bool isRepeat;
    public string monId = string.Empty;
    public string giveTaskId = "0";
    public string npcName = string.Empty;
    public string _reward = string.Empty;
    public string reveiveTaskId = "0";
    public string receiveTalk = string.Empty;
    /// <summary>
    /// Used only by type 3 tasks: a hand-in is accepted only when the task's current count equals
    /// this value, so several NPCs can act as ordered steps.
    /// </summary>
    public int taskIndex = -1;



    /// <summary>
    /// Ampersand-separated item ids; the backing field holds JHCodeUtil.Encrypt output under a
    /// fixed key, and the getter runs it back through Decrypt.
    /// </summary>
    public string reward
    {
        get
        {
            return JHCodeUtil.Decrypt(_reward,"YOUR_16_CHAR_KEY");
        }
        set
        {
            _reward = JHCodeUtil.Encrypt(value,"YOUR_16_CHAR_KEY");
        }
    }


    /// <summary>
    /// Task this NPC gives, with the same encode-on-set, decode-on-get pattern; "0" means no task.
    /// </summary>
    public string GiveTaskId
    {
        get
        {
            return JHCodeUtil.Decrypt(giveTaskId,"YOUR_16_CHAR_KEY");
        }
        set
        {
            giveTaskId = JHCodeUtil.Encrypt(value,"YOUR_16_CHAR_KEY");
        }
    }

    /// <summary>
    /// Task this NPC accepts hand-ins for; "0" means none.
    /// </summary>
    public string ReveiveTaskId
    {
        get
        {
            return JHCodeUtil.Decrypt(reveiveTaskId, "YOUR_16_CHAR_KEY");
        }
        set
        {
            reveiveTaskId = JHCodeUtil.Encrypt(value, "YOUR_16_CHAR_KEY");
        }
    }

    // Use this for initialization
    void Start()
    {
        base.Start();
        // Passes the plain values from decodeJson or the inspector through the setters, so from
        // here on the fields hold encoded text and every check must go through the properties.
        GiveTaskId = giveTaskId;
        ReveiveTaskId = reveiveTaskId;
        if (transform.Find("monImage") != null)
        {
            // Endless yoyo stretch of the sprite's height, giving an idle breathing motion.
            transform.Find("monImage").DOScaleY(1.05f, 1f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        }
        updateMonID(monId);
        transform.Find("Name").GetComponent<Text>().text = npcName;
        reward = _reward;

        Canvas icanvas = transform.Find("Name").GetComponent<Canvas>();
        if (icanvas != null)
        {
            // Lets the name label's canvas take its own sorting order instead of inheriting the
            // parent's.
            icanvas.overrideSorting = true;
        }
    }


    public void updateMonID(string modelId)
    {
        Sprite monsterSp = JhUtils.getMonseterModel(modelId);
        setSprite(monsterSp);
    }


    /// <summary>
    /// Shows the sprite at 70% of native size, capped at 125 high with aspect kept: a 200x300
    /// sprite becomes 140x210, then about 83x125, and the shadow gets 80% of that width (about
    /// 67x25).
    /// </summary>
    protected override void setSprite(Sprite sp)
    {
        Image monImage = transform.Find("monImage").GetComponent<Image>();
        monImage.overrideSprite = sp;
        monImage.SetNativeSize();
        monImage.rectTransform.sizeDelta = monImage.rectTransform.sizeDelta * 0.7f;
        if (monImage.rectTransform.sizeDelta.y > 125f)
        {
            monImage.rectTransform.sizeDelta = new Vector2(125f * (monImage.rectTransform.sizeDelta.x / monImage.rectTransform.sizeDelta.y), 125f);
        }
        transform.Find("shadow").GetComponent<RectTransform>().sizeDelta = new Vector2(monImage.rectTransform.sizeDelta.x * 0.8f, 25f);
    }


    public override void moveIn(bool isBorn)
    {
    }


    public override void TriggerEvent()
    {
        if (ReveiveTaskId != "0")
        {
            Debug.Log("任務" + playerMzgInfo.getValueByStr(ReveiveTaskId));
            TaskModel model1 = Maps.instance.taskModelDics[playerMzgInfo.getValueByStr(ReveiveTaskId)];
            Debug.Log("有任務");
            // Only an accepted task can be handed in; otherwise control falls through to the
            // give-task block.
            if (Explore.Instance.currentTask.ContainsKey(ReveiveTaskId))
            {
                Debug.Log("完成任務呢");
                //提交任务
                switch (model1.type)
                {
                    case 1:
                        // Count already reached: break leaves the switch so the give-task block
                        // below can close the task.
                        if (Explore.Instance.getCurrentTaskCount(ReveiveTaskId) >= model1.count)
                        {
                            break;
                        }
                        Debug.Log("完成第" + Explore.Instance.getCurrentTaskCount(ReveiveTaskId) + "次");
                        Explore.Instance.addTaskCount(ReveiveTaskId);
                        if (receiveTalk != string.Empty)
                        {
                            Maps.instance.startTalk(
                                playerMzgInfo.getValueByStr(receiveTalk), playerMzgMove.instance.transform, transform
                                , null, true, this
                                );
                        }
                        if (!isRepeat)
                        {
                            ReveiveTaskId = "0";
                            AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_ding);
                        }
                        return;

                    case 2:
                        // Opens the hand-in dialogue only when the player holds the needed items;
                        // the items are consumed later in Agree or AgreeForProp, reached through
                        // DealWith with a negative code.
                        if (SubmitTaskByType2(model1.content3, model1.wp))
                        {
                            return;
                        }
                        break;
                    case 3:
                        Debug.Log("模式3");
                        Debug.Log("Explore.Instance.getCurrentTaskCount(GiveTaskId)" + Explore.Instance.getCurrentTaskCount(ReveiveTaskId));
                        Debug.Log("taskModel.count" + model1.count);
                        Debug.Log("taskIndex" + taskIndex);
                        // With taskIndex 1 and model.count 3, a count of 1 is accepted and raised
                        // to 2, while a count of 0 or 2 breaks out.
                        if (Explore.Instance.getCurrentTaskCount(ReveiveTaskId) >= model1.count || Explore.Instance.getCurrentTaskCount(ReveiveTaskId) != taskIndex)
                        {
                            break;
                        }
                        Debug.Log("完成第" + Explore.Instance.getCurrentTaskCount(ReveiveTaskId) + "次");
                        Explore.Instance.addTaskCount(ReveiveTaskId);
                        if (receiveTalk != string.Empty)
                        {
                            Maps.instance.startTalk(
                                playerMzgInfo.getValueByStr(receiveTalk), playerMzgMove.instance.transform, transform
                                , null, true, this
                                );
                        }
                        if (!isRepeat)
                        {
                            ReveiveTaskId = "0";
                        }
                        // Unlike type 1, the sound plays even when the task repeats.
                        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_ding);
                        return;

                }
            }
        }
        // Reached when no hand-in succeeded: offers the task, reports progress or closes it,
        // depending on the accepted count.
        if (GiveTaskId != "0")
        {
            //发布任务
            TaskModel model = Maps.instance.taskModelDics[playerMzgInfo.getValueByStr(GiveTaskId)];
            if (Explore.Instance.currentTask.ContainsKey(GiveTaskId))
            {
                int index = Explore.Instance.getCurrentTaskCount(GiveTaskId);
                Debug.Log("任務完成狀況2：" + index);
                if (index >= model.count)
                {
                    //做完了
                    Explore.Instance.removeTask(GiveTaskId);
                    if (!isRepeat)
                    {
                        GiveTaskId = "0";
                    }
                    // FinishTask runs as the talk's callback, so the reward is paid out then; with
                    // isRepeat the id stays, and because the task was removed the next trigger
                    // offers it anew.
                    Maps.instance.startTalk(model.content3, playerMzgMove.instance.transform, transform, FinishTask, true, this);
                }
                else
                {
                    //正在做
                    Maps.instance.startTalk(model.content2, playerMzgMove.instance.transform, transform, null, true, this);
                }
            }
            else
            {
                Debug.Log("未接任務 ");
                // The task is added right after the talk starts, not in its callback, so it counts
                // as accepted before the dialogue ends.
                Maps.instance.startTalk(model.content1, playerMzgMove.instance.transform, transform, () => { AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_ding); }, true, this);
                //接受任务
                Explore.Instance.addTask(GiveTaskId);
            }
            // Because of this return, the tile event below fires only when no give task is set.
            return;
        }
        if (Maps.instance != null && localEventModel != null && canTalk)
        {
            Maps.instance.eventTirg(localEventModel, this);
            // Cleared so later triggers skip this event while canTalk stays false.
            canTalk = false;
        }
    }

    /// <summary>
    /// True means the dialogue took over and TriggerEvent must stop; false lets it fall through to
    /// the give-task block.
    /// </summary>
    private bool SubmitTaskByType2(int talkid, string wp)
    {
        if (Explore.Instance.containNeedWps(wp))
        {
            Maps.instance.startTalk(
                talkid, playerMzgMove.instance.transform, transform
                , null, true, this
                );
            return true;
        }
        return false;
    }

    private void FinishTask()
    {
        if (reward != string.Empty)
        {
            // A reward such as "a&b" grants two items with one SendProp each; an empty reward
            // grants none, but the sound still plays.
            string[] gifts = reward.Split('&');
            for (int i = 0; i < gifts.Length; i++)
            {
                SendProp(gifts[i]);
            }
        }
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_ding);
    }


    private void SendProp(string wpid)
    {
        // A null from gainWps is treated as a full bag; the item name for the message comes from
        // localPropsDic.
        PropItem item = Explore.Instance.gainWps(wpid);
        if (item != null)
        {
            Explore.Instance.mapInfo.ShowGetProp(false , wpid, transform.parent);
        }
        else
        {
            PropInfo info = Explore.Instance.localPropsDic[wpid];
            AppGlobal.UM.messageRect.showMessage("你的背包滿了，不能獲取道具:" + info.name);
        }
    }

    public override void needToDo()
    {

    }






    /// <summary>
    /// Adds this NPC's settings to the base tile data and serializes the result.
    /// </summary>
    public override string getDesJson()
    {
        var data = getOriginalTileData();
        data["isRepeat"] = isRepeat ? 1 : 0;
        data["monId"] = monId;
        data["npcName"] = npcName;
        data["receiveTalk"] = receiveTalk;
        data["taskIndex"] = taskIndex;
        // While the game runs, the fields hold encoded text, so the decoded property values are
        // saved; outside play they are still plain and are saved as they are, so the JSON stays
        // plain either way.
        if (isRunning())
        {
            data["_reward"] = reward;
            data["giveTaskId"] = GiveTaskId;
            data["reveiveTaskId"] = ReveiveTaskId;
        }
        else
        {
            data["_reward"] = _reward;
            data["giveTaskId"] = giveTaskId;
            data["reveiveTaskId"] = reveiveTaskId;
        }
        return data.ToJson();
    }

    /// <summary>
    /// Keys not listed are skipped; values go straight into the backing fields in plain form, and
    /// Start encodes them later.
    /// </summary>
    public override void decodeJson(string json)
    {

        base.decodeJson(json);
        JsonData data = JHJsonUtils.getJson(json);
        foreach (string key in data.Keys)
        {
            switch (key)
            {
                case "isRepeat":
                    // Any value other than 1 reads as false.
                    isRepeat = JHJsonUtils.optionInt(data, key) == 1 ? true : false;
                    break;

                case "giveTaskId":
                    giveTaskId = JHJsonUtils.optionString(data, key);
                    break;

                case "reveiveTaskId":
                    reveiveTaskId = JHJsonUtils.optionString(data, key);
                    break;

                case "monId":
                    monId = JHJsonUtils.optionString(data, key);
                    break;

                case "npcName":
                    npcName = JHJsonUtils.optionString(data, key);
                    break;

                case "_reward":
                    _reward = JHJsonUtils.optionString(data, key);
                    break;

                case "receiveTalk":
                    receiveTalk = JHJsonUtils.optionString(data, key);
                    break;

                case "taskIndex":
                    taskIndex = JHJsonUtils.optionInt(data, key);
                    break;


            }
        }
    }

    public override void DealWith(int type)
    {
        base.DealWith(type);
        Debug.Log("進入扣除");
        // Only negative codes are treated as dialogue choices here; all codes still reach the base
        // class first.
        if (type < 0)
        {
            choose(type);
        }
    }


    private void choose(int index)
    {

        switch (index)
        {
            //同意
            case -1:
                Agree();
                break;
            //反对
            case -2:
                disAgree();
                break;
            //同意使用道具
            case -3:
                AgreeForProp();
                break;
        }
    }

    /// <summary>
    /// If consumeTaskWps succeeds, one step is counted and the receive id is cleared whether or not
    /// isRepeat is set, while the give id survives only when repeating. On failure nothing changes.
    /// </summary>
    private void Agree()
    {
        TaskModel model1 = Maps.instance.taskModelDics[playerMzgInfo.getValueByStr(ReveiveTaskId)];
        if (Explore.Instance.consumeTaskWps(model1.wp))
        {
            Explore.Instance.addTaskCount(ReveiveTaskId);
            ReveiveTaskId = "0";
            if (!isRepeat)
            {
                GiveTaskId = "0";
            }
            AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_ding);
        }
    }

    /// <summary>
    /// Same as Agree, but it also pays out the reward and removes the NPC through DisappearMon.
    /// </summary>
    private void AgreeForProp()
    {
        TaskModel model1 = Maps.instance.taskModelDics[playerMzgInfo.getValueByStr(ReveiveTaskId)];
        if (Explore.Instance.consumeTaskWps(model1.wp))
        {
            Debug.Log("扣除物體");
            Explore.Instance.addTaskCount(ReveiveTaskId);
            ReveiveTaskId = "0";
            if (!isRepeat)
            {
                GiveTaskId = "0";
            }
            FinishTask();
            DisappearMon();
            AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_ding);
        }
    }

    /// <summary>
    /// Declining leaves every task state unchanged.
    /// </summary>
    private void disAgree()
    {

    }
}
