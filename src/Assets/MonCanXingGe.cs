/*
 * Shows a description panel while a pointer is held on this element and hides it on release,
 * filling it with the name and description stored under xinggeId.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class MonCanXingGe : MonoBehaviour, IPointerDownHandler, IPointerUpHandler { 
    public Text descriptionGm;
    public string xinggeId;

    public void OnPointerDown(PointerEventData eventData)
    {
        // With no id set, a press leaves the panel hidden.
        if(xinggeId!=null)
        {
            skillClick();
            // The parent of the text object is the panel that is toggled.
            descriptionGm.transform.parent.gameObject.SetActive(true);
        }
    }
    public void OnPointerUp(PointerEventData eventData)
    {
       descriptionGm.transform.parent.gameObject.SetActive(false);

    }
    public void skillClick() {
        Dictionary<string, string> dic = UserInfoJH.XingGes[xinggeId];

        // Puts the name in 【】 brackets on its own line, then the description.
        descriptionGm.text = "【" + dic["xname"] + "】\n" + dic["des"];

    }
}
