/*
 * Holds five ten-sprite digit sets and three prefabs. On Awake it instantiates one copy of each
 * prefab and destroys it again at once. Unity runs Destroy at the end of the frame, so each copy
 * exists for that frame only.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShangNumber : MonoBehaviour
{
    public GameObject baojiGm;
    public GameObject baojiGmJiaXue;
    public GameObject mfBaoJiGm;
    public Image numImg;
    public Sprite[] numbers = new Sprite[10];
    public Sprite[] shNumbers = new Sprite[10];
    public Sprite[] bjNumbers = new Sprite[10];
    public Sprite[] mfshNumbers = new Sprite[10];
    public Sprite[] mfbjNumbers = new Sprite[10];

    void Awake() {
        GameObject obj=GameObject.Instantiate(baojiGm);
        Destroy(obj);
        obj = GameObject.Instantiate(baojiGmJiaXue);
        Destroy(obj);
       
        obj = GameObject.Instantiate(mfBaoJiGm);
        Destroy(obj);
    }
}
