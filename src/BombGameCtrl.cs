/*
 * Runs a grid bomb game drawn on a UI map. The start button calls startGame, which builds the grid
 * (walls, breakable blocks, open cells), creates the player and sets isGameStart so that Update
 * begins its per-frame work: movement against walls, blocks and bombs, camera scrolling, pickups,
 * timed enemy spawns, bullet hits and explosion damage. The lists of walls, blocks, bombs,
 * enemies, bullets and props are shared by every check, and emptyPos holds the cells where enemies
 * may spawn. Explosion cells come from a pool of BombEff objects that is filled on enable and
 * refilled on a timer. Once the boss has spawned and every enemy is gone, passStage fades a mask,
 * clears everything and rebuilds the grid at a higher stageLv.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class BombGameCtrl : MonoBehaviour {
	/// <summary>
	/// Set in Awake. isHaveThing reads the grid through this field rather than through this.
	/// </summary>
	public static BombGameCtrl instance = null;

	/// <summary>
	/// 行数
	/// </summary>
	public int totalRow = 12;
	/// <summary>
	/// 列数
	/// </summary>
	public int totalcol = 31;
	/// <summary>
	/// 方格宽度
	/// </summary>
	private float gird_width;
	/// <summary>
	/// 方格高度
	/// </summary>
	private float gird_height;
	[HideInInspector]
	public OtherGameManager otherGameManager;
	public EnemyPosTips ept;
	private ScoreManager scoreManager;
	// 相关层
	public Transform Map; 	//地图
	public Transform bgLayer; 				//背景层
	public Transform gameLayer;    		 //游戏层
	public Transform effLayer;				//特效层
	// 地图信息
	private float mapHeight;
	public float mapWidth;

	//开始与退出
	public GameObject startUI;
	public Button startAndExitBtn;

	private AudioManager audioManager;
	public GameObject bulletBurstEffect; 		//子弹爆炸特效
	private Vector2 screenInfo; 	//屏幕信息
	public Sprite[] wallSp;
	public Sprite[] girdSp;
	public Sprite zhuziSp;
	public BombPlayerCtrl playerPrefab;
	[HideInInspector]
	public BombPlayerCtrl player;
	public BombEnemyBase[] enemyPrefab;
	/// <summary>
	/// Cells as (row, col) with x = row and y = col. Built by initMap, grows when explosions
	/// destroy blocks, and read by addEnemy as spawn candidates.
	/// </summary>
	private List<Vector2> emptyPos;

	// 方格容器
	public List<BombGird> _walls = new List<BombGird>();
	public List<BombGird> _girds = new List<BombGird>();
	public List<BombGird> _zhuZis = new List<BombGird>();
	//方格内为石头方块的几率
	private float stoneArea = 0.5f;
	public List<Bomb> _bombs = new List<Bomb>();
	public List<BombEnemyBase> enemys = new List<BombEnemyBase>();
	/// <summary>
	/// Counts spawns in the current stage and picks each enemy's type. ResetInit sets it back to 0.
	/// </summary>
	private int haveAddEnemyCount;
	/// <summary>
	/// While true, spawning stops and the stage ends once enemys is empty.
	/// </summary>
	private bool isInBoss;
	private bool isGameStart;
	public List<BombBullet> _enemyBullets = new List<BombBullet> ();
	private Text warningText;
	private Tweener warningTween;
	private Image resetMask;
	private List<BombProp> _props = new List<BombProp>();		//道具容器

	public GameObject prowTips;
	public GameObject CountTips;
	public Sprite[] enemySps;
	public Sprite[] propSp;
	public Sprite[] bombSp;

	private float addEnemyInterVal = 2f;
	/// <summary>
	/// The counter starts equal to the interval, so the first spawn is attempted on the first frame
	/// startAddEnemy runs.
	/// </summary>
	private float addEnemyCounter = 2f;
	public int stageLv = 1;

	public Text scoreText;
	public BombGird girdPrefab;
	private int randomNum;
	public BombProp propPrefab;
	public GameObject bornEff;
	public BombEff bombEff;
	/// <summary>
	/// Pool of explosion cells: inactive ones wait in freeEffs, active ones sit in runningEffs and
	/// take part in collision checks.
	/// </summary>
	private List<BombEff> freeEffs = new List<BombEff>();
	private List<BombEff> runningEffs = new List<BombEff>();
	/// <summary>
	/// 爆炸范围持续时间
	/// </summary>
	public float bombEffTime = 0.4f;

	public Text stageLvText;
	public GameObject dieEffect;			//死亡特效
	public GameObject addScoreText;

	//音频
	public AudioClip audio_Bomb;				//放置炸弹
	public AudioClip audio_Prop;				//获得道具
	public AudioClip audio_Exit;				//游戏结束
	public AudioClip audio_Shoot;
	public AudioClip audio_ShowProp; 			//道具出现
	public AudioClip audio_acc; 					//角色加速
	public AudioClip audio_EnemyBorn; 			//怪兽出生


	void Awake(){
		instance=this;
		// Scene objects are found by name, so these names must exist when the controller wakes.
		screenInfo=GameObject.Find ("Window").GetComponent<RectTransform>().sizeDelta;
		audioManager=GameObject.Find ("AudioManager").GetComponent<AudioManager> ();
		resetMask=transform.Find ("UILayer/ResetMask").GetComponent<Image>();
		prowTips =transform.Find ("UILayer/PropTips/Lenght").gameObject;
		CountTips=transform.Find ("UILayer/PropTips/Num").gameObject;

		prowTips.GetComponent<Image> ().overrideSprite=propSp[1];
		CountTips.GetComponent<Image> ().overrideSprite=propSp[0];

		warningText=resetMask.transform.Find ("Warnimg").GetComponent<Text>();
		// The warning text pulses red forever; the tween stays paused until ShowWarning plays it.
		warningTween=warningText.DOColor (new Color (1, 0, 0, 0.2f), 0.3f).SetLoops(-1,LoopType.Yoyo);
		warningTween.Pause ();

		scoreManager = new ScoreManager ();

		mapWidth=Map.GetComponent<RectTransform>().sizeDelta.x;
		mapHeight=Map.GetComponent<RectTransform>().sizeDelta.y;

		// Cell size is map size over cell count, e.g. a 3100-wide map with 31 columns gives 100
		// per cell.
		gird_width=mapWidth/totalcol;
		gird_height=mapHeight/totalRow;

		isGameStart = false;
		player=null;
	}
	/// <summary>
	/// Every call in this file passes the score as "value|", e.g. "10|".
	/// </summary>
	public void addScore(string s){
		scoreManager.addScore (s);
		scoreText.text = scoreManager.getScore ();
	}

	void Start () {
		// The first click starts the game; GameOver later swaps this listener for upload-and-exit.
		startAndExitBtn.onClick.AddListener (() => {
			startGame();
			playOpenAudio();
		});
	}

	private void startGame(){
		startUI.SetActive (false);

		initMap ();

		initPlayer();
		isGameStart = true;

		// The limits shown grow by one per stage, e.g. 3 bombs and range 2 at stage 1, 5 and 4 at
		// stage 3.
		ShowWarning ("消滅所有的怪物可進入下一關\n炸彈數量上限" + (3 + (instance.stageLv - 1)) + "\n爆炸范圍上限" + (2 + (instance.stageLv - 1)));
		ept.Begin ();
	}

	public void GameOver(){
		AppGlobal.UM.playAudio (audio_Exit, false);

		isGameStart = false;

		string tipStr = "角色死亡，遊戲結束，你的得分是" +　scoreManager.getScore ();
		startUI.transform.Find ("TipsText").GetComponent<Text> ().text = tipStr;
		startUI.SetActive (true);
		playOverAudio ();
		startAndExitBtn.GetComponentInChildren<Text> ().text = "退出遊戲";

		// Old listeners are removed first so the click no longer calls startGame.
		startAndExitBtn.onClick.RemoveAllListeners ();
		startAndExitBtn.onClick.AddListener (() => {
			upLoadScore();
			playOpenAudio();
		});
	}
	private void upLoadScore(){
		// GameExit is passed as the callback, so the game is destroyed only after the upload call
		// invokes it.
		otherGameManager.uploadScorce (scoreManager.getScore (), "Bomb", GameExit);
	}
	private void GameExit(){
		if (AppGlobal.UM.maoxianLevel == 11) {
			AppGlobal.UM.newPlayerGuide.OverLuoSenDeGround ();
		}
		otherGameManager.DestoryGame (this.gameObject);
	}
	public void showExitGameUI(){
		// Exits through GameExit directly and skips the upload.
		AppGlobal.UM.dialogisOK.openDialog ("本次結果將不會上傳，確定要退出遊戲嗎？", "確定", "取消", new DialogisOK.DialogDelegate (GameExit), null);
	}
	public void playOpenAudio(){
		AppGlobal.UM.playAudio (audioManager.b_OPEN, false);
	}
	public void playOverAudio(){
		AppGlobal.UM.playAudio (audioManager.b_CLOSE, false);
	}
	/// <summary>
	/// 初始化地图方块以及空方块。方块信息保存到List中
	/// </summary>
	private void initMap(){
		// Cells (row-1, col) given hidden walls in this pass; they are later removed from
		// emptyPos.
		List<Vector2> xingXing = new List<Vector2> ();
		emptyPos = new List<Vector2> ();
		// Aligns the map's bottom with the screen, using the size read in Awake.
		Map.localPosition = new Vector3 (0, screenInfo.y - mapHeight, 0);
		for (int _row = 0; _row < totalRow; _row++) {
			for (int _col = 0; _col < totalcol; _col++) {
				// The outer ring of cells is always a wall.
				if (_row == 0 || _row == totalRow - 1 || _col == 0 || _col == totalcol - 1) {
					BombGird wall = Instantiate (girdPrefab);
					wall.transform.SetParent (bgLayer, false);
					wall.gird_type = global::BombGirdType.Wall;
					randomNum = Random.Range (0, wallSp.Length);
					wall.setSprite (wallSp [randomNum]);
					wall.setWHRC (gird_width, gird_height, _row, _col, mapHeight);
					_walls.Add (wall);
				} 
				else if (_row % 2 == 0 && _col % 2 == 0) {
					// 4 in 5 chance of a plain wall.
					if (Random.Range (0, 5) > 0) {
						BombGird wall = Instantiate (girdPrefab);
						wall.transform.SetParent (bgLayer, false);
						wall.gird_type = global::BombGirdType.Wall;
						randomNum = Random.Range (0, wallSp.Length);
						wall.setSprite (wallSp [randomNum]);
						wall.setWHRC (gird_width, gird_height, _row, _col, mapHeight);
						_walls.Add (wall);
					} 
					else if (Random.Range (0, 5) == 0) {
						BombGird wall = Instantiate (girdPrefab);
						wall.transform.SetParent (bgLayer, false);
						wall.gird_type = global::BombGirdType.Wall;
						randomNum = Random.Range (0, wallSp.Length);
						wall.setSprite (wallSp [randomNum]);
						wall.setWHRC (gird_width, gird_height, _row, _col, mapHeight);
						wall.gameObject.SetActive(false);
						_walls.Add (wall);
						wall = Instantiate (girdPrefab);
						wall.transform.SetParent (bgLayer, false);
						wall.gird_type = global::BombGirdType.Wall;
						randomNum = Random.Range (0, wallSp.Length);
						wall.setSprite (wallSp [randomNum]);
						wall.setWHRC (gird_width, gird_height, _row - 1, _col, mapHeight);
						wall.gameObject.SetActive(false);
						_walls.Add (wall);
						xingXing.Add(new Vector2(_row - 1, _col));
						wall = Instantiate (girdPrefab);
						wall.transform.SetParent (bgLayer, false);
						wall.gird_type = global::BombGirdType.Wall;
						wall.setSprite (zhuziSp);
						wall.setWHRC2 (gird_width, gird_height, _row - 1, _col, mapHeight, 0.5f);
						_zhuZis.Add (wall);
					}

				} 
				else if (_row != 2 && _col != 1 && _row != 1 && _col != 2) {
					emptyPos.Add (new Vector2 (_row, _col));
				}

			}
		}
		//删除星星等
		for (int i = 0; i < xingXing.Count; i++)
		{
			// Row-1 was added to emptyPos before its pillar was placed, so the hidden-wall cell is
			// taken back out here.
			Vector2 temp = xingXing [i];
			if(emptyPos.Contains(temp))
				emptyPos.Remove (temp);
		}
		//在空方块中取几个变成girdSp
		int randomCount = (int)(emptyPos.Count * stoneArea);
		List<Vector2> newGird = new List<Vector2> ();
		for (int i = 0; i < randomCount; i++) {
			// Drawing with RemoveAt picks each cell at most once; whatever is left in emptyPos
			// stays open and can hold spawns.
			int randomIndex = Random.Range (0, emptyPos.Count);
			newGird.Add (emptyPos [randomIndex]);
			emptyPos.RemoveAt (randomIndex);
		}

		foreach (Vector2 temp in newGird) {
				int _row = (int)temp.x;
				int _col = (int)temp.y;
				BombGird wall = Instantiate (girdPrefab);
				wall.transform.SetParent (bgLayer, false);
				wall.gird_type = global::BombGirdType.Gird;
				wall.setSprite (girdSp [Random.Range (0, girdSp.Length)]);
				wall.setWHRC (gird_width, gird_height, _row, _col, mapHeight);
				_girds.Add (wall);
		}
		newGird.Clear ();
	}
	/// <summary>
	/// 初始化角色
	/// </summary>
	private void initPlayer(){ 
		// A reset destroys the old player before making a new one.
		if (player != null) {
			Destroy (player.gameObject);
			player=null;
		}
		player=Instantiate(playerPrefab);
		player.transform.SetParent (gameLayer, false);
		// Starts at row 1, col 1. The numeric values grow with stageLv, e.g. stage 3 passes 6.6
		// and 5.
		player.initPlayerData (gird_width, gird_height, 1, 1, mapHeight,6 + (stageLv-1) * 0.3f, 3+(stageLv - 1),1);
	}

	void Update () {
		if(isGameStart){
			// Runs first so updatePlayerMove sees the current pass-through state of each bomb.
			checkBombsCanCollision ();
			// Movement, scrolling, pickups and spawns stop once the player is dead, but bullets
			// and explosions keep being processed.
			if (player!=null&&player.playerState != Bomb_State.Dead) {
				updatePlayerMove ();
				updateMapPos ();
				updateColOfPlayer ();
				startAddEnemy ();
			}
			enemyBulletWithGirdsAndBomb ();
			updateBombEffCollision ();
		}

	}




	public void addProp(int r,int c){
		Vector2 playerPos=player.getRowAndCol ();
		// The sound plays only within 5 rows and 7 columns of the player, since the bounds are
		// strict.
		if(r>playerPos.x-6&&r<playerPos.x+6&&c>playerPos.y-8&&c<playerPos.y+8){
			AppGlobal.UM.playAudio (audio_ShowProp, false);
		}
		BombProp prop=Instantiate(propPrefab);
		prop.transform.SetParent (gameLayer, false);
		prop.transform.SetAsFirstSibling ();
		// The integer Random.Range(2,5) yields 2, 3 or 4 as the prop type.
		prop.initProp((BombPropType)Random.Range(2,5), r, c,gird_width,gird_height,mapHeight);
		_props.Add (prop);

		//道具出现动画
		prop.transform.localScale = new Vector3 (0, 0, 0);
		prop.transform.DOScale (new Vector3 (1, 1, 1), 1).OnComplete (() => {
			prop.transform.DOScale (new Vector3 (1.1f, 1.1f, 1), 1).SetEase(Ease.InOutSine).SetLoops(-1,LoopType.Yoyo);
		});

		//道具闪烁动画
		Sequence seq=DOTween.Sequence();
		// After 18 s the prop blinks: four 0.5 s fades (2 s), then it is destroyed, about 20 s
		// after it appeared.
		seq.AppendInterval(18).Append(prop.showImg.DOColor (new Color (prop.showImg.color.r, prop.showImg.color.g, prop.showImg.color.b, 0), 0.5f).SetLoops(4,LoopType.Yoyo).OnComplete(()=>{
			Destroy(prop.gameObject);
			_props.Remove(prop);
		}));
	}
	//角色碰撞
	private void updateColOfPlayer(){
		// i-- after Remove keeps the next prop from being skipped.
		for (int i = 0; i < _props.Count; i++) {
			BombProp prop = _props [i];
			if (player.getCollisionRect ().Overlaps (prop.getCollisionRect ())) {
				AppGlobal.UM.playAudio (audio_Prop, false);
				switch (prop._type) {
				case BombPropType.BombCount:
					player.addDBCount ();
					break;
				case BombPropType.BombSpeed:
					player.openExtraSpeed ();
					break;
				case BombPropType.BombPowDis:
					player.addPowLv ();
					break;
				}
				Destroy (prop.gameObject);
				_props.Remove (prop);
				i--;
			}
		}
		for (int i = 0; i < enemys.Count; i++) {
			if (enemys [i].getCollisionRect ().Overlaps (player.getCollisionRect ())) {
				// More than 5 units lower on screen puts the enemy after the player among
				// siblings, so the enemy is drawn on top; within 5 units the order is kept.
				if (enemys [i].transform.localPosition.y < player.transform.localPosition.y - 5) {
					player.transform.SetSiblingIndex (enemys [i].transform.GetSiblingIndex () - 1);
					enemys [i].transform.SetSiblingIndex (player.transform.GetSiblingIndex () + 1);
				}
				if (enemys [i].transform.localPosition.y > player.transform.localPosition.y + 5) {
					player.transform.SetSiblingIndex (enemys [i].transform.GetSiblingIndex () + 1);
					enemys [i].transform.SetSiblingIndex (player.transform.GetSiblingIndex () - 1);
				}
				player.isDeadByHurt (enemys [i].attackLevel);
				// Only the first overlapping enemy hurts the player in a frame.
				break;
			}
		}
		for (int i = 0; i < _enemyBullets.Count; i++) {
			BombBullet _bomb = _enemyBullets [i];
			if (_bomb.getCollisionRect ().Overlaps (player.getCollisionRect ())) {
				player.isDeadByHurt (_bomb.attackLevel);
				_enemyBullets.Remove (_bomb);
				_bomb.BurstEffect ();
				i--;
				// At most one bullet hits the player per frame.
				break;
			}
		}

		//角色受伤害（碰到爆炸范围）
		for (int i = 0; i < runningEffs.Count; i++) {
			if (runningEffs[i].getCollisionRect().Overlaps(player.getCollisionRect())) {
				player.isDeadByHurt (runningEffs[i].attackLevel);
			}
		}
	}
	/// <summary>
	/// 炸弹和敌机与角色的碰撞监听
	/// </summary>
	private void checkBombsCanCollision(){
		// cantCollisionObjs holds whoever overlaps a bomb now. They stay in while overlapping and
		// leave once clear, so a player standing on a new bomb can walk off it but not back on.
		for (int i = 0; i < _bombs.Count; i++) {
			if (!_bombs [i].cantCollisionObjs.Contains (player)) {
				if (player.getCollisionRect ().Overlaps (_bombs [i].getCollisionRect ())) {
					_bombs [i].cantCollisionObjs.Add(player);
				}
			} else {
				if (!player.getCollisionRect ().Overlaps (_bombs [i].getCollisionRect ())) {
					_bombs [i].cantCollisionObjs.Remove(player);
				}
			}
		}

		// The same pass-through tracking is done for each enemy against each bomb.
		for (int i = 0; i < _bombs.Count; i++) {
			for (int j = 0; j < enemys.Count; j++) {
				if (!_bombs [i].cantCollisionObjs.Contains (enemys[j])) {
					if (enemys[j].getCollisionRect ().Overlaps (_bombs [i].getCollisionRect ())) {
						_bombs [i].cantCollisionObjs.Add(enemys[j]);
					}
				} else {
					if (!enemys[j].getCollisionRect ().Overlaps (_bombs [i].getCollisionRect ())) {
						_bombs [i].cantCollisionObjs.Remove(enemys[j]);
					}
				}
			}
		}
	}


	//怪物
	private void startAddEnemy(){
		if (!isInBoss) {
			addEnemyCounter += Time.deltaTime;
			if (addEnemyCounter >= addEnemyInterVal) {
				// addEnemy resets the counter before its first yield, so only one coroutine starts
				// per interval. With no free spawn cell the counter is not reset, and every frame
				// tries again.
				StartCoroutine ("addEnemy");
			}
		} else {
			// The boss is added to enemys as soon as it is created, so this waits for the boss to
			// die too.
			if(enemys.Count==0){
				passStage ();
			}
		}
	}
	private IEnumerator addEnemy(){
		List<Vector2> tempEnemyPoss = new List<Vector2> ();
		tempEnemyPoss.AddRange (emptyPos);
		if (player != null) {
			Vector2 playerPos = player.getRowAndCol ();
			// The player's current cell is never a spawn point.
			tempEnemyPoss.Remove (playerPos);
		}
		if (tempEnemyPoss.Count > 0) {
			haveAddEnemyCount++;
			addEnemyCounter = 0;
			// Interval is 1 + stageLv seconds, capped at 10: stage 1 gives 2 s, stage 9 and later
			// 10 s.
			if ((1+stageLv)>10) {
				addEnemyInterVal = 10f;
			}else{
				addEnemyInterVal = 1+stageLv;
			}
			Vector2 bornPos = tempEnemyPoss [Random.Range (0, tempEnemyPoss.Count)];

			int iconId = 6;
			int enemyHp = 1;

			string enemyScore="220|";
			bombEnemyType enemyType=bombEnemyType.Normal;
			BombEnemyBase pre = enemyPrefab[0];

			bool showSlider= false;
			bool isBoss = false;
			// Checks run in order 17, 5, 3, 7, 4: spawn 15 is Accelerate, 21 is Bomb, 28 is Shoot,
			// 17 is the boss. Other counts give Normal with prefab 0. The counter resets each
			// stage and spawning stops during the boss, so the boss is the 17th spawn of every
			// stage.
			if (haveAddEnemyCount % 17 == 0) {
				enemyHp =   4;
				showSlider= true;
				enemyScore="600|";
				enemyType=bombEnemyType.Boss2;
				iconId = 8;
				pre = enemyPrefab [4];
				isBoss = true;
				isInBoss = true;
				ShowWarning ("boss出現！！請小心");

			} else if(haveAddEnemyCount % 5 == 0) {
				enemyScore="300|";
				iconId = 5;
				enemyType=bombEnemyType.Accelerate;
				pre = enemyPrefab [5];
			}else if (haveAddEnemyCount % 3 == 0){
				enemyScore="220|";
				iconId = 4;
				enemyType=bombEnemyType.Bomb;
				pre = enemyPrefab [1];
			}else if (haveAddEnemyCount % 7 == 0) {
				enemyScore="240|";
				iconId =7;
				enemyType=bombEnemyType.Shoot;
				pre = enemyPrefab [2];
			} else if (haveAddEnemyCount % 4 == 0) {
				enemyScore="200|";
				iconId = 0;
				enemyType=bombEnemyType.PassWall;
				pre = enemyPrefab[0];
			}
			
			BombEnemyBase enemy=Instantiate(pre);
			enemy.transform.SetParent (gameLayer, false);
			enemy.setSprite(enemySps[iconId]);
			enemy.initEnemyData(gird_width, gird_height, (int)bornPos.x, (int)bornPos.y, mapHeight, enemyType,enemyScore, stageLv,enemyHp,showSlider,isBoss);
			// The enemy is listed at once but stays hidden with isWhoseYourDaddy set for the 1 s
			// birth effect, then appears.
			enemy.gameObject.SetActive (false);

			GameObject eff=Instantiate (bornEff);
			enemys.Add (enemy);
			eff.transform.SetParent (enemy.transform, false);
			eff.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
			enemy.isWhoseYourDaddy = true;
			yield return new WaitForSeconds (1);
			if (enemy.DistacneForPlayer ()) {
				AppGlobal.UM.playAudio (instance.audio_EnemyBorn, false);
			}
			enemy.gameObject.SetActive (true);
			enemy.isWhoseYourDaddy = false;
		}
		tempEnemyPoss.Clear ();
		tempEnemyPoss = null;
		yield return new WaitForEndOfFrame ();
	}


	#region 课应用的方法
	/// <summary>
	/// 检测角色移动
	/// </summary>
	private void updatePlayerMove(){
		// goWalk moves first. Any overlap with a wall, block or ready bomb then calls resertWalk.
		if (player.playerState == Bomb_State.Walk) {
			//角色目标位置
			player.goWalk ();
			//角色滑动位置监测
			Vector2 samePos = Vector2.zero;
			int contentWalls = 0;
			// Counting stops at two hits per list, since only "one or more" and "exactly one"
			// matter below.
			for (int i = 0; i < _walls.Count; i++) {
				if(player.getCollisionRect().Overlaps(_walls[i].getCollisionRect())){
					contentWalls++;
					samePos = _walls [i].transform.localPosition;
				}
				if(contentWalls>=2){
					break;}
			}
			int contentGirds = 0;
			for (int i = 0; i < _girds.Count; i++) {
				if(player.getCollisionRect().Overlaps(_girds[i].getCollisionRect())){
					contentGirds++;
					samePos = _girds [i].transform.localPosition;
				}
				if(contentGirds>=2){
					break;}
			}

			if (contentWalls + contentGirds >= 1) {
				player.resertWalk ();
			}
			// With exactly one block or wall touched, its position goes to VerticalOffset.
			if (contentWalls + contentGirds == 1) {
				player.VerticalOffset (samePos);
			}

			//检查炸弹碰撞
			for (int i = 0; i < _bombs.Count; i++) {
				// Only ready bombs block, and not while the player is still in the bomb's
				// pass-through set.
				if (_bombs [i].sureReadyBomb && !_bombs [i].cantCollisionObjs.Contains (player)) {
					if (player.getCollisionRect ().Overlaps (_bombs [i].getCollisionRect ())) {
						player.resertWalk ();
						break;
					}
				}
			}
		}
	}
	/// <summary>
	/// 更新地图移动
	/// </summary>
	private void updateMapPos(){
		//地图左右最小和最大移动距离
		float minX = screenInfo.x / 2;
		float maxX=mapWidth - minX;
		float mapX = Mathf.Min(Mathf.Max(0, player.transform.localPosition.x-minX),maxX-minX) * -1;

		//地图上下最小和最大移动距离
		float minY = screenInfo.y/2;
		float maxY = mapHeight - minY;
		float mapY = Mathf.Min(Mathf.Max(0, player.transform.localPosition.y-minY),maxY-minY) * -1;
		// Moves 30% of the way each frame, so the map eases toward the target.
		Map.transform.localPosition=Vector3.Lerp(Map.transform.localPosition,new Vector3(mapX,mapY,0),0.3f);
	}
	/// <summary>
	/// 子弹碰撞检查
	/// </summary>
	private void enemyBulletWithGirdsAndBomb(){
		//检查敌机子弹==》Gird
		for (int i = 0; i < _girds.Count; i++) {
			BombGird _gird = _girds [i];
			for (int j = 0; j < _enemyBullets.Count; j++) {
				if (_enemyBullets [j].getCollisionRect ().Overlaps (_gird.getCollisionRect ())) {
					// A bullet destroys the block it hits and may release a prop, but the cell is
					// not added to emptyPos here. i-- and break move on past the removed block.
					_girds.Remove (_gird);
					_gird.ShowProp ();
					_enemyBullets [j].BurstEffect ();
					_enemyBullets.Remove (_enemyBullets [j]);
					i--;
					break;
				}
			}
		}

		//检查子弹=》Bomb
		for (int i = 0; i < _enemyBullets.Count; i++) {
			BombBullet _bullet = _enemyBullets [i];
			for (int j = 0; j < _bombs.Count; j++) {
				// Only ready bombs are set off by bullets.
				if (_bombs [j].sureReadyBomb) {
					if (_bullet.getCollisionRect ().Overlaps (_bombs [j].getCollisionRect ())) {
						_enemyBullets.Remove (_bullet);
						_bullet.BurstEffect ();
						_bombs [j].startBomb ();
						i--;
						break;
					}
				}
			}
		}
		//子弹与砖墙检测
		for (int i = 0; i < _enemyBullets.Count; i++) {
			BombBullet _bullet = _enemyBullets [i];
			for (int j = 0; j < _walls.Count; j++) {
				if (_bullet.getCollisionRect ().Overlaps (_walls [j].getCollisionRect ())) {
					_enemyBullets.Remove (_bullet);
					_bullet.BurstEffect ();
					i--;
					break;
				}
			}
		}
	}
	/// <summary>
	/// 角色放置炸弹
	/// </summary>
	public void dropBomb() {
		// Needs a free bomb slot and no bomb already in the player's cell; placing is left to
		// dropBombPos.
		if (player != null&&(player.currentBombCount<player.getMaxCount())) {
			Vector2 playerPos = player.getRowAndCol ();
			if (!isHaveBombInPos (playerPos)) {
				player.dropBombPos((int)playerPos.x, (int)playerPos.y);
				AppGlobal.UM.playAudio (AppGlobal.UM.audioManager.b_OPEN, false);
			}
		}
	}
	public bool isHaveBombInPos(Vector2 pos) {
		for (int i = 0; i < _bombs.Count; i++) {
			// pos.x is compared with row and pos.y with col, the same layout as emptyPos.
			if (_bombs[i].row == pos.x&&_bombs[i].col == pos.y) {
				return true;
			}
		}
		return false;
	}
	#endregion

	//为处理跨场景遗留下来的数据而设置的方法（预设体本身问题）
	void OnEnable(){
		// Refills the explosion pool each time the controller is enabled.
		StartCoroutine (loadResources ());
	}
	void OnDisable(){
		// Destroys the pooled effects and grid objects so none are left behind once the controller
		// is disabled.
		clearStorage ();
	}
	private void clearStorage(){
		foreach (BombEff eff in freeEffs) {
			Destroy (eff.gameObject);
		}
		foreach (BombEff eff in runningEffs) {
			Destroy (eff.gameObject);
		}
		freeEffs.Clear ();
		runningEffs.Clear ();
		foreach (BombGird eff in _walls) {
			Destroy (eff.gameObject);
		}
		_walls.Clear ();
		foreach (BombGird eff in _girds) {
			Destroy (eff.gameObject);
		}
		_girds.Clear ();
		foreach (Bomb eff in _bombs) {
			Destroy (eff.gameObject);
		}
		_bombs.Clear ();
		foreach (BombEnemyBase eff in enemys) {
			Destroy (eff.gameObject);
		}
		enemys.Clear ();
		foreach (BombGird eff in _zhuZis) {
			Destroy (eff.gameObject);
		}
		_zhuZis.Clear ();
		if (emptyPos != null)
			emptyPos.Clear ();
	}
	private IEnumerator loadResources(){//预加载爆炸范围物体
		// The inclusive bound creates 21 effects.
		for (int i = 0; i <=20; i++) {
			BombEff eff = Instantiate (bombEff);
			eff.transform.SetParent (effLayer, false);
			freeEffs.Add (eff);
			eff.gameObject.SetActive (false);
		}
	
		yield return new WaitForEndOfFrame ();
	}
	/// <summary>
	/// 爆炸范围
	/// </summary>
	/// <returns>The free bomb eff.</returns>
	public BombEff getFreeBombEff(){
		// Takes from the pool when it can, else creates a new one. Either way the effect is
		// tracked in runningEffs.
		if (freeEffs.Count > 0) {
			BombEff eff=freeEffs [0];
			eff.gameObject.SetActive(true);
			freeEffs.RemoveAt (0);
			runningEffs.Add (eff);
			return eff;
		} else {
			BombEff eff = Instantiate (bombEff);
			eff.transform.SetParent (effLayer, false);
			eff.gameObject.SetActive (true);
			runningEffs.Add (eff);
			return eff;
		}
	}


	public void bombPos(Bomb b){
		//爆炸中心位置
		int row = b.row;
		int col = b.col;

		//左右上下的爆炸距离
		int up = row - b.fwDis ();
		up = Mathf.Max (0, up);
		int down = row + b.fwDis ();
		down = Mathf.Min (totalRow, down);
		int left = col - b.fwDis ();
		left = Mathf.Max (0,left);
		int right = col + b.fwDis ();
		right = Mathf.Min (totalcol, right);

		// Each arm stops before a wall, or marks a block's cell and then stops. The up arm starts
		// at the bomb's own row, so the center is marked once. Bomb at (5,5), range 2, wall at
		// (4,5): up marks only (5,5).
		for (int _row=row; _row >= up; _row--) {
			if(isInGird(_row,col)){
				addBombEffAtRowAndCol(_row,col,b);
				break;
			}
			if (isInTieKuai (_row, col)) {
				break;
			}
			addBombEffAtRowAndCol (_row, col, b);
		}

		for (int _row=row+1; _row <= down; _row++) {
			if(isInGird(_row,col)){
				addBombEffAtRowAndCol(_row,col,b);
				break;
			}

			if (isInTieKuai (_row, col)) {
				break;
			}
			addBombEffAtRowAndCol (_row, col, b);
		}

		for (int _col=col-1; _col >= left; _col--) {
			if(isInGird(row,_col)){
				addBombEffAtRowAndCol(row,_col,b);
				break;
			}
			if (isInTieKuai (row, _col)) {
				break;
			}
			addBombEffAtRowAndCol (row, _col, b);

		}

		for (int _col=col+1; _col <= right; _col++) {
			if(isInGird(row,_col)){
				addBombEffAtRowAndCol(row,_col,b);
				break;
			}
			if (isInTieKuai (row, _col)) {
				break;
			}
			addBombEffAtRowAndCol (row, _col, b);

		}
		// Frees the player's bomb slot before the bomb is removed and destroyed.
		if (b.isFromPlayer) {
			player.currentBombCount--;
		}
		_bombs.Remove (b);
		Destroy (b.gameObject);
	}
	private void updateBombEffCollision(){//检测爆炸范围
		for (int i = 0; i < _girds.Count; i++) {
			BombGird _gird = _girds [i];
			for (int j = 0; j < runningEffs.Count; j++) {
				// Blocks are matched by cell, not by rectangle overlap.
				if (_gird.row == runningEffs [j].row && _gird.col == runningEffs [j].col) {
					_girds.Remove (_gird);
					_gird.ShowProp ();
					if (runningEffs [j].isFromPlayer) {
						ShowAddScore (_gird.transform, "10|");
						addScore ("10|");
					}
					i--;
					// The freed cell becomes a spawn candidate, skipped if already listed.
					Vector2 emptyPoss = new Vector2 (runningEffs [j].row, runningEffs [j].col);
					if(!emptyPos.Contains(emptyPoss))
					{
						emptyPos.Add(emptyPoss);
					}
					// The effect leaves runningEffs at once, so it hurts nothing after this block.
					// Its timer still returns it to the free pool.
					runningEffs.Remove (runningEffs [j]);
					break;
				}
			}
		}
		for (int i = 0; i < enemys.Count; i++) {
			BombEnemyBase enemy = enemys [i];
			for (int j = 0; j < runningEffs.Count; j++) {
				if (runningEffs [j].getCollisionRect ().Overlaps (enemy.getCollisionRect ())) {

					if (runningEffs [j].isFromPlayer) {
						// A player's explosion can hurt any enemy; isDeadByHurt returning true
						// means the enemy died.
						if (enemy.isDeadByHurt (runningEffs [j].harm, true)) {
							enemys.RemoveAt (i);
							EnemyDie(enemy,true);
							i--;
						}
					} else {
						// Explosions not from the player hurt only enemies outside the five listed
						// types, i.e. Normal and PassWall.
						if (enemy.enemyType != bombEnemyType.Boss2 && enemy.enemyType != bombEnemyType.Boss1 &&enemy.enemyType != bombEnemyType.Bomb&& enemy.enemyType != bombEnemyType.Accelerate&& enemy.enemyType != bombEnemyType.Shoot&&enemy.isDeadByHurt (runningEffs [j].harm, false)) {
							enemys.RemoveAt (i);
							EnemyDie(enemy,false);
							i--;
						}
					}
					// One explosion cell per enemy per frame.
					break;
				}
			}
		}
		for (int i = 0; i < _bombs.Count; i++) {
			for (int j = 0; j < runningEffs.Count; j++) {
				if (_bombs [i].sureReadyBomb&&_bombs [i].row == runningEffs [j].row && _bombs [i].col == runningEffs [j].col) {
					// A ready bomb inside an explosion detonates almost at once, so explosions
					// chain.
					_bombs [i].setWaitTime (0.01f);
					break;
				}
			}
		}
	}

	private void addBombEffAtRowAndCol(int r,int c,Bomb b){
		BombEff _eff=getFreeBombEff();
		Vector3 effPos = getMidleCenterPosAt (r, c);
		_eff.transform.localPosition = effPos;
		_eff.setRowAndCol(r,c,gird_width,gird_height);
		// The cell takes the bomb's origin and harm, which decide scoring and which enemies it can
		// hurt.
		_eff.isFromPlayer = b.isFromPlayer;
		_eff.harm = b.harm;
		removeEffAfterWhile (_eff);
	}
	private void removeEffAfterWhile(BombEff eff){//爆炸范围消失
		if (eff!=null) {
			Sequence seq = DOTween.Sequence ();
			// After bombEffTime (0.4 s by default) the cell is hidden and returned to the pool.
			seq.AppendInterval (bombEffTime).OnComplete (() => {
				if (eff != null) {
					eff.gameObject.SetActive(false);
					freeEffs.Add (eff);
					runningEffs.Remove(eff);
				}
			});
		}
	}
	public bool isInGird(int r,int c){
		for (int i = 0; i < _girds.Count; i++) {
			if (_girds [i].row == r && _girds [i].col == c) {
				return true;
			}
		}
		return false;
	}
	public bool isInTieKuai(int r,int c){
		for (int i = 0; i < _walls.Count; i++) {
			if (_walls [i].row == r && _walls [i].col == c) {
				return true;
			}
		}
		return false;
	}
	private Vector3 getMidleCenterPosAt(int row, int col) {

		float posX=(col + 0.5f) * gird_width;
		// Row 0 is the top, so y is flipped. Cell 100x90 on a 1080-high map: (row 2, col 3) gives
		// (350, 855).
		float posY=mapHeight - (row + 0.5f) * gird_height;
		return new Vector3 (posX,posY,0);
	}
	/// <summary>
	/// True if the cell holds a block, a wall or a bomb.
	/// </summary>
	public bool isHaveThing(Vector2 rightPos){
		if (instance.isInGird ((int)rightPos.x, (int)rightPos.y)
			||instance.isInTieKuai ((int)rightPos.x, (int)rightPos.y)
			||instance.isHaveBombInPos (rightPos)) {
			return true;
		}
		return false;
	}




	//【》》》》》》》》》》》》》》清空重置==》下一关《《《《《《《《《《《《《
	/// <summary>
	/// 清空地图重新生成下一关
	/// </summary>
	public void passStage(){
		isInBoss = false;
		stageLv++;
		AppGlobal.UM.playAudio (AppGlobal.UM.audioManager.b_jiangLi, false);
		ShowWarning ("進入第" + stageLv + "關\n炸彈數量上限提升\n炸彈范圍上限提升\n敵人更強大了！！");
		// Stops Update at once, so nothing moves or spawns while the mask fades.
		isGameStart = false;
		ResetCheckpoint ();
	}

	private void ResetCheckpoint(){
		// The grid is rebuilt only while the mask is fully opaque (after 1 s); the mask clears
		// after a further 2 s delay.
		resetMask.DOFade (1, 1).OnComplete (() => {
			stageLvText.text=stageLv.ToString();
			ResetInit ();
			resetMask.DOFade (0, 1).SetDelay (2);
		});
	}
	private void ResetInit(){
		// Clears every per-stage list but keeps the explosion pool.
		for (int i = 0; i < _walls.Count; i++) {
			Destroy (_walls [i].gameObject);
		}
		_walls.Clear ();
		for (int i = 0; i < _girds.Count; i++) {
			Destroy(_girds[i].gameObject);
		}
		_girds.Clear ();
		for (int i = 0; i < _bombs.Count; i++) {
			Destroy(_bombs[i].gameObject);
		}
		_bombs.Clear ();
		for (int i = 0; i < enemys.Count; i++) {
			Destroy(enemys[i].gameObject);	
		}
		enemys.Clear ();
		for (int i = 0; i < _enemyBullets.Count; i++) {
			Destroy(_enemyBullets[i].gameObject);
		}
		_enemyBullets.Clear ();
		for (int i = 0; i < _props.Count; i++) {
			Destroy(_props[i].gameObject);
		}
		_props.Clear ();
		foreach (BombGird wall in _zhuZis) {
			Destroy (wall.gameObject);
		}
		_zhuZis.Clear ();

		initMap ();
		initPlayer ();
		// Resets the spawn count so the next boss is again the 17th spawn.
		haveAddEnemyCount = 0;
		isInBoss = false;
		isGameStart = true;
	}
	private void ResetPlayer(){
		player.initPlayerData (gird_width, gird_height, 1, 1, mapHeight,6 + (stageLv-1) * 0.3f, 4+(stageLv - 1),1);
	}

	private void ShowWarning(string dis){
		warningText.gameObject.SetActive (true);
		warningTween.Play ();
		warningText.text=dis;
		// Hides the message after 3 s.
		Invoke ("CloseWarning", 3);
	}
	private void CloseWarning(){
		warningText.gameObject.SetActive (false);
		warningTween.Pause ();
	}
	private void EnemyDie(BombEnemyBase e,bool isFromPlayer){
		GameObject dieEff = Instantiate (dieEffect);
		dieEff.transform.SetParent (effLayer, false);
		// The death effect is placed 40 units above the enemy.
		dieEff.transform.localPosition = new Vector3 (e.transform.localPosition.x,e.transform.localPosition.y+40,e.transform.localPosition.z);
		if (isFromPlayer) {
			ShowAddScore (dieEff.transform, e.score);
		}
		// The enemy object is destroyed 0.4 s later; it was already taken out of enemys.
		Destroy (e.gameObject,0.4f);
	}
	private void ShowAddScore(Transform TF,string score){
		GameObject ScoreTips=Instantiate(addScoreText);
		ScoreTips.transform.SetParent (gameLayer, false);
		ScoreTips.transform.localPosition = TF.localPosition;
		ScoreTips.transform.SetAsLastSibling ();

		// The popup rises 100 units over 3 s while fading from clear yellow to full yellow in 1.5
		// s, then is destroyed.
		ScoreTips.transform.DOLocalMoveY (TF.localPosition.y + 100, 3f).SetEase (Ease.InOutSine);
		Text ScoreTipsText = ScoreTips.GetComponent<Text> ();
		ScoreTipsText.color = new Color (1, 1, 0, 0);
		ScoreTipsText.text = "+" + GetScore (score);
		ScoreTipsText.DOColor (Color.yellow, 1.5f).SetEase(Ease.OutSine).SetLoops(1, LoopType.Yoyo).OnComplete (() => {
			Destroy(ScoreTips,0.1f);
		});
	}
	//字符串处理
	public string GetScore(string s){
		// Returns the text before the first '|', e.g. "220|" gives "220".
		string[] strs = s.Split ('|');
		return strs [0];
	}
	//添加分数
	public string SetScore(string s){
		string str = s + "|";
		return str;
	}
	public Image[] dirBt;
	private int dirKey2;
	public void SetDir(int dirNum){
		if (!isGameStart)
			return;
		// A new direction is taken only while none is held, so a second button is ignored until
		// the first is released.
		if (dirKey2 == 0) {
			player.dirKey = dirNum;
			dirKey2 = dirNum;
			// dirNum is 1-based, so direction 1 is dirBt[0].
			dirBt [dirNum - 1].transform.DOScale (Vector3.one * 1.5f, 0.1f);
			dirBt [dirNum - 1].DOFade (1,0.1f);
		}
	}
	public void UpKey(int UpNum){
		if (!isGameStart)
			return;
		// Only releasing the held direction stops the player.
		if (dirKey2 == UpNum) {
			dirKey2 = 0;
			player.dirKey = 0;
			dirBt [UpNum - 1].transform.DOScale (Vector3.one * 1, 0.1f);
			dirBt [UpNum - 1].DOFade (0.7f,0.1f);
		}
	}

}
