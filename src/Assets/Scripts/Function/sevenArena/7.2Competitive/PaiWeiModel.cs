/*
 * Holds the UI references for one ranked slot, which PaiWei.initP fills.
 */
using UnityEngine;
using UnityEngine.UI;

public class PaiWeiModel : MonoBehaviour {
    public Image model;
    public Text moName;
    public Text lv;
    public Text tips;
    public Button modelButtn;
    public Image shadow;

}
