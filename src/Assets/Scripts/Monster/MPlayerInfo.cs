/*
 * Runs the player's state in the monster game: health, the timed bullet power-up, the rotating
 * shield and the hurt feedback. Health is kept as text and parsed back by getRealHp, so every
 * change goes through that string. SetPlBulletType turns on shooting and starts the goShoot
 * countdown; Update then fires at the chosen interval until the countdown clears canShoot. doHurt
 * is the one path that lowers health, used directly and by the boss-skill path DamagedAni, and it
 * ends the game at zero. startSheld shows the shield that Awake creates, spins and hides.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class MPlayerInfo : MonoBehaviour
{
    #region Hp
    /// <summary>
    /// Health as text: a number followed by '|'. getRealHp parses only the part before the first
    /// '|'. Awake replaces this start value with "10|".
    /// </summary>
    private string Hp = "3|";
    #endregion

    private BoxCollider2D box2d;
    private MonPlayerMove pMove;
    private RectTransform rectTrs;
    private Image img;
    /// <summary>
    /// The model image's color as it was in Awake; goBlink restores it after fading the image.
    /// </summary>
    private Color original;

    #region 子弹属性
    public MBulletType m_pType = MBulletType.Normal;
    private float timeCounter = 0f;
    public float playerAtk = 1f;
    public float AtkInteval = 1f;
    /// <summary>
    /// Seconds left on the power-up countdown. Only SetPlBulletType sets it, and goShoot counts it
    /// down below zero.
    /// </summary>
    private float shootTime = 10f;
    /// <summary>
    /// Turned on by SetPlBulletType and off at the end of goShoot; Update fires only while it is
    /// true.
    /// </summary>
    private bool canShoot = false;
    #endregion

    #region 防护罩
    /// <summary>
    /// Set to true for the one-second blink and while the knockback move in DamagedAni runs.
    /// </summary>
    public bool isWhoseYourDaddy = false;
    public GameObject sunShieldPre;
    private GameObject sunShieldInstance;
    private GameObject sun1go;
    private GameObject sun2go;
    private CheckTrigger sun1CT;
    private CheckTrigger sun2CT;
    #endregion

    #region 圆形炸弹
    public int degree;
    #endregion

    public Text shootTips;

    void Awake()
    {
        // Three lookups of the child "MplayerModel"; it must have a BoxCollider2D, an Image and a
        // RectTransform.
        box2d = transform.Find("MplayerModel").GetComponent<BoxCollider2D>();
        pMove = GetComponent<MonPlayerMove>();
        img = transform.Find("MplayerModel").GetComponent<Image>();
        rectTrs = transform.Find("MplayerModel").GetComponent<RectTransform>();
        original = img.color;

        // The shield is parented at the player's origin. Each of its first two children must have
        // an "Attack" child, and those two children must carry the CheckTrigger.
        sunShieldInstance = GameObject.Instantiate(sunShieldPre);
        sunShieldInstance.transform.SetParent(transform);
        sunShieldInstance.transform.localPosition = Vector3.zero;
        sun1go = sunShieldInstance.transform.GetChild(0).Find("Attack").gameObject;
        sun2go = sunShieldInstance.transform.GetChild(1).Find("Attack").gameObject;
        sun1CT = sun1go.transform.parent.GetComponent<CheckTrigger>();
        sun2CT = sun2go.transform.parent.GetComponent<CheckTrigger>();

        //防护罩的旋转
        DOTween.To(() => sunShieldInstance.transform.eulerAngles, x => sunShieldInstance.transform.eulerAngles = x, new Vector3(0, 0, -360), 2f).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);
        //默认禁用
        sunShieldInstance.SetActive(false);

        // The slider's maximum is taken from this value, so it is 10.
        Hp = "10|";
        hpSliser.maxValue = getRealHp();

        initImg();
    }

    public Slider hpSliser;

    void initImg()
    {
        // The hit box is 80% of the model size, and the shadow is 60% of the model width and 8
        // high. For a 100x120 model that gives a collider of 80x96 and a shadow of 60x8.
        box2d.size = rectTrs.sizeDelta * 0.8f;
        img.rectTransform.Find("Shadow").GetComponent<RectTransform>().sizeDelta = new Vector2(rectTrs.sizeDelta.x * 0.6f, 8f);
    }

    void Update()
    {
        // timeCounter adds up frame time, and a shot fires once it reaches AtkInteval. At the 0.3
        // s Normal interval that is about three shots a second.
        if (canShoot && pMove.m_state != MMoveState.Dead)
        {
            timeCounter += Time.deltaTime;
            if (timeCounter >= AtkInteval)
            {
                timeCounter = 0f;
                MPlayerAtk.instance.shoot();
            }
        }
    }

    #region 子弹更改

    /// <summary>
    /// 设置玩家子弹类型
    /// </summary>
    /// <param name="t"></param>
    public void SetPlBulletType(MBulletType t)
    {
        m_pType = t;
        canShoot = true;
        // For a type not in this switch, the interval, countdown, attack and degree keep their
        // previous values.
        switch (t)
        {
            case MBulletType.Circle:
                degree = 180;
                AtkInteval = 0.1f;
                shootTime = 6f;
                playerAtk = 2f;
                break;
            case MBulletType.Moon:
                AtkInteval = 0.8f;
                shootTime = 6f;
                playerAtk = 2f;
                break;
            case MBulletType.Shot:
                AtkInteval = 0.5f;
                shootTime = 7f;
                playerAtk = 2f;
                break;
            case MBulletType.Penetrate:
                AtkInteval = 0.6f;
                shootTime = 7f;
                playerAtk = 3f;
                break;
            case MBulletType.Normal:
                AtkInteval = 0.3f;
                shootTime = 7f;
                playerAtk = 1f;
                break;
        }
        // Setting the counter to the full interval makes the first shot fire on the next Update.
        timeCounter = AtkInteval;
        // The string-name overloads let a new pickup stop the running countdown and start it
        // again.
        StopCoroutine("goShoot");
        StartCoroutine("goShoot");
    }

    IEnumerator goShoot()
    {
        MonsterGameCtrl.instance.shootText.gameObject.SetActive(true);
        // The loop shows shootTime from its start value down to 0. For Normal it shows 7 through 0
        // and waits 1 s after each, so shooting lasts about 8 seconds.
        while (shootTime >= 0f)
        {
            switch (m_pType)
            {
                case MBulletType.Circle:
                    MonsterGameCtrl.instance.shootText.text = "旋爆彈：" + shootTime + "s";
                    break;
                case MBulletType.Moon:
                    MonsterGameCtrl.instance.shootText.text = "月光斬：" + shootTime + "s";
                    break;
                case MBulletType.Shot:
                    MonsterGameCtrl.instance.shootText.text = "散華幕：" + shootTime + "s";
                    break;
                case MBulletType.Penetrate:
                    MonsterGameCtrl.instance.shootText.text = "穿心炎：" + shootTime + "s";
                    break;
                case MBulletType.Normal:
                    MonsterGameCtrl.instance.shootText.text = "火球：" + shootTime + "s";
                    break;
            }
            shootTime -= 1;
            yield return new WaitForSeconds(1f);
        }
        MonsterGameCtrl.instance.shootText.text = string.Empty;
        MonsterGameCtrl.instance.shootText.gameObject.SetActive(false);
        // Ends the power-up: the type is reset and Update stops firing.
        m_pType = MBulletType.None;
        canShoot = false;
    }
    #endregion

    #region 防护罩

    public void startSheld()
    {
        sunShieldInstance.SetActive(true);
        sun1CT.canHit = true;
        sun2CT.canHit = true;
        sun1go.gameObject.SetActive(true);
        sun2go.gameObject.SetActive(true);
        // The spin tween from Awake keeps running, so resetting the angle only restarts the spin
        // from zero.
        sunShieldInstance.transform.eulerAngles = Vector3.zero;
        StopCoroutine("goShied");
        StartCoroutine("goShied");
    }

    IEnumerator goShied()
    {
        // The shield grows on the X axis from 0 to full width over 0.7 s.
        sunShieldInstance.transform.localScale = new Vector3(0f, 1f, 1f);
        sunShieldInstance.transform.DOScaleX(1f, 0.7f).SetEase(Ease.InSine);
        int shouHuTime = 8;
        MonsterGameCtrl.instance.fangHuText.gameObject.SetActive(true);
        // Shows 8 down to 1, one second each, then hides the shield, so it lasts 8 seconds.
        while (shouHuTime > 0)
        {
            MonsterGameCtrl.instance.fangHuText.text = "螺旋守護" + shouHuTime + "s";
            yield return new WaitForSeconds(1f);
            shouHuTime -= 1;
        }
        MonsterGameCtrl.instance.fangHuText.gameObject.SetActive(false);
        sunShieldInstance.SetActive(false);
    }
    #endregion

    #region 掉血闪烁

    public void doHurt(float damage = 1f)
    {
        if (pMove.m_state == MMoveState.Dead)
            return;
        float need_hp = getRealHp();
        // The hit effect and the blink play only when health was above zero before this hit.
        if (need_hp > 0)
        {
            GameObject eff = GameObject.Instantiate(MonsterGameCtrl.instance.needEff[1]);
            eff.transform.SetParent(MonsterGameCtrl.instance.bulletLayer);
            eff.transform.position = transform.position;
            StopCoroutine("goBlink");
            StartCoroutine("goBlink");
        }
        need_hp -= damage;
        // The new value is stored with two decimals. For example, 10 with a damage of 3 becomes
        // "7.00|", which getRealHp reads back as 7.
        Hp = string.Format("{0:F2}", need_hp) + "|";

        #region 掉血死亡
        // At zero or below, health is pinned to "0|" and the state becomes Dead. The early return
        // at the top then ignores any later hits.
        if (need_hp <= 0 && pMove.m_state != MMoveState.Dead)
        {
            Hp = "0|";
            pMove.m_state = MMoveState.Dead;
            AppGlobal.UM.playAudio(MonsterGameCtrl.instance.clips[3], false);
            MonsterGameCtrl.instance.GameOver();
            MonsterGameCtrl.instance.updateSliderAndText();
        }
        else if (need_hp > 0)
        {
            MonsterGameCtrl.instance.updateSliderAndText();
            AppGlobal.UM.playAudio(MonsterGameCtrl.instance.clips[2], false);
        }
        #endregion
    }

    IEnumerator goBlink()
    {
        // Ten yoyo loops of 0.1 s each fade toward 0.1 alpha and back, which matches the
        // one-second wait.
        Tweener t = img.DOFade(0.1f, 0.1f).SetLoops(10, LoopType.Yoyo);
        isWhoseYourDaddy = true;
        yield return new WaitForSeconds(1f);
        if (t != null)
        {
            t.Pause();
            t.Kill();
        }
        isWhoseYourDaddy = false;
        img.color = original;
    }
    #endregion

    /// <summary>
    /// 由boss技能攻击得来的伤害
    /// </summary>
    /// <param name="dir"></param>
    public void skillDamagedByBoss(int dir)
    {
        if (pMove.m_state != MMoveState.Dead)
            StartCoroutine(DamagedAni(dir));
    }

    IEnumerator DamagedAni(int dir)
    {
        Vector3 v = transform.localPosition;
        int damage = 1;
        // A hit with dir 2 moves the player to a local y equal to the model's height at 530 units
        // per second, then deals 3 damage once the move ends. From y 0 with a height of 265, the
        // move takes 0.5 s. Any other dir deals 2 damage at once.
        if (dir == 2)
        {
            v.y = rectTrs.sizeDelta.y;
            damage = 3;
            float m_spe = 530f;
            float need_t = Mathf.Abs(transform.localPosition.y - v.y) / m_spe;
            transform.DOLocalMove(v, need_t);
            isWhoseYourDaddy = true;
            yield return new WaitForSeconds(need_t);
            isWhoseYourDaddy = false;
            doHurt(damage);
        }
        else
        {
            damage = 2;
            doHurt(damage);
        }
    }

    #region Hp获得、设置、更新

    /// <summary>
    /// 获取当前生命值
    /// </summary>
    /// <returns></returns>
    public float getRealHp()
    {
        // Throws if the text before '|' is not a number float.Parse accepts.
        return float.Parse(Hp.Split('|')[0]);
    }

    /// <summary>
    /// 设置玩家生命值
    /// </summary>
    /// <param name="Hp"></param>
    public void setHp(int Hp)
    {
        // Only whole numbers can be set here, while doHurt can store fractions.
        this.Hp = Hp + "|";
        MonsterGameCtrl.instance.updateSliderAndText();
    }
    /// <summary>
    /// 更新当前生命值
    /// </summary>
    public void updateHp()
    {
        hpSliser.value = getRealHp();
    }

    #endregion
}
