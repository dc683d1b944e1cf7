/*
 * Boss enemy built on MEnemyCtrl. Start scales hp, bullet speed and walking speed from bossTimes,
 * and setPro decides whether the boss jumps, shoots or does both, then loads its sprite. Each
 * frame Update walks it between the side edges, may start the DoSkill jump coroutine when the
 * player is close on the x axis, and fires on a timer through shoot, which picks a bullet pattern.
 * m_state is shared: DoSkill sets Skill, which pauses walking and shooting and drives the rainbow
 * trail, and canDo blocks the next jump until 2 s after landing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;



public class MEnemyBoss : MEnemyCtrl {


    /// <summary>
    /// Seconds between jump checks, and the time since the last check. Awake's integer
    /// Random.Range(1, 2) always gives 1; doJump then redraws it between 0.5 and 1.2.
    /// </summary>
    private float skillRate;
    private float timeCounter;
    /// <summary>
    /// DoSkill sets this to 2 for the first second of the height tween and back to 1 afterwards.
    /// </summary>
    public int skillDir = 1; // 1 上 2 下
    /// <summary>
    /// Cleared when DoSkill starts and set again 2 s after the boss returns to Walk, so jumps
    /// cannot follow back to back.
    /// </summary>
    private bool canDo = true;
    public MBulletType m_bType = MBulletType.Normal;
    /// <summary>
    /// Running angle in degrees for shootCircle's next bullet. Each volley starts at 180 and resets
    /// there afterwards.
    /// </summary>
    private int degree = 180;


    //彩虹效果使用的变量
    private float rainBOWRate;
    /// <summary>
    /// Advanced by a fixed 0.016 per frame rather than by Time.deltaTime, so the 0.2 interval means
    /// every 13th frame whatever the frame rate.
    /// </summary>
    private float rainBOWRatetimeCounter;

    //是否能移动的标志
    private bool canMove = true;

    /// <summary>
    /// Set only through setPro. They decide whether Update runs doJump, doShoot or both.
    /// </summary>
    private bool isShootBoss;
    private bool isJumpBoss;
    /// <summary>
    /// Centre distance on the x axis within which a jump may start; computed in Start.
    /// </summary>
    private float needDis;
    public Slider hpSlider;
    public Text hpText;

    private void Awake() {
        base.Awake();
        isBoss = true;
        skillRate = UnityEngine.Random.Range(1, 2);
    }
    private void Start() {
        // Everything below reads bossTimes, so SetBossTimes has to run before this Start for the
        // scaling to apply.
        score = "150|";
        //存储距离

        needDis = ((RectTransform)playerTrs.GetComponent<RectTransform>()).sizeDelta.x + rectTrs.sizeDelta.x;
        needDis /= 2;
        //在感应距离内会跳起来
        m_dir = (MonDir)(UnityEngine.Random.Range(0, 2) >= 1 ? 3 : 1);
        // Hp grows by 5 per level: bossTimes 1 gives "10|", and 3 gives "20|".
        Hp = 10 + (bossTimes - 1) * 5 + "|";
        // Bullet speed factor: 0.4 at bossTimes 1, 0.5 at 2, and capped at 0.6 from 3 on.
        extraBulletScale = 0.4f + (bossTimes - 1) * 0.1f;
        if (extraBulletScale >= 0.6f) {
            extraBulletScale = 0.6f;
        }
        // Bonus of 0.5 per level past the first, capped at 1, so speed is 2.4, then 2.9, then 3.4.
        float levelSpeed = (bossTimes - 1) * 0.5f;
        if (levelSpeed >= 1) {
            levelSpeed = 1f;
        }
        speed = 2.4f + levelSpeed;


        // The starting Hp becomes the slider maximum, so later values show as a fraction of it.
        hpSlider.maxValue = float.Parse(getHp());
        updateSliderAndText();

    }

    /// <summary>
    /// A boss that jumps and shoots uses the mixed BossType pattern. A shoot-only boss gets one
    /// fixed type from enum values 2 to 4, since Range excludes 5. A jump-only boss keeps whatever
    /// m_bType holds. setId(9) then loads the boss sprite at 0.95 scale, because Awake already set
    /// isBoss.
    /// </summary>
    public void setPro(bool canJump, bool canShoot) {
        isJumpBoss = canJump;
        isShootBoss = canShoot;
        if (isJumpBoss && isShootBoss) {
            setMbType(MBulletType.BossType);
        } else if (isShootBoss) {
            int rans = Random.Range(2, 5);
            setMbType((MBulletType)rans);
        }
        setId(9);
    }

    public void setMbType(MBulletType b) {
        if (m_bType != b) {
            m_bType = b;
        }
    }
    /// <summary>
    /// Longer hit reaction than the base version: alpha blinks between full and zero, hits are
    /// ignored for 2 s in total, and walking stops for the first 0.4 s. The red tint gives way to
    /// the original RGB after 0.5 s, keeping the blinking alpha. doHurt returns early while the
    /// flag is set, so this runs to its end before a later hit can restart it.
    /// </summary>
    protected override IEnumerator goBlink() {
        Tweener t = img.DOFade(0f, 0.1f).SetLoops(-1, LoopType.Yoyo);
        isWhoseYourDaddy = true;
        canMove = false;
        img.DOColor(new Color(1f, 0f, 0f), 0.25f);
        yield return new WaitForSeconds(0.4f);
        canMove = true;
        yield return new WaitForSeconds(0.1f);
        img.color = new Color(original.r, original.g, original.b, img.color.a);
        yield return new WaitForSeconds(1.5f);
        if (t != null) {
            t.Pause();
            t.Kill();
        }
        isWhoseYourDaddy = false;
        img.color = original;

    }

    /// <summary>
    /// Both values re-parse Hp. After doHurt stores "9.00|", the label reads 9/10.
    /// </summary>
    public override void updateSliderAndText() {
        hpSlider.value = float.Parse(getHp());
        hpText.text = float.Parse(getHp()) + "/" + hpSlider.maxValue;
    }

    /// <summary>
    /// Shooting is skipped during the jump, and updateDir also waits for Walk, so the boss neither
    /// moves nor fires while DoSkill runs.
    /// </summary>
    private void Update() {
        updateDir();
        if (isJumpBoss) {
            doJump();
        }
        if (isShootBoss) {
            if (m_state != MMoveState.Skill) {
                doShoot();
            }
        }

    }


    /// <summary>
    /// The counter runs only for jumping bosses. Once it reaches skillRate, it resets and skillRate
    /// is redrawn even when the player is out of range, so the next check waits another random
    /// interval.
    /// </summary>
    private void doJump() {

        timeCounter += Time.deltaTime;
        if (m_state == MMoveState.Walk && canDo == true && timeCounter >= skillRate) {
            
            skillRate = Random.Range(0.5f, 1.2f);
            timeCounter = 0;
            
            //在限定范围距离内值进行跳跃
            if (Mathf.Abs(playerTrs.transform.localPosition.x - transform.localPosition.x) <= needDis) {

                // Reached only when the centres are within needDis on x; clip 9 plays as the jump
                // starts.
                AppGlobal.UM.playAudio(MonsterGameCtrl.instance.clips[9], false);
                StartCoroutine("DoSkill");
            }
        }
        //彩虹技能效果
        //每间隔0.2秒生成一个彩虹效果
        if (m_state == MMoveState.Skill) {
            rainBOWRatetimeCounter += 0.016f;
            if (rainBOWRatetimeCounter >= rainBOWRate) {
                rainBOWRatetimeCounter = 0;

                var randomColorR = Random.Range(0.0f, 1.0f);
                var randomColorG = Random.Range(0.0f, 1.0f);
                var randomColorB = Random.Range(0.0f, 1.0f);

                // Each trail image copies the boss's size, facing, sprite and position. It fades
                // to a random colour at zero alpha over 1 s, then is hidden, reset to opaque white
                // and put back into freeImgs.
                Image _image = MonsterGameCtrl.instance.getFreeImg();
                _image.gameObject.GetComponent<RectTransform>().sizeDelta = rectTrs.sizeDelta;
                _image.transform.rotation = img.transform.rotation;
                _image.overrideSprite = img.overrideSprite;
                _image.transform.localPosition = transform.localPosition;
                _image.DOColor(new Color(randomColorR, randomColorG, randomColorB, 0f), 1f).
                    OnComplete(() => {
                        _image.gameObject.SetActive(false);
                        _image.color = new Color(1, 1, 1, 1);
                        MonsterGameCtrl.instance.freeImgs.Add(_image);
                    });

            }
        }

    }
    /// <summary>
    /// Only Left and Right are handled here. The boss travels speed*60 units per second (144 at
    /// speed 2.4), faces left through a 180° Y rotation, and turns 20 units from either edge,
    /// allowing for half its width.
    /// </summary>
    private void updateDir() {
        //召唤徘徊在屏幕上的boss
        if (m_state == MMoveState.Walk) {
            if (canMove) {
                switch (m_dir) {
                    case MonDir.Left:
                        {
                            Vector3 pos = transform.localPosition + Vector3.left * speed * 60 * Time.deltaTime;
                            transform.localPosition = pos;
                            img.transform.eulerAngles = new Vector3(0, 180, 0);
                            if (isShootBoss) {

                            }
                            if (pos.x < rectTrs.sizeDelta.x / 2 + 20) {
                                m_dir = MonDir.Right;
                            }
                        }

                        break;
                    case MonDir.Right:
                        {
                            Vector3 pos = transform.localPosition + Vector3.right * speed * 60 * Time.deltaTime;
                            transform.localPosition = pos;
                            img.transform.eulerAngles = new Vector3(0, 0, 0);
                            if (isShootBoss) {

                            }
                            if (pos.x > MonsterGameCtrl.instance.ScreenInfo.x - 20 - rectTrs.sizeDelta.x / 2) {
                                m_dir = MonDir.Left;
                            }
                        }

                        break;
                }
            }
        }
    }

    /// <summary>
    /// Timeline: the image scales to 1.5 and back over 1.2 s. Then local y tweens to half height +
    /// 20 and back over 2 s. Walk resumes at 3.2 s, as that tween ends, and canDo returns at 5.2 s.
    /// </summary>
    private IEnumerator DoSkill() {
        m_state = MMoveState.Skill;
        canDo = false;
        rainBOWRate = 0.2f;
        rainBOWRatetimeCounter = 0;
        //先变大 在上升
        
        img.transform.DOScale(1.5f, 0.6f).SetLoops(2, LoopType.Yoyo);
        yield return new WaitForSeconds(1.2f);

        float posY = rectTrs.sizeDelta.y / 2 + 20;
        this.transform.DOLocalMove(new Vector3(this.transform.localPosition.x, posY, 0), 1).SetLoops(2, LoopType.Yoyo);
        skillDir = 2;
        yield return new WaitForSeconds(1);
        //放技能
        skillDir = 1;
        yield return new WaitForSeconds(1);
        m_state = MMoveState.Walk;
        yield return new WaitForSeconds(2);
        canDo = true;
    }

    /// <summary>
    /// Timer for doShoot. The first shot comes 2 s after shooting starts; later intervals depend on
    /// bossTimes.
    /// </summary>
    private float AtktimeCounter;
    private float AtkInterVal = 2f;
    //射击技能
    private void doShoot() {
        AtktimeCounter += Time.deltaTime;
        if (AtktimeCounter >= AtkInterVal) {
            // 3 s at bossTimes 1, 2 s at 3, and 1 s from 5 on.
            AtkInterVal = 3 - (bossTimes - 1) * 0.5f;
            if (AtkInterVal <= 1) {
                AtkInterVal = 1;
            }
            AtktimeCounter = 0;
            shoot();

            GameObject midAtk = Instantiate(MonsterGameCtrl.instance.needEff[0]);
            midAtk.transform.SetParent(this.transform);
            midAtk.transform.position = this.transform.position;
        }
    }

    public GameObject followMissle;
    private void shoot() {

        AppGlobal.UM.playAudio(MonsterGameCtrl.instance.clips[11], false);
        // Types without a case fire nothing, though the sound above still plays.
        switch (m_bType) {
            case MBulletType.Normal:
                shootNormal();
                break;
            case MBulletType.Moon:
                shootMoon();
                break;
            case MBulletType.Shot:
                shootShot();
                break;
            case MBulletType.Penetrate:
                shootPenetrate();
                break;
            case MBulletType.Circle:
                shootCircle();
                break;
            case MBulletType.BossType:
                // Range excludes the max, so ran2 is 1 to 10 with equal odds: Normal 3 in 10, Moon
                // and Penetrate 2 in 10 each, and Shot, Circle and follow missile 1 in 10 each.
                int ran2 = Random.Range(1, 1 + 10);
                switch (ran2) {
                    case 1:
                        shootNormal();
                        break;
                    case 2:
                        shootMoon();
                        break;
                    case 3:
                        shootShot();
                        break;
                    case 4:
                        shootPenetrate();
                        break;
                    case 5:
                        shootCircle();
                        break;
                    case 6:
                        shootFollowMissile();
                        break;
                    case 7:
                        shootMoon();
                        break;
                    case 8:
                        shootPenetrate();
                        break;
                    case 9:
                        shootNormal();
                        break;
                    case 10:
                        shootNormal();
                        break;
                }
                break;
        }
    }



    /// <summary>
    /// 普通射击
    /// </summary>
    private void shootNormal() {
        int skillType = 1;
        // enemyBulletPre is indexed by skillType - 1. SetParent with false keeps local values, and
        // the world position is then placed on the boss.
        GameObject g = Instantiate(MonsterGameCtrl.instance.enemyBulletPre[skillType - 1]);
        g.transform.SetParent(MonsterGameCtrl.instance.bulletLayer, false);
        g.transform.position = transform.position;
        MBullet mb1 = g.GetComponent<MBullet>();
        mb1.fromPlayer = false;
        // Aimed at where the player is at firing time, at extraBulletScale speed.
        mb1.setSpeed(getBulletSpeedFromPlayer());
        mb1.Damage = 1;
        mb1.m_bType = MBulletType.Normal;
    }

    /// <summary>
    /// 跟踪子弹生成
    /// </summary>
    private void shootMoon() {

        int skillType = 2;

        GameObject g = Instantiate(MonsterGameCtrl.instance.enemyBulletPre[skillType - 1]);
        g.transform.SetParent(MonsterGameCtrl.instance.bulletLayer, false);
        g.transform.position = transform.position;

        Vector2 speed = getBulletSpeedFromPlayer();
        // Turns the sprite so its +x axis points along the flight direction, using the signed
        // angle from VectorAngle.
        var angel = VectorAngle(Vector2.right, speed);
        g.transform.eulerAngles = new Vector3(0, 0, angel);
        MBullet mb1 = g.GetComponent<MBullet>();
        g.transform.DOScale(new Vector3(2, 2, 1), 2);
        mb1.fromPlayer = false;
        // Moon bullets fly 1.3 times faster than normal ones and grow to double size over 2 s.
        mb1.setSpeed(speed * 1.3f);
        mb1.Damage = 1;

        mb1.m_bType = MBulletType.Moon;
    }

    /// <summary>
    /// 放射型子弹生成
    /// </summary>
    private void shootShot() {
        int skillType = 3;
        // Bullet count is 3, then 5, then 7 from bossTimes 3 on.
        int tempNum = 3 + 2 * (bossTimes - 1);
        if (tempNum >= 7) {
            tempNum = 7;
        }
        for (int i = 1; i <= tempNum; i++) {
            GameObject g = Instantiate(MonsterGameCtrl.instance.enemyBulletPre[skillType - 1]);
            g.transform.SetParent(MonsterGameCtrl.instance.bulletLayer, false);
            g.transform.position = transform.position;
            MBullet mb1 = g.GetComponent<MBullet>();
            mb1.fromPlayer = false;
            var tempSpeed = getBulletSpeedFromPlayer();
            Vector3 speed = new Vector3(tempSpeed.x, tempSpeed.y, 0);
            // Spread step: 55° at bossTimes 1, 50° at 2 and 45° at 3, with a floor of 15°.
            int angleDetail = (60 - bossTimes * 5);
            if (angleDetail <= 15) {
                angleDetail = 15;
            }
            // Offsets centre on the aimed shot: bossTimes 1 gives -55, 0 and 55, and bossTimes 2
            // gives -100 to 100 in 50° steps.
            Quaternion qua = Quaternion.Euler(new Vector3(0, 0, (i - (1 + bossTimes)) * angleDetail));
            speed = qua * speed;
            mb1.setSpeed(new Vector2(speed.x, speed.y));
            mb1.Damage = 1;

            mb1.m_bType = MBulletType.Shot;
        }
    }

    /// <summary>
    /// 穿透式子弹生成
    /// </summary>
    private void shootPenetrate() {
        int skillType = 4;
        GameObject g = Instantiate(MonsterGameCtrl.instance.enemyBulletPre[skillType - 1]);
        g.transform.SetParent(MonsterGameCtrl.instance.bulletLayer, false);
        g.transform.position = transform.position;
        MBullet mb1 = g.GetComponent<MBullet>();
        mb1.fromPlayer = false;
        // Same aim and speed as shootNormal; the Penetrate type lets it survive hitting a missile
        // in MFollowMissle.
        mb1.setSpeed(getBulletSpeedFromPlayer());
        mb1.Damage = 1;
        mb1.m_bType = MBulletType.Penetrate;

    }

    /// <summary>
    /// 环射子弹生成
    /// </summary>
    private void shootCircle() {
        int skillType = 5;
        // Angle between ring bullets: 60° at bossTimes 1, dropping 10° per level to a floor of
        // 30°.
        int _temp2 = 60 - (bossTimes - 1) * 10;
        if (_temp2 <= 30) {
            _temp2 = 30;
        }
        // Integer division: 60° gives 6 bullets, 50° gives 7 with a 60° gap closing the ring, and
        // 30° gives 12.
        int _TempNum = 360 / _temp2;
        for (int i = 1; i <= _TempNum; i++) {
            GameObject g = Instantiate(MonsterGameCtrl.instance.enemyBulletPre[skillType - 1]);
            g.transform.SetParent(MonsterGameCtrl.instance.bulletLayer, false);
            g.transform.position = transform.position;
            MBullet mb1 = g.GetComponent<MBullet>();
            mb1.fromPlayer = false;

            // Directions start at 180°, along -x, and step clockwise. The ring is not aimed at the
            // player.
            float angle = Mathf.PI * degree / 180;

            Vector2 speedV2 = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)).normalized;
            speedV2 = speedV2 * extraBulletScale;
            mb1.setSpeed(speedV2);

            mb1.Damage = 1;
            degree -= _temp2;
            mb1.m_bType = MBulletType.Circle;
        }
        degree = 180;
    }
    /// <summary>
    /// 跟踪导弹
    /// </summary>
    private void shootFollowMissile() {
        RectTransform p_Trans = (RectTransform)playerTrs.transform.GetComponent<RectTransform>();
        // Speed is 3.5 at bossTimes 1 and rises 0.5 per level, capped at 5. The missile gets 40 %
        // of it, so 1.4 to 2.
        var needSpeed = 3 + bossTimes * 0.5f;
        if (needSpeed >= 5) {
            needSpeed = 5;
        }
        var canD = true;
        var isPlayer = false;
        // One missile at bossTimes 1 and two after. (-1)^i puts the first 100 units left of the
        // boss and the second 100 right.
        var followCount = (bossTimes > 1) ? 2 : 1;
        for (int i = 1; i <= followCount; i++) {
            var temp = Instantiate(followMissle);
            temp.transform.SetParent(MonsterGameCtrl.instance.bulletLayer, false);
            temp.transform.position = transform.position;
            temp.transform.localPosition = temp.transform.localPosition + new Vector3(100 * Mathf.Pow(-1, i), 0, 0);
            // Targets the player's RectTransform for 1 damage. canD true lets player bullets wear
            // it down, and isPlayer false makes it hurt the player.
            temp.GetComponent<MFollowMissle>().setMisslePro(p_Trans, 1, needSpeed * 0.4f, canD, isPlayer);
        }
    }
    //子弹的速度方向
    private Vector2 getBulletSpeedFromPlayer() {
        // World-space direction to the player, scaled by extraBulletScale. If both share a
        // position, the normalized vector and so the result are zero.
        Vector2 speed = ((Vector2)(playerTrs.position - transform.position)).normalized * extraBulletScale;
        return speed;
    }
}
