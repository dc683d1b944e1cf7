/*
 * An enemy that walks like the base enemy and fires a bullet every few seconds. A timer in Update
 * picks the shot. A coroutine then shows a charge effect and a direction marker for 0.9 seconds.
 * After that it spawns a bullet in the enemy's facing direction. Each bullet is registered with
 * the game controller's enemy bullet list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BombShootEnemy : BombEnemyBase
{
    public BombBullet bombBulletPrefab;

    public GameObject etorageEffect;
    public Transform dirShow;

    private float shootBombInterval =2;
    /// <summary>
    /// The counter starts equal to the interval, so the first shot begins on the first frame.
    /// </summary>
    private float shootBombCounter = 2;

    private void Update()
    {
        updateMove();
        shoot();
    }

    private void shoot()
    {
        shootBombCounter = shootBombCounter + Time.deltaTime;
        if (shootBombCounter >= shootBombInterval)
        {
            shootBombCounter = 0;
            // Passing a float makes this the float overload, so the next wait is anywhere from 3
            // to 5 seconds.
            shootBombInterval = Random.Range(3, 5f);
            // The cell is read when the shot is decided, and the bullet later starts from this
            // cell.
            Vector2 v = getRowAndCol();
            int r = (int)v.x;
            int c = (int)v.y;
            this.StartCoroutine(startShoot(r, c));
        }
    }

    private IEnumerator startShoot(int r, int c)
    {
        playerState = Bomb_State.Skill;
        etorageEffect.SetActive(true);
        dirShow.gameObject.SetActive(true);
        switch (enemyDir)
        {
            case Bomb_Direction.UP:
                dirShow.localPosition = new Vector3(0, 110, 0);
                dirShow.localEulerAngles = new Vector3(0, 0, 90);
                break;
            case Bomb_Direction.DOWN:
                dirShow.localPosition = new Vector3(0, -20, 0);
                dirShow.localEulerAngles = new Vector3(0, 0, -90);
                break;
            // LEFT and RIGHT use the same marker pose.
            case Bomb_Direction.LEFT:
                dirShow.localPosition = new Vector3(60, 50, 0);
                dirShow.localEulerAngles = Vector3.zero;
                break;
            case Bomb_Direction.RIGHT:
                dirShow.localPosition = new Vector3(60, 50, 0);
                dirShow.localEulerAngles = Vector3.zero;
                break;
            default:
                break;
        }
        yield return new WaitForSeconds(0.9f);
        playerState = Bomb_State.Walk;
        // The sound plays only when DistacneForPlayer reports true.
        if (DistacneForPlayer())
            AppGlobal.UM.playAudio(BombGameCtrl.instance.audio_Shoot);
        etorageEffect.SetActive(false);
        BombBullet bullet = GameObject.Instantiate(bombBulletPrefab);
        bullet.transform.SetParent(BombGameCtrl.instance.effLayer, false);
        // Bullets travel at 1.5 times the enemy's speed in the direction it faces when the bullet
        // fires.
        bullet.setData(enemyDir, speed * 1.5f, this._girdWidth, this._girdHeight, r, c, this._mapHeight);
        BombGameCtrl.instance._enemyBullets.Add(bullet);
        dirShow.gameObject.SetActive(false);
    }
}
