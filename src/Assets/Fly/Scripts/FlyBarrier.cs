/*
 * Obstacle trigger: when the player or its shield object enters during a run, it starts the
 * controller's death coroutine. Death switches the state to Pause at once, so later contacts are
 * ignored.
 */
using UnityEngine;
public class FlyBarrier : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D init)
    {
        if (init.name == "Player" || init.name == "fanghuzhao")
        {
            if (FlyPlayerController.Instance.gameStates == GameStates.Run)
            {
                StartCoroutine(FlyPlayerController.Instance.Death());
            }
        }
    }
    void OnTrigger2DStay(Collider2D init)
    {
        if (init.name == "Player" || init.name == "fanghuzhao")
        {
            if (FlyPlayerController.Instance.gameStates == GameStates.Run)
            {
                StartCoroutine(FlyPlayerController.Instance.Death());
            }
        }
    }
}
