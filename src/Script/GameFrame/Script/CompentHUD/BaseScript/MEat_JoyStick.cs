/*
 * An on-screen joystick. On Android and iOS, a touch that begins outside every rect in rects
 * claims its finger id and may move the base under the finger. The child knob then follows that
 * finger, snapped to JoyStickRadius. Events report the touch starting, the direction each frame it
 * is held, and the release. Other platforms hide the stick and forward the keyboard axes every
 * frame. Nothing runs unless joyEnable is set.
 */
using UnityEngine;

public class MEat_JoyStick : MonoBehaviour
{

	#region members
	RectTransform selfTransform;

	public float JoyStickRadius = 50;
	public float JoyStickResetSpeed = 5;
	Vector2 touchedAxis;

	RectTransform joyStick;
	public Vector2 TouchedAxis
	{
		get
		{
			// Normalizing gives a unit direction for listeners. A zero axis stays zero.
			return touchedAxis.normalized;
		}
	}
	#endregion

	public RectTransform[] rects;
	CanvasGroup canGroup;
	#region delegate
	public delegate void JoyStickTouchBegin(Vector2 vec);
	/// <summary>
	/// vec是单位向量，摇杆的轴指向
	/// </summary>
	/// <param name="vec"></param>
	public delegate void JoyStickTouchMove(Vector2 vec);

	public delegate void JoyStickTouchEnd();

	public event JoyStickTouchBegin OnJoyStickTouchBegin;
	public event JoyStickTouchMove OnJoyStickTouchMove;
	public event JoyStickTouchEnd OnJoyStickTouchEnd;
	#endregion

	// Use this for initialization
	void Start ()
	{
		joyStick = transform.GetChild (0).GetComponent<RectTransform> ();
		selfTransform = GetComponent<RectTransform> ();

		canGroup = GetComponent<CanvasGroup> ();
	}
    
	public bool joyEnable;
	/// <summary>
	/// This holds a fingerId, not a touch index; -1 means no finger is tracking the stick.
	/// </summary>
	int touchIndex = -1;


	public bool canUserPC = true;
	void Update ()
	{
		if (!joyEnable)
        {
            return;
        }
		if (Application.platform == RuntimePlatform.Android||Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// A finger is claimed only when none is tracked. The first began touch that passes
			// canClick wins, and break skips the rest.
			if (touchIndex < 0 && Input.touchCount >= 1)
			{
				for (int i = 0; i < Input.touchCount; i++)
				{
					float realx = Input.GetTouch (i).position.x;
					float realy = Input.GetTouch (i).position.y;
					if (Input.GetTouch (i).phase == TouchPhase.Began)
					{
						
						if (canClick (new Vector2 (realx, realy)))
						{
							
							touchIndex = Input.GetTouch (i).fingerId;
							isTouched = true;
							
							Vector2 screenPos = new Vector2 (realx, realy);
							Vector3 worldPos;
							// The base jumps to the touch point only when isNotCross is true;
							// otherwise it stays where it was placed.
							if (RectTransformUtility.ScreenPointToWorldPointInRectangle (selfTransform, screenPos, Camera.main, out worldPos) && isNotCross)
							{
								selfTransform.position = worldPos;
							}
							touchedAxis = Vector2.zero;
							if (OnJoyStickTouchBegin != null)
							{
								OnJoyStickTouchBegin (TouchedAxis);
							}
							break;
						}
					}
				}
				
			}
			// Releasing or cancelling the tracked finger returns the knob to centre, clears the
			// axis and frees touchIndex for the next touch.
			if (touchIndex >= 0 && Input.touchCount >= 1)
			{
			
				for (int i = 0; i < Input.touchCount; i++)
				{
					Touch touch = Input.GetTouch (i);
					if (touch.fingerId == touchIndex)
					{
						if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
						{
                            isTouched = false;
							joyStick.anchoredPosition = Vector2.zero;
							touchedAxis = Vector2.zero;
							touchIndex = -1;
							if (OnJoyStickTouchEnd != null)
							{
								OnJoyStickTouchEnd ();
							}
						}
						
					}
				}
			}
            
			if (isTouched)
			{

				touchedAxis = GetJoyStickAxisByScreenP ();
				// GetJoyStickAxisByScreenP returns either zero or a vector of length
				// JoyStickRadius. The magnitude ≥ 1 test therefore suppresses only the dead-zone
				// case.
				if (OnJoyStickTouchMove != null && touchedAxis.magnitude >= 1)
				{
					OnJoyStickTouchMove (TouchedAxis);
				}
			}
		}
		else
		{
			canGroup.alpha = 0;
			if (canUserPC)
			{
				float Vertical = Input.GetAxis ("Vertical");
				float Horizontal = Input.GetAxis ("Horizontal");
				Vector2 v = new Vector2 (Horizontal, Vertical);
				if (OnJoyStickTouchMove != null)
				{
					// The keyboard vector is passed unnormalized every frame, even when zero, so a
					// diagonal can reach about 1.41 in length.
					OnJoyStickTouchMove (v);
				}
			}

		}

	}
    
	private Vector2 GetJoyStickAxisByScreenP ()
	{

	
		if (touchIndex >=0 && Input.touchCount >=1)
		{
			
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch touch = Input.GetTouch (i);
				float realx = touch.position.x;
				float realy = touch.position.y;
				if (touch.fingerId == touchIndex)
				{
					Vector2 screenPos = new Vector2 (realx, realy);
					Vector3 worldPos;
					if (RectTransformUtility.ScreenPointToWorldPointInRectangle (selfTransform, screenPos, Camera.main, out worldPos))					
					{
						joyStick.position = worldPos;
					}
					
					// The knob's anchored position is its offset from the base. Offsets under 10
					// units form a dead zone that returns zero.
					Vector2 p = joyStick.anchoredPosition;
					if (p.magnitude < 10)
					{
						return Vector2.zero;
					}
					// Any offset past the dead zone snaps to exactly the radius: a 20-unit drag
					// right becomes (50, 0) with the default radius.
					p = p.normalized * JoyStickRadius;
					joyStick.anchoredPosition = p;
					
					p = p.normalized * JoyStickRadius;
					joyStick.anchoredPosition = p;
					
					return p;
				}
			}
		}
		
		return Vector2.zero;
	}

	/// <summary>
	/// canClick returns false when the screen point lies inside any excluded rect, and true when
	/// rects is empty.
	/// </summary>
	private bool canClick (Vector2 p)
	{
		foreach (var rect in rects)
		{
			if (RectTransformUtility.RectangleContainsScreenPoint (rect, p, Camera.main))
			{
				return false;
			}
            
		}
		return true;
	}

	bool isTouched = false;

	public bool isNotCross = true;
}
