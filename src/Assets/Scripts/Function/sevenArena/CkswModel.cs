/*
 * Holds inspector references to a model object, its button and three text labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class CkswModel : MonoBehaviour {
    public GameObject model;
    public Text moName;
    public Text lv;
    public Button modelButtn;
    public Text moPinZhi;

}
