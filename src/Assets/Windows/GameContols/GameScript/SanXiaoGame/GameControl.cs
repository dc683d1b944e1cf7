/*
 * Runs a timed six-by-six match-three board on a Unity UI canvas: the player taps or drags to swap
 * neighbouring pieces, runs of three or more of one colour are cleared, the pieces above fall down
 * and new random pieces drop in at the top. The board lives in diamonds as a row-major list (index
 * = row * Col + col, with row 0 at the bottom), and every method that moves a piece must keep its
 * rowIndex and colIndex equal to its list slot. Input flows Update → getWorldPosFromScreenPoint →
 * select → startExchangeAndCheck2 → checkHonAndVerticalCanClear → clearList → adjustMatrix2. The
 * last adjustMatrix2 of a pass runs the check again, so runs cascade until nothing clears, and
 * then haveStep decides whether the board must be rebuilt. canSelect and canTouch block input
 * while animations run, and a once-a-second CountTime invoke ends the game.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameControl : MonoBehaviour
{
    public Text scoreText;
    /// <summary>
    /// Replaced by a new ScoreManager in every clearPanel, so the score starts over with each game;
    /// points are handed to it as strings of a number followed by '|'.
    /// </summary>
    private ScoreManager scoreManager;
    [HideInInspector]
    public OtherGameManager otherGameManager;

    public Text leftTimeShow;
    /// <summary>
    /// Points for each cleared piece, kept as a number followed by '|' and read back with
    /// Split('|')[0]; adjustMatrix2 multiplies it by the combo count.
    /// </summary>
    private string scoreOfEveryBall = "15|";
    /// <summary>
    /// Seconds left, in the same 'number|' form: CountTime takes one off, checkHaveStep adds 3, and
    /// select refuses input once it reaches 0.
    /// </summary>
    private string leftTime = "90|";
    public DiamondItem itemPre;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it points at the board that woke most recently.
    /// </summary>
    public static GameControl instance;

	/// <summary>
	/// Board size and cell spacing in local UI units; the fixed six-entry shuffle array in
	/// doStartAction requires Col to be 6.
	/// </summary>
	public static int Row = 6;
	public static int Col = 6;
	public static int gap = 110;
	/// <summary>
	/// Seconds waited after a swap or a refill so the move tweens can finish before the board is
	/// checked again.
	/// </summary>
	public static float ttt_time = 0.2f;

    /// <summary>
    /// 第一个是场上矩阵，第二个是为了稍后交换时找到行列的位置
    /// </summary>
    public List<DiamondItem> diamonds = new List<DiamondItem>();
    /// <summary>
    /// For each column, how many new pieces have been spawned in the current clearing pass;
    /// adjustMatrix2 uses it to stack them above the board so they fall in order.
    /// </summary>
    private List<int> colClearNums = new List<int>();

    /// <summary>
    /// Scratch board of plain DiamondItem2 values, one per cell, created in Awake; haveStep copies
    /// the colours into it and tries swaps there without touching the real pieces.
    /// </summary>
    private List<DiamondItem2> copyDiamonds = new List<DiamondItem2>();
    /// <summary>
    /// Piece highlighted by the first tap; a later tap or drag onto a neighbour swaps with it.
    /// </summary>
    private DiamondItem selectedDiamond;

    /// <summary>
    /// False while a swap, a clear or a refill is running; select ignores all input until it is set
    /// back.
    /// </summary>
    private bool canSelect;

    private bool isShowExitUI=false;

    /// <summary>
    /// Row (x) and column (y) of the two cells in the player's last swap, or (-1,-1) during a
    /// cascade; the run check uses them to choose which piece becomes special.
    /// </summary>
    private Vector2 moveToPos = new Vector2(-1, -1);
    private Vector2 moveFromPos = new Vector2(-1, -1);

    /// <summary>
    /// Cascade counter in 'number|' form: reset to 1 on a player swap, raised by one for each
    /// automatic cascade, and multiplied into every piece's score.
    /// </summary>
    private string combo = "1|";
    /// <summary>
    /// Minimum run length that clears; runs longer than this leave one special piece behind.
    /// </summary>
    public int clearNum = 3;

    /// <summary>
    /// Size of the Window RectTransform, used by initGame to scatter the dealt pieces across the
    /// width and start them above the top edge.
    /// </summary>
    private Vector2 screenInfo;

    private AudioManager audioManager;

    /// <summary>
    /// Local centre of cell (0,0). With Row = Col = 6 and gap = 110, the integer gap / 2 is 55, so
    /// x = -330 + 55 = -275 and y = -330 + 55 - 20 = -295. Cell (r, c) sits at (initPos.x + c *
    /// gap, initPos.y + r * gap), so rows grow upward.
    /// </summary>
    public static Vector3 initPos
    {
        get
        {
            return new Vector3(-Col * gap * 1f / 2f + gap / 2, -Row * gap * 1f / 2f + gap / 2 - 20f, 0f);
        }
    }
    public Button startAndExitBtn;
    public GameObject startUI;
    /// <summary>
    /// Indexed by number throughout: 0 game over, 1 to 5 combo sounds, 6 piece cleared, 7 board
    /// ready, 8 deal, 9 reshuffle, so at least ten clips are needed.
    /// </summary>
    public AudioClip[] effClips;
    public Transform mapLayer;
    /// <summary>
    /// Prefab used both for the background tile under each slot and for the floating combo banner,
    /// which reads an Image component from it.
    /// </summary>
    public GameObject comboEff;

    public Transform UILayer;
    public Text scorePre;

    /// <summary>
    /// Index 0 is the effect for an ordinary clear and index 1 the effect for a piece removed by a
    /// special row or column sweep.
    /// </summary>
    public GameObject[] skillPre;

    /// <summary>
    /// Must run before any board check. It fills copyDiamonds with Row * Col entries, which
    /// haveStep indexes directly, and it registers the 'firents' child of Window as an overlay that
    /// blocks touches through canClick.
    /// </summary>
    void Awake()
    {
        instance = this;
        for (int i = 0; i < Row; i++)
        {
            for (int j = 0; j < Col; j++)
            {
                DiamondItem2 d2 = new DiamondItem2();
                copyDiamonds.Add(d2);
            }
        }
        screenInfo = GameObject.Find("Window").GetComponent<RectTransform>().sizeDelta;
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
        GameObject Window = GameObject.Find("Window");
        if (Window != null)
        {
            GameObject maskObj = Window.transform.Find("firents").gameObject;
            if (!maskObjs.Contains(maskObj))
            {
                maskObjs.Add(maskObj);
            }
        }
    }

    /// <summary>
    /// Releases the static instance and the lists, so a destroyed board can no longer be reached
    /// through GameControl.instance.
    /// </summary>
    void OnDestroy()
    {
        instance = null;
        diamonds.Clear();
        copyDiamonds.Clear();
        diamonds = null;
        copyDiamonds = null;
        maskObjs.Clear();
        maskObjs = null;
    }
    /// <summary>
    /// Places one background tile under each board slot in mapLayer, using the same cell formula as
    /// the pieces.
    /// </summary>
    void initMap()
    {
        for (int i = 0; i < Row; i++)
        {
            for (int j = 0; j < Col; j++)
            {
                GameObject mapEffObj = Instantiate(comboEff);
                mapEffObj.transform.SetParent(mapLayer, false);
                mapEffObj.transform.localPosition = new Vector3(initPos.x + j * gap, initPos.y + i * gap, 0f);
            }
        }
    }

    /// <summary>
    /// Disabling the object stops the countdown and empties the piece list through clearPanel.
    /// </summary>
    void OnDisable()
    {
        clearPanel();
    }

    /// <summary>
    /// Called once a second by InvokeRepeating. For example, 1| becomes 0| and shows 0, and the
    /// next call cancels the invoke and calls GameOver.
    /// </summary>
    void CountTime()
    {
        int firstValue =int.Parse(leftTime.Split('|')[0]);
        if (firstValue > 0)
        {
            firstValue--;
            leftTime = firstValue.ToString() + "|";
            leftTimeShow.text = firstValue.ToString();
        }
        else
        {
            CancelInvoke("CountTime");
            GameOver();
        }

    }
    /// <summary>
    /// The first press starts a game; startGame then removes this listener, and GameOver later
    /// attaches the upload-and-exit listener to the same button.
    /// </summary>
    void Start()
    {
        startAndExitBtn.onClick.AddListener(() =>
        {
            startGame();
            playOpenAudio();
        });
    }

    /// <summary>
    /// Reuses the start panel to show the final score, relabels the button as exit and stops touch
    /// input; pressing the button then uploads the score, with GameExit passed along as the
    /// callback.
    /// </summary>
    void GameOver()
    {
        string s = "遊戲結束，你的得分是" + scoreManager.getScore();
        startUI.transform.Find("TipsText").GetComponent<Text>().text = s;
        startUI.SetActive(true);
       
        AppGlobal.UM.playAudio(effClips[0]);
        startAndExitBtn.GetComponentInChildren<Text>().text = "退出遊戲";
        startAndExitBtn.onClick.AddListener(() =>
        {
            upLoadScore();
			playOpenAudio();
        });
        closeTouch();
    }

    void upLoadScore()
    {
        // Passes the score, the game name "SanXiao" and GameExit, which destroys this game object
        // through otherGameManager.
        otherGameManager.uploadScorce(scoreManager.getScore(), "SanXiao", GameExit);
    }

    void GameExit()
    {
        otherGameManager.DestoryGame(gameObject);
    }

  

    /// <summary>
    /// isShowExitUI makes select ignore taps while the dialog is open; confirming exits without
    /// uploading, and cancelling restores input through CancelExitGame.
    /// </summary>
    public void showExitGameUI()
    {
        isShowExitUI = true;
        AppGlobal.UM.dialogisOK.openDialog("本次結果將不會上傳，確定要退出遊戲嗎？", "確定", "取消", GameExit, CancelExitGame);
        closeTouch();
    }

    public void CancelExitGame() {
        isShowExitUI = false;
        openTouch();
    }

	public void playOpenAudio(){
		AppGlobal.UM.playAudio(audioManager.b_OPEN);
	}

    /// <summary>
    /// Order matters: listeners are removed first so the start action cannot fire again, the old
    /// state is reset before initGame deals a new board, and touch is enabled last.
    /// </summary>
    public void startGame()
    {

        startAndExitBtn.onClick.RemoveAllListeners();
        startUI.SetActive(false);
        clearPanel();
        initGame();
        openTouch();
    }

    /// <summary>
    /// Resets per-game state: the piece list, the selection, the countdown invoke, the score, and
    /// one zero in colClearNums per column. The timer label shows whatever leftTime holds at that
    /// moment.
    /// </summary>
    private void clearPanel()
    {
        diamonds.Clear();
        leftTimeShow.text = leftTime.Split('|')[0];
        selectedDiamond = null;

        CancelInvoke("CountTime");

        scoreManager = new ScoreManager();

        scoreText.text = scoreManager.getScore();

        colClearNums.Clear();
        for (int i = 0; i < Col; i++)
        {
            colClearNums.Add(0);
        }
    }
    /// <summary>
    /// 检查是否有连块
    /// </summary>
    void checkHaveStep()
    {
        // When no single swap can make a run, the board is rebuilt. Three seconds are added, and
        // each special piece still on the board is paid out (120 for All, 60 for any other type)
        // before refreshGame destroys it.
        bool haveStep2 = haveStep();
        if (!haveStep2)
        {
            int firstValue = int.Parse(leftTime.Split('|')[0])+3;
            leftTimeShow.text = firstValue.ToString();
            leftTime = firstValue.ToString() + "|";
            AppGlobal.UM.messageRect.showMessage("無細胞可消除,重組細胞!時間額外獲得3秒");
            foreach (DiamondItem t in diamonds)
            {
                if (t.IsLine)
                {
                    if (t.sType==SpeacialType.All)
                    {
                        string socreStr = 120 + "|";
                        scoreManager.addScore(socreStr);
                        scoreText.text = scoreManager.getScore();
                    }
                    else
                    {
                        string socreStr = 60 + "|";
                        scoreManager.addScore(socreStr);
                        scoreText.text = scoreManager.getScore();
                    }
                }
            }
            StartCoroutine(refreshGame());
        }

    }

    /// <summary>
    /// Deals Row * Col pieces in row-major order so each list index matches its row and column.
    /// Each piece starts at scale 0 at a random x above the top edge, and doStartAction flies it
    /// into place.
    /// </summary>
    void initGame()
    {
        initMap();
        for (int i = 0; i < Row; i++)
        {
            for (int j = 0; j < Col; j++)
            {
                DiamondItem l_item = Instantiate(itemPre.gameObject).GetComponent<DiamondItem>();
                l_item.transform.SetParent(transform, false);
                l_item.setColor(getRandomColor());
                l_item.setRowAndCol(i, j);
                l_item.IsLine = false;
                l_item.transform.localScale = new Vector3(0f, 0f, 1f);
                l_item.transform.localPosition = new Vector3(Random.Range(-1f * screenInfo.x / 2f, screenInfo.x / 2f), screenInfo.y / 2f + 200f, 0f);
                diamonds.Add(l_item);
            }
        }

        AppGlobal.UM.playAudio(effClips[8]);
        doStartAction(0);

     
    }

    /// <summary>
    /// Animates one row per call and chains itself. The piece with i == 0 has the shortest tween
    /// (currentRow * 0.03 seconds plus the 0.2-second bounce), and its completion starts the next
    /// row, so rows overlap. After the last row it enables selection, clears any runs that were
    /// dealt (combo reset to 1), checks that a move exists, and starts the countdown.
    /// </summary>
    void doStartAction(int currentRow)
    {
        if (currentRow <= Row - 1)
        {
            // Column order within the row, shuffled by swapping each slot with a random one. It
            // has exactly six entries, so Col must be 6.
            int[] nums = { 5, 0, 2, 4, 1, 3 };

            for (int j = 0; j < Col; j++)
            {
                int rNum = Random.Range(0, Col);
                int r1 = nums[j];
                nums[j] = nums[rNum];
                nums[rNum] = r1;
            }

            for (int i = 0; i < Col; i++)
            {
                int index = currentRow * Col + nums[i];
                DiamondItem dmd = diamonds[index];

                Sequence seq = DOTween.Sequence();
                // Duration grows with the position in the shuffled order and with the row; for
                // example, i = 3 in row 2 takes 3 * 0.03 + 2 * 0.03 = 0.15 seconds.
                seq.Append(dmd.transform.DOLocalMove(new Vector3(initPos.x + dmd.colIndex * gap, initPos.y + dmd.rowIndex * gap, 0f), (i % 10) * 0.03f + currentRow * 0.03f));
                seq.Join(dmd.transform.DOScale(new Vector3(1f, 1f, 1f), (i % 10) * 0.03f + currentRow * 0.03f));
                // After landing, the piece nudges up 2 units and back in two yoyo loops of 0.1
                // seconds each.
                seq.Append(dmd.transform.DOBlendableLocalMoveBy(new Vector3(0, 2f, 0f), 0.1f).SetLoops(2, LoopType.Yoyo));

                if (i == 0)
                {
                    seq.OnComplete(() =>
                    {
                        doStartAction(currentRow + 1);
                    });
                }
            }
        }
        else
        {
            canSelect = true;
            AppGlobal.UM.playAudio(effClips[7]);
            bool haveClear = checkHonAndVerticalCanClear(false);
            if (!haveClear)
            {
                checkHaveStep();
            }	
            InvokeRepeating("CountTime", 1f, 1f);
        }
    }

    /// <summary>
    /// Coroutine that replaces the whole board at once. It destroys every piece, resets the
    /// selection, countdown and column counters, and waits 0.1 seconds. It then places new pieces
    /// directly in their cells, with no deal animation, before running the same clear-or-reshuffle
    /// check and restarting the countdown.
    /// </summary>
    IEnumerator refreshGame()
    {
        foreach (DiamondItem e in diamonds)
        {
            Destroy(e.gameObject);
        }
        diamonds.Clear();
        selectedDiamond = null;
        CancelInvoke("CountTime");
        colClearNums.Clear();

        for (int i = 0; i < Col; i++)
        {
            colClearNums.Add(0);
        }
		AppGlobal.UM.playAudio(effClips[9]);
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < Row; i++)
        {
            for (int j = 0; j < Col; j++)
            {
                DiamondItem l_item = Instantiate(itemPre.gameObject).GetComponent<DiamondItem>();
                l_item.transform.SetParent(transform, false);
                l_item.setColor(getRandomColor());
                l_item.setRowAndCol(i, j);
                l_item.IsLine = false;
                l_item.transform.localPosition = new Vector3(initPos.x + l_item.colIndex * gap, initPos.y + l_item.rowIndex * gap, 10f);
                diamonds.Add(l_item);
            }
        }

        canSelect = true;
        bool haveClear = checkHonAndVerticalCanClear(false);
        if (!haveClear)
        {
            checkHaveStep();
        }
        CancelInvoke("CountTime");
        InvokeRepeating("CountTime", 1f, 1f);
    }
    /// <summary>
    /// 获取随机颜色
    /// </summary>
    /// <returns>颜色</returns>
    int getRandomColor()
    {
        int r = Random.Range(1, 7);
        return r;
    }
    /// <summary>
    /// 选择
    /// </summary>
    /// <param name="obj">选择的对象</param>
    public void select(DiamondItem obj)
    {
        // Input is ignored once time has run out, while the board is busy, or while the exit
        // dialog is open.
        int firstValue = int.Parse(leftTime.Split('|')[0]);
        if (firstValue<=0 || !canSelect || isShowExitUI)
        {
            return;
        }

        if (selectedDiamond == null)
        {
            selectedDiamond = obj;
            selectedDiamond.doRed();
        }
        else
        {
            // Tapping the highlighted piece again leaves it selected.
            if (selectedDiamond == obj)
            {
                return;
            }
            else
            {
                //检查相邻
                if (isNear(selectedDiamond, obj))
                {
                    StartCoroutine(startExchangeAndCheck2(obj, selectedDiamond));
                }
                else
                {
                    selectedDiamond.backColor();
                    selectedDiamond = obj;
                    selectedDiamond.doRed();
                }
            }
        }
    }


    /// <summary>
    /// 交换位置并检查是否能够消除
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="d2"></param>
    IEnumerator startExchangeAndCheck2(DiamondItem obj, DiamondItem d2)
    {
        canSelect = false;
        moveFromPos = new Vector2(d2.rowIndex, d2.colIndex);
        moveToPos = new Vector2(obj.rowIndex, obj.colIndex);
        swapDiamonds(obj, d2);
        selectedDiamond.backColor();
        // selectedDiamond is cleared before the first yield, so drag updates in later frames find
        // no selection and cannot start a second swap.
        selectedDiamond = null;
        yield return new WaitForSeconds(ttt_time);
        bool clear = false;
        if (checkHonAndVerticalCanClear(false))
        {
            clear = true;
        }

        if (!clear)
        {
            swapDiamonds(obj, d2);
            yield return new WaitForSeconds(ttt_time);
            canSelect = true;
        }
    }

    /// <summary>
    /// 根据选择的钻石进行全行消除，或者全列消除
    /// </summary>
    void clearHOrVByDiamond(DiamondItem t, List<DiamondItem> clearItems)
    {
        if (clearItems.Contains(t))
        {
            return;
        }
        else
        {
            clearItems.Add(t);
            if (t.sType == SpeacialType.Horizontal)
            {
                int clearRIndex = t.rowIndex;
                for (int j = 0; j < Col; j++)
                {
                    int index = clearRIndex * Col + j;
                    var dmm = diamonds[index];
                    // isSpeClear and isVerticalClear tell adjustMatrix2 which effect to show and
                    // whether to rotate it.
                    dmm.isSpeClear = true;
                    if (!clearItems.Contains(diamonds[index]))
                    {
                        if (dmm.IsLine)
                        {
                            clearHOrVByDiamond(dmm, clearItems);
                        }
                        else
                        {
                            clearItems.Add(dmm);
                        }
                    }
                }
            }
            else if (t.sType == SpeacialType.Vertical)
            {
                int clearCIndex = t.colIndex;
                for (int j = 0; j < Row; j++)
                {
                    int index = j * Col + clearCIndex;
                    var dmm = diamonds[index];
                    dmm.isSpeClear = true;
                    dmm.isVerticalClear = true;
                    if (!clearItems.Contains(diamonds[index]))
                    {
                        if (dmm.IsLine)
                        {
                            clearHOrVByDiamond(dmm, clearItems);
                        }
                        else
                        {
                            clearItems.Add(dmm);
                        }
                    }
                }
            }
            else
            {
                int clearRIndex = t.rowIndex;
                for (int j = 0; j < Col; j++)
                {
                    int index = clearRIndex * Col + j;
                    var dmm = diamonds[index];
                    dmm.isSpeClear = true;
                    if (!clearItems.Contains(diamonds[index]))
                    {
                        if (dmm.IsLine)
                        {
                            clearHOrVByDiamond(dmm, clearItems);
                        }
                        else
                        {
                            clearItems.Add(dmm);
                        }
                    }
                }
                int clearCIndex = t.colIndex;
                for (int j = 0; j < Row; j++)
                {
                    int index = j * Col + clearCIndex;
                    var dmm = diamonds[index];
                    dmm.isSpeClear = true;
                    dmm.isVerticalClear = true;
                    if (!clearItems.Contains(diamonds[index]))
                    {
                        if (dmm.IsLine)
                        {
                            clearHOrVByDiamond(dmm, clearItems);
                        }
                        else
                        {
                            clearItems.Add(dmm);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// 设置特殊钻石的类型
    /// </summary>
    /// <param name="ttt"></param>
    /// 横排的钻石
    /// <param name="count">相连的数量</param>
    void setLineType(DiamondItem ttt,int count)
    {
        if (count>=5)
        {
            ttt.sType = SpeacialType.All;
        }
        else
        {
            int r = Random.Range(1, 3);
            switch (r)
            {
                case 1:
                    ttt.sType = SpeacialType.Horizontal;
                    break;
                case 2:
                    ttt.sType = SpeacialType.Vertical;
                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// 检查是否能消
    /// </summary>
    /// <returns></returns>
    bool checkHonAndVerticalCanClear(bool automatic = true)
    {
        List<DiamondItem> needClears = new List<DiamondItem>();
        bool haveClear = false;
        // With both positions at (-1,-1), each index is -1 * Col - 1 = -7, which no cell has, so
        // cascade runs put their special piece in the middle of the run.
        int fromIndex = (int)(moveFromPos.x * Col + moveFromPos.y);
        int toIndex = (int)(moveToPos.x * Col + moveToPos.y);
        bool haveLineClear = false;
        //横行查找
        for (int i = 0; i < Row; i++)
        {
            // A run can start no later than three cells from the end of the row.
            for (int j = 0; j < Col - 2; j++)
            {
                int index = i * Col + j;
                List<DiamondItem> templist = new List<DiamondItem>();
                DiamondItem temp1 = diamonds[index];
                templist.Add(temp1);
                for (int jj = j + 1; jj < Col; jj++)
                {
                    int index2 = i * Col + jj;
                    if (diamonds[index2].diamondId == temp1.diamondId)
                    {
                        templist.Add(diamonds[index2]);
                    }
                    else
                    {
                        break;
                    }
                }
                // Skips past the run just read, and the loop's j++ then lands on the first cell
                // after it. For the row 2,2,2,2,5,1, the run from j = 0 has 4 pieces, so j becomes
                // 3 and then 4, and the loop ends because 4 is not below Col - 2.
                j = j + templist.Count - 1;

                if (templist.Count >= clearNum)
                {
                    haveClear = true;
                    //这些能消掉的里面有没有特殊钻石，有特殊钻石就消全部关联的
                    List<DiamondItem> irems = HaveLine(templist);
                    // A run that contains a special removes its ordinary pieces and lets each
                    // special sweep its lines; clearHOrVByDiamond adds the special pieces
                    // themselves.
                    if (irems.Count > 0)
                    {
						haveLineClear = true;
                        //先把一连串的钻石加入到revomeItem中
                        foreach (DiamondItem t in templist)
                        {
                            if (!t.IsLine && !needClears.Contains(t))
                            {
                                needClears.Add(t);
                            }
                        }
                        //处理特殊钻石
                        foreach (DiamondItem t in irems)
                        {
                            clearHOrVByDiamond(t, needClears);
                        }
                    }
                    else
                    {
                        //进入相连超过3个但是不是特殊钻石
                        //如果相连数量正好等于3则直接消除
                        if (templist.Count == clearNum)
                        {
                            foreach (DiamondItem t in templist)
                            {
                                if (!needClears.Contains(t))
                                {
                                    needClears.Add(t);
                                }
                            }
                        }
                        else
                        {
                            //这行消除里包含移动位置，则移动位置生成要消除的钻石
                            if (HaveIndex(toIndex, templist) || HaveIndex(fromIndex, templist))
                            {
                                for (int k = 0; k < templist.Count; k++)
                                {
                                    DiamondItem temp2 = templist[k];
                                    int index3 = temp2.rowIndex * Col + temp2.colIndex;
                                    if (index3 == toIndex || index3 == fromIndex)
                                    {
                                        setLineType(temp2, templist.Count);
                                        temp2.IsLine = true;
                                    }
                                    else
                                    {
                                        if (!needClears.Contains(temp2))
                                        {
                                            needClears.Add(temp2);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //随机生成特殊钻石
                                int r = templist.Count / 2;
                                for (int x = 0; x < templist.Count; x++)
                                {
                                    DiamondItem t2 = templist[x];
                                    if (x == r)
                                    {
                                        setLineType(t2, templist.Count);
                                        t2.IsLine = true;
                                    }
                                    else
                                    {
                                        if (!needClears.Contains(t2))
                                        {
                                            needClears.Add(t2);
                                        }
                                    }
                                }
                            }

                        }
                    }
                }

            }
        }

        //纵向消除
        for (int i = 0; i < Col; i++)
        {
            // Same rules as the row pass, applied column by column. Pieces already collected are
            // not added again, so a cell that is in both a row run and a column run is removed
            // once.
            for (int j = 0; j < Row - 2; j++)
            {
                int index = j * Col + i;
                List<DiamondItem> templist = new List<DiamondItem>();
                DiamondItem temp1 = diamonds[index];
                templist.Add(temp1);
                for (int jj = j + 1; jj < Row; jj++)
                {
                    int index2 = jj * Col + i;
                    if (diamonds[index2].diamondId == temp1.diamondId)
                    {
                        templist.Add(diamonds[index2]);
                    }
                    else
                    {
                        break;
                    }
                }
                j = j + templist.Count - 1;
                if (templist.Count >= clearNum)
                {
                    haveClear = true;
                    List<DiamondItem> irems = HaveLine(templist);
                    if (irems.Count > 0)
                    {
                        foreach (DiamondItem t in templist)
                        {
                            if (!t.IsLine && !needClears.Contains(t))
                            {
                                needClears.Add(t);
                            }
                        }

                        foreach (DiamondItem t in irems)
                        {
                            clearHOrVByDiamond(t, needClears);
                        }
                    }
                    else
                    {
                        if (templist.Count == clearNum)
                        {
                            foreach (DiamondItem t in templist)
                            {
                                if (!needClears.Contains(t))
                                {
                                    needClears.Add(t);
                                }
                            }
                        }
                        else
                        {
                            if (HaveIndex(toIndex, templist) || HaveIndex(fromIndex, templist))
                            {
                                for (int k = 0; k < templist.Count; k++)
                                {
                                    DiamondItem temp2 = templist[k];
                                    int index3 = temp2.rowIndex * Col + temp2.colIndex;
                                    if (index3 == toIndex || index3 == fromIndex)
                                    {
                                        setLineType(temp2, templist.Count);
                                        temp2.IsLine = true;
                                    }
                                    else
                                    {
                                        if (!needClears.Contains(temp2))
                                        {
                                            needClears.Add(temp2);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                int r = templist.Count / 2;
                                for (int x = 0; x < templist.Count; x++)
                                {
                                    DiamondItem t2 = templist[x];
                                    if (x == r)
                                    {
                                        setLineType(t2, templist.Count);
                                        t2.IsLine = true;
                                    }
                                    else
                                    {
                                        if (!needClears.Contains(t2))
                                        {
                                            needClears.Add(t2);
                                        }
                                    }
                                }
                            }
                        }

                    }
                }

            }
        }

        if (haveClear)
        {
            // A clear found during a cascade raises combo; a clear from a player swap or from
            // dealing restarts it at 1.
            if (automatic)
            {
                int _comb = int.Parse(combo.Split('|')[0]);
                _comb++;
                combo = _comb.ToString() + "|";
            }
            else
            {
                combo = "1" + "|";
            }

            //开始消除
            clearList(needClears, haveLineClear);
        }
        else
        {
            // A cascade that finds nothing ends the chain, and a chain of 2 or more shows its
            // banner and sound.
            if (automatic)
            {
                int _comb = int.Parse(combo.Split('|')[0]);
                if (_comb>=2)
                {
                    GameObject comboGameObj = Instantiate(comboEff);
                    comboGameObj.transform.SetParent(transform, false);

                    // Capped at 6, so combos 2 to 6 and above use sprites combo_1 to combo_5 and
                    // effClips 1 to 5; for example, combo 4 loads combo_3 and plays effClips[3].
                    if (_comb>=6)
                    {
                        _comb = 6;
                    }
                    string resStr = "ClearGameImgs/combo_" + (_comb - 1);
                    print(resStr);
					int eff_Index = _comb - 1;
					AppGlobal.UM.playAudio(effClips[eff_Index]);
                    Image img = comboGameObj.GetComponent<Image>();
                    img.overrideSprite = Resources.Load<Sprite>(resStr);
                    img.SetNativeSize();

                    // The banner grows to 3 times its size in 1 second while rising 100 units and
                    // fading over 2 seconds, and is then destroyed.
                    Sequence seq = DOTween.Sequence();

                    seq.Append(img.GetComponent<RectTransform>().DOScale(3, 1));
                    seq.Join(img.transform.DOBlendableLocalMoveBy(new Vector2(0f, 100f), 2f));
                    seq.Join(img.DOFade(0f, 2f));
                    seq.OnComplete(() =>
                    {
                        Destroy(comboGameObj);
                    });
                }
            }
        }
        return haveClear;
    }

    /// <summary>
    /// True when any piece in the list sits at the given row-major index, judged by its current row
    /// and column.
    /// </summary>
    bool HaveIndex(int index, List<DiamondItem> tRItems)
    {
        for (int j = 0; j < tRItems.Count; j++)
        {
            DiamondItem t = tRItems[j];
            int index2 = (t.rowIndex * Col + t.colIndex);
            if (index == index2)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the special pieces of a run in run order, or an empty list when there are none.
    /// </summary>
    List<DiamondItem> HaveLine(List<DiamondItem> tRItems)
    {
        List<DiamondItem> irems = new List<DiamondItem>();
        for (int j = 0; j < tRItems.Count; j++)
        {
            DiamondItem t = tRItems[j];
            if (t.IsLine)
            {
                irems.Add(t);
            }
        }
        return irems;
    }
    /// <summary>
    /// 是否相连
    /// </summary>
    /// <param name="o1"></param>
    /// <param name="o2"></param>
    /// <returns></returns>
    bool isNear(DiamondItem o1, DiamondItem o2)
    {
        if (o1.rowIndex == o2.rowIndex && Mathf.Abs(o1.colIndex - o2.colIndex) == 1)
        {
            return true;
        }
        if (o1.colIndex == o2.colIndex && Mathf.Abs(o1.rowIndex - o2.rowIndex) == 1)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 交换
    /// </summary>
    /// <param name="o1"></param>
    /// <param name="o2"></param>
    void swapDiamonds(DiamondItem o1, DiamondItem o2)
    {
        int fromIndex = getIndexByRowAndCol(o1);
        int toIndex = getIndexByRowAndCol(o2);
        diamonds[fromIndex] = o2;
        diamonds[toIndex] = o1;
        int tempR = o2.rowIndex;
        int tempC = o2.colIndex;
        o2.rowIndex = o1.rowIndex;
        o2.colIndex = o1.colIndex;
        o1.rowIndex = tempR;
        o1.colIndex = tempC;

        o1.movePos(false);
        o2.movePos(false);
    }
    /// <summary>
    /// 根据行列获取索引
    /// </summary>
    /// <param name="o1"></param>
    /// <returns></returns>
    int getIndexByRowAndCol(DiamondItem o1)
    {
        int index = o1.rowIndex * Col + o1.colIndex;
        return index;
    }

    int getIndexByRowAndCol2(DiamondItem2 o1)
    {
        int index = o1.rowIndex * Col + o1.colIndex;
        return index;
    }

    /// <summary>
    /// 清除并且调整矩阵
    /// </summary>
    void clearList(List<DiamondItem> items, bool spe)
    {
        int i = 0;
        float adjustTime = 0.001f;
        if (spe)
        {
            adjustTime = 0.001f;
        }
        for (i = 0; i < items.Count; i++)
        {
            DiamondItem item = items[i];
            bool isFinish = false;
            if (i == items.Count - 1)
            {
                isFinish = true;
            }
            StartCoroutine(adjustMatrix2(item, adjustTime * i, isFinish));
        }
    }

    /// <summary>
    /// Removes one piece and collapses its column: each piece above moves one row down in the list
    /// and in its rowIndex, and a hidden new piece takes the top slot. Each piece is read through
    /// its current rowIndex, so earlier removals in the same column have already shifted it.
    /// Transforms only move once the last piece of the pass calls updatePos.
    /// </summary>
    IEnumerator adjustMatrix2(DiamondItem item, float time, bool finish)
    {
        canSelect = false;
        yield return new WaitForSeconds(time);
        int row = item.rowIndex;
        int col = item.colIndex;
        int index = getIndexByRowAndCol(item);

        Vector3 need_pos = item.transform.position;
        int temp_needI = 0;
        bool rotate = false;
        // Pieces swept by a special get skill effect 1, turned 90 degrees for column sweeps; all
        // other pieces get effect 0.
        if (item.isSpeClear)
        {
            temp_needI = 1;
            if (item.isVerticalClear)
            {
                rotate = true;
            }
        }

        Destroy(item.gameObject);
        diamonds[index] = null;

		AppGlobal.UM.playAudio(effClips[6]);
        GameObject skillPar = Instantiate(skillPre[temp_needI]);
        skillPar.transform.SetParent(transform, false);
        skillPar.transform.position = need_pos;
        if (rotate)
        {
            skillPar.transform.eulerAngles = new Vector3(0, 0, 90);
        }
        Destroy(skillPar, 0.6f);

        // Shifting upward from row + 1 overwrites the removed slot first and leaves the top slot
        // for the new piece; for row == Row - 1 the loop does nothing.
        for (int i = row + 1; i < Row; i++)
        {
            DiamondItem i1 = diamonds[i * Col + col];
            i1.rowIndex = i1.rowIndex - 1;
            int index1 = i1.rowIndex * Col + i1.colIndex;
            diamonds[index1] = i1;
        }

        DiamondItem it2 = Instantiate(itemPre.gameObject).GetComponent<DiamondItem>();
        it2.transform.SetParent(transform, false);
        it2.setColor(getRandomColor());
        // The new piece starts above the board at row Row + colClearNums[col], so several new
        // pieces in one column stack in spawn order; the second new piece in column 2 starts at y
        // = -295 + 7 * 110 = 475.
        it2.transform.localPosition = new Vector3(initPos.x + col * gap, initPos.y + (Row + colClearNums[col]) * gap, 0f);
        it2.rowIndex = Row - 1;
        it2.colIndex = col;
        int index3 = getIndexByRowAndCol(it2);
        diamonds[index3] = it2;
        it2.gameObject.SetActive(false);

        colClearNums[col] = colClearNums[col] + 1;
        //根据COmbo加分
        int _combo = int.Parse(combo.Split('|')[0]);
        int score = int.Parse(scoreOfEveryBall.Split('|')[0]);
        string socreStr = (score * _combo) + "|";
        scoreManager.addScore(socreStr);
        scoreText.text = scoreManager.getScore();

        if (true)
        {
            // A floating label with the points starts at the removed piece, flies to the score
            // text over 1 second, and is then destroyed.
            GameObject textGameObj = Instantiate(scorePre.gameObject);
            textGameObj.GetComponent<Text>().text = (score * _combo).ToString();
            textGameObj.transform.SetParent(UILayer, false);
            textGameObj.transform.position = need_pos;
            textGameObj.transform.DOMove(scoreText.transform.position, 1.0f).OnComplete(() =>
             {
                 Destroy(textGameObj);
             });
        }

        // Only the last piece of the pass gets here. All pieces are shown and moved, and after
        // ttt_time the swap positions are reset so any follow-up run counts as a cascade with
        // automatic = true.
        if (finish)
        {
            updatePos();
            yield return new WaitForSeconds(ttt_time);

            colClearNums[col] = 0;
            moveToPos = new Vector2(-1, -1);
            moveFromPos = new Vector2(-1, -1);
            canSelect = true;
            bool haveClear = checkHonAndVerticalCanClear(true);
            if (!haveClear)
            {
                checkHaveStep();
            }
        }

    }

    /// <summary>
    /// Activates the new hidden pieces and calls movePos on every piece; it expects no empty slot
    /// in diamonds.
    /// </summary>
    void updatePos()
    {
        foreach (var item in diamonds)
        {
            item.gameObject.SetActive(true);
            item.movePos(false);
        }
    }
    /// <summary>
    /// Answers whether any single swap of neighbours would make a run of three. It copies the
    /// colour and cell of every piece into copyDiamonds, then tries swapping each cell with the
    /// cell above, below, left and right, and returns true at the first success.
    /// </summary>
    bool haveStep()
    {
		
        // Relies on diamonds being in row-major order, so that copyDiamonds[i] describes cell i.
        for (int i = 0; i < diamonds.Count; i++)
        {
            var d = diamonds[i];
            copyDiamonds[i].diamondId = d.diamondId;
            copyDiamonds[i].rowIndex = d.rowIndex;
            copyDiamonds[i].colIndex = d.colIndex;
        }

        for (int i = 0; i < Row; i++)
        {
            for (int j = 0; j < Col; j++)
            {
                int currentIndex = i * Col + j;
                DiamondItem2 current = copyDiamonds[currentIndex];

                int tempRow = i + 1;
                int tempCol = j;
                bool upToCurrent = canClearIfCurrentSwapRowAndCol(current, tempRow, tempCol);
                if (upToCurrent)
                {
                    return true;
                }

                //左右下和上一样，只是r,c不同，所以搞个函数
                tempRow = i - 1;
                tempCol = j;
                bool belowToCurrent = canClearIfCurrentSwapRowAndCol(current, tempRow, tempCol);
                if (belowToCurrent)
                {
                    return true;
                }

                tempRow = i;
                tempCol = j - 1;
                bool leftToCurrent = canClearIfCurrentSwapRowAndCol(current, tempRow, tempCol);
                if (leftToCurrent)
                {
                    return true;
                }

                tempRow = i;
                tempCol = j + 1;
                bool rightToCurrent = canClearIfCurrentSwapRowAndCol(current, tempRow, tempCol);
                if (rightToCurrent)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// A neighbour outside the board counts as no move. The trial swap is undone before every
    /// return, so copyDiamonds stays in row-major order for the next trial.
    /// </summary>
    bool canClearIfCurrentSwapRowAndCol(DiamondItem2 current, int tempRow, int tempCol)
    {
        if (tempRow >= 0 && tempRow < Row && tempCol >= 0 && tempCol < Col)
        {
            int tempIndex2 = (tempRow * Col + tempCol);
            DiamondItem2 temp = copyDiamonds[tempIndex2];
            swapDiamonds2(current, temp);
            bool hehe = canClear();
            if (hehe)
            {
                //交换回来
                swapDiamonds2(current, temp);
                return true;
            }
            swapDiamonds2(current, temp);
        }
        return false;
    }

    /// <summary>
    /// Same exchange as swapDiamonds, applied to the scratch board only, with nothing moved on
    /// screen.
    /// </summary>
    void swapDiamonds2(DiamondItem2 o1, DiamondItem2 o2)
    {
        int fromIndex = getIndexByRowAndCol2(o1);
        int toIndex = getIndexByRowAndCol2(o2);
        copyDiamonds[fromIndex] = o2;
        copyDiamonds[toIndex] = o1;
        int tempR = o2.rowIndex;
        int tempC = o2.colIndex;
        o2.rowIndex = o1.rowIndex;
        o2.colIndex = o1.colIndex;
        o1.rowIndex = tempR;
        o1.colIndex = tempC;
    }

    /// <summary>
    /// Looks only for three equal ids in a row or column anywhere on the scratch board, ignoring
    /// special types, and scans the whole board even after a match.
    /// </summary>
    bool canClear()
    {
        bool result = false;
        //横行查找
        for (int i = 0; i < Row; i++)
        {
            for (int j = 0; j < Col - 2; j++)
            {
                int index = i * Col + j;
                int index2 = i * Col + j + 1;
                int index3 = i * Col + j + 2;
                DiamondItem2 temp1 = copyDiamonds[index];
                DiamondItem2 temp2 = copyDiamonds[index2];
                DiamondItem2 temp3 = copyDiamonds[index3];
                if (temp1.diamondId == temp2.diamondId && temp1.diamondId == temp3.diamondId)
                {
                    result = true;
                }
            }
        }

        //纵向消除
        for (int i = 0; i < Col; i++)
        {
            for (int j = 0; j < Row - 2; j++)
            {
                int index = j * Col + i;
                int index2 = (j + 1) * Col + i;
                int index3 = (j + 2) * Col + i;
                DiamondItem2 temp1 = copyDiamonds[index];
                DiamondItem2 temp2 = copyDiamonds[index2];
                DiamondItem2 temp3 = copyDiamonds[index3];
                if (temp1.diamondId == temp2.diamondId && temp1.diamondId == temp3.diamondId)
                {
                    result = true;
                }
            }
        }

        return result;
    }
    /// <summary>
    /// Overlay objects; while any of them is active in the hierarchy, canClick is false and every
    /// touch is dropped.
    /// </summary>
    List<GameObject> maskObjs = new List<GameObject>();
    bool canClick()
    {
        foreach (GameObject g in maskObjs)
        {
            if (g.activeInHierarchy)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Turned on and off by openTouch and closeTouch; while it is off, Update also forgets any
    /// tracked finger.
    /// </summary>
    private bool canTouch = false;

    /// <summary>
    /// fingerId of the tracked touch, 0 for the mouse, and -1 when no pointer is held.
    /// </summary>
    private int touchIndex = -1;
    public void closeTouch()
    {
        canTouch = false;
        touchIndex = -1;
    }

    public void openTouch()
    {
        canTouch = true;
        return;
    }

    Vector2 startPoint=Vector2.zero;

    /// <summary>
    /// Tracks a single pointer. On iOS and Android the first finger that begins becomes touchIndex,
    /// and only that finger's end and moves are reported; on other platforms the left mouse button
    /// acts as finger 0. Each event goes to getWorldPosFromScreenPoint with a type code: 1 for
    /// begin, 2 for move, 3 for end.
    /// </summary>
    void Update()
    {
        if (!canTouch)
        {
            touchIndex = -1;
            return;
        }

        /* 手机上写法 */
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (touchIndex < 0 && Input.touchCount >= 1)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    float worldPosX = Input.GetTouch(i).position.x;
                    float worldPosY = Input.GetTouch(i).position.y;
                    if (Input.GetTouch(i).phase == TouchPhase.Began)
                    {
                        touchIndex = Input.GetTouch(i).fingerId;
                        Vector2 t_pos = new Vector2(worldPosX, worldPosY);
                        touchBegin(t_pos);
                        // Returns after the begin so the same finger is not also reported as a
                        // move in that frame.
                        return;
                    }
                }
            }

            if (touchIndex >= 0 && Input.touchCount >= 1)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch touch = Input.GetTouch(i);
                    float worldPosX = Input.GetTouch(i).position.x;
                    float worldPosY = Input.GetTouch(i).position.y;
                    if (touch.fingerId == touchIndex)
                    {
                        if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                        {
                            touchIndex = -1;
                            touchEnd(new Vector2(worldPosX, worldPosY));
                            return;
                        }
                    }
                }
            }

            if (touchIndex >= 0)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch touch = Input.GetTouch(i);
                    float worldPosX = Input.GetTouch(i).position.x;
                    float worldPosY = Input.GetTouch(i).position.y;
                    if (touch.fingerId == touchIndex)
                    {
                        touchMove(new Vector2(worldPosX, worldPosY));
                    }
                }
            }
        }
        else
        {
            //PC时候写法

            if (Input.GetMouseButtonDown(0))
            {
                Vector2 c = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                touchBegin(c);
                touchIndex = 0;
            }

            if (Input.GetMouseButtonUp(0) && touchIndex >= 0)
            {
                touchIndex = -1;
                //自动结束有问题，手动结束
                touchEnd(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
            }
            if (touchIndex >= 0)
            {
                touchMove(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
            }
        }
    }

    void touchBegin(Vector2 v)
    {
        getWorldPosFromScreenPoint(v, 1);
    }

    void touchMove(Vector2 v)
    {
        getWorldPosFromScreenPoint(v, 2);
    }

    void touchEnd(Vector2 v)
    {
        getWorldPosFromScreenPoint(v, 3);
    }

    /// <summary>
    /// Converts the screen point into this RectTransform's local space through Camera.main. Nothing
    /// happens while an overlay is open or when the point cannot be projected.
    /// </summary>
    void getWorldPosFromScreenPoint(Vector2 p, int type)
    {
        if (!canClick())
        {
            return;
        }
        Vector2 screenPosition = new Vector2();
        RectTransform t = (RectTransform)transform;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(t, p, Camera.main, out screenPosition))
        {
            switch (type)
            {
                case 1:
                    {
                        startPoint = screenPosition;
                        DiamondItem d = getDiamondByLocalPoint(screenPosition);
                        if (d!=null)
                        {
                            select(d);
                        }
                        break;
                    }
                case 2:
                    {
                        if (selectedDiamond!=null)
                        {
                            int row = selectedDiamond.rowIndex;
                            int col = selectedDiamond.colIndex;
                            //确定了组移动方向
                            if (Vector2.Distance(screenPosition,startPoint)>=20f)
                            {
                                if (Mathf.Abs(screenPosition.x - startPoint.x) >= Mathf.Abs(screenPosition.y - startPoint.y))
                                {
                                    if (screenPosition.x - startPoint.x >= 0)
                                    {
                                        col++;
                                    }
                                    else
                                    {
                                        col--;
                                    }
                                }
                                else
                                {
                                    if (screenPosition.y - startPoint.y >= 0)
                                    {
                                        row++;
                                    }
                                    else
                                    {
                                        row--;
                                    }
                                }

                                if (row < 0 || row >= Row || col < 0 || col >= Col)
                                {
                                    return;
                                }
                                int indexOftouchDiamond = row* Col + col;
                                if (indexOftouchDiamond < diamonds.Count && diamonds[indexOftouchDiamond] != null)
                                {
                                    select(diamonds[indexOftouchDiamond]);
                                }
                            }
                        }
                    }
                    break;
                case 3:
                    break;
            }
        }
    }

    /// <summary>
    /// Maps a local point to the cell whose square contains it by shifting half a cell from
    /// initPos. With the default sizes, (0,0) gives x = 0 + 275 + 55 = 330, which is column 3, and
    /// y = 0 + 295 + 55 = 350, which is row 3, so the index is 3 * 6 + 3 = 21.
    /// </summary>
    DiamondItem getDiamondByLocalPoint(Vector2 local)
    {
        float x = local.x - initPos.x + gap / 2;
        float y = local.y - initPos.y + gap / 2;

        int _x = (int)(x / gap);
        int _y = (int)(y / gap);

        if (_y < 0 || _y >= Row || _x < 0 || _x >= Col)
        {
            return null;
        }
        else
        {
            int index = _y * Col + _x;
            if (index < diamonds.Count && diamonds[index] != null)
            {
                return diamonds[index];
            }
            else
            {
                return null;
            }
        }
    }
}
