/*
 * Handles the player's firing. An outside caller holds isShoot true to charge; while held, elapsed
 * time divided by StorageTime drives the charge bar, its colour, two effect tiers and a tip text.
 * Releasing with any charge fires one bullet scaled by that charge and resets the charge state.
 * The three special buttons fire spread, penetrating or area shots, each consuming a count in
 * PlayerInfo. Charged and button shots share one cooldown, canShoot with coldTimer, lasting
 * attackInterval / attackRate seconds. Every shot except the area shot pushes the player backward
 * through Recoil.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PlayerAttack : MonoBehaviour {
   /// <summary>
   /// Assigned in Awake, so the last PlayerAttack to wake is the one exposed.
   /// </summary>
   public static PlayerAttack instance;

    public Transform shootPos;
    public GameObject bullet;
    public GameObject penetrateBullet;
    public GameObject multipleBullet;
    public int bulletSpeed = 5;
    public float RecoilTemp = 3;
    private Rigidbody2D rB2D;
    float timerCounter;
    private bool isShooting;
    public float attackInterval = 2; //攻擊時間
    public float attackRate = 1;//攻速
    private float coldTimer;    //攻擊時間

    public bool isShoot
    {
        get
        {
            return isShooting;
        }
        set
        {
            isShooting = value;
        }
    }

    private GameObject AttackPanel;
    private Button shotBulletBt;
    private Button penetrateBulletBt;
    private Button multipleBulletBt;
    private Scrollbar StorageProwerSlider;
    private Image StorageHandleImage;
    private GameObject effectStorage1;
    private GameObject effectStorage2;
    private GameObject shootPosEffect;
    private Text StorageText;
    private bool canShoot = true;
    private float StorageTime = 1;//蓄力時間
    private float StoragePrower;//蓄力強度

    private bool isStorage1TextTime;
    private bool isStorage2TextTime;

    #region Sound
    public AudioClip audioShoot;
    public AudioClip audioPenetrateBullet;
    #endregion
    private void Awake()
    {
        instance = this;
        rB2D = GetComponent<Rigidbody2D>();
        // These names must exist under UILayer and shootPos, or the lookups throw.
        AttackPanel = TankGameCtrl.instance.UILayer.Find("AttackButton").gameObject;
        shotBulletBt = AttackPanel.transform.Find("ShotShoot").GetComponent<Button>();
        penetrateBulletBt = AttackPanel.transform.Find("PenetrateShoot").GetComponent<Button>();
        multipleBulletBt = AttackPanel.transform.Find("multiple").GetComponent<Button>();
        StorageProwerSlider = AttackPanel.transform.Find("StorageLine").GetComponent<Scrollbar>();
        StorageHandleImage = StorageProwerSlider.transform.Find("Sliding Area/Handle").GetComponent<Image>();
        effectStorage1 = StorageProwerSlider.transform.Find("Effect1").gameObject;
        effectStorage2 = StorageProwerSlider.transform.Find("2Effect").gameObject;
        shootPosEffect = shootPos.Find("Fire").gameObject;
        StorageText = StorageProwerSlider.transform.Find("TipsText").GetComponent<Text>();
    }

    private Vector3 playerOffset;
    private Vector3 oldTransform;
    private Vector3 nowTransform;
    private Vector2 bulletDir;

    void Start()
    {
        StorageHandleImage.color = Color.yellow;
        shotBulletBt.onClick.AddListener(FireShotButtet);
        penetrateBulletBt.onClick.AddListener(FirePenetrateBullet);

        multipleBulletBt.onClick.AddListener(FireMultipleBullet);
    }

    void Update()
    {
        // While stopped, charging, releasing and the cooldown are all frozen.
        if (TankGameCtrl.instance.gameStates == GameStates.Stop)
        {
            return;
        }
        if (isShooting)
        {
            timerCounter += Time.deltaTime;
            // StoragePrower is not clamped: holding for 1.6 s gives 1.6, and the charge bar simply
            // shows full.
            StoragePrower = timerCounter / StorageTime;
            StorageProwerSlider.size = StoragePrower;

            if (StoragePrower < 1)
            {
                shootPosEffect.SetActive(true);
                StorageHandleImage.color = Color.Lerp(Color.yellow, Color.red, StoragePrower);
            }
            // Each tier's tip text shows once per charge; the flags are cleared on release.
            if (StoragePrower > 0.45f && StoragePrower < 1)
            {
                effectStorage1.SetActive(true);
                if (!isStorage1TextTime)
                {
                    ShowStorage1Text();
                    isStorage1TextTime = true;
                }
            }
            if (StoragePrower >= 1)
            {
                effectStorage2.SetActive(true);
                StorageHandleImage.color = Color.red;
                if (!isStorage2TextTime)
                {
                    ShowStorage2Text();
                    isStorage2TextTime = true;
                }
            }


        }
        else if (StoragePrower > 0)
        {
            StorageHandleImage.color = Color.yellow;
            // If the cooldown is still running, the charge is discarded without firing. coldTimer
            // is not reset here, so the cooldown keeps running.
            if (canShoot)
            {
                shoot(StoragePrower);
            }
            StoragePrower = 0;
            StorageProwerSlider.size = 0;
            canShoot = false;
            timerCounter = 0;

            effectStorage1.SetActive(false);
            effectStorage2.SetActive(false);
            shootPosEffect.SetActive(false);

            StorageText.gameObject.SetActive(false);
            isStorage1TextTime = false;
            isStorage2TextTime = false;
        }
        if (!canShoot)
        {
            coldTimer += Time.deltaTime;
            // attackInterval 2 with attackRate 1 gives 2 s between shots; attackRate 2 halves that
            // to 1 s.
            if (coldTimer >= attackInterval / attackRate)
            {
                canShoot = true;
                coldTimer = 0;
            }
        }
    }

    #region Do文字顯示效果
    void ShowStorage1Text()
    {
        StorageText.text = "攻擊X1.5\n穿透X2";
        StorageText.gameObject.SetActive(true);
        StorageText.rectTransform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        // The tip starts fully transparent and 1.5× larger, then fades in and shrinks to normal
        // size over 0.3 s.
        StorageText.color = new Color(255 / 255f, 164 / 255f, 0 / 255f, 0);
        StorageText.DOColor(new Color(255 / 255f, 164 / 255f, 0 / 255f, 1), 0.3f);
        StorageText.rectTransform.DOScale(new Vector3(1, 1, 1), 0.3f);
    }
    
    void ShowStorage2Text()
    {
        StorageText.text = "攻擊X3\n穿透X3";
        StorageText.gameObject.SetActive(true);
        StorageText.rectTransform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        StorageText.color = new Color(255 / 255f, 0 / 255f, 0 / 255f, 0);
        StorageText.DOColor(new Color(255 / 255f, 0 / 255f, 0 / 255f, 1), 0.3f);
        StorageText.rectTransform.DOScale(new Vector3(1, 1, 1), 0.3f);
    }
    #endregion


    #region 射擊
    /// <summary>
    /// Charge tiers: up to 0.5 shows child 0 at base level. Above 0.5 and below 1 gives level ×
    /// 1.5, penetration 2 and child 1. Above 1 gives level × 3, penetration 3 and child 2. Speed is
    /// bulletSpeed + prower, straight up, so 5 + 0.8 gives 5.8.
    /// </summary>
    public void shoot(float prower = 0)
    {
        GameObject bulletPre = Instantiate(bullet);
        bulletPre.transform.SetParent(TankGameCtrl.instance.mapLayer, false);
        bulletPre.transform.position = shootPos.position;
        Bullet b = bulletPre.GetComponent<Bullet>();
        b.bulletType = PlayerInfo.instance.bType;
        b.setFromWhich(true);
        b.setSpeed(getBulletSpeed(prower));
        b.level = PlayerInfo.instance.FireLevel;

        if (prower <= 0.5f)
        {
            b.transform.GetChild(0).gameObject.SetActive(true);
        }
        if (prower > 0.5f && prower < 1)
        {
            b.level *= 1.5f;
            b.penetratePrower = 2;

            b.transform.GetChild(1).gameObject.SetActive(true);
        }
        if (prower > 1)
        {
            b.level *= 3;
            b.penetratePrower = 3;

            b.transform.GetChild(2).gameObject.SetActive(true);
        }
        TankGameCtrl.instance.playAudio(audioShoot);
        Recoil(0.1f);
    }

    /// <summary>
    /// Doubles the level and sets penetration 15. Clearing isShooting cancels any charge in
    /// progress; because canShoot is now false, the release branch in Update discards that charge
    /// without firing.
    /// </summary>
    public void FirePenetrateBullet()
    {
        if (!canShoot || TankGameCtrl.instance.gameStates == GameStates.Stop)
        {
            return;
        }
        GameObject bulletPre = Instantiate(penetrateBullet);
        bulletPre.transform.SetParent(TankGameCtrl.instance.mapLayer, false);
        bulletPre.transform.position = shootPos.position;
        Bullet b = bulletPre.GetComponent<Bullet>();
        b.bulletType = BulletType.Penetrate;
        b.setFromWhich(true);
        b.setSpeed(getBulletSpeed());
        b.level = PlayerInfo.instance.FireLevel * 2;
        b.penetratePrower = 15;

        PlayerInfo.instance.PenetrateNum--;
        TankGameCtrl.instance.playAudio(audioPenetrateBullet);
        Recoil(1.5f);
        canShoot = false;
        isShooting = false;
    }

    public void FireShotButtet()
    {
        if (!canShoot || TankGameCtrl.instance.gameStates == GameStates.Stop)
        {
            return;
        }
        TankGameCtrl.instance.playAudio(audioShoot);
        // Seven bullets, i from -3 to 3, spaced 0.6 world units in x and dropped 0.4 × |i| in y to
        // form a V. For example, i = -3 sits 1.8 left and 1.2 below shootPos. All fly straight up
        // at the same speed.
        for (int i = -3; i < 4; i++)
        {
            GameObject bulletPre = Instantiate(bullet);
            bulletPre.transform.SetParent(TankGameCtrl.instance.mapLayer, false);
            bulletPre.transform.position = new Vector3(shootPos.position.x + (i * 0.6f), shootPos.position.y - Mathf.Abs(i * 0.4f), shootPos.position.z);
            Bullet b = bulletPre.GetComponent<Bullet>();
            b.bulletType = BulletType.Shot;
            b.setFromWhich(true);
            b.level = PlayerInfo.instance.FireLevel;
            b.setSpeed(getBulletSpeed());
            b.transform.GetChild(1).gameObject.SetActive(true);
        }
        TankGameCtrl.instance.playAudio(audioShoot);

        PlayerInfo.instance.ShotNum--;
        Recoil(1.5f);
        canShoot = false;
        isShooting = false;
    }

    public void FireMultipleBullet()
    {
        if (!canShoot || TankGameCtrl.instance.gameStates == GameStates.Stop)
        {
            return;
        }
        // Parented to the player at its centre with zero speed, so it acts as a moving hit area at
        // level × 3 and penetration 50 for 1.2 s.
        GameObject bulletPre = Instantiate(multipleBullet);
        bulletPre.transform.SetParent(this.transform, false);
        bulletPre.transform.localPosition = Vector3.zero;
        Bullet b = bulletPre.GetComponent<Bullet>();
        b.bulletType = BulletType.Multiple;
        b.setFromWhich(true);
        b.setSpeed(Vector2.zero);
        b.level = PlayerInfo.instance.FireLevel * 3;
        b.penetratePrower = 50;

        Destroy(bulletPre, 1.2f);

        PlayerInfo.instance.MultipleNum--;
        TankGameCtrl.instance.playAudio(audioPenetrateBullet);
        Recoil(1.5f);
        canShoot = false;
        isShooting = false;
    }

    /// <summary>
    /// 取得子彈速度
    /// </summary>
    /// <returns></returns>
    Vector2 getBulletSpeed(float prower = 0)
    {
        // Always points up; bulletDir is stored so Recoil can push opposite the last shot.
        bulletDir = Vector3.up;
        return bulletDir * (bulletSpeed + prower);
    }

    /// <summary>
    /// 後座力
    /// </summary>
    /// <param name="tempRatio"></param>
    void Recoil(float tempRatio)
    {
        // Adds velocity opposite bulletDir. With RecoilTemp 3 and ratio 1.5 the push is 4.5.
        // FireMultipleBullet never refreshes bulletDir, so it reuses the last direction, which
        // stays zero until the first shot sets it.
        rB2D.velocity += bulletDir * RecoilTemp * -1 * tempRatio;
    }

    /// <summary>
    /// 鐵柱特效 能額外添加控制強度
    /// </summary>
    /// <param name="vec"></param>
    /// <param name="prower"></param>
    public void BeatBack(Vector3 vec,float prower)
    {
        // Adds velocity pointing away from vec, with magnitude prower; the -1 turns the direction
        // toward vec into one away from it.
        Vector2 Dir = Vector3.Normalize(vec - this.transform.localPosition);
        rB2D.velocity += Dir * prower * -1;
    }
    #endregion
}
