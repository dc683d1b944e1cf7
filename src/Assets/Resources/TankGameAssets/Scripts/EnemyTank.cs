/*
 * Runs one enemy on the map. Each physics step it picks a target: the player while the player is
 * alive and within hideDis, otherwise the base. It then walks toward the target until stayDis,
 * backs away inside runDis, drifts along a random direction refreshed every 3 seconds, turns to
 * face the target and aims a shoot-position marker at it. While the target is within hideDis it
 * counts up to shootInteval and fires a bullet whose behaviour depends on attackType. hurt lowers
 * Hp, which resizes the HP bar, and flashes the image red. A hit the enemy survives stuns it and
 * knocks it back; a killing hit scores, may drop a prop, fades the enemy out and destroys it.
 * isMove, isHit and isDeath each make FixedUpdate skip all of its work.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class EnemyTank : MonoBehaviour {

    public Sprite[] monsterId;

    #region 數值
    Scrollbar hpBar;                //HP棒

    public float initialHp = 5;     //初始血量
    private float hp = 5;           //血量
    public BulletType attackType;   //攻擊類型
    public int fireLevel = 1;       //攻擊等級
    public float speed = 1;         //移動速度
    public float bulletSpeed = 5;   //子彈速度
    public float shootInteval = 2;  //射擊速度
    /// <summary>
    /// Only writes through Hp rescale the bar: for example initialHp 5 and Hp 3 give a bar size of
    /// 0.6. Awake and Start write the field hp directly, so the bar is left as it is.
    /// </summary>
    public float Hp
    {
        get
        {
            return hp;
        }
        set
        {
            hp = value;
            //重算HP棒
            hpBar.size = hp / initialHp;
        }
    }
    #endregion
    Rigidbody2D rigidBody2D;
    public GameObject desEff;       //死亡效果

    #region 射擊所需
    float timeCounter;
    public GameObject bullet;       //子彈
    public Transform shootPos;      //子彈位置
    public float shootPosDis;       //位置離角色中心距離
    public float attackPrower;      //攻擊力
    #endregion

    public string score = "0|";     //分數
    Image img;                      //影像
    Color original;                 //原色

    #region 掉落道具
    public GameObject[] propPres;    //道具物件
    GameObject basePre;
    public GameObject currentTarget; //目前目標
    GameObject playerPre;
    public float hideDis = 250;     //啟動最大距離
    public float stayDis = 150;     //啟動最小距離
    #endregion

    #region 走位
    Vector3 randomDir;
    /// <summary>
    /// ObstacleControl's leaf trap clears this and sets it back when the trap ends; while it is
    /// false the enemy neither moves, aims nor shoots.
    /// </summary>
    public bool isMove = true;      //防止誘導植物被ㄘ
    #endregion

    #region 射擊檢查
    public bool isAttack;           //是否發射子彈
    #endregion

    #region 混亂
    public bool isChaos;            //混亂狀態
    #endregion  

    #region 死亡
    /// <summary>
    /// Set on a hit the enemy survives and cleared by stiff after knockback * 0.25 seconds;
    /// FixedUpdate does nothing in between.
    /// </summary>
    bool isHit;                     //防連續到死
    bool isDeath;                   //死亡
    private GameObject touchStone;  //被石頭打到
    #endregion

    #region 隱形敵人
    TK_InvisibleEnemy TKIE;
    public bool isInvisibleEnemy;
    #endregion

    private Vector3 posDir = Vector3.zero;
    public float hitRotate;       //被轟效果的抖動
    /// <summary>
    /// +1 or -1, matching the sign of the horizontal scale; multiplies the aim angle so the marker
    /// still points at the target when the sprite is mirrored.
    /// </summary>
    private int enemyFace = 1;

    /// <summary>
    /// Inside this distance from the target the enemy is pushed directly away from it each step.
    /// </summary>
    private float runDis = 80;        //後退走
    private RectTransform RT;
    private Tween EnemyTween;

    /// <summary>
    /// 赤柱效果
    /// </summary>
    public float knockback = 2;
    public float resistance;
    Transform posImageT;
    #region const value
    /// <summary>
    /// Both clones and the child objects "EnemyImage", "EnemyImage/Hp" and shootPos/"Effect" must
    /// already exist, or the lookups here throw when the enemy spawns.
    /// </summary>
    private void Awake()
    {
        basePre = TankGameCtrl.instance.mapLayer.Find("Base(Clone)").gameObject;
        playerPre = TankGameCtrl.instance.mapLayer.Find("Player(Clone)").gameObject;
        RT = GetComponent<RectTransform>();
        hpBar = transform.Find("EnemyImage/Hp").GetComponent<Scrollbar>(); //取得HP棒
        if (isInvisibleEnemy)
        {
            TKIE = GetComponentInChildren<TK_InvisibleEnemy>();
        }
        rigidBody2D = GetComponent<Rigidbody2D>();
        img = transform.Find("EnemyImage").GetComponent<Image>();
        original = img.color;
        hp = initialHp;
        posImageT = shootPos.Find("Effect");
    }
    #endregion

    void Start()
    {
        currentTarget = basePre;
        StartCoroutine("RandomMove");
        hpBar.value = 0.5f;
        hpBar.size = 1;
        if (isInvisibleEnemy)
        {
            GetComponentInChildren<TK_InvisibleEnemy>().Invisible();
        }
        #region Move
        // Only "enemy2(Clone)" gets the short fast bob (4 units, 0.2 s legs). Every other enemy
        // bobs 6 units with 1 s sine-eased legs. Both tweens loop forever until hurt kills them on
        // death.
        if (gameObject.name == "enemy2(Clone)")
        {
            EnemyTween = DOTween.To(() => { return img.gameObject.transform.localPosition; }, x => { img.gameObject.transform.localPosition = x; }, new Vector3(0, 4f, 0), 0.2f).SetLoops(-1, LoopType.Yoyo);
        }
        else
        {
            EnemyTween = DOTween.To(() => { return img.gameObject.transform.localPosition; }, x => { img.gameObject.transform.localPosition = x; }, new Vector3(0, 6f, 0), 1f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        }
        #endregion
        hp = initialHp;
    }

    /// <summary>
    /// Each component of the new direction lies in [-2.2, 2.2]. The first one arrives after 3 s, so
    /// until then randomDir is zero and the enemy does not drift.
    /// </summary>
    IEnumerator RandomMove()
    {
        while (true)
        {
            yield return new WaitForSeconds(3);
            randomDir = new Vector3(UnityEngine.Random.Range(-2.2f, 2.2f), UnityEngine.Random.Range(-2.2f, 2.2f), 0);
        }
    }

    /// <summary>
    /// Reorders siblings so the object lower on screen is drawn later, on top; a later sibling
    /// renders over an earlier one in UI. Example: the other object at y 100 and this one at y 80
    /// give a difference of 20 &gt; 15, so this enemy moves just after it. Differences within ±15
    /// leave the order unchanged. Against the base, this enemy's y is first lowered by 33.
    /// </summary>
    void OnTriggerStay2D(Collider2D collider)
    {
        #region Z軸判定
        if (collider.tag == TankConstDefine.playerTag || collider.tag == TankConstDefine.enemyTag)
        {
            if (collider.transform.localPosition.y - this.transform.localPosition.y > 15)
            {
                this.transform.SetSiblingIndex(collider.transform.GetSiblingIndex() + 1);
            }
            else if (collider.transform.localPosition.y - this.transform.localPosition.y < -15)
            {
                this.transform.SetSiblingIndex(collider.transform.GetSiblingIndex() - 1);
            }
        }
        #endregion

        if (collider.tag == TankConstDefine.baseTag)
        {
            if (collider.transform.localPosition.y - (this.transform.localPosition.y - 33) > 15)
            {
                this.transform.SetSiblingIndex(collider.transform.GetSiblingIndex() + 1);
            }
            else if (collider.transform.localPosition.y - (this.transform.localPosition.y - 33) < -15)
            {
                this.transform.SetSiblingIndex(collider.transform.GetSiblingIndex() - 1);
            }
        }
    }

    void FixedUpdate()
    {
        #region 基本檢查
        if (isDeath || isHit || !isMove)
        {
            posImageT.gameObject.SetActive(false);
            return;
        }
        #endregion
        #region 射擊檢查
        // timeCounter only grows while attacking and is not reset when isAttack turns off, so a
        // half-finished interval resumes. With shootInteval 2 and fixedDeltaTime 0.02, one shot
        // fires every 100 steps.
        if (isAttack)
        {
            timeCounter += Time.fixedDeltaTime;
            if (timeCounter >= shootInteval)
            {
                shoot();
                timeCounter = 0;
            }
        }
        #endregion

        // Runs before the movement code, which reads currentTarget without a null check; SetHatred
        // always leaves it non-null.
        SetHatred();

        #region 移動
        if (!isChaos)
        {
            if (Vector3.Distance(transform.localPosition, currentTarget.transform.localPosition) > stayDis && isMove)//靠近到一定距離停下來
            {
                // MoveTowards advances at most speed units per fixed step, not scaled by time, and
                // stops once within stayDis.
                transform.localPosition = Vector3.MoveTowards(transform.localPosition, currentTarget.transform.localPosition, speed);
            }
            if (Vector3.Distance(transform.localPosition, currentTarget.transform.localPosition) < hideDis)        //隱藏
            {
                isAttack = true;
                if (isInvisibleEnemy)
                {
                    TKIE.Show();
                }
                posImageT.gameObject.SetActive(true);
            }
            else
            {
                isAttack = false;
                if (isInvisibleEnemy)
                {
                    TKIE.Invisible();
                }
                posImageT.gameObject.SetActive(false);
            }
            // Moves along the normalized vector from target to enemy, at 0.7 × fixedDeltaTime per
            // step.
            if (Vector3.Distance(transform.localPosition, currentTarget.transform.localPosition) < runDis)
            {
                transform.Translate(Vector3.Normalize(transform.localPosition - currentTarget.transform.localPosition) * 0.7f * Time.fixedDeltaTime);
            }
        }
        else
        {
            isAttack = false;
        }
        // Drift also applies while in chaos. It is scaled by speed / 5: speed 1 and a component of
        // 2.2 give 0.44 × fixedDeltaTime.
        transform.Translate(randomDir * (speed / 5) * Time.fixedDeltaTime);

        // The 50-unit margin is hysteresis. The enemy mirrors only once the target is more than 50
        // units to its left, and unmirrors once the target is anywhere to its right. In between it
        // keeps its current facing.
        if (currentTarget.transform.localPosition.x + 50 < this.transform.localPosition.x)
        {
            RT.localScale = new Vector3(-1, 1, 1);
            enemyFace = -1;
        }
        else if (currentTarget.transform.localPosition.x > this.transform.localPosition.x)
        {
            RT.localScale = new Vector3(1, 1, 1);
            enemyFace = 1;
        }
        #endregion

        #region Shoot Pos

        Vector3 Dir = Vector3.Normalize(currentTarget.transform.localPosition - this.transform.localPosition);
        // x is multiplied by the horizontal scale, which is -1 when mirrored, so the marker still
        // lands on the target's side in world space. y is shifted down by 10.
        shootPos.localPosition = new Vector3(Dir.x * shootPosDis * GetComponent<RectTransform>().localScale.x, (Dir.y * shootPosDis) - 10, 0);

        // Vector2.Angle is unsigned (0 to 180), so the angle is negated for positions below the x
        // axis to make it signed. Multiplying by enemyFace undoes the mirroring. Example: a local
        // position of (3, -4) gives 53.13, then -53.13, then 53.13 when facing -1.
        float a = Vector2.Angle(shootPos.localPosition - Vector3.zero, Vector2.right);//沒方向
        if ((shootPos.localPosition.x >= 0 && shootPos.localPosition.y <= 0) || (shootPos.localPosition.x < 0 && shootPos.localPosition.y < 0))//右邊轉逆時針
        {
            a = -a;
        }
        posDir.z = a * enemyFace;
        posImageT.eulerAngles = posDir;
        #endregion
    }
    #region 攻擊判定與目標設定
    /// <summary>
    /// Targets the player while the player is alive and within hideDis. It falls back to the base
    /// when the player dies or moves beyond hideDis while targeted. At exactly hideDis neither rule
    /// fires, so the current target is kept.
    /// </summary>
    void SetHatred()
    {
        if (Vector3.Distance(transform.localPosition, playerPre.transform.localPosition) < hideDis && PlayerInfo.instance.isAlive)//判定玩家是否進入
        {
            currentTarget = playerPre;
        }
        if (!PlayerInfo.instance.isAlive)
        {
            currentTarget = null;
        }
        if (Vector3.Distance(transform.localPosition, playerPre.transform.localPosition) > hideDis && currentTarget == playerPre)//玩家隱藏之後回歸GOAL
        {
            currentTarget = null;
        }

        if (currentTarget == null)
        {
            currentTarget = basePre;
        }
    }
    #endregion

    #region 射擊
    /// <summary>
    /// The bullet is parented to mapLayer at shootPos's world position and marked as fired by an
    /// enemy. Only the three branches below configure speed, level and sound; any other attackType
    /// fires a bullet left as the prefab had it.
    /// </summary>
    void shoot()
    {
        GameObject bulletPre = Instantiate(bullet);
        bulletPre.transform.SetParent(TankGameCtrl.instance.mapLayer, false);
        bulletPre.transform.position = shootPos.position;
        Bullet b = bulletPre.GetComponent<Bullet>();
        b.setFromWhich(false);
        if (attackType == BulletType.Black)
        {
            b.setSpeed(getBulletSpeed());
            b.level = attackPrower;
            TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioBlackFire);
        }
        else if (attackType == BulletType.Cut)
        {
            // The unsigned angle from straight up to the target offset ranges over 0 to 180.
            // Invisible enemies always fire Cut at angle 0. The horizontal scale is passed so the
            // bullet can account for mirroring.
            Vector3 DIS = currentTarget.transform.localPosition - this.transform.localPosition;//Distence between target
            // 攻擊的射出方向與角度
            Vector2 baseVector = Vector2.up; //敵人砲管基礎方向
            float rotaE = Vector2.Angle(DIS, baseVector);                                                    //發射方向

            if (isInvisibleEnemy)
            {
                rotaE = 0;
            }

            b.BulletCut(rotaE, this.GetComponent<RectTransform>().localScale.x);
            TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioCut);
            b.level = attackPrower;
        }
        else if (attackType == BulletType.Bomb)
        {
            // Passes the enemy's own move speed, not bulletSpeed.
            b.BulletBomb(currentTarget.transform, speed);
            b.level = attackPrower;
            TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioBlomb);
        }
    }

    /// <summary>
    /// Unit vector toward the target times bulletSpeed: a target offset of (30, 40) with
    /// bulletSpeed 5 gives (3, 4).
    /// </summary>
    Vector2 getBulletSpeed()
    {
        Vector2 dir = Vector2.zero;
        dir = Vector3.Normalize(currentTarget.transform.localPosition - this.transform.localPosition);

        return dir * bulletSpeed;
    }
    #endregion

    #region 受傷
    /// <summary>
    /// Ignored once dead. isLeaf suppresses knockback, so an enemy held by the leaf trap is damaged
    /// without being pushed.
    /// </summary>
    public void hurt(float attack, bool isLeaf = false)
    {
        if (isDeath)
        {
            return;
        }
        Hp -= attack;

        TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioEnemyHit);
        // Restarting goRed means rapid hits restart the flash instead of running overlapping ones.
        StopCoroutine("goRed");
        StartCoroutine("goRed");

        if (Hp <= 0)
        {
            TankGameCtrl.instance.enemys.Remove(this);
            TankGameCtrl.instance.addScore(score);
            // The integer Range excludes its upper bound, giving 0, 1 or 2, so a prop drops in 2
            // of 3 deaths. propPres must then be non-empty.
            int a = UnityEngine.Random.Range(0, 3);

            //掉落道具
            if (a != 0)//否
            {
                int PropNumber = UnityEngine.Random.Range(0, propPres.Length);

                GameObject prop = Instantiate(propPres[PropNumber]);
                prop.transform.SetParent(TankGameCtrl.instance.mapLayer, false);
                GameObject propImage = prop.transform.GetChild(0).gameObject;
                Prop propPrefab = propImage.GetComponent<Prop>();
                Image image = propImage.GetComponent<Image>();
                // Chooses the icon source from the prop's imageType; any other type keeps the
                // prefab's sprite.
                switch (propPrefab.imageType)
                {
                    case ImageType.Prop:
                        image.overrideSprite = JhUtils.getWuPiIcon(propPrefab.imageId.ToString(),false);
                        break;
                    case ImageType.Skill:
                        image.overrideSprite = JhUtils.getSkillIcon(propPrefab.imageId.ToString());
                        break;
                }
                prop.transform.localPosition = this.transform.localPosition;
            }
            TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioEnemyDeath);
            isDeath = true;
            isAttack = false;
            // Stops the bob so the body stays still while it fades.
            EnemyTween.Kill();//預防震動
            GameObject effect = Instantiate(desEff);
            effect.transform.SetParent(this.transform, false);
            effect.transform.localPosition = Vector3.zero;
            //DO透明
            img.DOColor(new Color(1, 1, 1, 0), 1f);
            transform.Find("Shadow").GetComponent<Image>().DOColor(new Color(1, 1, 1, 0), 1f);
            if (!isLeaf)
            {
                // The death knockback is always knockback × 2, whatever the damage.
                Force(knockback * 2);
            }

            // Removing the collider at once stops further triggers and hits; the object itself
            // goes 1.5 s later, after the 1 s fade.
            Destroy(GetComponent<BoxCollider2D>());
            Destroy(this.gameObject, 1.5f);
        }
        else
        {
            isHit = true;
            // Stun lasts knockback × 0.25 s (0.5 s for knockback 2); the push is knockback ×
            // attack, so 2 damage at knockback 2 gives speed 4.
            Invoke("stiff", knockback * 0.25f);
            if (!isLeaf)
            {
                Force(knockback * attack);
            }
        }
    }
    void stiff()
    {
        isHit = false;
    }
    /// <summary>
    /// Tweens the image's rotation back to zero over 0.05 s.
    /// </summary>
    void ReturnRotate()
    {
        img.transform.DORotate(new Vector3(0, 0, 0), 0.05f);
    }

    /// <summary>
    /// Tweens to red over 0.25 s, holds, then snaps back to the colour saved in Awake after 0.5 s.
    /// </summary>
    IEnumerator goRed()
    {
        img.DOColor(Color.red, 0.25f);
        yield return new WaitForSeconds(0.5f);
        img.color = original;
    }
    #endregion

    /// <summary>
    /// 取得範圍
    /// </summary>
    public Rect getRect()
    {
        // A 48×48 square centred on the local position.
        return new Rect(transform.localPosition.x - 24, transform.localPosition.y - 24, 48, 48);
    }
    /// <summary>
    /// 鐵甲效果
    /// </summary>
    /// <param name="degree"></param>
    public void Force(float degree)
    {
        // Replaces the velocity rather than adding to it, pointing away from the player whatever
        // caused the hit. If the two positions coincide, Normalize yields zero and the enemy
        // stops.
        rigidBody2D.velocity = Vector3.Normalize(transform.localPosition - playerPre.transform.localPosition) * degree;
    }
}
