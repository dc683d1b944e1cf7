/*
 * Short-lived hazard that destroys itself after 2.8 seconds; it widens its capsule collider in
 * steps and starts the death sequence if the player touches it during a run.
 */
using System.Collections;
using UnityEngine;
public class FlyHuozhu : MonoBehaviour
{
    public CapsuleCollider2D cc;
    WaitForSeconds huoTime = new WaitForSeconds(0.005f);
    void Start()
    {
        Destroy(gameObject, 2.8f);
        StartCoroutine(ChangeCollider());
    }
    void OnTriggerEnter2D(Collider2D init)
    {
        if (init.name == "Player"&&FlyPlayerController.Instance.gameStates==GameStates.Run)
        {
            StartCoroutine(FlyPlayerController.Instance.Death());
        }
    }
    IEnumerator ChangeCollider()
    {
        int times = 0;
        // Width grows by 70 per step for 20 steps, ending at 1400; half a second later the
        // collider is switched off.
        while (times < 1400)
        {
            times += 70;
            cc.size = new Vector2(times, 35);
            yield return huoTime;
        }
        yield return new WaitForSeconds(0.5f);
        GetComponent<CapsuleCollider2D>().enabled = false;
    }
}
