/*
 * Player controller for a grid-based bomb game drawn on a UI canvas. Each frame Update turns WASD
 * keys (on Windows) or the dirKey value (elsewhere) into a facing direction and a Walk or Idle
 * state; the actual stepping is done through goWalk, resertWalk and VerticalOffset, with canGo
 * undoing any step that overlaps a wall, a _girds entry or a ready bomb. initPlayerData must run
 * before movement, bomb placement or collision, because it sets the cell size and map height those
 * methods convert with. Bomb placement, range and count pickups, a timed speed boost and HP with a
 * short invincibility blink all update UI texts fetched from BombGameCtrl.instance in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BombPlayerCtrl : MonoBehaviour
{
    /// <summary>
    /// baseSpeed is the speed restored when a boost ends; walkSpeed is the value the movement
    /// methods read. initPlayerData overwrites both.
    /// </summary>
    public float baseSpeed = 2;
    public float walkSpeed = 2;

    /// <summary>
    /// Read by Update on non-Windows platforms: 0 stops, 1 up, 2 right, 3 down, 4 left; any other
    /// value calls nothing, so state and direction stay as they were.
    /// </summary>
    public int dirKey = 0;
    public Image showImg;

    /// <summary>
    /// Cell size and map height copied in initPlayerData; used to place the player and bombs and to
    /// turn positions back into grid indices.
    /// </summary>
    private float _girdWidth;
    private float _girdHeight;
    private float _mapHeight;

    /// <summary>
    /// Fitted body size from initPlayerData; getCollisionRect derives its box from these.
    /// </summary>
    private float _width;
    private float _height;

    /// <summary>
    /// 当前放置数量
    /// </summary>
    public int currentBombCount;
    /// <summary>
    /// 等级 0-Max3
    /// </summary>
    private int level;
    /// <summary>
    /// Cap for level, recomputed as stageLv + 1 in initPlayerData, so the bomb count shown (level +
    /// 1) tops out at stageLv + 2.
    /// </summary>
    private int levelMax = 3;

    /// <summary>
    /// 前三关 Max 2 三连 2，3，4
    /// </summary>
    private int powMax = 2;

    /// <summary>
    /// 真正的火力等级 0-Max？
    /// </summary>
    private int _powFWLv;

    /// <summary>
    /// Each new bomb copies this as its fwLevel; the tip text shows it plus one.
    /// </summary>
    public int powFWLv
    {
        get
        {
            return _powFWLv;
        }

        set
        {
            _powFWLv = value;
        }
    }

    /// <summary>
    /// Dead makes OnJoyStickMove, OnJoyStickEnd and dropBombPos return early, so input cannot
    /// revive the state.
    /// </summary>
    public Bomb_State playerState { get; set; }
    public Bomb_Direction playerDir { get; set; }

    private MEat_JoyStick js;

    private Vector2 size;
    private Vector2 moveDir = new Vector2();

    public Bomb bombPrefab;


    private GameObject prowTips;
    private Text prowTipsText;

    private GameObject CountTips;
    private Text countTipsText;

    private Text SpeedTime;

    /// <summary>
    /// Set for 0.7 s after each hit; while set, isDeadByHurt ignores damage.
    /// </summary>
    private bool isInvincible;
    private Tween invincibleTween;

    public int harm { get; set; }

    #region 血量
    [SerializeField] private int hp_Max = 5;
    [SerializeField] private int currentHp = 5;

    public int Hp_Max
    {
        get
        {
            return hp_Max;
        }

        set
        {
            hp_Max = value;
        }
    }

    public int CurrentHp
    {
        get
        {
            return currentHp;
        }

        set
        {
            currentHp = value;
        }
    }
    public Slider slider;

    #endregion

    /// <summary>
    /// Cross-axis nudge worked out by VerticalOffset on each call.
    /// </summary>
    Vector2 deviation = Vector2.zero;

    /// <summary>
    /// Reads tip objects from BombGameCtrl.instance, so that instance must already exist when this
    /// component awakes.
    /// </summary>
    void Awake()
    {
        prowTips = BombGameCtrl.instance.prowTips;
        prowTipsText = prowTips.transform.Find("Text").GetComponent<Text>();
        CountTips = BombGameCtrl.instance.CountTips;
        countTipsText = CountTips.transform.Find("Text").GetComponent<Text>();
        prowTipsText.text = "爆炸范圍X" + (powFWLv + 1);
        countTipsText.text = "炸彈數量X" + (level + 1);
        SpeedTime = BombGameCtrl.instance.transform.Find("UILayer/PropTips/SpeedTime").GetComponent<Text>();
        SpeedTime.text = string.Empty;
        prowTips.transform.parent.gameObject.SetActive(true);

        playerState = Bomb_State.Idle;
        SetDir(Bomb_Direction.RIGHT);

        currentBombCount = 0;

        // Endless yoyo between the current colour and 40% alpha every 0.1 s; created paused so
        // only Invincible plays it.
        invincibleTween = (showImg.DOColor(new Color(1, 1, 1, 0.4f), 0.1f)).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        invincibleTween.Pause();
    }

    /// <summary>
    /// Sizes the body from the cell. With no sprite it takes 80% × 90% of the cell. With a sprite,
    /// the native size is scaled so the longer side fills the cell: native 100×200 in a 64×64 cell
    /// gives t = 0.32, height 64, width 32.
    /// </summary>
    public void initPlayerData(float w, float h, int row, int col, float mapHeight, float speed, int initHp, int harm = 1)
    {
        _girdWidth = w;
        _girdHeight = h;
        _mapHeight = mapHeight;
        if (showImg.overrideSprite == null)
        {
            _width = w * 0.8f;
            _height = h * 0.9f;
            size = new Vector2(_width, _height);
        }
        else
        {
            showImg.SetNativeSize();
            size = showImg.GetComponent<RectTransform>().sizeDelta;
            if (size.y >= size.x)
            {
                float t = _girdHeight / size.y;
                _height = _girdHeight;
                _width = size.x * t;
            }
            else
            {
                float t = _girdWidth / size.x;
                _width = _girdWidth;
                _height = size.y * t;
            }
            size = new Vector2(_width, _height);
        }

        // The image is drawn at 75% of the fitted size, while collision keeps using the full
        // _width and _height.
        showImg.GetComponent<RectTransform>().sizeDelta = size * 0.75f;
        transform.Find("Shadow").GetComponent<RectTransform>().sizeDelta = new Vector2(size.x * 0.5f, size.y * 0.1f);

        // x is the centre of column col; y is the bottom of row row measured down from the map
        // top, raised 20 units. Example: col 2, w 64 gives x = 160.
        float x = (col + 0.5f) * w;
        float y = mapHeight - (row + 1) * h;
        this.transform.localPosition = new Vector3(x, y + 20, 0);

        // Stage 1 gives levelMax 2 and powMax 1; each later stage adds one to both.
        levelMax = 2 + (BombGameCtrl.instance.stageLv - 1);

        powMax = 1 + (BombGameCtrl.instance.stageLv - 1);
        powFWLv = 0;
        level = 0;
        currentBombCount = 0;
        prowTipsText.text = "爆炸范圍X" + (powFWLv + 1);
        countTipsText.text = "炸彈數量X" + (level + 1);

        Hp_Max = initHp;
        CurrentHp = Hp_Max;
        updateSlider();

        showImg.transform.DOLocalMoveY(6, 0.8f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        baseSpeed = speed;
        walkSpeed = speed;
        this.harm = harm;
        // Ends a running jiaSu so it cannot later reset walkSpeed after the speed set just above.
        this.StopAllCoroutines();
    }

    public void setSprite(Sprite sp)
    {
        showImg.overrideSprite = sp;
    }

    /// <summary>
    /// On Windows the keys are checked in W, S, A, D order, so W wins when several are held;
    /// moveDir is zeroed after each call, so releasing every key yields Idle on the next frame.
    /// </summary>
    private void Update()
    {

        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (Input.GetKey(KeyCode.W))
            {
                moveDir.y = 1;
                moveDir.x = 0;
            }
            else if (Input.GetKey(KeyCode.S))
            {
                moveDir.y = -1;
                moveDir.x = 0;
            }
            else if (Input.GetKey(KeyCode.A))
            {
                moveDir.y = 0;
                moveDir.x = -1;
            }
            else if (Input.GetKey(KeyCode.D))
            {
                moveDir.y = 0;
                moveDir.x = 1;
            }

            OnJoyStickMove(moveDir);
            moveDir = Vector2.zero;
        }
        else
        {
            if (dirKey == 0)
            {
                moveDir = Vector2.zero;
                OnJoyStickMove(moveDir);
            }
            if (dirKey == 1)
            {
                moveDir.y = 1;
                moveDir.x = 0;
                OnJoyStickMove(moveDir);
            }
            if (dirKey == 2)
            {
                moveDir.y = 0;
                moveDir.x = 1;
                OnJoyStickMove(moveDir);
            }
            if (dirKey == 3)
            {
                moveDir.y = -1;
                moveDir.x = 0;
                OnJoyStickMove(moveDir);
            }
            if (dirKey == 4)
            {
                moveDir.y = 0;
                moveDir.x = -1;
                OnJoyStickMove(moveDir);
            }
        }
    }

    #region 操纵

    private void OnJoyStickMove(Vector2 vec)
    {
        // A vector of length 0.2 or less counts as released.
        if (vec.magnitude <= 0.2f)
        {
            OnJoyStickEnd();
        }
        else
        {
            if (playerState == Bomb_State.Dead)
                return;
            SetDir(getStateByVec(vec));
            playerState = Bomb_State.Walk;
        }
    }

    private void OnJoyStickEnd()
    {
        if (playerState == Bomb_State.Dead)
            return;
        playerState = Bomb_State.Idle;
    }

    /// <summary>
    /// Exact diagonals fall to UP or DOWN because those tests use &lt;= 45 while left and right use
    /// &lt; 45: (1,1) is 45° from right, fails &lt; 45, and then passes &lt;= 45 against up.
    /// </summary>
    Bomb_Direction getStateByVec(Vector2 v)
    {
        Bomb_Direction dir = Bomb_Direction.RIGHT;
        if (Vector2.Angle(v, new Vector2(1, 0)) < 45)
        {
            dir = Bomb_Direction.RIGHT;
        }
        else if (Vector2.Angle(v, new Vector2(0, 1)) <= 45)
        {
            dir = Bomb_Direction.UP;
        }
        else if (Vector2.Angle(v, new Vector2(-1, 0)) < 45)
        {
            dir = Bomb_Direction.LEFT;
        }
        else if (Vector2.Angle(v, new Vector2(0, -1)) <= 45)
        {
            dir = Bomb_Direction.DOWN;
        }
        return dir;
    }

    /// <summary>
    /// Only LEFT and RIGHT change the rotation: a 180° turn about Y mirrors the sprite, and the
    /// slider's rotation is set back so the HP bar is not mirrored. UP and DOWN keep the last
    /// horizontal facing.
    /// </summary>
    public void SetDir(Bomb_Direction d)
    {
        if (playerDir != d)
        {
            playerDir = d;
            switch (playerDir)
            {
                case Bomb_Direction.LEFT:
                    transform.rotation = Quaternion.Euler(0, 180, 0);
                    slider.transform.rotation = Quaternion.Euler(0, 0, 0);
                    break;
                case Bomb_Direction.RIGHT:
                    transform.rotation = Quaternion.Euler(0, 0, 0);
                    slider.transform.rotation = Quaternion.Euler(0, 0, 0);
                    break;
                default:
                    break;
            }
        }
    }

    #endregion

    /// <summary>
    /// 碰撞
    /// </summary>
    public Rect getCollisionRect()
    {
        // Half the width and 70% of the height, centred on x and starting 15% of that height below
        // the position. Example: _width = _height = 64 gives w 32, h 44.8 and a box from y − 6.72
        // up to y + 29.12.
        float w = _width * 0.5f;
        float h = _height * 0.7f;
        float x = transform.localPosition.x - 0.5f * w;
        float y = transform.localPosition.y;

        return new Rect(x, y - 0.15f * h, w, h * 0.8f);
    }

    #region 移动

    /// <summary>
    /// 移动
    /// </summary>
    public void goWalk()
    {
        // Each step is walkSpeed × 60 × deltaTime, so speed 2 moves 120 units per second whatever
        // the frame rate. No collision is checked here.
        Vector2 move = Vector2.zero;
        switch (playerDir)
        {
            case Bomb_Direction.UP:
                move = new Vector2(0, walkSpeed * 60 * Time.deltaTime);
                break;
            case Bomb_Direction.DOWN:
                move = new Vector2(0, -walkSpeed * 60 * Time.deltaTime);
                break;
            case Bomb_Direction.LEFT:
                move = new Vector2(-walkSpeed * 60 * Time.deltaTime, 0);
                break;
            case Bomb_Direction.RIGHT:
                move = new Vector2(walkSpeed * 60 * Time.deltaTime, 0);
                break;
            default:
                break;
        }
        this.transform.localPosition = new Vector3(transform.localPosition.x + move.x, transform.localPosition.y + move.y, 0);
    }

    /// <summary>
    /// Mirrors goWalk with the same speed and deltaTime, so calling it in the same frame after
    /// goWalk undoes that step.
    /// </summary>
    public void resertWalk()
    {
        Vector2 move = Vector2.zero;
        switch (playerDir)
        {
            case Bomb_Direction.UP:
                move = new Vector2(0, -walkSpeed * 60 * Time.deltaTime);
                break;
            case Bomb_Direction.DOWN:
                move = new Vector2(0, walkSpeed * 60 * Time.deltaTime);
                break;
            case Bomb_Direction.LEFT:
                move = new Vector2(walkSpeed * 60 * Time.deltaTime, 0);
                break;
            case Bomb_Direction.RIGHT:
                move = new Vector2(-walkSpeed * 60 * Time.deltaTime, 0);
                break;
            default:
                break;
        }
        this.transform.localPosition = new Vector3(transform.localPosition.x + move.x, transform.localPosition.y + move.y, 0);
    }

    #endregion

    #region 状态

    /// <summary>
    /// 放置炸彈
    /// </summary>
    public void dropBombPos(int r, int c)
    {
        // Puts no limit on count itself; comparing currentBombCount with getMaxCount is left to
        // the caller.
        if (playerState == Bomb_State.Dead)
            return;
        Bomb bomb = GameObject.Instantiate(bombPrefab);
        bomb.transform.SetParent(BombGameCtrl.instance.gameLayer, false);
        // As first child of gameLayer the bomb is drawn beneath the later siblings.
        bomb.transform.SetAsFirstSibling();
        bomb.setSprite(BombGameCtrl.instance.bombSp[0]);
        bomb.setWHRC(_girdWidth, _girdHeight, r, c, _mapHeight);
        bomb.fwLevel = powFWLv;

        bomb.harm = this.harm;
        bomb.readyBomb(true);
        BombGameCtrl.instance._bombs.Add(bomb);

        currentBombCount++;

        bomb.normalTween.Play();
    }

    /// <summary>
    /// 增加放置的数量上限
    /// </summary>
    public bool addDBCount()
    {
        // Returns false once the cap is reached, including on the pickup that reaches it. With
        // levelMax 2: 0→1 returns true and shows X2; 1→2 returns false and shows X3 MAX.
        level = level + 1;
        if (level >= levelMax)
        {
            level = levelMax;
            countTipsText.text = "炸彈數量X" + (level + 1) + " MAX";
            Emphasize(countTipsText.transform);
            return false;
        }
        else
        {
            countTipsText.text = "炸彈數量X" + (level + 1);
            Emphasize(countTipsText.transform);
        }
        return true;
    }



    public int getMaxCount()
    {
        return level + 1;
    }

    /// <summary>
    /// Truncates toward zero. The result's x holds the index from the vertical position and y the
    /// index from the horizontal one; px 160 with cell width 64 gives y = 2. The 20 added to y here
    /// is on top of the 20 already in the stored position.
    /// </summary>
    public Vector2 getRowAndCol()
    {
        Vector2 v = Vector2.zero;
        float px = this.transform.localPosition.x;
        float py = this.transform.localPosition.y + 20;
        int r = (int)(px / _girdWidth);
        int c = (int)((_mapHeight - py) / _girdHeight);
        v.x = c;
        v.y = r;

        return v;
    }

    public void goDie()
    {
        // State is set to Dead before GameOver runs.
        playerState = Bomb_State.Dead;
        BombGameCtrl.instance.GameOver();
    }

    /// <summary>
    /// Started by name so StopCoroutine("jiaSu") can end an earlier boost; a second pickup restarts
    /// the 10 s count at 1.3 × baseSpeed rather than stacking.
    /// </summary>
    public void openExtraSpeed()
    {
        walkSpeed = baseSpeed * 1.3f;
        this.StopCoroutine("jiaSu");
        this.StartCoroutine("jiaSu");
    }

    private IEnumerator jiaSu()
    {
        int time = 10;
        while (time > 0)
        {
            SpeedTime.text = "加速 " + time + "s";
            yield return new WaitForSeconds(1);
            time--;
        }
        SpeedTime.text = string.Empty;
        walkSpeed = baseSpeed;
    }

    /// <summary>
    /// Clamped at powMax. With powMax 1 the first pickup sets 1 and shows X2 Max.
    /// </summary>
    public void addPowLv()
    {
        powFWLv = powFWLv + 1;
        string addStr = string.Empty;
        if (powFWLv >= powMax)
        {
            powFWLv = powMax;
            addStr = " Max";
        }

        prowTipsText.text = "爆炸范圍X" + (powFWLv + 1) + addStr;
        Emphasize(prowTipsText.transform);

    }

    private void Emphasize(Transform t)
    {
        // Scale is reset first so repeated calls pop to 1.5 from 1 rather than compounding.
        t.localScale = Vector3.one;
        t.localScale = t.localScale * 1.5f;
        t.DOScale(Vector3.one, 0.6f).SetEase(Ease.Flash);
    }

    public void isDeadByHurt(int damage)
    {
        // Hits during the invincibility window and non-positive damage are ignored.
        if (isInvincible || damage <= 0)
            return;

        CurrentHp -= damage;

        // Started even on a lethal hit, before death is checked.
        Invincible();

        if (currentHp <= 0)
        {
            currentHp = 0;
            goDie();
            updateSlider();
        }
        else
        {
            updateSlider();
        }
    }

    private void updateSlider()
    {
        slider.value = (float)CurrentHp / (float)Hp_Max;
        slider.GetComponentInChildren<Text>().text = CurrentHp + "/" + Hp_Max;
    }

    private void Invincible()
    {
        isInvincible = true;
        invincibleTween.Play();
        // Invoked by name after 0.7 s; each hit that gets through the check above schedules its
        // own call.
        this.Invoke("StopInvincible", 0.7f);
    }

    private void StopInvincible()
    {
        isInvincible = false;
        invincibleTween.Pause();
        // Pausing can leave the image mid-blink, so full white is restored.
        showImg.color = Color.white;
    }


    /// <summary>
    /// Acts only while v2 is still ahead along the facing or level with it. Past the 20-unit band,
    /// it moves the player further from v2 on the cross axis at 60% of walk speed. Within the band
    /// the offset stays zero and canGo just rechecks the current position.
    /// </summary>
    public void VerticalOffset(Vector2 v2)
    {
        deviation = Vector2.zero;

        switch (playerDir)
        {
            case Bomb_Direction.LEFT:

                if (this.transform.localPosition.x < v2.x)
                    return;
                if (this.transform.localPosition.y < v2.y - 20)
                    deviation = new Vector2(0, -(walkSpeed * 0.6f * 60 * Time.deltaTime));
                if (this.transform.localPosition.y > v2.y + 20)
                    deviation = new Vector2(0, walkSpeed * 0.6f * 60 * Time.deltaTime);

                break;

            case Bomb_Direction.RIGHT:

                if (this.transform.localPosition.x > v2.x)
                    return;
                if (this.transform.localPosition.y < v2.y - 20)
                    deviation = new Vector2(0, -(walkSpeed * 0.6f * 60 * Time.deltaTime));
                if (this.transform.localPosition.y > v2.y + 20)
                    deviation = new Vector2(0, walkSpeed * 0.6f * 60 * Time.deltaTime);

                break;

            case Bomb_Direction.UP:

                if (this.transform.localPosition.y > v2.y)
                    return;
                if (this.transform.localPosition.x < v2.x - 20)
                    deviation = new Vector2(-(walkSpeed * 0.6f * 60 * Time.deltaTime), 0);
                if (this.transform.localPosition.x > v2.x + 20)
                    deviation = new Vector2(walkSpeed * 0.6f * 60 * Time.deltaTime, 0);
                break;

            case Bomb_Direction.DOWN:

                if (this.transform.localPosition.y < v2.y)
                    return;
                if (this.transform.localPosition.x < v2.x - 20)
                    deviation = new Vector2(-(walkSpeed * 0.6f * 60 * Time.deltaTime), 0);
                if (this.transform.localPosition.x > v2.x + 20)
                    deviation = new Vector2(walkSpeed * 0.6f * 60 * Time.deltaTime, 0);
                break;
        }

        // The bool from canGo is not used; a blocked nudge is simply undone.
        canGo(deviation);
     
    }

    /// <summary>
    /// Applies the move first so getCollisionRect reflects it, then restores the saved position on
    /// the first overlap and returns false.
    /// </summary>
    private bool canGo(Vector2 v)
    {
        var originalPos = this.transform.localPosition;

        this.transform.localPosition = new Vector3(
             transform.localPosition.x + v.x,
               transform.localPosition.y + v.y, 0);

        for (int i = 0; i < BombGameCtrl.instance._walls.Count; i++)
        {
            var rect = BombGameCtrl.instance._walls[i].getCollisionRect();
            if (getCollisionRect().Overlaps(rect))
            {
                this.transform.localPosition = originalPos;
                return false;
            }
        }

        for (int i = 0; i < BombGameCtrl.instance._girds.Count; i++)
        {
            var rect = BombGameCtrl.instance._girds[i].getCollisionRect();
            if (getCollisionRect().Overlaps(rect))
            {
                this.transform.localPosition = originalPos;
                return false;
            }
        }

        for (int i = 0; i < BombGameCtrl.instance._bombs.Count; i++)
        {
            // Bombs not yet marked sureReadyBomb never block, and neither do bombs whose
            // cantCollisionObjs contains this player.
            if (BombGameCtrl.instance._bombs[i].sureReadyBomb)
            {
                if (BombGameCtrl.instance._bombs[i].cantCollisionObjs.Contains(this))
                    continue;
                var rect = BombGameCtrl.instance._bombs[i].getCollisionRect();
                if (getCollisionRect().Overlaps(rect))
                {
                    this.transform.localPosition = originalPos;
                    return false;
                }
            }
        }

        return true;
    }
    #endregion
}
