/*
 * A bullet driven by its Rigidbody2D velocity, which setSpeed sets. Once a second it checks its
 * position and destroys itself when it is more than 50 units outside the screen rectangle. Bullets
 * marked fromPlayer get a new random reddish colour every frame.
 */
using UnityEngine;

public class MBullet : MonoBehaviour
{
    public MBulletType m_bType = MBulletType.Normal;
    public float bulletSpeed = 3f;
    public float Damage;
    public bool fromPlayer;

    Rigidbody2D rgdBody;
    UnityEngine.UI.Image img;

    // Use this for initialization
    void Awake()
    {
        rgdBody = this.GetComponent<Rigidbody2D>();
        // The bounds check first runs 1 s after Awake and then repeats every second, rather than
        // every frame.
        InvokeRepeating("destroySelfBeyond", 1f, 1f);
        img = this.GetComponent<UnityEngine.UI.Image>();
    }

    int hue;
    void Start()
    {
        if (img != null && fromPlayer)
        {
        }
    }

    // Update is called once per frame
    void Update()
    {
        //玩家发出的子弹增加颜色
        if (img != null && fromPlayer)
        {
            float r = 1;
            float g = Random.Range(0f, 1f);
            float b = Random.Range(0.3f, 0.8f);
            img.color = new Color(r, g, b, 1f);
        }
    }

    void destroySelfBeyond()
    {
        if (this.transform.localPosition.x >= MonsterGameCtrl.instance.ScreenInfo.x + 50 ||
            this.transform.localPosition.x <= -50 ||
            this.transform.localPosition.y >= MonsterGameCtrl.instance.ScreenInfo.y + 50 ||
            this.transform.localPosition.y <= -50)
        {
            CancelInvoke("destroySelfBeyond");
            Destroy(this.gameObject);
        }
    }

    public void setSpeed(Vector2 v)
    {
        // The direction is scaled by bulletSpeed, so a unit vector with the default 3 gives speed
        // 3. rgdBody is set in Awake, so this call must come after Awake.
        rgdBody.velocity = v * bulletSpeed;
    }
}
