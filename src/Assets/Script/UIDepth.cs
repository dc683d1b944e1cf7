/*
 * On Start, applies order as an overriding Canvas sorting order, adding a Canvas if none exists.
 * When isUI is false, it applies order to each Renderer's sortingOrder instead.
 */
using UnityEngine;
using UnityEngine.UI;
// 用于动态设置UI谁显示在前面
public class UIDepth : MonoBehaviour {

    public int order=0;
    public bool isUI = true;

    private void Start()
    {
        if (isUI)
        {
            Canvas can = GetComponent<Canvas>();
            if (can == null)
            {
                can = gameObject.AddComponent<Canvas>();
            }
            can.overrideSorting = true;
            can.sortingOrder = order;
        }
        else {
            // This includes a Renderer on this object itself, plus those on its active children.
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            foreach (Renderer r in renderers)
            {
                r.sortingOrder = order;
            }
        }

    }

}
