/*
 * Shows a blinking warning line at the enemy's height and removes itself once the game stops or
 * the enemy is more than 30 units to its left.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class FlyWarning : MonoBehaviour
{
    public GameObject enemy;
    public Image line;

    // Use this for initialization
    void Start()
    {
        transform.localPosition = new Vector3(transform.localPosition.x, enemy.transform.localPosition.y, -20);
        // Six yoyo loops of 0.15 seconds fade to half alpha and back three times, after a 0.2
        // second delay.
        line.DOFade(0.5f, 0.15f).SetLoops(6, LoopType.Yoyo).SetDelay(0.2f);
    }

    // Update is called once per frame
    void Update()
    {
        if (FlyPlayerController.Instance.gameStates == GameStates.Stop)
        {
            Destroy(gameObject);
        }
        if (enemy.transform.localPosition.x < transform.localPosition.x - 30)
        {
            Destroy(gameObject);
        }
    }
}
