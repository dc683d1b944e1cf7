/*
 * Moves a pickup sideways in the direction set by runSide, while it zig-zags vertically between y
 * = ±450 at a third of its speed. It destroys itself once it leaves the x range of ±1500 or the
 * game stops. When the object named "Player" touches it during play, it applies an effect by type:
 * speed boost, 500 points or a temporary grade boost.
 */
using UnityEngine;

public class Eat_Props : MonoBehaviour {

    public PropsType propsType;
    public int propID = 0;
    public float speed;
    int bevelUp = 1;
    public int runSide = 1;

    void Update()
    {
        // Movement happens only while the state is Run, so the level-up pause freezes the prop in
        // place.
        if (Eat_Mananger.Instance.gameStates == GameStates.Run)
        {
            transform.Translate(Vector3.right * speed * Time.deltaTime * runSide);
            if (transform.localPosition.y >= 450f)
            {
                bevelUp = -1;
            }
            else if (transform.localPosition.y <= -450f)
            {
                bevelUp = 1;
            }
            transform.Translate(Vector3.up * (speed/3f) * Time.deltaTime * bevelUp);
        }
        // This check runs outside the Run test, so a prop left over from a round is removed as
        // soon as the state becomes Stop.
        if (Mathf.Abs(transform.localPosition.x) > 1500f || Eat_Mananger.Instance.gameStates == GameStates.Stop)
        {
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D co)
    {
        // The match is on the collider's object name, so any other object touching the prop is
        // ignored.
        if (co.name == "Player")
        {
            if (Eat_Mananger.Instance.gameStates == GameStates.Run)
            {
                switch (propsType)
                {
                    case PropsType.Accelerate:
                        AddPlayerSpeed(co.GetComponent<EatPlayer>());
                        break;
                    case PropsType.AddScore:
                        AddPlayerScore(co.GetComponent<EatPlayer>());
                        break;
                    case PropsType.AddSize:
                        AddPlayerSize();
                        break;
                    default:
                        break;
                }
                // The short delay removes the prop just after its effect is applied, and pickups
                // are ignored while paused.
                Destroy(gameObject, 0.1f);
            }
        }
    }

    /// <summary>
    /// 制作加速效果
    /// </summary>
    void AddPlayerSpeed(EatPlayer EP)
    {
        EP.AddSpeed(1.5f,6f);
    }

    void AddPlayerScore(EatPlayer ep)
    {
        // Goes through AddScore, so it can trigger a level-up and adds only 250 to the total.
        Eat_Mananger.Instance.AddScore("500|");
        ep.ShowRewardEffect();
    }

    void AddPlayerSize()
    {
        Eat_Mananger.Instance.PropsUpGrade();
    }
}
