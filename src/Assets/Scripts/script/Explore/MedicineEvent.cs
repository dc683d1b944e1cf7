/*
 * A pickup tile that restores hp and mp on entry. Start encrypts both amounts. moveIn runs any
 * attached map event once, and otherwise needToDo converts both amounts, adds them through
 * Explore.Instance, shows the effect, plays a sound and destroys the tile. Both amounts and
 * effectName are kept in the tile JSON.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class MedicineEvent : UiImageCrl
{
    /// <summary>
    /// Plain text as loaded, encrypted by Start, and read back through RecoveryHp; recoveryMp works
    /// the same way.
    /// </summary>
    public string recoveryHp = "0";

    public string recoveryMp = "0";

    public string effectName = string.Empty;

    public string RecoveryHp
    {
        get { return JHCodeUtil.Decrypt(recoveryHp, "1567864564688787"); }
    }

    public string RecoveryMp
    {
        get { return JHCodeUtil.Decrypt(recoveryMp, "1567864564688787"); }
    }

    private void Start()
    {
        base.Start();
        recoveryHp = JHCodeUtil.Encrypt(recoveryHp, "1567864564688787");
        recoveryMp = JHCodeUtil.Encrypt(recoveryMp, "1567864564688787");
    }

    public override void moveIn(bool isBorn)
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
        recovory(RecoveryHp, RecoveryMp);
    }

    //回血
    private void recovory(string hp, string mp)
    {
        // If either amount is empty nothing is applied, and the tile stays in place.
        if (string.IsNullOrEmpty(hp) || string.IsNullOrEmpty(mp))
        {
            Debug.Log("傷害不能為空");
            return;
        }

        Debug.Log("recovory");

        int num = playerMzgInfo.getValueByStr(hp);
        int num2 = playerMzgInfo.getValueByStr(mp);
        Explore.Instance.addHp(num);
        Explore.Instance.addMp(num2);

        if (effectName != string.Empty)
        {
            Explore.Instance.mapInfo.ShowEffect(effectName, playerMzgMove.instance.transform);
        }

        // A converted hp of zero or less plays the mp sound, even when mp is also zero.
        if (num > 0)
            AppGlobal.UM.playAudio(Explore.Instance.hpAudio, false);
        else
            AppGlobal.UM.playAudio(Explore.Instance.mpAudio, false);

        // The tile is removed after a single use.
        Destroy(gameObject);
    }


    public override string getDesJson()
    {
        JsonData jsonData = getOriginalTileData();

        jsonData["effectName"] = effectName;

        // While isRunning() is true the fields are encrypted, so the decrypted text is saved
        // instead.
        if (isRunning())
        {
            jsonData["recoveryHp"] = RecoveryHp;
            jsonData["recoveryMp"] = RecoveryMp;
        }
        else
        {
            jsonData["recoveryHp"] = recoveryHp;
            jsonData["recoveryMp"] = recoveryMp;
        }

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
                case "recoveryHp":
                    recoveryHp = JHJsonUtils.optionString(jd, key);
                    break;
                case "recoveryMp":
                    recoveryMp = JHJsonUtils.optionString(jd, key);
                    break;
                case "effectName":
                    effectName = JHJsonUtils.optionString(jd, key);
                    break;
            }
        }
    }
}
