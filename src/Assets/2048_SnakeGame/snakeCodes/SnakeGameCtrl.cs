/*
 * Runs a grid-based snake game on a UI canvas: the start button builds the head and the food, and
 * once the guide callback fires, Update runs UpdateLogic once every updateTime seconds. Each tick
 * first resolves any pickup (bomb, change, unknown) on the head's current cell. It then ends the
 * game if that cell holds a body segment or a faeces obstacle; otherwise it advances the segments
 * and the head, checks for food and passes headings down the body. Eating grows the tail and drops
 * either a faeces obstacle or a prop, and faecesList, stoneChangeList and the product lists are
 * shared state these steps keep aligned. Scores go through a ScoreManager created for each round,
 * and GameOver rewires the start panel's button to upload the score and exit.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class SnakeGameCtrl : MonoBehaviour {
    public int row = 14;
    public int col = 26;
    /// <summary>
    /// Stays Dead until the guide callback sets Normal; Update does nothing in any other state.
    /// </summary>
    private SnakeGameState s_state = SnakeGameState.Dead;
    /// <summary>
    /// Body segments ordered from the one behind the head to the tail; UpdateBodyDir and EatFood
    /// rely on this order.
    /// </summary>
    private List<SnakeItem> snakeBodys = new List<SnakeItem>();
    public float updateTime = 0.15f;
    private List<SnakeItem> faecesList = new List<SnakeItem>();
    private List<SnakeItem> bombList = new List<SnakeItem>();
    private List<SnakeItem> changeList = new List<SnakeItem>();
    /// <summary>
    /// While stones show as apples, holds the faeces items that were converted; its entries line up
    /// index for index with the start of faecesList, which EatStoneChange and CheckBomb depend on.
    /// </summary>
    private List<SnakeItem> stoneChangeList = new List<SnakeItem>();
    private List<SnakeItem> unKnownList = new List<SnakeItem>();
    public Text scoreText;
    private SnakeItem snakeHead;
    private SnakeItem food;
    public SnakeItem itemPre;
    /// <summary>
    /// Local y of the grid's top edge; row 0 is drawn just below it.
    /// </summary>
    public float mapHeigth = 800f; 
    private Snake_JoyStick js;
    /// <summary>
    /// Set in Awake, so the last instance to run Awake is the one stored.
    /// </summary>
    public static SnakeGameCtrl instance;

    public Sprite appleImage;
    public Sprite faecesImage;
    public Sprite bombImage;
    public Sprite changeImage;
    public Sprite unknownImage;

    /// <summary>
    /// Latest direction read from the joystick; Update copies it into tempDir unless it would
    /// reverse the head.
    /// </summary>
    private SnakeDir currentJoySticDir;

    private float timeCounter;
    /// <summary>
    /// Spawn cells recorded on each growth; checkFood drops the oldest entry on every tick with no
    /// eating, and EatFood compares against the oldest remaining one.
    /// </summary>
    private List<int> productRowList = new List<int>();
    private List<int> productColList = new List<int>();

    /// <summary>
    /// Sliding window of the last five growth outcomes: 1 for a prop, 2 for a faeces obstacle.
    /// </summary>
    private List<int> pastProduct = new List<int>();

    /// <summary>
    /// Sliding window of the last three prop kinds: 1 bomb, 2 change, 3 unknown.
    /// </summary>
    private List<int> pastProp = new List<int>();

    public Transform bgLayer;
    public Transform thingsLayer;

    public AudioClip gameOverClip;
    public AudioClip eatClip;
    public AudioClip bombClip;

    public GameObject xiaochuEffPre;
    public GameObject appleEffect;
    public GameObject bombEffect;

    /// <summary>
    /// Score string handed to ScoreManager.addScore for each apple, in the same pipe-terminated
    /// form that getfloat reads.
    /// </summary>
    private string scoreOfFood = "150|";

    public GameObject startPanel;

    private Button beginButton;

    /// <summary>
    /// Needs a Snake_JoyStick in the scene and a BeginButton child under startPanel; both are
    /// looked up only once, here.
    /// </summary>
    private void Awake()
    {
        instance = this;
        js = FindObjectOfType<Snake_JoyStick>();
        js.OnJoyStickTouchMove += OnJoyStickMove;
        beginButton = startPanel.transform.Find("BeginButton").GetComponent<Button>();
    }
    private void Start()
    {
        StartGame();
    }

    /// <summary>
    /// Only arms the begin button; the round starts on click, and s_state turns Normal only after
    /// the guide finishes, so no ticks run while it is shown.
    /// </summary>
    private void StartGame()
    {
        clearItem();
        beginButton.onClick.AddListener(() =>
        {
            startPanel.SetActive(false);
            js.joyEnable = true;
            initGame();
            cloudsAnim();
            showGuide(() =>
            {
                s_state = SnakeGameState.Normal;
            });
        });
        
     }

    public Guide guide;

    public void showGuide(System.Action a)
    {
        guide.showGuide(a);
    }

    public Image[] clouds;

    /// <summary>
    /// Needs at least five entries in clouds. Each cloud loops a linear fade back and forth and a
    /// linear drift along x that restarts from its start, with staggered delays so they don't move
    /// in unison.
    /// </summary>
    void cloudsAnim()
    {
        clouds[0].DOFade(0.8f, 4f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        clouds[0].rectTransform.DOLocalMoveX(826, 40).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart).SetDelay(1);

        clouds[1].DOFade(0.7f, 6f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        clouds[1].rectTransform.DOLocalMoveX(-784, 20).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart).SetDelay(5);

        clouds[2].DOFade(0.8f, 8f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        clouds[2].rectTransform.DOLocalMoveX(-860, 44).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart).SetDelay(4);

        clouds[3].DOFade(0.6f, 3f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        clouds[3].rectTransform.DOLocalMoveX(834, 36).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart).SetDelay(7);

        clouds[4].DOFade(0.75f, 7f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        clouds[4].rectTransform.DOLocalMoveX(-786, 50).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart).SetDelay(3);

    }

    private void clearItem()
    {
        scoreText.text = "當前得分:"+0;
    }

    private void initGame()
    {
        scoreManager = new ScoreManager();   //每一局开始时创建一个计分管理器
        // Priming the counter to updateTime makes the first tick run on the first Normal frame.
        timeCounter = updateTime;

        snakeHead = Instantiate(itemPre.gameObject).GetComponent<SnakeItem>();
        snakeHead.transform.SetParent(bgLayer, false); snakeHead.transform.SetAsFirstSibling();
        // The head starts at row 5, col 5, which getLocalPosByRowAndCol maps to (275, 525) with
        // the default mapHeigth of 800.
        snakeHead.s_row = 5; snakeHead.s_col = 5; snakeHead.transform.localPosition = getLocalPosByRowAndCol(snakeHead.s_row, snakeHead.s_col);
        snakeHead.des = snakeHead.transform.localPosition;
        snakeHead.s_type = SnakeType.Head;

        //蛇头换动态背景
        var snakeHeadAnimor = snakeHead.gameObject.AddComponent<Animator>();
        snakeHeadAnimor.runtimeAnimatorController = playAtor;
        snakeHead.img.SetNativeSize();
        // Keeps the native aspect ratio at a fixed height of 70: a 70x70 sprite becomes 80x70, a
        // 140x70 one 160x70.
        float scale = (snakeHead.img.rectTransform.sizeDelta.x) / (snakeHead.img.rectTransform.sizeDelta.y);
        snakeHead.img.rectTransform.sizeDelta = new Vector2(80*scale, 70);  //统一蛇头和身体宽高 不然会歪体

        // Both direction holders start at the head's own heading so the first tick doesn't turn
        // it.
        currentJoySticDir = snakeHead.s_dir;
        tempDir = currentJoySticDir;

        food = Instantiate(itemPre.gameObject).GetComponent<SnakeItem>();
        food.transform.SetParent(thingsLayer, false); food.transform.SetAsLastSibling();

        GameObject m_appleEffect = Instantiate(appleEffect);
        m_appleEffect.transform.SetParent(food.transform, false);
        // Receives the body list and every item list so placement can take the occupied cells into
        // account.
        food.GoRandomPosition(snakeBodys, faecesList,bombList,changeList,unKnownList);

        food.img.overrideSprite = appleImage;
        //苹果尺寸扩大
        food.img.rectTransform.sizeDelta = new Vector2(food.img.rectTransform.sizeDelta.x * 1.3f,
            food.img.rectTransform.sizeDelta.y * 1.3f);
        food.s_dir = SnakeDir.None;
        food.s_type = SnakeType.Food;
    }

    /// <summary>
    /// Only the food is destroyed here. Clearing the listeners before adding upLoadScore keeps a
    /// click from starting another round through the old lambda.
    /// </summary>
    public void GameOver()
    {
        AppGlobal.UM.playAudio(gameOverClip, false);
        s_state = SnakeGameState.Dead;
        js.joyEnable = false;
        startPanel.transform.Find("TipsText").GetComponent<Text>().text = "遊戲結束\n本輪遊戲你獲得了" + scoreManager.getScore()+"分";
        beginButton.onClick.RemoveAllListeners();
        beginButton.transform.Find("Text").GetComponent<Text>().text = "退出";
        beginButton.onClick.AddListener(upLoadScore);
        startPanel.SetActive(true);
        Destroy((food.gameObject));
    }

    [HideInInspector]
    public OtherGameManager otherGameManager;

    // just gameover and close game level
    private void upLoadScore() {

        // GameExit runs as the callback of the upload.
        otherGameManager.uploadScorce(scoreManager.getScore(), "TanChiShe", GameExit);

        //游戏退出 上传分数
    }

    private ScoreManager scoreManager;
   

    /// <summary>
    /// Pickups and collisions are both tested on the cell the head reached on the previous tick,
    /// before anything moves; food is tested right after the move, so a stone eaten as food leaves
    /// faecesList before the next collision test could see it.
    /// </summary>
    private void UpdateLogic()
    {
        CheckBomb();
        CheckChange();
        CheckUnKnow();

        if (HitRectOrBody())
        {
            GameOver();

        }
        else
        {
            // The heading changes only here, once per tick, so several joystick moves between
            // ticks collapse to the last accepted one.
            snakeHead.s_dir = tempDir;
            // Segments step along their own headings before the head moves; UpdateBodyDir then
            // hands each one the heading of the piece ahead of it.
            for (int i = 0; i < snakeBodys.Count; i++)
            {
                snakeBodys[i].GoWithDir(updateTime);
            }
            snakeHead.GoWithDir(updateTime);
            checkFood();
            UpdateBodyDir();
        }
    }

    public GameObject hunLuan;
    private bool isConfusion = false;
    private Coroutine confusionRoutine;

    private void CheckUnKnow()//吃到问号后 要么加分，要么方向混乱
    {
        if (isUnKnow())
        {
            // Random.Range with ints excludes the upper bound, so 0 and 1 are equally likely.
            int chooseRes = Random.Range(0, 2);
            if (chooseRes== 0)  //加积分
            {
                int score = scoreManager.addScore("800|");
                scoreText.text = "當前得分:" + score;

                GameObject m_eatFruitEffect = Instantiate(xiaochuEffPre);
                m_eatFruitEffect.transform.SetParent(thingsLayer, false);

                m_eatFruitEffect.transform.localPosition = snakeHead.des;
                Destroy(m_eatFruitEffect, 1);
            }
            else//迷离五秒
            {
                // First confusion: attach the dizzy effect to the head and start a five-second
                // timer that clears isConfusion.
                if (!isConfusion)
                {
                    isConfusion = true;
                    xuanYunGo = Instantiate(hunLuan);
                    xuanYunGo.transform.SetParent(snakeHead.transform, false);

                    RectTransform hunluanRect = xuanYunGo.transform.GetChild(0).GetComponent<RectTransform>();
                    hunluanRect.localPosition = new Vector3(0, 46.2f, 0);
                    hunluanRect.localScale = new Vector3(0.5f, 0.5f,1);
                    confusionRoutine = StartCoroutine(ConfusionReturn(xuanYunGo));
                    snakeHead.Reciprocal();
                }
                else
                {
                    // Already confused: restart the timer on the same effect object, so another
                    // pickup extends confusion to five seconds from now rather than stacking
                    // effects.
                    if (confusionRoutine != null)
                    {
                        StopCoroutine(confusionRoutine);
                    }
                    confusionRoutine = StartCoroutine(ConfusionReturn(xuanYunGo));
                    snakeHead.StopReciprocal();
                    snakeHead.Reciprocal();
                }
            }
        }
    }

    GameObject xuanYunGo;
    /// <summary>
    /// Removes and destroys the first unknown item on the head's cell; at most one is consumed per
    /// tick.
    /// </summary>
    private bool isUnKnow()
    {
        int headRowPos = snakeHead.s_row;
        int headColPos = snakeHead.s_col;

        for (int i = 0; i < unKnownList.Count; i++)
        {
            if (unKnownList[i].s_col == headColPos && unKnownList[i].s_row == headRowPos)
            {
                //吃到问号
                Destroy(unKnownList[i].gameObject);
                unKnownList.Remove(unKnownList[i]);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Ends confusion after five seconds; a coroutine stopped early leaves isConfusion set until
    /// the new one finishes.
    /// </summary>
    IEnumerator ConfusionReturn(GameObject effect)
    {
        yield return new WaitForSeconds(5f);
        isConfusion = false;
        Destroy(effect);
    }

    private bool isStoneToFood;
    /// <summary>
    /// Turns every current faeces obstacle into an apple-looking, edible stone for five seconds. A
    /// second pickup cancels the pending StoneReturn, re-copies faecesList so obstacles spawned in
    /// the meantime are included, and restarts the five seconds.
    /// </summary>
    private void CheckChange()
    {
        if (isChange())
        {
            if (!isStoneToFood)
            {
                isStoneToFood = true;
                //处于未变时 吃到变化道具
                stoneChangeList = new List<SnakeItem>(faecesList);
                // The list is a copy, not an alias: eating a stone removes it from both lists by
                // the same index.
                for (int i = 0; i < stoneChangeList.Count; i++)
                {
                    stoneChangeList[i].img.overrideSprite = appleImage;
                    stoneChangeList[i].Reciprocal();
                }
                Invoke("StoneReturn",5);
            }
            else
            {
              //处于变化时 吃到变化道具
                CancelInvoke();
                stoneChangeList.Clear();
                stoneChangeList = new List<SnakeItem>(faecesList);
                int k = 0;
                for (int i = 0; i < stoneChangeList.Count; i++)
                {
                    k = i;
                    stoneChangeList[k].img.overrideSprite = appleImage;
                    stoneChangeList[k].StopReciprocal();
                    stoneChangeList[i].Reciprocal();
                }
                Invoke("StoneReturn", 5);
            }
        }
    }

    private bool isChange()
    {
        int headRowPos = snakeHead.s_row;
        int headColPos = snakeHead.s_col;

        for (int i = 0; i < changeList.Count; i++)
        {
            if (changeList[i].s_col == headColPos && changeList[i].s_row == headRowPos)
            {
                //吃到变化道具
                Destroy(changeList[i].gameObject);
                changeList.Remove(changeList[i]);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Restores the faeces sprite on all obstacles, including any spawned during the window, and
    /// ends edibility.
    /// </summary>
    private void StoneReturn()
    {
        for (int i = 0; i < faecesList.Count; i++)
        {
            faecesList[i].img.overrideSprite = faecesImage;
        }
        stoneChangeList.Clear();
        isStoneToFood = false;
    }

    /// <summary>
    /// A bomb destroys every faeces obstacle within three cells on both axes, a 7x7 square: a bomb
    /// at row 5, col 5 clears rows 2 to 8 by cols 2 to 8. The loop runs backward so removals don't
    /// shift entries not yet visited, and the sound plays once per obstacle destroyed.
    /// </summary>
    private void CheckBomb()
    {
        int bombColPos=0;
        int bombRowPos=0;
        int bombNum=0;
        if (isBomb(ref bombColPos, ref bombRowPos,ref bombNum))
        {
            for (int i = faecesList.Count-1; i >= 0; i--)
            {
                
                if (Mathf.Abs(faecesList[i].s_col - bombColPos) < 4 && (Mathf.Abs(faecesList[i].s_row - bombRowPos) < 4))
                {
                    GameObject m_eatFruitEffect = Instantiate(bombEffect);
                    m_eatFruitEffect.transform.SetParent(thingsLayer, false);
                    m_eatFruitEffect.transform.position = faecesList[i].transform.position;
                    Destroy(m_eatFruitEffect, 0.9f);

                    Destroy(faecesList[i].gameObject);
                    // Keeps stoneChangeList aligned with faecesList; an index past its length
                    // belongs to an obstacle spawned after the last change pickup, which has no
                    // twin.
                    if (i < stoneChangeList.Count)
                    {
                        stoneChangeList.RemoveAt(i);
                    }
                    faecesList.Remove(faecesList[i]);
                    AppGlobal.UM.playAudio(bombClip, false);
                }
            }

            // bombNum was found before the loop and bombList isn't touched inside it, so the index
            // still points at the eaten bomb.
            Destroy(bombList[bombNum].gameObject);
            bombList.Remove(bombList[bombNum]);
        }
    }

    /// <summary>
    /// Reports the first bomb on the head's cell through the ref parameters without removing it;
    /// CheckBomb removes it afterwards.
    /// </summary>
    private bool isBomb(ref int bombCol, ref int bombRow,ref int bombNum)
    {
        int headRowPos = snakeHead.s_row;
        int headColPos = snakeHead.s_col;

        for (int i = 0; i < bombList.Count; i++)
        {
            if (bombList[i].s_col == headColPos && bombList[i].s_row == headRowPos)
            {
                //吃到炸弹
                bombCol = bombList[i].s_col;
                bombRow = bombList[i].s_row;
                bombNum = i;
                return true;
            }
        }
        return false;
    }

    int productRow;
    int productCol;
    bool propPastHave;
    bool bombPastNum;
    bool changePastNum;
    bool unKnownPastNum;

    /// <summary>
    /// Real food relocates after eating; a stone eaten as food scores the same but leaves the apple
    /// where it is. A tick without eating drops the oldest recorded spawn cell.
    /// </summary>
    private void checkFood()
    {
        if (snakeHead.s_row == food.s_row && snakeHead.s_col == food.s_col)
        {
            //吃到果实
            EatFood(false);
            int score = scoreManager.addScore(scoreOfFood);
            scoreText.text = "當前得分:" + score;
        }
        else if (isStoneToFood&&EatStoneChange())  //如果石头变食物，吃到石头需要再+分
        {
            EatFood(true);
            int score = scoreManager.addScore(scoreOfFood);
            scoreText.text = "當前得分:" + score;
        }else if (productColList.Count != 0 && productRowList.Count != 0)
        {
            productColList.Remove(productColList[0]);
            productRowList.Remove(productRowList[0]);
        }

    }

    /// <summary>
    /// Uses index i for both lists, which holds only while stoneChangeList mirrors the start of
    /// faecesList.
    /// </summary>
    private bool EatStoneChange()
    {
        int headRowPos = snakeHead.s_row;
        int headColPos = snakeHead.s_col;

        for (int i = 0; i < stoneChangeList.Count; i++)
        {
            if (stoneChangeList[i].s_col == headColPos && stoneChangeList[i].s_row == headRowPos)
            {
                //吃到石头
                Destroy(stoneChangeList[i].gameObject);
                stoneChangeList.Remove(stoneChangeList[i]);
                faecesList.Remove(faecesList[i]);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Reads the number before the first '|', so "150|" gives 150; float.Parse throws
    /// FormatException if that part isn't a number.
    /// </summary>
    public float getfloat(string hp)
    {
        float fs = float.Parse(hp.Split('|')[0]);
        return fs;
    }

    /// <summary>
    /// Checks every body segment and every faeces obstacle, stones shown as apples included,
    /// without stopping at the first match.
    /// </summary>
    private bool HitRectOrBody()
    {
        bool hit = false;
        int headRowPos = snakeHead.s_row;
        int headColpos = snakeHead.s_col;
        for (int i = 0; i < snakeBodys.Count; i++)
        {

            if (snakeBodys[i].s_row == headRowPos && snakeBodys[i].s_col == headColpos)
            {
                hit = true;
            }
        }

        for (int i = 0; i < faecesList.Count; i++)
        {
            if (faecesList[i].s_row == headRowPos && faecesList[i].s_col == headColpos)
            {
                hit = true;
            }
        }
        return hit;
    }

    private SnakeDir tempDir;
    private float gametime = 0;
  

    private void Update()
    {
        if (s_state != SnakeGameState.Normal)
        {
            return;
        }
 
        // A joystick heading whose enum value differs from the head's by exactly 2 is ignored,
        // which is how a direct reversal is blocked.
        if (Mathf.Abs(currentJoySticDir - snakeHead.s_dir) != 2)
        {
            tempDir = currentJoySticDir;
        }
        timeCounter += Time.deltaTime;
        gametime += Time.deltaTime;
        if (timeCounter >= updateTime)
        {
            // Resetting to 0 instead of subtracting updateTime drops any surplus, so ticks drift
            // slightly later than the interval.
            timeCounter = 0;
            UpdateLogic();
            if (updateTime <= 0)
            {
                updateTime = 0;
            }
        }
        // The tick interval shrinks linearly with play time and bottoms out at 0.1 s after 500 s:
        // at 100 s it is 0.17 - 0.014 = 0.156 s. This overwrites the inspector value from the
        // first Normal frame on.
        updateTime = 0.17f - gametime * 0.00014f;
        if (updateTime <= 0.1f)
        {
            updateTime = 0.1f;
        }
    }

    /// <summary>
    /// Shifts headings from the tail toward the front so each segment takes the one its predecessor
    /// had; segment 0 takes the head's.
    /// </summary>
    private void UpdateBodyDir()
    {
        if (snakeBodys.Count >= 1)
        {
            for (int i = snakeBodys.Count - 1; i >= 1; i--)
            {
                snakeBodys[i].s_dir = snakeBodys[i - 1].s_dir;
            }
            snakeBodys[0].s_dir = snakeHead.s_dir;
        }
    }
  
    /// <summary>
    /// Adds a segment behind the current tail, records where a new item could go, and on every
    /// growth except the first spawns either a prop or a faeces obstacle there. isStone true means
    /// a stone was eaten, so the real apple keeps its place.
    /// </summary>
    public void EatFood(bool isStone)
    {
        SnakeItem item = Instantiate(itemPre.gameObject).GetComponent<SnakeItem>();
        item.transform.SetParent(bgLayer, false); item.transform.SetAsFirstSibling();
        item.s_type = SnakeType.Body;
        // Picks icon 1 to 7; the upper bound of int Random.Range is exclusive.
        int aa = Random.Range(1, 8);
        item.img.overrideSprite = AssetManager.instance.LoadAssetImg("wupinicon" + aa, aa.ToString());
        item.s_dir = snakeHead.s_dir;
        // First placed behind the head; that position stands when the snake has no body yet.
        setRowAndColtByDir(item, snakeHead);
        item.transform.localPosition = getLocalPosByRowAndCol(item.s_row, item.s_col);
        if (snakeBodys.Count > 0)
        {
            SnakeItem lastBody = snakeBodys[snakeBodys.Count - 1];
            item.s_dir = lastBody.s_dir;
            setRowAndColtByDir(item, lastBody);
            // The spawn cell starts as the new tail cell.
            productRow =item.s_row;
            productCol = item.s_col;

            var idx = snakeBodys.Count;
            // If that cell equals the oldest recorded spawn cell, the spawn moves onto a body
            // segment counted back from the end by the number of recorded entries: with 4 segments
            // and 2 entries it uses segment 2.
            if (productColList.Count != 0 && productRowList.Count != 0 && productRow == productRowList[0] && productCol == productColList[0])
            {
                productRow = snakeBodys[idx - productRowList.Count].s_row;
                productCol = snakeBodys[idx - productColList.Count].s_col;
            }

            item.transform.localPosition = getLocalPosByRowAndCol(item.s_row, item.s_col);


            // One chance in four of a prop, otherwise a faeces obstacle.
            int productNum = Random.Range(0, 4);
            propPastHave = false;
            for (int i = 0; i < pastProduct.Count; i++)
            {
                //判断最近几次有没有道具
                 if(pastProduct[i]==1)
                {
                    propPastHave = true;
                    break;
                }
                print(pastProduct);
            }
            // Once the window holds five outcomes and none was a prop, a prop is forced.
            if (pastProduct.Count>4&&!propPastHave)
            {
                productNum = 0;
                
            }

            if (productNum == 0)
            {
                makeProp();
                pastProduct.Add(1);
            }
            else
            {
                Product(productRow, productCol, faecesImage, faecesList);
                pastProduct.Add(2);
            }
            // Trims the window to the last five outcomes.
            if(pastProduct.Count>5)
            pastProduct.RemoveAt(0);
        }

        snakeBodys.Add(item);
        // Recorded even on the first growth, when productRow and productCol still hold their
        // previous values.
        productRowList.Add(productRow);
        productColList.Add(productCol);
        if (!isStone)
        {
           food.GoRandomPosition(snakeBodys, faecesList, bombList, changeList, unKnownList);
        }
        AppGlobal.UM.playAudio(eatClip, false);

        GameObject m_eatFoodEffect = Instantiate(xiaochuEffPre);
        m_eatFoodEffect.transform.SetParent(thingsLayer, false);
        m_eatFoodEffect.transform.localPosition = snakeHead.des;

        Destroy(m_eatFoodEffect, 1.2f);
    }

    /// <summary>
    /// Picks a bomb, change or unknown prop with equal odds, but once the last three props are
    /// known, a kind missing from them is forced. The checks run in the order change, bomb,
    /// unknown, so the last missing one wins: after three bombs, change and unknown are both
    /// missing and unknown is made.
    /// </summary>
    private void makeProp()
    {
        int m_productNum = Random.Range(1, 4);

        bombPastNum = false;
        changePastNum = false;
        unKnownPastNum = false;
        
        for (int i = 0; i < pastProp.Count; i++)
        {
            switch(pastProp[i])
            {
                case 1:
                    bombPastNum=true;
                    break;
                case 2:
                    changePastNum = true; 
                    break;
                case 3:
                    unKnownPastNum = true;
                    break;
            }
        }

        if (pastProp.Count == 3 && !changePastNum)
        {
            m_productNum = 2; //如果前三个都没改变 生成改变
        }

        if (pastProp.Count == 3 && !bombPastNum)
        {
            m_productNum = 1;//如果前三次没有炸弹 将第四次改变为炸弹生成
        }

        if (pastProp.Count == 3 && !unKnownPastNum)
        {
            m_productNum = 3;
        }

        if(m_productNum==1)
        {
            Product(productRow, productCol, bombImage, bombList);
            pastProp.Add(1);
        }
        else if(m_productNum==2)
        {
            Product(productRow, productCol, changeImage, changeList);
            pastProp.Add(2);
        }
        else if (m_productNum == 3)
        {
            Product(productRow, productCol, unknownImage, unKnownList);
            pastProp.Add(3);
        }

        // Keeps the last three prop kinds.
        if (pastProp.Count > 3)
        {
            pastProp.RemoveAt(0);
        }
    }

    /// <summary>
    /// Creates an item on thingsLayer at the given cell and registers it in productList; making it
    /// the first sibling draws it behind the layer's other children, such as the food.
    /// </summary>
    private void Product(int row, int col, Sprite productImage, List<SnakeItem> productList)
    {
        SnakeItem item = Instantiate(itemPre.gameObject).GetComponent<SnakeItem>();
        item.transform.SetParent(thingsLayer, false); item.transform.SetAsFirstSibling(); 
        item.img.overrideSprite = productImage;
        item.s_row = row;
        item.s_col = col;
        productList.Add(item);
        item.transform.localPosition = getLocalPosByRowAndCol(row, col);
    }

    /// <summary>
    /// Puts des on the cell behind source, against source's heading; rows grow downward, so Up adds
    /// a row and Left adds a column. None leaves des on source's cell.
    /// </summary>
    private void setRowAndColtByDir(SnakeItem des, SnakeItem source)
    {
        int row = source.s_row;
        int col = source.s_col;

        switch (source.s_dir)
        {
            case SnakeDir.None:
                break;
            case SnakeDir.Up:
                row = row + 1;
                break;
            case SnakeDir.Down:
                row = row - 1;
                break;
            case SnakeDir.Left:
                col = col + 1;
                break;
            case SnakeDir.Right:
                col = col - 1;
                break;
        }
        des.s_row = row;
        des.s_col = col;
    }

    /// <summary>
    /// Cells are 50 units wide and the result is the cell centre, with x growing with col and y
    /// falling as row grows: row 0, col 0 with mapHeigth 800 maps to (25, 775).
    /// </summary>
    private Vector3 getLocalPosByRowAndCol(int row, int col)
    {
        return new Vector3(50 * col + 25, mapHeigth - (1 + row) * 50 + 25, 0);
    }

    /// <summary>
    /// Local-space step to the cell behind one moving in d, matching setRowAndColtByDir.
    /// </summary>
    private Vector3 getOffsetByDir(SnakeDir d)
    {
        Vector3 des = Vector3.zero;
        switch (d)
        {
            case SnakeDir.None:
                break;
            case SnakeDir.Up:
                des = new Vector3(0, -50, 0);
                break;
            case SnakeDir.Down:
                des = new Vector3(0, 50, 0);
                break;
            case SnakeDir.Left:
                des = new Vector3(50, 0, 0);
                break;
            case SnakeDir.Right:
                des = new Vector3(-50, 0, 0);
                break;
        }
        return des;
    }

    public bool haveGuide = false;

    /// <summary>
    /// The first joystick movement closes the guide, once per instance.
    /// </summary>
    private void OnJoyStickMove(Vector2 vec)
    {
        if (!haveGuide)
        {
            haveGuide = true;
            guide.closeGuide();
        }
        currentJoySticDir = getStateByVec(vec);
    }

    /// <summary>
    /// Inputs of length 0.05 or less keep the previous direction. The larger axis decides,
    /// horizontal on a tie, and while confused each result is reversed.
    /// </summary>
    private SnakeDir getStateByVec(Vector2 v)
    {
        if (v.magnitude <= 0.05f) return currentJoySticDir;
        SnakeDir d = SnakeDir.None;
        if (Mathf.Abs(v.x) >= Mathf.Abs(v.y))
        {
            if (v.x > 0)
            {
                d = isConfusion ? SnakeDir.Left : SnakeDir.Right;
            }
            else
            {
                d = isConfusion ? SnakeDir.Right : SnakeDir.Left;
            }
        }
        else
        {
            if (v.y > 0)
            {
                d = isConfusion ? SnakeDir.Down : SnakeDir.Up;
            }
            else
            {
                d = isConfusion ? SnakeDir.Up : SnakeDir.Down;
            }
        }
        return d;
    }

    /// <summary>
    /// Hands this game object to otherGameManager for teardown; used both after the upload and from
    /// the quit dialog.
    /// </summary>
    private void GameExit() {

        otherGameManager.DestoryGame(gameObject);
    }

    public RuntimeAnimatorController playAtor;

    /// <summary>
    /// Asks for confirmation, then exits through GameExit without uploading the score.
    /// </summary>
    public void exitShouSnack()
    {
        AppGlobal.UM.dialogisOK.openDialog("本論分數將不會上傳，確定要退出遊戲嗎？",
            "確定", "取消", new DialogisOK.DialogDelegate(GameExit),null);
    }
}
