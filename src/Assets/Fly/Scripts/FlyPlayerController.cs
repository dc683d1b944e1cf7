/*
 * Runs one session of a flying game. Begin resets the score and position, sets the state to Run
 * and starts enemy spawning. Update then raises difficulty on a timer, ticks the attack cooldown
 * and shield timer, and moves the player from the keyboard or on-screen buttons. Pickups call
 * GetProtect, Accelerate or AddScore, and hazards start Death, which reaches LoseGame about 1.1
 * seconds later through ToAgain. LoseGame stores the score and reuses the start panel as a result
 * panel whose button uploads and exits; other scripts reach the controller through the static
 * Instance set in Awake.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class FlyPlayerController : MonoBehaviour
{
    public GameObject startPanel;
    private Button BeginBt;
    [HideInInspector]
    public OtherGameManager otherGameManager;
    public GameObject player;
    public EnemyBorn enemyBorn;
    /// <summary>
    /// Multiplier applied in AddScore; ChangeScoreRate raises it and its timer puts it back to 1.
    /// </summary>
    private float scoreRate = 1;
    public float scoreAddRate=3;
    public Transform buttonPanel;
    private GameObject attackGo;
    private Image attackMask;
    public Button attackBt;
    private bool isColdAttack;
    private float attackColdTimes = 4;
    /// <summary>
    /// Counts down from 4 to 0 while cooling; the mask fill is timer divided by 4, so it drains
    /// from full to empty.
    /// </summary>
    private float attackColdTimer = 4;
    public Button protectBt;
    private Image protectMask;
    private bool isUseProtect;
    private GameObject protectGo;
    private Text protectShowTime;
    private float protectKeepTimer;
    /// <summary>
    /// Shield lasts 3 seconds; protectKeepTimer counts up from 0 toward this.
    /// </summary>
    private float protectKeepTimes = 3;
    public float ChangeDifficultyTime = 10;
    public float jumpSpeed;
    private Vector3 beginPs;
    public GameObject tipsText;
    private Text resultText;
    public GameObject downBt;
    private float runTime;
    public GameStates gameStates = GameStates.Stop;
    private Image playerImage;
    private Sprite playerOldImage;
    public ParticleSystem eatPropEffect;
    private Rigidbody2D rig;
    private bool inStopPanel;
    public Text scoreText;
    public Text addScoreText;
    public AudioSource audioSource;
    public AudioClip audioFlying;
    public AudioClip audioAttack;
    public AudioClip audioBeHit;
    public AudioClip audioLose;
    public AudioClip audioGetProtect;
    public AudioClip audioGetScore;
    public AudioClip audioCloud;
    public AudioClip audioProtect;
    public AudioClip audioGetAccelerate;
    public AudioClip audioAgainBt;
    public AudioClip audioYuJing;
    public AudioClip audioHuoZhu;
    public AudioClip audioZiDan;
    /// <summary>
    /// Scores are kept as text of the form "number|"; getInt and getString convert between text and
    /// int.
    /// </summary>
    private string score = "0|";
    public Sprite[] enemySprites;
    /// <summary>
    /// Records which on-screen direction button is held (0 none, 1 up, 2 down), so a second button
    /// is ignored until the first is released.
    /// </summary>
    private int dirKey2 = 0;
    private int dirKey = 0;
    public Image[] dirBt;
    public Image scoreTipsImage;
    public Image protectTipsImage2;
    public Image accelerateTipsImage;
    private bool isAccIng;
    private Text exitBtText;
    public Sprite deathImage;
    /// <summary>
    /// Previous smoothed direction, fed back into the Lerp in Move each frame.
    /// </summary>
    private Vector3 oldTankeDir = Vector3.zero;
    private Vector3 tankeDir = Vector3.zero;
    private ScoreManager scoreManager;
    public static FlyPlayerController Instance;
    /// <summary>
    /// Setting the score also refreshes the on-screen number.
    /// </summary>
    public string Score { get { return score; } set { score = value; scoreText.text = getInt(score).ToString(); } }
    public int getInt(string Grade)
    {
        // Parses the text before the first '|', so "40|" gives 40; int.Parse throws if that part
        // is not a number.
        return int.Parse(Grade.Split('|')[0]);
    }
    public string getString(int temp)
    {
        return temp + "|";
    }
    /// <summary>
    /// Child objects are looked up by name here, so renaming Attack, fanghuzhao, mask, Text, image,
    /// TipsText or BeginButton in the hierarchy breaks these lookups.
    /// </summary>
    void Awake()
    {
        Instance = this;
        attackGo = player.transform.Find("Attack").gameObject;
        protectGo = player.transform.Find("fanghuzhao").gameObject;
        attackMask = attackBt.transform.Find("mask").gameObject.GetComponent<Image>();
        protectMask = protectBt.transform.Find("mask").gameObject.GetComponent<Image>();
        protectShowTime = protectBt.transform.Find("Text").gameObject.GetComponent<Text>();
        playerImage = player.transform.Find("image").GetComponent<Image>();
        resultText = startPanel.transform.Find("TipsText").GetComponent<Text>();
        BeginBt = startPanel.transform.Find("BeginButton").GetComponent<Button>();
        rig = player.GetComponent<Rigidbody2D>();
    }
    void Start()
    {
        InitializeImage();
        beginPs = player.transform.localPosition;
        // Hit box is 80% of the image size, so glancing contacts near the edges do not register.
        player.GetComponent<BoxCollider2D>().size = new Vector3(playerImage.rectTransform.sizeDelta.x * 0.8f, playerImage.rectTransform.sizeDelta.y * 0.8f, 10f);
        // Infinite yoyo tween that bobs the image 6 units, independent of gameplay state.
        player.transform.Find("image").DOLocalMoveY(-6, 0.7f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        BeginBt.onClick.AddListener(Begin);
        AppGlobal.UM.loding.closeLoding();
    }
    void Update()
    {
        // Once the result panel is up, nothing updates until Begin runs again.
        if (inStopPanel) { return; }
        if (gameStates == GameStates.Run)
        {
            runTime += Time.deltaTime;
            // Every ChangeDifficultyTime seconds enemies speed up and jumpSpeed rises by 0.1,
            // capped at 5; from 4.8 it takes two steps to reach the cap.
            if (runTime >= ChangeDifficultyTime)
            {
                enemyBorn.ChangeSpeed();
                enemyBorn.AgainIEC();
                runTime = 0;
                jumpSpeed += 0.1f;
                if (jumpSpeed >= 5) { jumpSpeed = 5; }
            }
        }
        else { return; }       
        if (Input.GetKeyDown(KeyCode.K) && attackBt.gameObject.activeSelf)
        {
            Attack();
        }
        if (Input.GetKeyDown(KeyCode.J) && protectBt.gameObject.activeSelf)
        {
            UseProtect();
        }
        if (isColdAttack)
        {
            attackColdTimer -= Time.deltaTime;
            attackMask.fillAmount = attackColdTimer / attackColdTimes;
            if (attackColdTimer <= 0)
            {
                isColdAttack = false;
                attackBt.enabled = true;
                attackColdTimer = attackColdTimes;
            }
        }
        if (isUseProtect)
        {
            protectKeepTimer += Time.deltaTime;
            protectMask.fillAmount = protectKeepTimer / protectKeepTimes;
            // Shows a whole-second countdown: at 0.2 seconds 3 - 0.2 + 1 = 3.8 shows 3, at 2.5
            // seconds it shows 1.
            protectShowTime.text = ((int)(protectKeepTimes - protectKeepTimer + 1)).ToString();
            if (protectKeepTimer >= protectKeepTimes)
            {
                protectGo.SetActive(false);
                isUseProtect = false;
                protectShowTime.text = " ";
                // Hiding the button also stops the J key, which checks that the button is active.
                protectBt.gameObject.SetActive(false);
            }
        }
        moveControl();
    }
    void moveControl()
    {
        // Keyboard control only on Windows builds and the Windows editor; other platforms read the
        // state set by SetDir and UpKey.
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (Input.GetKey(KeyCode.W))
            {
                Move(Vector2.up);
            }
            else if (Input.GetKey(KeyCode.S))
            {
                Move(Vector2.down);
            }
            else { Move(Vector2.zero); }
        }
        else
        {
            if (dirKey == 0)
            {
                Move(Vector2.zero);
            }
            if (dirKey == 1)
            {
              
                Move(Vector2.up);
            }
            if (dirKey == 2)
            {
              
                Move(Vector2.down);
            }

        }
    }
    void Move(Vector2 vec)
    {
        // Moves 30% of the way toward the target each frame, so from rest holding up gives 0.3,
        // 0.51, 0.657 and so on, and release eases back toward zero the same way.
        tankeDir = Vector3.Lerp(oldTankeDir, vec, 0.3f);
        oldTankeDir = tankeDir;
        player.transform.Translate(tankeDir * jumpSpeed * Time.deltaTime);
        // At the top edge the player is put back just below it, with x also reset to -422.
        if (player.transform.localPosition.y >= 315)
        {
            player.transform.localPosition = new Vector3(-422, 314);
        }
    }
    /// <summary>
    /// Called by the on-screen buttons with 1 or 2, which index dirBt[0] or dirBt[1].
    /// </summary>
    public void SetDir(int dirNum)
    {
        if (gameStates != GameStates.Run) { return; }
        if (dirKey2 == 0)
        {
            dirKey = dirNum;
            dirKey2 = dirNum;
            dirBt[dirNum - 1].transform.DOScale(Vector3.one * 1.2f, 0.1f);
            dirBt[dirNum - 1].DOFade(1f, 0.1f);
        }
    }
    public void UpKey(int UpNum)
    {
        if (gameStates != GameStates.Run) { return; }
        // Only releasing the button that is currently held clears the direction.
        if (dirKey2 == UpNum)
        {
            dirKey2 = 0;
            dirKey = 0;
            dirBt[UpNum - 1].transform.DOScale(Vector3.one * 1, 0.1f);
            dirBt[UpNum - 1].DOFade(0.6f, 0.1f);
        }
    }
    void ImageSizeReturn()
    {
        playerImage.rectTransform.DOScaleY(1, 0.3f);
    }
    /// <summary>
    /// Blocked during cooldown and during acceleration; shows the attack object for 0.27 seconds
    /// and starts the cooldown that Update counts down.
    /// </summary>
    public void Attack()
    {
        if (gameStates == GameStates.Run)
        {
            if (!isColdAttack && !isAccIng)
            {
                attackGo.SetActive(true);
                StartCoroutine(HideAttack(0.27f));
                playAudio(audioAttack);
                attackBt.enabled = false;
                isColdAttack = true;
            }
        }
    }
    IEnumerator HideAttack(float keepTime)
    {
        yield return new WaitForSeconds(keepTime);
        // Skipped while accelerating, so the attack object shown by Accelerate stays on until a
        // HideAttack call runs after isAccIng has been cleared.
        if (!isAccIng)
        {
            attackGo.SetActive(false);
        }
    }
    /// <summary>
    /// Each pickup adds a UseProtect listener and each use removes one.
    /// </summary>
    public void GetProtect()
    {
        protectBt.gameObject.SetActive(true);
        protectBt.onClick.AddListener(UseProtect);
        protectMask.fillAmount = 0;
        // The effect is switched off and on around the colour change.
        eatPropEffect.gameObject.SetActive(false);
        var eatPctImgColor = eatPropEffect.main;
        eatPctImgColor.startColor = new Color(1, 0.392f, 0, 0.706f);
        eatPropEffect.gameObject.SetActive(true);
        playAudio(audioGetProtect);
    }
    public void UseProtect()
    {
        // Only Stop is rejected, so a shield can still be used during the Pause of Death.
        if (gameStates == GameStates.Stop)
        {
            return;
        }
        protectGo.SetActive(true);
        isUseProtect = true;
        protectKeepTimer = 0;
        protectBt.onClick.RemoveListener(UseProtect);
        playAudio(audioProtect);
    }
    /// <summary>
    /// Replaces the Begin listener with upLoadScore, so the same button now uploads and exits
    /// instead of starting a run.
    /// </summary>
    public void ShowStopPanel()
    {
        BeginBt.onClick.RemoveAllListeners();
        BeginBt.onClick.AddListener(upLoadScore);
        resultText.text = "很遺憾,遊戲結束,你的得分是\n" + getInt(Score) + "分";
        exitBtText = BeginBt.transform.Find("Text").GetComponent<Text>();
        exitBtText.text = "離開遊戲";
        startPanel.SetActive(true);
        inStopPanel = true;
        player.transform.eulerAngles = new Vector3(0, 0, 0);
    }
    /// <summary>
    /// Pause takes effect immediately, so Update and every hazard ignore the player from here on;
    /// the player is knocked back with velocity (-11, 2).
    /// </summary>
    public IEnumerator Death()
    {
        gameStates = GameStates.Pause;
        RefreshProtect();
        RefreshAttack();
        ShowHitEffect();
        rig.velocity = Vector2.up * 2;
        rig.velocity += Vector2.left * 11;
        playAudio(audioBeHit);
        player.transform.Find("lengJing").gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        playerImage.overrideSprite = deathImage;
        yield return new WaitForSeconds(0.5f);
        // ToAgain adds 0.1 seconds, so LoseGame runs about 1.1 seconds after the hit.
        StartCoroutine(ToAgain());
    }
    public IEnumerator ToAgain()
    {
        yield return new WaitForSeconds(0.1f);
        gameStates=GameStates.Stop;
        LoseGame();
        playAudio(audioLose);
    }
    public void Begin()
    {
        // A new ScoreManager per run; LoseGame and upLoadScore depend on it, so Begin must run
        // first.
        scoreManager = new ScoreManager();
        player.transform.localPosition = beginPs;
        inStopPanel = false;
        transform.Find("maps/StoneEffect").GetComponent<ParticleSystem>().Play();
        CleanScroe();
        gameStates = GameStates.Run;
        runTime = 0;
        enemyBorn.RunBegin();
        startPanel.SetActive(false);
        playAudio(audioAgainBt);  

    }
    public void LoseGame()
    {
        scoreManager.addScore(Score);
        transform.Find("maps/StoneEffect").GetComponent<ParticleSystem>().Stop();
        ShowStopPanel();
    }
    /// <summary>
    /// ExitGame is passed along and runs when the upload finishes.
    /// </summary>
    void upLoadScore()
    {
        otherGameManager.uploadScorce(scoreManager.getScore(), "congLin", ExitGame);
    }

    public void ExitGame()
    {
        if (AppGlobal.UM.maoxianLevel == 11)
            AppGlobal.UM.newPlayerGuide.OverLuoSenDeGround();
        otherGameManager.DestoryGame(gameObject);
    }
    public void playAudio(AudioClip ap, bool isStop = false)
    {
        AppGlobal.UM.playAudio(ap, isStop);
    }
    void RefreshAttack()
    {
        isColdAttack = false;
        attackMask.fillAmount = 0;
        attackBt.enabled = true;
        attackColdTimer = attackColdTimes;
    }
    void RefreshProtect()
    {
        isUseProtect = false;
        protectGo.SetActive(false);
        protectKeepTimer = 0;
        protectShowTime.text = " ";
        protectBt.gameObject.SetActive(false);
    }
    public void ShowHitEffect()
    {
        GameObject hitGo = player.transform.Find("Hit").gameObject;
        hitGo.SetActive(true);
        StartCoroutine(CloseHitEffect(hitGo));

    }
    IEnumerator CloseHitEffect(GameObject go)
    {
        yield return new WaitForSeconds(0.8f);
        go.SetActive(false);
    }
    /// <summary>
    /// Example: "50|" at rate 3 adds 150 and shows "+150"; values below 50, such as the score
    /// line's 40, are added without the popup, sound or effect.
    /// </summary>
    public void AddScore(string value = "40|")
    {

        Score = getString(getInt(Score) + (int)(getInt(value) * scoreRate));
        if (getInt(value) < 50) { return; }
        addScoreText.text = "+" + getInt(value) * scoreRate;
        playAudio(audioGetScore);
        addScoreText.DOColor(new Color(1, 0.98f, 0.3f, 0.8f), 0.2f);
        // Fades the popup out 0.8 seconds after it appears.
        Invoke("ScoreReturnColor", 0.8f);
        eatPropEffect.gameObject.SetActive(false);
        var eatPctImgColor = eatPropEffect.main;
        eatPctImgColor.startColor = new Color(0.902f, 0.863f, 0.667f, 0.706f);
        eatPropEffect.gameObject.SetActive(true);
    }
    void ScoreReturnColor()
    {
        addScoreText.DOColor(new Color(1, 0.98f, 0.3f, 0), 0.5f);
    }
    /// <summary>
    /// Each call starts its own timer that resets the rate to 1 and clears isAccIng.
    /// </summary>
    public void ChangeScoreRate(float rate, float keepTime)
    {
        scoreRate = rate;
        StartCoroutine(CleanScoreRate(keepTime));
    }
    IEnumerator CleanScoreRate(float keepTime)
    {
        yield return new WaitForSeconds(keepTime);
        isAccIng = false;
        scoreRate = 1;
    }
    public void CleanScroe()
    {
        Score = "0|";
    }
    /// <summary>
    /// Multiplies score by scoreAddRate for enemyBorn.accelerateKeepTime, keeps the attack object
    /// shown, and blocks Attack while isAccIng is set.
    /// </summary>
    public void Accelerate()
    {
        enemyBorn.EatAccelerate();
        ChangeScoreRate(scoreAddRate, enemyBorn.accelerateKeepTime);
        eatPropEffect.gameObject.SetActive(false);
        attackGo.SetActive(true);
        StartCoroutine(HideAttack(5f));
        isAccIng = true;
        var eatPctImgColor = eatPropEffect.main;
        eatPctImgColor.startColor = new Color(0.294f, 0.784f, 0.588f, 0.706f);
        eatPropEffect.gameObject.SetActive(true);
        playAudio(audioGetAccelerate);
        playAudio(audioCloud);
    }

    /// <summary>
    /// Asks for confirmation, then exits without uploading the score.
    /// </summary>
    public void ExitFlyClick()
    {
        AppGlobal.UM.dialogisOK.openDialog("本次結果將不會上傳，確定要退出遊戲嗎？", "確定", "取消", ExitGame);
    }

    /// <summary>
    /// Pickup tip icons are loaded by id.
    /// </summary>
    void InitializeImage()
    {
        scoreTipsImage.overrideSprite = JhUtils.getWuPiIcon("1", false);
        protectTipsImage2.overrideSprite = JhUtils.getWuPiIcon("5", false);
        accelerateTipsImage.overrideSprite = JhUtils.getWuPiIcon("7", false);
    }
}
