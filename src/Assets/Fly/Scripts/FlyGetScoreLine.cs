/*
 * Adds 40 points, times the current score rate, when the player or shield leaves this trigger.
 */
using UnityEngine;
public class FlyGetScoreLine : MonoBehaviour
{
    void OnTriggerExit2D(Collider2D init)
    {
        if (init.name == "Player" ||init.name =="fanghuzhao")
        {
            FlyPlayerController.Instance.AddScore("40|");
        }
    }
}
