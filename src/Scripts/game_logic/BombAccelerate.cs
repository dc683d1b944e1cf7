/*
 * Enemy that walks normally and, at random moments, may dash straight ahead. While walking,
 * savageRush counts time and calls checkCanRush, which scans the cells ahead and starts goAcc only
 * if they are clear. goAcc holds the enemy still for a one-second wind-up, then switches to Skill
 * with 3.5 times the speed. Each frame in Skill, accMove steps forward and calls endAcc on hitting
 * a wall, a grid block (unless PassWall) or a ready bomb. endAcc restores speed, attack level, the
 * effect and the Walk state, using the shared playerState, speed and oldSpeed fields.
 */
using UnityEngine;
using System.Collections;
using Random = UnityEngine.Random;
using DG.Tweening;

//加速
public class BombAccelerate : BombEnemyBase {
    /// <summary>
    /// Walk time gathered toward the next dash attempt; the first attempt waits 5 seconds, and
    /// later waits are re-rolled.
    /// </summary>
    private float acc_counter;
    private float accInterval=5;

    /// <summary>
    /// Number of cells ahead that must be clear before a dash starts.
    /// </summary>
    private int accDis = 3;
    public float accTime=0.5f;

    public GameObject eff;

    private float oldSpeed;

    void Update() {
        updateMove();
        updateAcc();
        savageRush();
    }

    void updateAcc() {
        if (playerState == Bomb_State.Skill) {
            accMove();
        }
    }
    void Start() {
        // Captured here so endAcc has a speed to restore even if it runs before goAcc ever has.
        oldSpeed = speed;
    }

    void accMove() {
        goWalk();
        foreach (BombGird wall in BombGameCtrl.instance._walls) {
            if (getCollisionRect().Overlaps(wall.getCollisionRect())) {
                // The break only leaves this wall loop, so the grid and bomb loops below still run
                // and may call endAcc again in the same frame.
                resetMove(enemyDir);
                endAcc();
                break;
            }
        }
        if (enemyType != bombEnemyType.PassWall) {
            foreach (BombGird gird in BombGameCtrl.instance._girds) {
                if (getCollisionRect().Overlaps(gird.getCollisionRect())) {
                    resetMove(enemyDir);
                    endAcc();
                    break;
                }
            }
        }
        foreach (Bomb bomb in BombGameCtrl.instance._bombs) {
            // A bomb blocks the dash only once it is fully placed and this enemy is not in its
            // list of objects allowed to pass through it.
            if ((bomb.sureReadyBomb) && !bomb.cantCollisionObjs.Contains(this)) {
                if (getCollisionRect().Overlaps(bomb.getCollisionRect())) {
                    resetMove(enemyDir);
                    endAcc();
                    break;
                }
            }
        }
    }


    //冲刺===================
    void savageRush() {
        if (playerState == Bomb_State.Walk) {
            acc_counter += Time.deltaTime;
            if (acc_counter >= accInterval) {
                acc_counter = 0;
                // The integer overload of Random.Range excludes the upper bound, so the next wait
                // is 3, 4 or 5 seconds.
                accInterval = Random.Range (3, 6);
                checkCanRush ();
            }
        }

    }
    void checkCanRush() {
        Vector2 st = getRowAndCol ();
        int StartRow = (int)st.x;
        int StartCol = (int)st.y;

        int endRow = (int)st.x;
        int endCol = (int)st.y;
        // Example: at row 4, col 2 facing UP, endRow becomes 1, so rows 1 to 4 of col 2 are
        // scanned, including the enemy's own cell.
        switch (enemyDir) {
        case Bomb_Direction.UP:
            endRow = endRow - accDis;
            break;
        case Bomb_Direction.DOWN:
            endRow = endRow + accDis;
            break;
        case Bomb_Direction.LEFT:
            endCol = endCol - accDis;
            break;
        case Bomb_Direction.RIGHT:
            endCol = endCol + accDis;
            break;
        }
        // Clamps the end cell to 0 through totalRow and 0 through totalcol.
        endRow = Mathf.Min(Mathf.Max(0, endRow), BombGameCtrl.instance.totalRow);
        endCol = Mathf.Min(Mathf.Max(0, endCol), BombGameCtrl.instance.totalcol);

        int minR = Mathf.Min (StartRow, endRow);
        int maxR = Mathf.Max (StartRow,endRow);
        int minC = Mathf.Min (StartCol,endCol);
        int maxC = Mathf.Max (StartCol,endCol);

        bool isCanRush = true;
        // If enemyDir matched no case, start and end are the same cell and only that cell is
        // checked here.
        if (minR == maxR) {
            for (int c = minC; c <= maxC; c++) {
                if (BombGameCtrl.instance.isHaveThing(new Vector2(minR,c))) {
                    isCanRush = false;
                }
            }
        } else if (minC == maxC) {
            for (int r = minR; r <= maxR; r++) {
                if (BombGameCtrl.instance.isHaveThing(new Vector2(r,minC))) {
                    isCanRush = false;
                }
            }
        }
        if (isCanRush) {
            StartCoroutine ("goAcc");
        }
    }

    public void endAcc() {
        attackLevel = 0;
        // Stopping by name matches the string-based StartCoroutine, so a wind-up or dash still in
        // progress is cancelled.
        StopCoroutine ("goAcc");
        speed = oldSpeed;
        eff.SetActive (false);
        // A dead enemy keeps its Dead state.
        if (playerState != Bomb_State.Dead) {
            playerState = Bomb_State.Walk;
        }
    }
    IEnumerator goAcc() {
        // Idle during the wind-up keeps updateAcc from moving the enemy and stops savageRush from
        // counting.
        playerState = Bomb_State.Idle;
        // Two yoyo loops of 0.25 s grow the sprite to 1.5 and back in 0.5 s.
        showImg.transform.DOScale (1.5f, 0.25f).SetLoops (2, LoopType.Yoyo);
        eff.SetActive (true);
        if (DistacneForPlayer()) {
            AppGlobal.UM.playAudio (BombGameCtrl.instance.audio_acc, false);
        }
        yield return new WaitForSeconds (1);
        attackLevel = 1;
        playerState = Bomb_State.Skill;
        oldSpeed = speed;
        speed = speed * 3.5f;
        // Example: accTime 0.5 at stageLv 3 gives a dash of 0.7 s.
        yield return new WaitForSeconds (accTime + (stageLv - 1) * 0.1f);
            endAcc();
    }
}
