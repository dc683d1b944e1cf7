/*
 * Teleports the player to another background tile whose child index is stored, encrypted, in
 * _transferDes. The first trigger that has an event model runs that event instead. Later triggers
 * call needToDo, which starts the MovePlayer coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;


public class TransferEvent : UiImageCrl {

    /// <summary>
    /// Holds the destination as plain text from the editor or JSON until Start encrypts it; read it
    /// through transferDes.
    /// </summary>
    public string _transferDes = string.Empty;

    public string transferDes
    {
        get
        {
            return JHCodeUtil.Decrypt(_transferDes,"YOUR_16_CHAR_KEY");
        }
        set
        {
            _transferDes = JHCodeUtil.Encrypt(value,"YOUR_16_CHAR_KEY");
        }
    }
    



    public void Start()
    {
        base.Start();

        // Encrypts the loaded plain value in place, so transferDes decrypts correctly from now on.
        _transferDes = JHCodeUtil.Encrypt(_transferDes,"YOUR_16_CHAR_KEY");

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

    public override void needToDo()
    {
        transFerToDes(transferDes);
    }



    /// <summary>
    /// 传送人物到指定地点
    /// </summary>
    private void transFerToDes(string des)
    {
        // An empty destination is logged and nothing else happens.
        if (string.IsNullOrEmpty(des))
        {
            Debug.Log("傳送目標點不能為空");
            return;
        }
            
        StartCoroutine(MovePlayer());
        AppGlobal.UM.playAudio(Explore.Instance.sendAudio);
    }
    
    private IEnumerator MovePlayer()
    {
        // Hides the player for 0.5 s with an effect on this tile's parent. It then moves the
        // player to the tile index, e.g. "12" is the 13th child of the background layer, and shows
        // the effect there. int.Parse throws FormatException on a non-numeric destination.
        float time = 0.5f;
        playerMzgMove.instance.Invisible(time);
        Explore.Instance.mapInfo.ShowEffect("transEffect", transform.parent);
        yield return new WaitForSeconds(time);
        Debug.Log("飛到" + transferDes);
        playerMzgMove.instance.setPos(int.Parse(transferDes));
        Explore.Instance.mapInfo.ShowEffect("transEffect", Explore.Instance.mapInfo.getBgLayer().GetChild(int.Parse(transferDes)));

        // Waits one frame after repositioning before the player is shown again.
        yield return null;
        playerMzgMove.instance.Form();
    }

    public override string getDesJson()
    {
        var data = getOriginalTileData();
        // While running, decrypt so the JSON holds plain text; otherwise write the field as
        // stored.
        if (isRunning())
        {
            
            data["_transferDes"] = transferDes;
        }
        else
        {
            data["_transferDes"] = _transferDes;
            
        }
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
                case "_transferDes":
                    _transferDes = JHJsonUtils.optionString(data, key);
                    break;

                
            }
        }
    }
}
