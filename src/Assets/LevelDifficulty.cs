/*
 * Keeps a difficulty level (0 to 2) per map for seven maps, parsed from and saved to a
 * slash-separated user string. The arrow buttons and nextNanDu step the current map's level
 * through SetDifficulty. SetDifficulty checks the star total, slides the display, recolors the
 * level background and saves. ReshLevelDifficlty sets the map and star count that this check uses.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class LevelDifficulty : MonoBehaviour
{
	public int currentMap = 0;
	/// <summary>
	/// One entry per map, indexed by currentMap; ReadInfo needs at least seven parts in the saved
	/// string.
	/// </summary>
	public int[] currentDifficulty = new int[7] { 0, 0, 0, 0, 0, 0, 0 };
	public GameObject shaEffect;
	MapControl MC;
	Button leftBt, rightBt;
	Transform group;
	GameObject DC;
	int star;
	Color btStopColor;
	Adventure adv;
	public GameObject mask;
	public Button nextNanDu;
	void Awake()
	{
		ReadInfo ();
		MC = GameObject.Find ("Window/maps").GetComponent<MapControl> ();
		adv = transform.parent.GetComponent<Adventure> ();
		leftBt = transform.Find ("LeftBt").GetComponent<Button> ();
		rightBt = transform.Find ("RightBt").GetComponent<Button> ();
		group = transform.Find ("DifficultyDisplay/group");

		btStopColor = new Color (0.4f, 0.4f, 0.4f, 1);
		InitEvent ();
	}

	void InitEvent()
	{
		leftBt.onClick.AddListener (delegate() {
			SetDifficulty(currentDifficulty[currentMap]-1);
		});
		nextNanDu.onClick.AddListener (delegate() {
			SetDifficulty(currentDifficulty[currentMap]+1);
		});
		rightBt.onClick.AddListener (delegate() {
			SetDifficulty(currentDifficulty[currentMap]+1);
		});
	}

	/// <summary>
	/// Grays the left arrow at level 0 and the right arrow at level 2; SetDifficulty itself rejects
	/// -1 and 3.
	/// </summary>
	void ReshBt()
	{
		switch (currentDifficulty [currentMap]) {
		case 0:
			leftBt.image.color = btStopColor;
			rightBt.image.color = Color.white;
			break;
		case 1:
			leftBt.image.color = Color.white;
			rightBt.image.color = Color.white;
			break;
		case 2:
			leftBt.image.color = Color.white;
			rightBt.image.color = btStopColor;
			break;
		}
	}

	/// <summary>
	/// Level 1 needs 10 stars and level 2 needs 20; a refused step shows a message and returns
	/// unsaved. The display slides 70 units left per level, so level 2 lands at x = -140.
	/// </summary>
	public void SetDifficulty(int difficultCount)
	{
		switch (difficultCount) {
		case -1:
			return;
		case 0:
			group.DOLocalMoveX(0, 0.2f).SetEase(Ease.Flash);
			break;
		case 1:
			if(star>=10)
			{
				group.DOLocalMoveX(-70, 0.2f).SetEase(Ease.Flash);
			}else
			{
				AppGlobal.UM.messageRect.showMessage("普通難度通關后才能開啟困難難度");
				return;
			}
			break;
		case 2:
			if(star>=20)
			{
				group.DOLocalMoveX(-140, 0.2f).SetEase(Ease.Flash);
			}else
			{
				AppGlobal.UM.messageRect.showMessage("困難難度通關后才能開啟地獄難度");
				return;
			}
			break;
		case 3:
			return;
		}
		// A real change plays the delayed effect; re-selecting the same level recolors at once.
		// The color key is level times 50, so level 2 gives "100".
		if (currentDifficulty[currentMap] != difficultCount) {
			StartCoroutine(ChangeMapColor(difficultCount));
		} else {
			JhDataInfo.setByColor ((difficultCount * 50).ToString (), adv.currentLevel.transform.Find ("BG").GetComponent<Image> ());
		}
		currentDifficulty [currentMap] = difficultCount;
		SaveInfo ();
		ReshBt ();
	}

	IEnumerator ChangeMapColor(int level)
	{
		// The mask stays on about 1.9 seconds; the recolor happens 0.9 seconds after the effect
		// spawns.
		mask.SetActive (true);
		yield return null;
		Instantiate (shaEffect, adv.effectParent);
		yield return new WaitForSeconds (0.9f);
		JhDataInfo.setByColor ((level * 50).ToString (), adv.currentLevel.transform.Find ("BG").GetComponent<Image> ());
		yield return new WaitForSeconds (1f);
		mask.SetActive (false);
	}

	public int GetDifficulty()
	{
		return currentDifficulty [currentMap];
	}

	public void ReshLevelDifficlty(Adventure ad)
	{
		currentMap = ad.openMap;
		star = ad.GetSumStar (currentMap+1);
		// Caps the stored level at star/10, so 15 stars cap it at 1.
		if (currentDifficulty [currentMap] > star / 10) {
			currentDifficulty[currentMap] =star/10;
		}

		SetDifficulty (currentDifficulty [currentMap]);
	}

	void SaveInfo()
	{
		string ss = string.Empty;
		for (int i = 0; i < currentDifficulty.Length; i++) {
			// Produces "0/1/0/0/0/0/0/"; ReadInfo ignores the empty part after the trailing slash.
			ss += currentDifficulty[i]+"/";
		}
		UserInfoJH.userLevelDiffculty = ss;
		MC.SetString ();
	}

	void ReadInfo()
	{
		string[] ss = UserInfoJH.userLevelDiffculty.Split ('/');
		for (int i = 0; i < currentDifficulty.Length; i++) {
			currentDifficulty[i] = int.Parse(ss[i]);
		}
	}
}
