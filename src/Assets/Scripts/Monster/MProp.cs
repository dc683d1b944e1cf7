/*
 * Pickup item that shows an icon chosen by its type. When a collider tagged Player touches it, it
 * changes that player's bullet type or starts a shield, plays a sound and removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class MProp : MonoBehaviour
{
    private Image img;

    public MPropType prop_type = MPropType.Normal;

    void Awake()
    {
        img = GetComponent<Image>();
    }

    /// <summary>
    /// img is cached in Awake, so this must be called after Awake has run; the icon is loaded with
    /// an asset name built from the type's number, and the same number is passed as the second
    /// argument.
    /// </summary>
    public void SetType(MPropType p)
    {
        prop_type = p;
        int idx = (int)p;
        img.overrideSprite = AssetManager.instance.LoadAssetImg("wupinicon" + idx, idx.ToString());
    }

    void OnTriggerEnter2D(Collider2D collider2D)
    {
        if (collider2D.tag == "Player")
        {
            // The Player-tagged collider sits on a child, so the player scripts are read from its
            // parent; a dead player leaves the prop in place.
            if (collider2D.transform.parent.GetComponent<MonPlayerMove>().m_state == MMoveState.Dead)
                return;
            MPlayerInfo info = collider2D.transform.parent.GetComponent<MPlayerInfo>();
            AppGlobal.UM.playAudio(MonsterGameCtrl.instance.clips[5], false);
            switch (prop_type)
            {
                case MPropType.Normal:
                    info.SetPlBulletType(MBulletType.Normal);
                    break;
                case MPropType.Moon:
                    info.SetPlBulletType(MBulletType.Moon);
                    break;
                case MPropType.Shot:
                    info.SetPlBulletType(MBulletType.Shot);
                    break;
                case MPropType.Penetrate:
                    info.SetPlBulletType(MBulletType.Penetrate);
                    break;
                // The shield pickup leaves the current bullet type unchanged.
                case MPropType.SunShield:
                    info.startSheld();
                    break;
                case MPropType.CircleBullet:
                    info.SetPlBulletType(MBulletType.Circle);
                    break;
            }
            // The prop is destroyed after any live-player contact, including a type the switch
            // does not handle.
            Destroy(gameObject);
        }
    }
}
