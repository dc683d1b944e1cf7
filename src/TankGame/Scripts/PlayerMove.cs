/*
 * Moves the player tank from joystick input and scrolls the map layer vertically so that it
 * follows the tank. Awake subscribes OnJoyStickMove to the Eat_JoyStick event and takes the map
 * layer and speed-tip UI from TankGameCtrl, so TankGameCtrl.instance must already be set. Each
 * frame Update eases the map toward the tank within limits worked out from the window height, and
 * it runs the boost countdown while a speed prop is active. PropAddSpeed starts a boost and
 * ReductionSpeed ends it, and PlayerInfo.RefreshPlayer also calls ReductionSpeed. OnTriggerStay2D
 * changes sibling order against enemies and the base so that the tank is drawn in front of or
 * behind them.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 玩家控制类，该类控制玩家坦克的移动
/// </summary>
public class PlayerMove : MonoBehaviour {

    //全局唯一实例
    public static PlayerMove instance;

    //速度显示的面板
    Transform speedTips;
    //速度显示的文字
    Text speedTipsText;
    //是否正在添加速度
    bool SpeedAdding;

    public Transform shootPos;
    /// <summary>
    /// tankeDir is the smoothed direction that is applied to the velocity, and oldTankeDir is the
    /// previous value that the next input is blended from.
    /// </summary>
    private Vector3 tankeDir = new Vector3(1.0f, .0f, .0f);
    private Vector3 oldTankeDir = new Vector3(1.0f, .0f, .0f);
    public float addSpeed = 3;
    private float speed = 10;
    public float initialSpeed = 6;

    public float propSpeedKeepTiems = 5;
    /// <summary>
    /// This is the boost time left, counted down by SpeedControl and reset to propSpeedKeepTiems
    /// when it expires or when another speed prop is picked up.
    /// </summary>
    float propSpeedKeepTimer = 5;


    public float gap = 10;

    //判断玩家是否在跳跃
    bool isInJump;

    //手机屏幕长度
    float windowL;

    /// <summary>
    /// 触摸移动的脚本类
    /// </summary>
    Eat_JoyStick js;
    /// <summary>
    /// 背景层
    /// </summary>
    Transform mapLayer;

    Rigidbody2D playerRigidbody;

    /// <summary>
    /// 玩家坦克的方向
    /// </summary>
    public Vector3 TankeDir
    {
        get
        {
            return tankeDir;
        }
    }

    /// <summary>
    /// 判断是否在跳跃
    /// </summary>
    public bool moveInJump
    {
        get
        {
            return isInJump;
        }
    }

    void Awake()
    {
        instance = this;
        //获取触摸相关的脚本类
        js = FindObjectOfType<Eat_JoyStick>();
        //向其代理方法中添加我们的回调
        js.OnJoyStickTouchMove += OnJoyStickMove;
        //背景
        mapLayer = TankGameCtrl.instance.mapLayer;
        //玩家刚体
        playerRigidbody = GetComponent<Rigidbody2D>();

        //获取发射子弹的位置
        shootPos = transform.Find("shootPos");

        //初始化速度面板
        speedTips = TankGameCtrl.instance.UILayer.transform.Find("PropSpeedTips");
        speedTipsText = speedTips.transform.Find("Text").GetComponent<Text>();
        speed = initialSpeed;

        // The window height sets how far the map may scroll in Update.
        windowL = GameObject.Find("Window").GetComponent<RectTransform>().sizeDelta.y;
    }

    void Update()
    {
        // With windowL 1335 the limit is (1635-1335)*0.5 = 150. While the tank's y stays within
        // ±150 the map aims at minus the tank's y, and beyond that it stops at ∓150. Each frame it
        // covers 30% of the remaining gap, so from 0 toward -100 it moves to -30.
        if (transform.localPosition.y >= -((1635 - windowL) * 0.5f) && transform.localPosition.y <= (1635 - windowL) * 0.5f)
        {
            mapLayer.localPosition = Vector3.Lerp(new Vector3(mapLayer.localPosition.x, mapLayer.localPosition.y, 0), new Vector3(mapLayer.localPosition.x, -transform.localPosition.y, 0), 0.3f);
        }
        else
        {
            mapLayer.localPosition = Vector3.Lerp(new Vector3(mapLayer.localPosition.x, mapLayer.localPosition.y, 0), new Vector3(mapLayer.localPosition.x, transform.localPosition.y > 0f ? -((1635 - windowL) * 0.5f) : (1635 - windowL) * 0.5f, 0), 0.3f);
        }

        if (SpeedAdding)
            SpeedControl();
    }

    /// <summary>
    /// 道具速度加成的时间控制
    /// </summary>
    void SpeedControl()
    {
        propSpeedKeepTimer -= Time.deltaTime;
        // The remaining time is shown rounded up, so 4.3 s shows as 5 and 0.2 s shows as 1.
        speedTipsText.text = ((int)propSpeedKeepTimer + 1).ToString();
        if (propSpeedKeepTimer <= 0)
        {
            SpeedAdding = false;
            propSpeedKeepTimer = propSpeedKeepTiems;
            ReductionSpeed();
        }
    }

    void OnTriggerStay2D(Collider2D collider)
    {
        if (collider.tag == TankConstDefine.enemyTag)
        {
            // A 7-unit dead band stops the order from flipping back and forth. When the enemy is
            // more than 7 above, the tank goes right after it and is drawn over it, and when it is
            // more than 7 below, the tank goes right before it.
            float distance = collider.transform.localPosition.y - transform.localPosition.y;
            if (distance > 7)
            {
                transform.SetSiblingIndex(collider.transform.GetSiblingIndex() + 1);
            }
            else if(distance<-7)
            {
                transform.SetSiblingIndex(collider.transform.GetSiblingIndex() - 1);
            }
        }

        if (collider.tag == TankConstDefine.baseTag)
        {
            // For the base, the tank's y is lowered by 33 before the same ±7 comparison is made.
            float distance = collider.transform.localPosition.y - (transform.localPosition.y - 33);
            if (distance > 7)
            {
                transform.SetSiblingIndex(collider.transform.GetSiblingIndex() + 1);
            }
            else if (distance < -7)
            {
                transform.SetSiblingIndex(collider.transform.GetSiblingIndex() - 1);
            }
        }
    }

    /// <summary>
    /// 当触摸板一接触的时候调用的
    /// </summary>
    /// <param name="vec"></param>
    private void OnJoyStickMove(Vector2 vec)
    {
        // Input is ignored while the player is dead, and a zero vector returns early, so the
        // previous velocity is kept.
        if (!PlayerInfo.instance.isAlive)
            return;
        if (vec.x == 0 && vec.y == 0)
        {
            return;
        }
        //根据传过来的向量改变其方向
        tankeDir = Vector3.Lerp(oldTankeDir, Vector3.Normalize(vec), 0.7f);
        // Moving left flips the tank horizontally by setting its x scale to -1.
        if (vec.x < 0)
            transform.GetComponent<RectTransform>().localScale = new Vector3(-1, 1, 1);
        else
            transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        //给其一个速度
        playerRigidbody.velocity = new Vector2(tankeDir.x, tankeDir.y) * speed;
        // The blend is not normalized. Turning from (1,0) to (0,1) gives (0.3,0.7), a length of
        // about 0.76, so during that turn the velocity is about 76% of speed.
        oldTankeDir = tankeDir;
    }

    /// <summary>
    /// 外部调用的添加速度的函数
    /// </summary>
    public void PropAddSpeed()
    {
        TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioSpeed,false);
        // A boost taken during another boost only restarts the timer, so speed rises once. From 6
        // it goes to 9 and no higher.
        if (SpeedAdding)
        {
            propSpeedKeepTimer = propSpeedKeepTiems;
        }
        else
        {
            speed += addSpeed;
            speedTips.gameObject.SetActive(true);
            SpeedAdding = true;
        }
    }

    public void ReductionSpeed()
    {
        // Speed returns to initialSpeed however many boosts were taken.
        speed = initialSpeed;
        speedTips.gameObject.SetActive(false);
    }
}
