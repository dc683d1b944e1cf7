/*
 * Unity component that only holds references to one image, two text labels and one object.
 */
using UnityEngine;
using UnityEngine.UI;

public class MonsterItemScript : MonoBehaviour
{
    public Image headImg;
    public Text nameTxt;
    public Text levelTxt;
    public GameObject isChuZhan;
}
