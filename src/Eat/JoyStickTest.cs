/*
 * Moves this object in its local XY plane using an Eat_JoyStick found in the scene. Start
 * subscribes to the stick's begin, move and end events, and each move event translates by the
 * stick vector times speed and frame time.
 */
using UnityEngine;

public class JoyStickTest : MonoBehaviour
{

    private Eat_JoyStick js;
    public float speed = 2;

    void Start()
    {
        js = GameObject.FindObjectOfType<Eat_JoyStick>();

        js.OnJoyStickTouchBegin += OnJoyStickBegin;
        js.OnJoyStickTouchMove += OnJoyStickMove;
        js.OnJoyStickTouchEnd += OnJoyStickEnd;
    }

    void OnJoyStickBegin(Vector2 vec)
    {

    }

    void OnJoyStickMove(Vector2 vec)
    {
        transform.Translate(new Vector3(vec.x,vec.y,0)*speed*Time.deltaTime);
    }

    void OnJoyStickEnd()
    {
    }

    void OnGUI()
    {
        GUI.Label(new Rect(30, 30, 200, 30), "3D模式下的虛擬搖桿測試");
    }
}
