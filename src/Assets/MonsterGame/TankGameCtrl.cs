/*
 * Runs a wave-defence mini game in which the player guards a base placed at the bottom of the map
 * against enemies that spawn at the top. The base's health is stored as a "number|" string. Its
 * setter updates the health bar and ends the game when health reaches zero. Update drives two
 * loops: the player's revive countdown and the timed enemy spawner. The spawner makes enemies
 * stronger after each boss wave. GameAgain starts a run and GameOver stops it, clearing the scene
 * and rewiring the panel button so the next press uploads the score and exits. Kill streaks raise
 * the player's fire level until five seconds pass without a kill.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TankGameCtrl : MonoBehaviour
{
    
    /// <summary>
    /// Set in Awake to the most recent instance, so other scripts reach this controller through it.
    /// </summary>
    public static TankGameCtrl instance;

    public Transform mapLayer;

    public GameObject PlayerPrefabs;

    public GameObject[] EnemyPrefabs;

    [HideInInspector]
    public GameObject player;

    /// <summary>
    /// Created once in Start from basePre and kept for the whole session; it is never rebuilt
    /// between runs.
    /// </summary>
    private GameObject base1;

    public GameObject basePre;

    public bool isGameOver;

    public Image baseHeadImage;

    public GameStates gameStates = GameStates.Stop;

    public Text btnGm;

    public int playerID = 2;

    /// <summary>
    /// Base respawn intervals in seconds, indexed the same way as EnemyPrefabs (0 to 3).
    /// </summary>
    public float[] enemyBornTime;//各类坦克生成间隔


    public Text showScoreTxt;


    Scrollbar baseHpSlider;

    Text baseHpText;


    public Transform UILayer;

    public GameObject Stone;

    public GameObject Leaf;//石块和树叶属性


    bool playerIsDeath = false;//玩家是否死亡

    /// <summary>
    /// Starts at 3 seconds. After each revive it is reset to deathTimes.
    /// </summary>
    float deathTimer = 3;//玩家死亡计时器

    public float deathTimes;
    Text deathTimerText;//玩家死亡计时显示


    bool isBornEnemy = false;//是否生成敌人
    float enemy1BornLessTime = 1f;
    float enemy2BornLessTime = 1f;
    float enemy3BornLessTime = 1f;
    float enemy4BornLessTime = 1f;

    public int needAddEnemyNum = 20;

    public ArrayList enemys = new ArrayList();


    public GameObject startPanel;

    Text startTipsText;

    public Image shotShootImage;
    public Image penetrateShootImage;
    public Image multipleShootImage;

    public Image speedTipsImage;
    public Image baseHpTipsImage;
    public Image hpTipsImage;
    public Image speedPropTipsImage;



    /// <summary>
    /// The health cap; only the part before '|' is read, so this means 5.
    /// </summary>
    string initialBaseHp = "5|";
    string baseHp = "5|";



    /// <summary>
    /// The setter clamps to the range 0 to cap, refreshes the bar and its text, and calls GameOver
    /// at zero. It uses baseHpSlider and baseHpText, so it must not run before Initialize has
    /// looked them up.
    /// </summary>
    public string BaseHp
    {
        get
        {
            return baseHp;

        }
        set
        {
            baseHp = value;
            if (getfloat(baseHp) >= getfloat(initialBaseHp))
            {
                baseHp = initialBaseHp;
            }

            if (getfloat(baseHp) <= 0)
            {
                baseHp = "0|";
            }

            // Bar fill is health over cap; for example "3|" gives 3/5 = 0.6 and the text "3/5".
            baseHpSlider.size = getfloat(baseHp) / (getfloat(initialBaseHp));
            baseHpText.text = getfloat(baseHp) + "/" + getfloat(initialBaseHp);
            if (getfloat(baseHp) <= 0)
            {
                GameOver();
            }
        }
    }

    public float getfloat(string hp)
    {
        // Parses only the text before the first '|'; a string without a number there throws.
        return float.Parse(hp.Split('|')[0]);
    }

    public void BaseHpAdd(float hp)
    {
        // For example, adding 2 to "4|" gives "6|", which the setter clamps back to "5|".
        float newHp = getfloat(baseHp);
        newHp += hp;
        BaseHp = (newHp) + "|";
        ToShowWarning("<color=green>伙伴血量恢復！</color>", 1);
    }


    public Eat_JoyStick joyStick;


    Text hitWarningText;
    Text doubleHitText;

    [HideInInspector]
    public OtherGameManager otherGameManager;

    ScoreManager scoreManager;

    int doubleHitNum = 0;

    int addFireLevel = 0;

    public Image bulletBtImage;

    /// <summary>
    /// 坦克生成设置
    /// </summary>
    float enemy1BornTimer = 0;
    /// <summary>
    /// These count down to the next spawn of each enemy type. Zero makes types 1 and 4 spawn on the
    /// first frame after a reset.
    /// </summary>
    float enemy2BornTimer = 0;
    float enemy3BornTimer = 0;
    float enemy4BornTimer = 0;
    /// <summary>
    /// Seconds since the run started; it gates when types 2 and 3 begin spawning.
    /// </summary>
    float Timer = 0;

    public float enemy2FirstBorn;
    public float enemy3FirstBorn;

    /// <summary>
    /// Strength bonus added to every new enemy; it grows by one each time a type 3 enemy spawns.
    /// </summary>
    float AddEnemy;


    /// <summary>
    /// 音效部分
    /// </summary>
    public AudioClip audioProp;
    public AudioClip audioEnemyDeath;
    public AudioClip audioEnemyHit;
    public AudioClip audioBlackFire;
    public AudioClip audioCut;
    public AudioClip audioBleed;
    public AudioClip audioBlomb;
    public AudioClip audioBaseHit;
    public AudioClip audioPlayerDeath;
    public AudioClip audioGameOver;
    public AudioClip audioBeginBt;
    public AudioClip audioStone;
    public AudioClip audioLeaf;
    public AudioClip audioSpeed;



    private void Awake()
    {
        instance = this;
        // Initialize must run before the warning text lookup below, because that lookup goes
        // through baseHpSlider.
        Initialize();
        // The panel button starts a run; GameOver later swaps this listener for score upload.
        btnGm.transform.parent.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(GameAgain);



        hitWarningText = baseHpSlider.transform.Find("hitWarnimg").GetComponent<UnityEngine.UI.Text>();
        // Loops forever, fading the warning colour to 0.2 alpha and back so shown warnings pulse.
        hitWarningText.DOColor(new Color(1, 0, 0, 0.2f), 0.1f).SetLoops(-1, LoopType.Yoyo);
    }

    private void Start()
    {
        if (player == null)
        {
            initPlayer();
        }

        if (base1 == null)
        {
            initBase();
        }
        shotShootImage.overrideSprite = JhUtils.getSkillIcon("193");
        penetrateShootImage.overrideSprite = JhUtils.getSkillIcon("91");
        speedTipsImage.overrideSprite = JhUtils.getSkillIcon("13");
        multipleShootImage.overrideSprite = JhUtils.getSkillIcon("151");
        hpTipsImage.overrideSprite = JhUtils.getWuPiIcon("14");
        speedPropTipsImage.overrideSprite = JhUtils.getSkillIcon("13");

        AppGlobal.UM.loding.closeLoding();
    }

    void Initialize()
    {
        // Lookups come first because setting BaseHp below writes to the bar and its text.
        baseHpSlider = UILayer.transform.Find("BaseHpSlider").GetComponent<Scrollbar>();
        deathTimerText = UILayer.transform.Find("PlayerDeathTimer").GetComponent<Text>();

        baseHpText = baseHpSlider.transform.Find("BaseHpText").GetComponent<Text>();
        startTipsText = startPanel.transform.Find("TipsText").GetComponent<Text>();

        doubleHitText = UILayer.Find("ScoreImage/doubleHitText").GetComponent<Text>();
        BaseHp = initialBaseHp;
        baseHpSlider.size = 1;

        startPanel.SetActive(true);
        startTipsText.alignment = TextAnchor.UpperLeft;
        startTipsText.text = "你們被困在諾德森平原，你的戰友受傷了。你必須在此守護戰友并等待救援，但是接下來要面對的會是什么呢？";
    }

    /// <summary>
    /// Spawns one enemy at a random x in -600..599 at y 860. It adds the given bonuses to the
    /// prefab's health and speed and shortens its shot interval, but never below 2 seconds.
    /// </summary>
    void BornEnemy(GameObject Pr, float size, float EnemyHp, float ShootIntevalLess, float addSpeed)
    {
        GameObject enemy = Instantiate(Pr);

        enemy.transform.SetParent(mapLayer, false);

        int x = UnityEngine.Random.Range(-600, 600);

        enemy.transform.localPosition = new Vector3(x, 860, 0);

        EnemyTank mEnemy = enemy.GetComponent<EnemyTank>();


        mEnemy.initialHp += EnemyHp;
        mEnemy.shootInteval -= ShootIntevalLess;
        if (mEnemy.shootInteval < 2f)
        {
            mEnemy.shootInteval = 2f;
        }
        mEnemy.speed += addSpeed;

        Image enemyImage = mEnemy.transform.Find("EnemyImage").GetComponent<Image>();
        // Picks one of the enemy's sprites at random; an empty monsterId array would make the
        // index invalid.
        int spriteIndex = UnityEngine.Random.Range(0, mEnemy.monsterId.Length);
        enemyImage.overrideSprite = mEnemy.monsterId[spriteIndex];

        enemyImage.SetNativeSize();

        // Scales the sprite's native size; for example 200x160 at size 0.5 becomes 100x80.
        enemyImage.rectTransform.sizeDelta= new Vector2 (enemyImage.rectTransform.sizeDelta.x * size, enemyImage.rectTransform.sizeDelta.y * size);

        // The hitbox is 80% of the shown width and 90% of its height, so 100x80 gives 80x72.
        enemy.GetComponent<BoxCollider2D>().size = new Vector2(enemyImage.rectTransform.sizeDelta.x * 0.8f, enemyImage.rectTransform.sizeDelta.y * 0.9f);


    }

    void initPlayer()
    {
        player = Instantiate(PlayerPrefabs);
        player.transform.SetParent(mapLayer, false);
        player.transform.localPosition = new Vector3(100, -390, 0);
    }

    void initBase()
    {
        base1 = Instantiate(basePre);
        base1.transform.SetParent(mapLayer, false);
        base1.transform.localPosition = new Vector3(0, -590, 0);
    }

    /// <summary>
    /// 游戏结束
    /// </summary>
    public void GameOver()
    {
        startPanel.SetActive(true);
        startTipsText.alignment = TextAnchor.MiddleCenter;
        // Reads scoreManager, which is only created in GameAgain, so GameOver expects a run to
        // have started.
        startTipsText.text = "遊戲結束\n本輪遊戲你獲得了" + scoreManager.getScore() + "分";

        PlayerInfo.instance.RefreshPlayer();

        PlayerMove.instance.shootPos.gameObject.SetActive(false);
        joyStick.joyEnable = false;



        // Stops coroutines and spawning before clearing the scene, so no new enemies appear after
        // the cleanup.
        StopAllCoroutines();
        isBornEnemy = false;
        CleanScene();

        btnGm.text = "退出遊戲";
        UnityEngine.UI.Button btn = btnGm.transform.parent.GetComponent<UnityEngine.UI.Button>();
        // Removing GameAgain here means the same button now uploads the score and exits instead of
        // restarting.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(upLoadScore);




        showScoreTxt.text = (scoreManager.getScore());//显示分数

        gameStates = GameStates.Stop;


        playAudio(audioGameOver, true);
    }

    void upLoadScore()
    {
        // GameExit is passed as the callback, so the game closes after the upload call.
        otherGameManager.uploadScorce(scoreManager.getScore(), "shouHu", GameExit);
    }

    public void ToShowWarning(string message, float keepTime)
    {
        // Cancelling the pending hide means a newer message gets its full keepTime instead of
        // vanishing early.
        CancelInvoke("ShowWarning");

        hitWarningText.text = message;
        hitWarningText.gameObject.SetActive(true);

        Invoke("ShowWarning", keepTime);
    }

    void ShowWarning()
    {

        hitWarningText.gameObject.SetActive(false);
    }

    /// <summary>
    /// 重新开始
    /// </summary>
    public void GameAgain()
    {
        // Each run gets a fresh score. BaseHp is reset before spawning is turned back on.
        scoreManager = new ScoreManager();

        BaseHp = initialBaseHp;

        startPanel.SetActive(false);
        PlayerInfo.instance.isAlive = true;
        PlayerMove.instance.shootPos.gameObject.SetActive(true);
        joyStick.joyEnable = true;
        PlayerReborn();
        isBornEnemy = true;
        PlayerAttack.instance.isShoot = false;
        // Resets spawn timers and interval reductions; AddEnemy is not reset here.
        CleanEnemyBornTime();
        gameStates = GameStates.Run;
    }

    public void GameExit()
    {
        otherGameManager.DestoryGame(gameObject);
    }

    /// <summary>
    /// 加分
    /// </summary>
    public void addScore(string score)
    {
        showScoreTxt.text = scoreManager.addScore(score)+"";

        // Restarts the five-second streak window on every score.
        CancelInvoke("StopDoubleHit");
        Invoke("StopDoubleHit", 5);

        ShowDoubleHitText();
    }

    void StopDoubleHit()
    {
        doubleHitNum = 0;
        doubleHitText.text = string.Empty;

        // Ends the streak, so the attack bonus from ShowDoubleHitText is removed.
        PlayerInfo.instance.FireLevel = 1;
    }

    void ShowDoubleHitText()
    {
        doubleHitNum += 1;
        // A single kill shows no streak text; the counter starts showing from the second kill.
        if (doubleHitNum <= 1)
        {
            doubleHitText.text = string.Empty;
            return;
        }

        // Integer division: the bonus rises by 0.1 per ten kills; for example 25 kills gives 25/10
        // = 2, so FireLevel = 1 + 2/10 = 1.2, while 9 kills stay at 1.0.
        addFireLevel = doubleHitNum / 10;

        PlayerInfo.instance.FireLevel = 1 + addFireLevel / 10.0f;

        doubleHitText.text = "連殺X" + doubleHitNum + "\n<size=40>攻擊X" + PlayerInfo.instance.FireLevel+"</size>";
        doubleHitText.gameObject.SetActive(true);

        // Pops in from 1.5x scale and transparent red to full size and orange over 0.3 seconds.
        doubleHitText.rectTransform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

        doubleHitText.color = new Color(1, 0, 0, 0);

        doubleHitText.DOColor(new Color(1, 176 / 255.0f, 98 / 255.0f, 255 / 255.0f), 0.3f);
        doubleHitText.rectTransform.DOScale(new Vector3(1f, 1f, 1f), 0.3f);
    }

    public void shootPointDown()
    {
        if (instance.isGameOver)
        {
            return;
        }
        PlayerAttack.instance.isShoot = true;
        // Greys the fire button while it is held; shootPointUp restores white.
        bulletBtImage.DOColor(new Color(204 / 255.0f, 204 / 255.0f, 204 / 255.0f, 255 / 255.0f), 0.1f);
    }

    public void shootPointUp()
    {
        if (instance.isGameOver)
        {
            return;
        }
        PlayerAttack.instance.isShoot = false;
        bulletBtImage.DOColor(new Color(255 / 255.0f, 255 / 255.0f, 255 / 255.0f, 255 / 255.0f), 0.1f);
    }

    /// <summary>
    /// Shows the stone button with its count, or hides it when the count is zero or less.
    /// </summary>
    public void GetStonePropNum(int num)
    {
        Transform StoneButton = UILayer.Find("StoneButton");
        if (num > 0)
        {
            StoneButton.gameObject.SetActive(true);

            Text num1 = StoneButton.transform.Find("temp").GetComponent<Text>();
            num1.text = "×" + num;
        }
        else
        {
            StoneButton.gameObject.SetActive(false);
        }
    }



    public void Open(string headId)
    {
        gameObject.SetActive(true);
    }
    // Update is called once per frame
    void Update()
    {
        if (playerIsDeath)//如果玩家死亡
        {
            //等待复活
            deathTimer -= Time.deltaTime;
            // Shows the remaining time rounded up; for example 2.4 seconds left reads as 3.
            deathTimerText.text = "守護者力盡，距離恢復還有" + ((int)deathTimer + 1) + "秒";
            if (deathTimer <= 0)
            {
                playerIsDeath = false;
                deathTimer = deathTimes;
                PlayerReborn();
            }
        }

        if (isBornEnemy)//如果生成坦克
        {
            BornEnemyController();
        }
    }

    /// <summary>
    /// Types 1 and 4 spawn from the start of a run; types 2 and 3 start once Timer reaches their
    /// first-spawn time. After each spawn, the next interval is the base time minus a step times
    /// that type's spawn count, held at a minimum.
    /// </summary>
    void BornEnemyController()
    {
        //倒计时计算
        Timer += Time.deltaTime;

        enemy1BornTimer -= Time.deltaTime;
        enemy4BornTimer -= Time.deltaTime;

        if (enemy1BornTimer <= 0)
        {
            enemy1BornTimer = enemyBornTime[0];
            BornEnemy(EnemyPrefabs[0], 0.5f, (float)AddEnemy, AddEnemy * 0.6f, AddEnemy * 0.5f);
            // The counter is post-incremented, so the first spawn subtracts 0.008 and the tenth
            // subtracts 0.08; with a 3-second base, the tenth interval is 2.92. The interval never
            // drops below 1.5.
            enemy1BornTimer -= (0.008f) * (enemy1BornLessTime++);
            if (enemy1BornTimer <= 1.5f)
            {
                enemy1BornTimer = 1.5f;
            }
        }

        if (enemy4BornTimer <= 0)
        {
            enemy4BornTimer = enemyBornTime[3];
            BornEnemy(EnemyPrefabs[3],0.5f, (float)AddEnemy, AddEnemy * 0.1f, AddEnemy * 0.4f);
            // Same scheme with a 0.015 step and a minimum of 5 seconds.
            enemy4BornTimer -= (0.015f) * (enemy4BornLessTime++);
            if (enemy4BornTimer <= 5)
            {
                enemy4BornTimer = 5f;
            }
        }


        if (Timer >= enemy2FirstBorn)
        {

            enemy2BornTimer -= Time.deltaTime;
            if (enemy2BornTimer <= 0)
            {
                enemy2BornTimer = enemyBornTime[1];
                BornEnemy(EnemyPrefabs[1], 0.55f, (float)AddEnemy, AddEnemy * 0.4f, AddEnemy * 0.4f);
                // A 0.015 step per spawn with a minimum of 4 seconds.
                enemy2BornTimer -= (0.015f) * (enemy2BornLessTime++);
                if (enemy2BornTimer <= 4)
                {
                    enemy2BornTimer = 4f;
                }
            }
        }

        if (Timer >= enemy3FirstBorn)
        {

            enemy3BornTimer -= Time.deltaTime;
            if (enemy3BornTimer <= 0)
            {
                enemy3BornTimer = enemyBornTime[2];
                // This type gets ten times the health bonus. It also raises AddEnemy, making every
                // later enemy of every type stronger, and announces the boss wave.
                BornEnemy(EnemyPrefabs[2], 0.8f, AddEnemy * 10, AddEnemy*0.5f, AddEnemy * 0.3f);
                // Each spawn cuts the interval by 4 more seconds than the last, with a minimum of
                // 50.
                enemy3BornTimer -= (4f) * (enemy3BornLessTime++);

                AddEnemy += 1;
                if (enemy3BornTimer <= 50)
                {
                    enemy3BornTimer = 50;
                }

                ToShowWarning("當心！頭目出現！敵人變強了！！", 3);
            }
        }
    }

    void CleanEnemyBornTime()
    {
        enemy1BornLessTime = 1f;
        enemy2BornLessTime = 1f;
        enemy3BornLessTime = 1f;
        enemy4BornLessTime = 1f;

        enemy1BornTimer = 0;
        enemy2BornTimer = 0;
        enemy3BornTimer = 0;
        enemy4BornTimer = 0;
        Timer = 0;
    }

    public void GetLeafPropNum(int num)
    {
        Transform LeafButton = UILayer.Find("LeafButton");
        if (num > 0)
        {
            LeafButton.gameObject.SetActive(true);

            Text num1 = LeafButton.transform.Find("temp").GetComponent<Text>();
            num1.text = "×" + num;
        }
        else
        {
            LeafButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Spawns an obstacle at the given local position and uses up one of the matching item. Stones
    /// remove themselves after 1.2 seconds; leaves stay until CleanScene. Other prop types do
    /// nothing.
    /// </summary>
    public void PlaceObstacle(Vector3 V3, PropType propType)
    {
        GameObject Obstacle;
        Transform ObstacleLayer = mapLayer.transform.Find("ObstacleLayer");
        if (propType == PropType.StoneProp)
        {
            Obstacle = Instantiate(Stone);

            PlayerInfo.instance.StoneNum--;

            Obstacle.transform.SetParent(ObstacleLayer, false);

            Obstacle.transform.localPosition = V3;

            Destroy(Obstacle, 1.2f);
        }
        else if (propType == PropType.LeafProp)
        {
            Obstacle = Instantiate(Leaf);

            PlayerInfo.instance.LeafNum--;

            Obstacle.transform.SetParent(ObstacleLayer, false);

            Obstacle.transform.localPosition = V3;
        }
    }

    public void PlayerDeath()
    {
        // Update starts counting down from this point.
        playerIsDeath = true;
        deathTimerText.gameObject.SetActive(true);

        PlayerInfo.instance.RefreshPlayer();
        PlayerAttack.instance.isShoot = false;

        // Each death adds one second to the current countdown; for example, after a revive resets
        // it to deathTimes, the next wait is deathTimes + 1.
        deathTimer += 1;
    }

    void PlayerReborn()
    {
        // Reactivates the player object and hides the countdown text.
        player.SetActive(true);
        PlayerInfo.instance.isAlive = true;
        deathTimerText.gameObject.SetActive(false);
        if(gameStates == GameStates.Run)
        {
            PlayerAttack.instance.isShoot = false;
        }
    }

    /// <summary>
    /// Removes all enemies, obstacles, bullets and props under the map, then puts the map layer
    /// back at its local origin.
    /// </summary>
    void CleanScene()
    {
        EnemyTank[] enemies = mapLayer.transform.GetComponentsInChildren<EnemyTank>();
        for (int i = 0; i < enemies.Length; i++)
        {
            Destroy(enemies[i].gameObject);
        }


        Transform ObstacleLayer = mapLayer.transform.Find("ObstacleLayer");
        ObstacleControl[] obstacles = ObstacleLayer.GetComponentsInChildren<ObstacleControl>();
        for (int i = 0; i < obstacles.Length; i++)
        {
            // The parent is destroyed because the obstacle component sits on a child of the
            // spawned object; props below are removed the same way.
            Destroy(obstacles[i].transform.parent.gameObject);
        }

        Bullet[] bullets = mapLayer.transform.GetComponentsInChildren<Bullet>();
        for (int i = 0; i < bullets.Length; i++)
        {
            Destroy(bullets[i].gameObject);
        }


        Prop[] props = mapLayer.transform.GetComponentsInChildren<Prop>();
        for (int i = 0; i < props.Length; i++)
        {
            Destroy(props[i].transform.parent.gameObject);
        }

        mapLayer.localPosition = Vector3.zero;
    }

    public void playAudio(AudioClip ap, bool isStop = false)
    {
        AppGlobal.UM.playAudio(ap);
    }

    public void ClosePlayerEffect()
    {
        GameObject effect = player.transform.Find("shootPos").gameObject;
        effect.SetActive(false);
    }

    public void OpenPlayerEffect()
    {
        GameObject effect = player.transform.Find("shootPos").gameObject;
        effect.SetActive(true);
    }


    public void exitShouWeiClick()
    {
        // Confirming exits through GameExit without uploading; cancelling passes null, so nothing
        // further runs.
        AppGlobal.UM.dialogisOK.openDialog("本論分數將不會上傳，確定要退出遊戲嗎？", "確定", "取消", GameExit, null);
    }


}
