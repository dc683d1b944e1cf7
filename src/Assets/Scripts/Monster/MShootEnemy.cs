/*
 * Enemy that patrols back and forth along one axis inside the screen bounds and fires at the
 * player at random intervals. Start sets score, HP, move speed and bullet speed scale; speed and
 * bullet scale grow with bossTimes from MEnemyCtrl and are capped. Update moves the enemy every
 * frame. When the attack timer passes the current interval, Update picks the next interval, fires
 * the pattern for m_bType and spawns a muzzle effect. Every pattern aims at playerTrs except
 * Circle, which fires four fixed diagonals.
 */
using UnityEngine;
using DG.Tweening;

public class MShootEnemy : MEnemyCtrl {
    public Transform shootPos;
    /// <summary>
    /// Seconds since the last shot; with the initial interval of 4 the first volley comes 4 seconds
    /// after spawning.
    /// </summary>
    private float AtktimeCounter = 0;
    /// <summary>
    /// Starting angle for the Circle volley, restored to 135 after each volley.
    /// </summary>
    private int degree = 135;
    private float AtkInterVal = 4f;
    
    public MBulletType m_bType = MBulletType.Normal;

    void Awake()
    {
        // Unity calls only this Awake, so the base setup has to be invoked from here.
        base.Awake();
    }

    void Start()
    {
        //【主要从这里修改怪物属性】
        score = "10|";
        Hp = 3 + "|";

        // bossTimes 1 adds 0.5, giving speed 2.06; from bossTimes 2 the bonus is capped at 1,
        // giving 2.56.
        float extraSpeed = bossTimes * 0.5f;
        if (extraSpeed >= 1f)
            extraSpeed = 1f;
        speed = 1.56f + extraSpeed;//最多提速1

        //-----------------------------波数增加子弹速度
        extraBulletScale = 0.4f + (bossTimes - 1) * 0.1f;
        if (extraBulletScale >= 0.6)
            extraBulletScale = 0.6f;
    }

    public void setMbType(MBulletType b)
    {
        // setId(8) runs only when the type really changes, so repeating the same type does
        // nothing.
        if (m_bType != b)
        {
            m_bType = b;
            setId(8);
        }
    }

    void Update()
    {
        updateDir();
        AtktimeCounter += Time.deltaTime;
        if (AtktimeCounter >= AtkInterVal)
        {
            //最短1s入射一次
            AtkInterVal = Random.Range(3, 6) - bossTimes * 0.5f;
            if (AtkInterVal <= 1)
                AtkInterVal = 1f;
            // The counter is reset to zero instead of reduced by the interval, so time past the
            // threshold is dropped.
            AtktimeCounter = 0f;
            shoot();
            GameObject eff = GameObject.Instantiate(MonsterGameCtrl.instance.needEff[0]);
            // Parented to the shoot point so the effect moves with the enemy.
            eff.transform.SetParent(shootPos);
            eff.transform.position = shootPos.position;
        }
    }

    #region 子弹
    void shoot()
    {
        int idx = (int)m_bType;
        switch (m_bType)
        {
            case MBulletType.Normal:
                GameObject bullet1 = GameObject.Instantiate(MonsterGameCtrl.instance.enemyBulletPre[idx - 1]);
                bullet1.transform.SetParent(MonsterGameCtrl.instance.bulletLayer, false);
                bullet1.transform.position = shootPos.position;
                MBullet script1 = bullet1.GetComponent<MBullet>();
                script1.fromPlayer = false;
                // Enemy bullets always deal 1 damage, whatever the pattern.
                script1.setSpeed(getBulletSpeedFromPlayer());
                script1.Damage = 1f;
                script1.m_bType = m_bType;
                break;
            case MBulletType.Moon:
                {
                    GameObject bullet2 = GameObject.Instantiate(MonsterGameCtrl.instance.enemyBulletPre[idx - 1]);
                    bullet2.transform.SetParent(MonsterGameCtrl.instance.bulletLayer, false);
                    bullet2.transform.position = shootPos.position;
                    Vector2 dirVe2 = getBulletSpeedFromPlayer();
                    // VectorAngle from the base class gives the aim angle, which turns the sprite
                    // along its path.
                    float degree = VectorAngle(Vector2.right, dirVe2);
                    bullet2.transform.eulerAngles = new Vector3(0f, 0f, degree);
                    MBullet script2 = bullet2.GetComponent<MBullet>();
                    // The sprite stretches to five times its height over 5 seconds as it flies.
                    bullet2.transform.DOScale(new Vector3(1f, 5f, 1f), 5f);
                    script2.fromPlayer = false;
                    script2.setSpeed(dirVe2);
                    script2.Damage = 1f;
                    script2.m_bType = m_bType;
                    break;
                }
            case MBulletType.Shot:
                // Three bullets at -30, 0 and 30 degrees around the aim direction.
                for (int i = 1; i <= 3; i++)
                {
                    GameObject bullet3 = GameObject.Instantiate(MonsterGameCtrl.instance.enemyBulletPre[idx - 1]);
                    bullet3.transform.SetParent(MonsterGameCtrl.instance.bulletLayer, false);
                    bullet3.transform.position = shootPos.position;
                    MBullet script3 = bullet3.GetComponent<MBullet>();
                    script3.fromPlayer = false;
                    Vector2 speed = getBulletSpeedFromPlayer();
                    Debug.Log("speed=" + speed);
                    Vector3 spd = new Vector3(speed.x, speed.y, 0);
                    Quaternion quaternion = Quaternion.Euler(new Vector3(0, 0, (i - 2) * 30f));
                    spd = quaternion * spd;
                    script3.setSpeed(new Vector2(spd.x, spd.y));
                    script3.Damage = 1f;
                    script3.m_bType = m_bType;
                }
                break;
            case MBulletType.Penetrate:
                GameObject bullet4 = GameObject.Instantiate(MonsterGameCtrl.instance.enemyBulletPre[idx - 1]);
                bullet4.transform.SetParent(MonsterGameCtrl.instance.bulletLayer, false);
                bullet4.transform.position = shootPos.position;
                MBullet script4 = bullet4.GetComponent<MBullet>();
                script4.fromPlayer = false;
                script4.setSpeed(getBulletSpeedFromPlayer());
                script4.Damage = 1f;
                script4.m_bType = m_bType;
                break;
            case MBulletType.Circle:
                // Four bullets at 135, 45, -45 and -135 degrees, scaled by extraBulletScale and
                // not aimed at the player; they are given no sprite rotation.
                for (int i = 1; i <= 4; i++)
                {
                    GameObject bullet5 = GameObject.Instantiate(MonsterGameCtrl.instance.enemyBulletPre[idx - 1]);
                    bullet5.transform.SetParent(MonsterGameCtrl.instance.bulletLayer, false);
                    bullet5.transform.position = shootPos.position;
                    MBullet script5 = bullet5.GetComponent<MBullet>();
                    script5.fromPlayer = false;
                    float eu = (float)Mathf.PI * degree / 180f;
                    Vector2 dir = (new Vector2(Mathf.Cos(eu), Mathf.Sin(eu)).normalized)*extraBulletScale;
                    script5.setSpeed(dir);
                    script5.Damage = 1f;
                    degree -= 90;
                    script5.m_bType = m_bType;
                }
                degree = 135;
                break;
        }
    }

