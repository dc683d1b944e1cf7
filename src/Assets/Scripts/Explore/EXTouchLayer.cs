/*
 * Turns a single pointer into begin, move and end events: one finger on iOS or Android, the left
 * mouse button elsewhere. Each event maps the point to a map cell index and passes it to
 * playerMzgMove.instance.click, with type 1, 0 or -1. touchIndex holds the tracked finger id, or 0
 * for the mouse, and is -1 when idle. canTouch and isPlot suppress input and reset tracking. A
 * press is refused when it starts over one of the listed rects, unless that rect is a named window
 * that is currently inactive. closeTouch and openTouch let dialogs and message panels pause input.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// in touch layer
/// </summary>
public class EXTouchLayer : MonoBehaviour
{
    public RectTransform icon;
    public List<RectTransform> rects;
    public bool isPlot;

    /// <summary>
    /// -1 means no pointer is tracked; a move or end event is only produced while this is 0 or
    /// greater.
    /// </summary>
    private int touchIndex = -1;
    //对话框可点击
    private bool canTouch = true;

	private List<string> objNames = new List<string>();

	/// <summary>
	/// Rects with these exact GameObject names block a press only while active; any other listed
	/// rect always blocks.
	/// </summary>
	public EXTouchLayer(){
		objNames.Add ("Winodow");
		objNames.Add ("bgMask");
	}
    void Update()
    {
        if (!this.canTouch || this.isPlot)
        {
            this.touchIndex = -1;
            return;
        }
        
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
            // Only the first touch that begins this frame and passes canClick is tracked.
            // Returning right away means no move event is sent in the same frame.
            if (touchIndex < 0 && Input.touchCount >= 1)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    float x = Input.GetTouch(i).position.x;
                    float y = Input.GetTouch(i).position.y;
                    if (Input.GetTouch(i).phase == TouchPhase.Began && this.canClick(new Vector2(x, y)))
                    {
                        touchIndex = Input.GetTouch(i).fingerId;
                        Vector2 p = new Vector2(x,y);
                        this.touchBegin(p);
                        return;
                    }
                }
            }
            // Only the release or cancel of the tracked finger ends the gesture; other fingers are
            // ignored.
            if (touchIndex >= 0 && Input.touchCount >= 1)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch t = Input.GetTouch(i);
                    float x = Input.GetTouch(i).position.x;
                    float y = Input.GetTouch(i).position.y;
                    if (t.fingerId == touchIndex)
                    {
                        if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                        {
                            touchIndex = -1;
                            this.touchEnd(new Vector2(x,y));
                            return;
                        }

                    }
                }
            }

            // A move is sent every frame while the finger is held, even if it has not moved.
            if (touchIndex >= 0)
            {//多点触摸
                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch t = Input.GetTouch(i);
                    float x = Input.GetTouch(i).position.x;
                    float y = Input.GetTouch(i).position.y;
                    if (t.fingerId == touchIndex)
                    {
                        this.touchMove(new Vector2(x,y));
                    }
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                Vector2 p2 = new Vector2(Input.mousePosition.x,Input.mousePosition.y);
                if (this.canClick(p2))
                {
                    this.touchBegin(p2);
                    // 0 stands for the mouse, so the code below can use the same touchIndex >= 0
                    // test as for touches.
                    touchIndex = 0;
                    return;
                }

            }
            // A button release ends the gesture only if the press was accepted, so a release after
            // a refused press is ignored.
            if (Input.GetMouseButtonUp(0) && touchIndex >= 0)
            {
                touchIndex = -1;
                this.touchEnd(new Vector2(Input.mousePosition.x,Input.mousePosition.y));
            }
            if (touchIndex >= 0)
            {
                this.touchMove(new Vector2(Input.mousePosition.x,Input.mousePosition.y));
            }
        }
    }

    private void touchBegin(Vector2 v)
    {
        // touchUp stays false from the press until touchEnd sets it back to true.
        playerMzgMove.instance.touchUp = false;
        this.getWorldPosFromScreenPoint(v , 1);
    }
    private void touchMove(Vector2 v)
    {
        this.getWorldPosFromScreenPoint(v, 0);
    }


    private void touchEnd(Vector2 v)
    {
        this.getWorldPosFromScreenPoint(v, -1);
        playerMzgMove.instance.touchUp = true;
    }

    private void getWorldPosFromScreenPoint(Vector2 p, int type)
    {
        Vector3 vertPosition = Vector3.zero;
        // The screen point is projected onto the icon's plane through the map camera; if it misses
        // the plane, no click is sent.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(this.icon, p, Explore.Instance.mapInfo.mapsCamera, out vertPosition))
        {
			this.icon.position = vertPosition;

            // The grid extends right and down from the icon's anchor, so only x > 0 and y < 0 can
            // fall on a cell. Example: with Config.width and Config.height both 100 and map_Col
            // 10, the position (250, -130) gives col 2 and row 1. The int casts cut off the
            // fractions, so the cell index is 1 * 10 + 2 = 12.
            if (icon.anchoredPosition.y < 0)
            {
                if (icon.anchoredPosition.x > 0)
                {
                    int row = (int)(icon.anchoredPosition.y / Config.height);
                    row = Mathf.Abs(row);
                    int col = (int)(icon.anchoredPosition.x / Config.width);
                    col = Mathf.Abs(col);
                    // A row or column past map_Row or map_Col counts as off the map, and -1 is
                    // sent.
                    if (row < 0 || row >= Explore.Instance.mapInfo.map_Row)
                    {
                        playerMzgMove.instance.click(-1, type);
                        return;
                    }
                    if (col < 0 || col >= Explore.Instance.mapInfo.map_Col)
                    {
                        playerMzgMove.instance.click(-1, type);
                        return;
                    }
                    int position = row * Explore.Instance.mapInfo.map_Col + col;
                    playerMzgMove.instance.click(position, type);
                    return;
                }

            }
            // Points left of or above the grid origin also send -1.
            playerMzgMove.instance.click(-1, type);
        }
    }
	public void OnDestroy(){
		this.objNames.Clear ();
		this.objNames = null;
	}
    //判断可以点击的card
    private bool canClick(Vector2 p)
    {
        // The first listed rect that contains the point decides the answer, except named rects
        // that are inactive, which are skipped. A point outside every rect is allowed. Here the
        // test uses Camera.main, not the map camera.
        for (int i = 0; i < this.rects.Count; i++)
        {
            if (RectTransformUtility.RectangleContainsScreenPoint(this.rects[i], p, Camera.main))
            {//如果包含于这些rect中，需要判断是否为弹框禁用
				if (objNames.Contains (rects [i].gameObject.name)) {
					if (rects [i].gameObject.activeInHierarchy) {//如果当前对话框在场景中，则禁用
						return false;
					} else {
						continue;
					}
				} else {
					return false;
				}
            }
        }
        return true;
    }
    /// <summary>
    /// Hides the click marker and stops the current move. Resetting touchIndex means a finger that
    /// is still down does not resume after openTouch.
    /// </summary>
    public void closeTouch()
    {
        if (playerMzgMove.instance != null && playerMzgMove.instance.clickPosImage != null)
        {
            playerMzgMove.instance.clickPosImage.gameObject.SetActive(false);
        }
        if (playerMzgMove.instance != null)
        {
            playerMzgMove.instance.stopCurrentMove();
        }
        this.canTouch = false;
        this.touchIndex = -1;
    }

    /// <summary>
    /// Only re-enables input; a new gesture has to begin with a fresh press.
    /// </summary>
    public void openTouch()
    {
        this.canTouch = true;
    }
}
