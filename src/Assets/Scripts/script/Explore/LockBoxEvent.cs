/*
 * LockBoxInfo is a plain record of a box's encrypted id, its position and its contents.
 * LockBoxEvent is the box tile itself. Start encrypts wpid and keyCount. A trigger runs any
 * attached map event once, and otherwise needToDo asks for confirmation when keys are needed.
 * getPropFromBox checks the held key item "5", and sureOpen spends the keys and hands out every
 * entry of wpid. Cans then break in place and stop blocking; other boxes are replaced by an opened
 * box and destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

//寶箱
public class LockBoxInfo
{
    /// <summary>
    /// Holds only the encrypted form; the constructor assigns through the id setter.
    /// </summary>
    private string _id;
    public int layerIndex;
    public int index;
    public string wpid;

    /// <summary>
    /// Stored as given, unlike id, which is encrypted.
    /// </summary>
    public string keyCount;

    public LockBoxInfo(string id, int layerIndex, int index, string wpid, string keyCount)
    {
        this.id = id;
        this.layerIndex = layerIndex;
        this.index = index;
        this.wpid = wpid;
        this.keyCount = keyCount;
    }

    //id
    public string id
    {
        get { return JHCodeUtil.Decrypt(_id, "1567864564688787"); }
        set { _id = JHCodeUtil.Encrypt(value, "1567864564688787"); }
    }
}

public class LockBoxEvent : UiImageCrl
{
    //物品id
    public string _wpid;
    /// <summary>
    /// Like _wpid, this holds plain text as loaded and encrypted text after Start.
    /// </summary>
    public string _keyCount;

    public bool isCans;
    public bool isRealReward = true;

    public string wpid
    {
        get { return JHCodeUtil.Decrypt(_wpid, "1567864564688787"); }
        set { _wpid = JHCodeUtil.Encrypt(value, "1567864564688787"); }
    }

    public string keyCount
    {
        get { return JHCodeUtil.Decrypt(_keyCount, "1567864564688787"); }
        set { _keyCount = JHCodeUtil.Encrypt(value, "1567864564688787"); }
    }

    /// <summary>
    /// Writes the raw field with no encryption, so the value must already match the field's current
    /// form: plain before Start, encrypted after it.
    /// </summary>
    public void setWpid(string wpidd)
    {
        _wpid = wpidd;
    }

    public void setKeyCount(string keyCountt)
    {
        _keyCount = keyCountt;
    }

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

    private void Start()
    {
        base.Start();
        wpid = _wpid;
        // A can that is already not an obstacle starts in the broken look that sureOpen leaves
        // behind.
        if (isCans && !isObstacle)
        {
            transform.Find("Image").GetComponent<Image>().enabled = false;
            transform.Find("Image/debris").gameObject.SetActive(true);
            transform.Find("Image/effect").gameObject.SetActive(false);
        }

        keyCount = _keyCount;
    }

    public override void needToDo()
    {
        // int.Parse on the decrypted cost; a positive cost asks first, with getPropFromBox as the
        // confirm action, and zero or less opens at once.
        if (int.Parse(keyCount) > 0)
        {
            Explore.getExdialogLayer(Explore.Instance.getUILayer()).showDialogYesOrNo($"是否使用{keyCount}個鑰匙開啟寶箱？",
                getPropFromBox, null, "確認", "取消","0");
        }
        else
        {
            getPropFromBox();
        }
    }

    private void getPropFromBox()
    {
        //開銷為0
        if (keyCount == "0")
        {
            AppGlobal.UM.playAudio(Explore.Instance.lockBoxAudio, false);
            sureOpen();
            return;
        }

        // Keys are the item found by wpid "5".
        PropItem key = Explore.Instance.containWpid("5");
        if (key == null)
        {
            AppGlobal.UM.messageRect.showMessage("你沒有鑰匙,無法開啟寶箱!");
            return;
        }

        // Example: keyCount "2" while key.count gives 1, so the message asks for 2 keys and the
        // box stays shut.
        int needCount = playerMzgInfo.getValueByStr(keyCount);
        int keyCountnum = playerMzgInfo.getValueByStr(key.count);
        if (keyCountnum < needCount)
        {
            AppGlobal.UM.messageRect.showMessage("缺少鑰匙,開啟本次寶箱需要" + needCount + "個鑰匙!");
            return;
        }

        AppGlobal.UM.playAudio(Explore.Instance.lockBoxAudio, false);

        sureOpen();
    }

    private void sureOpen()
    {
        // The key is looked up again here, and the converted cost is spent through ExternalUse.
        if (keyCount != "0")
        {
            PropItem key = Explore.Instance.containWpid("5");
            if (key == null)
            {
                AppGlobal.UM.messageRect.showMessage("你沒有鑰匙,無法開啟寶箱!");
                return;
            }

            key.ExternalUse(playerMzgInfo.getValueByStr(keyCount));
        }

        Debug.Log("所有物品" + wpid);
        // Entries in wpid are separated by '&'. Example: "12*3&7" gives "12*3" and "7".
        string[] wps = wpid.Split('&');


        //針對真實物品的情況
        if (isRealReward)
        {
            for (int i = 0; i < wps.Length; i++)
            {
                // Only the text before '*' is passed, so "12*3" shows as "12".
                Explore.Instance.mapInfo.ShowGetProp(true, wps[i].Split('*')[0], transform.parent);
                Debug.Log("真實物品" + wps[i]);
            }

            //記錄一下id
            Explore.Instance.pickBox(index);
        }
        else
        {
            for (int i = 0; i < wps.Length; i++)
            {
                // In this branch the whole entry, such as "12*3", goes to gainWps with count 1,
                // and it is shown only when gainWps returns an item.
                PropItem p = Explore.Instance.gainWps(wps[i], 1);
                if (p != null)
                {
                    Explore.Instance.mapInfo.ShowGetProp(false, wps[i], transform.parent);
                }

                Debug.Log("道具物品" + wps[i]);
            }
        }

        // A can keeps its object but plays an attack at its index, swaps to debris, and clears
        // isObstacle and stayTrigger so it no longer blocks the way.
        if (isCans)
        {
            playerMzgMove.instance.NormalAttack(index);
            transform.Find("Image").GetComponent<Image>().enabled = false;
            transform.Find("Image/debris").gameObject.SetActive(true);
            transform.Find("Image/effect").gameObject.SetActive(false);
            AppGlobal.UM.playAudio(Explore.Instance.cansBrokenAudio, false);
            isObstacle = false;
            stayTrigger = false;
        }
        else
        {
            // The opened box is added at the same index, with this box's flag, isHide and name,
            // before this object is destroyed.
            ShowOpenBox();
            Destroy(gameObject);
        }
    }


    private void ShowOpenBox()
    {
        Explore.Instance.mapInfo.addUnuserBoxAtIndex(index, flag, isHide, gameObject.name);
    }

    public override string getDesJson()
    {
        JsonData jsonData = getOriginalTileData();

        jsonData["isRealReward"] = isRealReward ? 1 : 0;
        jsonData["isCans"] = isCans ? 1 : 0;
        // While isRunning() is true, the getters write plain text in place of the encrypted
        // fields.
        if (isRunning())
        {
            jsonData["_wpid"] = wpid;
            jsonData["_keyCount"] = keyCount;
        }
        else
        {
            jsonData["_wpid"] = _wpid;
            jsonData["_keyCount"] = _keyCount;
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
                case "_wpid":
                    _wpid = JHJsonUtils.optionString(jd, key);
                    break;
                case "_keyCount":
                    _keyCount = JHJsonUtils.optionString(jd, key);
                    break;
                case "isRealReward":
                    isRealReward = JHJsonUtils.optionInt(jd, key) == 1 ? true : false;
                    break;
                case "isCans":
                    isCans = JHJsonUtils.optionInt(jd, key) == 1 ? true : false;
                    break;
            }
        }
    }


    public override bool isBox()
    {
        return true;
    }
}
