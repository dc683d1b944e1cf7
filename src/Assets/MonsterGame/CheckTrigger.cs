/*
 * Handles 2D trigger contacts for three roles, chosen by the tag of the object carrying this
 * script: bullets ("MBullet"), enemy bodies ("Enemy") and the player's shield ("SunShield"). A
 * bullet damages the opposite side and destroys itself unless it is Penetrate or Moon type, and
 * player bullets that are not Normal also clash with enemy bullets. Enemy bodies hurt the player
 * on both enter and stay callbacks. The shield hurts enemies, wears down enemy missiles and
 * removes enemy bullets, then cools down: canHit is cleared, the "Attack" child is hidden, and
 * ShowFangHu restores both 0.8 seconds later through Invoke.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckTrigger : MonoBehaviour
{
    /// <summary>
    /// Gate for the shield cooldown, read only in the SunShield branches; each shield hit sets it
    /// false and only ShowFangHu sets it back to true.
    /// </summary>
    public bool canHit = true;

    /// <summary>
    /// Amount the shield deals per hit, either to an enemy through doHurt or subtracted from a
    /// missile's hp.
    /// </summary>
    float sunShiledAtk = 1.5f;

    /// <summary>
    /// 每隔一段时间开启一次伤害
    /// </summary>
    void ShowFangHu()
    {
        // Runs through Invoke 0.8 seconds after a shield hit, and re-arms only when the parent
        // object is active in its own right (activeSelf) and the shield is actually cooling down.
        if (transform.parent.gameObject.activeSelf == true && canHit == false)
        {
            canHit = true;
            // The "Attack" child is shown and hidden together with canHit, so its visibility
            // tracks whether the shield can hit.
            transform.Find("Attack").gameObject.SetActive(true);
        }
    }


    private void OnTriggerEnter2D(Collider2D collider2D)
    {
        //在子弹碰撞到敌人时通知敌人扣血并销毁子弹
        //对玩家
        if (gameObject.tag == "MBullet")//如果子弹打中玩家、敌人
        {
            MBullet mBullet = GetComponent<MBullet>();
            // fromPlayer decides the side: player bullets look for enemies and enemy bullets,
            // enemy bullets look only for the player.
            if (mBullet.fromPlayer)
            {
                if (collider2D.tag == "Enemy")
                {
                    MEnemyCtrl enemy = collider2D.transform.parent.GetComponent<MEnemyCtrl>();
                    // An Idle enemy takes no damage, and the early return also keeps the bullet
                    // alive so it can pass through.
                    if (enemy.m_state == MMoveState.Idle)
                        return;
                    // Normal and other single-hit bullets are destroyed after dealing damage,
                    // while Penetrate and Moon bullets survive to hit again.
                    enemy.doHurt(mBullet.Damage);
                    //普通子弹或冰冻子弹击中敌人销毁自己
                    if (mBullet.m_bType != MBulletType.Penetrate && mBullet.m_bType != MBulletType.Moon)
                    {
                        Destroy(gameObject);
                    }
                }
                if (collider2D.tag == "MBullet")//子弹和子弹碰撞
                {
                    // Normal player bullets ignore enemy bullets. Other types compare enum order:
                    // the bullet with the lower value is destroyed with a hit effect, equal values
                    // leave both, and clips[7] plays for either outcome.
                    if (mBullet.m_bType != MBulletType.Normal)
                    {
                        MBullet pBullet = collider2D.GetComponent<MBullet>();
                        if (!pBullet.fromPlayer)
                        {
                            //自己为非普通子弹，根据威胁状态和敌方的子弹碰撞
                            if (mBullet.m_bType < pBullet.m_bType)
                            {
                                ShowHitShootEffect(mBullet.transform);
                                Destroy(mBullet.gameObject);
                                AppGlobal.UM.playAudio(MonsterGameCtrl.instance.clips[7]);
                            }
                            else if (mBullet.m_bType > pBullet.m_bType)
                            {
                                ShowHitShootEffect(pBullet.transform);
                                Destroy(pBullet.gameObject);
                                AppGlobal.UM.playAudio(MonsterGameCtrl.instance.clips[7]);
                            }
                        }
                    }
                }
            }
            else//不来自于玩家，那就是来自敌人
            {
                // An enemy bullet that reaches an invincible player (isWhoseYourDaddy) neither
                // hurts nor is destroyed, so it keeps flying.
                if (collider2D.tag == "Player")
                {
                    MPlayerInfo m_player = collider2D.transform.parent.GetComponent<MPlayerInfo>();
                    if (!m_player.isWhoseYourDaddy)
                    {
                        m_player.doHurt(mBullet.Damage);
                        if (mBullet.m_bType != MBulletType.Penetrate && mBullet.m_bType != MBulletType.Moon)
                        {
                            //普通子弹或冰冻子弹击中玩家销毁自己
                            Destroy(gameObject);
                        }
                    }
                }
            }
        }
        //对敌人
        else if (gameObject.tag == "Enemy")//如果敌人攻击到玩家
        {
            // The MEnemyCtrl sits on the parent of this collider, and an Idle enemy does no
            // contact damage.
            MEnemyCtrl enemyCtrl = transform.parent.GetComponent<MEnemyCtrl>();

            if (enemyCtrl.m_state == MMoveState.Idle)
                return;

            if (collider2D.tag == "Player")
            {
                MonPlayerMove pMove = collider2D.transform.parent.GetComponent<MonPlayerMove>();
                // A dead player takes no more contact damage.
                if (pMove.m_state == MMoveState.Dead)
                    return;

                // Boss contact deals 2 and normal enemy contact deals 1. While the boss is in the
                // Skill state it calls skillDamagedByBoss with the boss's skillDir instead, and
                // the cast requires any enemy flagged isBoss to be an MEnemyBoss.
                if (enemyCtrl.isBoss)
                {
                    if (enemyCtrl.m_state != MMoveState.Skill)
                    {
                        if (!collider2D.transform.parent.GetComponent<MPlayerInfo>().isWhoseYourDaddy)
                        {
                            collider2D.transform.parent.GetComponent<MPlayerInfo>().doHurt(2);
                        }
                    }
                    else
                    {
                        MEnemyBoss m_boss = (MEnemyBoss)enemyCtrl;
                        //打击玩家
                        if (!collider2D.transform.parent.GetComponent<MPlayerInfo>().isWhoseYourDaddy)
                        {
                            collider2D.transform.parent.GetComponent<MPlayerInfo>().skillDamagedByBoss(m_boss.skillDir);
                        }
                    }

                }
                else
                {

                    if (!collider2D.transform.parent.GetComponent<MPlayerInfo>().isWhoseYourDaddy)
                    {
                        collider2D.transform.parent.GetComponent<MPlayerInfo>().doHurt(1);
                    }
                }


            }
        }

        //保护罩
        else if (gameObject.tag == "SunShield" && canHit == true)
        {
            // Each shield hit below sets canHit false at once, so at most one target is handled
            // until ShowFangHu runs.
            if (collider2D.gameObject.tag == "Enemy")//如果碰到敌人
            {
                MEnemyCtrl enemy = collider2D.transform.parent.GetComponent<MEnemyCtrl>();
                if (enemy.m_state != MMoveState.Idle && canHit == true)
                {
                    enemy.doHurt(sunShiledAtk);
                    //关闭攻击判定
                    canHit = false;
                    transform.Find("Attack").gameObject.SetActive(false);
                    // Invoke finds the method by its string name, so renaming ShowFangHu requires
                    // changing every one of these calls.
                    Invoke("ShowFangHu", 0.8f);
                }
            }
            else if (collider2D.gameObject.tag == "followMissle")
            {
                MFollowMissle followMissle = collider2D.GetComponent<MFollowMissle>();
                // Only enemy missiles are affected. For example, a missile with hp 3 loses 1.5 per
                // hit, falls to 0 on the second hit at least 0.8 seconds later, and is then
                // destroyed with a hit effect.
                if (!followMissle.fromPLayer)
                {
                    canHit = false;
                    AppGlobal.UM.playAudio(MonsterGameCtrl.instance.clips[6]);
                    transform.Find("Attack").gameObject.SetActive(false);
                    Invoke("ShowFangHu", 0.8f);

                    followMissle.hp -= sunShiledAtk;
                    if (followMissle.hp <= 0)
                    {
                        ShowHitShootEffect(followMissle.transform);
                        Destroy(followMissle.gameObject);
                    }
                }
            }
            else if (collider2D.gameObject.tag == "MBullet")//销毁子弹时在子弹身上播放销毁动画
            {
                // Enemy bullets of any type are removed outright by the shield, which then starts
                // its cooldown, while player bullets pass through untouched.
                MBullet bullet = collider2D.GetComponent<MBullet>();
                if (!bullet.fromPlayer)
                {
                    ShowHitShootEffect(collider2D.transform);

                    Destroy(collider2D.gameObject);

                    canHit = false;
                    AppGlobal.UM.playAudio(MonsterGameCtrl.instance.clips[6]);
                    transform.Find("Attack").gameObject.SetActive(false);
                    Invoke("ShowFangHu", 0.8f);
                }
            }
        }
    }

    /// <summary>
    /// The effect is parented to bulletLayer with worldPositionStays false and copies the source's
    /// localPosition, so it appears in the right spot only when the source shares that same local
    /// space.
    /// </summary>
    void ShowHitShootEffect(Transform dieBullt)
    {
        GameObject hitEff = Instantiate(MonsterGameCtrl.instance.shootHitShootEff);
        hitEff.transform.SetParent(MonsterGameCtrl.instance.bulletLayer, false);
        hitEff.transform.localPosition = dieBullt.localPosition;
    }

    /// <summary>
    /// Repeats the shield and enemy-contact checks on every physics step the colliders overlap. The
    /// shield is still limited by canHit, but this method applies no cooldown of its own to enemy
    /// contact damage.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collider2D)
    {
        // Bullets are handled only on enter, and a missile hit here plays no sound, unlike the
        // enter branch.
        if (gameObject.tag == "SunShield" && canHit == true)
        {
            if (collider2D.gameObject.tag == "Enemy")//如果碰到敌人
            {
                MEnemyCtrl enemy = collider2D.transform.parent.GetComponent<MEnemyCtrl>();
                if (enemy.m_state != MMoveState.Idle)
                {
                    enemy.doHurt(sunShiledAtk);
                    canHit = false;
                    transform.Find("Attack").gameObject.SetActive(false);
                    Invoke("ShowFangHu", 0.8f);
                }
            }
            else if (collider2D.gameObject.tag == "followMissle")
            {
                MFollowMissle followMissle = collider2D.GetComponent<MFollowMissle>();
                if (!followMissle.fromPLayer)
                {
                    canHit = false;
                    transform.Find("Attack").gameObject.SetActive(false);
                    Invoke("ShowFangHu", 0.8f);

                    followMissle.hp -= sunShiledAtk;
                    if (followMissle.hp <= 0)
                    {
                        ShowHitShootEffect(followMissle.transform);
                        Destroy(followMissle.gameObject);
                    }
                }
            }
        }

        //对敌人
        else if (gameObject.tag == "Enemy")//如果敌人攻击到玩家
        {
            // Same enemy-contact rules as in OnTriggerEnter2D, so a change to contact damage must
            // be made in both methods.
            MEnemyCtrl enemyCtrl = transform.parent.GetComponent<MEnemyCtrl>();

            if (enemyCtrl.m_state == MMoveState.Idle)
                return;

            if (collider2D.tag == "Player")
            {
                MonPlayerMove pMove = collider2D.transform.parent.GetComponent<MonPlayerMove>();
                if (pMove.m_state == MMoveState.Dead)
                    return;

                if (enemyCtrl.isBoss)
                {
                    if (enemyCtrl.m_state != MMoveState.Skill)
                    {
                        if (!collider2D.transform.parent.GetComponent<MPlayerInfo>().isWhoseYourDaddy)
                        {
                            collider2D.transform.parent.GetComponent<MPlayerInfo>().doHurt(2);
                        }
                    }
                    else
                    {
                        MEnemyBoss m_boss = (MEnemyBoss)enemyCtrl;
                        //打击玩家
                        if (!collider2D.transform.parent.GetComponent<MPlayerInfo>().isWhoseYourDaddy)
                        {
                            collider2D.transform.parent.GetComponent<MPlayerInfo>().skillDamagedByBoss(m_boss.skillDir);
                        }
                    }

                }
                else
                {

                    if (!collider2D.transform.parent.GetComponent<MPlayerInfo>().isWhoseYourDaddy)
                    {
                        collider2D.transform.parent.GetComponent<MPlayerInfo>().doHurt(1);
                    }
                }


            }
        }
    }
}
