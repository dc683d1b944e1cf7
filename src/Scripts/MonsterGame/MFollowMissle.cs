/*
 * Homing projectile. Once setMisslePro assigns a target, speed, damage and side, Update moves it
 * straight toward the target's local position every frame. OnTriggerEnter2D hurts the opposing
 * side on contact and lets that side's bullets shoot it down, each taking its Damage off hp. GODie
 * gives a timed self-destruct with a flashing red warning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MFollowMissle : MonoBehaviour {
    [HideInInspector]
    public bool fromPLayer=false;
    [HideInInspector]
    public RectTransform targetRectTranfrom;
    Image img;
    public float atk = 1; // 攻击力
    public float hp = 1; // 血量
    public float moveSpeed = 3; //速度
    /// <summary>
    /// When false, bullets pass through with no effect on either side.
    /// </summary>
    [HideInInspector]
    public bool canDestroy = true; //可以被销毁

    private void Awake() {
        img = GetComponent<Image>();
    }

    /// <summary>
    /// Tints red and flashes for 8 half-cycles of 0.25 s. After 2 s it plays the sound, destroys
    /// itself and leaves a fire effect. The transform is still readable after Destroy because
    /// removal happens at frame end.
    /// </summary>
    private IEnumerator GODie() {
        img.DOColor(new Color(1, 0, 0), 0.25f);
        img.DOFade(0.2f, 0.25f).SetLoops(8, LoopType.Yoyo);
        yield return new WaitForSeconds(2f);
        AppGlobal.UM.playAudio(MonsterGameCtrl.instance.clips[8], false);
        
        Destroy(gameObject);
        GameObject fireEff = Instantiate(MonsterGameCtrl.instance.needEff[2]);
        fireEff.transform.SetParent(MonsterGameCtrl.instance.bulletLayer);
        fireEff.transform.position = this.transform.position;
    }
    
    private void Update() {
        if (targetRectTranfrom != null) {
            // Moves moveSpeed*60 units per second; the boss passes 1.4 to 2, giving 84 to 120
            // units per second.
            transform.localPosition = Vector3.MoveTowards(this.transform.localPosition, targetRectTranfrom.localPosition, moveSpeed * 60 * Time.deltaTime);
        }
    }

    /// <summary>
    /// 求两个写向量的夹角
    /// </summary>
    protected float VectorAngle(Vector2 from, Vector2 to) {
        //计算出来夹角方向和大小
        float angle;
        Vector3 cross = Vector3.Cross(from, to);
        angle = Vector2.Angle(from, to);//这个方法只能返回小于180的角度值，所以需要下面的操作
        return cross.z > 0 ? angle : -angle;
    }

    /// <summary>
    /// 指定追寻位置的导弹
    /// </summary>
    public void setMisslePro(RectTransform tr, float atk, float speed, bool canDes, bool fromPLayer) {
        // Until a target is set, Update leaves the missile in place.
        targetRectTranfrom = tr;
        this.atk = atk;
        this.moveSpeed = speed;
        canDestroy = canDes;
        this.fromPLayer = fromPLayer;
    }

    private void OnTriggerEnter2D(Collider2D collider2D) {
        if (fromPLayer) {
            // Enemy colliders sit on a child of the object holding MEnemyCtrl, so the component is
            // looked up on the parent.
            if (collider2D.tag == "Enemy") {
                MEnemyCtrl mEnemy = collider2D.transform.parent.GetComponent<MEnemyCtrl>();
                mEnemy.doHurt(atk);
                Destroy(gameObject);
            } else if (collider2D.tag == "MBullet") {
                if (canDestroy) {
                    MBullet mBullet = collider2D.GetComponent<MBullet>();
                    if (mBullet.fromPlayer == false) {
                        // Penetrate and Moon bullets survive the collision but still take their
                        // Damage off the missile.
                        if (mBullet.m_bType != MBulletType.Penetrate) {
                            if (mBullet.m_bType != MBulletType.Moon) {
                                Destroy(mBullet.gameObject);
                            }
                        }
                        hp -= mBullet.Damage;
                        if (hp <= 0) {
                            Destroy(gameObject);
                        }
                    }

                }

            }


        } else {
            // Enemy-side missiles hurt the player through MPlayerInfo on the collider's parent and
            // vanish on contact.
            if (collider2D.tag == "Player") {
                collider2D.transform.parent.GetComponent<MPlayerInfo>().doHurt(atk);
                Destroy(gameObject);
            } else if (collider2D.tag == "MBullet") {
                if (canDestroy) {
                    MBullet mBullet = collider2D.GetComponent<MBullet>();
                    if (mBullet.fromPlayer) {
                        if (mBullet.m_bType != MBulletType.Penetrate) {
                            if (mBullet.m_bType != MBulletType.Moon) {
                                Destroy(mBullet.gameObject);
                            }
                        }
                        hp -= mBullet.Damage;
                        if (hp <= 0) {
                            // Only an enemy missile shot down by the player leaves the hit effect,
                            // placed at its own local position.
                            Destroy(gameObject);
                            GameObject skillShootDestory = Instantiate(MonsterGameCtrl.instance.shootHitShootEff);
                            skillShootDestory.transform.SetParent(MonsterGameCtrl.instance.bulletLayer, false);
                            skillShootDestory.transform.localPosition = this.gameObject.transform.localPosition;
                        }


                    }

                }

            }

        }
    }

}
