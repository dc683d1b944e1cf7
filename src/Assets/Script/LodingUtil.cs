/*
 * Toggles its own GameObject's active state through two public methods.
 */
using UnityEngine;

public class LodingUtil : MonoBehaviour {
    
    public void showLoding() {
        gameObject.SetActive(true);
    }

    public void closeLoding() {
        gameObject.SetActive(false);
    }
}