    /// <summary>
    /// Returns a unit vector for m_dir, or zero for any other value.
    /// </summary>
    Vector2 getBulletInitSpeed()
    {
        Vector2 speed = Vector2.zero;
        switch (m_dir)
        {
            case MonDir.Up:
                speed = new Vector2(0, 1);
                break;
            case MonDir.Down:
                speed = new Vector2(0, -1);
                break;
            case MonDir.Left:
                speed = new Vector2(-1, 0);
                break;
            case MonDir.Right:
                speed = new Vector2(1, 0);
                break;
        }
        return speed;
    }
    #endregion

    /// <summary>
    /// Moves only while Alive. speed is in units per 1/60 second, so speed 2.06 covers about 123.6
    /// local units per second at any frame rate.
    /// </summary>
    void updateDir()
    {
        switch (m_state)
        {
            case MMoveState.Alive:
                switch (m_dir)
                {
                    case MonDir.Up:
                        Vector3 p = transform.localPosition + new Vector3(0, 1, 0) * speed * 60.0f * Time.deltaTime;
                        transform.localPosition = p;
                        faceToPlayer();
                        // Reverses once the enemy comes within 20 units of the top, measured from
                        // its centre plus half its height; the test uses the new position, so one
                        // step may overshoot.
                        if (p.y > MonsterGameCtrl.instance.ScreenInfo.y - 20f - rectTrs.sizeDelta.y / 2f)
                        {
                            m_dir = MonDir.Down;
                        }
                        break;
                    case MonDir.Down:
                        Vector3 p2 = transform.localPosition + new Vector3(0, -1, 0) * speed * 60.0f * Time.deltaTime;
                        transform.localPosition = p2;
                        faceToPlayer();
                        // The lower turn point mirrors the upper one: half the height plus 20
                        // above the bottom edge.
                        if (p2.y < rectTrs.sizeDelta.y / 2f + 20)
                        {
                            m_dir = MonDir.Up;
                        }
                        break;
                    case MonDir.Left:
                        Vector3 p3 = transform.localPosition + new Vector3(-1, 0, 0) * speed * 60.0f * Time.deltaTime;
                        // Rotating the image child 180 degrees on Y mirrors the sprite for
                        // leftward travel; Right resets it.
                        img.transform.eulerAngles = new Vector3(0, 180, 0);
                        transform.localPosition = p3;
                        if (p3.x < rectTrs.sizeDelta.x / 2f + 20)
                        {
                            m_dir = MonDir.Right;
                        }
                        break;
                    case MonDir.Right:
                        Vector3 p4 = transform.localPosition + new Vector3(1, 0, 0) * speed * 60.0f * Time.deltaTime;
                        img.transform.eulerAngles = new Vector3(0, 0, 0);
                        transform.localPosition = p4;
                        if (p4.x > MonsterGameCtrl.instance.ScreenInfo.x - 20f - rectTrs.sizeDelta.x / 2f)
                        {
                            m_dir = MonDir.Left;
                        }
                        break;
                }
                break;
        }
    }
    /// <summary>
    /// Bullet的发射方向=玩家位置-本身位置，除以distance归一化
    /// </summary>
    /// <returns></returns>
    Vector2 getBulletSpeedFromPlayer()
    {
        // The direction is unit length before scaling, so a player offset of (3,4) with scale 0.5
        // gives (0.3, 0.4); if both points coincide, normalized yields zero and the bullet does
        // not move.
        return ((Vector2)(playerTrs.position - shootPos.position)).normalized * extraBulletScale;
    }
}
