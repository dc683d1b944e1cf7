/*
 * Makes an invisible map tile that fires when the player steps on it or triggers it. Both paths
 * run the tile's event model once while canTalk is set and otherwise call needToDo. needToDo shows
 * plot triggerActNum when it is nonzero and destroys one-time tiles. The three settings are saved
 * and loaded as JSON, with booleans as 1 or 0.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class TriggerTile : UiImageCrl {

    public bool isOneTime;
    public bool isHou;
    public int triggerActNum;

    private void Start()
    {
        base.Start();

        // Hides the tile's image so only its trigger remains.
        GetComponent<Image>().enabled = false;

    }


    public override void moveIn(bool isBorn)
    {
        // isHou adds a sound on entry, and the player's trigger is stopped before the event or
        // plot runs.
        if (isHou)
        {
            AppGlobal.UM.playAudio(Explore.Instance.HouAudio);
        }
        playerMzgMove.instance.StopTrigger();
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
        
        //触发表达式
        if(triggerActNum != 0)
        {
            Explore.showPlot(triggerActNum);
        }

        if (isOneTime)
        {
            // Destroyed 0.2 s later, so later steps find no tile here.
            Destroy(gameObject, 0.2f);
        }
    }

    public override string getDesJson()
    {
        var data = getOriginalTileData();
        data["isOneTime"] = isOneTime ? 1 : 0;
        data["isHou"] = isHou ? 1 : 0;
        data["triggerActNum"] = triggerActNum;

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
                case "isOneTime":
                    // Only 1 counts as true; any other number reads as false.
                    isOneTime = JHJsonUtils.optionInt(data, key) == 1 ? true : false;
                    break;
                case "isHou":
                    isHou = JHJsonUtils.optionInt(data, key) == 1 ? true : false;
                    break;
                case "triggerActNum":
                    triggerActNum = JHJsonUtils.optionInt(data, key);
                    break;
            }
        }
    }
}
