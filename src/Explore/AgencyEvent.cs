/*
 * A map piece that acts as one part of an altar. On Start it runs agencyId through GiveAgencyId
 * and builds an AltarModel from AgencyJstr. StoneMove adds or removes one from the altar's tally
 * in Explore.Instance. Once the tally reaches the model's count, it asks Maps.instance to trigger
 * the altar and sets haveTrigger on every AgencyEvent under the background layer with the same id.
 * getDesJson and decodeJson write and read the flags, id and AgencyJstr as JSON. StoneMove reads
 * altarModel, so praseAgencyEvent must run first.
 */
using UnityEngine;
using LitJson;
using System;
using DG.Tweening;

public class AgencyEvent : UiImageCrl
{
    public bool isActive = false;
    //Is there a trigger event
    public bool haveTrigger = false;
    /// <summary>
    /// Set by praseAgencyEvent; it is null when AgencyJstr is empty or cannot be parsed.
    /// </summary>
    public AltarModel altarModel = null;
    public string AgencyJstr;
    /// <summary>
    /// After Start this holds the value the GiveAgencyId setter produced, not the plain id.
    /// </summary>
    public string agencyId = string.Empty;

    // Use this for initialization
    void Start()
    {
        Debug.Log("祭壇Start");
        base.Start();
        // Passing the field through the setter replaces agencyId with the Encrypt result.
        GiveAgencyId = agencyId;
        praseAgencyEvent();
    }
    #region 自定義
    /// <summary>
    /// 設置和獲取自身身份,加密
    /// </summary>
    public string GiveAgencyId
    {
        get
        {
            return JHCodeUtil.Decrypt(agencyId, "AGENCY_ID_KEY_PLACEHOLDER");
        }
        set
        {
            agencyId = JHCodeUtil.Encrypt(value, "AGENCY_ID_KEY_PLACEHOLDER");
        }
    }

    public void StoneMove(bool moveIn)
    {
        if (moveIn)
        {
            if (Explore.Instance != null && Explore.Instance.mapInfo != null)
            {
                isActive = true;
                // For example, with altarModel.count 3, the third stone moved in raises the tally
                // to 3 and passes the check below.
                Explore.Instance.addAltarTask(altarModel.id.ToString(), 1);
                int count = Explore.Instance.getCurrentAltarTaskCount(altarModel.id.ToString());
                Debug.Log("COUNT="+count);
                if (count >= altarModel.count && !haveTrigger)
                {
                    Debug.Log("顫抖吧！！！！！！");
                    Maps.instance.TriggerAltar(altarModel,this);
                    // Pieces are matched on their decrypted ids, so every piece of this altar gets
                    // haveTrigger and later moves skip the trigger.
                    AgencyEvent[] events = Explore.Instance.mapInfo.getBgLayer().GetComponentsInChildren<AgencyEvent>();
                    for (int i = 0; i < events.Length; i++)
                    {
                        if(events[i].GiveAgencyId == GiveAgencyId)
                        {
                            events[i].haveTrigger = true;
                        }
                    }
                }
            }
        }
        else
        {
            isActive = false;
            // Moving a stone out lowers the shared tally by one.
            Explore.Instance.addAltarTask(altarModel.id.ToString(), -1);
        }


    }
    #endregion
    public override void moveIn(bool isBorn)
    {
        
    }

    public override void TriggerEvent()
    {
        
    }

    public override void needToDo()
    {
        
    }

    public override string getDesJson()
    {
        JsonData json = new JsonData();
        json["isActive"] = isActive ? 1 : 0;
        json["haveTrigger"] = haveTrigger ? 1 : 0;
        json["AgencyJstr"] = AgencyJstr;
        // If isRunning() is true, the decrypted id is written. Otherwise the field is saved as it
        // is stored.
        if (isRunning())
        {
            json["agencyId"] = GiveAgencyId;
        }
        else
        {
            json["agencyId"] = agencyId;
        }
        return json.ToJson();
    }

    /// <summary>
    /// Base fields are read first, then only the listed keys. A flag is true only when its value is
    /// the integer 1.
    /// </summary>
    public override void decodeJson(string json)
    {
        base.decodeJson(json);
        JsonData jd = JHJsonUtils.getJson(json);
        foreach (string key in jd.Keys)
        {
            switch (key)
            {
                case "isActive":
                    isActive = JHJsonUtils.optionInt(jd, key) == 1 ? true : false;
                    break;
                case "haveTrigger":
                    haveTrigger = JHJsonUtils.optionInt(jd, key) == 1 ? true : false;
                    break;
                case "agencyId":
                    agencyId = JHJsonUtils.optionString(jd, key);
                    break;
                case "AgencyJstr":
                    AgencyJstr = JHJsonUtils.optionString(jd, key);
                    break;
            }
        }
    }

    /// <summary>
    /// Keys are case-sensitive, and the object name is read from "Obj". Missing keys take whatever
    /// optionInt or optionString return.
    /// </summary>
    public void praseAgencyEvent()
    {
        if (string.IsNullOrEmpty(AgencyJstr))
        {
            altarModel = null;
            return;
        }
        JsonData json = null;
        try
        {
            json = JHJsonUtils.getJson(AgencyJstr);
        }
        catch (Exception e)
        {
            Debug.Log("解析字符串異常!" + e.ToString());
            altarModel = null;
            return;
        }
        AltarModel model = new AltarModel();
        model.id = JHJsonUtils.optionInt(json,"id");
        model.type = JHJsonUtils.optionInt(json, "type");
        model.content = JHJsonUtils.optionInt(json, "content");
        model.count = JHJsonUtils.optionInt(json, "count");
        model.place = JHJsonUtils.optionInt(json, "place");
        model.obj = JHJsonUtils.optionString(json, "Obj");
        model.hide = JHJsonUtils.optionInt(json, "hide");
        altarModel = model;
    }

    /// <summary>
    /// 隱藏墜落事件不走掉落
    /// </summary>
    /// <returns></returns>
    public override bool isAgencyFall()
    {
        // Returns true whatever the state of this event.
        return true;
    }
}
