/*
 * Fires the player's shots in the pattern of the bullet type held by the sibling MPlayerInfo,
 * aiming by the facing held in MonPlayerMove. Each shoot call first spawns a muzzle effect and
 * plays a sound. It then instantiates one or more prefabs from MonsterGameCtrl.instance into its
 * bullet layer and marks each as player-owned with a speed, damage and type. Awake must run before
 * shoot, because it caches both sibling components and publishes the static instance. The Circle
 * pattern keeps its rotating angle in MPlayerInfo.degree, which each shot advances.
 */
using UnityEngine;
using DG.Tweening;

public class MPlayerAtk : MonoBehaviour
{
    private MonPlayerMove pMove;
    private MPlayerInfo pInfo;
    public Transform shootPos;
    /// <summary>
    /// Assigned in Awake, so it refers to whichever MPlayerAtk ran Awake last.
    /// </summary>
    public static MPlayerAtk instance;

    void Awake()
    {
        pMove = GetComponent<MonPlayerMove>();
        pInfo = GetComponent<MPlayerInfo>();
        instance = this;
    }

    public void shoot()
    {
        // A dead player gets no effect, sound or bullet.
        if (pMove.m_state == MMoveState.Dead)
            return;
        // In every branch below, the bullet type's underlying number minus one selects the prefab
        // from bulletPre.
        int idx = (int)pInfo.m_pType;
        GameObject shootGo = GameObject.Instantiate(MonsterGameCtrl.instance.needEff[0]);
        // The muzzle effect is parented to the player so it follows it, and is then moved onto the
        // shoot point.
        shootGo.transform.SetParent(transform);
        shootGo.transform.position = shootPos.position;
        AppGlobal.UM.playAudio(MonsterGameCtrl.instance.clips[0], false);
        // Default speed multiplier, used as-is by Shot, Penetrate and Circle; Normal raises it to
        // 2.2 and Moon to 1.8.
        float scale = 1.2f;
        switch (pInfo.m_pType)
        {
            case MBulletType.Normal:
                GameObject bullet1 = GameObject.Instantiate(MonsterGameCtrl.instance.bulletPre[idx - 1]);
                bullet1.transform.SetParent(MonsterGameCtrl.instance.bulletLayer, false);
                bullet1.transform.position = shootPos.position;
                MBullet script1 = bullet1.GetComponent<MBullet>();
                script1.fromPlayer = true;
                scale = 2.2f;
                // Facing Right gives (1,0) times 2.2, so the bullet travels at (2.2, 0).
                script1.setSpeed(getBulletInitSpeed() * scale);
                script1.Damage = pInfo.playerAtk;
                script1.m_bType = pInfo.m_pType;
                break;
            case MBulletType.Moon:
                {
                    scale = 1.8f;
                    GameObject bullet2 = GameObject.Instantiate(MonsterGameCtrl.instance.bulletPre[idx - 1]);
                    bullet2.transform.SetParent(MonsterGameCtrl.instance.bulletLayer, false);
                    bullet2.transform.position = shootPos.position;
                    Vector3 euler = Vector3.zero;
                    // Turns the sprite toward the facing; Left mirrors it with a 180 degree Y
                    // rotation instead of turning it upside down.
                    switch (pMove.m_dir)
                    {
                        case MonDir.Up:
                            euler = new Vector3(0f, 0f, 90f);
                            break;
                        case MonDir.Down:
                            euler = new Vector3(0f, 0f, -90f);
                            break;
                        case MonDir.Left:
                            euler = new Vector3(0f, 180f, 0f);
                            break;
                        case MonDir.Right:
                            euler = Vector3.zero;
                            break;
                    }
                    bullet2.transform.eulerAngles = euler;
                    MBullet script2 = bullet2.GetComponent<MBullet>();
                    // DOTween grows the bullet to 2.5 times its size over 2 seconds while it
                    // travels.
                    bullet2.transform.DOScale(new Vector3(2.5f, 2.5f, 1f), 2f);
                    script2.fromPlayer = true;
                    script2.setSpeed(getBulletInitSpeed() * scale);
                    script2.Damage = pInfo.playerAtk;
                    script2.m_bType = pInfo.m_pType;
                    break;
                }
            case MBulletType.Shot:
                // Five bullets fan out at (i-3)*30 degrees, that is -60, -30, 0, 30 and 60 around
                // the facing.
                for (int i = 1; i <= 5; i++)
                {
                    GameObject bullet3 = GameObject.Instantiate(MonsterGameCtrl.instance.bulletPre[idx - 1]);
                    bullet3.transform.SetParent(MonsterGameCtrl.instance.bulletLayer, false);
                    bullet3.transform.position = shootPos.position;
                    MBullet script3 = bullet3.GetComponent<MBullet>();
                    script3.fromPlayer = true;
                    Vector2 speed = getBulletInitSpeed();
                    Vector3 spd = new Vector3(speed.x, speed.y, 0);
                    Quaternion quaternion = Quaternion.Euler(new Vector3(0, 0, (i - 3) * 30f));
                    // Facing Up, (0,1) turned 30 degrees about z becomes about (-0.5, 0.866), and
                    // times 1.2 gives (-0.6, 1.04).
                    spd = quaternion * spd;
                    script3.setSpeed(new Vector2(spd.x, spd.y) * scale);
                    script3.Damage = pInfo.playerAtk;
                    script3.m_bType = pInfo.m_pType;
                }
                break;
            case MBulletType.Penetrate:
                GameObject bullet4 = GameObject.Instantiate(MonsterGameCtrl.instance.bulletPre[idx - 1]);
                bullet4.transform.SetParent(MonsterGameCtrl.instance.bulletLayer, false);
                bullet4.transform.position = shootPos.position;
                MBullet script4 = bullet4.GetComponent<MBullet>();
                script4.fromPlayer = true;
                script4.setSpeed(getBulletInitSpeed() * scale);
                script4.Damage = pInfo.playerAtk;
                script4.m_bType = pInfo.m_pType;
                break;
            case MBulletType.Circle:
                GameObject bullet5 = GameObject.Instantiate(MonsterGameCtrl.instance.bulletPre[idx - 1]);
                bullet5.transform.SetParent(MonsterGameCtrl.instance.bulletLayer, false);
                // Circle bullets start at the player's own position rather than at the shoot
                // point.
                bullet5.transform.position = transform.position;
                MBullet script5 = bullet5.GetComponent<MBullet>();
                script5.fromPlayer = true;
                // The angle in degrees is converted to radians, so direction ignores facing; for
                // 90 the direction is about (0,1) and the speed (0, 1.2).
                float degree = (float)Mathf.PI * pInfo.degree / 180;
                Vector2 dir = new Vector2(Mathf.Cos(degree), Mathf.Sin(degree)).normalized;
                script5.setSpeed(dir * scale);
                // Subtracting 90 makes the sprite's local up axis point along its travel
                // direction; at 90 degrees no rotation is applied.
                bullet5.transform.eulerAngles = new Vector3(0f, 0f, -90 + pInfo.degree);
                script5.Damage = pInfo.playerAtk;
                // Each shot steps the angle 45 degrees clockwise, so eight shots make a full ring;
                // the value is never wrapped and keeps decreasing, which cos and sin still handle.
                pInfo.degree -= 45;
                script5.m_bType = pInfo.m_pType;
                break;
        }
    }

    /// <summary>
    /// Returns a unit axis vector for the current facing, or Vector2.zero for any other value.
    /// </summary>
    Vector2 getBulletInitSpeed()
    {
        Vector2 speed = Vector2.zero;
        switch (pMove.m_dir)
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
}
