/*
 * Handles a pickup that drifts downward while bobbing and, after 4 s, flashing. When the player
 * touches it, it applies its effect according to pType and then destroys its parent object. The
 * parent is the object that is moved, reordered and destroyed, while the tween bobs this object
 * inside it. OnTriggerStay2D places the parent before or after enemies and the base in sibling
 * order according to height.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// 道具类
/// </summary>
public class Prop : MonoBehaviour {

    public PropType pType;

    public ImageType imageType = ImageType.New;

    private GameObject parent;

    public int imageId;

    // Use this for initialization
    void Start() {
        // Update uses this cached parent, and Unity runs Start before the first Update.
        parent = transform.parent.gameObject;

        //道具上下移动
        Tween tween = DOTween.To(() => transform.localPosition, r => transform.localPosition = r, new Vector3(transform.localPosition.x, transform.localPosition.y + 8, 0), 1);
        // The prop bobs 8 units up and back down, taking 1 s each way, without end. This combines
        // with the parent's downward drift.
        tween.SetEase(Ease.InOutSine);
        tween.SetAutoKill(false);
        tween.SetLoops(-1, LoopType.Yoyo);
        tween.PlayForward();

        //道具延时后开始闪烁
        Image img = GetComponent<Image>();
        // After 4 s the prop starts pulsing toward dark grey and back every 0.3 s.
        img.DOColor(new Color(0.4f, 0.4f, 0.4f, 1), 0.3f).SetLoops(-1, LoopType.Yoyo).SetDelay(4);

    }

    /// <summary>
    /// 碰撞检测函数
    /// </summary>
    /// <param name="collider2D"></param>
    private void OnTriggerEnter2D(Collider2D collider2D)
    {
        // The Hp pickup adds 5, capped at initialHp by the Hp setter, and the bullet pickups are
        // capped at 10. Stone and leaf counts have no cap.
        if (collider2D.tag == TankConstDefine.playerTag)
        {
            switch (pType)
            {
                case PropType.PenetrateBullet:
                    PlayerInfo.instance.GetPenetrateBullet();
                    break;
                case PropType.ShotBullet:
                    PlayerInfo.instance.GetShotBullet();
                    break;
                case PropType.MultipleBullet:
                    PlayerInfo.instance.GetMultipleBullet();
                    break;
                case PropType.StoneProp:
                    PlayerInfo.instance.StoneNum++;
                    break;
                case PropType.LeafProp:
                    PlayerInfo.instance.LeafNum++;
                    break;
                case PropType.HpProp:
                    PlayerInfo.instance.Hp += 5;
                    TankGameCtrl.instance.ToShowWarning("<color=blue>守護者血量恢復！</color>", 1f);
                    break;
                case PropType.SpeedProp:
                    PlayerMove.instance.PropAddSpeed();
                    break;
                case PropType.BaseHpProp:
                    TankGameCtrl.instance.BaseHpAdd(5);
                    break;
            }

            // The parent is destroyed on any contact with the player, even for a pType that no
            // case handles.
            Destroy(parent);
            TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioProp, false);
        }
    }

    private void OnTriggerStay2D(Collider2D collider)
    {
        if (collider.tag == TankConstDefine.enemyTag || collider.tag == TankConstDefine.baseTag)
        {
            // The prop is judged from its parent's y plus 10, with a tighter dead band of ±2.
            float distance = collider.transform.localPosition.y - (transform.parent.localPosition.y+10);
            if (distance > 2)
            {
                transform.parent.SetSiblingIndex(collider.transform.GetSiblingIndex() + 1);
            }
            else if (distance < -2)
            {
                transform.parent.SetSiblingIndex(collider.transform.GetSiblingIndex() - 1);
            }
        }
    }

    void Update () {
        // The parent drifts down 1 unit per second and is destroyed once its local y falls below
        // -870.
        parent.transform.Translate(Vector2.down * Time.deltaTime);
        if (parent.transform.localPosition.y < -870)
        {
            Destroy(parent);
        }

    }
}
