/*
 * Keeps the player tank's health, special-bullet counts and stone and leaf prop counts in one
 * static instance, and updates the matching UI whenever one of these properties is set. Awake
 * looks up the tank image, the health bar and the attack-panel buttons under TankGameCtrl's UI
 * layer, so TankGameCtrl.instance must already exist by then. The bullet-count setters cap at 10
 * and show or hide their button, while the stone and leaf setters pass the new count to
 * TankGameCtrl. Prop pickups call these members, hurt lowers health and reports death to
 * TankGameCtrl, and RefreshPlayer restores health, hides the tank and resets speed through
 * PlayerMove.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Player 信息类
/// </summary>
public class PlayerInfo : MonoBehaviour {

    //全局唯一实例
    public static PlayerInfo instance;
    //玩家图片
    Image img;
    //玩家原图片颜色
    Color original;
    //血量条
    Scrollbar hpBar;
    //子弹类型
    public BulletType bType;
    //倍频子弹数量
    int multipleNum;
    //穿透子弹数量
    int penetrateNum;
    //连射子弹数量
    public int shotNum;
    //玩家初始血量
    public float initialHp = 10;
    //玩家当前血量
    float hp = 10;

    //火力水平
    public float FireLevel = 1f;

    //攻击面板
    Transform attackPanel;
    //穿透按钮
    GameObject penetrateBt;
    //穿透子弹的数量
    Text penetrateNumText;
    //倍频按钮
    GameObject multipleBt;
    //倍频子弹的数量
    Text multipleNumText;
    //连射按钮
    GameObject shotBt;
    //连射子弹的数量
    Text ShotNumText;

    //玩家是否还活着
    public bool isAlive;

    //石头道具持有数目
    public int stoneNum;
    //树叶持有数量
    public int leafNum;

    /// <summary>
    /// 添加血量的时候改变血量条的长度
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
            // Health is capped only from above, so the setter can store a negative value. For
            // example, with initialHp 10 and hp 8, adding 5 stores 10 and sets the bar size to 1,
            // and losing 3 from 10 stores 7 and sets the size to 0.7.
            if (hp >= initialHp)
                hp = initialHp;
            hpBar.size = hp / initialHp;

        }
    }

    /// <summary>
    /// 倍频子弹数量改变时改变的代理方法
    /// </summary>
    public int MultipleNum
    {
        get
        {
            return multipleNum;
        }

        set
        {
            multipleNum = value;
            // The count never goes past 10, so an increment from 10 stores 11 and is brought back
            // to 10. At zero or below the button is hidden and its text is left unchanged.
            if (multipleNum >= 10)
            {
                multipleNum = 10;
            }
            if (multipleNum > 0)
            {
                multipleBt.SetActive(true);
                multipleNumText.text = multipleNum.ToString();
            }
            else
            {
                multipleBt.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 穿透子弹数量改变时调用的代理方法
    /// </summary>
    public int PenetrateNum
    {
        get
        {
            return penetrateNum;
        }

        set
        {
            penetrateNum = value;
            if (penetrateNum >= 10)
            {
                penetrateNum = 10;
            }
            if (penetrateNum > 0)
            {
                penetrateBt.SetActive(true);
                penetrateNumText.text = penetrateNum.ToString();
            }
            else
            {
                penetrateBt.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 连射子弹数量改变是改变的代理方法
    /// </summary>
    public int ShotNum
    {
        get
        {
            return shotNum;
        }

        set
        {
            shotNum = value;
            if (shotNum >= 10)
            {
                shotNum = 10;
            }
            if (shotNum > 0)
            {
                shotBt.SetActive(true);
                ShotNumText.text = shotNum.ToString();
            }
            else
            {
                shotBt.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 石头道具数量改变的代理方法
    /// </summary>
    public int StoneNum
    {
        get
        {
            return stoneNum;
        }

        set
        {
            // The stone count has no cap. Every change is forwarded to TankGameCtrl so its display
            // stays in step with the count.
            stoneNum = value;
            TankGameCtrl.instance.GetStonePropNum(stoneNum);
        }
    }

    /// <summary>
    /// 树叶道具数量改变的代理方法
    /// </summary>
    public int LeafNum
    {
        get
        {
            return leafNum;
        }

        set
        {
            leafNum = value;
            TankGameCtrl.instance.GetLeafPropNum(leafNum);
        }
    }

    void Awake()
    {
        instance = this;
        // Lookups run in Awake, so other scripts can use instance and its UI references from their
        // own Start.
        Initialize();
    }

    void Initialize()
    {
        img = transform.Find("PlayerImage").GetComponent<Image>();
        original = img.color;

        hpBar = transform.Find("PlayerImage/Slider").GetComponent<Scrollbar>();

        // The field is set directly here rather than through Hp, so the bar size is not recomputed
        // at this point.
        hp = initialHp;

        // Both counts go through their setters so that TankGameCtrl receives and shows the
        // starting value of 2.
        LeafNum = 2;
        StoneNum = 2;

        // This sets the scrollbar handle position, which is separate from the size that the Hp
        // setter uses to show health.
        hpBar.value = 0.5f;

        // The UI layer must contain AttackButton, with children named PenetrateShoot, ShotShoot
        // and multiple, each holding a Text child.
        attackPanel = TankGameCtrl.instance.UILayer.transform.Find("AttackButton");

        penetrateBt = attackPanel.transform.Find("PenetrateShoot").gameObject;
        penetrateNumText = penetrateBt.transform.Find("Text").GetComponent<Text>();

        shotBt = attackPanel.transform.Find("ShotShoot").gameObject;
        ShotNumText = shotBt.transform.Find("Text").GetComponent<Text>();

        multipleBt = attackPanel.transform.Find("multiple").gameObject;
        multipleNumText = multipleBt.transform.Find("Text").GetComponent<Text>();
    }

    // Use this for initialization
    void Start()
    {
        //改变坦克的大小
        img.SetNativeSize();
        // The image is drawn at half its native size, so a native 200×160 becomes 100×80. The root
        // RectTransform is then matched to it, and the collider is set to 80×72 (0.8 by 0.9 of
        // that size).
        img.rectTransform.sizeDelta = new Vector2(img.rectTransform.sizeDelta.x * 0.5f, img.rectTransform.sizeDelta.y * 0.5f);
        gameObject.GetComponent<RectTransform>().sizeDelta = img.rectTransform.sizeDelta;
        gameObject.GetComponent<BoxCollider2D>().size = new Vector2(img.rectTransform.sizeDelta.x * 0.8f, img.rectTransform.sizeDelta.y * 0.9f);

        //让玩家坦克上下移动
        DOTween.To(() => img.gameObject.transform.localPosition, x => img.gameObject.transform.localPosition = x, new Vector3(0, 3.5f, 0), 1)
            .SetLoops(-1, LoopType.Yoyo)
            .SetEase(Ease.InOutSine);
    }

    /// <summary>
    /// 玩家受到攻击的函数
    /// </summary>
    /// <param name="attack"></param>
    public void hurt(float attack)
    {
        //血量减少
        Hp -= attack;
        StopCoroutine("goRed");
        // Health is read back through the getter after the subtraction. With hp 2 and an attack of
        // 3 it becomes -1, so it is set to 0 and death is reported to TankGameCtrl along with the
        // death sound.
        if (Hp <= 0)
        {
            Hp = 0;
            isAlive = false;
            TankGameCtrl.instance.PlayerDeath();
            TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioPlayerDeath, true);
        }

        // The hit effect is shown on every hit, including a fatal one. Each hit schedules its own
        // hide call 1.2 s later, so a second hit within that time does not keep the effect on
        // longer than the first call allows.
        transform.Find("Hit").gameObject.SetActive(true);
        Invoke("CloseHitEffect", 1.2f);
    }

    void CloseHitEffect()
    {
        transform.Find("Hit").gameObject.SetActive(false);
    }

    /// <summary>
    /// 颜色变红
    /// </summary>
    /// <returns></returns>
    IEnumerator goRed()
    {
        // The tint fades to red over 0.25 s and is then snapped back to the colour saved in
        // Initialize after 0.5 s.
        img.DOColor(Color.red, 0.25f);
        yield return new WaitForSeconds(0.5f);
        img.color = original;

    }

    public void GetPenetrateBullet()
    {
        // Pickups go through the property, so the cap of 10 and the button refresh both apply.
        PenetrateNum++;
    }

    public void GetShotBullet()
    {
        ShotNum++;
    }

    public void GetMultipleBullet()
    {
        MultipleNum++;
    }

    /// <summary>
    /// isAlive is left false here, so PlayerMove.OnJoyStickMove ignores joystick input until
    /// something sets it to true again.
    /// </summary>
    public void RefreshPlayer()
    {
        Hp = initialHp;
        gameObject.SetActive(false);
        PlayerMove.instance.ReductionSpeed();

        transform.localPosition = new Vector3(100, -390, 0);
        isAlive = false;
    }
}
