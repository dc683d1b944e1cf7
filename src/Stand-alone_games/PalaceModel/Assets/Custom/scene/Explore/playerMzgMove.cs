/*
 * Moves the explore-map player sprite tile by tile over a grid of UI tiles, where an index is row
 * * map_Col + col and rows grow downward on screen. click stores a tile. On the next FixedUpdate,
 * check takes it, and getFirstStep and moveToNear settle the sprite on a whole tile. Then
 * getSecondStep searches a route from the destination back to the player, walkPoint turns it into
 * tempPaths, and upateMove with moveToDes walk it, firing tile events on Explore.Instance.mapInfo.
 * Clicking a stone next to the player pushes it one tile instead. SetAnim keeps the facing
 * animator in step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class playerMzgMove : MonoBehaviour
{

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it points at the most recently awakened player and
    /// is null once that player is destroyed.
    /// </summary>
    public static playerMzgMove instance;

    /// <summary>
    /// One animator per facing: up, down, and a shared side view that is mirrored for left; SetAnim
    /// keeps only one of the three objects active.
    /// </summary>
    Animator upAnim;
    Animator downAnim;
    Animator verAnim;

    /// <summary>
    /// Particle effect child that SetAnim moves to either side of the sprite by facing, and that
    /// Invisible and Form stop and replay.
    /// </summary>
    Transform fireEffect;

    /// <summary>
    /// Distance in anchored-position units moved per FixedUpdate; Start overwrites any inspector
    /// value with 4, and the same value is the tolerance for reaching a tile centre.
    /// </summary>
    public float speed;

    /// <summary>
    /// The click position image.
    /// </summary>
    [HideInInspector]
    public RectTransform clickPosImage;

    /// <summary>
    /// 普通攻击动画
    /// </summary>
    public Transform normalAttack;

    /// <summary>
    /// True while a stone push runs; click ignores all input until the push tween's completion
    /// callback clears it.
    /// </summary>
    public bool isAni = false;
    public bool isPking = false;

    /// <summary>
    /// 瓦片坐标
    /// </summary>
    int selfRow;

    /// <summary>
    /// Row and column of the tile the player logically stands on; they change only through setPos,
    /// so during a slide between tiles they still name the tile being left.
    /// </summary>
    int selfCol;

    /// <summary>
    /// 是否强制移动
    /// </summary>
    bool isForcedMoving = false;
    #region A*算法
    /// <summary>
    /// 当前索引
    /// </summary>
    public int currentIndex = -1;
    /// <summary>
    /// 上一个点击的索引
    /// </summary>
    public int lastIndex = -1;

    /// <summary>
    /// the current paths.
    /// </summary>
    public List<int> currentPaths = new List<int>();

    /// <summary>
    /// The temp paths.
    /// </summary>
    public List<int> tempPaths = new List<int>();

    /// <summary>
    /// 是否检查寻路完毕
    /// </summary>
    public bool isCheckOver = true;

    /// <summary>
    /// 最后的索引
    /// </summary>
    int finalLast = -1;
    #endregion

    /// <summary>
    /// check only consumes a pending click while this is true, so setting it false holds a click in
    /// currentIndex until it is set back.
    /// </summary>
    public bool touchUp = true;

    /// <summary>
    /// Four click markers taken from the children of the sibling clickPos object: ShowClikcPos uses
    /// 0 (release) and 1 (press) for a reachable tile, and 2 (release) and 3 (press) for an
    /// unreachable one.
    /// </summary>
    GameObject[] clickPosEffects = new GameObject[4];
    /// <summary>
    /// 临近掉的索引
    /// </summary>
    public int nearIndex = -1;
    /// <summary>
    /// 目的索引
    /// </summary>
    int desIndex = -1;

    // 可见朝向
    string currentAnim = "down";

    // 强制走流程点击点
    public int MandatoryPos = -1;

    /// <summary>
    /// Registers the singleton and moves the map camera under this sprite so the camera follows the
    /// player; Explore.Instance.mapInfo must already exist when this runs.
    /// </summary>
    void Awake()
    {
        instance = this;
        upAnim = transform.Find("up").GetComponent<Animator>();
        downAnim = transform.Find("down").GetComponent<Animator>();
        verAnim = transform.Find("ver").GetComponent<Animator>();

        // 挂相机到精灵下
        Explore.Instance.mapInfo.mapsCamera.transform.SetParent(this.transform, false);
        // With worldPositionStays false the camera takes the sprite's x and y and sits 50 units
        // back along z.
        Explore.Instance.mapInfo.mapsCamera.transform.localPosition = new Vector3(0, 0, -50f);
    }

    // Use this for initialization
    void Start()
    {
        fireEffect = transform.Find("Fire");
        // 获取点击坐标
        clickPosImage = (RectTransform)transform.parent.Find("clickPos");
        Transform tran = transform.parent.Find("clickPos");
        // clickPosEffects has four slots, so a clickPos object with more than four children throws
        // here.
        for (int i = 0; i < tran.childCount; i++)
        {
            clickPosEffects[i] = tran.GetChild(i).gameObject;
        }

        // Overrides whatever speed was set in the inspector.
        speed = 4f;

        // Snaps the sprite to the tile named by selfRow and selfCol; unless setPos was called
        // between Awake and Start, both are still 0, so this is tile 0.
        setPos(getIndex());
    }

    /// <summary>
    /// Order matters: a pending stop is applied first, then a new click becomes a first step, and
    /// while nearIndex is set only that alignment step runs, so path search, path consumption and
    /// walking start only once the sprite stands on a whole tile.
    /// </summary>
    void FixedUpdate()
    {
        // Runs before check, so a stop requested since the last tick cancels the old walk before a
        // new click is accepted.
        stop();
        if (touchUp)
        {
            check();
        }

        // getFirstStep always sets nearIndex, so the tick that accepts a click goes straight to
        // moveToNear instead of the path steps.
        if (nearIndex == -1)
        {
            getSecondStep();

            walkPoint();

            upateMove();
        }
        else
        {
            moveToNear(nearIndex);
        }
    }

    /// <summary>
    /// Consumes the click stored by click. While MandatoryPos is set, any other tile is dropped and
    /// the forced tile closes the open plot dialogue; otherwise the click becomes desIndex and
    /// getFirstStep picks the tile to align to.
    /// </summary>
    void check()
    {
        if (currentIndex != -1)
        {
            // 是否存在强制移动
            if (MandatoryPos != -1 && currentIndex != MandatoryPos)
            {
                return;
            }

            //强制移动时点击强制点关闭对话
            if (MandatoryPos != -1 && currentIndex == MandatoryPos)
            {
                // The dialogue is found by its clone name under the UI layer; click may already
                // have called EndClick for the same press.
                PlotEvent plot = Explore.Instance.getUILayer().Find("Plot(Clone)").GetComponent<PlotEvent>();
                if (plot != null)
                {
                    plot.EndClick();
                }
            }

            tempPaths.Clear();

            // desIndex keeps the target until getSecondStep starts the search after alignment, or
            // until moveToNear finishes an adjacent target itself.
            desIndex = currentIndex;

            getFirstStep(currentIndex);

            // Clearing it means each click is consumed once; lastIndex still holds the tile so
            // click can filter repeats.
            currentIndex = -1;
        }
    }

    /// <summary>
    /// Chooses the tile the sprite must finish on before a new path is searched. The sprite may be
    /// partway between its recorded tile (aIndex) and a neighbour; if it is off centre by at least
    /// speed, the neighbour in the direction of the larger offset is a candidate. It is kept unless
    /// the path from the destination to it passes through aIndex, in which case stepping back is
    /// shorter. A barrier candidate falls back to aIndex.
    /// </summary>
    void getFirstStep(int index)
    {
        tempPaths.Clear();
        int aIndex = getIndex();

        Vector2 iPos = (Vector2)getIndexPos(aIndex);
        Vector2 tPos = GetComponent<RectTransform>().anchoredPosition;

        // Set before any early return, so nearIndex is never -1 afterwards: at worst the sprite
        // re-centres on its own tile.
        nearIndex = aIndex;

        // Positive dX means the sprite is right of its tile centre; positive dY means it is above
        // it, which is row - 1 because rows grow downward.
        float dX = tPos.x - iPos.x;
        float dY = tPos.y - iPos.y;

        // Within speed of the centre on both axes counts as already standing on the tile.
        if (Mathf.Abs(dX) < speed && Mathf.Abs(dY) < speed)
        {
            return;
        }
        int row = selfRow;
        int col = selfCol;

        // Example: the recorded tile is (2,2) and the sprite is drifting right toward (2,3). A
        // click on (2,0) gives a path from (2,0) to (2,3) that contains (2,2), so col stays 2 and
        // the sprite slides back. A click on (2,5) gives a path without (2,2), so col becomes 3. A
        // null path (no route) also advances.
        if (Mathf.Abs(dX) >= Mathf.Abs(dY))
        {
            if (dX > 0)
            {
                int index1 = getIndexByRowAndCol(row, col + 1);
                List<int> list = getAStarPathFromSToE(index, index1);
                if ((list != null && !list.Contains(aIndex)) || list == null)
                {
                    col += 1;
                }
            }
            else
            {
                int index1 = getIndexByRowAndCol(row, col - 1);
                List<int> list = getAStarPathFromSToE(index, index1);
                if ((list != null && !list.Contains(aIndex)) || list == null)
                {
                    col -= 1;
                }
            }
        }
        else
        {
            if (dY > 0)
            {
                int index1 = getIndexByRowAndCol(row - 1, col);
                List<int> list = getAStarPathFromSToE(index, index1);
                if ((list != null && !list.Contains(aIndex)) || list == null)
                {
                    row -= 1;
                }
            }
            else
            {
                int index1 = getIndexByRowAndCol(row + 1, col);
                List<int> list = getAStarPathFromSToE(index, index1);
                if ((list != null && !list.Contains(aIndex)) || list == null)
                {
                    row += 1;
                }
            }
        }
        // Recomputed from the possibly changed row and column, with the same formula as
        // getIndexByRowAndCol.
        int bIndex = row * Explore.Instance.mapInfo.map_Col + col;

        // A barrier candidate leaves nearIndex at aIndex.
        if (Explore.Instance.mapInfo.isBarrier(bIndex))
        {
            return;
        }

        nearIndex = bIndex;

        Debug.Log("index=" + nearIndex);
    }

    /// <summary>
    /// Flat tile index with no bounds check: col equal to map_Col yields the first tile of the next
    /// row.
    /// </summary>
    public int getIndexByRowAndCol(int row, int col)
    {
        return row * Explore.Instance.mapInfo.map_Col + col;
    }
    /// <summary>
    /// 获取第二步时的A*寻路
    /// </summary>
    void getSecondStep()
    {
        // desIndex is cleared before the search starts, so the search runs once per click; when
        // moveToNear has already set it to -1 for an adjacent target, no search runs.
        if (desIndex != -1)
        {
            int _index = desIndex;
            desIndex = -1;
            // getAStarDesIndex has no yield that waits, so the whole search, including filling
            // currentPaths, completes inside this call.
            StartCoroutine(getAStarDesIndex(_index));
        }
    }

    /// <summary>
    /// Slides the sprite toward tile index one axis at a time, vertical first, by speed per tick.
    /// Once both offsets are within speed it snaps to the centre and fires the entered-tile trigger
    /// if the tile changed. If the destination is this tile, or a barrier right next to it, it
    /// fires the arrival event and ends the walk by clearing desIndex; otherwise getSecondStep
    /// takes over on the next tick.
    /// </summary>
    void moveToNear(int index)
    {
        Vector3 tPos = GetComponent<RectTransform>().anchoredPosition;
        Vector3 nPos = getIndexPos(index);
        float dX = nPos.x - tPos.x;
        float dY = nPos.y - tPos.y;
        Vector3 dis = Vector3.zero;
        // Example with speed 4: moving from y 0 toward y 10, the first tick reaches 4 (6 left);
        // the second would reach 8, which is within 4 of 10, so it is clamped to 10.
        if (Mathf.Abs(dY) > speed)
        {
            if (dY > 0)
            {
                dis = tPos + new Vector3(0, speed, 0);
                SetAnim("up");
            }
            else if (dY < 0)
            {
                dis = tPos + new Vector3(0, -speed, 0);
                SetAnim("down");
            }

            if (Mathf.Abs(nPos.y - dis.y) <= speed)
            {
                dis.y = nPos.y;
            }

        }
        else if (Mathf.Abs(dX) > speed)
        {
            if (dX > 0)
            {
                dis = tPos + new Vector3(speed, 0, 0);
                SetAnim("right");
            }
            else if (dX < 0)
            {
                dis = tPos + new Vector3(-speed, 0, 0);
                SetAnim("left");
            }

            if (Mathf.Abs(nPos.x - dis.x) <= speed)
            {
                dis.x = nPos.x;
            }
        }
        else
        {
            dis = nPos;
            // getIndex still names the old tile here because setPos runs below; the trigger fires
            // only when the sprite actually changed tile.
            if (getIndex() != nearIndex)
            {
                Explore.Instance.mapInfo.triggerIndexGird(nearIndex, false);
            }

            //重寻路径，对@nearindex和@desindex之间的格子检查是否可触发
            List<int> paths = getAStarPathFromSToE(desIndex, nearIndex);
            // The path runs from nearIndex (first) to desIndex (last), so finalIndex is the
            // destination and still holds it after a barrier destination is removed, because the
            // player stops beside it.
            if (paths != null)
            {
                int finalIndex = paths[paths.Count - 1];
                if (Explore.Instance.mapInfo.isBarrier(finalIndex))
                {
                    paths.RemoveAt(paths.Count - 1);
                }

                // Requires that the sprite changed tile; if it only re-centred on its own tile,
                // desIndex stays set and the full search handles the case.
                if (paths.Count == 1 && getIndex() != nearIndex)//目标与当前格子相邻
                {
                    // The arrival event goes to the destination when that tile can trigger, which
                    // lets a barrier beside the player receive it; otherwise it goes to the tile
                    // now stood on.
                    if (Explore.Instance.mapInfo.canTriggerEvent(finalIndex))
                    {
                        Explore.Instance.mapInfo.stayTriggerEvent(finalIndex);
                    }
                    else
                    {
                        Explore.Instance.mapInfo.stayTriggerEvent(nearIndex);
                    }
                    lastIndex = -1;
                    desIndex = -1;
                    SetIdle();
                }
            }

            // The logical tile is committed only now, after the checks above compared against the
            // old tile.
            setPos(nearIndex);

            // Clearing nearIndex hands control back to getSecondStep, walkPoint and upateMove on
            // the next tick.
            nearIndex = -1;
        }

        // Applied on every tick, including the snap in the final branch.
        GetComponent<RectTransform>().anchoredPosition = dis;
    }

    /// <summary>
    /// Turns a finished search (currentPaths, ordered from the player's tile to the destination)
    /// into tempPaths for upateMove, and fixes finalLast, the tile whose stay event fires on
    /// arrival. The path is cut after the first live barrier that is not its last tile, and a
    /// barrier end tile is dropped so the player stops beside it. The player's own tile is then
    /// removed; if nothing remains, the arrival event fires at once.
    /// </summary>
    void walkPoint()
    {
        if (currentPaths.Count >= 2 && isCheckOver == true)
        {
            bool hasBarrier = false;


            tempPaths.Clear();
            // Example: for currentPaths [a, b, c, d] with c a live barrier, tempPaths becomes [a,
            // b, c], hasBarrier is set and finalLast becomes b.
            for (int i = 0; i < currentPaths.Count; i++)
            {
                int index = currentPaths[i];
                tempPaths.Add(index);
                if (Explore.Instance.mapInfo.isAliveBarrier(index))
                {
                    if (i != currentPaths.Count - 1)
                    {
                        hasBarrier = true;
                        break;
                    }
                }
            }
            currentPaths.Clear();

            // last is the tile the walk would end on before any barrier is removed; finalLast
            // starts as that tile.
            int last = tempPaths[tempPaths.Count - 1];
            finalLast = last;

            if (hasBarrier)
            {
                finalLast = tempPaths[tempPaths.Count - 2];
            }

            List<int> pathCopy = new List<int>();
            pathCopy.AddRange(tempPaths);

            // A barrier end tile is removed from the walk but can stay finalLast, so its event
            // fires from the neighbouring tile.
            if (Explore.Instance.mapInfo.isBarrier(last))
            {
                tempPaths.RemoveAt(tempPaths.Count - 1);
            }

            // When finalLast is a barrier that cannot take an event, the event moves to the tile
            // before it in the untrimmed copy, as long as at least two tiles remain.
            if (!Explore.Instance.mapInfo.canTriggerEvent(finalLast) && Explore.Instance.mapInfo.isBarrier(finalLast))
            {
                if (tempPaths.Count >= 2)
                {
                    finalLast = pathCopy[pathCopy.Count - 2];
                }
                Debug.Log("finalLast2=" + finalLast);
            }


            // Drops index 0, the tile the player already stands on, so upateMove heads for the
            // next one.
            tempPaths.RemoveAt(0);
            // Example: [a, b] with b a barrier becomes [a] and then empty, so the arrival event
            // fires without any movement.
            if (tempPaths.Count == 0)
            {
                Explore.Instance.mapInfo.stayTriggerEvent(finalLast);
                lastIndex = -1;
                SetIdle();
            }

            pathCopy.Clear();
        }
        else if (currentPaths.Count == 1 && isCheckOver == true)
        {
            // A one-tile path means the search started on the player's own tile, so that tile is
            // the destination and its stay event fires at once.
            tempPaths.Clear();

            tempPaths.AddRange(currentPaths);
            currentPaths.Clear();

            finalLast = tempPaths[0];

            if (Explore.Instance.mapInfo.isBarrier(finalLast))
            {
                tempPaths.RemoveAt(tempPaths.Count - 1);
            }

            Explore.Instance.mapInfo.stayTriggerEvent(finalLast);

            lastIndex = -1;
            SetIdle();
            tempPaths.Clear();
        }

    }

    /// <summary>
    /// Steers toward the head of tempPaths on each tick; moveToDes pops it on arrival.
    /// </summary>
    void upateMove()
    {
        if (tempPaths.Count > 0)
        {
            int index = tempPaths[0];

            Vector3 des = getIndexPos(index);
            moveToDes(des);
        }

        // Once the walk is done and no alignment step is pending, lastIndex is cleared so a new
        // click on the same tile is accepted again.
        if (tempPaths.Count == 0 && lastIndex != -1 && nearIndex == -1)
        {
            lastIndex = -1;
        }
    }


    /// <summary>
    /// Uses the same per-axis stepping as moveToNear, but arrival is tested by straight-line
    /// distance after the step. On arrival the sprite snaps to pos, the reached tile becomes the
    /// logical tile and fires its entered-tile trigger, and the tile is popped and the position
    /// readout refreshed. Popping the last tile fires the stay event on finalLast and returns to
    /// idle.
    /// </summary>
    void moveToDes(Vector3 pos)
    {
        Vector3 tpos = GetComponent<RectTransform>().anchoredPosition;
        float dx = pos.x - tpos.x;
        float dy = pos.y - tpos.y;


        Vector3 dis = Vector3.zero;
        // Vertical is handled before horizontal, so a tile that differs on both axes is approached
        // along y first; search paths step only orthogonally, so each hop changes one axis.
        if (Mathf.Abs(dy) > speed)
        {
            if (dy > 0)
            {
                dis = tpos + new Vector3(0, speed, 0);
                SetAnim("up");
            }
            else if (dy < 0)
            {
                dis = tpos + new Vector3(0, -speed, 0);
                SetAnim("down");
            }

            if (Mathf.Abs(pos.y - dis.y) <= speed)
            {
                dis.y = pos.y;
            }

        }
        else if (Mathf.Abs(dx) > speed)
        {
            if (dx > 0)
            {
                dis = tpos + new Vector3(speed, 0, 0);
                SetAnim("right");
            }
            else if (dx < 0)
            {
                dis = tpos + new Vector3(-speed, 0, 0);
                SetAnim("left");
            }

            // Example with speed 4: moving from x 0 toward x 9, the ticks give 4, then 8, which is
            // within 4 of 9 and is clamped to 9.
            if (Mathf.Abs(pos.x - dis.x) <= speed)
            {
                dis.x = pos.x;
            }
        }
        else
        {
            dis = pos;
        }

        this.GetComponent<RectTransform>().anchoredPosition = dis;
        // The snap also removes any leftover offset smaller than speed on the axis that was not
        // stepped.
        if (Vector3.Distance(this.GetComponent<RectTransform>().anchoredPosition, pos) < speed)
        {
            this.GetComponent<RectTransform>().anchoredPosition = pos;

            // 检查当前是否能阻挡
            int index = tempPaths[0];

            // Skips the trigger when the head tile is the one already stood on.
            if (getIndex() != index)
            {
                Explore.Instance.mapInfo.triggerIndexGird(index, false);
                setPos(index);
            }

            tempPaths.RemoveAt(0);

            // The readout is refreshed for every tile passed, not only at the end of the walk.
            Explore.Instance.showPlayerPos(getRowCol());

            if (tempPaths.Count == 0)
            {
                // finalLast can be -1 here if StopTrigger ran during the walk.
                Explore.Instance.mapInfo.stayTriggerEvent(finalLast);
                lastIndex = -1;
                SetIdle();
            }
        }
    }

    /// <summary>
    /// 设置动画
    /// </summary>
    /// <param name="dir">动画方向.</param>
    void SetAnim(string dir)
    {
        // Returning on an unchanged direction keeps the run trigger from firing on every tick;
        // SetIdle clears currentAnim, so the next move re-triggers even in the same direction.
        if (currentAnim == dir)
        {
            return;
        }

        currentAnim = dir;
        // Left is the side animation turned 180° about y, and the fire effect moves to the
        // matching side; this runs before the switch because the left and right case does not
        // place the effect.
        if (dir == "left")
        {
            verAnim.transform.localEulerAngles = new Vector3(0, 180, 0);
            fireEffect.localPosition = new Vector3(-55, 66, 0);
        }
        else if (dir == "right")
        {
            verAnim.transform.localEulerAngles = Vector3.zero;
            fireEffect.localPosition = new Vector3(55, 66, 0);
        }

        switch (dir)
        {
            case "down":
                // Each facing activates its own animator object and hides the other two;
                // ResetTrigger clears a pending idle so it cannot follow the run.
                downAnim.gameObject.SetActive(true);
                downAnim.ResetTrigger("idle");
                downAnim.SetTrigger("run");

                upAnim.gameObject.SetActive(false);
                verAnim.gameObject.SetActive(false);

                fireEffect.localPosition = new Vector3(55, 66, 0);
                break;
            case "up":
                upAnim.gameObject.SetActive(true);
                upAnim.ResetTrigger("idle");
                upAnim.SetTrigger("run");

                downAnim.gameObject.SetActive(false);
                verAnim.gameObject.SetActive(false);

                fireEffect.localPosition = new Vector3(-55, 66, 0);
                break;
            case "left":
            case "right":
                verAnim.gameObject.SetActive(true);
                verAnim.ResetTrigger("idle");
                verAnim.SetTrigger("run");

                upAnim.gameObject.SetActive(false);
                downAnim.gameObject.SetActive(false);
                break;
        }
    }
    /// <summary>
    /// Sends idle to the animator of the current facing, then clears currentAnim; when called while
    /// already idle nothing happens, since the switch has no empty case.
    /// </summary>
    void SetIdle()
    {
        switch (currentAnim)
        {
            case "down":
                downAnim.ResetTrigger("run");
                downAnim.SetTrigger("idle");
                break;
            case "up":
                upAnim.ResetTrigger("run");
                upAnim.SetTrigger("idle");
                break;
            case "left":
            case "right":
                verAnim.ResetTrigger("run");
                verAnim.SetTrigger("idle");
                break;
        }
        currentAnim = string.Empty;
    }

    /// <summary>
    /// Input entry for a tile. A negative index only hides the marker, and ShowClikcPos treats type
    /// -1 as a press and any other type as a release. A type-1 click on a stone next to the player,
    /// when no walk is pending, pushes the stone instead of walking; any other accepted tile is
    /// stored in currentIndex for check.
    /// </summary>
    public void click(int index, int type)
    {
        if (isAni == true)
        {
            return;
        }

        #region 处理强制格子流程，其它点击不响应（炸石头实际格子与点击格子或稍后强制格子等连起来）
        // 是否存在强制移动
        if (MandatoryPos != -1 && index != MandatoryPos)
        {
            // While a forced tile is set, every other tile is ignored, including its marker.
            return;
        }

        //强制移动时点击强制点关闭对话
        if (MandatoryPos != -1 && index == MandatoryPos && type == -1)
        {
            // Only a press (type -1) on the forced tile closes the dialogue here; check also calls
            // EndClick when it consumes the click.
            PlotEvent plot = Explore.Instance.getUILayer().Find("Plot(Clone)").GetComponent<PlotEvent>();
            if (plot != null)
            {
                plot.EndClick();
            }
        }
        #endregion

        // The marker is shown before the duplicate filter, so re-clicking the current target still
        // gives feedback.
        ShowClikcPos(index, type);

        // A repeat of the tile already being walked to is dropped; lastIndex returns to -1 when a
        // walk ends or is stopped.
        if (index == lastIndex || index < 0)
        {
            return;
        }

        // lastIndex == -1 means no clicked tile is being walked to.
        if (lastIndex == -1 && type == 1)
        {
            UiImageCrl tmpImage = Explore.Instance.mapInfo.getStone(index);
            if (tmpImage != null)
            {
                Debug.Log("點擊到石頭");
                // isNear gives the tile beyond the stone on the line from the player, with -1 in a
                // coordinate when the stone is not orthogonally adjacent or that tile is off the
                // map.
                Vector2 neighbour = isNear(index);
                if (neighbour.x != -1 && neighbour.y != -1)
                {
                    // Example with map_Col 10: player at (3,2) and stone at (3,3) give the
                    // neighbour (3,4), so n = 3 * 10 + 4 = 34.
                    int n = (int)(neighbour.x * Explore.Instance.mapInfo.map_Col + neighbour.y);
                    if (!Explore.Instance.mapInfo.isBarrier(n))
                    {
                        ((StoneFallEvent)tmpImage).ChangeType(true); // 图片设定

                        isAni = true;
                        AppGlobal.UM.playAudio(Explore.Instance.stoneMoveBroken, false);

                        // isForcedMoving keeps stop from cancelling during the push, and touch
                        // stays closed until the tween completes.
                        isForcedMoving = true;
                        Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
                        // The stone's tile record moves from index to n before the tweens start,
                        // and the stone is reparented under tile n's background entry, so tweening
                        // it to anchored position zero slides it into its new parent.
                        Explore.Instance.mapInfo.removeTile(index, tmpImage);

                        tmpImage.transform.SetParent(Explore.Instance.mapInfo.getBgLayer().GetChild(n));
                        Explore.Instance.mapInfo.addTile(n, tmpImage);

                        Vector3 des = getIndexPos(index);
                        // The player and stone tweens both last 1.5 s, so the stone's completion
                        // callback also marks the end of the player's move.
                        transform.GetComponent<RectTransform>().DOAnchorPos(des, 1.5f).SetEase(Ease.InOutSine);

                        // 角色朝向，石頭被擊飛方向
                        Vector2 relativeDir = indexRelativelyPlayer(index);
                        // relativeDir is (±1, 0) for a stone in the same row and (0, ±1) for one
                        // in the same column, with y = -1 meaning a higher row number, i.e. below;
                        // each case turns the player that way and plays the matching burst on the
                        // stone.
                        if (relativeDir.x > 0 && relativeDir.y == 0)
                        {
                            SetAnim("right");
                            tmpImage.transform.Find("Image/RightEffect").GetComponent<ParticleSystem>().Play();
                        }
                        if (relativeDir.x < 0 && relativeDir.y == 0)
                        {
                            SetAnim("left");
                            tmpImage.transform.Find("Image/LeftEffect").GetComponent<ParticleSystem>().Play();
                        }
                        if (relativeDir.x == 0 && relativeDir.y < 0)
                        {
                            SetAnim("down");
                            tmpImage.transform.Find("Image/DownEffect").GetComponent<ParticleSystem>().Play();
                        }
                        if (relativeDir.x == 0 && relativeDir.y > 0)
                        {
                            Debug.Log("向上");
                            tmpImage.transform.Find("Image/UpEffect").GetComponent<ParticleSystem>().Play();
                            SetAnim("up");
                        }
                        tmpImage.transform.GetComponent<RectTransform>().DOAnchorPos(Vector2.zero, 1.5f).SetEase(Ease.InOutSine).OnComplete(delegate
                        {
                            Explore.Instance.mapInfo.getExtouchLayer.openTouch();
                            isAni = false;
                            isForcedMoving = false;
                            SetIdle();

                            // The logical tile changes only here, after the slide, so getIndex
                            // names the old tile for the whole push.
                            if (getIndex() != index)
                            {
                                Explore.Instance.mapInfo.triggerIndexGird(index, false);
                                setPos(index);
                            }

                            ((StoneFallEvent)tmpImage).ChangeType(false);
                        });

                        return;
                    }
                }
            }
        }
        // Stored for check on the next FixedUpdate; lastIndex filters an immediate repeat.
        currentIndex = index;
        lastIndex = index;
    }

    /// <summary>
    /// 判断是否相邻
    /// </summary>
    Vector2 isNear(int index)
    {
        // Returns (row, col) of the tile one step past index on the line from the player. A
        // horizontally adjacent index gives the same row and col ± 1 beyond it; a vertically
        // adjacent one gives the same col and row ± 1 beyond it. Any other position leaves row at
        // -1 (col may still be set for a same-column tile), and an off-map result sets the
        // out-of-range coordinate to -1.
        int row = index / Explore.Instance.mapInfo.map_Col;
        int col = index % Explore.Instance.mapInfo.map_Col;

        int row1 = getIndex() / Explore.Instance.mapInfo.map_Col;
        int col1 = getIndex() % Explore.Instance.mapInfo.map_Col;

        int finalRow = -1;
        int finalCol = -1;

        if (row == row1 && Mathf.Abs(col - col1) == 1)
        {
            finalRow = row;
            if (col > col1)
            {
                finalCol = col + 1;
            }
            else
            {
                finalCol = col - 1;
            }

            if (finalCol < 0 || finalCol >= Explore.Instance.mapInfo.map_Col)
            {
                finalCol = -1;
            }
        }

        if (col == col1)
        {
            finalCol = col;
            if (Mathf.Abs(row - row1) == 1)
            {
                if (row > row1)
                {
                    finalRow = row + 1;
                }
                else
                {
                    finalRow = row - 1;
                }

                if (finalRow < 0 || finalRow >= Explore.Instance.mapInfo.map_Row)
                {
                    finalRow = -1;
                }
            }
        }
        return new Vector2(finalRow, finalCol);
    }

    /// <summary>
    /// 点击位置
    /// </summary>
    /// <param name="index">Index.</param>
    void ShowClikcPos(int index, int type)
    {
        // A negative index hides the marker.
        if (index < 0)
        {
            clickPosImage.gameObject.SetActive(false);
            return;
        }

        // canGo runs a full grid search on every call, so each press and release costs one search.
        if (Explore.Instance.mapInfo.isBarrier(index) || !canGo(index))
        {
            clickPosEffects[0].SetActive(false);
            clickPosEffects[1].SetActive(false);
            // A press on a blocked tile shows marker 3 and plays the can't-move sound; a release
            // shows marker 2.
            if (type == -1)//点击
            {
                clickPosEffects[2].SetActive(false);
                clickPosEffects[3].SetActive(true);
                AppGlobal.UM.playAudio(Explore.Instance.cantMoveAudio, false);
            }
            else//松手
            {
                clickPosEffects[2].SetActive(true);
                clickPosEffects[3].SetActive(false);
            }
        }
        else
        {
            clickPosEffects[2].SetActive(false);
            clickPosEffects[3].SetActive(false);

            if (type == -1)//点击
            {
                clickPosEffects[0].SetActive(false);
                clickPosEffects[1].SetActive(true);
                AppGlobal.UM.playAudio(Explore.Instance.moveAudio, false);
            }
            else//松手
            {
                clickPosEffects[0].SetActive(true);
                clickPosEffects[1].SetActive(false);
            }
        }

        // The marker is placed at the same tile position used for walking.
        clickPosImage.anchoredPosition = getIndexPos(index);
        clickPosImage.gameObject.SetActive(true);
    }

    /// <summary>
    /// Best-first grid search from the destination (index) toward the player's tile, over
    /// orthogonal neighbours with step cost 10 and an estimate of Manhattan distance times 10. open
    /// holds expanded nodes, its last element being the current one; close is the frontier. Each
    /// loop expands open's last node, then moves the frontier node with the smallest G + H into
    /// open. Following parents from the player's tile yields currentPaths from that tile to the
    /// destination.
    /// </summary>
    IEnumerator getAStarDesIndex(int index)
    {
        // Keeps walkPoint from reading currentPaths until this search has written it.
        isCheckOver = false;
        currentPaths.Clear();

        int aIndex = getIndex();
        // Set when the strict pass, where every barrier blocks, finds no route, so the relaxed
        // pass must run.
        bool unValidPass = false;
        List<PNode> open = new List<PNode>();
        PNode startNode = new PNode();
        startNode.index = index;
        open.Add(startNode);
        List<PNode> close = new List<PNode>();
        while (true)
        {
            int count = open.Count;
            PNode node = open[count - 1];
            if (node == null)
            {
                break;
            }
            if (node.index == aIndex)
            {
                break;
            }
            // Even directions only (0, 2, 4, 6: row + 1, col + 1, row - 1, col - 1), so diagonals
            // are never searched and every step costs 10.
            for (int i = 0; i < 8; i += 2)
            {
                int dir = GetIndexByDir(node.index, i);
                if (dir == -1)
                {
                    continue;
                }
                if (Explore.Instance.mapInfo.isBarrier(dir))
                {
                    continue;
                }

                // A neighbour already expanded is skipped; one already on the frontier gets a
                // lower cost and a new parent when it is reached more cheaply.
                if (isInList(dir, open) != null)
                {
                    continue;
                }

                PNode pnode = isInList(dir, close);
                if (pnode != null)
                {
                    float oldG = pnode.G;
                    float newG = node.G + GetGByIndex(dir, node.index);
                    if (newG < oldG)
                    {
                        pnode.G = newG;
                        pnode.parent = node;
                    }
                }
                else
                {
                    PNode newNode = new PNode();
                    newNode.G = node.G + GetGByIndex(dir, node.index);
                    newNode.parent = node;
                    newNode.index = dir;
                    close.Add(newNode);
                }
            }
            // An empty frontier means every reachable tile was expanded without meeting the
            // player's tile.
            if (close.Count == 0)
            {
                Debug.Log("真實路徑無法到達!");
                unValidPass = true;
                break;
            }
            // Example: a frontier tile with G 20 that is two rows and one column from the player
            // scores 20 + (2 + 1) * 10 = 50; the lowest score wins, and because of <= the later
            // entry wins a tie.
            float count1 = 100000000.00f;
            int nextIndex = -1;
            for (int j = 0; j < close.Count; j++)
            {
                PNode pellet = close[j];
                float temp = pellet.G + GetHByIndex(aIndex, pellet.index);
                if (temp <= count1)
                {
                    count1 = temp;
                    nextIndex = j;
                }
            }
            if (nextIndex != -1)
            {
                PNode leastNode = close[nextIndex];
                close.RemoveAt(nextIndex);
                open.Add(leastNode);
            }
        }

        if (!unValidPass)
        {
            int count = open.Count;
            // open's last node is the player's tile, so following parent links walks back to the
            // destination.
            PNode node = open[count - 1];
            int stepCount = 0;
            while (node != null)
            {
                stepCount++;
                currentPaths.Add(node.index);
                node = node.parent;
            }
            startNode = null;
            close.Clear();
            close = null;
            open.Clear();
            open = null;
            isCheckOver = true;
            yield break;
        }
        else
        {
            // Relaxed pass: the same search from the same start, but only dead barriers block, so
            // the route may cross other barrier tiles; walkPoint later cuts it at the first live
            // barrier.
            open.Clear();
            close.Clear();

            startNode = new PNode();
            startNode.index = index;
            open.Add(startNode);

            while (true)
            {
                int count = open.Count;
                PNode node = open[count - 1];
                if (node == null)
                {
                    break;
                }
                if (node.index == aIndex)
                {
                    break;
                }
                for (int i = 0; i < 8; i += 2)
                {
                    int dir = GetIndexByDir(node.index, i);
                    if (dir == -1)
                    {
                        continue;
                    }

                    if (Explore.Instance.mapInfo.isDeadBarrier(dir))
                    {
                        continue;
                    }

                    if (isInList(dir, open) != null)
                    {
                        continue;
                    }

                    PNode pnode = isInList(dir, close);
                    if (pnode != null)
                    {
                        float oldG = pnode.G;
                        float newG = node.G + GetGByIndex(dir, node.index);
                        if (newG < oldG)
                        {
                            pnode.G = newG;
                            pnode.parent = node;
                        }
                    }
                    else
                    {
                        PNode newNode = new PNode();
                        newNode.G = node.G + GetGByIndex(dir, node.index);
                        newNode.parent = node;
                        newNode.index = dir;
                        close.Add(newNode);
                    }
                }
                if (close.Count == 0)
                {
                    Debug.Log("這個路徑無法到達!");

                    // No route at all: currentPaths stays empty, so walkPoint does nothing and the
                    // player goes idle.
                    isCheckOver = true;
                    SetIdle();
                    yield break;
                }
                float count1 = 100000000.00f;
                int nextIndex = -1;
                for (int i = 0; i < close.Count; i++)
                {
                    PNode pellet = close[i];
                    float temp = pellet.G + GetHByIndex(aIndex, pellet.index);
                    if (temp <= count1)
                    {
                        count1 = temp;
                        nextIndex = i;
                    }
                }
                if (nextIndex != -1)
                {
                    PNode leastNode = close[nextIndex];
                    close.RemoveAt(nextIndex);
                    open.Add(leastNode);
                }
            }
            int count2 = open.Count;
            PNode node1 = open[count2 - 1];
            while (node1 != null)
            {
                currentPaths.Add(node1.index);
                node1 = node1.parent;
            }
            startNode = null;
            close.Clear();
            close = null;
            open.Clear();
            open = null;
            isCheckOver = true;
        }
    }

    /// <summary>
    /// Same search as the relaxed pass of getAStarDesIndex (only dead barriers block), run
    /// synchronously between two given tiles. Returns the tiles from targetIndex back to from,
    /// target first and from last, or null when no route exists; if from equals targetIndex the
    /// list holds just that tile.
    /// </summary>
    List<int> getAStarPathFromSToE(int from, int targetIndex)
    {
        List<PNode> open = new List<PNode>();
        PNode startNode = new PNode();
        startNode.index = from;
        open.Add(startNode);
        List<PNode> close = new List<PNode>();
        while (true)
        {
            int count = open.Count;
            PNode node = open[count - 1];
            if (node == null)
            {
                break;
            }
            // The loop ends only when the chosen node is the target or the frontier empties.
            if (node.index == targetIndex)
            {
                break;
            }
            for (int i = 0; i < 8; i += 2)
            {
                int dir = GetIndexByDir(node.index, i);
                if (dir == -1)
                {
                    continue;
                }

                if (Explore.Instance.mapInfo.isDeadBarrier(dir))
                {
                    continue;
                }

                if (isInList(dir, open) != null)
                {
                    continue;
                }

                PNode pnode = isInList(dir, close);
                if (pnode != null)
                {
                    float oldG = pnode.G;
                    float newG = node.G + GetGByIndex(dir, node.index);
                    if (newG < oldG)
                    {
                        pnode.G = newG;
                        pnode.parent = node;
                    }
                }
                else
                {
                    PNode newNode = new PNode();
                    newNode.G = node.G + GetGByIndex(dir, node.index);
                    newNode.parent = node;
                    newNode.index = dir;
                    close.Add(newNode);
                }
            }
            if (close.Count == 0)
            {
                return null;
            }
            float count1 = 100000000.00f;
            int nextIndex = -1;
            for (int j = 0; j < close.Count; j++)
            {
                PNode pellet = close[j];
                // The estimate is measured to targetIndex here rather than to the player's tile.
                float temp = pellet.G + GetHByIndex(targetIndex, pellet.index);
                if (temp <= count1)
                {
                    count1 = temp;
                    nextIndex = j;
                }
            }
            if (nextIndex != -1)
            {
                PNode leastNode = close[nextIndex];
                close.RemoveAt(nextIndex);
                open.Add(leastNode);
            }
        }

        int count2 = open.Count;
        PNode node2 = open[count2 - 1];
        List<int> tempList = new List<int>();
        while (node2 != null)
        {
            tempList.Add(node2.index);
            node2 = node2.parent;
        }
        close.Clear();
        close = null;
        open.Clear();
        open = null;

        return tempList;
    }

    /// <summary>
    /// 获取指定方向上的索引
    /// </summary>
    /// <returns>The index by dir.</returns>
    /// <param name="nIndex">N index.</param>
    /// <param name="nDir">N dir.</param>
    int GetIndexByDir(int nIndex, int nDir)
    {
        // Returns -1 for an index outside the map or a step off its edge; any nDir outside 0 to 7
        // returns nIndex unchanged.
        if (nIndex < 0 || nIndex >= Explore.Instance.mapInfo.map_Row * Explore.Instance.mapInfo.map_Col)
        {
            return -1;
        }

        int row = nIndex / Explore.Instance.mapInfo.map_Col;
        int col = nIndex % Explore.Instance.mapInfo.map_Col;
        // Example with map_Row 5 and map_Col 5: index 12 is (2,2), and direction 2 gives (2,3),
        // index 13; from index 14, (2,4), it gives column 5 and so -1.
        switch (nDir)
        {
            case 0:
                row += 1;
                break;
            case 1:
                row += 1;
                col += 1;
                break;
            case 2:
                col += 1;
                break;
            case 3:
                row -= 1;
                col += 1;
                break;
            case 4:
                row -= 1;
                break;
            case 5:
                row -= 1;
                col -= 1;
                break;
            case 6:
                col -= 1;
                break;
            case 7:
                row += 1;
                col -= 1;
                break;
            default:
                break;
        }
        if (row < 0 || row >= Explore.Instance.mapInfo.map_Row || col < 0 || col >= Explore.Instance.mapInfo.map_Col)
        {
            return -1;
        }
        return row * Explore.Instance.mapInfo.map_Col + col;
    }
    /// <summary>
    /// 判断索引是否在存储列表中
    /// </summary>
    /// <returns>The in list.</returns>
    /// <param name="index">Index.</param>
    /// <param name="l">The l.</param>
    public PNode isInList(int index, List<PNode> l)
    {
        // Linear scan, so each lookup costs the length of the list, and the searches above call it
        // twice per neighbour.
        foreach (PNode pnode in l)
        {
            if (pnode.index == index)
            {
                return pnode;
            }
        }
        return null;
    }
    /// <summary>
    /// 10 for a step that shares a row or column, 14 otherwise; the searches pass only orthogonal
    /// neighbours.
    /// </summary>
    int GetGByIndex(int nStartIndex, int nEndIndex)
    {
        int startrow = nStartIndex / Explore.Instance.mapInfo.map_Col;
        int startcol = nStartIndex % Explore.Instance.mapInfo.map_Col;
        int endrow = nEndIndex / Explore.Instance.mapInfo.map_Col;
        int endcol = nEndIndex % Explore.Instance.mapInfo.map_Col;
        if (startrow == endrow || startcol == endcol)
        {
            return 10;
        }
        return 14;
    }

    /// <summary>
    /// Manhattan distance in tiles times 10, on the same scale as the step cost; for example (1,1)
    /// to (4,3) gives (3 + 2) * 10 = 50.
    /// </summary>
    int GetHByIndex(int nStartIndex, int nEndIndex)
    {
        int startrow = nStartIndex / Explore.Instance.mapInfo.map_Col;
        int startcol = nStartIndex % Explore.Instance.mapInfo.map_Col;
        int endrow = nEndIndex / Explore.Instance.mapInfo.map_Col;
        int endcol = nEndIndex % Explore.Instance.mapInfo.map_Col;
        return ((Mathf.Abs(startrow - endrow) + Mathf.Abs(startcol - endcol)) * 10);
    }


    #region Public Function

    /// <summary>
    /// Position from Config.getPosByIndex, shifted by half a tile width along x and minus half a
    /// tile height along y.
    /// </summary>
    public Vector3 getIndexPos(int index)
    {
        Vector3 pos = Config.getPosByIndex(index, Explore.Instance.mapInfo.map_Row, Explore.Instance.mapInfo.map_Col) + new Vector3(Config.width * 0.5f, -Config.height * 0.5f);

        return pos;
    }

    /// <summary>
    /// 获取当前索引值
    /// </summary>
    /// <returns>The index.</returns>
    public int getIndex()
    {
        // Derived from selfRow and selfCol, so it changes only when setPos runs.
        return selfRow * Explore.Instance.mapInfo.map_Col + selfCol;
    }

    /// <summary>
    /// Gets the row col.
    /// </summary>
    /// <returns>The row col.</returns>
    public Vector2 getRowCol()
    {
        return new Vector2(selfRow, selfCol);
    }

    /// <summary>
    /// 通过索引设置位置
    /// </summary>
    /// <param name="index">Index.</param>
    public void setPos(int index)
    {
        // Moves the sprite at once, with no tween, then updates the logical tile and the on-screen
        // position readout.
        GetComponent<RectTransform>().anchoredPosition = getIndexPos(index);
        selfRow = index / Explore.Instance.mapInfo.map_Col;
        selfCol = index % Explore.Instance.mapInfo.map_Col;

        Explore.Instance.showPlayerPos(getRowCol());
    }

    /// <summary>
    /// Afterwards instance and both path lists are null.
    /// </summary>
    void OnDestroy()
    {
        currentPaths.Clear();
        currentPaths = null;
        tempPaths.Clear();
        tempPaths = null;

        instance = null;
    }
    /// <summary>
    /// 进入草
    /// </summary>
    public void Invisible(float time)
    {
        // Fades the whole sprite out over time seconds, stops the fire particles and closes the
        // map's touch layer; Form reverses all three, with a fixed 0.5 s fade.
        GetComponent<CanvasGroup>().DOFade(0, time);
        fireEffect.GetComponentInChildren<ParticleSystem>().Stop();
        Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
    }
    /// <summary>
    /// 走出草
    /// </summary>
    public void Form()
    {
        GetComponent<CanvasGroup>().DOFade(1, 0.5f);
        fireEffect.GetComponentInChildren<ParticleSystem>().Play();
        Explore.Instance.mapInfo.getExtouchLayer.openTouch();
    }
    /// <summary>
    /// 判断是否可以走有寻路
    /// </summary>
    /// <returns><c>true</c>, if go was caned, <c>false</c> otherwise.</returns>
    /// <param name="index">Index.</param>
    bool canGo(int index)
    {
        // Reachability test with the strict rules of the first pass of getAStarDesIndex (every
        // barrier blocks), searching from index toward the player's tile. Returns false when the
        // frontier empties and true when the player's tile is reached, including when index is
        // that tile.
        int aIndex = getIndex();

        List<PNode> open = new List<PNode>();
        PNode startNode = new PNode();
        startNode.index = index;
        open.Add(startNode);
        List<PNode> close = new List<PNode>();
        while (true)
        {
            int count = open.Count;
            PNode node = open[count - 1];
            if (node == null)
            {
                break;
            }
            if (node.index == aIndex)
            {
                break;
            }
            for (int i = 0; i < 8; i += 2)
            {
                int dir = GetIndexByDir(node.index, i);
                if (dir == -1)
                {
                    continue;
                }
                if (Explore.Instance.mapInfo.isBarrier(dir))
                {
                    continue;
                }

                if (isInList(dir, open) != null)
                {
                    continue;
                }

                PNode pnode = isInList(dir, close);
                if (pnode != null)
                {
                    float oldG = pnode.G;
                    float newG = node.G + GetGByIndex(dir, node.index);
                    if (newG < oldG)
                    {
                        pnode.G = newG;
                        pnode.parent = node;
                    }
                }
                else
                {
                    PNode newNode = new PNode();
                    newNode.G = node.G + GetGByIndex(dir, node.index);
                    newNode.parent = node;
                    newNode.index = dir;
                    close.Add(newNode);
                }
            }
            if (close.Count == 0)
            {
                return false;
            }
            float count1 = 100000000.00f;
            int nextIndex = -1;
            for (int j = 0; j < close.Count; j++)
            {
                PNode pellet = close[j];
                float temp = pellet.G + GetHByIndex(aIndex, pellet.index);
                if (temp <= count1)
                {
                    count1 = temp;
                    nextIndex = j;
                }
            }
            if (nextIndex != -1)
            {
                PNode leastNode = close[nextIndex];
                close.RemoveAt(nextIndex);
                open.Add(leastNode);
            }
        }

        close.Clear();
        close = null;
        open.Clear();
        open = null;

        return true;
    }
    /// <summary>
    /// 播放普通攻击
    /// </summary>
    /// <param name="index">Index.索引</param>
    public void NormalAttack(int index)
    {
        // Plays the attack effect and rotates it about z toward index: right 0°, left 180°, below
        // -90°, above 90°; a tile in neither the same row nor the same column leaves the rotation
        // unchanged.
        normalAttack.GetComponentInChildren<ParticleSystem>().Play();
        Vector2 relativeDir = indexRelativelyPlayer(index);
        if (relativeDir.x > 0 && relativeDir.y == 0)
        {
            normalAttack.localEulerAngles = Vector3.zero;
        }
        if (relativeDir.x < 0 && relativeDir.y == 0)
        {
            normalAttack.localEulerAngles = new Vector3(0, 0, 180);
        }
        if (relativeDir.x == 0 && relativeDir.y < 0)
        {
            normalAttack.localEulerAngles = new Vector3(0, 0, -90);
        }
        if (relativeDir.x == 0 && relativeDir.y > 0)
        {
            normalAttack.localEulerAngles = new Vector3(0, 0, 90);
        }
    }
    /// <summary>
    /// 索引相对角色位置
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    Vector2 indexRelativelyPlayer(int index)
    {
        // Same row gives (1, 0) when index is to the right and (-1, 0) otherwise; same column
        // gives (0, -1) when index has a higher row (lower on screen) and (0, 1) otherwise; any
        // other tile gives (0, 0). Example: player at (3,2) and index (3,5) give (1, 0).
        Vector2 coord;
        coord = new Vector2();
        int row1 = index / Explore.Instance.mapInfo.map_Col;
        int col1 = index % Explore.Instance.mapInfo.map_Col;
        Vector2 coord1 = new Vector2(row1, col1);
        Vector2 coord2 = getRowCol();
        if (coord1.x == coord2.x)
        {
            if (coord1.y > coord2.y)
            {
                coord.x = 1;
                coord.y = 0;
            }
            else
            {
                coord.x = -1;
                coord.y = 0;
            }
        }

        if (coord1.y == coord2.y)
        {
            if (coord1.x > coord2.x)
            {
                coord.x = 0;
                coord.y = -1;
            }
            else
            {
                coord.x = 0;
                coord.y = 1;
            }
        }
        return coord;
    }

    //是否停止移动
    bool stopMove = false;

    // 停止当前移动
    public void stopCurrentMove()
    {
        // Only raises a flag; stop cancels the walk at the start of the next FixedUpdate.
        stopMove = true;
    }

    void stop()
    {
        // During a stone push the request stays pending and is applied on the first tick after
        // isForcedMoving clears.
        if (stopMove && !isForcedMoving)
        {
            // Drops the walk, the pending click, the alignment step and the search target, and
            // returns the sprite to idle.
            this.tempPaths.Clear();
            lastIndex = -1;
            SetIdle();
            stopMove = false;
            currentIndex = -1;
            nearIndex = -1;
            desIndex = -1;
        }
    }

    public void StopTrigger()
    {
        // With finalLast at -1, the stay event at the end of the current walk is called with -1;
        // walkPoint sets it again for the next path.
        finalLast = -1;
    }

    /// <summary>
    /// Static, so one flag is shared by every instance and keeps its value across scene loads;
    /// stopAllTtigger and startAllTtigger set it.
    /// </summary>
    public static bool canWorlk = true;

    public void stopAllTtigger()
    {
        canWorlk = false;
    }

    public void startAllTtigger()
    {
        canWorlk = true;
    }


    #endregion
}
