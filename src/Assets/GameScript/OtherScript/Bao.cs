/*
 * Forwards each hideWp call unchanged to the KaoGu object assigned in dm.
 */
using UnityEngine;

public class Bao : MonoBehaviour {
    public KaoGu dm;
    public void hideWp()
    {
        dm.hideWp();
    }
}
