using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 黑洞碰撞检测
/// </summary>
public class TK_CollisionDetection : MonoBehaviour
{

    private Rigidbody2D PlayerRb2D;

    public Image warningImage;

    // Use this for initialization
    void Start()
    {
        warningImage.DOColor(new Color(1, 90 / 255f, 0,0.1f), 0.3f).SetEase(Ease.InOutSine).SetLoops(-1,LoopType.Yoyo);
    }

    /// <summary>
    /// 拖动碰撞检测的时候
    /// </summary>
    /// <param name="collider"></param>
    private void OnTriggerStay2D(Collider2D collider)
    {
        //如果是玩家的碰撞体
        if (collider.tag == "Player")
        {
            //给玩家一个向下的速度
            PlayerRb2D.velocity = Vector2.down * 1;
        }
    }

    /// <summary>
    /// 当碰撞体第一次检测到碰撞体时调用的函数
    /// </summary>
    /// <param name="collider"></param>
    private void OnTriggerEnter2D(Collider2D collider)
    {
        //如果是玩家的碰撞体
        if (collider.tag == "Player")
        {
            //获取玩家对应的刚体跟组件
            PlayerRb2D = collider.GetComponent<Rigidbody2D>();
            //激活警告组件
            warningImage.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 当碰撞体对应的碰撞体接触碰撞体消失时调用的函数
    /// </summary>
    /// <param name="collider"></param>
    private void OnTriggerExit2D(Collider2D collider)
    {
        //如果对应的碰撞体是玩家的碰撞体
        if (collider.tag == "Player")
        {
            //隐藏警告信息的面板
            warningImage.gameObject.SetActive(false);
        }
    }
}
