/*
 * Drives an altar tile on the exploration map. Start shows either the lit gen image, bobbing up
 * and down, or the closed genClose image, depending on isActive. It then parses AltarJstr into
 * altarModel. Triggering the altar runs any attached map event once through
 * Maps.instance.eventTirg, and otherwise calls needToDo. needToDo lights the altar once, adds one
 * to the shared altar task count in Explore.Instance, and calls Maps.instance.TriggerAltar once
 * the count reaches altarModel.count. getDesJson and decodeJson carry isActive, AltarJstr and
 * _alterId through the tile JSON.
 */
using System;
using System.Collections;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class AltarEvent : UiImageCrl
{
    /// <summary>
    /// Once true, needToDo returns at once, so each altar adds to its task count at most one time.
    /// It is saved as 1 or 0.
    /// </summary>
    public bool isActive;

    public Image gen;

    public Image genClose;

    public ParticleSystem effect;


    public AltarModel altarModel;

    public string AltarJstr;

    /// <summary>
    /// Holds the loaded plain value until Start runs it through AlterId, and the encrypted form
    /// after that.
    /// </summary>
    public string _alterId = string.Empty;


    public string AlterId
    {
        get { return JHCodeUtil.Decrypt(_alterId, "1567864564688787"); }
        set { _alterId = JHCodeUtil.Encrypt(value, "1567864564688787"); }
    }


    public override void moveIn(bool isBorn)
    {
    }

    private void Start()
    {
        base.Start();
        // Passing the field through the setter encrypts it in place. It must happen only once per
        // load, or the getter would return encrypted text.
        AlterId = _alterId;
        if (isActive)
        {
            gen.color = Color.white;
            genClose.color = new Color(1f, 1, 1, 0f);
            // Infinite yoyo loop: the image moves to local Y 60 over 1 second, then back, with
            // sine easing.
            gen.rectTransform.DOLocalMoveY(60f, 1f)
                .SetLoops(-1, LoopType.Yoyo)
                .SetEase(Ease.InOutSine);
        }
        else
        {
            gen.color = new Color(1f, 1, 1, 0f);
            genClose.color = Color.white;
        }

        praseAltarEvent();
    }

    public override void TriggerEvent()
    {
        // With an attached event and canTalk set, only the event runs and canTalk is cleared, so
        // the next trigger goes to needToDo.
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
        if (isActive) return;

        // isActive is set before the model check, so an altar without a model still counts as
        // active, but with no visual change.
        isActive = true;

        if (Explore.Instance != null && Explore.Instance.mapInfo != null)
        {
            if (altarModel == null)
            {
                Debug.Log("祭壇沒有事件");
                return;
            }

            // Example: with altarModel.count 3, the third distinct altar sharing this id brings
            // the count to 3 and fires TriggerAltar.
            Explore.Instance.addAltarTask(altarModel.id.ToString(), 1);
            int count = Explore.Instance.getCurrentAltarTaskCount(altarModel.id.ToString());
            Debug.Log("COUNT=" + count);
            if (count >= altarModel.count)
            {
                Debug.Log("顫抖吧！！！！！！");
                //判斷數量是否到達條件
                Maps.instance.TriggerAltar(altarModel, this);
            }

            AppGlobal.UM.playAudio(Explore.Instance.jitanAudio, false);
            genClose.DOFade(0f, 0.5f);
            // The bobbing loop and the particle effect start only after the 0.5 second fade-in
            // completes.
            gen.DOFade(1f, 0.5f).OnComplete(() =>
            {
                
                gen.rectTransform.DOLocalMoveY(60f, 1f)
                .SetLoops(-1, LoopType.Yoyo)
                .SetEase(Ease.InOutSine);
                effect.Play();

            });
       

        }
    }

    public override bool isAltar()
    {
        return true;
    }

    public override string getDesJson()
    {
        JsonData jsonData = getOriginalTileData();
        jsonData["isActive"] = isActive ? 1 : 0;
        jsonData["AltarJstr"] = AltarJstr;

        // Start has encrypted the field, so while isRunning() is true the getter writes plain
        // text; otherwise the raw field is written.
        if (isRunning())
        {
            jsonData["_alterId"] = AlterId;
        }
        else
        {
            jsonData["_alterId"] = _alterId;
        }

        return jsonData.ToJson();
    }

    public override void decodeJson(string json)
    {
        base.decodeJson(json);
        JsonData jd = JHJsonUtils.getJson(json);
        var jdi = (IDictionary) jd;

        // Only keys present in the JSON overwrite fields. isActive is true only for the value 1.
        foreach (string key in jdi.Keys)
        {
            switch (key)
            {
                case "isActive":
                    isActive = JHJsonUtils.optionInt(jd, key) == 1 ? true : false;
                    break;
                case "_alterId":
                    _alterId = JHJsonUtils.optionString(jd, key);
                    break;
                case "AltarJstr":
                    AltarJstr = JHJsonUtils.optionString(jd, key);
                    break;
            }
        }
    }

    public void praseAltarEvent()
    {
        // An empty or unparsable AltarJstr leaves altarModel null, which needToDo logs and stops
        // on.
        if (string.IsNullOrEmpty(AltarJstr))
        {
            altarModel = null;
            return;
        }

        JsonData res = null;
        try
        {
            res = JHJsonUtils.getJson(AltarJstr);
        }
        catch (Exception e)
        {
            Debug.Log("解析字符串異常!" + e);
            altarModel = null;
            return;
        }

        AltarModel ee = new AltarModel();
        ee.id = JHJsonUtils.optionInt(res, "id");
        ee.type = JHJsonUtils.optionInt(res, "type");
        ee.content = JHJsonUtils.optionInt(res, "content");
        ee.count = JHJsonUtils.optionInt(res, "count");
        ee.place = JHJsonUtils.optionInt(res, "place");
        // This key is read as "Obj" with a capital O, unlike the other keys.
        ee.obj = JHJsonUtils.optionString(res, "Obj");
        ee.hide = JHJsonUtils.optionInt(res, "hide");

        altarModel = ee;
    }
}
