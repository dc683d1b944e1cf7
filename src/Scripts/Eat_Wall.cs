/*
 * While an object named Player stays inside this trigger, each physics step adds 0.2 to its
 * Rigidbody2D velocity, pushing it away from the side set by wallSide, so Up pushes down and Left
 * pushes right.
 */
using UnityEngine;

/// <summary>
/// 小鱼撞墙检测脚本
/// </summary>
public class Eat_Wall : MonoBehaviour {

    public WallSide wallSide = WallSide.Up;

    /// <summary>
    /// The push builds up step by step: five overlapping physics steps change the velocity by 1.0.
    /// The match is on the object's name, not its tag.
    /// </summary>
    void OnTriggerStay2D(Collider2D co)
    {
        if (co.name == "Player")
        {
            switch (wallSide)
            {
                case WallSide.Up:
                    co.GetComponent<Rigidbody2D>().velocity += Vector2.up * -0.2f;
                    break;
                case WallSide.Down:
                    co.GetComponent<Rigidbody2D>().velocity += Vector2.up * 0.2f;
                    break;
                case WallSide.Left:
                    co.GetComponent<Rigidbody2D>().velocity += Vector2.right * 0.2f;
                    break;
                case WallSide.Right:
                    co.GetComponent<Rigidbody2D>().velocity += Vector2.left * 0.2f;
                    break;
            }
        }
    }
}
