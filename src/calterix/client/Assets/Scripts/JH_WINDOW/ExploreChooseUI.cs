/*
 * Shows one chapter card at a time for choosing an exploration map. The player can page left and
 * right up to the highest chapter the server reports as reached. On enable it starts the fire and
 * tree tweens and asks the server for that chapter; the reply clamps the saved last-viewed chapter
 * and builds the first card. Clicking a card opens a creature picker, checks the creature's level,
 * offers to resume or clear a saved run, then posts the map level and hands the reply to a new
 * Explore panel before hiding itself. The last-viewed chapter lives in
 * UserInfoJH.userExploreMapInfo and is written to a per-server, per-user text file each time a
 * card is built.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Plugins.Core.PathCore;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ExploreChooseUI : MonoBehaviour
{
	public Transform parent;
	public GameObject exploreOption;
	/// <summary>
	/// Zero-based index of the card on screen; BornOption turns it into a one-based chapter number
	/// by adding one.
	/// </summary>
	private int currentOption;
	/// <summary>
	/// Highest reached chapter from the server, capped at sumZhangJie; paging right stops once
	/// currentOption reaches it.
	/// </summary>
	private int maxMaps;
	public GameObject mask;
	public ParticleSystem dirRight;
	public ParticleSystem dirLeft;
	private Transform scene;
	public AudioClip changeOptionAudio;
	public Image black;
	private bool isNewPlayer;
	/// <summary>
	/// Chapter count; it caps both the chapter number a card shows and maxMaps.
	/// </summary>
	public int sumZhangJie;
	private CoMonSelectUI comSelectUI;
	/// <summary>
	/// Creature id chosen in the picker; "-1" means none was chosen, and this value is passed on to
	/// Explore.goMap.
	/// </summary>
	private string userMonId = "-1";

	/// <summary>
	/// One-based chapter number of the card last clicked; it stays -1 until a card is clicked.
	/// </summary>
	private int currentIndex = -1;

	// Use this for initialization
	void Awake()
	{
		// Awake runs before OnEnable, so the saved chapter is loaded before GetMaxMap's reply
		// reads it.
		ReadExploreMap();
		scene = gameObject.transform.Find("Scene");
	}

	void Start()
	{
		// Moves the panel first among its siblings so it draws behind them, and hides the
		// ScenceWinowMain and NamalTools children until Close shows them again.
		gameObject.transform.SetAsFirstSibling();
		ChangeGamObject(false);
	}

	void OnEnable()
	{
		PanelAnim(true);
		GetMaxMap();
	}

	void OnDisable()
	{
		PanelAnim(false);
		// Cards are rebuilt by BornOption on the next enable, so every current child is destroyed
		// here.
		for (int i = 0; i < parent.childCount; i++)
		{
			Destroy(parent.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Builds one chapter card from a zero-based option index and returns its transform for the
	/// caller to place. For example, option 2 becomes chapter 3, capped at sumZhangJie. Its sprite
	/// is loaded from mapImage/3, and its name and summary come from that level's map JSON. The
	/// arrow particles stop at either end, and the index is then saved as the last-viewed chapter.
	/// </summary>
	private Transform BornOption(int currentNum)
	{
		currentNum++;
		AppGlobal.UM.playAudio(changeOptionAudio);
		if (currentNum <= 0)
		{
			dirLeft.Stop();
		}
		else
		{
			dirLeft.Play();
		}

		if (currentNum >= sumZhangJie)
		{
			currentNum = sumZhangJie;
			dirRight.Stop();
		}
		else
		{
			dirRight.Play();
		}

		JsonData map = MapInfo.getOriginalJsonDataByLevel(currentNum);
		Debug.Log(currentNum);
		Transform explore = Instantiate(exploreOption, parent).transform;
		explore.name = exploreOption.name;
		Button icon = explore.Find("icon").GetComponent<Button>();//地圖圖標
		icon.image.overrideSprite = Resources.Load<Sprite>("mapImage/" + currentNum);
		// The icon and the begin button get the same handler, so either one starts the choice.
		bindBtn(currentNum, icon);
		explore.Find("ChapterName").GetComponent<Text>().text = currentNum + "." + map["mapName"];
		explore.Find("des").GetComponent<Text>().text = map["mapSummary"].ToString();
		bindBtn(currentNum, explore.Find("begin").GetComponent<Button>());
		// With maxMaps 3, chapter 4 gives 3 >= 3, so the right arrow stops even if later chapters
		// exist.
		if (currentNum - 1 >= maxMaps)
		{
			Debug.Log("右按鈕特效限制" + currentNum + "   " + maxMaps);
			dirRight.Stop();
		}

		UserInfoJH.userExploreMapInfo = (currentNum - 1).ToString();
		Save();
		return explore;
	}

	//改變特效
	private void ChangeChoiceEffect(bool play)
	{
		// Hides the arrows while the picker or a dialog is open. When they are shown again, each
		// arrow plays or stops from currentOption using the same end and maxMaps limits as
		// BornOption.
		if (play)
		{
			dirLeft.gameObject.SetActive(true);
			dirRight.gameObject.SetActive(true);
			if (currentOption <= 0)
			{
				dirLeft.Stop();
			}
			else
			{
				dirLeft.Play();
			}

			if (currentOption >= sumZhangJie)
			{
				dirRight.Stop();
			}
			else
			{
				dirRight.Play();
			}

			if (currentOption == maxMaps)
			{
				dirRight.Stop();
			}
		}
		else
		{
			dirLeft.gameObject.SetActive(false);
			dirRight.gameObject.SetActive(false);
		}
	}

	private void PanelAnim(bool run)
	{
		// Collects both fire sprites, their inner yellow layers and every child of both tree
		// groups. Running starts looping tweens on them, and stopping kills the tweens on the same
		// objects, so OnDisable leaves none running.
		RectTransform fire01 = (RectTransform) scene.Find("LeftFire/red");
		RectTransform fire = (RectTransform) scene.Find("RightFire/red");
		RectTransform fire03 = (RectTransform) scene.Find("RightFire/red/yellow");
		RectTransform fire02 = (RectTransform) scene.Find("LeftFire/red/yellow");
		List<Transform> trees = new List<Transform>();
		Transform leftTree = scene.Find("LeftTree");
		for (int i = 0; i < leftTree.childCount; i++)
		{
			trees.Add(leftTree.GetChild(i));
		}

		Transform rightTree = scene.Find("RightTree");
		for (int i = 0; i < rightTree.childCount; i++)
		{
			trees.Add(rightTree.GetChild(i));
		}

		if (run)
		{
			RandomMove(fire01, 7);
			RandomMove(fire, 7);
			RandomMove(fire02, 4);
			RandomMove(fire03, 4);
			for (int i = 0; i < trees.Count; i++)
			{
				RandomRotate(trees[i]);
			}
		}
		else
		{
			fire01.DOKill();
			fire.DOKill();
			fire02.DOKill();
			fire03.DOKill();
			for (int i = 0; i < trees.Count; i++)
			{
				trees[i].DOKill();
			}
		}
	}

	//拿到最多通关章节
	private void GetMaxMap()
	{
		// Shows the loading overlay and an opaque black cover, which the success reply fades out.
		// The form is empty, so the request sends no fields of its own.
		AppGlobal.UM.loding.showLoding();
		black.color = Color.black;
		HttpUtil hu = new HttpUtil();
		WWWForm wf = new WWWForm();
		hu.resultHandler += new HttpUtil.ResultEvent(maxMap_resultHandler);
		hu.post(AppGlobal.SERVER_IP + "index.php/Explore/getCurrentLevel", wf);
	}

	private void maxMap_resultHandler(WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		// Every failure path here closes the panel, which also shows the main window parts again.
		if (www.error != null)
		{
			AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
			Close();
			return;
		}

		if (jd == null)
		{
			Debug.Log("json空的");
			Close();
			return;
		}

		// On success the saved chapter is clamped to maxMaps and becomes currentOption. With a
		// saved 5, a server current of 3 and 10 chapters, the saved value becomes "3", and
		// BornOption(3) shows chapter 4 at y -19.
		if (jd["state"].ToString() == "1")
		{
			string s = jd["current"].ToString();
			maxMaps = IsNumberic(s);
			if (maxMaps > sumZhangJie)
			{
				maxMaps = sumZhangJie;
			}

			Debug.Log("當前探索關卡" + UserInfoJH.userExploreMapInfo + "最高探索關卡" + maxMaps);
			if (IsNumberic(UserInfoJH.userExploreMapInfo) > maxMaps)
			{
				UserInfoJH.userExploreMapInfo = maxMaps.ToString();
			}

			currentOption = IsNumberic(UserInfoJH.userExploreMapInfo);
			BornOption(IsNumberic(UserInfoJH.userExploreMapInfo)).localPosition = new Vector3(0, -19);
			black.DOFade(0, 0.3f);
			Debug.Log("最高完成探索關卡" + maxMaps);
			// isNewPlayer makes enterSelect skip the resume dialog, and it makes OpenMaoXianPanel
			// and ExploreFinisnCallBack end the guide step.
			if (AppGlobal.UM.newPlayerGuide.isFirstToExplore)
			{
				AppGlobal.UM.newPlayerGuide.InExplore1();
				isNewPlayer = true;
			}

			if (AppGlobal.UM.newPlayerGuide.isSecondExplore)
			{
				AppGlobal.UM.newPlayerGuide.ToExplore2();
			}
		}
		else
		{
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			Debug.Log("獲取最高完成探索關卡失敗");
			Close();
		}
	}


	/// <summary>
	/// Snaps to the anchor, tweens to a random offset in 0.4 s, then yoyos forever between that
	/// offset and its mirror. The x range is 40% of the y range, so a value of 7 gives x within
	/// ±2.8 and y within ±7.
	/// </summary>
	private void RandomMove(RectTransform tf, float value)
	{
		tf.anchoredPosition = Vector3.zero;
		float randomX = UnityEngine.Random.Range(-value * 0.4f, value * 0.4f);
		float randomY = UnityEngine.Random.Range(-value, value);
		tf.DOAnchorPosX(randomX, 0.4f).OnComplete(delegate
		{
			tf.DOAnchorPosX(-randomX, UnityEngine.Random.Range(0.5f, 0.7f)).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
		});
		tf.DOAnchorPosY(randomY, 0.4f).OnComplete(delegate
		{
			tf.DOAnchorPosY(-randomY, UnityEngine.Random.Range(0.5f, 0.7f)).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
		});
	}

	private void RandomRotate(Transform tf)
	{
		// Resets the rotation, then loops a sway to a random z angle and back with a random period
		// for each tree.
		tf.localEulerAngles = Vector3.zero;
		tf.DOLocalRotate(new Vector3(0, 0, UnityEngine.Random.Range(-5, -10)), UnityEngine.Random.Range(0.5f, 1.6f)).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
	}

	/// <summary>
	/// Slides the current card out and a new one in from the opposite side; the mask blocks input
	/// until the old card's 0.3 s exit finishes and destroys it. Left stops at option 0. Right
	/// stops one before sumZhangJie and at maxMaps, and each stop shows a message and clears the
	/// mask.
	/// </summary>
	public void ChoiceOption(bool isLeft)
	{
		// Looked up by the name BornOption gives each clone, before the new card exists, so it is
		// the card currently shown.
		Transform oldExOp = parent.Find("ExploreOption");
		mask.SetActive(true);
		if (isLeft)
		{
			if (currentOption <= 0)
			{
				mask.SetActive(false);
				return;
			}

			oldExOp.DOLocalMoveX(700, 0.3f).OnComplete(delegate
			{
				mask.SetActive(false);
				Destroy(oldExOp.gameObject);
			});
			currentOption--;
			Transform newEx = BornOption(currentOption);
			newEx.localPosition = new Vector3(-700, -19f);
			newEx.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutBack);
		}
		else
		{
			Debug.Log("當前地圖數" + currentOption);
			if (currentOption >= sumZhangJie - 1)
			{
				mask.SetActive(false);
				AppGlobal.UM.messageRect.showMessage("新章節正在制作中，敬請期待");
				return;
			}

			if (currentOption >= maxMaps)
			{
				AppGlobal.UM.messageRect.showMessage("請先完成第本章探索地圖!");
				mask.SetActive(false);
				return;
			}

			oldExOp.DOLocalMoveX(-700, 0.3f).OnComplete(delegate
			{
				mask.SetActive(false);
				Destroy(oldExOp.gameObject);
			});
			currentOption++;
			Transform newEx = BornOption(currentOption);
			newEx.localPosition = new Vector3(700, -19f);
			newEx.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutBack);
		}
	}

	//绑定探险点按钮
	private void bindBtn(int index, Button b)
	{
		// Chapters up to maxMaps + 1 open the picker; later ones only say which chapter must be
		// finished first. With maxMaps 2, chapter 3 is playable and chapter 4 is not.
		if (index - 1 <= maxMaps)
		{
			b.onClick.AddListener(delegate
			{
				chooseIndex(index);
				AppGlobal.UM.playBtClickAudio("click");
			});
		}
		else
		{
			b.onClick.AddListener(delegate
			{
				AppGlobal.UM.messageRect.showMessage("請先完成第" + (maxMaps + 1) + "章探索地圖!");
				AppGlobal.UM.playBtClickAudio("click");
			});
		}
	}

	private void chooseIndex(int index)
	{
		showSelectUI();
		currentIndex = index;
	}

	public void showSelectUI()
	{
		// Loads the picker prefab from Resources and parents it under this panel, keeping its
		// local layout. Its second callback shows the arrows again.
		comSelectUI =
			Instantiate(
					Resources
						.Load<CoMonSelectUI>(
							"dialog/selectMo"));
		comSelectUI.transform.SetParent(gameObject.transform, false);

		//設置點擊事件
		ChangeChoiceEffect(false);

		comSelectUI.showComSelectUI(enterSelect,
				delegate
				{
					ChangeChoiceEffect(true);
				}, "選擇生物",
				"-1");
	}

	private void enterSelect(string id)
	{
		// The creature must be in UserInfoJH.userMonsters, and its level may be at most twice the
		// player-level text: at level 12, a level 25 creature is refused. A saved run for the
		// chapter can be resumed, or cleared after a second confirm, whose cancel shows the arrows
		// again. The guided first visit resumes directly.
		userMonId = id;
		comSelectUI.noClick();
		if (userMonId != "-1")
		{
			if (!UserInfoJH.userMonsters.ContainsKey(userMonId))
			{
				AppGlobal.UM.messageRect.showMessage("怪物數據異常,請重新登錄!");
				return;
			}

			Monsters m = UserInfoJH.userMonsters[userMonId];
			if (2 * int.Parse(AppGlobal.UM.level.text) < m.level)
			{
				AppGlobal.UM.messageRect.showMessage("你最多只能上陣" + 2 * int.Parse(AppGlobal.UM.level.text) +
				                                     "級的生物");
				return;
			}

			//如果有存檔就顯示是否讀取上次存檔
			if (Explore.haveArchives(currentIndex.ToString()))
			{
				if (isNewPlayer)
				{
					Debug.Log("無存檔");
					OpenMaoXian(currentIndex);
					return;
				}

				AppGlobal.UM.dialogisOK.openDialog("系統檢測到你有存檔，是否讀取上次存檔？", "讀取存檔", "重新開始",
					delegate
					{
						OpenMaoXian(currentIndex);
					}, delegate
					{
						//再次確認
						AppGlobal.UM.dialogisOK.openDialog("確定重新開始嗎?此操作會清空當前進度,是否清空!", "清空",
							"取消", delegate
							{
								Explore.deleMapJson(currentIndex.ToString());
								OpenMaoXian(currentIndex);
							}, delegate
							{
								ChangeChoiceEffect(true);
							});
					});

				return;
			}

			OpenMaoXian(currentIndex);
		}
		else
		{
			AppGlobal.UM.messageRect.showMessage("請先選擇寵物!");
		}
	}

	//开始贸险
	public void OpenMaoXian(int index)
	{
		Debug.Log("進入");
		AppGlobal.UM.loding.showLoding();
		HttpUtil hu = new HttpUtil();
		WWWForm wf = new WWWForm();
		// The chapter number is encrypted with AppGlobal.MMKey before it is posted.
		wf.AddField("mapLevel", JHCodeUtil.Encrypt(index.ToString(), AppGlobal.MMKey));
		hu.resultHandler += new HttpUtil.ResultEvent(hu_resultMaoXianHandler);
		hu.post(AppGlobal.SERVER_IP + "index.php/Explore/getMapBoxInfo", wf);
	}

	private void hu_resultMaoXianHandler(WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null)
		{
			AppGlobal.UM.messageRect.showMessage("服務器連接失敗,請檢查網絡");
			return;
		}

		if (jd == null)
		{
			Debug.Log("json空的");
			return;
		}

		// Unlike the max-chapter reply, failures here keep the panel open. On success, Explore is
		// created under Window/dialog, given this panel as expUI, and started with the reply, its
		// mapLevel and the chosen creature. This panel then hides, which runs OnDisable.
		if (jd["state"].ToString() == "1")
		{
			Debug.Log("創建explore");
			Explore newEx =
				Instantiate(Resources.Load<Explore>("dialog/ExploreScence"));
			Transform parentTs = GameObject.Find("Window/dialog").transform;
			newEx.expUI = this;
			newEx.transform.SetParent(parentTs, false);
			newEx.goMap(jd, JHJsonUtils.optionString(jd, "mapLevel"), userMonId);
			newEx = null;
			gameObject.SetActive(false);
		}
		else
		{
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
		}
	}

	public void OnDestroy()
	{
	}

	public void Close()
	{
		// Destroys the panel through AppGlobal.UM and shows the main window parts that Start hid.
		AppGlobal.UM.destroyGm(gameObject);
		ChangeGamObject(true);
	}

	private void ChangeGamObject(bool isOn)
	{
		Transform gm = GameObject.Find("Window").transform;
		gm.Find("ScenceWinowMain").gameObject.SetActive(isOn);
		gm.Find("NamalTools").gameObject.SetActive(isOn);
	}

	//讀取存檔，獲得玩家最後探險的地圖
	private void ReadExploreMap()
	{
		// The save is DataPath/serverId/USER_ID/ExploreMap/ExploreMap.txt. Text that parses to a
		// non-zero int is loaded. Missing, non-numeric or "0" content instead writes the current
		// userExploreMapInfo back through Save.
		string path = VersionUpdate.DataPath + AppGlobal.serverId + "/" +
		              AppGlobal.USER_ID + "/ExploreMap";
		if (!System.IO.Directory.Exists(path))
		{
			System.IO.Directory.CreateDirectory(path);
		}

		if (System.IO.File.Exists(path + "/ExploreMap.txt"))
		{
			string filePath = (path + "/ExploreMap.txt").Replace('\\', '/');
			string data = System.IO.File.ReadAllText(filePath, System.Text.Encoding.UTF8);
			if (IsNumberic(data) != 0)
			{
				UserInfoJH.userExploreMapInfo = data;
				Debug.Log("讀取地圖" + UserInfoJH.userExploreMapInfo);
			}
			else
			{
				Save();
			}
		}
		else
		{
			Save();
		}
	}

	///確定讀取的是int值，否則重置
	private int IsNumberic(string oText)
	{
		// Null text gives 0 from Convert itself, while empty, non-numeric or out-of-range text
		// throws and is caught. Either way callers see option 0.
		try
		{
			int var = Convert.ToInt32(oText);
			return var;
		}
		catch
		{
			return 0;
		}
	}

	private void Save()
	{
		// Creates the folder and an empty file when needed, then overwrites the file with the
		// current userExploreMapInfo.
		string path = VersionUpdate.DataPath + AppGlobal.serverId + "/" +
		              AppGlobal.USER_ID + "/ExploreMap";
		if (!System.IO.Directory.Exists(path))
		{
			System.IO.Directory.CreateDirectory(path);
		}

		if (!System.IO.File.Exists(path + "/ExploreMap.txt"))
		{
			System.IO.FileStream fs = new System.IO.FileStream(path + "/ExploreMap.txt",
				System.IO.FileMode.CreateNew);
			fs.Close();
		}

		System.IO.StreamWriter sw = new System.IO.StreamWriter(path + "/ExploreMap.txt", false);
		sw.Write(UserInfoJH.userExploreMapInfo);
		Debug.Log("寫入信息" + UserInfoJH.userExploreMapInfo);
		sw.Flush();
		sw.Close();
	}


	//打開貿險界面
	public void OpenMaoXianPanel()
	{
		// During the guided first explore this only ends that guide step and keeps the panel open.
		// Otherwise it closes and opens the Adventure group for maoxianLevel at ten levels per
		// group: level 23 gives 22 / 10 + 1 = 3. The maps object is enabled only around openLevel.
		if (isNewPlayer)
		{
			isNewPlayer = false;
			AppGlobal.UM.newPlayerGuide.OverFirstExplore();

			return;
		}

		Close();
		GameObject.Find("Window").transform.Find("maps").gameObject.SetActive(true);
		GameObject.Find("Window").transform.Find("Adventure")
			.GetComponent<Adventure>()
			.openLevel((AppGlobal.UM.maoxianLevel - 1) / 10 + 1);
		GameObject.Find("Window").transform.Find("maps").gameObject.SetActive(false);
	}

	public void ExploreFinisnCallBack()
	{
		// Ends the guided step without closing the panel.
		if (isNewPlayer)
		{
			isNewPlayer = false;
			AppGlobal.UM.newPlayerGuide.OverFirstExplore();
		}
	}
}
