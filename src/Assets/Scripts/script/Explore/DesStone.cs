/*
 * A rock tile that shows a one-line dialog when triggered, and hands startTk a callback that may
 * start a plot; triggerActNum is kept in the tile JSON.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class DesStone : UiImageCrl
{
    /// <summary>
    /// Zero means no plot; any other value is passed to Explore.showPlot.
    /// </summary>
    public int triggerActNum;

    public override void moveIn(bool isBorn)
    {
    }

    public override bool isDesStone()
    {
        return true;
    }

    public override void TriggerEvent()
    {
        List<TalkContentModel> listModel = new List<TalkContentModel>();
        listModel.Add(new TalkContentModel() { content = "這巖石似乎可以用某種工具砸碎", isLeft = true });
        Explore.Instance.DialogBox.startTk(listModel, ToDo, playerMzgMove.instance.transform);
    }

    private void ToDo()
    {
        if (triggerActNum != 0)
        {
            Explore.showPlot(triggerActNum);
        }
    }

    public override string getDesJson()
    {
        JsonData jsonData = getOriginalTileData();

        jsonData["triggerActNum"] = triggerActNum;

        return jsonData.ToJson();
    }

    public override void decodeJson(string json)
    {
        base.decodeJson(json);
        JsonData jd = JHJsonUtils.getJson(json);
        var jdi = (IDictionary) jd;

        foreach (string key in jdi.Keys)
        {
            switch (key)
            {
                // Only a present key overwrites the current value.
                case "triggerActNum":
                    triggerActNum = JHJsonUtils.optionInt(jd, key);
                    break;
            }
        }
    }
}
