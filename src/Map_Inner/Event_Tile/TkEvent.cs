/*
 * Holds a talk string that it saves to and loads from JSON. Triggering it runs its event model
 * once while canTalk is set. After that, needToDo calls startTalk, whose body is empty, so further
 * triggers have no effect.
 */
using UnityEngine;
using LitJson;
using DG.Tweening;


public class TkEvent : UiImageCrl {

    public string talk = string.Empty;

    public override void moveIn(bool isBorn)
    {
        
    }

    public override void TriggerEvent()
    {
        if (Maps.instance != null && localEventModel != null && canTalk)
        {
            Maps.instance.eventTirg(localEventModel, this);
            canTalk = false;
        }
        else
        {
            needToDo();
        }
    }

    public override void needToDo()
    {
        startTalk();
    }

    private void startTalk()
    {
    }


    public override string getDesJson()
    {
        var data = getOriginalTileData();
        data["talk"] = talk;

        return data.ToJson();
    }

    public override void decodeJson(string json)
    {
        base.decodeJson(json);
        JsonData data = JHJsonUtils.getJson(json);
        foreach (string key in data.Keys)
        {
            switch (key)
            {
                case "talk":
                    talk = JHJsonUtils.optionString(data, key);
                    break;


            }
        }
    }
}
