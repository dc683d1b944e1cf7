/*
 * Turns touches into joystick events for a game. On Android and iPhone, Update claims the first
 * newly begun touch that misses every blocked rect. It moves the joystick to that touch, makes it
 * visible and fires OnJoyStickTouchBegin. While that finger stays down, GetJoyStickAxisByScreenP
 * places the knob each frame and OnJoyStickTouchMove reports the direction. When the finger ends
 * or is cancelled, the stick is hidden and reset and OnJoyStickTouchEnd fires. On other platforms,
 * the Horizontal and Vertical input axes go straight to OnJoyStickTouchMove every frame. Nothing
 * runs while joyEnable is false.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class Eat_JoyStick : MonoBehaviour
{

    public delegate void JoyStickTouchBegin(Vector2 vec);
    public delegate void JoyStickTouchEnd();
    public delegate void JoyStickTouchMove(Vector2 vec);
    public event JoyStickTouchBegin OnJoyStickTouchBegin;
    public event JoyStickTouchMove OnJoyStickTouchMove;
    public event JoyStickTouchEnd OnJoyStickTouchEnd;

    public float JoyStickRadius = 50f;
    public float JoyStickResetSpeed = 5f;

    public bool joyEnable;

    private RectTransform selfTransform;

    private bool isTouched;
    /// <summary>
    /// -1 means no finger is tracked; otherwise it holds the fingerId of the finger driving the
    /// stick.
    /// </summary>
    private int touchIndex = -1;
    private Vector2 touchedAxis;
    RectTransform joyStick;
    //不能被点击区域
    public RectTransform[] rects;
    CanvasGroup canGroup;
    /// <summary>
    /// Example with radius 50: a knob offset of (30,40) has length 50, which is not below 50, so
    /// the result is the unit vector (0.6,0.8). Zero input gives zero.
    /// </summary>
    public Vector2 TouchedAxis
    {
        get
        {
            if (touchedAxis.magnitude < JoyStickRadius)
            {
                return touchedAxis.normalized / JoyStickRadius;
            }
            else
            {
                return touchedAxis.normalized;
            }
        }
    }

    void Start()

    {
        joyStick = transform.GetChild(0).GetComponent<RectTransform>();
        selfTransform = GetComponent<RectTransform>();
        canGroup = GetComponent<CanvasGroup>();
    }


    void Update()
    {
        if (!joyEnable) return;

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Only looks for a new finger when none is tracked. The first Began touch outside the
            // blocked rects wins, and break ignores the rest.
            if (touchIndex < 0 && Input.touchCount >= 1)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    var touchX = Input.GetTouch(i).position.x;
                    var touchY = Input.GetTouch(i).position.y;

                    if (Input.GetTouch(i).phase == TouchPhase.Began && canClick(new Vector2(touchX, touchY)))
                    {
                        touchIndex = Input.GetTouch(i).fingerId;
                        isTouched = true;
                        Vector2 screenP = new Vector2(touchX, touchY);
                        canGroup.alpha = 1;
                        Vector3 localPoint;
                        // Moves the whole joystick base under the finger, so the stick appears
                        // wherever the touch began.
                        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(selfTransform, screenP, Camera.main, out localPoint))
                        {
                            selfTransform.position = localPoint;
                        }
                        touchedAxis = Vector2.zero;
                        // touchedAxis was just zeroed, so Begin always receives a zero vector.
                        if (OnJoyStickTouchBegin != null) OnJoyStickTouchBegin(TouchedAxis);
                        break;
                    }
                }
            }

            if (touchIndex >= 0 && Input.touchCount >= 1)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    var touch = Input.GetTouch(i);
                    if (touch.fingerId == touchIndex)
                    {
                        // Release resets every piece of touch state and hides the stick through
                        // the CanvasGroup alpha.
                        if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                        {
                            isTouched = false;
                            canGroup.alpha = 0;
                            joyStick.anchoredPosition = Vector2.zero;
                            touchedAxis = Vector2.zero;
                            touchIndex = -1;
                            if (OnJoyStickTouchEnd != null) OnJoyStickTouchEnd();
                        }
                    }
                }
            }

            if (isTouched)
            {
                touchedAxis = GetJoyStickAxisByScreenP();
                // The axis from GetJoyStickAxisByScreenP has length JoyStickRadius unless the knob
                // sits exactly at the centre. This test therefore drops only that zero case.
                if (OnJoyStickTouchMove != null && touchedAxis.magnitude >= 1) OnJoyStickTouchMove(TouchedAxis);
            }
        }
        else//这里做一个Windows模式
        {

            // Desktop path: raw axis values are sent every frame, including zero, with no begin or
            // end events.
            float vec = Input.GetAxis("Vertical");
            float vec2 = Input.GetAxis("Horizontal");
            Vector2 axis = new Vector2(vec2, vec);
            if (OnJoyStickTouchMove != null) OnJoyStickTouchMove(axis);

        }

    }

    /// <summary>
    /// Puts the knob under the tracked finger, then snaps it onto the circle of radius
    /// JoyStickRadius. Example: an offset of (10,0) with radius 50 becomes (50,0).
    /// </summary>
    private Vector2 GetJoyStickAxisByScreenP()
    {
        if (touchIndex >= 0 && Input.touchCount >= 1)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                var touch = Input.GetTouch(i);
                var touchX = Input.GetTouch(i).position.x;
                var touchY = Input.GetTouch(i).position.y;
                if (touch.fingerId == touchIndex)
                {
                    Vector2 screenP = new Vector2(touchX, touchY);
                    Vector3 localPoint;
                    if (RectTransformUtility.ScreenPointToWorldPointInRectangle(selfTransform, screenP, Camera.main, out localPoint))
                    {
                        joyStick.position = localPoint;
                    }

                    Vector2 axis = joyStick.anchoredPosition;
                    axis = axis.normalized * JoyStickRadius;
                    joyStick.anchoredPosition = axis;
                    return axis;
                }
            }
        }
        // Returned when the tracked finger is not among the current touches.
        return Vector2.zero;
    }

    /// <summary>
    /// 根据转化后的屏幕坐标是否在不能被点击的区域范围内
    /// </summary>
    /// <returns><c>true</c>, if dianji was caned, <c>false</c> otherwise.</returns>
    private bool canClick(Vector2 p)
    {
        // Returns false as soon as any blocked rect contains the point. An empty array allows
        // every point.
        foreach (var rect in rects)
        {
            if (RectTransformUtility.RectangleContainsScreenPoint(rect, p, Camera.main))
            {
                //Rect是否包含屏幕坐标
                return false;
            }
        }
        return true;



    }
}
