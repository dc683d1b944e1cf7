/*
 * Lets the player drag an obstacle onto the tank map. Starting a drag creates a translucent
 * 280×280 placeholder under the map's ObstacleLayer, and the placeholder follows the pointer. On
 * release, TankGameCtrl places an obstacle of propType at the placeholder's local position, the
 * sound for that type plays, and the placeholder is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DragObstacleLeaf : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IDropHandler
{
    /// <summary>
    /// 拖动图标
    /// </summary>
    private GameObject drag_icon;
    private Vector3 pos;
    public PropType propType = PropType.StoneProp;
    public void OnBeginDrag(PointerEventData eventData)
    {
        drag_icon = new GameObject("icon");
        drag_icon.tag = "ObstacleStone";
        drag_icon.transform.SetParent(TankGameCtrl.instance.mapLayer.transform.Find("ObstacleLayer"), false);
        RectTransform rt = drag_icon.AddComponent<RectTransform>();
        rt.pivot = new Vector2(0.5f, 0.5f);
        Image img = drag_icon.AddComponent<Image>();
        img.color = new Color(0.2f, 0.2f, 0.2f, 0.15f);
        img.rectTransform.sizeDelta = new Vector2(280, 280);

    }




    public void OnDrag(PointerEventData eventData)
    {

        // If the screen point can't be mapped onto the placeholder's plane, the placeholder keeps
        // its last position.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(drag_icon.GetComponent<RectTransform>(), eventData.position, Camera.main, out pos))
        {
            drag_icon.transform.position = pos;
        }
    }
    public void OnDrop(PointerEventData eventData)
    {

    }

    /// <summary>
    /// 拖动结束
    /// </summary>
    /// <param name="eventData"></param>
    public void OnEndDrag(PointerEventData eventData)
    {

        // localPosition is relative to ObstacleLayer, and that is the position PlaceObstacle
        // receives.
        TankGameCtrl.instance.PlaceObstacle(drag_icon.transform.localPosition, propType);
        if (propType == PropType.StoneProp)
        {
            TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioStone, false);
        }
        else
        {
            TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioLeaf, false);
        }
        if (drag_icon != null)
            Destroy(drag_icon);
    }
}
