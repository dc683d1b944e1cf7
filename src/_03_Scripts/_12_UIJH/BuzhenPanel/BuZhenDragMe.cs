/*
 * Lets the player drag a monster out of a formation slot as a floating icon. Dragging starts only
 * when the slot has a monster id. The icon is created under the nearest parent Canvas, follows the
 * pointer, and is destroyed when the drag ends or the slot is disabled. Drop targets read userMid
 * from this component to learn which monster was dropped.
 */
using UnityEngine;  
using UnityEngine.EventSystems;  
using UnityEngine.UI;  


[RequireComponent(typeof(Image))] 
public class BuZhenDragMe : MonoBehaviour  
	,IBeginDragHandler  
	,IDragHandler  
	,IEndDragHandler  
{  
	private GameObject m_DraggingIcon;  
	private RectTransform m_DraggingPlane;  
	[HideInInspector]  public string currentGwId;
	[HideInInspector]  public string userMid;
	public string isBy;//是否有變異顏色
	public string byColor;//變異顏色
	[HideInInspector]  public Sprite currentSprite;
	
	public GameObject infoDlalog;
	
	public bool dragOnSurfaces = true;  
	
	public void OnBeginDrag(PointerEventData eventData)  
	{  
		if(AppGlobal.UM.maoxianLevel < 11 )
		{
			AppGlobal.UM.newPlayerGuide.CloseBuZhenNewPlayer();
		}
		// Returns early if an icon already exists, so a second drag start never creates a
		// duplicate.
		if (m_DraggingIcon != null)  
			return;  
		
		infoDlalog.SetActive(false);
		
		// An empty slot starts no drag.
		if (currentGwId == null || currentGwId == string.Empty)  
		{  
			Debug.Log("該位置沒有怪物");
			return;  
		}  
		
		Canvas canvas = FindInParents<Canvas>(gameObject);  
		if (canvas == null)  
			return;  
		
		m_DraggingIcon = new GameObject("icon");  
		
		m_DraggingIcon.transform.SetParent(canvas.transform, false);  
		// Moving the icon to the last sibling makes it draw above the other elements under the
		// canvas.
		m_DraggingIcon.transform.SetAsLastSibling();  
		
		var image = m_DraggingIcon.AddComponent<Image>();
		var canvasGroup = m_DraggingIcon.AddComponent<CanvasGroup>();
		// The icon does not block raycasts, so the pointer still reaches the drop targets beneath
		// it.
		canvasGroup.blocksRaycasts = false;
		
		currentSprite = JhUtils.getMonseterModel(currentGwId);
		image.overrideSprite = currentSprite;
		image.preserveAspect = true;
		image.SetNativeSize();
		// The icon is scaled to 80% of the sprite's native size. For example, 200x100 becomes
		// 160x80.
		image.rectTransform.sizeDelta = new Vector2(image.rectTransform.sizeDelta.x * 0.8f, image.rectTransform.sizeDelta.y * 0.8f);
		
		if(isBy == "1"){
			JhDataInfo.setByColor(byColor,image);
		}
		else{
			image.material = null;
		}
		
		if (dragOnSurfaces)  
			m_DraggingPlane = transform as RectTransform;  
		else  
			m_DraggingPlane = canvas.transform as RectTransform;  
		
		SetDraggedPosition(eventData);
		
		// The counter resets at each drag start. Ten seconds later, jici removes the icon only if
		// the counter is above 10.
		jc = 0;
		Invoke ("jici",10.0f);
		
	}  
	int jc;
	void OnDisable(){
		// Removes a leftover icon if the slot is disabled during a drag.
		if (m_DraggingIcon != null) {
			Destroy (m_DraggingIcon);
			m_DraggingIcon = null;
		}
	}
	void jici(){
		if (jc > 10) {
			Destroy (m_DraggingIcon);
			m_DraggingIcon = null;
		}
		
	}
	
	public void OnDrag(PointerEventData data)  
	{  
		if (m_DraggingIcon != null) 
		{
			SetDraggedPosition (data);
		}  
	}  
	
	private void SetDraggedPosition(PointerEventData data)  
	{  
		// With dragOnSurfaces on, the plane follows whichever RectTransform is under the pointer.
		if (dragOnSurfaces && data.pointerEnter != null && data.pointerEnter.transform as RectTransform != null)  
			m_DraggingPlane = data.pointerEnter.transform as RectTransform;  
		
		var rt = m_DraggingIcon.GetComponent<RectTransform>();  
		Vector3 globalMousePos;  
		// If the screen point cannot be mapped onto the plane, the icon keeps its last position.
		if (RectTransformUtility.ScreenPointToWorldPointInRectangle(m_DraggingPlane, data.position, data.pressEventCamera, out globalMousePos))  
		{  
			rt.position = globalMousePos;  
			rt.rotation = m_DraggingPlane.rotation;  
		}  
	}  
	
	public void OnEndDrag(PointerEventData eventData)  
	{  
		if (m_DraggingIcon != null) { 
			Destroy (m_DraggingIcon); 
			m_DraggingIcon = null;  
		}
	}  
	
	/// <summary>
	/// Checks the object itself first and then each ancestor. It returns null when go is null or
	/// nothing matches.
	/// </summary>
	public static T FindInParents<T>(GameObject go) where T : Component  
	{  
		if (go == null)  
			return null;  
		
		var comp = go.GetComponent<T>();  
		if (comp != null)  
			return comp;  
		
		Transform t = go.transform.parent;  
		while (t != null && comp == null)  
		{  
			comp = t.gameObject.GetComponent<T>();  
			t = t.parent;  
		}  
		return comp;  
	}  
}  
