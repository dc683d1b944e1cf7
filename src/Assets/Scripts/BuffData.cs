/*
 * Holds one buff's name, remaining count and icon. initSkImg creates an inactive Image with the
 * skill icon under the given parent, and checkBuff counts down.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuffData : MonoBehaviour {

    public string buffName = "無";
	public int bfCcount;
	public GameObject gmImg;
    public int pkPostion=-1;
	// Use this for initialization
	void Start () {
	}
    public GameObject initSkImg(string skId, Transform p)
    {
        gmImg = new GameObject("buff");
        gmImg.SetActive(false);
        gmImg.transform.SetParent(p,false);
        Image img = gmImg.AddComponent<Image>();
        img.overrideSprite = JhUtils.getSkillIcon(skId);
        return gmImg;
    }

	public void init(){
	}

	/// <summary>
	/// Decrements first, so a count of 1 reaches 0, destroys both the icon and this object, and
	/// returns true.
	/// </summary>
	public bool checkBuff(){
		bfCcount--;
		if(bfCcount<1){
			deleteRes();
			return true;
		}
		return false;
	}
    public void deleteRes()
    {
        Destroy(gmImg.gameObject);
        Destroy(gameObject);
    }
}
