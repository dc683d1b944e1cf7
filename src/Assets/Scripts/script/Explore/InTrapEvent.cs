/*
 * A trap tile that hurts the player on entry. Start encrypts damage in place and shows the
 * strongTrap child when isStrong is set. moveIn runs any attached map event once and otherwise
 * reaches doHarm, which converts the decrypted damage with playerMzgInfo.getValueByStr, applies it
 * through Explore.Instance.addHp, stops the player's move and calls FinishCrl. TriggerEvent
 * separately opens the hidden area for flag, once.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

//陷阱碰撞事件
public class InTrapEvent : UiImageCrl
{
    //真實顏色陷阱
    public bool isStrong;

    //傷害
    public string damage = "0";

    public string effectName = string.Empty;

    public string Damage
    {
        get { return JHCodeUtil.Decrypt(damage, "1567864564688787"); }
    }


    private void Start()
    {
        base.Start();
        // Must run only once per load, since Damage decrypts exactly one layer.
        damage = JHCodeUtil.Encrypt(damage, "1567864564688787");
        if (isStrong)
        {
            GameObject gameObject = transform.Find("strongTrap").gameObject;
            if (gameObject != null)
            {
                gameObject.SetActive(true);
            }
        }
    }

    public override void moveIn(bool isBorn)
    {
        Debug.Log("moveIn");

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
        // A flag of 0 means nothing to open. It is zeroed after opening, so the area opens only
        // once.
        if (flag == 0)
        {
            return;
        }

        if (Explore.Instance == null)
        {
            return;
        }

        if (Explore.Instance.mapInfo == null)
        {
            return;
        }

        Explore.Instance.mapInfo.openHideFlag(flag, true);
        flag = 0;
    }

    public override void needToDo()
    {
        Debug.Log("needToDo");
        doHarm(Damage);
    }

    //傷害
    private void doHarm(string dam)
    {
        if (string.IsNullOrEmpty(dam))
        {
            Debug.Log("傷害不能為空");
            return;
        }

        // A zero value ends here: no effect, no stop and no FinishCrl, so the trap stays in place.
        if (playerMzgInfo.getValueByStr(dam) == 0)
        {
            return;
        }

        int num = playerMzgInfo.getValueByStr(Damage);

        // An empty effectName skips the effect, shake, red flash and sound, but the value is still
        // applied.
        if (effectName != string.Empty)
        {
            Explore.Instance.mapInfo.ShowEffect(effectName, playerMzgMove.instance.transform);
            Explore.Instance.mapInfo.RockMap(4, 0.025f);
            Explore.Instance.RedShady();
            // "ranshao" plays huoAudio; any other non-empty name plays hitAudio.
            switch (effectName)
            {
                case "ranshao":
                    AppGlobal.UM.playAudio(Explore.Instance.huoAudio, false);
                    break;
                default:
                    AppGlobal.UM.playAudio(Explore.Instance.hitAudio, false);
                    break;
            }
        }

        // The converted value goes to addHp unchanged; no sign change happens here.
        Explore.Instance.addHp(num);
        playerMzgMove.instance.stopCurrentMove();
        FinishCrl(null);
    }

    public override string getDesJson()
    {
        JsonData jsonData = getOriginalTileData();

        jsonData["effectName"] = effectName;

        jsonData["isStrong"] = isStrong ? 1 : 0;

        // While isRunning() is true the field holds its encrypted form, so the decrypted text is
        // saved instead.
        if (isRunning())
        {
            jsonData["damage"] = Damage;
        }
        else
        {
            jsonData["damage"] = damage;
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
                case "damage":
                    damage = JHJsonUtils.optionString(jd, key);
                    break;
                case "effectName":
                    effectName = JHJsonUtils.optionString(jd, key);
                    break;
                case "isStrong":
                    isStrong = JHJsonUtils.optionInt(jd, key) == 1 ? true : false;
                    break;
            }
        }
    }
}
