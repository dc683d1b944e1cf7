using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 物品选择gm
/// </summary>
public class WuPinGmselect : MonoBehaviour
{
    public Button wpBt;//物品选择按钮
    public Text wpNum;//物品数量
    public Text jYname;//精英名s字
    public Text wpName;//物品名字
    public int inNum;//物品序号
    public Image selected; //物品已装备 已学习标志
    [HideInInspector]
    public string usWpId;
}
