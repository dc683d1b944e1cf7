/*
 * Activates needGm while the pointer is pressed on this element, and hides it again on release
 * unless keepUp is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OnDownScript : MonoBehaviour, IPointerDownHandler,IPointerUpHandler{

    public GameObject needGm;
    public bool keepUp=false;

    public void OnPointerDown(PointerEventData eventData)
    {
        needGm.SetActive(true);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!keepUp) {
            needGm.SetActive(false);

        }
    }
}
