/*
 * Shield object that starts hidden, disables the player's collider while active and restores it
 * when hidden.
 */
using UnityEngine;
public class FlyFangHuZhao : MonoBehaviour
{
    public GameObject Player;
    void Awake()
    {
        gameObject.SetActive(false);
    }
    void OnEnable()
    {
        Player.GetComponent<Collider2D>().enabled = false;
    }
    void OnDisable()
    {
        Player.GetComponent<Collider2D>().enabled = true;
    }
}
