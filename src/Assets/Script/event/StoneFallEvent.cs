/*
 * A falling stone tile that presses whichever mechanism tile lies under its cell. ChangeType
 * switches between released and pressing: pressing needs a mechanism found by getAgency in bgTiles
 * at the tile's index. Recovery moves the stone back to its originalIndex cell and re-evaluates it
 * there. isActive and originalIndex are saved with the base tile data.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;

public class StoneFallEvent : UiImageCrl
{

	public bool isActive = false;//挡板是不是活动的
	public int originalIndex = 0;
	public GameObject agencyEffect;
	// Use this for initialization
	void Start ()
	{
		base.Start ();
		if (isActive) {
			agencyEffect.SetActive (true);	
		} else {
			agencyEffect.SetActive (false);	
		}
	}


	public override void moveIn (bool isBorn)
	{
	}

	//设置合作
	public void ChangeType(bool isGoingMove)
	{
		if (isGoingMove) {

			// Releasing always clears the effect and isActive, even when no mechanism lies
			// underneath.
			AgencyEvent a = (AgencyEvent)getAgency();
			if (a != null) {
				a.StoneMove(false);
			}

			agencyEffect.SetActive(false);
			isActive = false;

		} else {

			// With no mechanism under the cell, pressing changes nothing and isActive stays as it
			// was.
			AgencyEvent a = (AgencyEvent)getAgency();
			if (a != null) {
				a.StoneMove(true);
				agencyEffect.SetActive(true);
				isActive = true;
				AppGlobal.UM.playAudio(Explore.Instance.dibanAudio,false);

			}
		}
	}

	private UiImageCrl getAgency()
	{
		// Returns the first tile in this cell whose isAgencyFall is true, or null when none is
		// found or the cell has no entry.
		if (Explore.Instance.mapInfo.bgTiles.ContainsKey (index)) {

			List<UiImageCrl> searchList = Explore.Instance.mapInfo.bgTiles [index];
			foreach (UiImageCrl child in searchList) {
				if (child.isAgencyFall()) {
					return child;
				}
			}

			return null;
		}
		return null;
	}



	public override string getDesJson ()
	{
		JsonData jd = getOriginalTileData ();

		jd ["isActive"] = this.isActive == true ? 1 : 0;
		jd ["originalIndex"] = this.originalIndex;

		return jd.ToJson ();
	}

	public override void decodeJson (string json)
	{	
		base.decodeJson (json);

		JsonData jd = JHJsonUtils.getJson (json);
		IDictionary dic = jd as IDictionary;
		foreach (string	 s in dic.Keys) {
			switch (s) {

			case "isActive":
				isActive = JHJsonUtils.optionInt (jd, s) == 1 ? true : false; 
				break;
			case "originalIndex":
				originalIndex = JHJsonUtils.optionInt (jd, s);
				break;
			}
		}
	}

	public override bool isStoneFall ()
	{
		return true;
	}


	public void Recovery()
	{
		// Releases the mechanism under the current cell before the stone leaves it; after it is
		// re-added at originalIndex, ChangeType(false) presses whatever mechanism is found there.
		ChangeType (true);
		Explore.Instance.mapInfo.removeTile (index, this);
		this.transform.SetParent (Explore.Instance.mapInfo.getBgLayer().GetChild (originalIndex), false);
		((RectTransform)transform).anchoredPosition = Vector3.zero;
		Explore.Instance.mapInfo.addTile (originalIndex, this);

		ChangeType (false);
	}
}
