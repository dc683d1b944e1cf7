/*
 * A static map tile that does nothing on entry. It reacts when triggered: it fires its map event
 * once if it has one, and otherwise does its own action. A positive flag reveals that hidden group
 * and removes the tile after a 0.7 s fade. With no flag, the tile acts as an obstacle chosen by
 * its GameObject name: a hint dialog for the two pit names, or a breakable door.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class mapTile : UiImageCrl
{
    /// <summary>
    /// Blocks a second door break during the 0.5 s fade before the destroy.
    /// </summary>
    private bool isBrokenning;
    public override void moveIn(bool isBorn)
    {
       
    }

    public override void TriggerEvent()
    {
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

	public override void needToDo ()
	{
		// A flag of 0 or below means the tile hides nothing, so it is handled as an obstacle.
		if (flag <= 0)
        {
         AbstacleTips();
		 return;
        }
        if (Explore.Instance == null)
            return;
        if (Explore.Instance.mapInfo == null)
            return;
        Explore.Instance.mapInfo.openHideFlag(flag, true);
        AppGlobal.UM.playAudio(Explore.Instance.foundHideAudio, false);
        // Clearing flag before the fade makes a repeat trigger fall into AbstacleTips instead of
        // revealing the group twice.
        flag = 0;
        Image[] imgs = GetComponentsInChildren<Image>();
        for (int i = 0; i < imgs.Length; i++)
        {
            imgs[i].DOFade(0, 0.7f);
        }

        Destroy(gameObject, 0.7f);
	}

    private void AbstacleTips()
    {
        // Names must match exactly; any other name produces no reaction.
        switch (gameObject.name)
        {
            case "treeAbstacle":
                List<TalkContentModel> talkList = new List<TalkContentModel>();
                talkList.Add(new TalkContentModel { content = "前面的水坑似乎可以用地板填平" ,isLeft = true});
                Explore.Instance.DialogBox.startTk(talkList, null, playerMzgMove.instance.transform);
                break;
            case "doorAbstacle":
                BrokenDoor();
                break;
            case "deepPit":
                List<TalkContentModel> talkList2 = new List<TalkContentModel>();
                talkList2.Add(new TalkContentModel { content = "這個坑似乎可以用地板填平", isLeft = true });
                Explore.Instance.DialogBox.startTk(talkList2, null, playerMzgMove.instance.transform);
                Debug.Log("石頭障礙");
                break;
        }
    }

    /// <summary>
    /// 破碎门
    /// </summary>
    private void BrokenDoor()
    {
        if (isBrokenning)
        {
            return;
        }
        isBrokenning = true;
        Image[] imgs = GetComponentsInChildren<Image>();
        AppGlobal.UM.playAudio(Explore.Instance.brokenWoodAudio, false);
        for (int i = 0; i < imgs.Length; i++)
        {
            imgs[i].DOFade(0, 0.5f);
        }
        // The player attack targets this tile's index, and a child named "DoorBroken" must carry a
        // ParticleSystem for the break effect.
        playerMzgMove.instance.NormalAttack(index);
        transform.Find("DoorBroken").GetComponent<ParticleSystem>().Play();
        Destroy(gameObject, 0.5f);
    }

    public override string getDesJson ()
	{
		// Only the base fields are saved; mapTile adds no keys of its own.
		LitJson.JsonData data = getOriginalTileData();
		return data.ToJson();
	}
	public override void decodeJson (string json)
	{
		base.decodeJson(json);
	}
}
