using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 隐形敌机的类
/// </summary>
public class TK_InvisibleEnemy : MonoBehaviour {

    /// <summary>
    /// 该隐形敌机自己的图组件
    /// </summary>
    private Image ownImage;
    /// <summary>
    /// 该隐形敌机的影子
    /// </summary>
    private Image ownImageShadow;
    /// <summary>
    /// 该隐形敌机的血量条
    /// </summary>
    public Image HpSliderImage;

    private void Awake()
    {
        ownImage = GetComponent<Image>();
        ownImageShadow = transform.parent.Find("Shadow").GetComponent<Image>();
    }

    /// <summary>
    /// 让隐形敌机看不见
    /// </summary>
    public void Invisible()
    {
        ownImage.DOColor(new Color(1, 1, 1, 0), 0.5f);
        ownImageShadow.DOColor(new Color(0, 0, 0, 0), 0.5f);
        HpSliderImage.DOColor(new Color(0, 0, 0, 0), 0.5f);
    }

    /// <summary>
    /// 让隐形敌机显示出来
    /// </summary>
    public void Show()
    {
        ownImage.DOColor(new Color(1, 1, 1, 1), 0.5f);
        ownImageShadow.DOColor(new Color(0, 0, 0, 100 / 255f), 0.5f);
        HpSliderImage.DOColor(new Color(117 / 255f, 1, 83 / 255f, 150 / 255f), 0.5f);
    }

    // Update is called once per frame
    void Update () {
		
	}
}
