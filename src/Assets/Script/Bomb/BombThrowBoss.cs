/*
 * A boss that walks and lobs bombs at the player. While walking it counts up to a cooldown that
 * shortens with stage level. When the cooldown is reached and the player is near, it spawns a bomb
 * on its own cell and tweens it along a curve to the player's cell. After the flight it primes the
 * bomb and resets the cooldown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BombThrowBoss : BombEnemyBase
{
    private int lv = 1;

    private int throwDis = 5;

    private float counter = 0;
    private float cDTime = 3f;

    public float throwMinInterval = 1f;

    public Bomb bombPrefab;

    private void Update()
    {
        updateMove();
        updateThrow();
    }

    /// <summary>
    /// 检测是否可以投掷
    /// </summary>
    void updateThrow()
    {
        if (playerState == Bomb_State.Walk)
        {
            counter = counter + Time.deltaTime;
            // The cooldown drops 0.5 s per stage above 1: stage 1 waits 3 s and stage 3 waits 2 s.
            // The counter only resets after a throw, so while the player is out of range a throw
            // is tried every frame.
            if (counter >= ((cDTime - (stageLv - 1) * 0.5f)))
            {
                throwBomb();
            }
        }
    }

    void throwBomb()
    {
        if (playerState == Bomb_State.Walk && BombGameCtrl.instance.player != null && BombGameCtrl.instance.player.playerState != Bomb_State.Dead)
        {
            Vector2 pos = BombGameCtrl.instance.player.getRowAndCol();
            var bossPos = getRowAndCol();

            // The comparisons are strict, so with throwDis 5 the player must be within 4 rows and
            // 4 columns.
            if ((pos.x > bossPos.x - throwDis && pos.x < bossPos.x + throwDis) &&
                (pos.y > bossPos.y - throwDis && pos.y < bossPos.y + throwDis))
            {
                this.StartCoroutine(throwBombAtPos(getRowAndCol(), pos, true));
            }
        }
    }

    IEnumerator throwBombAtPos(Vector2 startPos, Vector2 targetPos, bool sameRow = true)
    {
        int r = (int)startPos.x;
        int c = (int)startPos.y;

        playerState = Bomb_State.Skill;
        Bomb bomb = GameObject.Instantiate(bombPrefab);
        bomb.transform.SetParent(BombGameCtrl.instance.gameLayer, false);
        // The bomb is made the first child, so it draws behind the other objects in the game
        // layer.
        bomb.transform.SetAsFirstSibling();
        bomb.setWHRC(_girdWidth, _girdHeight, r, c, _mapHeight);
        BombGameCtrl.instance._bombs.Add(bomb);

        bomb.setSprite(BombGameCtrl.instance.bombSp[1]);
        bomb.fwLevel = lv + (stageLv - 1);
        bomb.harm = 1;
        int endR = (int)targetPos.x;
        int endC = (int)targetPos.y;
        Vector3 startPoint = bomb.transform.localPosition;
        // The landing point uses the cell's bottom edge, the same placement BombProp uses.
        Vector3 endPoint = new Vector3((endC + 0.5f) * _girdWidth, _mapHeight - (endR + 1) * _girdHeight, 0);
        float control = 1;
        Vector3 offset = Vector3.zero;
        if (sameRow)
        {
            // The curve bulges one cell height upward, and downward when the target is in the
            // upper half of the map.
            offset = new Vector3(0, _girdHeight, 0);
            if (endPoint.y >= _mapHeight * 0.5f)
            {
                control = control * -1;
            }
        }
        else
        {
            offset = new Vector3(_girdWidth, 0, 0);
            if (endPoint.x >= BombGameCtrl.instance.mapWidth * 0.5f)
            {
                control = control * -1;
            }
        }

        Vector3 middlePoint = (startPoint + endPoint) * 0.5f;
        Vector3 controlPoint = offset * control + middlePoint;
        // The flight time scales with grid distance. For example, a throw from (2,2) to (5,6)
        // covers 5 cells, so the tween lasts 0.5 s and the wait lasts 0.7 s.
        float throwTime = Mathf.Abs((startPos - targetPos).magnitude);

        bomb.transform.DOLocalPath(new Vector3[] { controlPoint, endPoint }, throwTime * 0.1f, PathType.CatmullRom, PathMode.Full3D).SetEase(Ease.Flash);
        // The bomb's row and column are set to the target at once, while its sprite is still
        // flying.
        bomb.setRowAndCol(endR, endC);

        yield return new WaitForSeconds(throwTime * 0.1f + 0.2f);
        playerState = Bomb_State.Walk;
        bomb.readyBomb(false);
        counter = 0f;
        bomb.normalTween.Play();
    }

}
