/*
 * Runs one round of an eat-to-grow game as a scene-wide singleton. The start button calls Begin,
 * which sets the state to Run, starts both spawners and enables the joystick. Grade, score,
 * level-up threshold and total are stored as strings of the form "N|", and each setter parses the
 * number before the bar and writes it to a Text found in Start. Setting Score checks for a
 * level-up, which pauses play for two seconds, raises the threshold by 500 and advances both
 * spawners. StopGame banks the total, reopens the panel with its button rewired to upload and
 * exit, then resets every value.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;
using System;

public class Eat_Mananger : MonoBehaviour {
    /// <summary>
    /// Set in Awake and read every frame by props, so the manager that woke last is the one they
    /// all see.
    /// </summary>
    public static Eat_Mananger Instance = null;

    private string playerGrade = "1|";
    /// <summary>
    /// Numeric copy of the grade, overwritten by the PlayerGrade setter; PropsUpGrade lifts it by 3
    /// for a few seconds.
    /// </summary>
    public int PKGrade = 1;

    public GameObject Player;
    public GameObject StartPanel;
    private Button btn;


    public GameObject evolutionEffect;

    public GameObject numValuePanel;
    private Text scoreText;
    private Text upGradeScoreText;
    private Text gradeTempText;
    private Text sumScoreText;
    public Image jiChuXiBaoTipsImage;
    public Image jiaSuXiBaoTipsImage;
    public Image xueMaiXiBaoTipsImage;

    public bool isPropsUpGrade = false;

    public Eat_Born bornLeft;
    public Eat_Born bornRight;

    public Eat_JoyStick joyStick;

    public Sprite[] modelList;

    public int[] enemyNumberList;

    ScoreManager scoreManager;
    [HideInInspector]
    public OtherGameManager otherGameManager;

    //音频相关
    public AudioSource audioSource;
    public AudioSource BgSource;
    public AudioClip audioEating;
    public AudioClip audioPaoXiao;
    public AudioClip audioGradeUp;
    public AudioClip audioLose;

    //游戏状態
    public GameStates gameStates = GameStates.Stop;

    /// <summary>
    /// 玩家等级
    /// </summary>
    
    public string PlayerGrade
    {
        // Assigning here also resets PKGrade, so a level-up during a prop boost drops the boost's
        // extra 3 at once.
        set
        {
            playerGrade = value;
            PKGrade = getInt(playerGrade);
            gradeTempText.text = getInt(playerGrade).ToString();
        }
        get
        {
            return playerGrade;
        }
    }

    /// <summary>
    /// Parses the text before the first bar, so "1000|" gives 1000. A string with no bar is parsed
    /// whole, and a non-numeric prefix makes int.Parse throw.
    /// </summary>
    public int getInt(string Grade)
    {
        string[] strArray = Grade.Split('|');
        int result = int.Parse(strArray[0]);
        return result;
    }

    /// <summary>
    /// Inverse of getInt: 7 becomes "7|".
    /// </summary>
    public string getString(int temp)
    {
        return temp + "|";
    }

    /// <summary>
    /// 分数
    /// </summary>
    private string score = "0|";
    public string Score
    {
        set
        {
            score = value;
            // A level-up inside the check sets Score to "0|", re-entering this setter, so the
            // field is already "0|" when the next line updates the label.
            CheckPlayerGrade();
            scoreText.text = getInt(score).ToString();
        }
        get
        {
            return score;
        }
    }

    /// <summary>
    /// 升级需求分数
    /// </summary>
    private string upGradeScore = "1000|";
    public string UpGradeScore
    {
        set
        {
            upGradeScore = value;
            upGradeScoreText.text = getInt(upGradeScore).ToString();
        }
        get
        {
            return upGradeScore;
        }
    }

    /// <summary>
    /// 总分数
    /// </summary>
    private string sumScore = "0|";
    public string SumScore
    {
        set
        {
            sumScore = value;
            sumScoreText.text = getInt(sumScore).ToString();
        }
        get
        {
            return sumScore;
        }
    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Every property setter writes to one of these Texts, so none may be assigned before Start
        // has run.
        scoreText = numValuePanel.transform.Find("ScoreTemp").GetComponent<Text>();
        upGradeScoreText = numValuePanel.transform.Find("NextScoreTemp").GetComponent<Text>();
        gradeTempText = numValuePanel.transform.Find("GradeTemp").GetComponent<Text>();
        sumScoreText = numValuePanel.transform.Find("SumScoreTemp").GetComponent<Text>();
        btn = StartPanel.transform.Find("BeginBt").GetComponent<Button>();
        jiChuXiBaoTipsImage.overrideSprite = JhUtils.getWuPiIcon("1");
        jiaSuXiBaoTipsImage.overrideSprite = JhUtils.getWuPiIcon("4");
        xueMaiXiBaoTipsImage.overrideSprite = JhUtils.getWuPiIcon("7");
        btn.onClick.AddListener(() =>
        {
            Begin();
            AppGlobal.UM.setActiveForAnim(StartPanel, false);
        });
       
        AppGlobal.UM.loding.closeLoding();
    }

    public void Begin()
    {
        scoreManager = new ScoreManager();
        gameStates = GameStates.Run;
        bornLeft.BeginBorn();
        bornRight.BeginBorn();
        joyStick.joyEnable = true;
        // Clearing the listeners here lets ShowStartPanel later bind the same button to uploading
        // instead of starting.
        btn.onClick.RemoveAllListeners();
        StartPanel.SetActive(false);
    }

    void CheckPlayerGrade()
    {
        // Example: the threshold is 1000 and the score is 950, and eating 100 gives 1050. That
        // makes grade 2, score 0 and a threshold of 1500, and the extra 50 is not carried over.
        if (getInt(Score) >= getInt(UpGradeScore))
        {
            PlayerGrade = getString(getInt(PlayerGrade) + 1);
            Score = "0|";
            UpGradeScore = getString(getInt(UpGradeScore) + 500);
            ShowEvolutionEffect();
            UpGradePause(2f);
            UpdateEnemyBorn();
            playAudio(audioGradeUp, false);
        }
    }

    void CleanPlayerGrade()
    {
        PlayerGrade = "1|";
        Score = "0|";
        UpGradeScore = "1000|";
        SumScore = "0|";
    }

    public void StopGame()
    {
        gameStates = GameStates.Stop;
        // Runs before CleanPlayerGrade, and ShowStartPanel reads PlayerGrade and SumScore for its
        // tip text, so both must happen before the reset.
        scoreManager.addScore(SumScore);
        ShowStartPanel();//结束后刷新界面
        CleanPlayerGrade();
        StopEnemyBorn();
        Player.GetComponent<EatPlayer>().ReturnZero();
        joyStick.joyEnable = false;
    }

    void upLoadScore()
    {
        string gamename = "shiZhe";
        // GameExit is passed as the callback that the upload uses to close the game.
        otherGameManager.uploadScorce(scoreManager.getScore(), gamename, new OtherGameManager.needCloseFun(GameExit));
    }
    void ShowStartPanel()
    {
        playAudio(audioLose, false);
        Text TipsText = StartPanel.transform.Find("TipsText").GetComponent<Text>();
        Text btnText = StartPanel.transform.Find("BeginBt").GetComponentInChildren<Text>();

        TipsText.text = "你堅持到了第" + getInt(PlayerGrade) + "層食物鏈!\n總分為" + getInt(SumScore);
        btnText.text = "退出";

        StartPanel.SetActive(true);
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(upLoadScore);
    }

    void GameExit()
    {
        otherGameManager.DestoryGame(gameObject);
    }

    //每升一级出生怪物改变类型
    void UpdateEnemyBorn()
    {
        bornLeft.NextBornGrade();
        bornRight.NextBornGrade();
    }

    void StopEnemyBorn()
    {
        bornLeft.StopBorn();
        bornRight.StopBorn();
    }

    public void AddScore(string score)
    {
        Score = getString(getInt(Score) + getInt(score));
        // The total gains only half of each gain, with integer division: 500 adds 250 and 101 adds
        // 50.
        SumScore = getString(getInt(SumScore) + getInt(score)/2);
        playAudio(audioEating, false);
    }

    #region 升级效果
    public void ShowEvolutionEffect()
    {
        evolutionEffect.SetActive(true);
        Invoke("StopEvolutionEffect", 2.3f);
    }

    void StopEvolutionEffect()
    {
        evolutionEffect.SetActive(false);
    }

    void UpGradePause(float PauseTime)
    {
        // Props move only while the state is Run, so they freeze until RunGame restores it.
        gameStates = GameStates.Pause;
        Invoke("RunGame", PauseTime);
    }

    void RunGame()
    {
        gameStates = GameStates.Run;
    }
    #endregion

    #region 道具升级
    public void PropsUpGrade()
    {
        PKGrade += 3;
        isPropsUpGrade = true;
        Player.GetComponent<EatPlayer>().PropsAddSize();
        playAudio(audioPaoXiao, false);
        // After 3.5 seconds, RestoreGrade sets PKGrade back from PlayerGrade and clears
        // isPropsUpGrade.
        Invoke("RestoreGrade", 3.5f);
    }

    void RestoreGrade()
    {
        PKGrade = getInt(PlayerGrade);//还原玩家等级
        isPropsUpGrade = false;
    }
    #endregion

    /// <summary>
    /// 游戏声音
    /// </summary>
    /// <param name="ap">声音片段</param>
    public void playAudio(AudioClip ap, bool isStop = false)
    {
        AppGlobal.UM.playAudio(ap, false);
    }

    public void ExitEatClick()
    {
        // Confirming the dialog calls GameExit directly and skips upLoadScore.
        AppGlobal.UM.dialogisOK.openDialog("本次結果將不會上傳，確定要退出遊戲嗎？", "確定", "取消", GameExit, null);
    }
}
