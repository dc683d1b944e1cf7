/*
 * Loads the current explore map's configuration tables from its JSON into dictionaries, then plays
 * dialogue, message, choice and plot sequences from those tables and applies altar effects.
 * InitPraseData reads the map JSON from Explore.Instance and fills the place, active talk, passive
 * talk, task and altar tables. Each Init method clears its own table first, so reloading replaces
 * entries instead of merging them. startTalk looks up a talk by id, shows it through the matching
 * UI, and follows its "call" field to the next talk, running the caller's completion callback when
 * the chain ends. eventTirg, LaterEvent and TriggerAltar start such chains from map objects, and
 * the static instance is set in Awake and cleared in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;

public class Maps : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and nulled in OnDestroy, so it points at the most recently awakened Maps until
    /// that one is destroyed.
    /// </summary>
    public static Maps instance;
    private MapInfo _mapInfo;
    /// <summary>
    /// Outer key is the row's "maplayer" and inner key its "index". The value is the whole row
    /// serialized back to a JSON string. A second row with the same layer and index makes
    /// Dictionary.Add throw.
    /// </summary>
    public Dictionary<int, Dictionary<int, string>> placeDics = new Dictionary<int, Dictionary<int, string>>();
    /// <summary>
    /// Active talks, read from the "talk"+map-name table; startTalk uses this table when isPassive
    /// is false.
    /// </summary>
    public Dictionary<int, ExploreTalkModel> exploreTalkModelDics = new Dictionary<int, ExploreTalkModel>();
    /// <summary>
    /// Passive talks, read from the bare "map"+map-name table; startTalk uses this table when
    /// isPassive is true, which is how every caller in this class invokes it.
    /// </summary>
    public Dictionary<int, ExploreTalkModel> passiveTalkModelDics = new Dictionary<int, ExploreTalkModel>();
    public Dictionary<int, TaskModel> taskModelDics = new Dictionary<int, TaskModel>();
    public Dictionary<int, string> altarDics = new Dictionary<int, string>();
    /// <summary>
    /// Filled only by InitSpecialEvent, which InitPraseData does not call, so it stays empty until
    /// something calls that method directly.
    /// </summary>
    public Dictionary<int, SpecialEvent> specialEventDics = new Dictionary<int, SpecialEvent>();
    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// On the early return nothing is cleared, because each table is cleared inside its own Init
    /// method, so the tables keep whatever they held from the previous map.
    /// </summary>
    public void InitPraseData()
    {
        if (Explore.Instance == null || Explore.Instance.mapInfo == null)
        {
            UnityEngine.Debug.LogError("地圖為空,信息異常");
            return;
        }

        JsonData mapJson = Explore.Instance.mapInfo.getOriginalJsonData();
        InitPlaceData(mapJson);
        InitPraseTalk(mapJson);
        InitPassiveTalk(mapJson);
        InitTask(mapJson);
        initAltarData(mapJson);

    }
    public void InitPlaceData(JsonData mapJson)
    {
        placeDics.Clear();
        if (mapJson == null)
            return;
        // The key is built from the map name; for a name of "3" this looks up "map3Place". The
        // task and altar tables use the same prefix with other suffixes.
        JsonData mapPlceJson = JHJsonUtils.optionJson(mapJson, "map" + Explore.Instance.getMapName + "Place");
        if (mapPlceJson == null)
        {
            UnityEngine.Debug.Log("map" + Explore.Instance.getMapName + "Place位置事件配置表為空");
            return;
        }
        // Example: rows {maplayer:1,index:5} and {maplayer:1,index:7} give placeDics[1] two
        // entries, keyed 5 and 7. A row with maplayer 2 then creates a new inner dictionary under
        // key 2.
        for (int i = 0; i < mapPlceJson.Count; i++)
        {
            JsonData jsonEnemy = mapPlceJson[i];
            int layer = JHJsonUtils.optionInt(jsonEnemy, "maplayer");
            int index = JHJsonUtils.optionInt(jsonEnemy, "index");
            if (placeDics.ContainsKey(layer))
            {
                placeDics[layer].Add(index, jsonEnemy.ToJson());
            }
            else
            {
                Dictionary<int, string> plaDic = new Dictionary<int, string>();
                plaDic.Add(index, jsonEnemy.ToJson());
                placeDics.Add(layer, plaDic);
            }
        }

    }

    //被動的
    private void InitPassiveTalk(JsonData mapJson)
    {
        passiveTalkModelDics.Clear();
        if (mapJson == null)
            return;
        // The passive table uses the prefix alone, with no suffix, unlike the Place, Task and
        // Altar tables.
        JsonData talkJson = JHJsonUtils.optionJson(mapJson, "map" + Explore.Instance.getMapName);
        if (talkJson == null)
        {
            UnityEngine.Debug.Log("map" + Explore.Instance.getMapName + "所讀被動觸發配置表為空");
            return;
        }
        for (int i = 0; i < talkJson.Count; i++)
        {
            JsonData jsonEnemy = talkJson[i];
            ExploreTalkModel model = new ExploreTalkModel();
            model.id = JHJsonUtils.optionInt(jsonEnemy, "id");
            model.type = JHJsonUtils.optionInt(jsonEnemy, "type");
            model.content = JHJsonUtils.optionString(jsonEnemy, "content");
            model.call = JHJsonUtils.optionString(jsonEnemy, "call");
            model.action = JHJsonUtils.optionString(jsonEnemy, "action");
			model.voice = JHJsonUtils.optionString(jsonEnemy, "voice");
            // Add throws if two rows share an id, which stops the rest of the table from loading.
            passiveTalkModelDics.Add(model.id, model);
        }

    }

    private void InitTask(JsonData mapJson)
    {
        taskModelDics.Clear();
        if (mapJson == null)
            return;
        JsonData talkJson = JHJsonUtils.optionJson(mapJson, "map" + Explore.Instance.getMapName + "Task");
        if (talkJson == null)
        {
            UnityEngine.Debug.Log("map" + Explore.Instance.getMapName + "Task所讀任務配置表為空");
            return;
        }
        for (int i = 0; i < talkJson.Count; i++)
        {
            JsonData jsonEnemy = talkJson[i];
            TaskModel model = new TaskModel();
            model.id = JHJsonUtils.optionInt(jsonEnemy, "id");
            // Every field except wp is converted from string to int through
            // playerMzgInfo.getValueByStr; wp stays as the raw string.
            model.type = playerMzgInfo.getValueByStr(JHJsonUtils.optionString(jsonEnemy, "type"));
            model.content1 = playerMzgInfo.getValueByStr(JHJsonUtils.optionString(jsonEnemy, "content1"));
            model.content2 = playerMzgInfo.getValueByStr(JHJsonUtils.optionString(jsonEnemy, "content2"));
            model.content3 = playerMzgInfo.getValueByStr(JHJsonUtils.optionString(jsonEnemy, "content3"));
            model.content4 = playerMzgInfo.getValueByStr(JHJsonUtils.optionString(jsonEnemy, "content4"));
            model.count = playerMzgInfo.getValueByStr(JHJsonUtils.optionString(jsonEnemy, "count"));
            model.wp = (JHJsonUtils.optionString(jsonEnemy, "wp"));
            taskModelDics.Add(model.id, model);
        }

    }

    //讀主動觸發對話
    private void InitPraseTalk(JsonData mapJson)
    {
        exploreTalkModelDics.Clear();
        if (mapJson == null)
            return;
        // The active talk table is keyed "talk"+map-name rather than "map"+map-name.
        JsonData talkJson = JHJsonUtils.optionJson(mapJson, "talk" + Explore.Instance.getMapName);
        if (talkJson == null)
        {
            UnityEngine.Debug.Log("talk" + Explore.Instance.getMapName + "所讀主動配置對話表為空");
            return;
        }
        for (int i = 0; i < talkJson.Count; i++)
        {
            JsonData jsonEnemy = talkJson[i];
            ExploreTalkModel model = new ExploreTalkModel();
            model.id = JHJsonUtils.optionInt(jsonEnemy, "id");
            model.type = JHJsonUtils.optionInt(jsonEnemy, "type");
            model.content = JHJsonUtils.optionString(jsonEnemy, "content");
            model.call = JHJsonUtils.optionString(jsonEnemy, "call");
            model.action = JHJsonUtils.optionString(jsonEnemy, "action");
			model.voice = JHJsonUtils.optionString(jsonEnemy, "voice");
            exploreTalkModelDics.Add(model.id, model);
        }

    }


    public void initAltarData(JsonData mapJson)
    {
        altarDics.Clear();
        if (mapJson == null)
            return;
        JsonData talkJson = JHJsonUtils.optionJson(mapJson, "map" + Explore.Instance.getMapName + "Altar");
        if (talkJson == null)
        {
            UnityEngine.Debug.Log("map" + Explore.Instance.getMapName + "Altar表為空");
            return;
        }

        for (int i = 0; i < talkJson.Count; i++)
        {
            JsonData json = talkJson[i];
            int id = JHJsonUtils.optionInt(json, "id");
            // Like placeDics, the altar table stores the raw row text rather than a parsed model,
            // so readers must parse it again.
            string strr = json.ToJson();
            altarDics.Add(id, strr);
        }
    }

    /// <summary>
    /// Reads the fixed key "SpecialEvent", so it does not depend on the current map name.
    /// </summary>
    public void InitSpecialEvent(JsonData mapJson)
    {
        specialEventDics.Clear();
        if (mapJson == null)
        {
            return;
        }
        JsonData json = JHJsonUtils.optionJson(mapJson, "SpecialEvent");
        if (json == null)
        {
            UnityEngine.Debug.Log("SpecialEventsp表為空");
            return;
        }
        for (int i = 0; i < json.Count; i++)
        {
            JsonData jsonEnemy = json[i];
            int id = JHJsonUtils.optionInt(jsonEnemy, "id");
            SpecialEvent model = new SpecialEvent();
            model.id = JHJsonUtils.optionInt(jsonEnemy, "id");
            model.eventType = JHJsonUtils.optionString(jsonEnemy, "eventType");
            model.content = JHJsonUtils.optionString(jsonEnemy, "content");
            // The JSON field is "index", but it is stored as createIndex.
            model.createIndex = JHJsonUtils.optionInt(jsonEnemy, "index");
            specialEventDics.Add(id, model);
        }
    }


    /// <summary>
    /// For type 1, content holds a passive talk id and ctrl.needToDo becomes the completion
    /// callback for the whole talk chain. Any type other than 1 or 2 runs needToDo at once.
    /// int.Parse throws if content is not numeric.
    /// </summary>
    public void eventTirg(EventModel eModel, UiImageCrl ctrl)
    {
        if (Explore.Instance == null)
            return;
        switch (eModel.type)
        {
            case 1:
                string talk = eModel.content.Trim();
                startTalk(int.Parse(talk), playerMzgMove.instance.transform, ctrl.transform, ctrl.needToDo,true,ctrl);
                break;
            case 2:
				
                break;
            default:
                ctrl.needToDo();
                break;
        }

    }

    /// <summary>
    /// When late is 0, act runs at once. When late is 1, content2 is played as a passive talk id
    /// with act as the completion callback. Any other nonzero late value does nothing, and act is
    /// not run.
    /// </summary>
    public void LaterEvent(EventModel eModel, UiImageCrl ctrl, System.Action act = null)
    {
        if (Explore.Instance == null)
            return;
        if (eModel.late != 0)
        {
            switch (eModel.late)
            {
                //播劇情對話
                case 1:
                    string talk = eModel.content2.Trim();
                    startTalk(int.Parse(talk), playerMzgMove.instance.transform, ctrl.transform, act,true,ctrl);
                    break;

                default:
                    break;
            }
        }
        else
        {
            if (act != null)
                act();
        }

    }
    /// <summary>
    /// Only the three talk and task tables are cleared and nulled here; placeDics, altarDics and
    /// specialEventDics keep their contents.
    /// </summary>
    void OnDestroy()
    {
        instance = null;
        exploreTalkModelDics.Clear();
        exploreTalkModelDics = null;
        passiveTalkModelDics.Clear();
        passiveTalkModelDics = null;
        taskModelDics.Clear();
        taskModelDics = null;
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
    /// <summary>
    /// Each '\n' line of str is "head|text". A head of "0" means the left speaker. voi is a '|'
    /// list of voice clips matched by line position, and "0" means no voices. Example: str
    /// "0|Hi\n1|Yo" with voi "a|b" gives Hi (left, "a") and Yo (right, "b"). A line with no '|' or
    /// an empty text part is logged and skipped. The voice index still follows the original line
    /// number, so later lines keep their own clips.
    /// </summary>
    List<TalkContentModel> getTalkListByContent(string str, string voi)
    {
        string[] stringS = str.Split('\n');
        string[] voiStrs = null;
        if (voi != "0")
        {
            UnityEngine.Debug.Log("voi:" + voi);
            voiStrs = voi.Split('|');
        }
        if (stringS.Length < 1)
        {
            return null;
        }
        List<TalkContentModel> list = new List<TalkContentModel>();
        for (int i = 0; i < stringS.Length; i++)
        {
            UnityEngine.Debug.Log("對話" + stringS[i]);
            string[] talks = stringS[i].Split('|');
            if (talks.Length < 2 || string.IsNullOrEmpty(talks[1]))
            {
                UnityEngine.Debug.LogWarning(str + "有異常");
            }
            else
            {
                list.Add(new TalkContentModel() { nickName = string.Empty, content = talks[1], headId = talks[0], isLeft = talks[0] == "0" ? true : false, Dubbing = voiStrs != null && i < voiStrs.Length ? voiStrs[i] : null });
            }
        }
        return list;
    }

    /// <summary>
    /// An id of 0 that is not in the table returns quietly without calling actt, so 0 acts as "no
    /// talk". Any other missing id shows an error message and also skips actt. A model type outside
    /// 1–4 does nothing, and actt is never run.
    /// </summary>
    public void startTalk(int id, Transform p1, Transform p2, System.Action actt = null,bool isPassive = false, UiImageCrl ctrl = null)
    {
        ExploreTalkModel model;
        if (isPassive)
        {
            if (!passiveTalkModelDics.ContainsKey(id))
            {
                if(id!=0)
                Explore.Instance.EMR.showMessage("找不到這次對話!id=" + id,null);
                return;
            }
            model = passiveTalkModelDics[id];
        }
        else
        {
            if (!exploreTalkModelDics.ContainsKey(id))
            {
                if (id != 0)
                    Explore.Instance.EMR.showMessage("找不到這次對話!id=" + id, null);
                return;
            }
            model = exploreTalkModelDics[id];
        }
        switch (model.type)
        {
            case 1:
                // Type 1 is dialog. When the dialog box finishes, the action code goes to
                // ctrl.DealWith, and then either the next talk from call is started with the same
                // actt or actt runs. This way actt runs once, at the end of the chain.
                List<TalkContentModel> datalist = getTalkListByContent(model.content, model.voice);
                int actions = playerMzgInfo.getValueByStr(model.action);
                if (datalist != null)
                    Explore.Instance.DialogBox.startTk(datalist, () =>
                    {
                        if (actions != 0 && ctrl!=null)
                        {
                            ctrl.DealWith(actions);
                        }
                        int call = playerMzgInfo.getValueByStr(model.call);
                        if (call != 0)
                            startTalk(call, p1, p2, actt,isPassive,ctrl);
                        else
                        {
                            if (actt != null)
                                actt();
                        }
                    }, p1, p2);


                break;
            case 2:
                // Type 2 is a message box. Both branches apply the action before going on, and
                // they differ only in whether a follow-up talk is started or actt is run.
                int call2 = playerMzgInfo.getValueByStr(model.call);
                int actions2 = playerMzgInfo.getValueByStr(model.action);

                System.Action act=null;
                if (call2 != 0)
                {
                    act = () =>
                    {
                        if (actions2 != 0 && ctrl != null)
                        {
                            ctrl.DealWith(actions2);
                        }
                        startTalk(call2, p1, p2, actt,isPassive,ctrl);
                    };
                }
                else
                {
                    act = () =>
                    {
                        if (actions2 != 0 && ctrl != null)
                        {
                            ctrl.DealWith(actions2);
                        }
                        if (actt != null)
                            actt();
                    };
                }

                Explore.Instance.EMR.showMessage(model.content,act);
                break;
            case 3:
                // Type 3 is a choice. content is "prompt@choice1|choice2…", and call and action
                // are '|' lists whose i-th entries belong to choice i. So they need at least as
                // many entries as there are choices, and content needs an '@'. Example: content
                // "Go?@Yes|No", call "5|0", action "0|2". Choosing Yes starts talk 5. Choosing No
                // runs actt and then DealWith(2).
                string[] splitComm = model.content.Split('@');



                string commtxt = splitComm[0];
                string[] splitChoiceText = splitComm[1].Split('|');
                string[] splitCall = model.call.Split('|');
                UnityEngine.Debug.Log("action" + model.action);
                string[] splitAction = model.action.Split('|');
                List<System.Action> choices = new List<System.Action>();
                List<string> choiceText = new List<string>();
                for (int i = 0; i < splitChoiceText.Length; i++)
                {
                    string choicet = splitChoiceText[i];
                    choiceText.Add(choicet);
                    UnityEngine.Debug.Log("name=" + choicet);
                    // call1 and action1 are declared inside the loop body, so each lambda captures
                    // its own choice's values, not the last ones.
                    int call1 = playerMzgInfo.getValueByStr(splitCall[i]);
                    int action1 = playerMzgInfo.getValueByStr(splitAction[i]);
                    System.Action call = () =>
                    {
                        if (action1 != 0)
                        {
                            // When there is an action, the follow-up talk is started, or actt is
                            // run, before DealWith. So the action is applied after the next step
                            // has begun.
                            if (call1 != 0)
                            {
                                startTalk(call1, p1, p2, () =>
                                {
                                    if(actt!=null)
                                    actt();

                                },isPassive,ctrl);
                            }
                            else
                            {
                                if (actt != null)
                                    actt();
                            }
                            UnityEngine.Debug.Log("事件:" + action1);
                            if (ctrl != null)
                            {
                                ctrl.DealWith(action1);
                            }
                        }
                        else
                        {
                            // With no action, a call1 of 0 normally finds no talk and returns
                            // quietly, so actt is run just below instead.
                            startTalk(call1, p1, p2, actt,isPassive,ctrl);
                            if (call1 == 0)
                                if (actt != null)
                                    actt();
                        }
                        
                    };
                    choices.Add(call);
                }
                Explore.getExdialogLayer(Explore.Instance.getUILayer()).showManyChoice(commtxt, choices, choiceText, false);
                break;
            case 4:
                // Type 4 is plot text. It ignores action, and when there is no follow-up talk,
                // actt is handed straight to ShowPlot as its completion.
                int call3 = playerMzgInfo.getValueByStr(model.call);
                System.Action acts;
                if (call3 != 0)
                {
                    acts = () =>
                    {
                        startTalk(call3, p1, p2, actt,isPassive,ctrl);
                    };
                }
                else
                {
                    acts = actt;
                }
                Explore.Instance.EMR.ShowPlot(model.content,acts);
                break;

        }
    }

    /// <summary>
    /// model.content is used as a passive talk id, and it is started with no completion callback,
    /// so nothing runs after that chain ends.
    /// </summary>
    public void TriggerAltar(AltarModel model,UiImageCrl ctrl)
    {
        switch (model.type)
        {
            //1.开启中心区域(ab)
            case 1:
                if (model.hide > 0)
                {
                    // A positive hide value reveals that hidden area before any object is created
                    // in it.
                    Explore.Instance.mapInfo.openHideFlag(model.hide, false);
                }

                //有位置代表有生成物件
                if (model.place>0&&model.obj != null)
                {
                    // A created monster is enlarged, registered with Explore under its place, and
                    // bound to place data. A created transfer object is pointed at the next layer.
                    UiImageCrl obj = Explore.Instance.mapInfo.CreatObj(model.place, model.obj);
                    if (obj.isMon())
                    {
                        ((MonEvent)obj).isBig = true;
                        ((MonEvent)obj).scale = 0.8f;
                        Explore.Instance.upateMon(model.place, obj);
                        UnityEngine.Debug.Log("創造怪物");
                        Explore.Instance.mapInfo.bindCtrlPlaceData(obj);
                    }
                    if (obj.isSendOff())
                    {
                        // The next layer wraps to 0 beyond the total layer count. For example,
                        // with currentLayer 3 and sumCeng "3", the layer becomes 4, which is
                        // greater than 3, so the destination is "0".
                        int layer = Explore.Instance.currentLayer + 1;
                        if (layer >playerMzgInfo.getValueByStr(Explore.Instance.sumCeng))
                            layer = 0;
                        ((mapLayerEvent)obj)._transferDes = layer.ToString();
                    }

                    // Every child Image is first made fully transparent and then faded to opaque
                    // over 0.6 seconds, so the new object fades in.
                    Image[] imgs = obj.GetComponentsInChildren<Image>();
                    foreach(var img in imgs)
                    {
                        img.color = new Color(1f, 1f, 1f, 0);
                    }
                    foreach (var img in imgs)
                    {
                        img.DOFade(1f, 0.6f);
                    }
                }
                startTalk(model.content,playerMzgMove.instance.transform,ctrl.transform,null,true,ctrl);
                //RockMap
                Explore.Instance.mapInfo.RockMap(12,0.05f);
                break;
            // Type 2 is the reverse of type 1. It removes every object on tile place whose
            // GameObject name equals model.obj, then plays the talk and shakes the map more weakly
            // than type 1.
            case 2:
                if (model.hide > 0)
                {
                    Explore.Instance.mapInfo.openHideFlag(model.hide, false);
                }
                //有位置代表有生成物件
                if (model.place> 0 && model.obj!=null&&Explore.Instance.mapInfo.bgTiles.ContainsKey(model.place))
                {
                    // bgTiles holds the list of objects on each place. The ContainsKey check above
                    // keeps this lookup from throwing for places with no tiles.
                    List<UiImageCrl> ctrlList = Explore.Instance.mapInfo.bgTiles[model.place];
                    foreach (UiImageCrl objc in ctrlList)
                    {
                        if (objc.name == model.obj)
                        {
                            objc.DisappearMon();
                        }
                    }
                }
                startTalk(model.content, playerMzgMove.instance.transform, ctrl.transform, null, true, ctrl);
                //RockMap
                Explore.Instance.mapInfo.RockMap(8, 0.05f);
                break;
        }
    }


	public void TriggerTask(AltarModel model,UiImageCrl ctrl)
	{

	}
}
