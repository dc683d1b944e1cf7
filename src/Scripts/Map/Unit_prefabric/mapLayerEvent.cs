/*
 * A send-off tile that moves the player to another map layer, to a random map, or out of the map
 * when its destination is "0". Its destination stays plain text in _transferDes until Start, which
 * encrypts it; the transferDes property decrypts it for use. On the first step onto the tile, its
 * map event fires if it has one, and later steps open a confirmation dialog whose accept action
 * saves the map, plays the send-off effect and loads the destination.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class mapLayerEvent : UiImageCrl
{
    //是否为随机地图
    public bool isRandom=false;

    /// <summary>
    /// Holds plain text before Start and ciphertext after it.
    /// </summary>
    public string _transferDes = string.Empty;

    public string transferDes {
        get {
            return JHCodeUtil.Decrypt(_transferDes, "YOUR_KEY_16CHARS");
        }
    }
    /// <summary>
    /// base.Start runs first so the tile is parsed and registered before the destination is
    /// encrypted.
    /// </summary>
    public void Start()
    {
        base.Start();
        _transferDes = JHCodeUtil.Encrypt(_transferDes, "YOUR_KEY_16CHARS");
    }

    public override void moveIn(bool isBorn)
    {
        // Spawning onto the tile does nothing; only a real step in triggers it.
        if (isBorn)
        {
            return;
        }
        // The map event fires once, because canTalk is cleared afterwards; later entries go
        // straight to needToDo.
        if (Maps.instance !=null && localEventModel != null && canTalk)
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
    }

    public override void needToDo()
    {
        // "0" marks the map's end: accepting exits and settles rewards, while any other value asks
        // to travel to that layer.
        if (transferDes=="0")
        {
            Explore.getExdialogLayer(Explore.Instance.getUILayer()).showDialogYesOrNo("你已經到達地圖終點，是否離開？離開將結算你獲得的寶箱獎勵，每個寶箱獎勵只能獲取一次。", delegate () { Explore.Instance.ExitGame(true); }, null, "確認", "取消","0");

        }
        else
        {
            Explore.getExdialogLayer(Explore.Instance.getUILayer()).showDialogYesOrNo("是否傳送至第"+ transferDes + "層地圖", delegate() { transFerToDes(transferDes); }, null, "確認", "取消","0");

        }
     }


    private void transFerToDes(string des)
    {
        if (string.IsNullOrEmpty(des))
        {
            Debug.Log("傳送目標點不能為空");
            return;
        }
        StartCoroutine(MovePlayer());
    }

    IEnumerator MovePlayer()
    {
        // The map is saved before the transition effects, then InitMap or initRandomMap runs under
        // the black mask.
        if (Explore.Instance != null)
        {
            Explore.Instance.saveMap();
        }
        yield return null;
        playerMzgMove.instance.Invisible(0.7f);
        Explore.Instance.mapInfo.ShowEffect("sendDiff", playerMzgMove.instance.transform);
        AppGlobal.UM.playAudio(Explore.Instance.sendOffAudiio, false);
        yield return new WaitForSeconds(0.7f);
        Explore.Instance.blackMask.DOFade(1,0.2f);
        yield return new WaitForSeconds(0.2f);
        if (isRandom)
        {
            Explore.Instance.initRandomMap();
        }
        else
        {
            Explore.Instance.InitMap(transferDes);
        }
       

    }

	public override string getDesJson ()
	{
		JsonData data = getOriginalTileData();
		data["isRandom"] = isRandom==true?1:0;
        // Once running, the field is encrypted, so it is decrypted for saving; before Start it is
        // still plain text and is written as it is. Either way the saved value is plain text, as
        // decodeJson expects.
        if (isRunning())
        {
            JsonData jd = new JsonData();
            jd = transferDes;
            data["_transferDes"] = jd;
        }
        else
        {
            data["_transferDes"] = _transferDes;
        }
		
		return data.ToJson();
	}
	public override void decodeJson (string json)
	{
		// The same JSON is parsed again here for the two keys the base class ignores.
		base.decodeJson(json);
		JsonData jd = JHJsonUtils.getJson(json);
		IDictionary obj= jd as IDictionary;
		foreach (string skey in  obj.Keys)
		{
			switch(skey)
			{
				case "_transferDes":
				this._transferDes = JHJsonUtils.optionString(jd,skey);
				break;
				case "isRandom":
				this.isRandom = JHJsonUtils.optionInt(jd,skey) == 1?true:false;
				break;
				default:
				break; 
			}
		}
	}

    public override bool isSendOff()
    {
        return true;
    }
}
