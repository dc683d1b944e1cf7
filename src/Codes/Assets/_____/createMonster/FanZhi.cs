using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 生物融合(繁殖)界面：用【上古魔環】把两只生物融合成一只新生物
/// 结果和创造共用 CreateMoResult，献祭新生物后由它调用 Closeing 和 init
/// </summary>
public class FanZhi : MonoBehaviour
{
    public UIUtilManager UM;
    /// <summary>
    /// 放入融合的两只生物
    /// </summary>
    public Image[] mosImgs = new Image[2];
    /// <summary>
    /// 融合特效
    /// </summary>
    public GameObject effect;
    /// <summary>
    /// 融合出的生物
    /// </summary>
    public Image resultMons;

    /// <summary>
    /// 关闭融合结果的展示
    /// </summary>
    public void Closeing()
    {
        effect.SetActive(false);
        resultMons.gameObject.SetActive(false);
        resultMons.material = null;
    }

    /// <summary>
    /// 界面重新置零：清空放入的生物
    /// </summary>
    public void init()
    {
        for (int i = 0; i < 2; i++)
        {
            mosImgs[i].overrideSprite = UM.defaultSkIcon;
            mosImgs[i].material = null;
        }
    }
}
