/*
 * Runs one round of the monster game on a UI canvas: the start button begins a round, Update
 * spawns enemies on a timer, and GameOver reuses the same button to submit the score and exit.
 * StartGame raises the level, creates the player, sets the HP bar and schedules a random prop
 * every 10 seconds. Enemies spawn through a coroutine that picks a type from the running spawn
 * count and freezes further spawns while a boss is active. Joystick events turn the player toward
 * the pushed direction, and a pool of inactive rainbow images is filled on enable and destroyed on
 * disable. Other scripts reach this object through the static instance set in Awake.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MonsterGameCtrl : MonoBehaviour
{
	public GameObject[] needEff;
    public GameObject bgPrefab;//背景预制体
    public Transform bgLayer;//背景层
    /*****************背景特效层************************************/
    public Transform bgEffLayer;//背景特效层
    /*****************背景特效层************************************/
    public Transform gameLayer;//游戏层

    public Transform bulletLayer;//子弹库

    /// <summary>
    /// Layout grid of 50-unit cells; 15 rows give the 750-unit height that getLocalPosByRowAndCol
    /// assumes.
    /// </summary>
    public int row = 15;
    public int col = 27;

    #region 成绩计算
    private ScoreManager scoreManager;
    private float addEnemyInteval = 3;
    /// <summary>
    /// Starts above the 3-second interval, so the first enemy spawns on the first running frame.
    /// </summary>
    private float addEnemyTimeCounter =5;
    #endregion

    /// <summary>
    /// Set in Awake; assigning again replaces it, so only the latest instance is reachable.
    /// </summary>
    public static MonsterGameCtrl instance;
    /*****************玩家************************************/
    public GameObject playerPre;

    private MonPlayerMove m_playerMove;
    public GameObject propPre;
    public Text socreText;
    public Slider plSlider;
    public Text bloodText;
    public Text shootText;
    public Text fangHuText;//护盾时间
	public GameObject shootHitShootEff;
    /*****************玩家************************************/

    /*****************敌人************************************/
    public List<MEnemyCtrl> enemys = new List<MEnemyCtrl>();
    /***************敌人******************************************/

    private bool GameRunning =false;
    private Vector2 touchPos = Vector2.zero;
    private bool canChangeDir;
    /// <summary>
    /// Size of the "Window" rect, used as the play area for player wrapping and prop placement.
    /// </summary>
    public Vector2 ScreenInfo;

    private MEat_JoyStick js;


    private AudioManager audioManager;

    public Sprite[] enemySprite;
    [HideInInspector]
    public OtherGameManager otherGameManager;
    public Button startAndExitBtn;
    public GameObject startUI;
    /// <summary>
    /// Counts spawns, not kills; its remainders choose each new enemy's type.
    /// </summary>
    private int currentEnemyNum = 0;//当前殺死怪的數目

    public GameObject effPre;
    public GameObject[] enemyPre;


    public Image rainBowImg;

    public CanvasGroup warnPrompt; 
    /*****************彩虹背景************************************/
    #region

    public List<Image> freeImgs = new List<Image>();

    /// <summary>
    /// Raised by UpdateLevel and shown as the level; it is 1 once StartGame has run.
    /// </summary>
    private int bossTimes = 0;//boss出现了几次
    [HideInInspector]
    public bool isInboss = false;
    #endregion
    /*****************彩虹背景************************************/

    public AudioClip[] clips;

    public GameObject[] bulletPre;

    public GameObject[] enemyBulletPre;

    public Text levelTxt;
    public CanvasGroup propmtUI;

    public int needAddEnemyNum = 20;
    public string inToGameType = "1";//来到游戏的模式
    private void Awake()
    {
        instance = this;
        scoreManager = new ScoreManager();

        // A joystick component must exist in the scene, or the subscription on the next line
        // throws.
        js = FindObjectOfType<MEat_JoyStick>();
        js.OnJoyStickTouchMove += OnJoyStickMove;
        ScreenInfo = GameObject.Find("Window").GetComponent<RectTransform>().sizeDelta;

        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
    }

    private void Update()
    {
        if (GameRunning)
        {
            // While a boss is active the timer is frozen as well as the spawning.
            if (!isInboss)
            {
                addEnemyTimeCounter += Time.deltaTime;
                if(addEnemyTimeCounter >= addEnemyInteval)
                {
                    addEnemy();
                    addEnemyTimeCounter = 0f;
                    // The interval shrinks by half a second per level: level 1 gives 4 s, level 3
                    // gives 3 s, and from level 7 on it is clamped to 1 s.
                    addEnemyInteval = 4 - (bossTimes - 1) * 0.5f;
                    if(addEnemyInteval <= 1)
                    {
                        addEnemyInteval = 1;
                    }
                }
               
            }
            
        }
    }

    public void AddScore(string score)
    {
        scoreManager.addScore(score);
        socreText.text = scoreManager.getScore();

    }



    /// <summary>
    /// A swipe turns the player along its dominant axis; for a move from (100,100) to (130,110), dx
    /// 30 ≥ dy 10, so the player turns Right. Resetting touchPos after each turn lets one long
    /// swipe change direction several times.
    /// </summary>
    private void touch()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount >= 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    touchPos = Input.GetTouch(0).position;
                    canChangeDir = true;
                }
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    Vector2 move = Input.GetTouch(0).position;
                    if (Vector2.Distance(touchPos, move) >= 0.05f && canChangeDir)
                    {
                        float dx = Mathf.Abs( move.x - touchPos.x);
                        float dy = Mathf.Abs( move.y - touchPos.y);
                        if (dx >= dy)
                            if (move.x >= touchPos.x)
                                m_playerMove.SetDir(MonDir.Right);
                            else
                                m_playerMove.SetDir(MonDir.Left);

                        else
                             if (move.y >= touchPos.y)
                                m_playerMove.SetDir(MonDir.Up);
                            else
                                m_playerMove.SetDir(MonDir.Down);

                        touchPos = move;
                    }


                }
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    canChangeDir = false;
                }

            }
        }
        else
        {
            // On other platforms the keyboard axes are fed through the same path as the joystick.
            float vert = Input.GetAxis("Vertical");
            float horz = Input.GetAxis("Horizontal");

            Vector2 vec = new Vector2(horz, vert);
            OnJoyStickMove(vec);
        }

    }

    public void playOpenAudio()
    {
         AppGlobal.UM.playAudio(audioManager.b_OPEN, false);
    }
    private void OnJoyStickMove(Vector2 vec)
    {
        // Ignores near-zero input, so releasing the stick keeps the last direction; the state is
        // set to Walk but never back to Idle here.
        if (vec.magnitude <= 0.01f)
        {
            return;
        }
        if (m_playerMove.m_state != MMoveState.Dead)
        {
            m_playerMove.SetDir(getStateByVec(vec));
            m_playerMove.m_state = MMoveState.Walk;
        }
    }

    private void OnJoyStickEnd()
    {
    }

    private void OnEnable()
    {
        StartCoroutine(loadImg());
    }

    IEnumerator loadImg()
    {
        // Creates 11 inactive copies, since the bound is inclusive of 10.
        for (int i = 0; i <= 10; i++)
        {
            GameObject eff = GameObject.Instantiate(rainBowImg.gameObject);
            eff.transform.SetParent(bgEffLayer, false);
            Image img = eff.GetComponent<Image>();
            freeImgs.Add(img);
            eff.SetActive(false);
        }
        yield return new WaitForEndOfFrame();

    }


    private void OnDisable()
    {
        // Destroys only the images still in the pool; images handed out by getFreeImg are no
        // longer in the list.
        foreach (Image eff in freeImgs)
        {
            Destroy(eff.gameObject);
        }
        freeImgs.Clear();
    }
    /// <summary>
    /// 获取彩虹特效
    /// </summary>
    /// <returns></returns>
    public Image getFreeImg()
    {
        // Takes from the front of the pool; when it is empty a new image is created and returned
        // without being added to the pool.
        if (freeImgs.Count > 0)
        {
            Image img = freeImgs[0];
            img.gameObject.SetActive(true);
            freeImgs.RemoveAt(0);
            return img;
        }
        else
        {
            GameObject eff = GameObject.Instantiate(rainBowImg.gameObject);
            eff.transform.SetParent(bgEffLayer, false);

            eff.SetActive(true);
            Image img = eff.GetComponent<Image>();

            return img;
        }
    }

    private void initMap()
    {
        for (int r = 0; r < row; r++)
        {
            for (int c = 0; c < col; c++)
            {
                // Uses every fourth row and column, so with 15×27 it places 4 × 7 = 28 background
                // tiles.
                if (r % 4 == 0 && c % 4 == 0)
                    initMapAtRowAndCol(r, c);
            }
        }
    }

    /// <summary>
    /// 根据行和列初始化
    /// </summary>
    /// <param name="r"></param>
    /// <param name="c"></param>
    private void initMapAtRowAndCol(int r, int c)
    {
        GameObject prefab = Instantiate(bgPrefab);
        prefab.transform.SetParent(bgLayer, false);
        prefab.transform.localPosition = getLocalPosByRowAndCol(r, c);
    }

    private Vector3 getLocalPosByRowAndCol(int row, int col)
    {
        // Returns cell centres: row 0, col 0 gives (25, 725) and row 14, col 26 gives (1325, 25),
        // with y growing upward.
        int x = 50 * col + 25;
        int y = 750 - (1 + row) * 50 + 25;

        return new Vector3(x, y, 0);


    }

    private void Start()
    {
        startAndExitBtn.onClick.AddListener(() =>
        {
                StartGame();
            playOpenAudio();

        });
    }
    public void StartGame()
    {
        //移除首次游戏点击事件
        startAndExitBtn.onClick.RemoveAllListeners();
        //升级
        UpdateLevel();
        startUI.SetActive(false); ;
        GameRunning = true;
        js.joyEnable = true;

        // m_playerMove must be set before spawning starts, because both the joystick handler and
        // startAddEnemy dereference it.
        GameObject player = Instantiate(playerPre);
        player.transform.SetParent(gameLayer,false);
        m_playerMove = player.GetComponent<MonPlayerMove>();
        //初始生命值

        plSlider.maxValue = m_playerMove.GetComponent<MPlayerInfo>().getRealHp();
        updateSliderAndText();
        // Invoked by name: first after 1 s, then every 10 s.
        InvokeRepeating("addProp", 1f, 10f);

    }

    public void updateSliderAndText()
    {
        plSlider.value = m_playerMove.GetComponent<MPlayerInfo>().getRealHp();
        bloodText.text = m_playerMove.GetComponent<MPlayerInfo>().getRealHp() + "/" + plSlider.maxValue;
        m_playerMove.GetComponent<MPlayerInfo>().updateHp();
    }

    private void addProp()
    {
        GameObject prop = GameObject.Instantiate(propPre);
        prop.transform.SetParent(bgEffLayer, false);
        int chance = UnityEngine.Random.Range(1, 101);

        prop.GetComponent<MProp>().SetType(GetTypeByInt(chance));
        // Integer Random.Range excludes the upper bound, so rows 4–11 and columns 3–21 are
        // possible.
        int row = UnityEngine.Random.Range(4, this.row-3);
        int col = UnityEngine.Random.Range(3, this.col-5);
        prop.transform.localPosition = getLocalPosByRowAndCol(row, col);
        prop.transform.localScale = new Vector3(0, 0, 0);
        // Grows from zero to full size over 1 s, then pulses between 1 and 1.1 endlessly.
        prop.transform.DOScale(new Vector3(1, 1, 1), 1).OnComplete(() =>
        {
            prop.transform.DOScale(new Vector3(1.1f, 1.1f, 1), 1).SetLoops(-1, LoopType.Yoyo);
        });

        // A prop that lands within 100 units of the player is moved to the other vertical half,
        // 100–299 units from the centre line.
        if(Vector3.Distance(prop.transform.localPosition,m_playerMove.GetComponent<MPlayerInfo>().transform.localPosition) <= 100)
        {
            if(m_playerMove.GetComponent<MPlayerInfo>().transform.localPosition.y >= ScreenInfo.y / 2)
            {
                prop.transform.localPosition = new Vector3(prop.transform.localPosition.x, ScreenInfo.y / 2 - UnityEngine.Random.Range(100,300), prop.transform.localPosition.z);
            }
            else
            {
                prop.transform.localPosition = new Vector3(prop.transform.localPosition.x, ScreenInfo.y / 2 + UnityEngine.Random.Range(100, 300), prop.transform.localPosition.z);
            }
        }

    }
    /// <summary>
    /// 怪物死亡后，随机掉落道具
    /// </summary>
    /// <param name="worldPos"></param>
    public void addPropAtPos(Vector3 worldPos)
    {
        GameObject prop = GameObject.Instantiate(propPre);
        prop.transform.SetParent(bgEffLayer, false);
        int chance = UnityEngine.Random.Range(1, 101);
        prop.GetComponent<MProp>().SetType(GetTypeByInt(chance));
        // Placed by world position rather than grid cell, so the prop appears where the caller
        // points.
        prop.transform.position = worldPos;
        prop.transform.localScale = new Vector3(0, 0, 0);
        prop.transform.DOScale(new Vector3(1, 1, 1), 1).OnComplete(() =>
        {
            prop.transform.DOScale(new Vector3(1.1f, 1.1f, 1), 1).SetLoops(-1, LoopType.Yoyo);
        });
    }

  
    private MPropType GetTypeByInt(int chance)
    {
        MPropType type = MPropType.Normal;

        // Bands over 1–100: Normal 44%, Moon, Shot, Penetrate and CircleBullet 11% each, and
        // SunShield 12% (89–100).
        if (chance <= 44)
            type = MPropType.Normal;
        else if (chance <= 55)
            type = MPropType.Moon;
        else if (chance <= 66)
            type = MPropType.Shot;
        else if (chance <= 77)
            type = MPropType.Penetrate;
        else if (chance <= 88)
            type = MPropType.CircleBullet;
        else if (chance <= 100)
            type = MPropType.SunShield;

        return type;
    }
    private MonDir getStateByVec(Vector2 v)
    {
        MonDir temp = MonDir.Right;
        // Up and Down use <=, so exact diagonals go to them: (1,1) is 45° from Right, fails < 45,
        // and becomes Up; (-1,-1) becomes Down.
        if (Vector2.Angle(v, new Vector2(1, 0)) < 45)
            temp = MonDir.Right;
        else if (Vector2.Angle(v, new Vector2(0, 1)) <= 45)
            temp = MonDir.Up;
        else if (Vector2.Angle(v, new Vector2(-1, 0)) < 45)
            temp = MonDir.Left;
        else if (Vector2.Angle(v, new Vector2(0, -1)) <= 45)
            temp = MonDir.Down;

        return temp;
    }


    private void addEnemy()
    {
        // Started by name with no delay, so StopCoroutine("startAddEnemy") can stop it.
        StartCoroutine("startAddEnemy", 0);
    }

    IEnumerator startAddEnemy(float waitTime)
    {
        if (!isInboss)
        {
            currentEnemyNum++;
            MMonster type = MMonster.MonNormal;
            GameObject prefb = enemyPre[0];
            // Checks run in order, so the first match wins: 30 gives a boss, 45 a follower (%9
            // before %5), 35 a shooter (%5 before %7), and 42 a curve enemy; counts matching none
            // use enemyPre[0].
            if (currentEnemyNum % 30 == 0) //boss出现
            {
                //预警
                AppGlobal.UM.playAudio(instance.clips[10], false);
                var seq = DOTween.Sequence();
                Tweener t1 = warnPrompt.DOFade(1, 0.5f);
                seq.Append(t1);
                Tweener t2 = warnPrompt.DOFade(0.2f, 0.5f);
                seq.Append(t2);
                // Two half-second fades repeated four times give a 4-second warning, after which
                // the prompt is hidden.
                seq.SetLoops(4);
                seq.OnComplete(() =>
                {
                    warnPrompt.alpha = 0;
                });

                prefb = enemyPre[4];
                type = MMonster.MonBoss;
                // Set before any wait, so Update stops spawning at once.
                isInboss = true;
            }
            else if (currentEnemyNum % 9 == 0)//玩家跟随怪
            {
                prefb = enemyPre[2];
                type = MMonster.MonFollow;
            }
            else if (currentEnemyNum % 5 == 0)//射击怪
            {
                prefb = enemyPre[3];
                type = MMonster.MonShoot;
            }
            else if (currentEnemyNum % 6 == 0)//曲线怪
            {
                prefb = enemyPre[1];
                type = MMonster.MonCurve;
            }
            else if (currentEnemyNum % 7 == 0)// 加速怪
            {

                prefb = enemyPre[5];
                type = MMonster.MonAcc;
            }

            // Even a zero wait defers the rest of the spawn to a later frame.
            yield return new WaitForSeconds(waitTime);

            GameObject enemy = GameObject.Instantiate(prefb);
            enemy.transform.SetParent(gameLayer, false);
            MEnemyCtrl mC = enemy.GetComponent<MEnemyCtrl>();
            enemys.Add(mC);
            mC.playerTrs = m_playerMove.transform;
            mC.SetBossTimes(bossTimes);

            int row1 = UnityEngine.Random.Range(3, this.row - 3);
            // Normal spawns use rows 3–11 and columns 3–23, away from the edges.
            int col1 = UnityEngine.Random.Range(3, this.col - 3);

            if (type == MMonster.MonBoss)
            {
                row1 = 3;
                // The boss always appears at cell (3, 13), which is local position (675, 575).
                col1 = 13;
                // The boss prefab's MEnemyCtrl must be an MEnemyBoss, or this cast throws
                // InvalidCastException.
                MEnemyBoss boss = (MEnemyBoss)mC;
                boss.setPro(true, true);
            }
            else if (type == MMonster.MonShoot)
            {//控制散弹
                MShootEnemy mShoot = (MShootEnemy)mC;
                MBulletType mbType = MBulletType.Normal;

                // The shooter fires normal shots 70% of the time and circle shots 30% of the time.
                int chance = UnityEngine.Random.Range(1, 101);
                if (chance <= 70)
                    mbType = MBulletType.Normal;
                else if (chance <= 100)
                    mbType = MBulletType.Circle;
                mShoot.setMbType(mbType);
            }
            mC.setLocalPosByRowAndCol(row1, col1);
            mC.setRandomDir();

            //隐身
            enemy.SetActive(false);
            //隐身特效出现

            GameObject eff = GameObject.Instantiate(effPre);
            eff.transform.SetParent(enemy.transform, false);
            // The enemy is fully configured but kept inactive for one second, with an effPre
            // instance parented under it, and then activated.
            yield return new WaitForSeconds(1.0f);
            //生成恶魔
            enemy.SetActive(true);
            prefb = null;
        }

    }



    #region 游戏结束

    public void GameOver()
    {
        // Stops spawning and disables the joystick; the start UI returns with the button
        // relabelled to exit.
        GameRunning = false;
        js.joyEnable = false;
        startUI.SetActive(true);
        startAndExitBtn.GetComponentInChildren<Text>().text = "退出遊戲";
        startUI.transform.Find("TipsText").GetComponent<Text>().text = "遊戲結束，你的得分是"+scoreManager.getScore();

        // The button's listeners were removed in StartGame, so this is the only one left.
        startAndExitBtn.onClick.AddListener(() =>
        {
            SubmitScore();
            playOpenAudio();
        });

    }



    #endregion

    #region 加载游戏，和正式开始
	public void SubmitScore()
	{
        // ExitGame is passed as the upload callback, so the game is destroyed after the upload
        // call completes.
        otherGameManager.uploadScorce(scoreManager.getScore(), "bingQi", ExitGame);
     
    }
    public void ExitGame()
    {
        otherGameManager.DestoryGame(this.gameObject);
    }
    public void ShowExitGameUI()
    {
        // Offers an exit with ExitGame as the confirm action, which skips the score upload.
        AppGlobal.UM.dialogisOK.openDialog("本次結果將不會上傳，確定要退出遊戲嗎？", "確定", "取消", ExitGame, null);
    }


    #endregion

    /// <summary>
    /// 升级
    /// </summary>
    public void UpdateLevel()
    {
        // The boss count doubles as the displayed level; from level 2 on, the prompt is shown.
        bossTimes++;
        levelTxt.text = bossTimes.ToString();
        if(bossTimes >= 2)
        {
            StartCoroutine(showUI());
        }
    }

    IEnumerator showUI()
    {
        // Fades in over 0.5 s, holds until 1.5 s have passed, then fades out over 1 s.
        propmtUI.DOFade(1,0.5f);
        yield return new WaitForSeconds(1.5f);
        propmtUI.DOFade(0, 1f);
    }

   
}
