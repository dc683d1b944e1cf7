/*
 * Spawns a copy of the assigned prefab inside the window transform, placed at its local origin.
 */
using UnityEngine;

public class MonFighterGameCtrl : MonoBehaviour
{
    public GameObject pre;
    public Transform window;

    public void ShowGame()
    {
        GameObject go = GameObject.Instantiate(pre);
        go.transform.SetParent(window, false);
        go.transform.localPosition = Vector3.zero;
    }
}
