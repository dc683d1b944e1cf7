/*
 * Holds the UI references for one arena opponent slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class JinjiModel : MonoBehaviour
{
    public Button headBt;
    public Text paiMing;//排名
    public Text nameTxt;//名字
    public Text shiWuLian;//食物链
}
