/*
 * Shows a skill's details while a pointer is held on this element and hides them on release. A
 * press looks up the skill id in the shared skill table, fills the icon and rich-text description,
 * then shows the description's parent; release hides it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PKCanMoInfoDown : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Text descriptionGm;
    public Image zhongzuImg;

    public string skid;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (skid != null)
        {
            // An unknown or unset id shows nothing.
            if (!UserInfoJH.Skills.ContainsKey(skid))
            {
                return;
            }

            skillClick();
            descriptionGm.transform.parent.gameObject.SetActive(true);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Hides the panel even when the press showed nothing.
        descriptionGm.transform.parent.gameObject.SetActive(false);
    }

    public void skillClick()
    {
        SkilsData sd = UserInfoJH.Skills[skid];
        zhongzuImg.overrideSprite = Resources.Load<Sprite>("zhongzu/" + sd.zhongzu);
        descriptionGm.text = "<size=30><color=#FFF800FF>" + sd.name + "</color></size>(<color=#CACACAFF>" + sd.isZhuDong + "</color>)<color=#18ECFFFF> " + sd.mp + "mp </color>\n<size=28><color=#09FF00FF>發動機率:" + sd.jiLv + "%\n發動時機:" + sd.shiji + "</color></size>\n<size=26>\n" + sd.description + "</size>";
    }
}
