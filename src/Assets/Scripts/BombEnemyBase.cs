/*
 * Drives one grid-based enemy in a bomb game as a Unity UI object. Awake picks a random facing and
 * holds it idle for 2.3 seconds, initEnemyData sizes, places and scales it by stage level, and
 * Update moves it every frame. Each frame, move steps it along enemyDir and undoes the step,
 * taking a random new direction, when its collision rect hits a wall, brick or ready bomb;
 * changDir may turn it toward a player in the same row or column. Grid lookups and the wall, brick
 * and bomb lists come from the shared BombGameCtrl.instance. Damage goes through isDeadByHurt,
 * which lowers hp, refreshes the slider and starts a one-second blink that ignores further damage.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class BombEnemyBase : MonoBehaviour
{
    public bombEnemyType enemyType { get; set; }//敌人类型

    /// <summary>
    /// Set in initEnemyData from the base value plus a stage bonus, and clamped at 0 when a hit
    /// kills.
    /// </summary>
    public int hp { get; set; }//血量

    /// <summary>
    /// Kept as a string because it passes through BombGameCtrl GetScore and SetScore; initEnemyData
    /// adds 20 per stage above 1 before storing it.
    /// </summary>
    public string score { get; set; }//分数

    /// <summary>
    /// 敌人方向
    /// </summary>
    public Bomb_Direction enemyDir { get; set; }

    /// <summary>
    /// 敌人状态
    /// </summary>
    public Bomb_State playerState { get; set; }

    /// <summary>
    /// Its color at Awake is saved as original, which goBlink restores; initEnemyData resizes its
    /// RectTransform.
    /// </summary>
    public Image showImg;


    /// <summary>
    /// Set by initEnemyData and used by getRowAndCol to turn a local position into a row and
    /// column.
    /// </summary>
    protected float _girdWidth;//格子宽
    protected float _girdHeight;//格子高
    protected float _mapHeight;//地图高

    /// <summary>
    /// Collision size before the 0.7 shrink in getCollisionRect; initEnemyData sets it to one cell,
    /// or to the sprite's aspect scaled to fit one cell.
    /// </summary>
    public float _width;//碰撞体宽
    public float _height;//碰撞体高

    /// <summary>
    /// Each level above 1 adds score, speed and hp in initEnemyData.
    /// </summary>
    protected int stageLv = 1;

    protected float plSpeed;//玩家速度

    /// <summary>
    /// A step is speed * 60 * Time.deltaTime, so at 60 fps a speed of 2 moves about 2 local units
    /// per frame, or 120 per second. initEnemyData and ghost mode change it in place.
    /// </summary>
    public float speed = 2.0F;//速度系数

    /// <summary>
    /// changDir reconsiders direction only once this many seconds have built up in chang_counter.
    /// </summary>
    protected float change_interval = 0.2F;//换向间隔时间
    
    protected Color original;

    public int attackLevel;//攻击等级

    protected bool isTrackIng = false;// 跟踪状态

    private float chang_counter = 0;
    public Slider slider;

    private void Awake()
    {
        // Idle makes move and changDir do nothing until BornWait sets Walk.
        playerState = Bomb_State.Idle;
        // Random.Range(0, 4) on ints returns 0 to 3. If it equals enemyDir's default value, SetDir
        // returns without touching the rotation.
        Bomb_Direction randomDir = (Bomb_Direction)Random.Range(0, 4);
        SetDir(randomDir);

        // Captured before any tint, because goBlink restores this color at the end of a blink.
        original = showImg.color;

        // Invoked by name, so the method must keep the name BornWait.
        Invoke("BornWait", 2.3F);
    }

    void BornWait()
    {
        playerState = Bomb_State.Walk;
    }

    /// <summary>
    /// Copies hp into the slider and writes value/max into its first child Text; for example, hp 2
    /// of 3 shows 2/3. Call it after every hp change.
    /// </summary>
    void updateSlider()
    {
        slider.value = hp;
        slider.GetComponentInChildren<Text>().text = slider.value + "/" + slider.maxValue;
    }

    void Update()
    {
        // Runs every frame.
        updateMove();
    }

    /// <summary>
    /// While true, isDeadByHurt ignores all damage; goBlink keeps it set for the whole second of
    /// the blink.
    /// </summary>
    public bool isWhoseYourDaddy = false;

    /// <summary>
    /// Counts brick overlaps for a PassWall enemy during one check. It is reset to 0 once ghost
    /// mode is confirmed, so it carries only one check's result to the ghost decision that follows.
    /// </summary>
    private int GhostGirds = 0;

    /// <summary>
    /// Display size computed in initEnemyData and used for the image and the shadow.
    /// </summary>
    Vector2 size = new Vector2();

    public void updateMove()
    {

        // The whole enemy freezes once the player is dead. player is read here without a null
        // check, so it must exist while enemies update.
        if (BombGameCtrl.instance.player.playerState == Bomb_State.Dead) return;
        // move runs before changDir, so a turn chosen this frame takes effect on the next frame's
        // step.
        move();
        changDir();

    }

    /// <summary>
    /// 移动逻辑
    /// </summary>
    public void move()
    {
        // Only walking enemies move. Idle covers the birth delay and the first half of a blink,
        // and Dead stops them.
        if (playerState == Bomb_State.Walk)
        {
            // First pass: a ready player bomb that overlaps the enemy pushes it out through
            // Crowding. The return skips normal walking for this frame.
            for (int i = 0; i < BombGameCtrl.instance._bombs.Count; i++)
            {
                if (BombGameCtrl.instance._bombs[i].sureReadyBomb && BombGameCtrl.instance._bombs[i].isFromPlayer)
                {
                    if (this.getCollisionRect().Overlaps(BombGameCtrl.instance._bombs[i].getCollisionRect()))
                    {
                        // The larger axis gap picks the push axis, and on a tie (Y == X) the
                        // horizontal cases win. Example: enemy at (100, 50) and bomb at (80, 40)
                        // give X = 20 and Y = 10, so the push is right. If both positions
                        // coincide, no case matches and the loop moves on to the next bomb.
                        float X = Mathf.Abs(transform.localPosition.x - BombGameCtrl.instance._bombs[i].transform.localPosition.x);
                        float Y = Mathf.Abs(transform.localPosition.y - BombGameCtrl.instance._bombs[i].transform.localPosition.y);
                        if (transform.localPosition.x > BombGameCtrl.instance._bombs[i].transform.localPosition.x && Y <= X)
                        {
                            Crowding(Vector2.right, BombGameCtrl.instance._bombs[i]);
                            return;
                        }
                        if (transform.localPosition.x < BombGameCtrl.instance._bombs[i].transform.localPosition.x && Y <= X)
                        {
                            Crowding(Vector2.left, BombGameCtrl.instance._bombs[i]);
                            return;
                        }
                        if (transform.localPosition.y < BombGameCtrl.instance._bombs[i].transform.localPosition.y && X < Y)
                        {
                            Crowding(Vector2.down, BombGameCtrl.instance._bombs[i]);
                            return;
                        }
                        if (transform.localPosition.y > BombGameCtrl.instance._bombs[i].transform.localPosition.y && X < Y)
                        {
                            Crowding(Vector2.up, BombGameCtrl.instance._bombs[i]);
                            return;
                        }
                    }
                }
            }

            // Step first, then test: any overlap found below undoes this step and picks a new
            // random direction through resertWalk.
            goWalk();

            for (int i = 0; i < BombGameCtrl.instance._walls.Count; i++)
            {
                if (this.getCollisionRect().Overlaps(BombGameCtrl.instance._walls[i].getCollisionRect()))
                {
                    resertWalk();
                    break;
                }
            }

            // Bricks stop every type except PassWall, which counts the overlaps and walks through
            // them.
            for (int i = 0; i < BombGameCtrl.instance._girds.Count; i++)
            {
                if (this.getCollisionRect().Overlaps(BombGameCtrl.instance._girds[i].getCollisionRect()))
                {
                    if (enemyType != bombEnemyType.PassWall)
                    {
                        resertWalk();
                        break;
                    }
                    else
                    {
                        GhostGirds += 1;
                    }
                }
            }

            // Ghost mode starts on the first frame inside a brick and ends on the first frame
            // clear of all bricks. BeGhost halves speed and OutGhost doubles it, so the isGhost
            // guards keep the two calls paired.
            if (GhostGirds > 0)//穿透砖墙
            {
                if (!isGhost)
                {
                    BeGhost();
                }
                GhostGirds = 0;
            }
            else
            {
                if (isGhost)
                {
                    OutGhost();
                }
            }



            // Last pass: any ready bomb blocks the enemy unless that bomb lists this enemy in
            // cantCollisionObjs.
            for (int i = 0; i < BombGameCtrl.instance._bombs.Count; i++)
            {
                if (BombGameCtrl.instance._bombs[i].sureReadyBomb && (BombGameCtrl.instance._bombs[i].cantCollisionObjs.Contains(this) == false))
                {
                    if (this.getCollisionRect().Overlaps(BombGameCtrl.instance._bombs[i].getCollisionRect()))
                    {
                        resertWalk();
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 头挤头
    /// </summary>
    /// <param name="readyDir"></param>
    private void Crowding(Vector2 readyDir, Bomb b)
    {
        // Takes the open cells around the bomb and drops the direction that points back at the
        // bomb. If nothing is left, the enemy stays put this frame.
        List<Vector2> lis = CheckOpenLoad(b);
        if (lis.Contains(readyDir * -1))
        {
            lis.Remove(readyDir * -1);
        }

        if (lis.Count == 0)
        {
            return;
        }
        // If the preferred escape is open, the enemy first closes half the gap to the bomb's line
        // on the other axis: bomb y + 15 for a sideways push, bomb x for a vertical one. Then it
        // takes a normal step. Lerp with 0.5 halves the gap each frame, so a 20 unit offset
        // becomes 10, then 5.
        if (lis.Contains(readyDir))
        {
            if (readyDir.x > 0 || readyDir.x < 0)
            {
                transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(transform.localPosition.x, b.transform.localPosition.y + 15f, transform.localPosition.z), 0.5f);
            }
            if (readyDir.y > 0 || readyDir.y < 0)
            {
                transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(b.transform.localPosition.x, transform.localPosition.y, transform.localPosition.z), 0.5f);
            }
            Vector2 posv1 = readyDir * speed * 60 * Time.deltaTime;
            // z is forced to 0 here, as in the step methods.
            transform.localPosition = new Vector3(transform.localPosition.x + posv1.x, transform.localPosition.y + posv1.y, 0);
        }
        else
        {
            // Otherwise it takes the first remaining open direction, in the order down, up, right,
            // left set by CheckOpenLoad.
            if (lis[0].x > 0 || lis[0].x < 0)
            {
                transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(transform.localPosition.x, b.transform.localPosition.y + 15f, transform.localPosition.z), 0.5f);
            }
            if (lis[0].y > 0 || lis[0].y < 0)
            {
                transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(b.transform.localPosition.x, transform.localPosition.y, transform.localPosition.z), 0.5f);
            }
            Vector2 posv2 = lis[0] * speed * 60 * Time.deltaTime;
            transform.localPosition = new Vector3(transform.localPosition.x + posv2.x, transform.localPosition.y + posv2.y, 0);

        }

    }
    /// <summary>
    /// 检查space空间
    /// </summary>
    /// <param name="b"></param>
    /// <returns></returns>
    private List<Vector2> CheckOpenLoad(Bomb b)
    {
        // Probes the four neighbours of the bomb's cell through isHaveThing. Rows grow downward on
        // screen, since initEnemyData places row r at mapHeight - (r + 1) * h, so row + 1 is
        // Vector2.down and col + 1 is Vector2.right. Example: a bomb at (4, 6) with only (4, 7)
        // occupied yields down, up, left.
        List<Vector2> readyDirList = new List<Vector2>();
        if (!BombGameCtrl.instance.isHaveThing(new Vector2(b.row + 1, b.col)))
        {
            readyDirList.Add(Vector2.down);
        }
        if (!BombGameCtrl.instance.isHaveThing(new Vector2(b.row - 1, b.col)))
        {
            readyDirList.Add(Vector2.up);
        }
        if (!BombGameCtrl.instance.isHaveThing(new Vector2(b.row, b.col + 1)))
        {
            readyDirList.Add(Vector2.right);
        }
        if (!BombGameCtrl.instance.isHaveThing(new Vector2(b.row, b.col - 1)))
        {
            readyDirList.Add(Vector2.left);
        }

        return readyDirList;
    }


    /// <summary>
    /// 改变转向
    /// </summary>
    public void changDir()
    {
        if (playerState == Bomb_State.Walk)
        {
            // At 60 fps deltaTime is about 0.0167, so with change_interval 0.2 the rest of this
            // method runs roughly every 12 frames.
            chang_counter += Time.deltaTime;
            if (chang_counter < change_interval)
            {
                return;
            }
            chang_counter = 0;
            if (BombGameCtrl.instance.player != null && BombGameCtrl.instance.player.playerState != Bomb_State.Dead)
            {
                // PassWall enemies and type value 0 never steer toward the player here and keep
                // their current direction.
                if (enemyType == bombEnemyType.PassWall || enemyType == 0) return;
                Vector2 playerRowAndCol = BombGameCtrl.instance.player.getRowAndCol();
                Vector2 myRowAndCol = this.getRowAndCol();
                // getRowAndCol returns x = row and y = column, so this branch means the player is
                // in the same row.
                if (playerRowAndCol.x == myRowAndCol.x)
                {
                    // A column gap under 1 means the same cell, so there is nothing to steer
                    // toward.
                    if (Mathf.Abs(playerRowAndCol.y - myRowAndCol.y) < 1)
                    {
                        return;
                    }
                    else if (UnityEngine.Random.Range(1, 11) <= 2)
                    {
                        return;
                    }
                    else
                    {
                        int x = (int)playerRowAndCol.x;
                        int y1 = (int)Mathf.Min(playerRowAndCol.y, myRowAndCol.y);
                        int y2 = (int)Mathf.Max(playerRowAndCol.y, myRowAndCol.y);
                        bool isHaveBarrier = false;
                        // Only the cells strictly between the two are checked, and adjacent cells
                        // give an empty loop that counts as clear. Example: columns 3 and 7 check
                        // 4, 5 and 6.
                        for (int y = y1 + 1; y < y2; y++)
                        {
                            if (haveBarrier(new Vector2(x, y)))
                            {
                                isHaveBarrier = true;
                            }
                        }
                        if (isHaveBarrier == false)
                        {
                            // A player in a smaller or equal column turns the enemy left,
                            // otherwise right; canGo keeps it from turning into something solid.
                            if (myRowAndCol.y >= playerRowAndCol.y)
                            {
                                if (canGo(Bomb_Direction.LEFT))
                                {
                                    SetDir(Bomb_Direction.LEFT);
                                }
                            }
                            else
                            {
                                if (canGo(Bomb_Direction.RIGHT))
                                {
                                    SetDir(Bomb_Direction.RIGHT);
                                }
                            }
                        }
                    }
                }
                else if (playerRowAndCol.y == myRowAndCol.y)
                {
                    if (Mathf.Abs(playerRowAndCol.x - myRowAndCol.x) < 1)
                    {
                        return;
                    }
                    else if (UnityEngine.Random.Range(1, 11) <= 9)
                    {
                        return;
                    }
                    else
                    {
                        int y = (int)playerRowAndCol.y;
                        int x1 = (int)Mathf.Min(playerRowAndCol.x, myRowAndCol.x);
                        int x2 = (int)Mathf.Max(playerRowAndCol.x, myRowAndCol.x);
                        bool isHaveBarrier = false;
                        for (int x = x1 + 1; x < x2; x++)
                        {
                            if (haveBarrier(new Vector2(x, y)))
                            {
                                isHaveBarrier = true;
                            }
                        }
                        if (isHaveBarrier == false)
                        {
                            // Row numbers grow downward, so a player with a smaller row is above
                            // and the enemy turns UP.
                            if (myRowAndCol.x >= playerRowAndCol.x)
                            {
                                if (canGo(Bomb_Direction.UP))
                                {
                                    SetDir(Bomb_Direction.UP);
                                }
                            }
                            else
                            {
                                if (canGo(Bomb_Direction.DOWN))
                                {
                                    SetDir(Bomb_Direction.DOWN);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 看看能不能走
    /// </summary>
    /// <param name="dir"></param>
    /// <returns></returns>
    private bool canGo(Bomb_Direction dir)
    {
        // Test by doing: the enemy really moves one step in dir, is checked against walls, bricks
        // and player bombs, and is moved back with resetMove on every return path.
        goMove(dir);
        for (int i = 0; i < BombGameCtrl.instance._walls.Count; i++)
        {
            if (this.getCollisionRect().Overlaps(BombGameCtrl.instance._walls[i].getCollisionRect()))
            {
                resetMove(dir);
                return false;
            }
        }

        // For a PassWall enemy, the probed position also updates ghost mode, just as move does.
        for (int i = 0; i < BombGameCtrl.instance._girds.Count; i++)
        {
            if (this.getCollisionRect().Overlaps(BombGameCtrl.instance._girds[i].getCollisionRect()))
            {
                if (enemyType != bombEnemyType.PassWall)
                {
                    resetMove(dir);
                    return false;
                }
                else
                {
                    GhostGirds += 1;
                }
            }
        }

        if (GhostGirds > 0)//穿透砖墙
        {
            if (!isGhost)
            {
                BeGhost();
            }
            GhostGirds = 0;
        }
        else
        {
            if (isGhost)
            {
                OutGhost();
            }
        }


        // Unlike move, only ready bombs from the player block the probe, and cantCollisionObjs is
        // not consulted.
        for (int i = 0; i < BombGameCtrl.instance._bombs.Count; i++)
        {
            if (BombGameCtrl.instance._bombs[i].sureReadyBomb && BombGameCtrl.instance._bombs[i].isFromPlayer)
            {
                if (this.getCollisionRect().Overlaps(BombGameCtrl.instance._bombs[i].getCollisionRect()))
                {
                    resetMove(dir);
                    return false;
                }
            }
        }

        resetMove(dir);

        return true;
    }

    /// <summary>
    /// For Boss1 and Boss2 only: scans bombs in list order and takes the first escape direction
    /// from BombAttackRange that canGo allows. If none is allowed, the direction stays unchanged.
    /// </summary>
    private void inBombsDistance()
    {
        if (enemyType == bombEnemyType.Boss2 || enemyType == bombEnemyType.Boss1)
        {
            for (int i = 0; i < BombGameCtrl.instance._bombs.Count; i++)
            {
                Vector2 dis = BombAttackRange(BombGameCtrl.instance._bombs[i]);
                if (dis == Vector2.left)
                {
                    if (canGo(Bomb_Direction.LEFT))
                    {
                        SetDir(Bomb_Direction.LEFT);
                        return;
                    }
                }
                else if (dis == Vector2.right)
                {
                    if (canGo(Bomb_Direction.RIGHT))
                    {
                        SetDir(Bomb_Direction.RIGHT);
                        return;
                    }
                }
                else if (dis == Vector2.up)
                {
                    if (canGo(Bomb_Direction.UP))
                    {
                        SetDir(Bomb_Direction.UP);
                        return;
                    }
                }
                else if (dis == Vector2.down)
                {
                    if (canGo(Bomb_Direction.DOWN))
                    {
                        SetDir(Bomb_Direction.DOWN);
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the direction that moves the enemy away from bomb b along their shared row or column
    /// when it is within fwLevel + 1 cells with no barrier in between; otherwise returns
    /// Vector2.zero. Example: fwLevel 2, bomb in column 5, enemy in column 7 of the same row: 7
    /// &lt;= 8 and 7 &gt;= 5, so right. Standing on the bomb's cell matches the first test of each
    /// branch, giving right or down.
    /// </summary>
    private Vector2 BombAttackRange(Bomb b)
    {
        Vector2 SelfRow = this.getRowAndCol();
        Vector2 RowCol = new Vector2(b.row, b.col);
        if (SelfRow.x == RowCol.x)
        {
            int y = (int)SelfRow.x;
            int y1 = (int)Mathf.Min(RowCol.y, SelfRow.y);
            int y2 = (int)Mathf.Max(RowCol.y, SelfRow.y);
            bool isHaveBarrier = false;
            for (int x = y1 + 1; x < y2; x++)
            {
                if (haveBarrier(new Vector2(y, x)))
                {
                    isHaveBarrier = true;
                }
            }
            if (isHaveBarrier == false)
            {
                if (SelfRow.y <= RowCol.y + (b.fwLevel + 1) && SelfRow.y >= RowCol.y)
                {
                    Debug.LogError(" " + SelfRow.y + "  " + RowCol.y + "向右逃走");
                    return Vector2.right;
                }
                else if (SelfRow.y >= RowCol.y - (b.fwLevel + 1) && SelfRow.y <= RowCol.y)
                {
                    Debug.LogError(" " + SelfRow.y + "  " + RowCol.y + "向左逃走");
                    return Vector2.left;
                }
            }
        }
        else if (SelfRow.y == RowCol.y)
        {
            int y = (int)SelfRow.y;
            int y1 = (int)Mathf.Min(RowCol.x, SelfRow.x);
            int y2 = (int)Mathf.Max(RowCol.x, SelfRow.x);
            bool isHaveBarrier = false;
            for (int x = y1 + 1; x < y2; x++)
            {
                if (haveBarrier(new Vector2(x, y)))
                {
                    isHaveBarrier = true;
                }
            }
            if (isHaveBarrier == false)
            {
                // In a shared column, a row equal to or below the bomb's (larger number) flees
                // down, and a row above flees up.
                if (SelfRow.x <= RowCol.x + (b.fwLevel + 1) && SelfRow.x >= RowCol.x)
                {
                    Debug.LogError(" " + SelfRow.x + " " + RowCol.x + "向下逃走");
                    return Vector2.down;
                }
                else if (SelfRow.x >= RowCol.x - (b.fwLevel + 1) && SelfRow.x <= RowCol.x)
                {
                    Debug.LogError(" " + SelfRow.x + " " + RowCol.x + "向上逃走");
                    return Vector2.up;
                }
            }
        }
        return Vector2.zero;
    }


    /// <summary>
    /// 是否有障碍物
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    private bool haveBarrier(Vector2 pos)
    {
        // Ordinary enemies treat anything isHaveThing reports as a barrier. PassWall enemies count
        // only isInTieKuai cells and bombs, so other things isHaveThing would report do not block
        // their line of sight.
        if (enemyType != bombEnemyType.PassWall)
        {
            if (BombGameCtrl.instance.isHaveThing(pos))
            {
                return true;
            }
        }
        else
        {
            if (BombGameCtrl.instance.isInTieKuai((int)pos.x, (int)pos.y) || BombGameCtrl.instance.isHaveBombInPos(pos))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 初始化敌人数据
    /// </summary>
    /// <param name="w"></param>
    /// <param name="h"></param>
    /// <param name="mapHeight"></param>
    /// <param name="row"></param> 
    /// <param name="col"></param>
    public void initEnemyData(float w, float h, int row, int col, float mapHeight, bombEnemyType type, string score, int stageLv,
                              int hp = 1, bool showSlider = true, bool isBOss = false)
    {
        // Call after setSprite, because the override sprite decides the collision size computed
        // below.
        _girdWidth = w;
        _girdHeight = h;
        _mapHeight = mapHeight;
        this.stageLv = stageLv;

        // Without an override sprite, the collision box equals one cell.
        if (showImg.overrideSprite == null)
        {
            _width = w * 1f;
            _height = h * 1f;
            size = new Vector2(_width, _height);
        }
        else
        {
            // With a sprite, its native size is scaled to fit one cell along its longer side.
            // Example: a 40 x 60 sprite in 80 x 80 cells gives c = 80 / 60, height 80 and width
            // about 53.3.
            showImg.SetNativeSize();
            size = showImg.GetComponent<RectTransform>().sizeDelta;
            if (size.y >= size.x)
            {
                float c = _girdHeight / size.y;
                _height = _girdHeight;
                _width = size.x * c;
            }
            else
            {
                float c = _girdWidth / size.x;
                _width = _girdWidth;
                _height = size.y * c;
            }
            size = new Vector2(_width, _height);
        }

        if (isBOss)
        {
            showImg.GetComponent<RectTransform>().sizeDelta = size;
        }
        else
        {
            showImg.GetComponent<RectTransform>().sizeDelta = size * 0.75f;
        }

        showImg.GetComponent<RectTransform>().sizeDelta = size * 0.75f;

        // A child named Shadow is required; transform.Find returns null when it is missing, and
        // the chained GetComponent then throws.
        transform.Find("Shadow").GetComponent<RectTransform>().sizeDelta = new Vector2(size.x * 0.5f, size.y * 0.1f);

        // Cell centre horizontally, cell bottom vertically. Example: col 2, row 1, 80 x 80 cells
        // and mapHeight 800 give x = 200 and y = 640; the enemy is then lifted by 2 plus 18% of
        // its collision height.
        float x = (col + 0.5f) * w;
        float y = mapHeight - (row + 1f) * h;
        this.transform.localPosition = new Vector3(x, y + 2f + _height * 0.18f, 0);
        // An endless yoyo tween squashes the image to 98% height and back, and each enemy gets its
        // own random half-duration between 0.3 and 0.8 seconds.
        Sequence sq = DOTween.Sequence();
        float randomTime = Random.Range(0.3f, 0.8F);
        Tweener tw = showImg.GetComponent<RectTransform>().DOScaleY(0.98f, randomTime); sq.Append(tw);
        tw = showImg.GetComponent<RectTransform>().DOScaleY(1f, randomTime); sq.Append(tw);
        sq.SetLoops(-1, LoopType.Yoyo);

        enemyType = type;

        // int.Parse throws if GetScore's result is not an integer string. Example: a base of 100
        // at stage 3 becomes 140 before SetScore converts it back.
        int scores = int.Parse(BombGameCtrl.instance.GetScore(score));
        scores += (stageLv - 1) * 20;
        this.score = BombGameCtrl.instance.SetScore(scores.ToString());

        // Each listed type scales the current speed and adds a per-stage bonus, while Boss1 and
        // any other unlisted type keep speed as is. Example: Normal at stage 3 with speed 2
        // becomes 2 + 2 * 0.4 = 2.8.
        switch (enemyType)
        {
            case bombEnemyType.Normal:
                speed = speed + (stageLv - 1) * 0.4F;

                break;
            case bombEnemyType.Bomb:
                speed = (speed * 1.1f) + (stageLv - 1) * 0.4F;

                break;
            case bombEnemyType.Shoot:
                speed = (speed * 1.3f) + (stageLv - 1) * 0.6F;

                break;
            case bombEnemyType.PassWall:
                speed = (speed * 0.8f) + (stageLv - 1) * 0.7F;

                break;
            case bombEnemyType.Boss2:
                speed = (speed * 1.2f) + (stageLv - 1) * 0.4F;
                break;
            case bombEnemyType.Accelerate:
                speed = (speed * 1.5f) + (stageLv - 1) * 0.6F;
                break;
        }
        // Example: hp 10 at stage 3 becomes 18 for a boss and 12 for any other enemy.
        if (isBOss)
        {
            this.hp = hp + (stageLv - 1) * 4;//boss随着等级 生命+
        }
        else
        {
            this.hp = hp + (stageLv - 1);//其他敌人随着等级
        }
        slider.maxValue = this.hp;
        slider.value = this.hp;
        // The bar is always shown from stage 2 on, whatever showSlider says.
        if (showSlider || stageLv >= 2)
        {
            slider.gameObject.SetActive(true);
        }
        else
        {
            slider.gameObject.SetActive(false);
        }
        updateSlider();
    }




    /// <summary>
    /// 设置方向
    /// </summary>
    /// <param name="d"></param>
    public void SetDir(Bomb_Direction d)
    {
        // Only a real change is applied. LEFT mirrors the enemy with a 180 degree y rotation and
        // RIGHT restores it, while UP and DOWN keep the last horizontal facing. The slider's
        // rotation is reset to zero so its bar and text are not mirrored with the body.
        if (enemyDir != d)
        {
            enemyDir = d;
            switch (enemyDir)
            {
                case Bomb_Direction.LEFT:
                    transform.rotation = Quaternion.Euler(0, 180, 0);
                    slider.transform.rotation = Quaternion.Euler(0, 0, 0);
                    break;
                case Bomb_Direction.RIGHT:
                    transform.rotation = Quaternion.Euler(0, 0, 0);
                    slider.transform.rotation = Quaternion.Euler(0, 0, 0);
                    break;
            }
        }
    }

    public void setSprite(Sprite sp)
    {
        // Affects collision size only if set before initEnemyData, which reads overrideSprite.
        showImg.overrideSprite = sp;
    }



    /// <summary>
    /// goMove and resetMove are exact opposites for a given dir and speed, and canGo relies on the
    /// pair to probe and restore. goWalk and resertWalk do the same for enemyDir.
    /// </summary>
    public void goMove(Bomb_Direction dir)
    {
        // A value outside the four cases leaves v at zero, so the call only forces z to 0.
        Vector2 v = Vector2.zero;
        switch (dir)
        {
            case Bomb_Direction.UP:
                v = new Vector2(0, speed * 60 * Time.deltaTime);

                break;

            case Bomb_Direction.DOWN:
                v = new Vector2(0, -speed * 60 * Time.deltaTime);

                break;

            case Bomb_Direction.LEFT:
                v = new Vector2(-speed * 60 * Time.deltaTime, 0);

                break;

            case Bomb_Direction.RIGHT:
                v = new Vector2(speed * 60 * Time.deltaTime, 0);

                break;
        }
        this.transform.localPosition = new Vector3(this.transform.localPosition.x + v.x, this.transform.localPosition.y + v.y, 0);
    }

    public void resetMove(Bomb_Direction dir)
    {
        Vector2 v = Vector2.zero;
        switch (dir)
        {
            case Bomb_Direction.UP:
                v = new Vector2(0, -speed * 60 * Time.deltaTime);

                break;

            case Bomb_Direction.DOWN:
                v = new Vector2(0, speed * 60 * Time.deltaTime);

                break;

            case Bomb_Direction.LEFT:
                v = new Vector2(speed * 60 * Time.deltaTime, 0);

                break;

            case Bomb_Direction.RIGHT:
                v = new Vector2(-speed * 60 * Time.deltaTime, 0);

                break;
        }
        this.transform.localPosition = new Vector3(this.transform.localPosition.x + v.x, this.transform.localPosition.y + v.y, 0);
    }

    public void goWalk()
    {
        Vector2 v = Vector2.zero;
        switch (enemyDir)
        {
            case Bomb_Direction.UP:
                v = new Vector2(0, speed * 60 * Time.deltaTime);

                break;

            case Bomb_Direction.DOWN:
                v = new Vector2(0, -speed * 60 * Time.deltaTime);

                break;

            case Bomb_Direction.LEFT:
                v = new Vector2(-speed * 60 * Time.deltaTime, 0);

                break;

            case Bomb_Direction.RIGHT:
                v = new Vector2(speed * 60 * Time.deltaTime, 0);

                break;
        }
        this.transform.localPosition = new Vector3(this.transform.localPosition.x + v.x, this.transform.localPosition.y + v.y, 0);
    }

    /// <summary>
    /// Undoes the last goWalk step and turns to one of the other three directions at random.
    /// </summary>
    public void resertWalk()
    {
        Vector2 v = Vector2.zero;
        switch (enemyDir)
        {
            case Bomb_Direction.UP:
                v = new Vector2(0, -speed * 60 * Time.deltaTime);

                break;

            case Bomb_Direction.DOWN:
                v = new Vector2(0, speed * 60 * Time.deltaTime);

                break;

            case Bomb_Direction.LEFT:
                v = new Vector2(speed * 60 * Time.deltaTime, 0);

                break;

            case Bomb_Direction.RIGHT:
                v = new Vector2(-speed * 60 * Time.deltaTime, 0);

                break;
        }
        this.transform.localPosition = new Vector3(this.transform.localPosition.x + v.x, this.transform.localPosition.y + v.y, 0);



        // Builds the enum values 0 to 3 except the current one, and Random.Range(0, 3) picks one
        // of them. Example: current value 2 leaves [0, 1, 3]. Because the current value is
        // excluded, SetDir always sees a change.
        ArrayList LIST = new ArrayList();

        int end = 3;
        int temp = (int)enemyDir;
        for (int i = 0; i <= end; i++)
        {
            if (i != temp)
            {
                LIST.Add(i);
            }
        }

        SetDir((Bomb_Direction)LIST[Random.Range(0, LIST.Count)]);
    }


    /// <summary>
    /// The box is 70% of the collision size, centred on x and starting a quarter of its height
    /// below the pivot. Example: 80 x 80 gives a 56 x 56 rect from (x - 28, y - 14).
    /// </summary>
    public Rect getCollisionRect()
    {
        float w = _width * 0.7f;
        float h = _height * 0.7f;
        float x = this.transform.localPosition.x - 0.5f * w;
        float y = this.transform.localPosition.y;

        return new Rect(x, y - 0.25f * h, w, h);
    }

    public Vector2 getRowAndCol()
    {
        Vector2 v = Vector2.zero;
        float PosX = this.transform.localPosition.x;
        // Uses the point 30 units above the pivot, and the int casts truncate toward zero.
        // Example: mapHeight 800, 80 x 80 cells and position (250, 500) give column 3 and row (800
        // - 530) / 80 = 3.375, so row 3.
        float PosY = this.transform.localPosition.y + 30;

        int col = (int)(PosX / _girdWidth);
        int row = (int)((_mapHeight - PosY) / _girdHeight);

        v.x = row;
        v.y = col;
        return v;
    }

    public void goDie(bool isFormPLayer)
    {
        // Dead stops move and changDir. This method does not destroy or hide the object.
        playerState = Bomb_State.Dead;

        // Score is awarded only when the kill came from the player.
        if (isFormPLayer)
        {
            BombGameCtrl.instance.addScore(score);
        }
    }

    /// <summary>
    /// 受伤 可以被受伤判断
    /// </summary>
    /// <param name="damage"></param>
    /// <param name="isFormPlayer"></param>
    /// <returns></returns>
    public virtual bool isDeadByHurt(int damage, bool isFormPlayer)
    {
        // Damage is ignored while isWhoseYourDaddy is set, and the call returns false. Example: hp
        // 3 hit for 1 drops to 2 and restarts the blink; hit for 5, it clamps to 0, dies and
        // returns true.
        if (!isWhoseYourDaddy)
        {
            hp -= damage;
            if (hp <= 0)
            {
                hp = 0;

                goDie(isFormPlayer);
                updateSlider();
                return true;
            }
            else
            {
                // Stopping by name first restarts a blink that is already running, since it was
                // started with the same string.
                this.StopCoroutine("goBlink");
                this.StartCoroutine("goBlink");
                updateSlider();
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// 怪物受击闪烁，闪烁1s
    /// </summary>
    protected virtual IEnumerator goBlink()
    {
        // The cast requires every Accelerate enemy to be a BombAccelerate component; otherwise it
        // throws InvalidCastException.
        if (enemyType == bombEnemyType.Accelerate)//加速怪
        {
            BombAccelerate ba = (BombAccelerate)this;
            ba.endAcc();
        }
        // For the first 0.5 seconds the enemy stands still (Idle) while the image fades in and out
        // and turns red. It then walks again, and damage stays ignored until the full second ends.
        isWhoseYourDaddy = true;
        playerState = Bomb_State.Idle;
        Tweener gelatinT = showImg.DOFade(0.1f, 0.1f).SetLoops(-1, LoopType.Yoyo);
        showImg.DOColor(new Color(1f, 0, 0, 1), 0.25f);
        yield return new WaitForSeconds(0.5f);
        playerState = Bomb_State.Walk;
        // The three-argument Color constructor sets alpha to 1, while the fade tween keeps running
        // until it is killed below.
        showImg.color = new Color(original.r, original.g, original.b);
        yield return new WaitForSeconds(0.5f);
        if (gelatinT != null)
        {
            gelatinT.Pause();
            gelatinT.Kill();
        }
        showImg.color = original;
        isWhoseYourDaddy = false;
    }

    /// <summary>
    /// True while a PassWall enemy overlaps bricks. BeGhost and OutGhost must alternate, because
    /// they halve and double speed in place.
    /// </summary>
    private bool isGhost = false;

    private void BeGhost()//穿透墙碎块
    {
        isGhost = true;
        showImg.color = new Color(1f, 1f, 1f, 0.5f);
        // Example: speed 2.8 drops to 1.4 inside bricks and returns to 2.8 in OutGhost.
        speed = speed * 0.5f;
        transform.Find("Shadow").gameObject.SetActive(false);
    }

    private void OutGhost()
    {
        isGhost = false;
        // Sets plain white rather than the saved original color.
        showImg.color = Color.white;
        speed = speed * 2;
        transform.Find("Shadow").gameObject.SetActive(true);
    }

    /// <summary>
    /// 是否在玩家附近
    /// </summary>
    /// <returns></returns>
    public bool DistacneForPlayer()
    {//靠近
        // True when the enemy is within 6 rows and 8 columns of the player, bounds included.
        // Example: player row 10 accepts rows 4 to 16, so row 17 is too far.
        Vector2 playerRowAndCol = BombGameCtrl.instance.player.getRowAndCol();
        Vector2 myRowAndCol = this.getRowAndCol();
        if (myRowAndCol.x < playerRowAndCol.x - 6 || myRowAndCol.x > playerRowAndCol.x + 6 ||
            myRowAndCol.y < playerRowAndCol.y - 8 || myRowAndCol.y > playerRowAndCol.y + 8)
        {
            return false;
        }
        return true;
    }
}
