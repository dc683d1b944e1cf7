/*
 * Moves a 2D projectile in the tank game and applies its hit. The spawner calls setFromWhich, then
 * one of three modes: setSpeed for a straight shot, BulletBomb for a homing shot that FixedUpdate
 * steers, or BulletCut for a short-lived rotated slash. OnTriggerEnter2D branches on fromPlayer.
 * Player shots damage EnemyTank objects and can pierce several of them. Enemy shots hurt the
 * player or the base, with rules chosen by bulletType. Awake sets a 6-second lifetime cap, and the
 * other modes only shorten it.
 */
using UnityEngine;
/// <summary>
/// 子弹
/// </summary>
public class Bullet : MonoBehaviour
{
    /// <summary>
    /// Damage amount passed to hurt on enemies and the player, and taken off the base by Normal
    /// enemy bullets.
    /// </summary>
    public float level;
    /// <summary>
    /// 刚体
    /// </summary>
    private Rigidbody2D rigdBody;
    /// <summary>
    /// 速度
    /// </summary>
    private float speed;
    /// <summary>
    /// true 玩家发出的子弹 否则 敌人发出的子弹
    /// </summary>
    private bool fromPlayer;

    public BulletType bulletType;

    bool isTrack = false;
    //追踪目标
    Transform target;
    public GameObject bulletEffect;

    /// <summary>
    /// Piercing budget spent on each enemy whose resistance it exceeds; see the trace at the
    /// subtraction below.
    /// </summary>
    public float penetratePrower = 1;
    private void Awake()
    {
        rigdBody = GetComponent<Rigidbody2D>();
        // Lifetime cap. BulletCut and BulletBomb add shorter Destroy timers, and the object goes
        // at whichever timer ends first.
        Destroy(gameObject, 6F);
    }

 
    private void FixedUpdate()
    {
        if (isTrack)
        {
            BombMove();
        }
    }

    /// <summary>
    /// 设置那个方发的子弹
    /// </summary>
    /// <param name="fromPlayer"></param>
    public void setFromWhich(bool fromPlayer)
    {
        this.fromPlayer = fromPlayer;
    }

    /// <summary>
    /// 子弹移动
    /// </summary>
    /// <param name="sV"></param>
    public void setSpeed(Vector2 sV)
    {
        rigdBody.velocity = sV;
    }

    /// <summary>
    /// 子弹效果
    /// </summary>
    public void BulletBomb(Transform targetGo, float bulletSpeed)
    {
        target = targetGo;
        speed = bulletSpeed;
        isTrack = true;
        // With the 6-second timer from Awake still pending, a homing bullet is removed 1.8 seconds
        // after this call.
        Destroy(gameObject, 1.8f);
    }


    private void BombMove()
    {
        if (target == null)
        {
            return;
        }
        // MoveTowards moves at most speed*3 local units per physics step and never passes the
        // target's position.
        transform.localPosition = Vector3.MoveTowards(transform.localPosition, target.localPosition, speed * 3);
        CircleCollider2D circle = GetComponent<CircleCollider2D>();
        // The trigger radius grows 0.8 per step while it is at most 50, so it stops just above 50
        // (at most 50.8).
        if (circle.radius <= 50)
        {
            circle.radius += 0.8f;
        }
    }
    public void BulletCut(float angle, float enemyface)
    {
        // Example: angle 30 with enemyface 1 gives a z rotation of -30; with enemyface -1 it gives
        // 30.
        Vector3 v3 = new Vector3(0, 0, angle * -enemyface);
        RectTransform rectTra = GetComponent<RectTransform>();
        rectTra.eulerAngles = v3;
        Destroy(gameObject, 0.8f);
    }

    void ShowEffect(Collider2D collider, bool isDestoryBullet = true)
    {
        GameObject bullet = Instantiate(bulletEffect);
        // The effect is placed at the struck collider's position inside mapLayer, not at the
        // bullet's own position.
        bullet.transform.SetParent(TankGameCtrl.instance.mapLayer, false);
        bullet.transform.localPosition = collider.transform.localPosition;
        TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioBaseHit, false);
        if (isDestoryBullet)
        {
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// 碰撞
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (fromPlayer)//玩家发射的子弹
        {
            if (collider.tag == TankConstDefine.enemyTag)//玩家发射的子弹 与 敌人碰撞
            {
                EnemyTank et = collider.gameObject.GetComponent<EnemyTank>();
                //杀死敌人
                if (penetratePrower > et.resistance)
                {
                    ShowEffect(collider, false);
                    // Trace: power 1 against resistance 0.4 leaves 0.6 and the bullet flies on. A
                    // next enemy with resistance 0.6 is not exceeded, so that hit destroys the
                    // bullet.
                    penetratePrower -= et.resistance;

                }
                else
                {
                    ShowEffect(collider, true);
                }
                // Runs in both branches. Destroy is deferred to the end of the frame, so this call
                // still happens after ShowEffect(collider, true).
                et.hurt(level, false);   //受伤
            }


            // A player shot that meets an object with this exact clone name removes that object
            // and keeps flying itself.
            if (collider.name == "Bullet_Nomall(Clone)")//玩家发射的子弹 与 敌人碰撞
            {
                ShowEffect(collider, false);
                Destroy(collider.gameObject);
            }

        }
        else//敌人发射的子弹 与 玩家碰撞 与 基地碰撞
        {

            switch (bulletType)
            {
                case BulletType.Normal:

                    if (collider.tag == TankConstDefine.playerTag)//敌人发射的子弹 与 玩家碰撞
                    {
                        PlayerAttack.instance.BeatBack(gameObject.transform.localPosition, 1);
                        PlayerInfo.instance.hurt(level);

                        TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioBaseHit, false);
                        ShowEffect(collider);

                    }

                    if (collider.tag == TankConstDefine.baseTag)//敌人发射的子弹 与 基地碰撞
                    {
                        // BaseHp is kept as text. It is parsed with getfloat, reduced by level,
                        // and written back with "|" appended.
                        TankGameCtrl.instance.BaseHp = TankGameCtrl.instance.getfloat(TankGameCtrl.instance.BaseHp) - level + "|";
                        TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioBaseHit, false);
                        TankGameCtrl.instance.ToShowWarning("伙伴受到攻擊,危險！！", 1);
                        ShowEffect(collider);
                    }
                    break;
                // Cut and Bomb share these rules: a stronger knockback of 3.5, a fixed base damage
                // of 1, no hit effect, and the bullet is left to its own timer instead of being
                // destroyed.
                case BulletType.Cut:
                case BulletType.Bomb:

                    if (collider.tag == TankConstDefine.playerTag)//敌人发射的子弹 与 玩家碰撞
                    {
                        PlayerAttack.instance.BeatBack(gameObject.transform.localPosition, 3.5f);
                        PlayerInfo.instance.hurt(level);

                    }
                    if (collider.tag == TankConstDefine.baseTag)//敌人发射的子弹 与 基地碰撞
                    {
                        TankGameCtrl.instance.BaseHp = TankGameCtrl.instance.getfloat(TankGameCtrl.instance.BaseHp) - 1 + "|";
                        TankGameCtrl.instance.ToShowWarning("伙伴受到攻擊,危險！！", 1);
                    }
                    break;
            }

        }


    }



}
