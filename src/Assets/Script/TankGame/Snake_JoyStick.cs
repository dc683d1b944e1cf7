/*
 * Turns swipes into four-way direction events for the snake game. On Android and iPhone, a newly
 * begun touch sets the start point in this RectTransform's local space. Once the finger has moved
 * at least 6 units from that start, the dominant axis is sent as a single unit vector through
 * OnJoyStickTouchMove. The tracking is then cleared, so one swipe gives one event. On other
 * platforms, with canUserPC set, the normalized Horizontal and Vertical axes are sent every frame.
 * Nothing runs while joyEnable is false.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class Snake_JoyStick : MonoBehaviour
{

    public delegate void JoyStickTouchMove(Vector2 vec);
    public event JoyStickTouchMove OnJoyStickTouchMove;

    
    public bool joyEnable;

    private int touchIndex = -1;
    public bool canUserPC=true;
    Vector2 startPoint = Vector2.zero;
    private void Update()
    {
        if (!joyEnable) return;

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {

            if (touchIndex < 0 && Input.touchCount >= 1)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    var touchX = Input.GetTouch(i).position.x;
                    var touchY = Input.GetTouch(i).position.y;
                    // The loop has no break, so if several touches begin in one frame the last one
                    // sets touchIndex and startPoint.
                    if (Input.GetTouch(i).phase == TouchPhase.Began && RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, new Vector2(touchX, touchY), Camera.main, out startPoint))
                    {

                        touchIndex = Input.GetTouch(i).fingerId;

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
                        if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                        {
                            // Lifting the finger before the 6-unit threshold ends the gesture with
                            // no event.
                            touchIndex = -1;
                        }
                    }
                }
            }

            if (touchIndex >= 0)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    var touch = Input.GetTouch(i);
                    if (touch.fingerId == touchIndex)
                    {
                        Vector2 localPoint = Vector3.zero;

                        // Example: a start of (0,0) and a current point of (5,-8) are about 9.4
                        // apart, which passes the threshold of 6.
                        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, touch.position, Camera.main, out localPoint) && Vector2.Distance(localPoint, startPoint) >= 6)
                        {
                            Vector2 axis = Vector2.zero;
                            // Equal horizontal and vertical offsets count as horizontal. In the
                            // example above, |5| < |-8|, so the result is (0,-1).
                            if (Mathf.Abs(localPoint.x - startPoint.x) >= Mathf.Abs(localPoint.y - startPoint.y))
                            {
                                if (localPoint.x - startPoint.x >= 0)
                                {
                                    axis = new Vector2(1, 0);
                                }
                                else
                                {
                                    axis = new Vector2(-1, 0);
                                }
                               
                            }
                            else
                            {
                                if (localPoint.y - startPoint.y >= 0)
                                {
                                    axis = new Vector2(0, 1);
                                }
                                else
                                {
                                    axis = new Vector2(0, -1);
                                }
                            }

                            // Clearing the index means a new touch must begin before the next
                            // direction can fire.
                            touchIndex = -1;
                            if (OnJoyStickTouchMove != null) OnJoyStickTouchMove(axis);
                        }
                    }
                }

            }


        }
        //Windows模式
        else
        {
            if (canUserPC)
            {

                float vec = Input.GetAxis("Vertical");
                float vec2 = Input.GetAxis("Horizontal");
                // Normalizing turns a diagonal (1,1) into about (0.707,0.707). Zero input stays
                // zero and is still sent.
                Vector2 axis = new Vector2(vec2, vec).normalized;
                if (OnJoyStickTouchMove != null) OnJoyStickTouchMove(axis);
            }

        }

    }

}
