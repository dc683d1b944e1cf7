/*
 * Holds Inspector-assigned UI references for one slot, with no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;


//怪物升级材料格子，与背包宠物分开类，目的是避免宠物升级时候对升级材料操作
public class MonsterExtItemModel : MonoBehaviour {

    public Image head;
    public Slider expSlider;
    public GameObject upLevelGm;
    public Text lv;
    public Text mName;
    
}
